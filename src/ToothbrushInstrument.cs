/*
 * Toothbrush healing tool. It scrubs by moving back and forth toward the target's first point in
 * 20 yoyo loops of 0.1 s, about 2 s, with particles and sound. It then calls EndHealing and stops
 * the particles.
 */
using DG.Tweening;
using UnityEngine;

public class ToothbrushInstrument : DiseaseBaseInstrument
{
    [SerializeField] private ParticleSystem _effect;
    
    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        var point = ((DiseaseMultyWpInstrumentTarget) target).SpraingPoints[0];

        _effect.Play();
        
        _soundManager.PlaySfx("d_t_toothbrush");
        
        transform.DOLocalMove(point.localPosition, 0.1f)
            .SetLoops(20, LoopType.Yoyo)
            .OnComplete(() =>
            {
                EndHealing();
                _effect.Stop();
            });
    }
}
