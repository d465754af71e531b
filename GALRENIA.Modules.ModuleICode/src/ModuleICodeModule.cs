/*
 * Sets up the ICODE module for a Prism-style composite application. Initialize first registers the
 * module's views, models, presenter models and per-command models in the shared Unity container.
 * It then resolves the three presenter models and runs four command controllers. Every
 * registration uses ContainerControlledLifetimeManager, so each type is built once on its first
 * resolve and that same instance is returned to every later resolve from this container. The
 * per-command models are registered under names and are reached only by resolving with the exact
 * name string. The ModuleDependency attribute makes the module loader load PageManagerModule
 * before this module.
 */
namespace GALRENIA.Modules.ModuleICode
{
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Composite.Modularity;
    using Microsoft.Practices.Composite.Regions;
    using Microsoft.Practices.Unity;

    using Core;

    using MacroRecorder;
    using Menu;

    /// <summary>
    /// Module that registers the ICODE views, models and services.
    /// </summary>
    [Module(ModuleName = "ICodeModule")]
    [ModuleDependency("PageManagerModule")]
    public class ModuleICodeModule : IModule
    {
        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">The DI container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="regionManager">The region manager.</param>
        public ModuleICodeModule(
            IUnityContainer container, 
            IEventAggregator eventAggregator,
            IRegionManager regionManager)
        {
            // The container, event aggregator and region manager are supplied by the container
            // when it constructs the module, and are kept for the module's lifetime.
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_regionManager = regionManager;
        }

        #endregion constructors

        #region methods

        /// <summary>
        /// Required method of <c>IModule</c>
        /// </summary>
        public void Initialize()
        {
            // Registration has to come first. Unity resolves lazily, so the order of the
            // RegisterType calls inside RegisterViewsAndServices does not matter. Any Resolve
            // below that ran before them would fail for an interface, or build a fresh object
            // instead of the shared instance.
            RegisterViewsAndServices();

            // The returned instance is not kept here. Because the registration is
            // container-controlled, this call creates the single presenter model and the container
            // keeps a reference to it, so later resolves get this same object.
            m_container.Resolve<IModuleICodePresenterModel>();

            // Same pattern as the main presenter model: resolving here creates the shared menu
            // presenter model that the container then holds.
            m_container.Resolve<IModuleICodeMenuPresenterModel>();

            m_container.Resolve<IModuleICodeToolBarPresenterModel>();

            // The command controllers are concrete classes with no registration, so Unity builds a
            // new instance on each resolve. Run is called right away on each one, and the local
            // reference is then dropped.
            AboutCommandController aboutController = m_container.Resolve<AboutCommandController>();
            aboutController.Run();

            ExitCommandController exitController = m_container.Resolve<ExitCommandController>();
            exitController.Run();

            HelpCommandController helpController = m_container.Resolve<HelpCommandController>();
            helpController.Run();

            // Last of the four controllers; all four follow the same resolve-then-Run sequence and
            // do not depend on each other's order in the shown code.
            HideNavigatorCommandController hideNavController = m_container.Resolve<HideNavigatorCommandController>();
            hideNavController.Run();
        }

