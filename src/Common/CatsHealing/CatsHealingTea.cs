/*
 * Draggable tea cup that is used once. The first drop on a cat, or a ToTarget call, disables
 * dragging and the collider, plays a sound, and passes the cup to GiveTea.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.CatsHealing
{
    public class CatsHealingTea : DragAndClickAndUpdateItem<int, CatsHealingTeaCat>
    {
        [Inject] private SoundManager _soundManager;
        
        private Tween _colorAnimation;

        private bool _used;

        public bool Used => _used;

        protected override void OnTargetPlace(CatsHealingTeaCat target)
        {
            // Any later drop is ignored once the cup has been given.
            if (_used)
            {
                return;
            }

            _used = true;
            DragEnabled = false;
            Collider.enabled = false;
            _soundManager.PlaySfx("tap_good");
            target.GiveTea(this);
        }

        public void ToTarget(CatsHealingTeaCat target)
        {
            OnTargetPlace(target);
        }
    }
}
