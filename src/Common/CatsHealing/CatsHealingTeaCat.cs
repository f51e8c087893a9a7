/*
 * Cat that takes a tea cup. GiveTea marks the cat healed, stops the voice line, and disables its
 * collider so no second cup lands. It then moves the cup onto _teaWp before raising OnTakedTea.
 * Clicks from the tk2d item are forwarded as OnClick with this cat; the handler is added in
 * OnEnable and removed in OnDisable.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Zenject;

namespace Common.CatsHealing
{
    public class CatsHealingTeaCat : AbstractDragAndDropTarget<int>
    {
        [SerializeField] private Transform _teaWp;
        [SerializeField] private Collider _collider;
        [SerializeField] private tk2dUIItem _uiItem;
        [SerializeField] private SpriteRenderer _nose;
        [SerializeField] private float _speed = 10;

        public event Action OnTakedTea = () => { };

        public event Action<CatsHealingTeaCat> OnClick = a => { };
        
        [Inject] private VoiceStepTutorialController _voiceStepTutorial;
        [Inject] private SoundManager _soundManager;

        private bool _isHealed;

        public bool IsHealed => _isHealed;

        private void OnEnable()
        {
            _collider.enabled = true;
            _uiItem.OnClick += Click;
        }

        public override bool Compare(int id)
        {
            return true;
        }

        public void GiveTea(CatsHealingTea Tea)
        {
            _voiceStepTutorial.StopVoiceLine();
            _isHealed = true;
            Tea.transform.SetParent(_teaWp);
            _collider.enabled = false;
            // Moves to the waypoint's x and y at _speed units per second while keeping the cup's
            // depth, so 5 units at speed 10 takes 0.5 s. On completion z is snapped to zero as
            // well.
            Tea.transform.DOLocalMove(new Vector3(0, 0, Tea.transform.localPosition.z), _speed).SetSpeedBased().SetEase(Ease.OutQuad).OnComplete(() =>
            {
                Tea.transform.localPosition = Vector3.zero;
                OnTakedTea();
            });
        }

        private void Click()
        {
            OnClick(this);
        }

        private void OnDisable()
        {
            _collider.enabled = false;
            _uiItem.OnClick -= Click;
        }
    }
}
