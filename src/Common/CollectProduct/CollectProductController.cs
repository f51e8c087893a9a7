/*
 * Runs the product-collecting minigame. The current gameplay cycle's products are shuffled into a
 * collection order, and the table pivots are filled with those products plus filler products. A
 * speech bubble then shows the next product wanted. Products call back through Compare,
 * TriedToAddedToBasket and ProductAddedToBasket. A correct delivery removes the head of
 * _productsToCollect and updates the progress bar, then either refreshes the bubble or ends the
 * game. InitGame, run from Start, fills the table ahead of StartGame, which moves the camera and
 * shows the first bubble. InterruptGame returns to the menu and rebuilds the table in the Inited
 * state.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Common.Cycle;
using DG.Tweening;
using UnityEngine;
using Zenject;

#endregion

namespace Common.CollectProduct
{
    public class CollectProductController : BaseAbstractGameController
    {
        #region Inject

        [Inject]
        private readonly SoundsChecker _soundManager;

        [Inject]
        private DiContainer _diContainer;

        [Inject]
        private PopupManager _popupManager;

        [Inject]
        private GameData _gameData;

        [Inject]
        private GameplayCycleHolder _cycleHolder;

        [Inject(Id = "MainCamera")]
        private tk2dCamera _mainCamera;
        
        [Inject]
        private GUIProgressBarController _progressBarController;

        [Inject]
        private VoiceStepTutorialController _voiceStepTutorial;

        #endregion

        /// <summary>
        /// Every product placed on the table, targets and fillers alike; EndGame disables their
        /// dragging and colliders, and InterruptGame destroys them.
        /// </summary>
        private readonly List<CollectProductProductController> _productsOnTable = new List<CollectProductProductController>();
        /// <summary>
        /// The product copy shown inside the bubble; it is destroyed and replaced on each refresh.
        /// </summary>
        private ProductRequest _bubbleProduct;

        [SerializeField]
        private MainMenuUIController _uiController;

        [SerializeField]
        private Transform _gameCameraPos;

        [SerializeField]
        private List<CollectProductTarget> _productsTarget;

        [SerializeField]
        private Transform _bubble;

        [SerializeField]
        private Transform _bubbleProductPivot;

        [SerializeField]
        private List<CollectProductProductController> _productPrefabs;

        [SerializeField]
        private List<Transform> _productPivots;

        [SerializeField]
        private List<ProductRequest> _productBubblePrefabs;

        /// <summary>
        /// Remaining product ids in collection order; the head is the one expected next and is
        /// removed when delivered.
        /// </summary>
        private List<ProductID> _productsToCollect;

        #region Sounds

        [SerializeField]
        private string _beginVoice;

        [SerializeField] 
        private List<string> _goodChoice;
        /// <summary>
        /// Remembers the last line so that, with two or more lines, the random pick never repeats
        /// it twice in a row.
        /// </summary>
        private string _lastGoodChoice;

        [SerializeField] 
        private List<string> _badChoice;
        private string _lastBadChoice;

        [SerializeField]
        private string _tutor;

        [SerializeField]
        private string _endVoice;

        #endregion

        /// <summary>
        /// Camera position captured in InitGame and restored by InterruptGame; StartGame changes
        /// only its x.
        /// </summary>
        private Vector3 _mainCameraOriginPos;
        
        protected override string _startGameEventName
        {
            get { return "start_L_2"; }
        }
        
        protected override string _endGameEventName
        {
            get { return "Time_to_finish_L_2"; }
        }

        #region Analytics

        /// <summary>
        /// Persisted flag that makes the elapsed-time event below log only once, under the
        /// "Time_to_finish_L_1" key.
        /// </summary>
        private SerializedPrefsBool _endChooseCharacterEventSended;

        #endregion


        #region Main Actions
        

        public override void InitGame()
        {
            // The camera origin is stored before anything moves it, and the table is filled before
            // base.InitGame runs.
            _mainCameraOriginPos = _mainCamera.transform.position;
            FillTable();


            #region Analytics

            _endChooseCharacterEventSended =
                new SerializedPrefsBool(
                    string.Format("Analytics.EndGameEvent.{0}", "Time_to_finish_L_1"), false);

            #endregion

            base.InitGame();
        }

        public override void StartGame()
        {
            var newPosition = _mainCamera.transform.position;
            // Only x moves to the game area; y and z keep their current values.
            newPosition.x = _gameCameraPos.position.x;
            _mainCamera.transform.position = newPosition;
            
            RefreshTargetBubble(true);
            _uiController.SwitchOnCollectIngredientsUI();
            base.StartGame();

            #region Analytics

            // The bar starts empty, with the full count as text; for example, 5 products shows
            // "5".
            _progressBarController.UpdateProgressBar(0, _cycleHolder.CurrentCycle.ProductsToCollect.Count.ToString());
            _progressBarController.Show();
            // The difference divided by 60 is bucketed; for example, a difference of 150 gives 2
            // or 2.5, both of which fall in "1-3".
            var currentGameSessionTimer = (_timeCounterService.CurrentSessionTimer - _startGameTime) / 60;
            if (!_endChooseCharacterEventSended.Value)
            {
                _analyticsService.LogEvent("GAME", new List<string>()
                {
                    "Time_to_finish_L_1",
                    currentGameSessionTimer < 1 ? "0-1" :
                    currentGameSessionTimer < 3 ? "1-3" :
                    currentGameSessionTimer < 10 ? "3-10" : "10+"
                });
                _endChooseCharacterEventSended.Value = true;
            }

            #endregion
        }

        /// <summary>
        /// Shuffles both the products to collect and a copy of the pivots by sorting on random
        /// keys. Each product to collect is then placed on a pivot taken from the copy. The pivots
        /// left over get filler products.
        /// </summary>
        private void FillTable()
        {
            _productsToCollect = _cycleHolder.CurrentCycle.ProductsToCollect
                                             .OrderBy(obj => UnityEngine.Random.Range(0, 1f))
                                             .ToList();

            var productPivotsCopy = _productPivots.OrderBy(pivot => UnityEngine.Random.Range(0, 1f))
                                                  .ToList();

            _productsToCollect.ForEach(
                productIDToCollect =>
                {
                    var product = _diContainer.InstantiatePrefabForComponent<CollectProductProductController>(
                        _productPrefabs.Find(obj => obj.ProductId == productIDToCollect));
                    // The pivot is taken out of the copy, so no two products share a pivot and the
                    // while loop below can run out.
                    Transform parent = productPivotsCopy.RemoveRandomItem();
                    product.ControlCamera = _mainCamera.ScreenCamera;
                    // Layer 14 matches the raycaster's mask, so products can be picked by touch.
                    product.gameObject.SetLayerRecursively(14);
                    // Assigns each target in turn, so the product keeps the last entry of
                    // _productsTarget.
                    _productsTarget.ForEach(a => product.ProductTarget = a);
                    product.ProductController = this;
                    product.transform.SetParent(parent);
                    product.transform.localPosition = Vector3.zero;
                    product.transform.localScale = Vector3.one;
                    _productsOnTable.Add(product);
                });

            while (productPivotsCopy.Count > 0)
            {
                // Candidates are prefabs whose id is not yet on the table. Because
                // _productsOnTable grows each pass, every filler gets a distinct id; for example,
                // 3 wanted products on 6 pivots give 3 fillers, each with a different id.
                var fillerPrefab = _productPrefabs.FindAll(obj => _productsOnTable.TrueForAll(placed => placed.ProductId != obj.ProductId)).GetRandomItem();
                var product = _diContainer.InstantiatePrefabForComponent<CollectProductProductController>(
                    fillerPrefab);
                Transform parent = productPivotsCopy.RemoveRandomItem();
                product.ControlCamera = _mainCamera.ScreenCamera;
                product.gameObject.SetLayerRecursively(14);
                _productsTarget.ForEach(a => product.ProductTarget = a);
                product.ProductController = this;
                product.transform.SetParent(parent);
                product.transform.localPosition = Vector3.zero;
                product.transform.localScale = Vector3.one;
                _productsOnTable.Add(product);
            }
        }

        public override void EndGame()
        {
            // Freezes every table product so nothing can be dragged or hit after the end.
            _productsOnTable.ForEach(obj =>
                                     {
                                         obj.DragEnabled = false;
                                         obj.Collider.enabled = false;
                                     });
            _gameData.RunnerType = GoToPatientRunnerType.Forward;
            base.EndGame();
        }

        public override void EndGameDelayed()
        {
            // After the base delayed end, the progress bar is hidden and the win popup opens with
            // LevelId.Runner as its argument.
            base.EndGameDelayed();
            _progressBarController.Hide();
            _popupManager.ShowPopup(PopupId.Win, null, new object[] { LevelId.Runner });
        }

        /// <summary>
        /// Acts only in InProgress. It stops the collecting voices and the tutorial, restores the
        /// menu UI and camera, and destroys every table product. It then hides the bubble instantly
        /// and refills the table.
        /// </summary>
        public void InterruptGame()
        {
            if (GameState != GameState.InProgress)
            {
                return;
            }
            _voiceStepTutorial.IsEnable = false;
            _soundManager.StopSound(SoundKeyType.tag, "Collecting");
            _soundManager.StopSound(SoundKeyType.key, _tutor);
            _uiController.SwitchOnMainMenuUI();
            _mainCamera.transform.position = _mainCameraOriginPos;
            if (!_productsOnTable.IsNullOrEmpty())
            {
                _productsOnTable.ForEach(obj => Destroy(obj.gameObject));
                _productsOnTable.Clear();
            }
            HideBubble(0);
            // The state is set straight to Inited and InitGame is not called again, so the stored
            // camera origin and analytics flag keep their first values.
            _gameState = GameState.Inited;
            FillTable();
            _progressBarController.Hide();
        }

        protected override void Start()
        {
            InitGame();
        }

        #endregion

        public bool Compare(ProductID productID)
        {
            // True only for the current head; an empty list returns false instead of reading
            // First.
            return _productsToCollect.Any() && _productsToCollect.First() == productID;
        }

        /// <summary>
        /// Silences the voice tutorial and any voice tagged "Collecting". No praise or complaint
        /// line plays while one or no product remains.
        /// </summary>
        public void TriedToAddedToBasket(bool isFailed, ProductID productId)
        {
            _voiceStepTutorial.IsEnable = false;
            _soundManager.StopSound(SoundKeyType.tag, "Collecting");
            if (_productsToCollect.Count <= 1)
            {
                return;
            }
            if (!isFailed)
            {
                // A single line is reused each time. With more lines, the previous pick is
                // excluded; for example, with A, B and C and last pick B, the choice is between A
                // and C.
                if (_goodChoice.Count == 1)
                {
                    _lastGoodChoice = _goodChoice[0];
                }
                else
                {
                    _lastGoodChoice = _goodChoice.FindAll(a => a != _lastGoodChoice).GetRandomItem();
                }

                _soundManager.PlayVoice(_lastGoodChoice);
            }
            else
            {
                if (_badChoice.Count == 1)
                {
                    _lastBadChoice = _badChoice[0];
                }
                else
                {
                    _lastBadChoice = _badChoice.FindAll(a => a != _lastBadChoice).GetRandomItem();
                }
                _soundManager.PlayVoice(_lastBadChoice);
            }
        }
      

        public void ProductAddedToBasket(ProductID productID)
        {
            // Only the expected head counts; delivering any other id changes nothing, including
            // the progress bar.
            if (_productsToCollect.Any() && _productsToCollect.First() == productID)
            {
                _productsToCollect.RemoveAt(0);
                if (_productsToCollect.IsNullOrEmpty())
                {
                    _soundManager.PlayVoice(_endVoice);
                    _voiceStepTutorial.IsEnable = false;
                    HideBubble();
                    EndGame();
                }
                else
                {
                    RefreshTargetBubble();
                }

                // Example: with 5 in the cycle and 3 left, collected is 2, the bar goes to 0.4 and
                // the text shows "3".
                var totalCount = (float) _cycleHolder.CurrentCycle.ProductsToCollect.Count;
                var collectedCount = totalCount - _productsToCollect.Count;
                _progressBarController.UpdateProgressBar(collectedCount / totalCount, _productsToCollect.Count.ToString());
            }
        }

        /// <summary>
        /// Kills a running bubble tween and shrinks the bubble over 0.5 s. On completion it swaps
        /// the bubble's product for the prefab of the current head and starts the voice lines. It
        /// then grows the bubble back with OutCubic.
        /// </summary>
        private void RefreshTargetBubble(bool isFirst = false)
        {
            if (DOTween.IsTweening(_bubble))
            {
                DOTween.Kill(_bubble);
            }

            _bubble.DOScale(Vector3.zero, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                if (_bubbleProduct != null)
                {
                    // DestroyImmediate removes the old copy at once, before the new one is
                    // parented under the same pivot.
                    DestroyImmediate(_bubbleProduct.gameObject);
                }
                // The head is read when the shrink completes, not when the refresh began.
                var bubblePrefab = _productBubblePrefabs.Find(obj => obj.ProductId == _productsToCollect.First());
                _bubbleProduct = Instantiate(bubblePrefab);
                if (isFirst)
                {
                    // On the first refresh the begin voice, tutor line and product name play in
                    // sequence, each started by the previous callback. The tutor line is then
                    // handed to the voice tutorial.
                    _soundManager.PlayVoice(_beginVoice, "Collecting", () =>
                                                                        {
                                                                            _soundManager.PlayVoice(_tutor,
                                                                                                    "Collecting",
                                                                                                    () =>
                                                                                                    {
                                                                                                        // The voice key is "v_i_" followed by the ProductId
                                                                                                        // value's text.
                                                                                                        _soundManager.PlayVoice("v_i_" + bubblePrefab.ProductId,
                                                                                                                                "Collecting",
                                                                                                                                () =>
                                                                                                                                {
                                                                                                                                    _voiceStepTutorial.SetTutorialLines(new List<string>(){_tutor});
                                                                                                                                });
                                                                                                    });
                                                                        });
                }
                else
                {
                    _soundManager.PlayVoice("v_i_" + bubblePrefab.ProductId, "Collecting", () =>
                    {
                        _voiceStepTutorial.SetTutorialLines(new List<string>(){_tutor});
                    });
                }

                _bubbleProduct.transform.SetParent(_bubbleProductPivot);
                _bubbleProduct.transform.localScale = Vector3.one;
                _bubbleProduct.transform.localPosition = Vector3.zero;
                _bubble.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
            });
        }

        private void HideBubble(float time = 0.5f)
        {
            // A refresh still running would swap the product, say its name and grow the bubble back.
            DOTween.Kill(_bubble);
            // A time of 0, as used by InterruptGame, snaps the scale to zero at once; otherwise
            // the bubble shrinks linearly over the given time.
            if (time == 0)
            {
                _bubble.localScale = Vector3.zero;
                return;
            }
            _bubble.DOScale(Vector3.zero, time).SetEase(Ease.Linear);
        }
    }
}
