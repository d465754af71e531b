/*
 * Sets up the module for the composite application framework: it maps the module's view, model and
 * presenter interfaces to concrete types in the shared Unity container, then builds the presenters
 * and starts the shared command controllers. Each mapping uses ContainerControlledLifetimeManager,
 * so every later Resolve of the same interface (and name) returns one shared instance. The
 * ModuleDependency attribute makes the framework load PageManagerModule before this module.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Unity;

using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.ModuleMfc.Core;
using GALRENIA.Modules.ModuleMfp;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ModuleRwd.Core;
using ActionService;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Resources;
using GALRENIA.Modules.PageManager;

using System.Reflection;


namespace GALRENIA.Modules.ModuleMfc
{
    /// <summary>
    /// ModuleMfc section
    /// </summary>
    #region Class ModuleMfcModule

    /// <summary>
    /// Class ModuleMfcModule
    /// </summary>
    [Module(ModuleName = "MfcModule")]
    [ModuleDependency("PageManagerModule")]
    public class ModuleMfcModule : IModule
    {
        #region Data Memebers

        // Instance of the Unity Container, EventAggregator
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IRegionManager m_regionManager;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of ModuleMfcModule
        /// Initializes a new instance of the ModuleMfcModule class
        /// </summary>
        /// <param name="container">Container to be set</param>
        /// <param name="eventAggregator">EventAggregator to be set</param>
        /// <param name="regionManager">RegionManager to be set</param>
        public ModuleMfcModule(IUnityContainer container, IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_regionManager = regionManager;
        }

        #endregion

        #region Module Members

        /// <summary>
        /// Initialize the ModuleMfc
        /// </summary>
        public void Initialize()
        {
            // Registration must come first: the Resolve calls below ask for interfaces, and Unity
            // cannot build an interface that has no mapping yet.
            RegisterViewsAndServices();
            // The returned presenters are discarded. They are built for what their constructors
            // do, and the singleton lifetime keeps each instance in the container, so later
            // Resolve calls get the same object.
            m_container.Resolve<IModuleMfcPresenterModel>();
            m_container.Resolve<IModuleMfcMenuPresenterModel>();
            m_container.Resolve<IModuleMfcToolBarPresenterModel>();
            // The controllers are resolved as concrete classes, which Unity can build without a
            // registration. Run is called on each one right after it is resolved.
            AboutCommandController abtCmdController = m_container.Resolve<AboutCommandController>();
            abtCmdController.Run();
            ExitCommandController exitCmdController = m_container.Resolve<ExitCommandController>();
            exitCmdController.Run();
            HelpCommandController helpCmdController = m_container.Resolve<HelpCommandController>();
            helpCmdController.Run();
            HideNavigatorCommandController hideNavCmdController = m_container.Resolve<HideNavigatorCommandController>();
            hideNavCmdController.Run();
        }

        /// <summary>
        /// Register new types
        /// </summary>
        private void RegisterViewsAndServices()
        {
            // ContainerControlledLifetimeManager makes the container build one instance the first
            // time the type is resolved and return that same instance afterwards.
            m_container.RegisterType<IModuleMfcView, ModuleMfcView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IMfcCommandTreeViewModel, MfcCommandTreeViewModel>(new ContainerControlledLifetimeManager());

            //Register the page, page configuration, page list, etc
            m_container.RegisterType<ISL1Model, SL1Model>("Data Processing", new ContainerControlledLifetimeManager());
            // This is a named registration. A caller must pass this exact string to Resolve to get
            // the model. An unnamed Resolve of the interface does not match it.
            m_container.RegisterType<IVerifySignatureModel, VerifySignatureModel>("Originality Check ( MFC1C14_x )", new ContainerControlledLifetimeManager());
       
            m_container.RegisterType<IModuleMfcPresenterModel, ModuleMfcPresenterModel>(new ContainerControlledLifetimeManager());

            //Register menu view and presenter
            m_container.RegisterType<IModuleMfcMenuView, ModuleMfcMenuView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IMfcMenuModel, MfcMenuModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleMfcMenuPresenterModel, ModuleMfcMenuPresenterModel>(new ContainerControlledLifetimeManager());

            //Register Tool Bar view and presenter
            m_container.RegisterType<IMfcToolBarModel, MfcToolBarModel>(new ContainerControlledLifetimeManager());
            // Because the toolbar model above is a singleton, its constructor subscribes to the
            // UID and field events only once, however many times it is resolved.
            m_container.RegisterType<IModuleMfcToolBarView, ModuleMfcToolBarView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleMfcToolBarPresenterModel, ModuleMfcToolBarPresenterModel>(new ContainerControlledLifetimeManager());

            // The macro recorder control is registered here too, so any resolve in this container
            // shares a single recorder instance.
            m_container.RegisterType<MacroRecorder.IMacroRecorderControl, MacroRecorder.MacroRecorderControl>(new ContainerControlledLifetimeManager());

        }
        #endregion
    }
    #endregion

}
