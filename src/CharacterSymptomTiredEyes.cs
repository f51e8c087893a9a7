/*
 * Hides the white eye sprites to show tired eyes; healing brings their alpha back to 1, starts
 * five fast blinks on the eyes controller and raises OnHeal.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSymptomTiredEyes : AbstractCharacterSymptom
{
    [SerializeField] private List<tk2dSprite> _whiteEyes;
    [SerializeField] private CharacterEyesController _char; 

    public override void EnableSymptom()
    {
        _whiteEyes.ForEach(a => a.SetAlpha(0));
    }

    public override void Heal()
    {
        _whiteEyes.ForEach(a => a.SetAlpha(1, 1.5f));
        _char.StartFastBlinking(5);
        base.Heal();
    }
}
