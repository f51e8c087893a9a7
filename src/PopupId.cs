/// <summary>
/// Popup ids; PopupManager shows the listed prefab whose Id matches.
/// </summary>
public enum PopupId
{
    Win,
    Tablet,
    NewItem,
    Push,
    Rate,
    FullVersion,
    Settings,
    LostInternet
}
