/*
 * Lists runner variants; a button stores the chosen one in game data.
 */
using UnityEngine;

public enum GoToPatientRunnerType
{
    Tired,
    Rush,
    Forward,
    Demo,
    Rewind,
    Back,
    Fish,
}

public class RunnerLaucher : AbstractButton
{
    [Zenject.Inject]
    GameData _gameData;

    [SerializeField]
    private GoToPatientRunnerType _runnerType;

    protected override void ButtonAction()
    {
        Debug.Log("Runner seted to: " + _runnerType);
        // Only stores the value; whatever reads RunnerType later acts on it.
        _gameData.RunnerType = _runnerType;
    }
}
