/*
 * Pincer tool that pulls a tooth. StartHealing starts a pulsing tap target and a coroutine that
 * opens a minigame, swaps the character's tooth for the tool's own tooth, shows the trash case and
 * waits for the target to be tapped. After the tap, the tool moves to the first waypoint and drops
 * the tooth 3 units. It then hides the tooth and the trash, returns to the target's instrument
 * waypoint and calls EndHealing. Init must run first, because it swaps the serialized minigame
 * prefab for a live instance parked at z -50.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameEventBus.Signals;
using UnityEngine;
using Zenject;

public class ToothPincerInstrument : DiseaseBaseInstrument
{
    private List<Transform> _wps;
    [SerializeField] private Transform _tooth;
    [Inject(Id = "RemovebleTooth")] private Transform _toothonChar;

    private bool _isHaveCotton;

    private bool _isClicked;

    [SerializeField] private tk2dUIItem _targetClickItem;
    [SerializeField] private Transform _targetClick;

    [Inject(Id = "Trash")] private HealingCase _trash;
    
    [SerializeField] private BaseHealingMinigameController _miniGame;
    [Inject] protected readonly DiContainer _diContainer;

    public override void Init()
    {
        base.Init();
        
        _miniGame = _diContainer
            .InstantiatePrefabForComponent<BaseHealingMinigameController>(_miniGame);
        _miniGame.transform.position = Vector3.forward * -50;
        _miniGame.InitGame();
        _miniGame.gameObject.SetActive(false);
        
        _tooth.gameObject.SetActive(false);
    }

    private DiseaseMultyWpInstrumentTarget _target;
    
    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        // The cast throws InvalidCastException unless the target is a
        // DiseaseMultyWpInstrumentTarget. Its SpraingPoints must hold at least one point, since
        // index 0 is read later.
        _target = (DiseaseMultyWpInstrumentTarget) target;
        _target.DisableCollider();
        
        _wps = _target.SpraingPoints;
        
        // Endless pulse on the click target; the pulse of an earlier run is killed first.
        _targetClick.DOKill();
        _targetClick.DOScale(_targetClick.localScale.x * 1.3f, 1)
            .SetLoops(-1, LoopType.Yoyo);
        
        StartCoroutine(HealingCorountine());
    }

    private IEnumerator HealingCorountine()
    {
        _miniGame.gameObject.SetActive(true);
        // Added on each healing run and removed when it runs, so handlers do not pile up.
        _miniGame.OnGameEnd += ShowTargetClick;
        _miniGame.StartGame();

        _isClicked = false;

        _toothonChar.gameObject.SetActive(false);
        _tooth.gameObject.SetActive(true);

        // Subscribed on every run and removed once the target is tapped.
        _targetClickItem.OnClick += ClickTarget;

        _targetClick.position = _wps[0].position;
        _targetClick.gameObject.SetActive(true);
        
        _trash.Show();

        // Polls once per frame until ClickTarget sets the flag.
        while (!_isClicked)
        {
            yield return null;
        }

        _targetClickItem.OnClick -= ClickTarget;
        _targetClick.gameObject.SetActive(false);

        _isClicked = false;
        
        transform.DOMove(_wps[0].position, 0.7f)
            .OnComplete(() =>
            {
                // Detaching the tooth lets it fall in world space, separate from the tool's later
                // move.
                _tooth.SetParent(null);
                _tooth.DOMoveY(_tooth.position.y - 3, 0.5f)
                    .OnComplete(() =>
                    {
                        _tooth.gameObject.SetActive(false);
                        _trash.Hide(null);
                        transform.DOMove(_target.InstrumentWp.position, 0.5f)
                            .OnComplete(EndHealing);
                    });
            });
    }

    private void ShowTargetClick()
    {
        _miniGame.OnGameEnd -= ShowTargetClick;
        _targetClick.position = _wps[0].position;
        _targetClick.gameObject.SetActive(true);
    }

    private void ClickTarget()
    {
        // Only raises the flag. The coroutine does the unsubscribing and hiding.
        _soundManager.PlaySfx("tap_good");
        _isClicked = true;
    }
}
