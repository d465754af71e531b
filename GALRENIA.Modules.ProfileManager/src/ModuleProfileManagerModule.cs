using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ProfileManager.Core;

namespace GALRENIA.Modules.ProfileManager
{
    /// <summary>
    /// The profile manager module.  This modules displays a dialog box where the user
    /// can enter information about the interface to use.  The interface can then be opened
    /// or closed.
    /// </summary>
    [Module(ModuleName = "ModuleProfileManagerModule")]    
    public class ModuleProfileManagerModule : IModule
    {
        /// <summary>
        /// Kept for RegisterViewsAndServices and for resolving the presenter in Initialize.
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        public ModuleProfileManagerModule(IUnityContainer container, IEventAggregator eventAggregator)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Initialize the module
        /// </summary>
        public void Initialize()
        {
            // Registration must come before the resolve below, or Unity could not map the
            // interfaces.
            RegisterViewsAndServices();

            // The result is discarded. Resolving exists only to run the presenter constructor,
            // which subscribes to events and attaches the command bindings.
            IModuleProfileMangerPresenterModel module = m_container.Resolve<IModuleProfileMangerPresenterModel>();
        }

        /// <summary>
        /// Register views and services in the container.
        /// </summary>
        private void RegisterViewsAndServices()
        {
            // All three are singletons, so the presenter, the startup view and any other resolver
            // share one ProfileModel.
            m_container.RegisterType<IModuleProfileMangerPresenterModel,
                ModuleProfileMangerPresenterModel>(
                new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleProfileManagerView,
                ModuleProfileManagerView>(
                new ContainerControlledLifetimeManager());

            m_container.RegisterType<IProfileModel,
                ProfileModel>(new ContainerControlledLifetimeManager());
        }
    }
}
