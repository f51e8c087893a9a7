/*
 * Swaps the base head sprite for a hot one; Heal raises OnHeal first, then cross-fades back over
 * 0.5 seconds with base alpha x and hot alpha 1 - x.
 */
using DG.Tweening;
using UnityEngine;

public class HotHeadSwitchSymptoms : AbstractCharacterSymptom
{
  [SerializeField] private tk2dBaseSprite _base;
  [SerializeField] private tk2dBaseSprite _hot;

  public override void EnableSymptom()
  {
    _base.SetAlpha(0);
    _hot.SetAlpha(1);
  }

  public override void Heal()
  {
    base.Heal();
    DOTween.To(x =>
    {
      _base.SetAlpha(x);
      _hot.SetAlpha(1f - x);
    }, 0, 1, 0.5f);
  }
}
