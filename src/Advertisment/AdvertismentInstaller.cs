/*
 * Registers the ad stack in the container as eagerly created singletons: the concrete controller T
 * on a new GameObject, the banner controller, the sound switcher and the ad behavior A.
 */
using Advertisment.Additional;
using UnityEngine;
using Zenject;

namespace Advertisment
{
    public class AdvertismentInstaller<T, A> : Installer<AdvertismentInstaller<T, A>>
        where T : AdvertismentController where A : IAdBehavior
    {
        public override void InstallBindings()
        {
            // Binding T under IInitializable and IDisposable as well lets the container call its
            // Initialize and Dispose.
            Container.Bind(typeof(AdvertismentController), typeof(IInitializable), typeof(System.IDisposable))
                .To<T>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

            Container.Bind<AdvertismentBannerController>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AdvertismentSoundSwitcher>().AsSingle().NonLazy();
            Container.Bind<IAdBehavior>().To<A>().AsSingle().NonLazy();
        }
    }
}
