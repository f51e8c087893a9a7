/*
 * Swaps the idle mouth for a pained mouth while the symptom shows and swaps back on heal; this
 * Heal does not call the base, so OnHeal is not raised.
 */
using UnityEngine;

public class CharacterSymptomToothPain : AbstractCharacterSymptom
{
    [SerializeField] private GameObject _mouth;
    [SerializeField] private GameObject _idleMouth;
    
    public override void EnableSymptom()
    {
        _mouth.SetActive(true);
        _idleMouth.SetActive(false);
    }

    public override void Heal()
    {
        _mouth.SetActive(false);
        _idleMouth.SetActive(true);
    }
}
