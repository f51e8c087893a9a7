/*
 * Serves as the salve's drop target and leaves acceptance to the game's CompareIngredient. An
 * accepted product travels the set path at 15 units per second, and the game is told the
 * ingredient was added when the path ends.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Common.Salve
{
	public class PopupSalveMixer : AbstractDragAndDropTarget<ProductID>
	{
		[SerializeField] private PopupSalve _popupSalve;
		[SerializeField] private List<Transform> _productPath;

		public override bool Compare(ProductID id)
		{
			return _popupSalve.CompareIngredient(id);
		}

		public void AddIngredient(PopupSalveProduct product)
		{
			product.transform.DOPath(_productPath.Select(obj => obj.position).ToArray(), 15f, PathType.Linear, PathMode.Full3D)
				.SetSpeedBased()
				.SetEase(Ease.Linear)
				.OnComplete(() =>
				{
					_popupSalve.IngredientAdded(product.ProductId);
				});
		}
	}
}
