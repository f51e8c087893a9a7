/// <summary>
/// Holds the current cycle number and runner type, bound once project-wide.
/// </summary>
public class GameData
{
    public int CycleNumber { get; set; }

    public GoToPatientRunnerType RunnerType { get; set; }
}

namespace Common.Analytics
{
}

namespace Core.Configs
{
}
