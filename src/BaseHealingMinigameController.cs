/*
 * Adds an optional slide-in and slide-out window to the game lifecycle. With _isHiding set, the
 * window starts below its rest point, and the game starts and OnShowed fires only after the window
 * slides up. The empty Start means some other code must call InitGame and then StartGame.
 */
using System;
using DG.Tweening;
using UnityEngine;

public abstract class BaseHealingMinigameController : BaseAbstractGameController
{
    [SerializeField]
    private Transform _window;

    [SerializeField]
    private bool _isHiding;

    public event Action OnShowed = () => { };

    public override void InitGame()
    {
        if (_isHiding)
        {
            var pos = _window.localPosition;
            // Drops the window 15.36 units. StartGame tweens local y back to 0, so the window's
            // rest position is local y 0.
            pos.y -= 15.36f;
            _window.localPosition = pos;
        }

        base.InitGame();
    }

    public override void StartGame()
    {
        if (_isHiding)
        {
            _window.DOLocalMoveY(0.0f, 0.5f).OnComplete(() =>
           {
               base.StartGame();
               OnShowed();
           });
        }
        else
        {
            base.StartGame();
            OnShowed();
        }
    }

    public override void EndGame()
    {
        // Does not call the base EndGame, so the music stop, win sound, end analytics event and
        // fixed delay there don't run; the slide-out tween stands in for the delay.
        _gameState = GameState.Finishing;

        Debug.Log(Time.time.ToString(System.Globalization.CultureInfo.InvariantCulture) + " End end");

        if (_isHiding)
        {
            _window.DOLocalMoveY(-15.36f, 0.5f).OnComplete(() =>
           {
               EndGameDelayed();
           });
        }
        else
        {
            EndGameDelayed();
        }
    }

    public override void EndGameDelayed()
    {
        base.EndGameDelayed();
        // Drops every OnShowed subscriber before the object is turned off.
        OnShowed = () => { };
        gameObject.SetActive(false);
    }

    protected override void Start()
    {
    }
}
