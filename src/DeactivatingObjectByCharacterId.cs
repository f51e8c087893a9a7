/*
 * Hides its game object in Awake unless its configured character is the current cycle's character,
 * so only that character's objects stay active.
 */
using Common.Cycle;
using UnityEngine;
using Zenject;

public class DeactivatingObjectByCharacterId : MonoBehaviour
{
  [Inject] private GameplayCycleHolder _cycleHolder;
  [SerializeField] private CharacterID _characterId;

  private void Awake()
  {
    if (_cycleHolder.CurrentCycle.CurrentCharacter != _characterId)
    {
      gameObject.SetActive(false);
    }
  }
}
