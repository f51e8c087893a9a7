/// <summary>
/// Healing instrument ids. None has the value zero, so it is the enum's default value.
/// </summary>
public enum HealingInstrumentID
{
    None,
    Thermometer,
    Barometer,
    Endoscope,
    EarsDrops,
    EyesDrops,
    EarsPincer,
    NoseCleaner,
    Handkerchief,
    Ointment,
    Tea,
    FreezeGel,
    ToothFresher,
    ToothPincer,
    Toothbrush,
    Spray
}

namespace GameEventBus.Signals
{
}
