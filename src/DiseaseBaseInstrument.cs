/*
 * Drives a draggable healing instrument through up to two drops. The first drop on its target
 * snaps it to the target's waypoint, can zoom the camera and shift the sprite, and then starts
 * healing. EndHealing clears a symptom or the whole disease and restores the camera. A collecting
 * instrument then becomes draggable again, and its next drop moves it to the new target and raises
 * OnComplete. A non-collecting instrument completes right after healing.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;
using static GameEnumerator;

public class DiseaseBaseInstrument : DragAndClickAndUpdateItem<HealingInstrumentID, DiseaseBaseInstrumentTarget>
{

    /// <summary>
    /// Each event starts with an empty handler, so it can be raised without a null check when
    /// nothing has subscribed.
    /// </summary>
    public event Action OnComplete = () => { };
    public event Action OnStartHealing = () => { };
    public event Action OnEndHealing = () => { };

    [Zenject.Inject]
    private Zenject.DiContainer _diContainer;
    [Zenject.Inject]
    protected TutorialController _tutorialController;
    [Zenject.Inject]
    protected readonly SoundManager _soundManager;

    [Zenject.Inject]
    protected CharacterSymptomsController _char;

    [Zenject.Inject(Id = "MainCamera")]
    private MainCameraController _mainCameraController;

    [SerializeField]
    private HealingInstrumentID _instrumentId;

    [SerializeField]
    private bool _healeChar;

    [SerializeField]
    private DiseaseSymptomsID _symptomsID;

    [SerializeField]
    private bool _zooming;
    [SerializeField]
    private float _zoom;

    [SerializeField]
    protected bool _copyScaleFromTarget;
    [SerializeField]
    protected bool _copyRotationFromTarget;

    [SerializeField]
    private Transform _pupilTarget;
    [SerializeField]
    private bool _collectingToTrash;
    [SerializeField]
    private bool _isCollecting = true;

    [SerializeField, Header("Offset on healing")]
    private Transform _sprite;
    [SerializeField]
    private Transform _usingOffset;

    [SerializeField, Header("Sounds")]
    private string _soundOnPlace;

    private List<PupilController> _pupils;
    private DiseaseBaseInstrumentTarget _instrumentTarget;

    private bool _used;

    public bool CollectingToTrash
    {
        get { return _collectingToTrash; }
    }

    public DiseaseBaseInstrumentTarget InstrumentTarget
    {
        get { return _instrumentTarget; }
        set { _instrumentTarget = value; }
    }

    protected override DiseaseBaseInstrumentTarget _target
    {
        get { return _instrumentTarget; }
    }

    public bool IsCollecting
    {
        get { return _isCollecting; }
    }

    protected override HealingInstrumentID _id
    {
        get { return _instrumentId; }
    }

    public HealingInstrumentID InstrumentId
    {
        get { return _instrumentId; }
    }

    /// <summary>
    /// Must run before EnableInstument or EndHealing, because both use the pupil list taken here.
    /// </summary>
    public virtual void Init()
    {
        _pupils = _char.Pupils;
    }

    /// <summary>
    /// Reopens the instrument for dragging and points every pupil at _pupilTarget, or at the
    /// instrument itself when none is set.
    /// </summary>
    public virtual void EnableInstument()
    {
        Collider.enabled = true;
        DragEnabled = true;
        _used = false;

        if (_pupilTarget == null)
        {
            _pupils.ForEach(a => a.SetTarget(transform));
        }
        else
        {
            _pupils.ForEach(a => a.SetTarget(_pupilTarget));
        }
    }

    protected override void OnTargetPlace(DiseaseBaseInstrumentTarget target)
    {
        base.OnTargetPlace(target);

        _soundManager.PlaySfx("tap_good");

        // Stops tweens still running on the transform, such as the endless pulse started in
        // EndHealing, before the new moves begin.
        transform.DOKill();
        transform.SetParent(target.InstrumentWp);
        Collider.enabled = false;
        DragEnabled = false;

        if (_copyScaleFromTarget)
        {
            SetRelativelyScaleOne(0.5f);
        }

        if (_copyRotationFromTarget)
        {
            SetRelativelyRotationZero(0.5f);
        }

        // An unused instrument heals on this drop; once EndHealing has set _used, the drop only
        // delivers it and completes.
        if (!_used)
        {
            if (_zooming)
            {
                _mainCameraController.Move(target.transform.position, 0.5f);
                _mainCameraController.Zoom(_zoom, 0.5f);
            }

            if (_usingOffset != null)
            {
                _sprite.DOLocalMove(-_usingOffset.localPosition, 0.5f);
            }

            // Healing starts only when the 0.5 second move ends, and _originPos is then set to the
            // seated local position under the waypoint.
            transform.DOMove(target.InstrumentWp.position, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                OnStartHealing();

                if (_soundOnPlace != null)
                {
                    _soundManager.PlaySfx(_soundOnPlace);
                }

                StartHealing(target);
                _originPos = transform.localPosition;
            });
        }
        else
        {
            _soundManager.PlaySfx("tao_good");

            Collider.enabled = false;

            transform.DOMove(target.InstrumentWp.position, 0.5f).SetEase(Ease.OutCubic).OnComplete(Complete);

            if (_usingOffset != null)
            {
                _sprite.DOLocalMove(Vector3.zero, 0.5f);
            }
        }
    }

    protected virtual void SetRelativelyRotationZero(float time)
    {
        transform.DOLocalRotateQuaternion(Quaternion.Euler(Vector3.zero), time);
    }

    protected virtual void SetRelativelyScaleOne(float time)
    {
        transform.DOScale(Vector3.one, time);
    }

    /// <summary>
    /// The base instrument has no interaction of its own: a non-collecting one ends healing at
    /// once, and a collecting one waits for a subclass to call EndHealing.
    /// </summary>
    protected virtual void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        if (!_isCollecting)
        {
            EndHealing();
        }
    }

    protected virtual void EndHealing()
    {
        if (_healeChar)
        {
            // A configured symptom clears only that symptom, while None clears the whole disease.
            if (_symptomsID != DiseaseSymptomsID.None)
            {
                _char.DisableSymptom(_symptomsID);
            }
            else
            {
                _char.DisableDisease();
            }
        }

        if (_zooming)
        {
            _mainCameraController.RestorePosition();
            _mainCameraController.RestoreZoom();
        }

        // A non-collecting instrument stays locked and finishes straight away, raising
        // OnEndHealing before OnComplete.
        if (!_isCollecting)
        {
            Collider.enabled = false;

            OnEndHealing();

            Complete();

            return;
        }

        _pupils.ForEach(a => a.SetTarget(transform));

        // Endless yoyo from the current scale to 0.2 larger, for example 1 to 1.2 and back, one
        // second each way, until DOKill on the next drop.
        transform.DOScale(transform.localScale.x + 0.2f, 1).SetLoops(-1, LoopType.Yoyo);

        _used = true;
        // After this the id that the base class reads through _id is None.
        _instrumentId = HealingInstrumentID.None;
        Collider.enabled = true;
        DragEnabled = true;

        Debug.Log("End healing");

        OnEndHealing();
    }

    protected virtual void Complete()
    {
        OnComplete();
    }
}
