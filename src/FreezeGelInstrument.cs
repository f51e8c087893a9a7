/*
 * Plays the gel sound and bobs the instrument 0.1 up and back over one second. Healing ends when
 * the tween returned by the frozen tooth's SetAlpha call completes.
 */
using DG.Tweening;

public class FreezeGelInstrument : DiseaseBaseInstrument
{

    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        _soundManager.PlaySfx("d_t_gelTooth");
        transform.DOLocalMoveY(transform.localPosition.y + 0.1f, 0.5f).SetLoops(2, LoopType.Yoyo);
        ((FreezeGelTarget) target).FreezedTooth.SetAlpha(1, 1).OnComplete(() => EndHealing());
    }
}
