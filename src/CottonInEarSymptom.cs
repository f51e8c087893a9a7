/*
 * Shows the cotton object; it keeps the base Heal, which raises OnHeal but leaves the cotton
 * visible.
 */
using Common;
using JetBrains.Annotations;
using UnityEngine;

public class CottonInEarSymptom : AbstractCharacterSymptom
{
    [SerializeField] private GameObject _cotton;

    public override void EnableSymptom()
    {
        _cotton.SetActive(true);
    }
}
