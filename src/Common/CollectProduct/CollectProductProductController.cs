/*
 * A draggable product that follows the touch and, when dropped, is handed to the first free target
 * or rejected. On a good drop it plays a tap sound, reports success to the injected
 * CollectProductController and lets the target take it. On a failed drop it reports failure and
 * may play a wrong-answer voice. The targets and the control camera are assigned from outside
 * before dragging starts.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.CollectProduct
{
    public class CollectProductProductController : DragAndClickAndUpdateItem<ProductID, CollectProductTarget>
    {
        private const string WRONG_VOICE_TAG = "CollectProduct.Product.WrongVoice";

        [Inject]
        private CollectProductController _collectProductController;

        [Inject]
        private SoundManager _soundManager;

        /// <summary>
        /// Filled one entry at a time by the ProductTarget setter; it is null until the setter is
        /// first used, so ProductTarget must be assigned before it is read.
        /// </summary>
        private List<CollectProductTarget> _productTargets;

        private CollectProductController _productController;

        public CollectProductTarget ProductTarget
        {
            get
            {
                // Returns the first target that isn't busy, or null when every target is busy, so
                // a target in the middle of a throw is skipped.
                return _productTargets.Find(a => !a.IsBusy);
            }
            set
            {
                // Each assignment adds a target to the list instead of replacing the previous one.
                if (_productTargets == null)
                {
                    _productTargets = new List<CollectProductTarget>();
                }

                _productTargets.Add(value);
            }
        }

        public CollectProductController ProductController
        {
            get
            {
                return _productController;
            }
            set
            {
                _productController = value;
            }
        }
        
        [SerializeField]
        private ProductID _productId;

        private Camera _controlCamera;
                
        protected override CollectProductTarget _target { get { return ProductTarget; } }

        public ProductID ProductId { get { return _productId; } }

        public Camera ControlCamera { set { _controlCamera = value; } }

        protected override Vector3 CalculateNewPos()
        {
            Vector2 t = uiItem.Touch.position;

            var cam = _controlCamera;
            // The depth passed is the item's distance in front of the camera. For example, item z
            // 0 and camera z -10 give 10, so the world point stays on the item's own plane.
            var pos = cam.ScreenToWorldPoint(new Vector3(t.x, t.y, transform.position.z - cam.transform.position.z));

            pos += offset;

            return pos;
        }

        protected override ProductID _id
        {
            get
            {
                return _productId;
            }
        }

        protected override void OnTargetPlace(CollectProductTarget target)
        {            
            // The IsPlayed check keeps repeated drops from stacking the same sound.
            if (!_soundManager.IsPlayed("tap_good"))
            {
                _soundManager.PlaySfx("tap_good", string.Empty, null, false, false);
            }

            // The first argument is false on success and true on failure (see
            // OnTargetPlaceFailed).
            _collectProductController.TriedToAddedToBasket(false, _productId);
            target.TakeProduct(this);
        }

        protected override void OnTargetPlaceFailed()
        {
            if(!_soundManager.IsPlayed("tap_fail"))
            {
                _soundManager.PlaySfx("tap_fail", string.Empty, null, false, false);
            }

            // The voice plays only when no target is busy, no wrong voice is already playing and
            // the controller's Compare rejects this product. A right product refused only because
            // a target is busy stays quiet.
            if (_productTargets.TrueForAll(a => !a.IsBusy) && !_soundManager.IsPlayedTag(WRONG_VOICE_TAG) && !_collectProductController.Compare(_productId))
            {
                _soundManager.PlayVoice(new List<string> { "v_wrong2", "v_wrong1" }.GetRandomItem(), WRONG_VOICE_TAG, null);
            }

            _collectProductController.TriedToAddedToBasket(true, _productId);

            base.OnTargetPlaceFailed();
        }

        [ContextMenu("Create tutorParent")]
        void CreateTutorParent()
        {
            GameObject parent = new GameObject();
            parent.transform.name = "TutorParent";
            parent.transform.SetParent(transform);
            parent.transform.localPosition = Vector3.zero;
            parent.transform.localScale = Vector3.one;

            // Moves every other child under the new TutorParent. The outer loop repeats because
            // reparenting changes the child list during the foreach, and it stops once the new
            // parent is the only child.
            while (transform.childCount > 1)
            {
                foreach (Transform t in transform)
                {
                    if (t != parent.transform)
                    {
                        t.SetParent(parent.transform);
                    }
                }
            }
        }
    }
}
