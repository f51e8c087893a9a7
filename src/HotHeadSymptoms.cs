/*
 * Tints every listed sprite with the fever color; healing tweens x from 0 to 1 over 0.5 seconds,
 * lerping each sprite from that color to white, and raises OnHeal as soon as the tween starts.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class HotHeadSymptoms : AbstractCharacterSymptom
{
  [SerializeField] private List<tk2dSprite> _sprites;
  [SerializeField] private Color _color;

  public override void EnableSymptom()
  {
    _sprites.ForEach(a =>
    {
      a.color = _color;
    });
  }

  public override void Heal()
  {
    DOTween.To(x=>
    {
      _sprites.ForEach(a =>
      {
        a.color = Color.Lerp(_color, Color.white, x);
      });
    }, 0, 1, 0.5f);
    base.Heal();
  }
}
