using System;
using Zenject;
using UnityEngine;

// Контроллер поведения кнопки "назад" на Android устройствах
public class BackButtonController : IInitializable, IDisposable, ITickable
{
    [Inject] protected LevelChanger _levelChanger;
    [Inject] protected PopupManager _popupManager;
    /// <summary>
    /// Both buttons are optional, so either may be null when the scene binds none.
    /// </summary>
    [InjectOptional(Id = "BackButton")] protected tk2dUIItem _backButton;
    [InjectOptional(Id = "CloseAppButton")] protected tk2dUIItem _closeAppButton;

    protected bool _isSceneLoading;

    // Инициализация
    public virtual void Initialize ()
    {
        // Подписка на события смены окон
        _levelChanger.OnLoadScreenShow += OnStartLoadScene;
        _levelChanger.OnLoadScreenHide += OnEndLoadScene;
    }

    // Очистка events
	public virtual void Dispose () 
    {
        // Отписка от событий
        _levelChanger.OnLoadScreenShow -= OnStartLoadScene;
        _levelChanger.OnLoadScreenHide -= OnEndLoadScene;
    }

    // Отслеживание нажатия на кнопку "назад"
    public void Tick ()
    {
        // On Android Unity delivers the back key as Escape.
        if (Input.GetKeyUp(KeyCode.Escape))
            OnBackButtonPressed();
    }

    // При начале перехода на другое окно 
    private void OnStartLoadScene()
    {
        // While a load screen is up the back key is ignored.
        _isSceneLoading = true;
    }

    // При окончании перехода на другое окно
    private void OnEndLoadScene()
    {
        _isSceneLoading = false;
    }

    // Реакция на нажатие кнопки "назад"
    protected virtual void OnBackButtonPressed()
    {
        // Проверка текущего окна
        if (_isSceneLoading)
            return;

        // Проверка открытых попапов
        if (_popupManager.IsAnyPopupsOpened)
        {
            // The order matters: an open popup is closed first, then the back button is tried, and
            // the close-app button comes last.
            _popupManager.ClosePopup();
            return;
        }

        // A simulated click reuses the button's own handler, so the key and a tap behave the same.
        if (_backButton != null)
        {
            _backButton.SimulateClick();
            return;
        }

        if (_closeAppButton != null)
        {
            _closeAppButton.SimulateClick();
        }
    }
}
