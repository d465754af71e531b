/*
 * Plugs the reader module into the Composite and Unity host. Initialize first registers the
 * module's views, models, services and the macro recorder in the container, then resolves the
 * three presenters and runs four command controllers. The presenter instances are discarded here
 * because the container-controlled lifetime keeps them alive. Resolving the page presenter builds
 * its graph: the view, the tree model and the five reader models it asks for.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ModuleRwd.Core;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// The reader module: the "Readers" page with its menu and toolbar, the reader provider
    /// ("RwdProvider") and the reader models the other modules resolve (IMICOREModel for the RF
    /// field and the timing label, PCSCModel, NewProfileModel).
    /// </summary>
    [Module(ModuleName = "RwdModule")]
    [ModuleDependency("PageManagerModule")]
    public class ModuleRwdModule : IModule
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IRegionManager m_regionManager;

        /// <summary>
        /// Unity injects these three services; nothing is registered yet, so none of the module's
        /// types can be resolved until Initialize runs.
        /// </summary>
        public ModuleRwdModule(IUnityContainer container, IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_regionManager = regionManager;
        }

        /// <summary>
        /// Registration comes first: the Resolve calls below build the singletons from it.
        /// </summary>
        public void Initialize()
        {
            RegisterViewsAndServices();

            // Resolving the page presenter adds the "Readers" page to the page manager and sets
            // the presenter as the view's Model.
            m_container.Resolve<IModuleRwdPresenterModel>();
            m_container.Resolve<IModuleRwdMenuPresenterModel>();
            m_container.Resolve<IModuleRwdToolBarPresenterModel>();

            // The controllers are concrete types that are not registered here, so Unity builds a
            // new instance for each of these calls, and Run is called on each one once.
            m_container.Resolve<AboutCommandController>().Run();
            m_container.Resolve<ExitCommandController>().Run();
            m_container.Resolve<HelpCommandController>().Run();
            m_container.Resolve<HideNavigatorCommandController>().Run();
        }

        private void RegisterViewsAndServices()
        {
            // Every registration is one instance per container; Resolve<NewProfileModel>() and
            // Resolve<PCSCModel>() get the instances registered for their interfaces. The profile
            // manager sets the reader state through INewProfileModel.
            m_container.RegisterType<IModuleRwdView, ModuleRwdView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IRwdCommandTreeViewModel, RwdCommandTreeViewModel>(new ContainerControlledLifetimeManager());
            // This is a named registration, so only Resolve<IProvider>("RwdProvider") reaches it;
            // an unnamed Resolve<IProvider>() does not match it.
            m_container.RegisterType<IProvider, Provider>("RwdProvider", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INewProfileModel, NewProfileModel>(new ContainerControlledLifetimeManager());

            // The page presenter resolves these models and casts them to BaseModel, so they must
            // be registered before it is resolved; a type that does not derive from BaseModel
            // would be stored as null.
            m_container.RegisterType<IMICOREModel, MICOREModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IRd701RegisterSetModel, Rd701RegisterSetModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IRd710RegisterSetModel, Rd710RegisterSetModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IPCSCModel, PCSCModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<ICardDetectorMediator, CardDetectorMediator>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IShowCardsModel, ShowCardsModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleRwdPresenterModel, ModuleRwdPresenterModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleRwdMenuView, ModuleRwdMenuView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IRwdMenuModel, RwdMenuModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleRwdMenuPresenterModel, ModuleRwdMenuPresenterModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleRwdToolBarView, ModuleRwdToolBarView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleRwdToolBarPresenterModel, ModuleRwdToolBarPresenterModel>(new ContainerControlledLifetimeManager());

            // A single recorder means every ActionListener's Resolve reaches the same recorded
            // commands.
            m_container.RegisterType<MacroRecorder.IMacroRecorderControl, MacroRecorder.MacroRecorderControl>(new ContainerControlledLifetimeManager());
        }
    }
}
