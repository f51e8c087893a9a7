/// <summary>
/// Groups of sounds that are muted together; Music is the only one.
/// </summary>
public enum SoundGroup
{
    Music
}
