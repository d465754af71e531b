// Stand-in for Prism 2 (Composite Application Library), namespace
// Microsoft.Practices.Composite.UnityExtensions: the bootstrapper that builds the Unity container,
// the shell and the modules.
using System.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.Composite.UnityExtensions
{
    /// <summary>
    /// Run creates the container, configures it, creates the shell, creates the regions the shell
    /// declares, and then builds each catalog module through the container and initialises it, in
    /// catalog order.
    /// </summary>
    public abstract class UnityBootstrapper
    {
        protected IUnityContainer Container { get; private set; }

        public void Run()
        {
            Container = CreateContainer();
            ConfigureContainer();

            DependencyObject shell = CreateShell();
            if (shell != null)
            {
                RegionManager.SetRegionManager(shell, Container.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
            }

            InitializeModules();
        }

        protected virtual IUnityContainer CreateContainer()
        {
            return new UnityContainer();
        }

        /// <summary>
        /// Registers the container itself, the module catalog and the event aggregator and region
        /// manager singletons.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<IUnityContainer>(Container);
            IModuleCatalog catalog = GetModuleCatalog();
            if (catalog != null)
            {
                Container.RegisterInstance<IModuleCatalog>(catalog);
            }
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
        }

        protected virtual IModuleCatalog GetModuleCatalog()
        {
            return null;
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeModules()
        {
            IModuleCatalog catalog = Container.Resolve<IModuleCatalog>();
            foreach (ModuleInfo module in catalog.Modules)
            {
                IModule instance = (IModule)Container.Resolve(module.ModuleType, null);
                instance.Initialize();
            }
        }
    }
}
