/*
 * Exposes an inspector-set character ID, read-only, for a progress-bar portrait.
 */
using UnityEngine;

public class GUIProgressBarCharacterPortrait : MonoBehaviour
{
    [SerializeField] private CharacterID _characterId;
    public CharacterID CharacterId => _characterId;
}
