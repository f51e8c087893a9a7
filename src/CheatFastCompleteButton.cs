using Common.CatsHealing;
using Common.CollectProduct;
using Common.Disease;
using Games.GoToPatientRunner;
using UnityEngine;
using Zenject;

public class CheatFastCompleteButton : AbstractButton
{
  [InjectOptional] private CollectProductController _gameController;
  [InjectOptional] private GoToPatientRunnerGameController _gameController2;
  [InjectOptional] private CatsHealingGameController _gameController4;
  [InjectOptional] private DiseaseGameController _gameController3;

  /// <summary>
  /// Ends the first running mini-game among those injected; each is optional because a scene holds
  /// only some of them. The disease and cats checks do not return, so both can end on one press.
  /// </summary>
  protected override void ButtonAction()
  {
    if (_gameController != null && _gameController.GameState == GameState.InProgress)
    {
      Debug.Log("1");
      _gameController.EndGame();
      return;
    }
    
    if (_gameController2 != null && _gameController2.GameState == GameState.InProgress)
    {
      Debug.Log("1");
      _gameController2.EndGame();
      return;
    }
    
    if (_gameController3 != null && _gameController3.GameState == GameState.InProgress)
    {
      Debug.Log("1");
      _gameController3.EndGame();
    }
    
    if (_gameController4 != null && _gameController4.GameState == GameState.InProgress)
    {
      Debug.Log("1");
      _gameController4.EndGame();
    }
    
    
    Debug.Log("1");
  }
}
