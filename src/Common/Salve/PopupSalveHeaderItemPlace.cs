/*
 * Holds one requested ingredient in the salve header and toggles its tick icon. Init reparents the
 * request under this place. UpdateStatus shows the tick only when the game controller reports that
 * request's id as collected.
 */
using UnityEngine;

namespace Common.Salve
{
	public class PopupSalveHeaderItemPlace : MonoBehaviour
	{
		[SerializeField] private Transform _iconOk;
		
		private PopupSalve _gameController;
		private ProductRequest _productRequestItem;

		public PopupSalve GameController
		{
			set { _gameController = value; }
		}

		public void Init(ProductRequest productRequestItem)
		{
			_productRequestItem = productRequestItem;
			_productRequestItem.transform.SetParent(transform);
			_productRequestItem.transform.localScale = Vector3.one;
			_productRequestItem.transform.localPosition = Vector3.zero;
		}

		public void UpdateStatus()
		{
			// Without a request the controller is not consulted, so GameController may still be
			// unset then.
			bool isCollected = _productRequestItem != null && _gameController.IngredientCollected(_productRequestItem.ProductId);
			if (_iconOk.gameObject.activeSelf != isCollected)
			{
				_iconOk.gameObject.SetActive(isCollected);
			}
		}
	}
}
