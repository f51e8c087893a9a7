/*
 * Runs the eye-check game: items are dropped into places whose id matches theirs, and the game
 * ends once every place reports an item. On start it plays an intro voice, sets the tutorial voice
 * line and, once the view is shown, shuffles the items onto waypoints. Items stay unclickable from
 * InitGame until their shuffle move finishes and SwitchOn enables them.
 */
namespace Common.EyeCheck
{
	using SoundManager = SoundProvider.SoundManager;

	using System.Collections.Generic;
	using System.Linq;

	using UnityEngine;

	using Zenject;
	using DG.Tweening;

	public class EyeCheckGameController : BaseHealingMinigameController
	{
		[Inject]
		private VoiceStepTutorialController _tutorVoice;

		[SerializeField]
		private List<EyeCheckItemPlace> _places;
		[SerializeField]
		private List<EyeCheckItem> _items;
		[SerializeField]
		private List<Transform> _itemsWPs;

		#region AbstractMinigame
		public override void InitGame()
		{
			_items.ForEach(delegate (EyeCheckItem obj)
			{
				obj.Collider.enabled = false;
			}); 
			base.InitGame();
		}

		public override void StartGame()
		{
			_soundManager.PlayVoice("v_eyeCheckGame_begin");

            _tutorVoice.SetTutorialLines(new List<string>()
            {
                "v_t_eyeCheckGame_use",
            });

			OnShowed += ShuffleItems;

			base.StartGame();
		}
		#endregion

		#region EyeCheckGameController
		public void ItemPlaced()
		{
			if (_places.TrueForAll(delegate (EyeCheckItemPlace obj)
			{
				return obj.ItemPlaced;
			}))
			{
                _tutorVoice.IsEnable = false;
				EndGame();
			}
		}
		#endregion

		private void ShuffleItems()
		{
			// Waypoints are taken from this copy, which leaves _itemsWPs itself untouched.
			List<Transform> itemWPsCopy = _itemsWPs.Select(obj => obj).ToList();

			float delay = 0.6f;

			_items = _items.OrderBy(obj => UnityEngine.Random.Range(0f, 1f)).ToList();
			_items.ForEach(delegate (EyeCheckItem obj)
			{
				obj.SwitchOff();
			});

			_items.ForEach(delegate (EyeCheckItem item)
			{
				var pointToPlace = itemWPsCopy.RemoveRandomItem();
				item.transform.DOMove(pointToPlace.position, 0.5f).SetEase(Ease.InOutCubic).SetDelay(delay).OnComplete(delegate
				{
					// The target place is assigned only after the move, found by matching the item
					// id through Compare.
					item.Place = _places.Find(delegate (EyeCheckItemPlace obj)
					{
						return obj.Compare(item.ItemId);
					});
					item.SwitchOn();
				});

				// Start delays are staggered by 0.2 s: the first item moves at 0.6 s, the second
				// at 0.8 s and the third at 1.0 s.
				delay += 0.2f;
			});
		}
	}
}