        /// <summary>
        /// Registers all views and services in the container.
        /// </summary>
        private void RegisterViewsAndServices()
        {
            // Views.

            m_container.RegisterType<IModuleICodeView, ModuleICodeView>(new ContainerControlledLifetimeManager());

            // Each interface below maps to one shared instance per container, created the first
            // time something resolves it.
            m_container.RegisterType<IICodeCommandTreeViewModel, ICodeCommandTreeViewModel>(new ContainerControlledLifetimeManager());
            
            // Registered only under the name ICodeProvider, so an unnamed Resolve<IProvider>()
            // does not reach this registration; callers must pass that exact name.
            m_container.RegisterType<IProvider, Provider>("ICodeProvider",new ContainerControlledLifetimeManager());
            
            m_container.RegisterType<IICodeMessageModel, ICodeMessageModel>(new ContainerControlledLifetimeManager());

            // The main presenter model, resolved in Initialize immediately after these
            // registrations.
            m_container.RegisterType<IModuleICodePresenterModel, ModuleICodePresenterModel>(
                new ContainerControlledLifetimeManager());

            // The menu view and menu model are registered as singletons next to their presenter
            // model, so every component resolving IModuleICodeMenuView or IICodeMenuModel shares
            // one instance.
            m_container.RegisterType<IModuleICodeMenuView, ModuleICodeMenuView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IICodeMenuModel, ICodeMenuModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleICodeMenuPresenterModel, ModuleICodeMenuPresenterModel>(
                new ContainerControlledLifetimeManager());
            
            // The toolbar model, view and presenter model follow the same shared-instance
            // arrangement as the menu group.
            m_container.RegisterType<IICodeToolBarModel, ICodeToolBarModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleICodeToolBarView, ModuleICodeToolBarView>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleICodeToolBarPresenterModel, ModuleICodeToolBarPresenterModel>(
                new ContainerControlledLifetimeManager());
            
            // The macro recorder control is also a container-wide singleton. The named per-command
            // registrations that follow use a display name as the key, and Unity matches those
            // names exactly, so the trailing spaces in some of them are part of the key. The
            // SLI(X)-L memory model's key equals the CommandName string returned by the
            // ICodeSLIX_L_Memory view.
            m_container.RegisterType<IMacroRecorderControl, MacroRecorderControl>(new ContainerControlledLifetimeManager());

            // Commands collection and model processor for easy ISO15693 messaging.
            m_container.RegisterType<IISO15693Model, ISO15693Model>("ISO15693",new ContainerControlledLifetimeManager());
            

            // Inventory.
            m_container.RegisterType<IICodeInventoryModel, ICodeInventoryModel>(
                "Inventory",
                new ContainerControlledLifetimeManager());

            // ICODE SLI(X) Memory.
            m_container.RegisterType<IICodeSLIXMemoryModel, ICodeSLIXMemoryModel>(
                "ICODE SLI(X) Memory ",
                new ContainerControlledLifetimeManager());

            // ICODE SLIX Security Settings.
            m_container.RegisterType<IICodeSLIXSecuritySettingsModel, ICodeSLIXSecuritySettingsModel>(
                "ICODE SLIX Security Settings",
                new ContainerControlledLifetimeManager());

            // ICODE SLI(X)-S Memory.
            m_container.RegisterType<IICodeSLIX_S_MemoryModel, ICodeSLIX_S_MemoryModel>(
                "ICODE SLI(X)-S Memory ",
                new ContainerControlledLifetimeManager());

            // ICODE SLI(X)-S Security Settings.
            m_container.RegisterType<IICodeSLIX_S_SecuritySettingsModel, ICodeSLIX_S_SecuritySettingsModel>(
                "ICODE SLI(X)-S Security Settings",
                new ContainerControlledLifetimeManager());

            // ICODE SLI(X)-L Memory.
            m_container.RegisterType<IICodeSLIX_L_MemoryModel, ICodeSLIX_L_MemoryModel>(
                "ICODE SLI(X)-L memory",
                new ContainerControlledLifetimeManager());

            // ICODE SLI(X)-L Security Settings.
            m_container.RegisterType<IICodeSLIX_L_SecuritySettingsModel, ICodeSLIX_L_SecuritySettingsModel>(
                "ICODE SLI(X)-L Security Settings",
                new ContainerControlledLifetimeManager());

            // ICODE SLIX2 Memory.
            m_container.RegisterType<IICodeSLIX2MemoryModel, ICodeSLIX2MemoryModel>(
                "ICODE SLIX2 Memory ",
                new ContainerControlledLifetimeManager());

            // ICODE SLIX2 Security Settings.
            m_container.RegisterType<IICodeSLIX2SecuritySettingsModel, ICodeSLIX2SecuritySettingsModel>(
                "ICODE SLIX2 Security Settings",
                new ContainerControlledLifetimeManager());

            // ICODE DNA Authenticate.
            m_container.RegisterType<IICodeDNAAuthenticateModel, ICodeDNAAuthenticateModel>(
                "ICODE Authenticate ",
                new ContainerControlledLifetimeManager());

            // ICODE DNA Memory.
            m_container.RegisterType<IICodeDNAMemoryModel, ICodeDNAMemoryModel>(
                "ICODE DNA Memory ",
                new ContainerControlledLifetimeManager());

            // ICODE DNA Security Settings.
            m_container.RegisterType<IICodeDNASecuritySettingsModel, ICodeDNASecuritySettingsModel>(
                "ICODE DNA Security Settings",
                new ContainerControlledLifetimeManager());

            // ICODE ILT Inventory.
            m_container.RegisterType<IICodeILTInventoryModel, ICodeILTInventoryModel>(
                "ICODE ILT Inventory",
                new ContainerControlledLifetimeManager());

            // ICODE ILT Memory.
            m_container.RegisterType<IICodeILTMemoryModel, ICodeILTMemoryModel>(
                "ICODE ILT Memory",
                new ContainerControlledLifetimeManager());
        }

        #endregion methods

        #region fields

        /// <summary>
        /// Reference to the container.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Reference to the event aggregator.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Reference to the region manager.
        /// </summary>
        private readonly IRegionManager m_regionManager;

        #endregion fields
    }
}
