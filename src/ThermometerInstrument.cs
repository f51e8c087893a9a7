/*
 * Thermometer healing tool. On enable the scale resets to 0.1 with the start color. Healing tweens
 * the scale from 0.1 to 1 over 7 seconds, blends the colored sprites toward the end color and
 * keeps the arrow on the bar, then calls EndHealing.
 */
using System.Collections.Generic;
using DG.Tweening;
using GameEventBus.Signals;
using UnityEngine;

public class ThermometerInstrument : DiseaseBaseInstrument
{
    [SerializeField] private tk2dUIProgressBar _scale;

    [SerializeField] private List<tk2dBaseSprite> _coloredSprite;
    [SerializeField] private Color _startColor;
    [SerializeField] private Color _endColor;

    [SerializeField] private Transform _scaleArrow;

    protected override void OnEnable()
    {
        base.OnEnable();
        
        _scale.Value = .1f;
        _coloredSprite.ForEach(a => a.color = _startColor);
        var p = _scaleArrow.localPosition;
        // The arrow's x is the filled bar's width divided by 100, so it moves as the value grows.
        p.x = _scale.slicedSpriteBar.dimensions.x / 100;
        _scaleArrow.localPosition = p;
    }

    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        base.StartHealing(target);
        
        _soundManager.PlaySfx("d_t_termometer");
        
        DOTween.To(x =>
            {
                _scale.Value = x;
                // Lerp clamps its factor, so the color holds at the start color until x passes
                // about 0.111. At x = 1 the factor is only about 0.889.
                var color = Color.Lerp(_startColor, _endColor, x - 0.11111112f);
                _coloredSprite.ForEach(a => a.color = color);
                var p = _scaleArrow.localPosition;
                p.x = _scale.slicedSpriteBar.dimensions.x / 100;
                _scaleArrow.localPosition = p;
            }, .1f, 1, 7).SetEase(Ease.InOutCubic)
            .OnComplete(EndHealing);
    }
}
