/*
 * One tooth in the minigame. Freeze shows its freeze object in place of the healthy teeth and
 * marks it as the tooth to pull. GrabCount is incremented from outside on each grab.
 */
using UnityEngine;

namespace Common.ToothRemover
{
    public class ToothRemoverToothController : MonoBehaviour
    {
        /// <summary>
        /// Successful grabs on the frozen tooth needed to end the game.
        /// </summary>
        public const int MAX_GRAB_COUNT = 3;

        [SerializeField] private Transform _grabPivot;
        [SerializeField] private Transform _freezeObj;
        [SerializeField] private Transform _healthTeeth;

        private bool _isFreezed;
        private int _grabCount;

        public Transform GrabPivot { get { return _grabPivot; } }
        /// <summary>
        /// True only for teeth that have a freeze object; only these can be picked by the game
        /// controller.
        /// </summary>
        public bool CanFreeze { get { return _freezeObj != null; } }
        public bool IsFreezed { get { return _isFreezed; } }
        public int GrabCount { get { return _grabCount; } set { _grabCount = value; } }

        /// <summary>
        /// Only hides the freeze object; the frozen flag, grab count and healthy-teeth object are
        /// left as they are.
        /// </summary>
        public void Init()
        {
            if (_freezeObj != null && _freezeObj.gameObject.activeSelf)
            {
                _freezeObj.gameObject.SetActive(false);
            }
        }

        public void Freeze()
        {
            if (_freezeObj == null)
            {
                return;
            }

            if (!_freezeObj.gameObject.activeSelf)
            {
                _freezeObj.gameObject.SetActive(true);
            }

            // Hides the healthy teeth so the frozen look replaces them.
            if (_healthTeeth.gameObject.activeSelf)
            {
                _healthTeeth.gameObject.SetActive(false);
            }

            _isFreezed = true;
        }
    }
}
