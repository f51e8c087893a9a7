/*
 * Shows a win popup that plays a timed sound-and-face animation at start and keeps its decorative
 * elements drifting endlessly. Injected methods supply an optional close action and a return
 * level. Hiding loads that level when it is anything but Logo; otherwise it runs the base hide,
 * then the caller's callback and the close action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Cycle;
using DG.Tweening;
using UnityEngine;

public class PopupWin : PopupScreenWindow
{
    [Zenject.Inject] private readonly GameplayCycleHolder _cycleHolder;
    [Zenject.Inject] private readonly SoundManager _soundManager;
    [Zenject.Inject] private readonly LevelChanger _levelChanger;
    [Zenject.Inject] private readonly PopupManager _popupManager;
    [SerializeField] private tk2dSpriteAnimator miuAnimation;
    [SerializeField] private List<tk2dSprite> faces = new List<tk2dSprite>();
    [SerializeField] private List<Transform> _elements = new List<Transform>();

    private Action _onCloseAction;
    private LevelId _levelToReturn;
    private bool _loadLevelAfterClosePopup;

    [Zenject.Inject]
    private void SetCloseAction([Zenject.InjectOptional] Action onCloseAction)
    {
        _onCloseAction = onCloseAction;
    }

    [Zenject.Inject]
    private void SetLevelToLoad([Zenject.InjectOptional] LevelId levelToReturn)
    {
        _levelToReturn = levelToReturn;
        // Any id other than Logo makes OnHide load a level instead of closing normally.
        _loadLevelAfterClosePopup = _levelToReturn != LevelId.Logo;
    }

    protected override void OnHide(Action callback)
    {
        // When a level loads, neither the base hide nor either callback runs.
        if (_loadLevelAfterClosePopup)
        {
            _levelChanger.StartLoadLevel(_levelToReturn, true);
        }
        else
        {
            base.OnHide(() =>
            {
                if (callback != null)
                {
                    callback();
                }

                if (_onCloseAction != null)
                {
                    _onCloseAction();
                }
            });
        }
    }

    #region Methods

    private void Start()
    {
        StartCoroutine(ShowMiuMiu());
        _elements.ForEach(a => 
        {
            ElementsMove(a);
        });
    }

    /// <summary>
    /// Timeline: faces fade out over 0.2 s at 0.75 s, the sound plays at 0.95 s, and the animation
    /// plays at 1.15 s. At 3.75 s the animation resets and the faces fade back in.
    /// </summary>
    private IEnumerator ShowMiuMiu()
    {
        yield return new WaitForSeconds(0.75f);
        faces.ForEach(a => a.SetAlpha(0, 0.2f));
        yield return new WaitForSeconds(0.2f);
        _soundManager.PlaySfx("miumiumiu", string.Empty, null, false, false);
        yield return new WaitForSeconds(0.2f);
        miuAnimation.Play("miumiumiu");
        yield return new WaitForSeconds(2.6f);
        miuAnimation.StopAndResetFrame();
        faces.ForEach(a => a.SetAlpha(1, 0.2f));
    }

    private void ElementsMove(Transform element)
    {
        // Speed-based, so 0.15 is units per second. Each move targets a random point within 0.15
        // of the parent origin, and completion starts the next move with no end condition.
        element.DOLocalMove(UnityEngine.Random.insideUnitCircle * 0.15f, 0.15f).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>  
        {
            ElementsMove(element);
        });
    }

    #endregion
}
