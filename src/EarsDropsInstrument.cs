/*
 * Guides a drops bottle through a list of spray points, one player tap per point. StartHealing
 * starts a coroutine that subscribes to the tap event, shows a pulsing clickable zone over the
 * current point, and checks the _isClicked flag (set by Clicking) once per frame. Each tap hides
 * the zone and plays the ToSprayPoint tween. That tween's completion callback either moves the
 * zone to the next point or calls EndHealing after the last one. The coroutine unsubscribes as
 * soon as the stage counter reaches the point count, which happens on the last tap, while that
 * tween is still playing.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class EarsDropsInstrument : DiseaseBaseInstrument
{
    [SerializeField]
    private tk2dUIItem _uiItem;

    [SerializeField]
    private Transform _clickingZone;
    /// <summary>
    /// Set by the tap handler and cleared by the coroutine, so one tap advances exactly one stage.
    /// </summary>
    [SerializeField]
    private bool _isClicked;
    [SerializeField]
    private ParticleSystem _effect;
    [SerializeField]
    private float _effectDuration = 1;
    [SerializeField]
    private bool _returningToOriginPos = true;
    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        // The target must be a DiseaseMultyWpInstrumentTarget, or the cast throws.
        StartCoroutine(HealingCorountine((DiseaseMultyWpInstrumentTarget) target));
        // The zone pulses between its current size and 1.3 times it, one second each way, with no
        // end to the loop; the pulse of an earlier healing is killed first.
        _clickingZone.DOKill();
        _clickingZone.DOScale(_clickingZone.localScale.x * 1.3f, 1).SetLoops(-1, LoopType.Yoyo);
    }

    private IEnumerator HealingCorountine(DiseaseMultyWpInstrumentTarget target)
    {
        _uiItem.OnClick += Clicking;

        var currentStage = 0;
        var stagesCount = target.SpraingPoints.Count;
        // Index 0 is read before the loop, so the target needs at least one spray point.
        var sprayPoint = target.SpraingPoints[currentStage];

        SetClickingZoneToTarget(sprayPoint.position);
        _clickingZone.gameObject.SetActive(true);
        while (currentStage < stagesCount)
        {
            if (_isClicked)
            {
                _isClicked = false;
                _clickingZone.gameObject.SetActive(false);
                // Counted before the tween starts; with two points the loop ends right after the
                // second tap, before the last tween finishes.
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
        // Only x and y follow the target; the zone keeps its own depth.
        newPos.z = _clickingZone.position.z;
        _clickingZone.position = newPos;
    }

    private void ToSprayPoint(Transform sprayPoint, System.Action callback = null)
    {
        var seq = DOTween.Sequence();
        seq.Append(transform.DOMove(sprayPoint.position, 0.5f));

        if (_char != null)
            seq.AppendCallback(() => _char.MakeHurt(1f));

        // The sign of the point's x scale picks the tilt direction: 1 gives +75 degrees and -1
        // gives -75 degrees. The opposite tilt appended below undoes it.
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

        // transform.position is read while the sequence is built, so this returns the bottle to
        // where it stood before the first move. With the default effect duration the whole
        // sequence lasts 0.5+0.5+1+0.5+0.5 = 3 seconds.
        if (_returningToOriginPos)
            seq.Append(transform.DOMove(transform.position, 0.5f));
        if (callback != null)
            seq.OnComplete(()=> callback());
        seq.Play();
    }
}
