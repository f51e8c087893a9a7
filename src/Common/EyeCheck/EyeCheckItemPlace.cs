/*
 * A drop slot that accepts only items whose id equals its own. It moves an accepted item onto its
 * pivot over 0.5 s, and only then marks itself filled and asks the controller to check for a win.
 */
namespace Common.EyeCheck
{
	using DG.Tweening;
	using UnityEngine;

	public class EyeCheckItemPlace : AbstractDragAndDropTarget<EyeCheckItemID>
	{
		[SerializeField]
		private EyeCheckGameController _gameController;
		[SerializeField]
		private EyeCheckItemID _placeID;
		[SerializeField]
		private Transform _itemPivot;

		private bool _itemPlaced;

		#region EyeCheckItemPlace
		public bool ItemPlaced { get { return _itemPlaced; } }
		#endregion

		public void PlaceItem(EyeCheckItem item)
		{
			item.transform.DOMove(_itemPivot.position, 0.5f).SetEase(Ease.InOutQuad).OnComplete(delegate
			{
				_itemPlaced = true;
				_gameController.ItemPlaced();
			});
		}

		public override bool Compare(EyeCheckItemID id)
		{
			return id == _placeID;
		}
	}
}
