/// <summary>
/// Offline alert kinds; each name ends a localization key, none shows nothing.
/// </summary>
public enum LostInternetMessage
{
    none,
    transition,
    watchAds
}
