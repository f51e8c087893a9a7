/*
 * Base for a visual symptom keyed by a disease id and a symptom id; subclasses draw it in
 * EnableSymptom, and Heal raises OnHeal.
 */
using System;
using Common;
using UnityEngine;

public abstract class AbstractCharacterSymptom : MonoBehaviour
{
    [SerializeField] private DiseaseID _desease;
    [SerializeField] private DiseaseSymptomsID _diseaseSymptomsId;
    
    /// <summary>
    /// The empty default handler lets Heal invoke the event without a null check.
    /// </summary>
    public event Action OnHeal = () => { };
    
    public DiseaseSymptomsID DiseaseSymptomsId => _diseaseSymptomsId;
    public DiseaseID Disease => _desease;

    public abstract void EnableSymptom();

    public virtual void Heal()
    {
        OnHeal.Invoke();
    }
}
