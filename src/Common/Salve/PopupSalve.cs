/*
 * Runs the salve minigame. InitGame clears the last round, fills each shelf pivot with a product
 * drawn from the current cycle, and shows three of those products as header requests. Products
 * dropped on the mixer are checked through CompareIngredient and reported through IngredientAdded.
 * Once every request is collected, EndGame locks the shelf. SalveMixing then slides the windows,
 * waits for a mixer tap while acting as a tutorial item, tints the salve and moves the spoon
 * before calling the base EndGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;
using Common.Cycle;

namespace Common.Salve
{
	public class PopupSalve : BaseHealingMinigameController, ITutorialItem
	{
		[Inject] private DiContainer _diContainer;
		[Inject] private GameplayCycleHolder _cycleHolder;
		
		[SerializeField] private List<PopupSalveProduct> _productPrefabs;
		[SerializeField] private List<Transform> _productsPivots;
		[SerializeField] private PopupSalveMixer _mixer;
		[SerializeField] private List<ProductRequest> _productsForPanel;
		[SerializeField] private List<PopupSalveHeaderItemPlace> _panelPivots;
		[SerializeField] private string _beginSound;
		[SerializeField] private string _mixBeginSound;
		
		/// <summary>
		/// _neededIngredients holds the header requests; _collectedIngredients grows as products
		/// finish their path into the mixer.
		/// </summary>
		private List<ProductID> _neededIngredients = new List<ProductID>();
		private List<ProductID> _collectedIngredients = new List<ProductID>();
		private List<ProductRequest> _productsCopyForPanel = new List<ProductRequest>();
		private List<PopupSalveProduct> _productsOnShelf = new List<PopupSalveProduct>();
		
		[Header("Mix the salve")]
		[SerializeField] private Transform _collectingWindow;
		[SerializeField] private Transform _mixingWindow;
		
		[SerializeField] private tk2dUIItem _uiMixerItem;
		/// <summary>
		/// Set by the mixer tap; SalveMixing polls it every frame, and HelpAvailable turns false
		/// once it is set.
		/// </summary>
		private bool _isMixerClicked;
		[SerializeField] private Transform _spoon;
		[SerializeField] private List<tk2dBaseSprite> _coloredSprite;
		[SerializeField] private Color _finishColor;
		[SerializeField] private List<Transform> _mixWay;

		[Inject] private TutorialController _tutorialController;
	    [SerializeField] private Transform _hand;

	    #region MonoBehaviour

		private void OnEnable()
		{
			_uiMixerItem.OnClick += OnMixerClick;
		}

		private void OnMixerClick()
		{
			_isMixerClicked = true;
		}

		private void OnDisable()
		{
			_uiMixerItem.OnClick -= OnMixerClick;
		}

		#endregion
		
		#region  BaseHealingMinigameController

		public override void InitGame()
		{
			_uiMixerItem.enabled = false;
			_isMixerClicked = false;
			
			
			// After DestroyImmediate, the header places' old request references compare equal to
			// null in Unity. UpdateStatus therefore turns every tick icon off even though
			// _collectedIngredients is not cleared yet.
			_productsCopyForPanel.ForEach(obj => { DestroyImmediate(obj.gameObject); });
			
			_panelPivots.ForEach(obj => {
				obj.GameController = this;
				obj.UpdateStatus();
			});

			_neededIngredients.Clear();
			_collectedIngredients.Clear();
			
			_productsCopyForPanel.Clear();
			_productsOnShelf.ForEach(obj => { DestroyImmediate(obj.gameObject); });
			_productsOnShelf.Clear();
			
			
			// Copies the cycle's list so that RemoveRandomItem shrinks the copy, not the cycle
			// data. Each pivot takes one entry, so the list needs at least as many products as
			// there are pivots.
			List<ProductID> productsToCollect = _cycleHolder.CurrentCycle.ProductsToCollect.Select(obj => obj).ToList();
			
			_productsPivots.ForEach(pivot =>
			{
				ProductID productID = productsToCollect.RemoveRandomItem();
				// Built through the container so the product's injected fields, such as the sound
				// manager, are filled.
				PopupSalveProduct item = _diContainer.InstantiatePrefabForComponent<PopupSalveProduct>(_productPrefabs.Find(obj => obj.ProductId == productID));
				item.transform.SetParent(pivot);
				item.transform.localPosition = Vector3.zero;
				item.transform.localScale = Vector3.one;
				// The product returns this mixer as its drop target.
				item.Mixer = _mixer;
				_productsOnShelf.Add(item);
			});
			
			
			// Three random picks from the shelf, so every requested ingredient is on the shelf.
			// Needs at least three entries in _panelPivots.
			_neededIngredients = _productsOnShelf.Select(obj => obj.ProductId).OrderBy(obj => UnityEngine.Random.Range(0f,1f)).Take(3).ToList();

			// Example: with four shelf products the shuffle keeps three, so header places 0 to 2
			// each get a panel copy found by id.
			for (int i = 0; i < _neededIngredients.Count; i++)
			{
				// Panel copies use plain Instantiate and are tracked so the next InitGame can
				// destroy them.
				ProductRequest panelItem = Instantiate(_productsForPanel.Find(obj => obj.ProductId == _neededIngredients[i]));
				_panelPivots[i].Init(panelItem);
				panelItem.transform.localScale = Vector3.one;
				panelItem.transform.localPosition = Vector3.zero;
				_productsCopyForPanel.Add(panelItem);
			}
			
			base.InitGame();
		}

		public override void StartGame()
		{
			_soundManager.PlayVoice(_beginSound);
			
			base.StartGame();
		}

		public bool IngredientCollected(ProductID productId)
		{
			return _collectedIngredients.Contains(productId);
		}

		/// <summary>
		/// True only for a requested id not yet collected, so the mixer refuses a second product
		/// with an already collected id.
		/// </summary>
		public bool CompareIngredient(ProductID productId)
		{
			return _collectedIngredients.TrueForAll(a => a != productId) && _neededIngredients.Contains(productId);
		}
		
		public void IngredientAdded(ProductID productId)
		{
			_soundManager.PlaySfx("tap_good");
			_collectedIngredients.Add(productId);
			_panelPivots.ForEach(obj => { obj.UpdateStatus(); });

			// Collection ends once each requested id is collected; CompareIngredient keeps
			// unrequested ids out of the mixer.
			if (_neededIngredients.TrueForAll(obj => _collectedIngredients.Contains(obj)))
			{
				EndGame();
			}
		}
		
		/// <summary>
		/// Overrides the base EndGame so that the base call comes only after the mixing sequence
		/// finishes.
		/// </summary>
		public override void EndGame()
		{
			_productsOnShelf.ForEach(obj =>
			{
				obj.DragEnabled = false;
				obj.Collider.enabled = false;
			});
			StartCoroutine(SalveMixing());
		}

		private IEnumerator SalveMixing()
		{
			// Timing: 3 s before the mixing voice, 0.5 s for each window slide, and 0.8 s before
			// the mixer becomes tappable.
			yield return new WaitForSeconds(3);
			_soundManager.PlayVoice(_mixBeginSound);
			_collectingWindow.DOLocalMoveY(_collectingWindow.localPosition.y - 15.36f, 0.5f);
			yield return new WaitForSeconds(0.5f);
			_mixingWindow.DOLocalMoveY(0, 0.5f);
			yield return new WaitForSeconds(0.8f);
			RegisterForTutorial();
			_uiMixerItem.enabled = true;
			while (!_isMixerClicked)
			{
				yield return null;
			}
			UnregisterFromTutorial();
			
			// The start colour comes from the first sprite only, so every tinted sprite lerps from
			// that same colour, and the list must not be empty.
			Color fromColor = _coloredSprite[0].color;
			_soundManager.PlaySfx("d_blend");
			DOTween.To(x => {
				_coloredSprite.ForEach(a => a.color = Color.Lerp(fromColor, _finishColor, x));
				}, 0, 1, 3);
			_spoon.DOLocalPath(_mixWay.Select(a => a.localPosition).ToArray(), 3, PathType.CatmullRom, PathMode.Ignore).SetEase(Ease.InOutSine);
			// Four seconds covers the three-second tint and spoon tweens before the base EndGame
			// runs.
			yield return new WaitForSeconds(4);
			base.EndGame();
		}

		public bool HelpAvailable
		{
			get { return !_isMixerClicked; }
		}

		public void RegisterForTutorial()
		{
			_tutorialController.RegisterItem(this);
		}

		public void UnregisterFromTutorial()
		{
			_tutorialController.UnregisterItem(this);
		}

		public void MakeTutorialGhost()
		{
			
		}

		public void ShowTutorial()
		{
			_hand.gameObject.SetActive(true);	
		}

		public void HideTutorial()
		{
			_hand.gameObject.SetActive(false);
		}

		#endregion
	}

}
