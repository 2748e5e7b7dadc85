// Stand-in for Zenject 5 (DI container): installers (plain, MonoBehaviour and ScriptableObject kinds).
using UnityEngine;

namespace Zenject
{
    public interface IInstaller
    {
        void InstallBindings();
        bool IsEnabled { get; }
    }

    public abstract class InstallerBase : IInstaller
    {
        [Inject] protected DiContainer Container { get; set; }
        public virtual bool IsEnabled => true;
        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container) => container.Install<TDerived>();
    }

    /// <summary>
    /// Unlike Zenject, where this class has a static Install taking the container and one argument,
    /// this stub declares no Install method.
    /// </summary>
    public abstract class Installer<TParam1, TDerived> : InstallerBase where TDerived : Installer<TParam1, TDerived>
    {
    }

    public class MonoInstaller : MonoBehaviour, IInstaller
    {
        [Inject] protected DiContainer Container { get; set; }
        public virtual bool IsEnabled => enabled;
        public virtual void InstallBindings() { }
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }

    public class ScriptableObjectInstaller : ScriptableObject, IInstaller
    {
        [Inject] protected DiContainer Container { get; set; }
        public virtual bool IsEnabled => true;
        public virtual void InstallBindings() { }
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived> { }
}
