/*
 * Debug button that ends whichever injected mini-game is in progress; every controller is
 * optional, so each one is null-checked before its state is read.
 */
using Common.CatsHealing;
using Common.CollectProduct;
using Common.Disease;
using Games.GoToPatientRunner;
using UnityEngine;
using Zenject;

public class CheatFastCompleteButton : AbstractButton
{
  [InjectOptional] private CollectProductController _collectProductController;
  [InjectOptional] private GoToPatientRunnerGameController _runnerController;
  [InjectOptional] private CatsHealingGameController _catsHealingController;
  [InjectOptional] private DiseaseGameController _diseaseController;

  protected override void ButtonAction()
  {
    // Checks run in a fixed order; ending the collect-product or runner game returns at once, so
    // the games checked after it are left alone.
    if (_collectProductController != null && _collectProductController.GameState == GameState.InProgress)
    {
      Debug.Log("1");
      _collectProductController.EndGame();
      return;
    }
    
    if (_runnerController != null && _runnerController.GameState == GameState.InProgress)
    {
      Debug.Log("1");
      _runnerController.EndGame();
      return;
    }
    
    // This branch and the next do not return, so if both games are in progress both end on the
    // same press, and the final log still runs.
    if (_diseaseController != null && _diseaseController.GameState == GameState.InProgress)
    {
      Debug.Log("1");
      _diseaseController.EndGame();
    }
    
    if (_catsHealingController != null && _catsHealingController.GameState == GameState.InProgress)
    {
      Debug.Log("1");
      _catsHealingController.EndGame();
    }
    
    
    Debug.Log("1");
  }
}
