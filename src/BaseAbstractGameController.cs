/*
 * Runs a minigame's lifecycle: Start calls InitGame and then StartGame, and EndGame later leads to
 * EndGameDelayed, so GameState goes through Inited, InProgress, Finishing and Ended. Subclasses
 * override the progress, action-text and event-name properties, and the start and end analytics
 * events are sent only when a name is set. StartGame stores the session timer so that the end
 * event can report how long the game took. OnGameStart and OnGameEnd let other objects react at
 * those two points.
 */
using System;
using System.Collections.Generic;
using Analytics;
using UnityEngine;
using Zenject;

public abstract class BaseAbstractGameController : MonoBehaviour
{
    [Inject]
    protected readonly PopupManager _popupManager;

    [Inject]
    protected readonly SoundManager _soundManager;

    [Inject]
    protected readonly AppTimeCounterService _timeCounterService;

    [Inject]
    protected readonly IAnalyticsService _analyticsService;

    /// <summary>
    /// Optional binding; UpdateProgressBar does nothing when no bar is bound.
    /// </summary>
    [InjectOptional]
    protected GUIProgressBarController _progressBar;

    [SerializeField]
    protected BgMusicController _bgMusicController;

    /// <summary>
    /// Seconds between EndGame and EndGameDelayed.
    /// </summary>
    protected const float END_GAME_DELAY = 1.2f;

    protected GameState _gameState;

    public event Action OnGameStart;

    public event Action OnGameEnd;

    /// <summary>
    /// Flag for one end event name, built in InitGame, which SendEndGameEvent checks and then sets
    /// so that the end event is logged once. It stays null until InitGame runs.
    /// </summary>
    protected SerializedPrefsBool _endGameEventSended;

    /// <summary>
    /// Session timer value at StartGame; SendEndGameEvent subtracts it from the timer at the end.
    /// </summary>
    protected float _startGameTime;

    public GameState GameState { get { return _gameState; } }

    /// <summary>
    /// When a subclass doesn't override them, these defaults give zero progress, a single space for
    /// the action text and empty event names, which turn both analytics events off.
    /// </summary>
    protected virtual float _gameProgress
    {
        get
        {
            return 0.0f;
        }
    }

    protected virtual string _gameElaspedActions
    {
        get
        {
            return " ";
        }
    }

    protected virtual string _startGameEventName
    {
        get
        {
            return string.Empty;
        }
    }

    protected virtual string _endGameEventName
    {
        get
        {
            return string.Empty;
        }
    }

    public virtual void InitGame()
    {
        _gameState = GameState.Inited;

        // The key is "Analytics.EndGameEvent.<end event name>", so each end event name has its own
        // flag.
        _endGameEventSended = new SerializedPrefsBool(string.Format("{0}.{1}", "Analytics.EndGameEvent", _endGameEventName));
    }

    public virtual void StartGame()
    {
        _gameState = GameState.InProgress;

        if (OnGameStart != null)
        {
            OnGameStart();
        }

        _startGameTime = _timeCounterService.CurrentSessionTimer;
        SendStartGameEvent();
    }

    protected virtual void UpdateProgressBar()
    {
        if(_progressBar == null)
        {
            return;
        }

        _progressBar.UpdateProgressBar(_gameProgress, _gameElaspedActions);
    }

    public virtual void EndGame()
    {
        _gameState = GameState.Finishing;

        // Stops the background music tagged "music" and passes StartBGMusic as the callback
        // argument of the win sound.
        _soundManager.StopSound(SoundKeyType.tag, "music");

        _soundManager.PlaySfx("popupWin_show", "", _bgMusicController.StartBGMusic);

        SendEndGameEvent();

        // Invoke finds the method by its name, so renaming EndGameDelayed breaks this delayed
        // call.
        Invoke("EndGameDelayed", END_GAME_DELAY);
    }

    public virtual void EndGameDelayed()
    {
        _gameState = GameState.Ended;

        if (OnGameEnd != null)
        {
            OnGameEnd();
        }
    }

    protected void SendStartGameEvent()
    {
        if(string.IsNullOrEmpty(_startGameEventName))
        {
            return;
        }

        _analyticsService.LogEvent("GAME", new List<string> { _startGameEventName });
    }

    protected void SendEndGameEvent()
    {
        // Returns early when no end event name is set or the flag shows the event was already
        // sent.
        if (string.IsNullOrEmpty(_endGameEventName) || _endGameEventSended.Value)
        {
            return;
        }

        // Minutes played. For example, a start at 30 s and an end at 230 s gives 200 / 60 ≈ 3.33,
        // so the bucket sent is "3-10"; under 1 gives "0-1" and 10 or more gives "10+".
        float timeMin = (_timeCounterService.CurrentSessionTimer - _startGameTime) / 60.0f;
        _analyticsService.LogEvent("GAME", new List<string> { _endGameEventName, timeMin < 1 ? "0-1" : timeMin < 3 ? "1-3" : timeMin < 10 ? "3-10" : "10+" });
        _endGameEventSended.Value = true;
    }

    /// <summary>
    /// InitGame must run first, because it creates the flag that SendEndGameEvent reads.
    /// </summary>
    protected virtual void Start()
    {
        InitGame();
        StartGame();
    }

    protected virtual void Update()
    {
    }
}
