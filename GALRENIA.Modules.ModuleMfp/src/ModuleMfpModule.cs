/*
 * Module entry point for the MFP tools, loaded under the name "MfpModule" after
 * "PageManagerModule". Initialize must first register every view, model and service with the Unity
 * container. Only then can it resolve the presenters and start the about, exit, help and
 * hide-navigator command controllers, because those resolves depend on the mappings. Every
 * registration uses ContainerControlledLifetimeManager, so each interface and name pair yields one
 * shared instance per container. The per-command models are registered under display names, and
 * other classes must resolve them with exactly the same string.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleMfp.Core;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ModuleMfp.MacroRecorder;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// The dependency attribute makes the module catalog initialize PageManagerModule before this
    /// module.
    /// </summary>
    [Module(ModuleName = "MfpModule")]
    [ModuleDependency("PageManagerModule")]
    public class ModuleMfpModule : IModule
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IRegionManager m_regionManager;

        /// <summary>
        /// The container, event aggregator and region manager are stored here. Only the container
        /// is used in the methods shown.
        /// </summary>
        public ModuleMfpModule(IUnityContainer container,
                               IEventAggregator eventAggregator,
                               IRegionManager regionManager)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_regionManager = regionManager;
        }

        public void Initialize()
        {
            // This call must come first: the Resolve calls below ask for interfaces, which Unity
            // can build only once they have been mapped to classes.
            RegisterViewsAndServices();

            // The returned presenters are not kept here. Because of the singleton registrations,
            // the container itself holds the instances it creates.
            m_container.Resolve<IModuleMfpPresenterModel>();

            m_container.Resolve<IModuleMfpMenuPresenterModel>();
            m_container.Resolve<IModuleMfpToolBarPresenterModel>();

            // Each controller is resolved and started with Run in turn: about, exit, help, then
            // hide-navigator. Only these four are started in this method.
            var aboutCommandController = m_container.Resolve<AboutCommandController>();
            aboutCommandController.Run();


            var exitCommandController = m_container.Resolve<ExitCommandController>();
            exitCommandController.Run();


            var helpCommandController = m_container.Resolve<HelpCommandController>();
            helpCommandController.Run();
            var hideNavigatorCommandController = m_container.Resolve<HideNavigatorCommandController>();
            hideNavigatorCommandController.Run();
        }

        /// <summary>
        /// The registrations here only record mappings and create no objects. Instances are built
        /// lazily by Resolve, once per interface and name, because of
        /// ContainerControlledLifetimeManager.
        /// </summary>
        private void RegisterViewsAndServices()
        {
            m_container.RegisterType<IModuleMfpView, ModuleMfpView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IMfpCommandTreeViewModel, MfpCommandTreeViewModel>(
                new ContainerControlledLifetimeManager());
            // EV1CheckSecurityLevelModel resolves the provider by the name "Mfp Provider".
            // Changing this name here breaks that resolve.
            m_container.RegisterType<IProvider, Provider>("Mfp Provider", new ContainerControlledLifetimeManager());

            // Named registrations are looked up by interface and name together. The four models
            // for the first product line use names with no trailing space.
            m_container.RegisterType<ISL0Model, SL0Model>("Security Level 0", new ContainerControlledLifetimeManager());
            m_container.RegisterType<ISL1Model, SL1Model>("Security Level 1", new ContainerControlledLifetimeManager());
            m_container.RegisterType<ISL2Model, SL2Model>("Security Level 2", new ContainerControlledLifetimeManager());
            m_container.RegisterType<ISL3Model, SL3Model>("Security Level 3", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IVirtualCardModel, VirtualCardModel>("Virtual Card",
                                             new ContainerControlledLifetimeManager());
            m_container.RegisterType<ICheckSecurityLevelModel, CheckSecurityLevelModel>("Check Security Level",
                                                                                        new
                                                                                            ContainerControlledLifetimeManager
                                                                                            ());

            // These names end in a space, for example "Security Level 0 " rather than "Security
            // Level 0". Any code that resolves them must include the space.
            m_container.RegisterType<ISL0EV1Model, SL0EV1Model>("Security Level 0 ",
                new ContainerControlledLifetimeManager());
            m_container.RegisterType<ISL1EV1Model, SL1EV1Model>("Security Level 1 ",
                            new ContainerControlledLifetimeManager());
            m_container.RegisterType<ISL3EV1Model, SL3EV1Model>("Security Level 3 ",
                            new ContainerControlledLifetimeManager());

            //Sector Switch Authentication Model
            m_container.RegisterType<ISSAuthModel, SSAuthModel>("Sector Switch",
                                                                                       new
                                                                                           ContainerControlledLifetimeManager
                                                                                           ());
            m_container.RegisterType<IVirtualCardEV1Model, VirtualCardEV1Model>("Virtual Card ",
                new ContainerControlledLifetimeManager());
            m_container.RegisterType<IGetVersionEV1Model, GetVersionEV1Model>("Get Version",
                                                                                       new
                                                                                           ContainerControlledLifetimeManager
                                                                                           ());

            m_container.RegisterType<IChangeKeyEV1Model, ChangeKeyEV1Model>("Change Key",
                                                                                       new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDecryptReaderIdModel, DecryptReaderIdModel>("Decrypt ReaderID",
                                                                                       new
                                                                                           ContainerControlledLifetimeManager
                                                                                           ());

            m_container.RegisterType<ICalculateTMVModel, CalculateTMVModel>("TMI and TMV",
                                                                                       new
                                                                                           ContainerControlledLifetimeManager
                                                                                           ());
            // This name, with its trailing space, is the same string that
            // EV1CheckSecurityLevelModel passes to its base constructor.
            m_container.RegisterType<IEV1CheckSecurityLevelModel, EV1CheckSecurityLevelModel>("Check Card Security Level ",
                                                                                        new
                                                                                            ContainerControlledLifetimeManager
                                                                                            ());
            m_container.RegisterType<IEV1SetConfModel, EV1SetConfModel>("GetConfig & SetConfig",
                                                                                       new
                                                                                           ContainerControlledLifetimeManager
                                                                                           ());
            m_container.RegisterType<IVerifySignatureModel, VerifySignatureModel>("Originality Check",
                                                                                       new
                                                                                           ContainerControlledLifetimeManager
                                                                                           ());


            // The presenter registrations come after the model registrations. Nothing is resolved
            // until Initialize resumes, so registration order only matters where the same
            // interface and name are registered twice.
            m_container.RegisterType<IModuleMfpPresenterModel, ModuleMfpPresenterModel>(
                new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleMfpMenuView, ModuleMfpMenuView>(new ContainerControlledLifetimeManager());


            m_container.RegisterType<IMfpMenuModel, MfpMenuModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IMfpToolBarModel, MfpToolBarModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleMfpMenuPresenterModel, ModuleMfpMenuPresenterModel>(
                new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleMfpToolBarView, ModuleMfpToolBarView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleMfpToolBarPresenterModel, ModuleMfpToolBarPresenterModel>(
                new ContainerControlledLifetimeManager());

            // The macro recorder control is registered as an unnamed singleton, so every resolve
            // of IMacroRecorderControl returns the same instance.
            m_container.RegisterType<IMacroRecorderControl, MacroRecorderControl>(
                new ContainerControlledLifetimeManager());
        }
    }
}
