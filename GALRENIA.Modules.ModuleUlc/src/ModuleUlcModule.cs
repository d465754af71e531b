using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleUlc.Core;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// The Ultralight module: the "Ultralight" page with Ultralight / Ultralight C, Ultralight EV1
    /// and Ultralight NANO, and its toolbar.
    /// </summary>
    [Module(ModuleName = "UlcModule")]
    [ModuleDependency("PageManagerModule")]
    public class ModuleUlcModule : IModule
    {
        #region Data Members

        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IRegionManager m_regionManager;

        #endregion

        #region Constructor

        public ModuleUlcModule(IUnityContainer container, IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_regionManager = regionManager;
        }

        #endregion

        #region Module Members

        public void Initialize()
        {
            RegisterViewsAndServices();
            // Resolving creates the single instances now, so their constructors add the page and
            // the toolbar to their managers at module start.
            m_container.Resolve<IModuleUlcPresenterModel>();
            m_container.Resolve<IModuleUlcToolBarPresenterModel>();
        }

        /// <summary>
        /// Every type is a single instance per container. The page models are registered without a
        /// name because the lock bytes and user configuration dialogs resolve them by their class
        /// (Resolve&lt;UltralightCModel&gt;(), Resolve&lt;UltralightEV1Model&gt;()); the page
        /// presenter keys them by their tree entry. The models resolve the provider as
        /// "UlcProvider".
        /// </summary>
        private void RegisterViewsAndServices()
        {
            m_container.RegisterType<IProvider, Provider>("UlcProvider", new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleUlcView, ModuleUlcView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IUlcCommandTreeViewModel, UlcCommandTreeViewModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<UltralightCModel, UltralightCModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IUltralightEV1Model, UltralightEV1Model>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IUltralightNANOModel, UltralightNANOModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleUlcPresenterModel, ModuleUlcPresenterModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IUlcToolBarModel, UlcToolBarModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleUlcToolBarView, ModuleUlcToolBarView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleUlcToolBarPresenterModel, ModuleUlcToolBarPresenterModel>(new ContainerControlledLifetimeManager());
        }

        #endregion
    }
}
