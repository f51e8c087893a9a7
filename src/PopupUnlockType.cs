/// <summary>
/// Kind of thing a popup unlocks: instrument or product.
/// </summary>
public enum PopupUnlockType
{
    Instrument,
    Product
}
