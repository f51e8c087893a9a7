/*
 * Drives an eye-drops bottle over a list of spray points, one tap per point. A coroutine shows a
 * pulsing zone at the current point, waits for the _isClicked flag set by Clicking, then plays
 * ToSprayPoint. That tween's callback moves the zone on, or calls EndHealing after the last point.
 * The bottle is placed so that its dropping place, rather than its pivot, meets the point, and it
 * always returns to its starting position. The tap subscription is removed when the counter
 * reaches the point count, which happens on the last tap.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class EyesDropsInstrument : DiseaseBaseInstrument
{
    [SerializeField]
    private tk2dUIItem _uiItem;
    [SerializeField]
    private Transform _clickingZone;
    [SerializeField]
    private Transform _dropingPlace;
    [SerializeField]
    private bool _isClicked;
    [SerializeField]
    private ParticleSystem _effect;
    [SerializeField]
    private float _effectDuration = 1;
    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        StartCoroutine(HealingCorountine((DiseaseMultyWpInstrumentTarget) target));
        // Kills earlier tweens on the zone before starting a new endless pulse, so repeat calls do
        // not stack scale loops.
        _clickingZone.DOKill();
        _clickingZone.DOScale(_clickingZone.localScale.x * 1.3f, 1).SetLoops(-1, LoopType.Yoyo);
    }

    private IEnumerator HealingCorountine(DiseaseMultyWpInstrumentTarget target)
    {
        _uiItem.OnClick += Clicking;

        var currentStage = 0;
        var stagesCount = target.SpraingPoints.Count;
        // Requires at least one spray point, since index 0 is read before the loop.
        var sprayPoint = target.SpraingPoints[currentStage];

        SetClickingZoneToTarget(sprayPoint.position);
        _clickingZone.gameObject.SetActive(true);
        while (currentStage < stagesCount)
        {
            if (_isClicked)
            {
                _isClicked = false;
                _clickingZone.gameObject.SetActive(false);
                // Advanced before the tween, so the callback below sees the next stage number.
                currentStage++;
                ToSprayPoint(sprayPoint, () =>
                {
                    if (currentStage < stagesCount)
                    {
                        sprayPoint = target.SpraingPoints[currentStage];
                        SetClickingZoneToTarget(sprayPoint.position);
                        _clickingZone.gameObject.SetActive(true);
                    }
                    else
                    {
                        EndHealing();
                    }
                });
            }
            yield return null;
        }
        _uiItem.OnClick -= Clicking;
    }

    private void Clicking()
    {
        _isClicked = true;
        _soundManager.PlaySfx("tap_good");
    }


    private void SetClickingZoneToTarget(Vector3 newPos)
    {
        newPos.z = _clickingZone.position.z;
        _clickingZone.position = newPos;
    }

    private void ToSprayPoint(Transform sprayPoint, System.Action callback = null)
    {
        var offset = _dropingPlace.localPosition;
        // The x offset is mirrored with the point. For example, with the dropping place at local
        // (0.4, -1) and a point x scale of -1, the offset becomes (-0.4, -1), and the bottle moves
        // to the point minus that offset.
        offset.x *=  sprayPoint.localScale.x;

        var seq = DOTween.Sequence();
        seq.Append(transform.DOMove(sprayPoint.position-offset, 0.5f));


        // Tilts toward the side given by the point's x scale; the opposite tilt below restores the
        // angle.
        seq.Append(transform
                .DOLocalRotate(new Vector3(0, 0, 75 * sprayPoint.localScale.x), 0.5f, RotateMode.LocalAxisAdd));
        seq.AppendCallback(() => _soundManager.PlaySfx("d_t_water"));
        if (_effect != null)
        {
            seq.AppendCallback(() => _effect.Play());
            seq.AppendInterval(_effectDuration);
        }
        seq.Append(transform
            .DOLocalRotate(new Vector3(0, 0, -75 * sprayPoint.localScale.x), 0.5f, RotateMode.LocalAxisAdd));


        // The position is taken when the sequence is built, so the bottle goes back to where it
        // was before the first move.
        seq.Append(transform.DOMove(transform.position, 0.5f));
        if (callback != null)
            seq.OnComplete(()=> callback());
        seq.Play();
    }
}
