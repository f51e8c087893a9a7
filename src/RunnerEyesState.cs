/// <summary>
/// The four states of a runner's eyes, two settled and two in between.
/// </summary>
public enum RunnerEyesState
{
    isOpen,
    isClosing,
    isClose,
    isOpening
}
