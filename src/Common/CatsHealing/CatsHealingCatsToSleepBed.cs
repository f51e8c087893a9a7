/*
 * Acts as a drop target for a cat and matches dragged items by an integer cat id. Taps on its UI
 * item are passed on as OnClick with the bed itself. Once a cat is placed, the bed marks itself
 * filled, shows its character, plays a sound, disables its collider and raises OnDone.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.CatsHealing 
{
	public class CatsHealingCatsToSleepBed : AbstractDragAndDropTarget<int> {
	    [SerializeField] private CharactersAlphaController _char;
	    [SerializeField] private BoxCollider _collider;
        [SerializeField] private int _idCat;
        [Inject] private SoundManager _soundManager;
        
        /// <summary>
        /// Both events start with an empty handler, so raising them needs no null check.
        /// </summary>
        public event Action<CatsHealingCatsToSleepBed> OnClick = a => {};
        public event Action OnDone = () => { };
        
        private bool _isFilled;
        [SerializeField] private tk2dUIItem _uiItem;

        public int IdCat
        {
            get { return _idCat; }
        }
        
        public bool IsFilled
        {
            get { return _isFilled; }
        }

        private void OnEnable()
        {
            _collider.enabled = true;
            _uiItem.OnClick += Click;
        }

        public override bool Compare(int id)
	    {
	        if (_idCat == id)
	        {
	            return true;
	        }
	        return false;
	    }

        private void Click()
        {
            OnClick(this);
        }

        public void TakeDownCat() {
	        _isFilled = true;
	        _char.Show();
	        _soundManager.PlaySfx("tap_good");
	        _collider.enabled = false;
	        OnDone();
	        // Disabling the component also runs OnDisable, which unsubscribes the tap handler, so
	        // later taps are no longer passed on.
	        enabled = false;
	    }

        private void OnDisable()
        {
            _uiItem.OnClick -= Click;
        }
    }

}
