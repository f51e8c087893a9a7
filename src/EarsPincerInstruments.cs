/*
 * Runs a two-tap pincer sequence on an EarsPincerTarget. StartHealing disables the target's
 * collider, places a pulsing tap marker at the first waypoint and starts a coroutine that waits on
 * the _isClicked flag set by ClickTarget. The first tap sends the pincer to waypoint 0, where it
 * takes the cotton as a child; the marker then moves to waypoint 1 and the trash case appears. The
 * second tap sends the pincer to waypoint 1 and drops the cotton. It then hides the trash, returns
 * the pincer to the target's InstrumentWp and ends healing.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class EarsPincerInstruments : DiseaseBaseInstrument
{
    [SerializeField]
    private Transform _pincerParent;
    private List<Transform> _wps;
    private Transform _cotton;
    private bool _isHaveCotton;
    private bool _isClicked;
    [SerializeField]
    private tk2dUIItem _targetClickItem;
    [SerializeField]
    private Transform _targetClick;
    [Inject(Id = "Trash")]
    private HealingCase _trash;
    private EarsPincerTarget _target;


    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        _target = (EarsPincerTarget)target;
        _target.DisableCollider();

        _wps = _target.Wps;
        _cotton = _target.Cotton;

        _targetClick.DOKill();
        _targetClick.DOScale(_targetClick.localScale.x * 1.3f, 1).SetLoops(-1,LoopType.Yoyo);
        _targetClickItem.OnClick += ClickTarget;
        var wpPos = _wps[0].position;
        // The marker sits 10 units lower on z than the waypoint it marks.
        wpPos.z -= 10;
        _targetClick.position = wpPos;
        _targetClick.gameObject.SetActive(true);
        StartCoroutine(HealingCorountine());
    }

    private IEnumerator HealingCorountine()
    {
        while (!_isClicked)
        {
            yield return null;
        }


        _targetClick.gameObject.SetActive(false);
        // Cleared before the second wait, or the first tap would also satisfy it.
        _isClicked = false;
        transform.DOMove(_wps[0].position, 0.7f).OnComplete(() =>
        {
            // Parenting makes the cotton ride along with the pincer on its next move.
            _cotton.SetParent(transform);
            _soundManager.PlaySfx("d_t_pincer");
            _targetClick.gameObject.SetActive(true);
            var wpPos = _wps[1].position;
            wpPos.z -= 10;
            _targetClick.position = wpPos;
            _targetClick.gameObject.SetActive(true);
            _trash.Show();
        });
        while (!_isClicked)
        {
            yield return null;
        }
        _targetClickItem.OnClick -= ClickTarget;
        _targetClick.gameObject.SetActive(false);
        _isClicked = false;
        transform.DOMove(_wps[1].position, 0.7f).OnComplete(() =>
        {
            // Unparented first so that the 3-unit drop moves the cotton alone.
            _cotton.SetParent(null);
            _cotton.DOMoveY(_cotton.position.y - 3, 0.5f).OnComplete(() =>
            {
                _cotton.gameObject.SetActive(false);
                _trash.Hide(null);
                transform.DOMove(_target.InstrumentWp.position, 0.5f).OnComplete(() =>
                {
                    EndHealing();
                });
            });
        });

    }

    private void ClickTarget()
    {
        _soundManager.PlaySfx("tap_good");
        _isClicked = true;
    }
}
