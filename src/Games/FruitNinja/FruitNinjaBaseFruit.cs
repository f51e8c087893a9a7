/*
 * A sliceable fruit that picks one of its cut variants, splits into pieces and reports the cut to
 * the game controller. The cup midpoint and controller must be set before a pop, and the pool
 * before release. A pop comes either from a tap on the UI item, which uses a random cut, or from
 * the swipe controller with an angle, which uses the closest matching cut. After a pop the
 * collider is disabled so the fruit can't be hit again. Once the fruit is 30 units from the camera
 * it returns to the pool and is restored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Games.FruitNinja
{
    public class FruitNinjaBaseFruit : MonoBehaviour
    {
        #region .:Fields(Inspector):.
        [Zenject.Inject (Id = "MainCamera")]
        private tk2dCamera _mainCamera;
        [Zenject.Inject]
        private readonly SoundManager _soundManager;
        [SerializeField]
        private ProductID _productId;
        [SerializeField]
        private tk2dUIItem _uiItem;
        [SerializeField]
        private Collider _fruitCollider;
        [SerializeField]
        private Rigidbody _rigidbody;
        [SerializeField]
        private List<FruitNinjaFruitCut> _fruitCuts;

        private GenericPool<FruitNinjaBaseFruit> _releasePool;

        private Transform _cupMidPoint;

        private FruitNinjaGameController _gameController;
        #endregion

        #region .:Propertirs:.
        public ProductID ProductId
        {
            get { return _productId; }
        }
        public Rigidbody Rigidbody
        {
            get { return _rigidbody; }
        }
        public GenericPool<FruitNinjaBaseFruit> ReleasePool
        {
            set { _releasePool = value; }
        }
        public Transform CupMidPoint
        {
            set { _cupMidPoint = value; }
        }
        public FruitNinjaGameController GameController
        {
            set { _gameController = value; }
        }
        #endregion

        #region .:Methods:.
        /// <summary>
        /// Метод для идеального разрезания фрукта.
        /// </summary>
        /// <param name="angle">Угол, под которим было нанесено попадание по фрукту.</param>
        public virtual void PopFruit(float angle)
        {
            Debug.Log("Pop angle: " + angle);
            PopFruit(false, angle);
        }
        private void OnDown()
        {
            Debug.Log("OnDown");
            PopFruit();
        }
        /// <summary>
        /// Метод для случайного разрезания фрукта.
        /// </summary>
        public virtual void PopFruit()
        {
            PopFruit(true);
        }
        public virtual void PopFruit(bool random, float angle = 0)
        {
            // A fruit with no cuts ignores the pop completely: no sound, no report, and the
            // collider stays on.
            if (_fruitCuts.IsNullOrEmpty())
            {
                return;
            }

            _soundManager.PlaySfx("fruitNinja_slice");

            // The int Random.Range gives -10 to 9, so z ends up between 4 below and 3.6 above the
            // cup midpoint's z, in steps of 0.4.
            transform.position = new Vector3(transform.position.x, transform.position.y, _cupMidPoint.position.z + UnityEngine.Random.Range(-10, 10) * 0.4f);
            if (_fruitCuts.Count == 1)
            {
                _fruitCuts.First().Cut(_rigidbody.velocity);
            }
            else if (random)
            {
                _fruitCuts.GetRandomItem().Cut(_rigidbody.velocity);
            }
            else
            {
                // Picks the cut whose angle best matches the swipe relative to the fruit's own
                // rotation. Cut lines have no direction, so a difference of 180 counts as zero.
                // Example: swipe 100, rotation 10: a cut angle of 90 scores 0 and a cut angle of 0
                // scores 90.
                var cut = _fruitCuts.OrderBy(obj =>
                {
                    var rotationZ = transform.eulerAngles.z;
                    // Folds the rotation into 0 to 180, so 270 becomes 90.
                    rotationZ = rotationZ > 180f ? rotationZ - 180f : rotationZ < 0 ? rotationZ + 180 : rotationZ;
                    var variants = new List<float>
                    {
                        Mathf.Abs(angle - rotationZ - obj.CutAngle),
                        Mathf.Abs((angle - rotationZ - obj.CutAngle) - 180),
                        Mathf.Abs((angle - rotationZ - obj.CutAngle) + 180)
                    };
                    return variants.Min();
                }).First();

                cut.Cut(_rigidbody.velocity);
            }

            // The controller is told about the cut before the collider is turned off.
            _gameController.FruitCuted();
            DisableFruit();
        }
        public void Release()
        {
            _releasePool.ReleaseObject(this);
        }
        public void Restore()
        {
            _fruitCuts.ForEach(obj => obj.Restore());
            _fruitCollider.enabled = true;
        }
        private void Update()
        {
            var camPos = _mainCamera.transform.position;
            // Distance is measured in x and y only, because both positions convert to Vector2. At
            // 30 units or more the fruit is pooled and its pieces and collider are reset for
            // reuse.
            if (Vector2.Distance(transform.position, camPos) >= 30)
            {
                Release();
                Restore();
            }
        }
        protected virtual void DisableFruit()
        {
            _fruitCollider.enabled = false;
        }
        #endregion

        #region .:Event-Methods:.
        /// <summary>
        /// The handler is bound only while the fruit is enabled, so a disabled pooled fruit ignores
        /// taps and reuse doesn't add the handler twice.
        /// </summary>
        private void OnEnable()
        {
            _uiItem.OnDown += OnDown;
        }
        private void OnDisable()
        {
            _uiItem.OnDown -= OnDown;
        }
        #endregion
    }
}
