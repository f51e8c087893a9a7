// Stand-in for Zenject's installers (library not rebuilt): InstallerBase, Installer<TDerived>.Install, MonoInstaller.
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Install creates TDerived through the container, so Container is injected before
    /// InstallBindings.
    /// </summary>
    public abstract class InstallerBase
    {
        [Inject] protected DiContainer Container { get; private set; }
        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container) => container.Instantiate<TDerived>().InstallBindings();
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject] protected DiContainer Container { get; private set; }
        public virtual void InstallBindings() { }
    }
}
