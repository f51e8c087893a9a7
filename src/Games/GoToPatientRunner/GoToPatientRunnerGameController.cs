/*
 * Runs one round of the runner mini-game on top of BaseAbstractGameController. InitGame picks a
 * forward setup (Forward or Demo) or a rewind setup from GameData. The rewind setup negates the
 * run speed and camera offset, mirrors the progress bar and hint, and sets the rain from the
 * current cycle. StartGame generates seven obstacles, or five for Demo, and sends the characters
 * toward the first one. The characters controller calls EndGame when no obstacle is left, and
 * EndGameDelayed later shows the win popup with the next scene.
 */
using Common.Cycle;
using Core.Configs;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Zenject;

namespace Games.GoToPatientRunner
{
    public class GoToPatientRunnerGameController : BaseAbstractGameController
    {
        private const int RUNNER_OBSTACLE_COUNT = 7;
        private const int DEMO_RUNNER_OBSTACLE_COUNT = 5;

        [Inject]
        private DiContainer _container;

        [Inject]
        private PopupManager _popupManager;

        [Inject]
        private GameData _gameData;

        [Inject]
        private GameplayCycleHolder _cycleHolder;

        [Inject]
        private SoundManager _soundManager;

        [Header("Camera follow settings")] [SerializeField] private tk2dCamera _gameCamera;
        [SerializeField] private Vector3 _cameraFollowOffset;
        [SerializeField] private GoToPatientRunnerCameraFollow _cameraFollow;

        [Space(10)]
        [Header("Parallax")]
        [SerializeField]
        private ParallaxController _parallax;

        [Space(10)]
        [Header("Line settings")]
        [SerializeField]
        private List<Transform> _lines;

        [Space(10)]
        [Header("Rain")]
        [SerializeField]
        private ParticleSystem _rain;

        [Space(10)]
        [Header("Character settings")]
        [SerializeField]
        private float _runSpeed;

        [SerializeField]
        private GoToPatientRunnerCharactersController _charactersController;

        [SerializeField] private GoToPatientRunnerControlButton _controlButton;

        [Space(10)]
        [Header("Obstacles")]
        [SerializeField]
        private float _obstacleGenerationDistance;

        [SerializeField] private GoToPatientRunnerObstacleGenerator _obstacleGenerator;

        [SerializeField]
        private List<GoToPatientRunnerObstacleController> _obstaclePrefabs;

        private bool _gameStarted;
        private bool _gameEnded;
        private Vector3 _endGamePos;
        private Vector3 _startPos;

        protected override float _gameProgress
        {
            get
            {
                // Reports 0 outside the run or while _endGamePos is still the zero vector.
                if (GameState != GameState.InProgress || _endGamePos == Vector3.zero)
                {
                    return 0f;
                }

                // Progress is the fraction of the way from the start x to the last obstacle's x.
                // For example, with start 0, end 100 and the group at x 25, progress is 1 − 75/100
                // = 0.25.
                return 1 - Mathf.Abs(_charactersController.transform.position.x - _endGamePos.x) /
                       Mathf.Abs(_endGamePos.x - _startPos.x);
            }
        }

        protected override string _gameElaspedActions
        {
            get
            {
                // Outside the run this shows the full obstacle count for the type. During the run
                // it counts generated obstacles not yet avoided.
                if (GameState != GameState.InProgress || _endGamePos == Vector3.zero)
                {
                    return _gameData.RunnerType == GoToPatientRunnerType.Demo
                        ? DEMO_RUNNER_OBSTACLE_COUNT.ToString()
                        : RUNNER_OBSTACLE_COUNT.ToString();
                }

                return _obstacleGenerator.GeneratedObstacles.FindAll(obj => !obj.ObstacleAvoided).Count.ToString();
            }
        }

        protected override string _startGameEventName
        {
            get
            {
                // Forward and Demo runs report the L_3 event name and other types report L_8.
                if (_gameData.RunnerType == GoToPatientRunnerType.Forward ||
                    _gameData.RunnerType == GoToPatientRunnerType.Demo)
                {
                    if (_cycleHolder.CurrentCycle.DiseaseConfigs.Any(obj => obj.Healed))
                    {
                        return "start_L_3";
                    }
                    return "start_L_3";
                }
                return "start_L_8";
            }
        }
        protected override string _endGameEventName
        {
            get
            {
                if (_gameData.RunnerType == GoToPatientRunnerType.Forward ||
                    _gameData.RunnerType == GoToPatientRunnerType.Demo)
                {
                    if (_cycleHolder.CurrentCycle.DiseaseConfigs.Any(obj => obj.Healed))
                    {
                        return "Time_to_finish_L_3";
                    }
                    return "Time_to_finish_L_3";
                }
                return "Time_to_finish_L_8";
            }
        }

        public override void InitGame()
        {
            // The progress bar is shown before the type-specific setup, and base.InitGame runs
            // after that setup in each branch.
            UpdateProgressBar();
            _progressBar.Show();
            if (_gameData.RunnerType == GoToPatientRunnerType.Forward ||
                _gameData.RunnerType == GoToPatientRunnerType.Demo)
            {
                InitForwardRunner();
                base.InitGame();
                return;
            }
            if (_gameData.RunnerType == GoToPatientRunnerType.Rewind)
            {
                InitRewindRunner();
                base.InitGame();
                return;
            }
            base.InitGame();
        }

