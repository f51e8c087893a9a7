/*
 * Debug button that increments the saved cycle number and asks the cycle holder to build a new
 * cycle.
 */
using Common.Cycle;
using Zenject;

public class CheatCompleteCycleButton : AbstractButton
{
  [Inject] private GameData _gameData;
  [Inject] private GameplayCycleHolder _cycleHolder;

  protected override void ButtonAction()
  {
    _gameData.CycleNumber++;
    _cycleHolder.RegenerateNewCycle();
  }
}
