/*
 * An asset that maps instrument ids to sound names and tutorial voice lines. GetSounds returns the
 * first entry whose id matches, or null when no entry matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundsDiseaseStepInfo : ScriptableObject
{
    [SerializeField] private List<StepInstrumentsSounds> _sounds;

    public StepInstrumentsSounds GetSounds(HealingInstrumentID id)
    {
        return _sounds.Find((a) => { return a._InstrumentId == id; });
    }
}

[Serializable]
public class StepInstrumentsSounds
{
    [SerializeField] public HealingInstrumentID _InstrumentId;
    [SerializeField] public string BeginSound;
    [SerializeField] public string EndHealingSound;
    [SerializeField] public List<string> BeginTutorLines;
    [SerializeField] public List<string> OnHealingTutorLines;
    [SerializeField] public List<string> OnEndHealingLines;
}
