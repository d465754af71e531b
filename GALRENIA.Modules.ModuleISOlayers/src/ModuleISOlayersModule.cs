using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ModuleISOlayers.Core;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// The protocol layers module: the "Protocol" page with ISO14443A layers 3 and 4 and ISO15693,
    /// its menu and its toolbar.
    /// </summary>
    [Module(ModuleName = "ISOlayersModule")]
    [ModuleDependency("PageManagerModule")]
    public class ModuleISOlayersModule : IModule
    {
        #region Data Members

        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IRegionManager m_regionManager;

        #endregion

        #region Constructor

        public ModuleISOlayersModule(IUnityContainer container, IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_regionManager = regionManager;
        }

        #endregion

        #region Module Members

        public void Initialize()
        {
            // Registration comes first, because the Resolve calls below depend on it.
            RegisterViewsAndServices();
            // Resolving creates the single instances now, so their constructors register the
            // page, menu and toolbar with their managers at module start.
            m_container.Resolve<IModuleISOlayersPresenterModel>();
            m_container.Resolve<IModuleISOlayersMenuPresenterModel>();
            m_container.Resolve<IModuleISOlayersToolBarPresenterModel>();
            m_container.Resolve<AboutCommandController>().Run();
            m_container.Resolve<ExitCommandController>().Run();
            m_container.Resolve<HelpCommandController>().Run();
            m_container.Resolve<HideNavigatorCommandController>().Run();
        }

        /// <summary>
        /// Every type is a single instance per container. The models are registered under their
        /// tree entry's name; the other modules resolve the provider as "Provider" and the layer
        /// models by those names.
        /// </summary>
        private void RegisterViewsAndServices()
        {
            m_container.RegisterType<IProvider, Provider>("Provider", new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleISOlayersView, ModuleISOlayersView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IISOlayersCommandTreeViewModel, ISOlayersCommandTreeViewModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IISO14443AL3Model, ISO14443AL3Model>("ISO14443A Layer 3", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IISO14443AL4Model, ISO14443AL4Model>("ISO14443A Layer 4", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IISO15693Model, ISO15693Model>("ISO15693", new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleISOlayersPresenterModel, ModuleISOlayersPresenterModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleISOlayersMenuView, ModuleISOlayersMenuView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IISOlayersMenuModel, ISOlayersMenuModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleISOlayersMenuPresenterModel, ModuleISOlayersMenuPresenterModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IISOlayersToolBarModel, ISOlayersToolBarModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleISOlayersToolBarView, ModuleISOlayersToolBarView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleISOlayersToolBarPresenterModel, ModuleISOlayersToolBarPresenterModel>(new ContainerControlledLifetimeManager());
        }

        #endregion
    }
}