        void InitForwardRunner()
        {
            _progressBar.SetCounterState(false);
            _progressBar.PickRightPortrait();
            _progressBar.DisableMamaPortrait();
            _soundManager.PlayVoice("v_runner_frw_begin", string.Empty, null);

            _charactersController.Init(_runSpeed);
            // The camera follows the rearmost character.
            _cameraFollow.Init(_gameCamera, _charactersController.LastCharacter.transform, _cameraFollowOffset, true);
            _obstacleGenerator.Init(_container, _obstaclePrefabs, _lines, true, _gameCamera, _obstacleGenerationDistance);
            
            if (_rain.gameObject.activeSelf)
            {
                _rain.gameObject.SetActive(false);
            }
        }
        void InitRewindRunner()
        {
            _progressBar.SetCounterState(false);
            _progressBar.DisablePortraits();
            _progressBar.PickMamaPortrait();
            // A scale of −1 on x mirrors the progress bar for the right-to-left run.
            _progressBar.transform.localScale = new Vector3(-1, 1, 1);
            _soundManager.PlayVoice("v_runner_bck_begin", string.Empty, null);
          

            _controlButton.ReverceHelp();
            // The negative speed makes the characters controller turn the characters around and
            // place them to the right.
            _charactersController.Init(-_runSpeed);
            _cameraFollow.Init(_gameCamera, _charactersController.LastCharacter.transform, -_cameraFollowOffset, false);
            _obstacleGenerator.Init(_container, _obstaclePrefabs, _lines, false, _gameCamera, _obstacleGenerationDistance);
            
            // Rain is switched only when its state differs from the cycle's WithRainAndCatsHeal
            // flag.
            if (_rain.gameObject.activeSelf != _cycleHolder.CurrentCycle.WithRainAndCatsHeal)
            {
                _rain.gameObject.SetActive(_cycleHolder.CurrentCycle.WithRainAndCatsHeal);
            }
        }

        public override void StartGame()
        {
            _startPos = _charactersController.transform.position;
            // For the default runner type nothing is generated and the characters are not sent
            // off.
            if (_gameData.RunnerType != GoToPatientRunnerType.Demo &&
                _gameData.RunnerType != default(GoToPatientRunnerType))
            {
                _obstacleGenerator.GenerateObstacle(RUNNER_OBSTACLE_COUNT);
                _charactersController.RunToNextObstacle();
            }
            if (_gameData.RunnerType == GoToPatientRunnerType.Demo)
            {
                _obstacleGenerator.GenerateObstacle(DEMO_RUNNER_OBSTACLE_COUNT);
                _charactersController.RunToNextObstacle();
            }

            // Read after generation so the progress calculation has its end point.
            _endGamePos = _obstacleGenerator.GetLastObstaclePos();
            base.StartGame();
        }

        public override void EndGame()
        {
            _gameEnded = true;
            _obstacleGenerator.StopObstacleGeneration();
            if (_gameData.RunnerType == GoToPatientRunnerType.Forward ||
                _gameData.RunnerType == GoToPatientRunnerType.Demo)
            {
                // At the end the camera follow is re-initialised with a fifth of the run speed
                // instead of a character transform, and the parallax drops to a third of its
                // speed.
                _cameraFollow.Init(_gameCamera, _runSpeed / 5, _cameraFollowOffset, true);
                _parallax.Speed = _parallax.Speed / 3;
            }
            if (_gameData.RunnerType == GoToPatientRunnerType.Rewind)
            {
                _cameraFollow.Init(_gameCamera, _runSpeed / 5, -_cameraFollowOffset, false);
                _parallax.Speed = _parallax.Speed / 3;
            }
            if (_gameData.RunnerType == GoToPatientRunnerType.Forward)
            {
                _soundManager.PlayVoice("v_runner_end", string.Empty, null);
            }
            if (_gameData.RunnerType == GoToPatientRunnerType.Rewind)
            {
                _soundManager.PlayVoice("v_runner_bck_end", string.Empty, null);
            }

            // One last progress update before the bar is hidden.
            UpdateProgressBar();
            _progressBar.Hide();
            base.EndGame();
        }

        public override void EndGameDelayed()
        {
            // Forward and Demo go on to the cycle's current character scene, Rewind goes to the
            // rewind result scene, and any other type goes to CycleResultScene.
            _popupManager.ShowPopup(PopupId.Win, null, new object[]
            {
                _gameData.RunnerType == GoToPatientRunnerType.Forward ||
                _gameData.RunnerType == GoToPatientRunnerType.Demo
                    ? _cycleHolder.CurrentCycle.CurrentCharacterScene
                    : _gameData.RunnerType == GoToPatientRunnerType.Rewind
                        ? LevelId.CycleResultRewindScene
                        : LevelId.CycleResultScene
            });
            _parallax.Speed = 0;
            _cameraFollow.CancelFollow();
            base.EndGameDelayed();
        }

        public void ChangeLine()
        {
        }

        protected override void Update()
        {
            if (GameState == GameState.InProgress)
            {
                // The progress bar is refreshed every frame while the run is in progress.
                UpdateProgressBar();
            }

            base.Update();
        }
    }
}
