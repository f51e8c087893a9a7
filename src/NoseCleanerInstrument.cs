/*
 * Runs a squeeze-bulb nose cleaner on top of the clicking-instrument base. StartHealing crossfades
 * from the compact sprites to the healing sprites, then enables clicking and registers with the
 * tutorial controller. A press squeezes the bulb for half a second. The release starts a hose
 * pulse and regrows the bulb over 1.5 seconds, after which ClickCalc counts the pump. If the
 * release comes while the squeeze is still playing, that work waits in OnRelease until the squeeze
 * ends. When ClicksFilled is reached, the sprites fade back and then the base finishes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class NoseCleanerInstrument : DiseaseClickingInstument, ITutorialItem
{
    [SerializeField]
    private List<tk2dBaseSprite> _compactSprites;
    [SerializeField]
    private List<tk2dBaseSprite> _healingSprites;
    [SerializeField]
    private Transform _pear;
    [SerializeField]
    private Transform _hosePulse;
    [SerializeField]
    private List<Transform> _pulseWay;

    /// <summary>
    /// True only while the 0.5-second squeeze tween runs; it tells a release whether it must wait.
    /// </summary>
    private bool _isDowning;
    private bool _isPressed;

    /// <summary>
    /// Holds a release that arrived mid-squeeze. The squeeze completion runs it once, and it then
    /// clears itself.
    /// </summary>
    private Action OnRelease;

    [Header("Tutorial")]
    [SerializeField]
    private Transform _tutorHand;

    public bool HelpAvailable
    {
        get { return ClickingEnable; }
    }

    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        base.StartHealing(target);
        DOTween.To(x =>
            {
                _healingSprites.ForEach(a => a.SetAlpha(x));
                _compactSprites.ForEach(a => a.SetAlpha(1 - x));
            }, 0, 1, 0.5f)
            .OnComplete(() =>
            {
                ClickingEnable = true;
                RegisterForTutorial();
            });
    }

    protected override void ClickingZoneDown()
    {
        if (!ClickingEnable)
            return;
        base.ClickingZoneDown();
        _isPressed = true;
        _isDowning = true;
        _pear.DOScale(0.9f, 0.5f).OnComplete(() =>
        {
            _isDowning = false;

            if (OnRelease != null)
                OnRelease();
        });
    }


    protected override void ClickingZoneClick()
    {

        if (!ClickingEnable || !_isPressed)
            return;
        _isPressed = false;
        // Clicking stays off for the whole pump, so presses and releases during it return early at
        // the checks above.
        ClickingEnable = false;
        if (_isDowning)
        {
            OnRelease = () =>
            {
                RunHosePulse();
                _pear.DOScale(1, 1.5f).OnComplete(() => ClickCalc());
                OnRelease = null;
            };
        }
        else
        {
            RunHosePulse();
            _pear.DOScale(1, 1.5f).OnComplete(() => ClickCalc());
        }
    }

    private void RunHosePulse()
    {
        _soundManager.PlaySfx("d_t_pump");
        _char.MakeHurt(1.5f);
        // The pulse is reset to zero scale and to the origin so each pump starts fresh. Its 2 x
        // 0.75-second grow-and-shrink matches the 1.5-second path and the bulb's regrow.
        _hosePulse.localScale = Vector3.zero;
        _hosePulse.DOScale(1.2f, 0.75f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutCubic);
        var path = new List<Vector3>();
        _hosePulse.localPosition = Vector3.zero;
        _hosePulse.localRotation = Quaternion.Euler(Vector3.zero);
        _pulseWay.ForEach(a => path.Add(a.localPosition));
        // Sidescroller2D with SetLookAt keeps the pulse turned along the hose as it moves.
        _hosePulse.DOLocalPath(path.ToArray(), 1.5f, PathType.CatmullRom, PathMode.Sidescroller2D).SetLookAt(0.01f);
    }

    protected override void ClicksFilled()
    {
        UnregisterFromTutorial();
        DOTween.To(x =>
            {
                _healingSprites.ForEach(a => a.SetAlpha(x));
                _compactSprites.ForEach(a => a.SetAlpha(1 - x));
            }, 1, 0, 0.5f)
            .OnComplete(() => base.ClicksFilled());
    }

    public void RegisterForTutorial()
    {
        _tutorialController.RegisterItem(this);
    }

    public void UnregisterFromTutorial()
    {
        _tutorialController.UnregisterItem(this);
    }

    public void MakeTutorialGhost()
    {
        // The field is replaced by the clone, so ShowTutorial and HideTutorial toggle the clone,
        // not the prefab reference.
        _tutorHand = Instantiate(_tutorHand);
        var tutorPos = _pear.position;
        tutorPos.z -= 10;
        tutorPos.y -= 1.5f;
        _tutorHand.position = tutorPos;
        _tutorHand.gameObject.SetActive(false);
    }

    public void ShowTutorial()
    {
        _tutorHand.gameObject.SetActive(true);
    }

    public void HideTutorial()
    {
        _tutorHand.gameObject.SetActive(false);
    }
}
