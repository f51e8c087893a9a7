/// <summary>
/// Scene levels; CycleResultRewindScene shares CatsHealing's value, so both compare equal.
/// </summary>
public enum LevelId
{
    Logo,
    MainMenu,
    Runner,
    ShurupRoom,
    GonyaRoom,
    NudikRoom,
    LapaRoom,
    SajikRoom,
    CatsHealing,
    CycleResultScene,
    CycleResultRewindScene = CatsHealing
}
