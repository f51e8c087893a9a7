/*
 * Plays the sweat particle effect while the symptom shows; healing stops it and raises OnHeal.
 */
using UnityEngine;

public class SweatSymptoms : AbstractCharacterSymptom
{
  [SerializeField] private ParticleSystem _effect;

  public override void EnableSymptom()
  {
    _effect.Play();
  }

  public override void Heal()
  {
    _effect.Stop();
    base.Heal();
  }
}
