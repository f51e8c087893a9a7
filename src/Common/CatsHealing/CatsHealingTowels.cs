/*
 * Draggable towel that fades in while dragged and fades out when it goes back to its origin.
 * Dropping it on a cat, or calling ToTarget, marks it used, disables dragging and the collider,
 * and passes it to GiveTowel. The cat later calls ReturnToBasket.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Common.CatsHealing
{
    public class CatsHealingTowels : DragAndClickAndUpdateItem<int, CatsHealingTowelsCat>
    {
        private Transform _originParent;

        private Tween _colorAnimation;

        [SerializeField] private tk2dBaseSprite _sprite;

        private bool _used;

        public bool Used => _used;

        protected override void OnStartDrag()
        {
            base.OnStartDrag();
            ShowSprite();
        }

        protected override void OnTargetPlace(CatsHealingTowelsCat target)
        {
            _used = true;
            // Saved before GiveTowel reparents the towel to the cat, and ReturnToBasket restores
            // this parent. Before any drop it is null, so a return would move the towel to the
            // scene root.
            _originParent = transform.parent;
            DragEnabled = false;
            Collider.enabled = false;
            if (_sprite.color.a < 1f)
            {
                ShowSprite();
            }

            target.GiveTowel(this);
        }

        public void ToTarget(CatsHealingTowelsCat target)
        {
            OnTargetPlace(target);
        }

        public void ReturnToBasket(Action callback)
        {
            transform.SetParent(_originParent);
            HideSprite();
            transform.DOLocalMove(_originPos, 0.5f).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        protected override void GoToOriginPos()
        {
            base.GoToOriginPos();
            HideSprite();
        }

        private void HideSprite()
        {
            // Killing the running fade first keeps a show and a hide from running at the same
            // time.
            _colorAnimation.Kill();
            _colorAnimation = _sprite.SetAlpha(0, 2).SetSpeedBased();
        }

        private void ShowSprite()
        {
            _colorAnimation.Kill();
            _colorAnimation = _sprite.SetAlpha(1, 2).SetSpeedBased();
        }
    }
}
