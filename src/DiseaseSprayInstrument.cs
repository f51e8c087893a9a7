/*
 * Walks the player through a target's spray points. A pulsing clicking zone is placed on each
 * point. A click hides the zone and moves the instrument there, running the optional hurt, dip,
 * sound, effect and return steps. The zone then moves to the next point, and after the last point
 * EndHealing is called. The coroutine polls _isClicked each frame, and the UI click handler sets
 * it.
 */
using DG.Tweening;
using UnityEngine;

public class DiseaseSprayInstrument : DiseaseBaseInstrument {

    [SerializeField] tk2dUIItem _uiItem;
    [SerializeField] private Transform _clickingZone;
    [SerializeField] bool _isClicked;
    [SerializeField] bool _makingHurt;
    [SerializeField] float _deep;
    [SerializeField] private ParticleSystem _effect;
    [SerializeField] string _soundEffect;
    [SerializeField] float _effectDuration = 1;
    [SerializeField] bool _returningToOriginPos = true;
    

    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        // The cast needs a multi-waypoint target, and the coroutine reads SpraingPoints[0], so the
        // target needs at least one point.
        StartCoroutine(HealingCorountine((DiseaseMultyWpInstrumentTarget) target));
        // Loops forever as a yoyo pulse, e.g. a local scale of 1 swings between 1 and 1.3 each
        // second; the pulse of an earlier healing is killed first.
        _clickingZone.DOKill();
        _clickingZone.DOScale(_clickingZone.localScale.x * 1.3f, 1).SetLoops(-1, LoopType.Yoyo);
    }

    private System.Collections.IEnumerator HealingCorountine(DiseaseMultyWpInstrumentTarget target)
    {
        _uiItem.OnClick += Clicking;
        int currentStage = 0;
        int stagesCount = target.SpraingPoints.Count;
        Vector3 pos = target.SpraingPoints[currentStage].position;
        SetClickingZoneToTarget(pos);
        _clickingZone.gameObject.SetActive(true);
        // Stages advance on each click, not on arrival. For example, with 3 points the third click
        // sets currentStage to 3, and the loop exits on the next frame and unsubscribes the click
        // handler. EndHealing then comes from that click's animation callback.
        while (currentStage < stagesCount)
        {
            if (_isClicked)
            {
                _isClicked = false;
                _clickingZone.gameObject.SetActive(false);
                currentStage++;
                ToSprayPoint(pos, () =>
                {
                    if (currentStage < stagesCount)
                    {
                        pos = target.SpraingPoints[currentStage].position;
                        SetClickingZoneToTarget(pos);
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
        _soundManager.PlaySfx("tap_good");
        _isClicked = true;
    }

    private void SetClickingZoneToTarget(Vector3 newPos)
    {
        // Only x and y follow the target; the zone keeps its own depth.
        newPos.z = _clickingZone.position.z;
        _clickingZone.position = newPos;
    }


    private void ToSprayPoint(Vector3 position, System.Action callback = null)
    {
        Sequence seq = DOTween.Sequence();
        // Timing example: with a nonzero _deep, an effect and the return enabled, the sequence
        // runs 0.5 + 0.5 + _effectDuration + 0.5 + 0.5 s, which is 3 s when _effectDuration is 1.
        seq.Append(transform.DOMove(position, 0.5f));
        if (_makingHurt)
        {
            seq.AppendCallback(() => { _char.MakeHurt(1); });
        }

        if (Mathf.Abs(_deep) > 0.01f)
        {
            // The dip offsets only y. For example, _deep = -0.5 lowers the instrument by 0.5, and
            // it comes back up after the sound and effect. Values within 0.01 of zero skip the
            // dip.
            seq.Append(transform.DOMove(position + new Vector3(0, _deep), 0.5f));
        }
        if (!string.IsNullOrEmpty(_soundEffect))
        {
            seq.AppendCallback(() => { _soundManager.PlaySfx(_soundEffect); });
        }
        if (_effect != null)
        {
            seq.AppendCallback(() => { _effect.Play(); });
            seq.AppendInterval(_effectDuration);
        }

        if (Mathf.Abs(_deep) > 0.01f)
        {
            seq.Append(transform.DOMove(position, 0.5f));
        }
        if (_returningToOriginPos)
        {
            // transform.position is read while the sequence is being built, before any move, so
            // the instrument returns to where it was before this spray.
            seq.Append(transform.DOMove(transform.position, 0.5f));
        }

        if (callback != null)
        {
            seq.OnComplete(() => { callback(); });
        }
        seq.Play();
    }
}
