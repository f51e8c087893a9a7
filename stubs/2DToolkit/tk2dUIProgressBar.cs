// Stand-in for 2D Toolkit's tk2dUIProgressBar: a 0..1 value that sets the width of its sliced bar sprite.
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
    public tk2dSlicedSprite slicedSpriteBar;
    [SerializeField] private float _fullWidth = 100f;
    [SerializeField] private float _value;

    public float Value
    {
        get => _value;
        set
        {
            _value = Mathf.Clamp01(value);
            if (slicedSpriteBar != null)
                slicedSpriteBar.dimensions = new Vector2(_fullWidth * _value, slicedSpriteBar.dimensions.y);
        }
    }
}
