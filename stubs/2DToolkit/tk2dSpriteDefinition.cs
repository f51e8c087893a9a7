// Stand-in for 2D Toolkit's tk2dSpriteDefinition (art not rebuilt): a sprite's name.
public class tk2dSpriteDefinition
{
    public string name;
}
