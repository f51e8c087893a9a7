/*
 * Tints the nose with the disease color and makes the inflammation sprite opaque; healing applies
 * the healed color, sets the inflammation alpha back to 0, then raises OnHeal through the base.
 */
using DG.Tweening;
using UnityEngine;

public class CharacterSymptomSnuffleNose : AbstractCharacterSymptom
{
    [SerializeField] private tk2dBaseSprite _nose;
    [SerializeField] private Color _diseaseColor;
    [SerializeField] private Color _healedColor;
    [SerializeField] private tk2dBaseSprite _inflammation;

    public override void EnableSymptom()
    {
        _nose.color = _diseaseColor;
        _inflammation.SetAlpha(1);
    }

    public override void Heal()
    {
        _nose.SetColor(_healedColor);
        _inflammation.SetAlpha(0,1);
        base.Heal();
    }
}
