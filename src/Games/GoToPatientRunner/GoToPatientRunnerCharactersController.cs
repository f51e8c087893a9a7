/*
 * Drives the group of runner characters from the player's taps. Taps from the last second set a
 * speed coefficient from 0 to 1, and the CurrentSpeedCoef setter eases toward it and passes it on
 * to the parallax, the character animations, the melody and the obstacle-crossing tween. Update
 * walks the group to the current obstacle's stop point. On arrival, or on a tap while waiting
 * there, the obstacle's OvercomeObstacle is called with RunToNextObstacle as its callback, and
 * that callback asks the generator for the next obstacle. When no obstacle is left, the group
 * keeps running in an endless tween and the game controller's EndGame is called. Init must run
 * first because it sets the maximum speed and the start positions.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System.Linq;

namespace Games.GoToPatientRunner
{
    public class GoToPatientRunnerCharactersController : MonoBehaviour
    {
        /// <summary>
        /// Cap on taps counted in the one-second window. Four taps give a coefficient of 1 and two
        /// taps give 0.5.
        /// </summary>
        private const float TAP_MAX_COUNT_PER_SECOND = 4f;

        [SerializeField] private GoToPatientRunnerGameController _gameController;
        [SerializeField] private GoToPatientRunnerMelodyController _melodyController;

        [SerializeField] private List<GoToPatientRunnerCharacter> _characters;
        [SerializeField] private GoToPatientRunnerObstacleGenerator _obstacleGenerator;
        [SerializeField] private ParallaxController _parallaxController;

        /// <summary>
        /// Timestamps of taps made while not waiting at an obstacle. Update drops those older than
        /// one second every frame.
        /// </summary>
        private List<DateTime> _tapTime = new List<DateTime>();
        private Tweener _changeSpeedCoefTweener;
        /// <summary>
        /// Target of the latest speed tween. New values are compared against it so the same target
        /// does not restart the tween.
        /// </summary>
        private float _changeSpeedCoefTweenerEndValue;
        private float _currentSpeedCoef;
        private float _maxSpeed;
        private bool _runToObstacleInProgress;
        private bool _jumpOverObstacleInProgress;
        private bool _charactersNearObstacle;
        private Tweener _overcomeObstacleTweener;
        private GoToPatientRunnerObstacleController _oldObstacle;
        private GoToPatientRunnerObstacleController _currentObstacle;

        /// <summary>
        /// The setter never assigns the value directly. It starts a speed-based tween moving 1 unit
        /// per second with InOutCubic easing, so going from 0 to 1 takes about one second.
        /// </summary>
        public float CurrentSpeedCoef
        {
            get
            {
                return _currentSpeedCoef;
            }
            set
            {
                // если мы прыгаем и следующий _changeSpeedCoefTweener будет замедлять бег , не нужно выполнять tween
                if (_jumpOverObstacleInProgress)
                {
                    
                    // While jumping, a running tween toward a lower value is killed so the group
                    // does not slow down mid-jump. Requests at or below the last target are then
                    // ignored, so only speed-ups pass.
                    if (_changeSpeedCoefTweenerEndValue < _currentSpeedCoef && _changeSpeedCoefTweener != null &&
                        _changeSpeedCoefTweener.IsPlaying())
                    {
                        _changeSpeedCoefTweener.Kill();
                        Debug.Log("kill");
                    }

                    if (value <= _changeSpeedCoefTweenerEndValue)
                    {
                        return;
                    }
                   
                }
              

                // A target equal to the current one keeps the running tween. For example, Update
                // sets 0.5 every frame while two taps remain, and this check stops that from
                // restarting the tween each frame.
                if (Mathf.Abs(_changeSpeedCoefTweenerEndValue - value) < Mathf.Epsilon) return;
                
                if (_changeSpeedCoefTweener != null && _changeSpeedCoefTweener.IsPlaying())
                {
                    _changeSpeedCoefTweener.Kill();
                }

                _changeSpeedCoefTweenerEndValue = value;
                _changeSpeedCoefTweener = DOTween.To(
                        () => _currentSpeedCoef,
                        newValue => _currentSpeedCoef = newValue,
                        _changeSpeedCoefTweenerEndValue,
                        1f)
                    .SetSpeedBased()
                    .SetEase(Ease.InOutCubic)
                    .OnUpdate(() =>
                    {
                        // Every tween step pushes the coefficient to the parallax and the
                        // character animations. It plays the melody above zero and pauses it at
                        // zero. It also scales the obstacle-crossing tween so the crossing slows
                        // and stops along with the runners.
                        _parallaxController.SpeedMultiplier = _currentSpeedCoef;
                        _characters.ForEach(obj => obj.CharacterAnimationController.UpdateSpeedMoving(_currentSpeedCoef));

                        if (_currentSpeedCoef > Mathf.Epsilon)
                        {
                            _melodyController.PlayMelody();
                        }
                        else
                        {
                            _melodyController.PauseMelody();
                        }

                        if (_overcomeObstacleTweener != null)
                        {
                            _overcomeObstacleTweener.timeScale = _currentSpeedCoef;
                        }
                    })
                    .OnComplete(() =>
                    {
                        _parallaxController.SpeedMultiplier = _currentSpeedCoef;
                        _characters.ForEach(obj => obj.CharacterAnimationController.UpdateSpeedMoving(_currentSpeedCoef));
                        // Cleared so the playing checks above see no active speed tween.
                        _changeSpeedCoefTweener = null;

                        if (_currentSpeedCoef > Mathf.Epsilon)
                        {
                            _melodyController.PlayMelody();
                        }
                        else
                        {
                            _melodyController.PauseMelody();
                        }
                        if (_overcomeObstacleTweener != null)
                        {
                            _overcomeObstacleTweener.timeScale = _currentSpeedCoef;
                        }
                    });
            }
        }

        public GoToPatientRunnerCharacter LastCharacter
        {
            // The character with the largest Delay, which Init places farthest behind the
            // controller's position.
            get { return _characters.OrderByDescending(obj => obj.Delay).First(); }
        }

        public void Init(float runSpeed)
        {
            _maxSpeed = runSpeed;
            // A negative speed means a leftward run, so every character is turned around with
            // Reverce first.
            if (_maxSpeed < 0)
            {
                _characters.ForEach(obj => obj.Reverce());
            }
            _characters.ForEach(character =>
            {
                // Each character is offset behind the controller by Delay × speed. For example,
                // Delay 0.5 at speed 4 puts it 2 units to the left. With a negative speed the
                // offset falls to the right instead.
                character.transform.position = transform.position - Vector3.right * character.Delay * _maxSpeed;
            });
            
            // The parallax gets the run speed only for its Init, and its Speed is then reset to
            // zero.
            _parallaxController.Speed = _maxSpeed;
            _parallaxController.Init();
            _parallaxController.Speed = 0;
            _melodyController.StartMelody();
        }

        /// <summary>
        /// Moves the whole group to the given point at the full run speed while the obstacle is being
        /// cleared. Its time scale follows the tap speed coefficient, so the move stops whenever
        /// the characters stop.
        /// </summary>
        public void MoveCharactersTo(Transform point, Action onComplete)
        {
            // Setting the jump flag before re-assigning the present coefficient lets the setter's
            // jump branch kill a pending slowdown and hold the target at the current value.
            _jumpOverObstacleInProgress = true;
            
            CurrentSpeedCoef = _currentSpeedCoef;

            if ((_overcomeObstacleTweener != null) && _overcomeObstacleTweener.IsPlaying())
            {
                _overcomeObstacleTweener.Kill();
            }
            // Moves the controller's x to the point at the full run speed in units per second. Its
            // timeScale is set right after creation and updated by the speed tween, so at a
            // coefficient of 0.5 the crossing runs at half speed.
            _overcomeObstacleTweener = DOTween.To(
                    () => transform.position.x,
                    newPosX => transform.position = new Vector3(newPosX, transform.position.y, transform.position.z),
                    point.position.x,
                    _maxSpeed)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .OnUpdate(() =>
                {
                    _jumpOverObstacleInProgress = true;
                })
                .OnComplete(() =>
                {
                    // The callback runs before the jump flag is cleared, so anything it starts
                    // still sees the jump in progress.
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    _jumpOverObstacleInProgress = false;
                    _overcomeObstacleTweener = null;
                });

            _overcomeObstacleTweener.timeScale = _currentSpeedCoef;
        }

        public void RunToNextObstacle()
        {
            _charactersNearObstacle = false;

            _oldObstacle = _currentObstacle;
            // The generator returns the obstacle after the current one, and null means none is
            // left. The previous obstacle is kept in _oldObstacle.
            _currentObstacle = _obstacleGenerator.GetNextObstacle(_currentObstacle);
            if (_currentObstacle == null)
            {
                // With no obstacle left the group runs on in a relative, incrementally looping
                // tween of 100 units in the run direction at speed × coefficient. The setter
                // derives an animation speed from the distance moved each frame. For example, 0.05
                // units in a 0.02 s frame at full speed 5 gives 0.05 / 0.1 = 0.5.
                DOTween.To(
                        () => transform.position.x,
                        newValue =>
                        {
                            var frameDistance = Mathf.Abs(newValue - transform.position.x);
                            var speedCoef = frameDistance / (Mathf.Abs(_maxSpeed) * Time.deltaTime);
                            _characters.ForEach(obj => obj.CharacterAnimationController.UpdateSpeedMoving(speedCoef));
                            transform.position = new Vector3(newValue, transform.position.y, transform.position.z);
                        },
                        100f * Mathf.Sign(_maxSpeed),
                        _maxSpeed * _currentSpeedCoef)
                    .SetSpeedBased()
                    .SetLoops(-1, LoopType.Incremental)
                    .SetRelative()
                    .SetEase(Ease.OutSine)
                    .SetUpdate(UpdateType.Normal)
                    .OnComplete(() =>
                    {
                        CurrentSpeedCoef = 0f;
                    });

                _gameController.EndGame();

                // Re-assigning the present coefficient retargets any running speed tween to the
                // current value, so the speed stops changing after the game ends.
                CurrentSpeedCoef = _currentSpeedCoef;
                _melodyController.StopMelody();
                
                return;
            }
            // Update moves the group only while this flag or the jump flag is set.
            _runToObstacleInProgress = true;
        }

        public void Tap()
        {
            // A tap while waiting at the stop point starts the crossing at once instead of
            // counting toward speed.
            if (_charactersNearObstacle)
            {
                _charactersNearObstacle = false;
                _runToObstacleInProgress = false;
                _currentObstacle.OvercomeObstacle(this, RunToNextObstacle);
            }
            else
            {
                _tapTime.Add(DateTime.Now);
            }
        }

        private void GoToObstacleComplete()
        {
            _charactersNearObstacle = true;
        }

        private void Update()
        {
            if (_gameController.GameState != GameState.InProgress) return;
            if (!_runToObstacleInProgress && !_jumpOverObstacleInProgress) return;
            
            // This is a sliding one-second window. For example, three remaining taps give 3 / 4 =
            // 0.75.
            _tapTime = _tapTime.FindAll(obj => (DateTime.Now - obj).TotalSeconds < 1);
            float tapCount = Mathf.Clamp(_tapTime.Count, 0, TAP_MAX_COUNT_PER_SECOND);

            CurrentSpeedCoef = tapCount / TAP_MAX_COUNT_PER_SECOND;

            var resultSpeed = _maxSpeed * _currentSpeedCoef;
            
            // During a jump the crossing tween moves the group, so the walk to the stop point is
            // skipped.
            if (_currentObstacle == null || _jumpOverObstacleInProgress) return;
            var stopPos = new Vector3(_currentObstacle.StopPoint.position.x, transform.position.y,
                transform.position.z);
            // MoveTowards never overshoots the target, so the exact equality check below becomes
            // true on arrival.
            transform.position = Vector3.MoveTowards(transform.position, stopPos, Mathf.Abs(resultSpeed * Time.deltaTime));
            if (transform.position == stopPos)
            {
                GoToObstacleComplete();
                // Arriving with a coefficient above 0.01 starts the crossing at once and raises
                // the coefficient to at least 0.1 so the crossing does not crawl. Otherwise the
                // coefficient is driven to 0 and the group waits for a Tap.
                if (_currentSpeedCoef > 0.01f)
                {
                    _charactersNearObstacle = false;
                    _currentObstacle.OvercomeObstacle(this, RunToNextObstacle);
                    if (_currentSpeedCoef < .1f) CurrentSpeedCoef = .1f;
                }
                else
                    CurrentSpeedCoef = 0;
            }
        }
    }
}
