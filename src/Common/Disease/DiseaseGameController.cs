/*
 * Controls one disease minigame from start to reward. InitGame picks the config whose id matches
 * the cycle's current disease, routes that config's healed event to EndGame and initialises it.
 * StartGame starts healing after 1.5 s. EndGame stops the music, plays the win sound and sends the
 * end event, then schedules EndGameDelayed. EndGameDelayed marks the character as healed and shows
 * a win or unlock popup, which is followed by the tablet popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Cycle;
using UnityEngine;
using Zenject;

namespace Common.Disease
{
    public class DiseaseGameController : BaseAbstractGameController
    {
        protected override string _startGameEventName
        {
            get
            {
                // Both branches return the same name, so the result does not depend on whether any
                // disease is healed.
                if (_cycleHolder.CurrentCycle.DiseaseConfigs.Any(obj => obj.Healed))
                {
                    return "start_L_4";
                }
                return "start_L_4";
            }
        }

        protected override string _endGameEventName
        {
            get
            {
                if (_cycleHolder.CurrentCycle.DiseaseConfigs.Any(obj => obj.Healed))
                {
                    return "Time_to_finish_L_4";
                }
                return "Time_to_finish_L_4";
            }
        }

        [Inject] private PopupManager _popupManager;
        [Inject] private GameData _gameData;
        [Inject] private GameplayCycleHolder _cycleHolder;
        [Inject] private ProductsConfigHolder _productsConfigHolder;
        
        [SerializeField] private List<DiseaseConfig> _diseaseConfigs;

        [Space(10), Header ("Editor Testing:"), SerializeField] private DiseaseID _forceDisease;
        private DiseaseConfig _currentDiseaseConfig;

        private const float START_HEALING_DELAY = 1.5f;

        public override void InitGame()
        {
            DiseaseID currentDiseaseID = _cycleHolder.CurrentCycle.CurrentDisease;
            _currentDiseaseConfig = _diseaseConfigs.First(obj => obj.DiseaseId == currentDiseaseID);
            _currentDiseaseConfig.OnDeseaseHealed += EndGame;
            _currentDiseaseConfig.Init();
            base.InitGame();
        }

        public override void StartGame()
        {
            // Invoke looks up the private StartHealing method by this string, so the string must
            // keep matching the method name.
            Invoke("StartHealing", START_HEALING_DELAY);
            base.StartGame();
        }

        private void StartHealing()
        {
            _currentDiseaseConfig.StartHealing();
        }

        public override void EndGame()
        {
            Debug.Log("EndGame");
            // Unsubscribes so that a further healed event cannot run EndGame again.
            _currentDiseaseConfig.OnDeseaseHealed -= EndGame;
            _soundManager.StopSound(SoundKeyType.tag, "music", 0f);
            // The background music restarts only in the win sound's completion callback.
            _soundManager.PlaySfx("popupWin_show", string.Empty, () => { _bgMusicController.StartBGMusic(); });
            SendEndGameEvent();
            Invoke("EndGameDelayed", END_GAME_DELAY);
        }

        public override void EndGameDelayed()
        {
            // The healed entry is chosen by the current character, not by disease id.
            _cycleHolder.CurrentCycle.DiseaseConfigs.First(obj => obj.Character == _cycleHolder.CurrentCycle.CurrentCharacter).Healed = true;
            
            // Both branches set RunnerType the same way: Fish when the cycle is complete, Back
            // otherwise. The else branch first unlocks one product and shows it in the NewItem
            // popup. Both branches end by opening the Tablet popup.
            if (_productsConfigHolder.AllProductsUnlocked)
            {
                _gameData.RunnerType = _cycleHolder.CurrentCycle.CycleComplete ? GoToPatientRunnerType.Fish : GoToPatientRunnerType.Back;
                _popupManager.ShowPopup(PopupId.Win, null, new Action(() => { _popupManager.ShowPopup(PopupId.Tablet); }));    
            }
            else
            {
                var productConfig = _productsConfigHolder.GetProductForUnlock();
                productConfig.UnlockProduct();
                _gameData.RunnerType = _cycleHolder.CurrentCycle.CycleComplete ? GoToPatientRunnerType.Fish : GoToPatientRunnerType.Back;
                _popupManager.ShowPopup(PopupId.NewItem, null, PopupUnlockType.Product, productConfig.ProductId,new Action(() => { _popupManager.ShowPopup(PopupId.Tablet); }));    
            }
        }
    }
}
