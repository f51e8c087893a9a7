/*
 * Drives the cats-healing level through a disease config. InitGame picks the full config or the
 * skip-steps config from the current gameplay cycle, hooks the healed event to EndGame and
 * initializes the config. StartGame begins healing before the base start. When healing completes,
 * EndGame unhooks itself, and the delayed end shows the win popup leading to the main menu.
 */
using Common.Analytics;
using Common.Cycle;
using Common.Disease;
using DevToDev.Analytics;
using UnityEngine;
using Zenject;

namespace Common.CatsHealing
{
    public class CatsHealingGameController : BaseAbstractGameController
    {
        [SerializeField]
        private DiseaseConfig _diseaseConfig;
        [Inject]
        private PopupManager _popupManager;
        [SerializeField]
        private DiseaseConfig _diseaseSkipSteps;
        [Inject]
        private GameData _gameData;
        [Inject]
        private GameplayCycleHolder _cycleHolder;

        /// <summary>
        /// These analytics event names are used for this level, and the end name also keys the
        /// stored flag built in InitGame.
        /// </summary>
        protected override string _startGameEventName { get { return "start_L_9"; } }
        protected override string _endGameEventName { get { return "Time_to_finish_L_9"; } }

        public override void InitGame()
        {
            // When the cycle lacks rain-and-cat-healing content, the skip-steps config replaces
            // the inspector one, and every later call uses it.
            if(!_cycleHolder.CurrentCycle.WithRainAndCatsHeal)
            {
                _diseaseConfig = _diseaseSkipSteps;
            }
            _diseaseConfig.OnDeseaseHealed += EndGame;
            _diseaseConfig.Init();

            // The key comes from the end event name, giving
            // "Analytics.EndGameEvent.Time_to_finish_L_9", with false as the default.
            _endGameEventSended = new SerializedPrefsBool(string.Format("Analytics.EndGameEvent.{0}", _endGameEventName), false);
        }

        public override void StartGame()
        {
            _diseaseConfig.StartHealing();
            base.StartGame();
        }

        public override void EndGame()
        {
            // Unsubscribing first stops a later healed event from ending the game a second time.
            _diseaseConfig.OnDeseaseHealed -= EndGame;

            base.EndGame();
        }

        public override void EndGameDelayed()
        {
            base.EndGameDelayed();
            _popupManager.ShowPopup(PopupId.Win, null, LevelId.MainMenu);
        }
    }
}
