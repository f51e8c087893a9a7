/*
 * Drives the forceps in the tooth-removal minigame. StartMove sweeps the forceps along X between
 * two pivots, turning at each end. A press calls GrabTooth, which stops the sweep and picks the
 * nearest tooth ahead. The forceps then move over that tooth, drop onto it and shake it. A frozen
 * tooth counts a successful grab, and its third one ends the game through the game controller. Any
 * other tooth makes the forceps return and resume the sweep. The _grabInProgress flag ignores
 * presses from a grab until the next sweep tween starts.
 */
using UnityEngine;
using DG.Tweening;
using System.Linq;
using Zenject;
using UnityEngine.SceneManagement;

namespace Common.ToothRemover
{
    public class ToothRemoverForcepsController : MonoBehaviour
    {
        /// <summary>
        /// Plays the good, fail and pain sounds after a grab's shake finishes.
        /// </summary>
        [Inject] private readonly SoundManager _soundManager;
        /// <summary>
        /// Speed in units per second, because every tween that uses it is speed-based rather than a
        /// duration.
        /// </summary>
        [SerializeField] private float _forcepsSpeed = 7f;
        [SerializeField] private ToothRemoverGameController _gameController;

        [SerializeField] private Transform _leftPivot;
        [SerializeField] private Transform _rightPivot;

        /// <summary>
        /// Local position taken at each sweep start; returns after a grab tween back to its Y.
        /// </summary>
        private Vector3 _forcepsOriginPos;
        /// <summary>
        /// The pivot the forceps are heading to, always either _leftPivot or _rightPivot once
        /// StartMove has run.
        /// </summary>
        private Transform _direction;
        /// <summary>
        /// Parent the grabbed tooth had, used to put it back after a shake that does not finish the
        /// game.
        /// </summary>
        private Transform _parent;

        private bool _grabInProgress;

        /// <summary>
        /// The first call picks a random starting pivot; later calls keep the current one, which
        /// ContinueMovement's callback has just flipped.
        /// </summary>
        public void StartMove()
        {
            if (_direction == null)
            {
                _direction = Random.Range(0f, 1f) > 0.5f ? _rightPivot : _leftPivot;
            }
            _forcepsOriginPos = transform.localPosition;
            ContinueMovement();
        }

        private void ToothRemoveComplete()
        {
            _gameController.EndGame();
        }

        private void ChangeDirection()
        {
            _direction = _direction == _leftPivot ? _rightPivot : _leftPivot;
        }

        private void ContinueMovement()
        {
            // OnStart clears _grabInProgress, so a new press is accepted only once a sweep is
            // moving again.
            transform.DOMoveX(_direction.position.x, _forcepsSpeed).SetSpeedBased().OnStart(() => {
                _grabInProgress = false;
            }).SetEase(Ease.Linear).OnComplete(() => {
                ChangeDirection();
                StartMove();
            });
        }

        /// <summary>
        /// Public entry for a press; the private overload of the same name does the actual shaking.
        /// </summary>
        public void GrabTooth()
        {
            if (_grabInProgress)
            {
                return;
            }

            _grabInProgress = true;

            // Stops the sweep so its OnComplete cannot flip direction or restart movement during
            // the grab.
            if (DOTween.IsTweening(transform))
            {
                DOTween.Kill(transform);
            }
            // Sign of the target pivot's local X gives the travel direction as +1 or -1, compared
            // below with each tooth's offset.
            var direction = transform.InverseTransformPoint(_direction.position).x;
            direction = Mathf.Sign(direction);

            // Picks the nearest tooth ahead in travel direction; with none ahead, for example at
            // the end of a sweep, the press is missed and the sweep goes on.
            var toothForGrab = _gameController.Tooths.Where(tooth => Mathf.Sign(tooth.GrabPivot.position.x - transform.position.x) == direction).OrderBy(tooth => Mathf.Abs(transform.InverseTransformPoint(tooth.GrabPivot.position).x)).FirstOrDefault();
            // With no tooth ahead the flag is cleared again when the resumed sweep starts.
            if (toothForGrab == null)
            {
                ContinueMovement();
                return;
            }
            Debug.Log(toothForGrab.transform.name, toothForGrab.gameObject);

            MoveToTooth(toothForGrab);
        }

        /// <summary>
        /// First leg of a grab: slide along X until directly over the tooth.
        /// </summary>
        private void MoveToTooth(ToothRemoverToothController toothForGrab)
        {
            transform.DOMoveX(toothForGrab.GrabPivot.position.x, _forcepsSpeed).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() => {
                MoveToGrabPoint(toothForGrab);
            });
        }

        /// <summary>
        /// Second leg: drop vertically to the tooth's grab pivot, eased in and out.
        /// </summary>
        private void MoveToGrabPoint(ToothRemoverToothController toothForGrab)
        {
            transform.DOMoveY(toothForGrab.GrabPivot.position.y, _forcepsSpeed).SetSpeedBased().SetEase(Ease.InOutCubic).OnComplete(() => {
                GrabTooth(toothForGrab);
            });
        }

        private void GrabTooth(ToothRemoverToothController toothForGrab)
        {
            _parent = toothForGrab.transform.parent;
            // Parenting the tooth to the forceps makes it shake with them.
            toothForGrab.transform.SetParent(transform);

            // Six yoyo loops of 0.2 s are three down-and-up shakes of 0.15 units, about 1.2 s,
            // ending at the starting height.
            transform.DOMoveY(-0.15f, 0.2f).SetRelative().SetEase(Ease.OutCubic).SetLoops(6, LoopType.Yoyo).OnComplete(() => {
                if (toothForGrab.IsFreezed)
                {

                    _soundManager.PlaySfx("tap_good");
                    toothForGrab.GrabCount++;
                    // With MAX_GRAB_COUNT 3, the first two good grabs go to the else branch and
                    // the third ends the game; the tooth stays parented to the forceps, so it is
                    // carried away.
                    if (toothForGrab.GrabCount >= ToothRemoverToothController.MAX_GRAB_COUNT)
                    {
                        ReturnForcepsToOriginPos(ToothRemoveComplete);
                    }
                    else
                    {
                        _soundManager.PlayVoice("v_toothPain_right");
                        // The extra 0.3 drop lowers the tooth before it is handed back to its old
                        // parent.
                        transform.DOMoveY(-0.3f, 0.1f).SetRelative().OnComplete(() =>
                        {
                            toothForGrab.transform.SetParent(_parent);
                            ReturnForcepsToOriginPos(ContinueMovement);
                        });
                    }
                } else
                {
                    _soundManager.PlayVoice("v_toothPain_wrong");
                    _soundManager.PlaySfx("tap_fail");
                    toothForGrab.transform.SetParent(_parent);
                    ReturnForcepsToOriginPos(ContinueMovement);
                }
            });
        }

        /// <summary>
        /// Moves only Y in local space, back to the height recorded at the last StartMove, then
        /// runs the callback.
        /// </summary>
        private void ReturnForcepsToOriginPos(System.Action completeCallback)
        {
            transform.DOLocalMoveY(_forcepsOriginPos.y, _forcepsSpeed).SetSpeedBased().SetEase(Ease.InOutCubic).OnComplete(() => {
                completeCallback.Invoke();
            });
        }
    }
}
