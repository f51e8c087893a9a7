/*
 * Balloon button that passes each press to the emitter set through BaloonEmitter. Its Color setter
 * also tints the sprite, and the emitter later uses that color to pick the pop effect.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Script responds to the player activity
/// </summary>
public class Baloon : AbstractButton
{
    #region .:Fields:.
    private BaloonEmitter _baloonEmitter;

    [SerializeField]
    private tk2dSprite _sprite;

    private Color _color;
    #endregion

    #region .:Properties:.
    public BaloonEmitter BaloonEmitter
    {
        set { _baloonEmitter = value; }
    }
    public Color Color
    {
        get { return _color; }
        set
        {
            _color = value;
            _sprite.color = value;
        }
    }
    #endregion

    #region .:Event-Methods:.
    /// <summary>
    /// The emitter must be assigned before the first press, or this call has no target.
    /// </summary>
    protected override void ButtonAction()
    {
        _baloonEmitter.ClickOnBaloon(this);
    }
    #endregion
}
