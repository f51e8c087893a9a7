/*
 * Gathers a character's symptoms, pupils, eyes and instrument targets from its children and drives
 * them for one disease at a time. Init must run before any other call, because the lists and the
 * eyes controller are only filled there. EnableDisease stores the disease id so that
 * DisableDisease later heals the same symptoms, while DisableSymptom heals by symptom id whatever
 * the disease.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class CharacterSymptomsController : MonoBehaviour
{
  private List<AbstractCharacterSymptom> _symptoms;
  private List<PupilController> _pupilControllers;
  private List<DiseaseBaseInstrumentTarget> _instrumentsTarget;
  private CharacterEyesController _eyes;
  [SerializeField] private Transform _head;
  [SerializeField] private tk2dSprite _smile;
  [SerializeField] private tk2dSprite _sad;

  private DiseaseID _diseaseId;

  public List<PupilController> Pupils => _pupilControllers;

  public void Init()
  {
    _symptoms = GetComponentsInChildren<AbstractCharacterSymptom>().ToList();
    _pupilControllers = GetComponentsInChildren<PupilController>().ToList();
    _eyes = GetComponentInChildren<CharacterEyesController>();
    // Passing true includes inactive children, so targets that are hidden at Init are still found.
    _instrumentsTarget = GetComponentsInChildren<DiseaseBaseInstrumentTarget>(true).ToList();
  }

  public DiseaseBaseInstrumentTarget GetTarget(HealingInstrumentID id)
  {
    // Returns the first target with that instrument id, or null when none matches.
    return _instrumentsTarget.Find(a => a.InstrumentId == id);
  }

  private void OnEnable()
  {
    // The smile is hidden each time the object is enabled; only SetSmile shows it again.
    _smile.SetAlpha(0);
  }

  public void EnableDisease(DiseaseID diseaseId)
  {
    _diseaseId = diseaseId;
    _symptoms.ForEach(a =>
    {
      if (a.Disease == diseaseId)
      {
        a.EnableSymptom();
      }
    });
  }

  public void DisableDisease()
  {
    _symptoms.ForEach(a => { if (a.Disease == _diseaseId) { a.Heal(); } });
  }

  public void DisableSymptom(DiseaseSymptomsID symptomId)
  {
    _symptoms.ForEach(a => { if (a.DiseaseSymptomsId == symptomId) { a.Heal(); } });
  }

  public void MakeHurt(float duration)
  {
    _eyes.HoldHurt(duration);
  }

  public void Smirk(float duration)
  {
    _eyes.HoldHurt(duration);
    _head.DOShakeRotation(duration, new Vector3(0, 0, 15), 10, 90);

  }

  public void Blinking(int count)
  {
    _eyes.StartFastBlinking(count);
  }

  public void SetSmile()
  {
    _smile.SetAlpha(1);
    _sad.SetAlpha(0);
  }
}
