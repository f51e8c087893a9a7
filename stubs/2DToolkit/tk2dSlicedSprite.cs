// Stand-in for 2D Toolkit's tk2dSlicedSprite: a sprite stretched to its dimensions (in pixels).
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] private Vector2 _dimensions = new Vector2(50, 50);

    public Vector2 dimensions { get => _dimensions; set => _dimensions = value; }
}
