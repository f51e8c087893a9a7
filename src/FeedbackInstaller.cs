/*
 * Binds the concrete feedback controller T as a singleton reachable as FeedbackController and
 * IInitializable, and binds A as the feedback request checker.
 */
using Feedback;
using UnityEngine;
using Zenject;

// Инсталлер контроллера запроса фидбека
public class FeedbackInstaller<T, A> : Installer<FeedbackInstaller<T, A>>
    where T : FeedbackController where A : IFeedbackRequestChecker
{
    // Регистрация зависимостей
    public override void InstallBindings()
    {
        // Регистрация контроллера фидбека
        Container.Bind(typeof(IInitializable), typeof(FeedbackController)).To<T>().AsSingle();
        Container.Bind<IFeedbackRequestChecker>().To<A>().AsSingle();

    }
}
