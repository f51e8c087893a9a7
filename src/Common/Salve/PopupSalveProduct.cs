/*
 * Makes a draggable salve ingredient whose drop target is the mixer assigned at spawn. Starting a
 * drag voices the product's name unless IsPlayedTag reports the shared voice tag. A good drop
 * locks the product and hands it to the mixer; a bad drop plays a fail sound before the base
 * handling. A context-menu helper wraps the existing children under a new TutorParent object.
 */
using System.Linq;
using UnityEngine;
using Zenject;

namespace Common.Salve
{
	public class PopupSalveProduct : DragAndClickAndUpdateItem<ProductID, PopupSalveMixer>
	{
		private const string PRODUCT_VOICE_TAG = "PopupSalve.ProductVoice";
		
		[Inject] private SoundManager _soundManager;
		
		private PopupSalveMixer _mixer;
		[SerializeField] private ProductID _productId;

		public PopupSalveMixer Mixer
		{
			get { return _mixer; }
			set { _mixer = value; }
		}

		protected override PopupSalveMixer _target
		{
			get { return _mixer; }
		}

		public ProductID ProductId
		{
			get { return _productId; }
		}

		protected override ProductID _id
		{
			get { return _productId; }
		}

		protected override void OnStartDrag()
		{
			base.OnStartDrag();
			if (_soundManager.IsPlayedTag(PRODUCT_VOICE_TAG))
			{
				return;
			}
			// The voice name is built from the product id, so every ProductID value needs a
			// matching sound entry.
			_soundManager.PlayVoice("v_i_" + _productId, PRODUCT_VOICE_TAG);
		}

		protected override void OnTargetPlace(PopupSalveMixer target)
		{
			DragEnabled = false;
			Collider.enabled = false;
			target.AddIngredient(this);
		}

		protected override void OnTargetPlaceFailed()
		{
			_soundManager.PlaySfx("tap_fail");
			base.OnTargetPlaceFailed();
		}

		[ContextMenu("Create tutorParent")]
		private void CreateTutorParent()
		{
			GameObject tutorParent = new GameObject();
			tutorParent.name = "TutorParent";
			tutorParent.transform.SetParent(transform);
			tutorParent.transform.localPosition = Vector3.zero;
			tutorParent.transform.localScale = Vector3.one;
			// The child list is copied first because reparenting while iterating the transform
			// would change it; the new parent itself is skipped.
			foreach (Transform child in transform.Cast<Transform>().ToList())
			{
				if (child != tutorParent.transform)
				{
					child.SetParent(tutorParent.transform);
				}
			}
		}
	}
}
