/// <summary>
/// Chooses whether a sound lookup matches a sound's key or its tag.
/// </summary>
public enum SoundKeyType
{
    key,
    tag
}
