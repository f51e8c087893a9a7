/*
 * Wipes with a handkerchief. After the base start, the character smirks, a particle effect and a
 * sound play, and the cloth squashes and wobbles. Its colored sprite shifts from white to
 * _endColor over one second, after which the effect stops and healing ends.
 */
using DG.Tweening;
using UnityEngine;

public class HandkerchiefInstrument : DiseaseBaseInstrument
{
    [SerializeField]
    private tk2dBaseSprite _coloredSprite;
    [SerializeField]
    private Color _endColor;
    [SerializeField]
    private ParticleSystem _effect;

    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        base.StartHealing(target);
        _char.Smirk(1.5f);

        _effect.Play();
        _soundManager.PlaySfx("d_snot");
        // Five 0.3-second yoyo loops run for 1.5 seconds, half a second past the color tween that
        // ends healing.
        transform.DOScaleX(0.8f, 0.3f).SetLoops(5, LoopType.Yoyo).SetEase(Ease.InOutCubic);
        transform.DOLocalRotate(new Vector3(0, 0, 25), 0.25f, RotateMode.LocalAxisAdd).SetLoops(6, LoopType.Yoyo);
        DOTween.To(x =>
        {
            _coloredSprite.color = Color.Lerp(Color.white, _endColor, x);

        }, 0, 1,1).OnComplete(() =>
        {
            _effect.Stop();
            EndHealing();
        });
    }
}
