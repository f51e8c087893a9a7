/// <summary>
/// Something TutorialController can point at with a ghost hint after idle time.
/// </summary>
public interface ITutorialItem
{
    bool HelpAvailable { get; }

    void RegisterForTutorial();

    void UnregisterFromTutorial();

    void MakeTutorialGhost();

    void ShowTutorial();

    void HideTutorial();
}
