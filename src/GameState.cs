/// <summary>
/// Game progress states, declared from Inited through InProgress, Finishing to Ended.
/// </summary>
public enum GameState
{
    Inited,
    InProgress,
    Finishing,
    Ended
}
