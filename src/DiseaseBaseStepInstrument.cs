/*
 * Runs one healing step around a single instrument taken from the instruments case. Init finds the
 * instrument and its target on the character, picks the case that collects the instrument
 * afterwards (the trash, or the instruments case when the instrument does not go to trash) and
 * subscribes to the instrument's events. When healing starts the case is hidden. When healing ends
 * the instrument is sent to the collecting case's target. On completion that case hides and then
 * StepExit runs. Tutor voice lines are swapped at each stage.
 */
using System.Collections.Generic;
using Common.Disease;
using DG.Tweening;
using UnityEngine;
using static GameEnumerator;
using Zenject;


public class DiseaseBaseStepInstrument : DiseaseBaseStep
{
    [Inject(Id = "Instruments")]
    private HealingCase _healingCase;
    [Inject(Id = "Trash")]
    private HealingCase _colletingCase;

    [Inject]
    private CharacterSymptomsController _char;

    [SerializeField]
    private HealingInstrumentID _instrumentId;

    [SerializeField]
    private bool _makeHappy;

    [SerializeField, Header("Sounds")]
    private string _beginLine;
    [SerializeField]
    private string _endHealingLine;

    [Inject, Header("Tutorial")]
    private VoiceStepTutorialController _voiceStepTutorial;
    [SerializeField]
    private List<string> _beginTutorLines;
    [SerializeField]
    private List<string> _onHealingTutorLines;
    [SerializeField]
    private List<string> _onEndHealingLines;

    private DiseaseBaseInstrument _instrument;
    private DiseaseBaseInstrumentTarget _target;

    public override void Init()
    {
        base.Init();

        // Init must run before StepEnter, because every later handler uses the _instrument and
        // _target set here.
        _instrument = _healingCase.GetRefInstrumentById(_instrumentId);

        if (!_instrument.CollectingToTrash)
        {
            _colletingCase = _healingCase;
        }

        _target = _char.GetTarget(_instrumentId);

        _instrument.Init();

        // HideCase is hooked only for collecting instruments, and OnDisable repeats the same check
        // so subscribing and unsubscribing stay paired.
        if (_instrument.IsCollecting)
        {
            _instrument.OnStartHealing += HideCase;
        }

        _instrument.OnEndHealing += GrabInstrument;
        _instrument.OnComplete += CompletingStep;
    }

    public override void StepEnter()
    {
        // Tutor voice is silenced while the opening line plays; SetTutorialLines in BeginStep
        // turns it back on when begin lines exist.
        _voiceStepTutorial.IsEnable = false;

        if(!string.IsNullOrEmpty (_beginLine))
        {
            _soundManager.PlayVoice(_beginLine, string.Empty, BeginStep);
        }
        else
        {
            // Without an opening line, the step and its instrument start at once.
            BeginStep();
        }
    }

    private void BeginStep()
    {
        base.StepEnter();
        // Only this step's instrument is laid out in the case.
        _healingCase.InitInstruments(new List<HealingInstrumentID> { _instrument.InstrumentId });
        _instrument.InstrumentTarget = _target;
        _instrument.EnableInstument();

        _target.gameObject.SetActive(true);

        // Tutor lines on begin
        if(_beginTutorLines != null)
        {
            _voiceStepTutorial.SetTutorialLines(_beginTutorLines);
        }
    }

    private void HideCase()
    {
        _voiceStepTutorial.IsEnable = false;

        _healingCase.Hide(null);

        _target.DisableCollider();

        // The instrument has no target until GrabInstrument gives it the collecting case's target.
        _instrument.InstrumentTarget = null;

        // Tutor lines on healing
        if (_onHealingTutorLines != null)
        {
            _voiceStepTutorial.SetTutorialLines(_onHealingTutorLines);
        }
    }

    private void CompletingStep()
    {
        Debug.Log("Step exit!");

        _voiceStepTutorial.IsEnable = false;

        _target.DisableCollider();

        // StepExit is passed as the Hide callback, so it runs only after the collecting case has
        // finished hiding.
        _colletingCase.Hide(StepExit);
    }

    private void GrabInstrument()
    {
        _voiceStepTutorial.IsEnable = false;

        if(!string.IsNullOrEmpty (_endHealingLine))
        {
            // With an end line, the collecting case opens only after the line finishes; otherwise
            // the same work runs at once.
            _soundManager.PlayVoice(_endHealingLine, string.Empty, () =>
            {
                _colletingCase.InitEmptyCase();
                _instrument.InstrumentTarget = _colletingCase.CollectingTarget;

                if (_makeHappy)
                {
                    _char.SetSmile();
                }

                // Tutor lines on end
                if (_onEndHealingLines != null)
                {
                    _voiceStepTutorial.SetTutorialLines(_onEndHealingLines);
                }
            });
        }
        else
        {
            _colletingCase.InitEmptyCase();
            _instrument.InstrumentTarget = _colletingCase.CollectingTarget;

            if (_makeHappy)
            {
                _char.SetSmile();
            }

            // Tutor lines on end
            if (_onEndHealingLines != null)
            {
                _voiceStepTutorial.SetTutorialLines(_onEndHealingLines);
            }
        }
    }

    /// <summary>
    /// Removes what Init added, and does nothing if Init never set an instrument.
    /// </summary>
    private void OnDisable()
    {
        if (_instrument == null)
        {
            return;
        }

        if (_instrument.IsCollecting)
        {
            _instrument.OnStartHealing -= HideCase;
        }

        _instrument.OnEndHealing -= GrabInstrument;
        _instrument.OnComplete -= CompletingStep;
    }
}
