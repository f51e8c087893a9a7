/*
 * Registers the scene's optional back and close-app buttons under the ids the back button
 * controller injects, then creates that controller eagerly.
 */
using UnityEngine;
using Zenject;

// Инсталлер контроллера поведения кнопки "назад"
public class BackButtonInstaller : MonoInstaller 
{
    [SerializeField] protected tk2dUIItem _backButton;
    [SerializeField] protected tk2dUIItem _closeAppButton;

    // Регистрация зависимостей
    public override void InstallBindings ()
    {
        // Регистрация кнопки "назад"
        if(_backButton != null)
            Container.Bind<tk2dUIItem>().WithId("BackButton").FromInstance(_backButton).AsSingle();

        // Unassigned buttons are not bound, which the controller tolerates because both of its
        // button fields use optional injection.
        if (_closeAppButton != null)
            Container.Bind<tk2dUIItem>().WithId("CloseAppButton").FromInstance(_closeAppButton).AsSingle();

        Container.BindInterfacesAndSelfTo<BackButtonController>().AsSingle().NonLazy();
    }
}
