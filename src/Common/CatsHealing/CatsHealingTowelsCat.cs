/*
 * Cat that takes a towel and plays its drying animation. GiveTowel plays a sound, stops the voice
 * line, marks the cat dried, disables its collider, and raises OnGetTowel at once. The towel then
 * tweens onto _dryWp and the dry triggers fire. After _dryAnimationLenght seconds the towel
 * returns to its basket, which raises OnDryed.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Common.CatsHealing
{
    public class CatsHealingTowelsCat : AbstractDragAndDropTarget<int>
    {
        [SerializeField] private Transform _dryWp;
        [SerializeField] private Collider _collider;
        [SerializeField] private Animator _animator;
        [SerializeField] private tk2dUIItem _uiItem;
        [SerializeField] private float _speed = 10;
        [SerializeField] private float _dryAnimationLenght = 4f;

        public event Action OnDryed = () => { };

        public event Action<CatsHealingTowelsCat> OnClick = a => { };

        public event Action OnGetTowel = () => { };

        [Inject] private VoiceStepTutorialController _voiceStepTutorial;

        [Inject] private SoundManager _soundManager;

        private bool _isDryed;

        public bool IsDryed => _isDryed;

        private void OnEnable()
        {
            _collider.enabled = true;
            _uiItem.OnClick += Click;
        }

        public override bool Compare(int id)
        {
            return true;
        }

        public void GiveTowel(CatsHealingTowels towels)
        {
            _soundManager.PlaySfx("tap_good");
            _voiceStepTutorial.StopVoiceLine();
            _isDryed = true;
            towels.transform.SetParent(_dryWp);
            _collider.enabled = false;
            OnGetTowel();
            // At speed 10 a towel 3 units away arrives in 0.3 s. Adding the 4 s wait and the
            // towel's 0.5 s return, OnDryed fires about 4.8 s after the drop.
            towels.transform.DOLocalMove(Vector3.zero, _speed).SetSpeedBased().SetEase(Ease.OutQuad).OnComplete(() =>
            {
                _animator.SetTrigger("dry");
                _animator.SetTrigger("dryMustache");

                StartCoroutine(WaitAnimationEnd(towels));
            });
        }

        private void Click()
        {
            OnClick(this);
        }

        private IEnumerator WaitAnimationEnd(CatsHealingTowels towels)
        {
            // Deactivating this cat's GameObject during the wait stops the coroutine, so the towel
            // is never returned.
            yield return new WaitForSeconds(_dryAnimationLenght);
            towels.ReturnToBasket(OnDryed);
        }

        private void OnDisable()
        {
            _collider.enabled = false;
            _uiItem.OnClick -= Click;
        }
    }
}
