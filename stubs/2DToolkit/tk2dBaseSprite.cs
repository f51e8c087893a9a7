// Stand-in for 2D Toolkit's tk2dBaseSprite (art not rebuilt): the sprite's colour and the name of the sprite it shows.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { }

    [SerializeField] private Color _color = Color.white;
    [SerializeField] private string _spriteName = "";

    public Color color { get => _color; set => _color = value; }
    public tk2dSpriteDefinition CurrentSprite => new tk2dSpriteDefinition { name = _spriteName };

    public void SetSprite(string name) => _spriteName = name;
}
