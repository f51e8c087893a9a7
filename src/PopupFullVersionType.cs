/// <summary>
/// Full-version popup kinds: unknown, in-app only, or with ads.
/// </summary>
public enum PopupFullVersionType
{
    Unknown,
    InAppOnly,
    WithAds
}
