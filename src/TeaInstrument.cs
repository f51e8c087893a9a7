/*
 * Shows drinking tea as a two-second sequence. After half a second, _front gives way to _bottom
 * with a gulp sound. After another 1.5 seconds, _empty replaces _bottom, and healing then ends.
 */
using DG.Tweening;
using UnityEngine;

public class TeaInstrument : DiseaseBaseInstrument
{
    [SerializeField]
    private GameObject _front;
    [SerializeField]
    private GameObject _bottom;
    [SerializeField]
    private GameObject _empty;

    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        var seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            _front.SetActive(false);
            _bottom.SetActive(true);
            _soundManager.PlaySfx("d_gulp");
        });
        seq.AppendInterval(1.5f);

        seq.AppendCallback(() =>
        {
            _empty.SetActive(true);
            _bottom.SetActive(false);
        });
        seq.AppendCallback(() => EndHealing());
    }
}
