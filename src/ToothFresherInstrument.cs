/*
 * Spray healing tool. Its sequence presses the button down, plays the spray sound and flickers the
 * spray alpha between 0.7 and 0.5 in ten 0.1 s loops that fit inside the 1.1 s wait. It then hides
 * the spray, releases the button and calls EndHealing after a further 0.1 s.
 */
using DG.Tweening;
using UnityEngine;

public class ToothFresherInstrument : DiseaseBaseInstrument
{
    [SerializeField] private Transform _button;
    [SerializeField] private tk2dSprite _spray;
    
    
    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        var seq = DOTween.Sequence();
        
        seq.Append(_button.DOLocalMoveY(-0.12f, 0.1f));
        seq.AppendCallback(() =>
        {
            _soundManager.PlaySfx("d_t_spray");
            _spray.SetAlpha(.7f);
            _spray.SetAlpha(.5f, 0.1f).SetLoops(10, LoopType.Yoyo);
        });
        seq.AppendInterval(1.1f);
        seq.AppendCallback(() => _spray.SetAlpha(0));
        seq.Append(_button.DOLocalMoveY(0f, 0.1f));
        
        seq.AppendInterval(.1f);
        
        seq.OnComplete(() =>
        {
            EndHealing();
        });
        
        seq.Play();
    }
}
