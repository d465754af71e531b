/*
 * Registers the SAM module's views, presenters and per-command business models in the Unity
 * container, then builds the presenter models and starts the menu command controllers. When Prism
 * loads the module it calls Initialize, which runs RegisterViewsAndServices first because every
 * later Resolve of an interface depends on those mappings. All mappings use container-controlled
 * lifetime. Each interface therefore yields one shared instance, created on its first Resolve and
 * reused by any later caller of that container.
 */
using System.Windows.Controls;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleSam.Core;
using GALRENIA.Modules.Menu;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Prism loads this module under the name SamModule, and only after the module named
    /// PageManagerModule has been loaded.
    /// </summary>
    [Module(ModuleName = "SamModule")]
    [ModuleDependency("PageManagerModule")]
    public class ModuleSamModule : IModule
    {
        /// <summary>
        /// This is the container that receives every registration below and resolves each presenter
        /// and controller in Initialize.
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IRegionManager m_regionManager;

        /// <summary>
        /// Unity supplies all three arguments when Prism creates the module, and they are stored as
        /// they are, with no null checks.
        /// </summary>
        public ModuleSamModule(IUnityContainer container, IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_regionManager = regionManager;
        }

        #region IModule Members

        public void Initialize()
        {
            // This must run before any Resolve call. Resolving an interface such as
            // IModuleSamPresenterModel with no mapping makes Unity throw, since it cannot
            // construct an interface.
            RegisterViewsAndServices();
            // The returned instances are discarded. The calls exist so that the presenter models,
            // and whatever they need injected, are built now, with the container keeping each one
            // as its singleton.
            m_container.Resolve<IModuleSamPresenterModel>();
            m_container.Resolve<IModuleSamMenuPresenterModel>();
            m_container.Resolve<IModuleSamToolBarPresenterModel>();

            // Resolved by its concrete class, which Unity can build even without a mapping, and
            // Run is called on it before the next controller is created.
            AboutCommandController aboutCommandController = m_container.Resolve<AboutCommandController>();
            aboutCommandController.Run();

            // Resolved by the concrete NewProfileSamModel class rather than the
            // INewProfileSamModel interface mapped in RegisterViewsAndServices. The result is not
            // kept, so only its construction matters here.
            m_container.Resolve<NewProfileSamModel>();

            // The exit, help and hide-navigator controllers follow the same resolve-then-Run
            // pattern, one after another in this order.
            ExitCommandController exitCommandController = m_container.Resolve<ExitCommandController>();
            exitCommandController.Run();
            HelpCommandController helpCommandController = m_container.Resolve<HelpCommandController>();
            helpCommandController.Run();
            HideNavigatorCommandController hideNavigatorCommandController = m_container.Resolve<HideNavigatorCommandController>();
            hideNavigatorCommandController.Run();
        }

        #endregion

        /// <summary>
        /// Only records type mappings; Unity builds nothing here. Each RegisterType with a new
        /// ContainerControlledLifetimeManager gives that interface its own singleton, and
        /// registering the same interface a second time would replace the earlier mapping.
        /// </summary>
        private void RegisterViewsAndServices()
        {

            // SAM module
            m_container.RegisterType<IModuleSamView, ModuleSamView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<ISamCommandTreeViewModel, SamCommandTreeViewModel>(new ContainerControlledLifetimeManager());

            // Named registration: only Resolve<IProvider>("SAMProvider") returns this Provider
            // singleton, while an unnamed Resolve<IProvider> does not use this mapping.
            m_container.RegisterType<IProvider, Provider>("SAMProvider", new ContainerControlledLifetimeManager());

            m_container.RegisterType<INewProfileSamModel, NewProfileSamModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleSamPresenterModel, ModuleSamPresenterModel>(new ContainerControlledLifetimeManager());

            // The menu and the toolbar each get a view, a model and a presenter model, and
            // Initialize resolves only the presenter model of each set.
            m_container.RegisterType<IModuleSamMenuView, ModuleSamMenuView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<ISamMenuModel, SamMenuModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleSamMenuPresenterModel, ModuleSamMenuPresenterModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<IModuleSamToolBarView, ModuleSamToolBarView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<ISamToolBarModel, SamToolBarModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleSamToolBarPresenterModel, ModuleSamToolBarPresenterModel>(new ContainerControlledLifetimeManager());

            m_container.RegisterType<MacroRecorder.IMacroRecorderControl, MacroRecorder.MacroRecorderControl>(new ContainerControlledLifetimeManager());

            //SamCommand business model
            m_container.RegisterType<IDisableCryptoModel, DisableCryptoModel>(new ContainerControlledLifetimeManager());
            // There is one business model per SAM command, each a singleton, so every resolver of
            // the same interface shares its state for the container's lifetime.
            m_container.RegisterType<ILockUnlockModel, LockUnlockModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IChangeKeyEntryModel, ChangeKeyEntryModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IChangeKeyMifareModel, ChangeKeyMifareModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IChangeKeyMFPModel, ChangeKeyMFPModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IChangeKeyPICCModel, ChangeKeyPICCModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IChangeKUCEntryModel, ChangeKUCEntryModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDumpSessionKeyModel, DumpSessionKeyModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IAuthenticateHostModel, AuthenticateHostModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IActivateOfflineKeyModel, ActivateOfflineKeyModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IAuthenticateMFPModel, AuthenticateMFPModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IAuthenticateMifareModel, AuthenticateMifareModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IAuthenticatePICCModel, AuthenticatePICCModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IKillAuthenticationModel, KillAuthenticationModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<ILoadInitVectorModel, LoadInitVectorModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<ISelectApplicationModel, SelectApplicationModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IIsoAuthenticationModel, IsoAuthenticationModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDataProcessingSAMModel, DataProcessingSAMModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDataProcessingMFPModel, DataProcessingMFPModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDataProcessingVC_MFPModel, DataProcessingVC_MFPModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IGeneralModel, GeneralModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IPowerSavingModel, PowerSavingModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IExchangeModel, ExchangeModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IMFRC52XModel, MFRC52XModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IISO14443_3Model, ISO14443_3Model>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IMifareClassicModel, MifareClassicModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IISO14443_4Model, ISO14443_4Model>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESFireModel, DESFireModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IMFP_VCModel, MFP_VCModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IMFP_DataAccessModel, MFP_DataAccessModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IKeyManagementModel, KeyManagementModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<ISignatureModel, SignatureModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IULCAuthenticatePICCModel, ULCAuthenticatePICCModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IGenerateKeyPairModel, GenerateKeyPairModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IOfflineChangeDisableKeyModel, OfflineChangeDisableKeyModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IOfflineChangeKUCModel, OfflineChangeKUCModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IImportKeyModel, ImportKeyModel>(new ContainerControlledLifetimeManager());
            // Backs the ExportKey command. The ExportKey constructor does not resolve it, so it is
            // built only on the first Resolve of IExportKeyModel.
            m_container.RegisterType<IExportKeyModel, ExportKeyModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IUpdateKeyEntryModel, UpdateKeyEntryModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IICODeDNATAMModel, ICODeDNATAMModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IICODeDNAMAMModel, ICODeDNAMAMModel>(new ContainerControlledLifetimeManager());
          
        }
    }
}
