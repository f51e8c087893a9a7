/*
 * Moves an endoscope to two ear points, one tap each. StartHealing disables the target's collider,
 * starts the clickable zone pulsing and starts a coroutine that waits on the _isClicked flag set
 * by ClickZoneClick. After the first tap the zone is hidden and moved to the second ear while
 * HealEar works on the first. That tween shows the zone again once it returns. The second tap runs
 * HealEar on the second ear, whose sequence resets the instrument scale and calls EndHealing.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class EndoscopeInstrument : DiseaseBaseInstrument
{
    [SerializeField]
    private tk2dUIItem _clickingZoneUiItem;
    [SerializeField]
    private Transform _clickingZone;
    [SerializeField]
    private Transform _instument;
    [SerializeField]
    private ParticleSystem _waves;
    private EndoscopeTarget _target;
    private bool _isClicked;

    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        _target = (EndoscopeTarget)target;
        _target.DisableCollider();

        _clickingZone.DOScale(_clickingZone.localScale.x*1.3f,1).SetLoops(-1,LoopType.Yoyo);
        _clickingZoneUiItem.OnClick += ClickZoneClick;
        StartCoroutine(HealingCorountine());
    }

    private IEnumerator HealingCorountine()
    {
        _clickingZone.position = _target.EarsWp[0].position;
        _clickingZone.gameObject.SetActive(true);
        while (!_isClicked)
            yield return null;
        // Cleared here so the second wait needs a new tap. The zone is moved while hidden and
        // reappears at the end of the first HealEar.
        _isClicked = false;
        _clickingZone.gameObject.SetActive(false);
        _clickingZone.position = _target.EarsWp[1].position;
        HealEar(_target.EarsWp[0]);
        //wait click
        while (!_isClicked)
            yield return null;
        _clickingZone.gameObject.SetActive(false);
        HealEar(_target.EarsWp[1],true);
    }

    void ClickZoneClick()
    {
        _isClicked = true;
        _soundManager.PlaySfx("tap_good");
    }

    private void HealEar(Transform healPoint, bool isLast =false)
    {
        
        //do tweening
        var seq = DOTween.Sequence();
        seq.Append(transform.DOMove(healPoint.position, 0.5f));
        seq.AppendCallback(() =>
        {
            // Copying the ear point's scale onto the waves and the instrument lets a negative x
            // mirror them for the other side.
            _waves.transform.localScale = _instument.localScale = healPoint.localScale;
        });
        seq.AppendCallback(()=>_waves.Play());
        seq.AppendCallback(() => _soundManager.PlaySfx("d_t_endoscope"));

        seq.AppendInterval(2);
        // The position is read at build time, so the instrument goes back to where it started
        // after the 2-second wait.
        seq.Append(transform.DOMove(transform.position, 0.5f));
        if(!isLast)
        seq.AppendCallback(()=>_clickingZone.gameObject.SetActive(true));
        else
        {
            seq.AppendCallback(() => _instument.localScale = Vector3.one);
            seq.AppendCallback(()=>EndHealing());
        }
           

        seq.Play();
    }
}
