/*
 * Shows idle hints. Each frame it checks the registered tutorial items, and after enough time
 * without a touch or mouse press it picks a random item that offers help and plays its ghost and
 * tutorial. Any press, or having no item that offers help, cancels the hint and restarts the idle
 * timer. The wait is 2 seconds on the first visit and 10 seconds afterwards, tracked by a saved
 * flag per level or per disease.
 */
using System.Collections.Generic;
using Common.Cycle;
using UnityEngine;
using Zenject;

public class TutorialController : MonoBehaviour
{
    [Inject]
    private readonly LevelChanger _levelChanger;

    [Inject]
    private readonly GameplayCycleHolder _cycleHolder;

    private const float DEFAULT_SHOW_TUTORIAL_TIME = 10f;
    private const float FIRTS_SOLUTION_TUTORIAL_TIME = 2f;

    private List<ITutorialItem> _tutorialItems = new List<ITutorialItem>();
    private float _currentIdleTutorialTime;
    private bool _tutorialInProgress;
    private ITutorialItem _currentHelpTutorialItem;

    private bool _firstIntro;

    private SerializedPrefsBool _firstIntroPrefs;

    public float GetCurrentTimeTutor => _firstIntro ? FIRTS_SOLUTION_TUTORIAL_TIME : DEFAULT_SHOW_TUTORIAL_TIME;

    public void RegisterItem(ITutorialItem tutorialItem)
    {
        _tutorialItems.Add(tutorialItem);
    }

    public void UnregisterItem(ITutorialItem tutorialItem)
    {
        _tutorialItems.Remove(tutorialItem);
    }

    private void OnEnable()
    {
        LevelId currentLevel = _levelChanger.CurrentLevel;

        if (currentLevel == LevelId.MainMenu || currentLevel == LevelId.Runner || currentLevel == LevelId.CatsHealing)
        {
            _firstIntroPrefs = new SerializedPrefsBool(string.Format("Common.{0}.FirstIntro", currentLevel), true);
        }
        else
        {
            // Other levels key the flag by the current disease, so each disease gets its own quick
            // first hint.
            _firstIntroPrefs = 
                new SerializedPrefsBool(
                    string.Format("Common.Disease.{0}.FirstIntro", _cycleHolder.CurrentCycle.CurrentDisease.ToString()), true);
        }

        _firstIntro = _firstIntroPrefs.Value;
        // The flag defaults to true and is written false right after reading, so only the first
        // enable sees true.
        _firstIntroPrefs.Value = false;
    }

    private void CancelTutorial()
    {
        _currentIdleTutorialTime = 0;
        _tutorialInProgress = false;

        if (_currentHelpTutorialItem != null)
        {
            _currentHelpTutorialItem.HideTutorial();
        }
    }

    private void Update()
    {
        if (_tutorialItems.IsNullOrEmpty() || _tutorialItems.TrueForAll(item => !item.HelpAvailable))
        {
            CancelTutorial();
            return;
        }
        if (Input.touchCount > 0 || Input.GetMouseButton(0))
        {
            CancelTutorial();
            return;
        }
        if (_tutorialInProgress)
        {
            // While a hint is showing the timer stops; only a press, or losing every available
            // item, ends the hint.
            return;
        }

        _currentIdleTutorialTime += Time.deltaTime;
        if (_currentIdleTutorialTime >= GetCurrentTimeTutor)
        {
            _currentHelpTutorialItem = _tutorialItems.FindAll(obj => obj.HelpAvailable).GetRandomItem();
            _currentHelpTutorialItem.MakeTutorialGhost();
            _currentHelpTutorialItem.ShowTutorial();
            _tutorialInProgress = true;
        }
    }
}
