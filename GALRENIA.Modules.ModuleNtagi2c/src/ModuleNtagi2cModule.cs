/*
 * Plugs a tag-command page into a Prism application that uses the Unity container. When the module
 * starts, it registers the page's views, presenters, menu and toolbar models, and one model per
 * card command, each as a container singleton. It then resolves the page's main, menu and toolbar
 * presenters, and starts four command controllers. Registration has to run first: the presenters
 * and controllers are resolved through interfaces, and Unity can only build an interface once a
 * mapping for it exists. The remaining components later look up many of the command models by
 * interface plus a name string.
 */
using System;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.History;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ModuleDESFire;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ModuleICode;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Prism uses the module name to identify this module in its catalog. Because of the dependency
    /// declaration, the PageManagerModule is initialized before this module's Initialize runs.
    /// </summary>
    [Module(ModuleName = "Ntagi2cModule")]
    [ModuleDependency("PageManagerModule")]
    public class ModuleNtagi2cModule : IModule
    {

        /// <summary>
        /// The event aggregator and region manager are stored but not read in this class. Only the
        /// container is used after construction.
        /// </summary>
        readonly IEventAggregator m_eventAggregator;
        readonly IUnityContainer m_container;
        readonly IRegionManager m_regionManager;

        /// <summary>
        /// Prism's module loader creates the module through the container, so Unity supplies all
        /// three arguments.
        /// </summary>
        public ModuleNtagi2cModule(IUnityContainer container, IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_regionManager = regionManager;
        }

        /// <summary>
        /// The order inside this method matters. Types are registered first, then the presenters
        /// are resolved, then the controllers are run.
        /// </summary>
        public void Initialize()
        {
            // Each registration maps an interface, and optionally a name, to a concrete class.
            // Resolving one of those interfaces before this call would fail, because Unity cannot
            // construct an interface.
            RegisterViewsAndServices();

            // The three presenters are resolved only for the effect of building them; the local
            // variables are not used afterwards. Since they are registered as singletons, any
            // later Resolve of the same interface returns these same instances.
            IModuleNtagi2cPresenterModel presenter = m_container.Resolve<IModuleNtagi2cPresenterModel>();
            IModuleNtagi2cMenuPresenterModel menu = m_container.Resolve<IModuleNtagi2cMenuPresenterModel>();
            IModuleNtagi2cToolBarPresenterModel toolbar = m_container.Resolve<IModuleNtagi2cToolBarPresenterModel>();

            // The command controllers are concrete classes that are not registered in this module.
            // Unity can still build them by type, and each Run call starts the controller right
            // after it is created.
            AboutCommandController about = m_container.Resolve<AboutCommandController>();
            about.Run();

            ExitCommandController exit = m_container.Resolve<ExitCommandController>();
            exit.Run();

            HelpCommandController help = m_container.Resolve<HelpCommandController>();
            help.Run();

            // This controller is started last, in the same way as the About, Exit and Help
            // controllers above it.
            HideNavigatorCommandController hideNavigatorCommandController = m_container.Resolve<HideNavigatorCommandController>();
            hideNavigatorCommandController.Run();
        }

        /// <summary>
        /// Every registration uses ContainerControlledLifetimeManager, so each interface-and-name
        /// pair yields one shared instance for the container's lifetime. Unity gives each
        /// registration its own lifetime manager. As a result, two names that map to the same class
        /// produce two separate instances, and state held in one is not seen through the other.
        /// </summary>
        private void RegisterViewsAndServices()
        {
            // An unnamed registration like this one is what a plain Resolve of the interface,
            // without a name, returns.
            m_container.RegisterType<IModuleNtagi2cView, ModuleNtagi2cView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<INtagi2cCommandTreeViewModel, Ntagi2cCommandTreeViewModel>(new ContainerControlledLifetimeManager());
            // The provider is registered only under this name. A lookup must pass exactly
            // "Ntagi2cProvider"; a plain unnamed Resolve of IProvider would not find this
            // registration.
            m_container.RegisterType<IProvider, Provider>("Ntagi2cProvider", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleNtagi2cPresenterModel, ModuleNtagi2cPresenterModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleNtagi2cMenuView, ModuleNtagi2cMenuView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<INtagi2cMenuModel, Ntagi2cMenuModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleNtagi2cMenuPresenterModel, ModuleNtagi2cMenuPresenterModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<INtagi2cToolBarModel, Ntagi2cToolBarModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleNtagi2cToolBarView, ModuleNtagi2cToolBarView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleNtagi2cToolBarPresenterModel, ModuleNtagi2cToolBarPresenterModel>(new ContainerControlledLifetimeManager());
            // The macro recorder control is also a single shared instance, so every component that
            // resolves it records into the same object.
            m_container.RegisterType<MacroRecorder.IMacroRecorderControl, MacroRecorder.MacroRecorderControl>(new ContainerControlledLifetimeManager());
            // The page's own ISO14443-3 and -4 models, which its models and toolbar resolve by
            // the layer name.
            m_container.RegisterType<IISO14443AL3Model, ISO14443AL3Model>("ISO14443A Layer 3", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IISO14443AL4Model, ISO14443AL4Model>("ISO14443A Layer 4", new ContainerControlledLifetimeManager());
            // These tag-family models are unnamed singletons, each fetched by its interface alone.
            m_container.RegisterType<INTAGI2CModel, NTAGI2CModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG203Model, NTAG203Model>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG21xModel, NTAG21xModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG210UModel, NTAG210UModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG213TTModel, NTAG213TTModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAGI2CV2Model, NTAGI2CV2Model>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAGI2CMessageModel, NTAGI2CMessageModel>(new ContainerControlledLifetimeManager());
            // The NTAG413 DNA command models are keyed by a label followed by one trailing space.
            // Names are compared as exact strings, so the space is part of the key. For example,
            // "Authentication " under INTAG413DNAAuthenticationModel resolves here, but
            // "Authentication" without the space would not.
            m_container.RegisterType<INTAG413DNAAuthenticationModel, NTAG413DNAAuthenticationModel>("Authentication ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG413DNASetConfigurationModel, NTAG413DNASetConfigurationModel>("Set Configuration ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG413DNAGetVersionModel, NTAG413DNAGetVersionModel>("Get Version ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG413DNAChangeKeyModel, NTAG413DNAChangeKeyModel>("Change Key ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG413DNAGetKeyVersionModel, NTAG413DNAGetKeyVersionModel>("Get Key Version ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG413DNAGetFileCountersModel, NTAG413DNAGetFileCountersModel>("Read NFC Counter ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG413DNAGetChangeFileSettingsModel, NTAG413DNAGetChangeFileSettingsModel>("Get & Change File Settings ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG413DNADataAccessModel, NTAG413DNADataAccessModel>("Data Access ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG413DNAISOReadUpdateBinaryModel, NTAG413DNAISOReadUpdateBinaryModel>("Read & Update Binary ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG413DNAISOSelectFileModel, NTAG413DNAISOSelectFileModel>("Select ", new ContainerControlledLifetimeManager());
            // From here on, several 413 names carry no trailing space. Each name string has to be
            // matched exactly as written on its own line.
            m_container.RegisterType<INTAG413DNAOriginalityCheckModel, NTAG413DNAOriginalityCheckModel>("Read Signature", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG413DNANDEFModel, NTAG413DNANDEFModel>("NDEF Write", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG413DNACMACVerificationModel, NTAG413DNACMACVerificationModel>("CMAC Verification", new ContainerControlledLifetimeManager());
            // These are the NTAG424 DNA command models, mostly with no trailing space on their
            // names. Because the interface here differs from the 413 one, the name
            // "Authentication" can be registered under both families without either registration
            // replacing the other.
            m_container.RegisterType<INTAG424DNAAuthenticationModel, NTAG424DNAAuthenticationModel>("Authentication", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNASetConfigurationModel, NTAG424DNASetConfigurationModel>("Set Configuration", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAGetVersionModel, NTAG424DNAGetVersionModel>("Get Version", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAGetCardUIDModel, NTAG424DNAGetCardUIDModel>("Get CardUID", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAChangeKeyModel, NTAG424DNAChangeKeyModel>("Change Key", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAGetKeyVersionModel, NTAG424DNAGetKeyVersionModel>("Get Key Version", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAGetFileCountersModel, NTAG424DNAGetFileCountersModel>("Read NFC Counter", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAGetChangeFileSettingsModel, NTAG424DNAGetChangeFileSettingsModel>("Get/Change File Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNADataAccessModel, NTAG424DNADataAccessModel>("Data Access", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAISOReadUpdateBinaryModel, NTAG424DNAISOReadUpdateBinaryModel>("Read Update Binary", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAISOSelectFileModel, NTAG424DNAISOSelectFileModel>("Select", new ContainerControlledLifetimeManager());
            // Within this group a few names carry one trailing space. A caller must use exactly
            // "Read/Verify Signature " with the space, "CMAC Verification " and "Encryption
            // Verification ".
            m_container.RegisterType<INTAG424DNAOriginalityCheckModel, NTAG424DNAOriginalityCheckModel>("Read/Verify Signature ", new ContainerControlledLifetimeManager());
            // This entry is keyed under the 413 NDEF interface, not a 424 one. A lookup for "NDEF
            // Write " must therefore ask for INTAG413DNANDEFModel. It resolves to a different
            // singleton from the "NDEF Write" entry with no space.
            m_container.RegisterType<INTAG413DNANDEFModel, NTAG413DNANDEFModel>("NDEF Write ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNACMACVerificationModel, NTAG424DNACMACVerificationModel>("CMAC Verification ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAEncryptionVerificationModel, NTAG424DNAEncryptionVerificationModel>("Encryption Verification ", new ContainerControlledLifetimeManager());
            // A second set of 424 models uses the same labels with two trailing spaces. These
            // create separate singletons of the same classes. Worked example: Resolve of
            // INTAG424DNAAuthenticationModel with "Authentication" returns one instance, and with
            // "Authentication  " (two spaces) returns another, so settings typed into one are not
            // seen through the other.
            m_container.RegisterType<INTAG424DNAAuthenticationModel, NTAG424DNAAuthenticationModel>("Authentication  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNASetConfigurationModel, NTAG424DNASetConfigurationModel>("Set Configuration  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAGetVersionModel, NTAG424DNAGetVersionModel>("Get Version  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAGetCardUIDModel, NTAG424DNAGetCardUIDModel>("Get CardUID  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAChangeKeyModel, NTAG424DNAChangeKeyModel>("Change Key  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAGetKeyVersionModel, NTAG424DNAGetKeyVersionModel>("Get Key Version  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAGetFileCountersModel, NTAG424DNAGetFileCountersModel>("Read NFC Counter  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAGetChangeFileSettingsModel, NTAG424DNAGetChangeFileSettingsModel>("Get/Change File Settings  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNADataAccessModel, NTAG424DNADataAccessModel>("Data Access  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAISOReadUpdateBinaryModel, NTAG424DNAISOReadUpdateBinaryModel>("Read Update Binary  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAISOSelectFileModel, NTAG424DNAISOSelectFileModel>("Select  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNAOriginalityCheckModel, NTAG424DNAOriginalityCheckModel>("Read/Verify Signature  ", new ContainerControlledLifetimeManager());
            // This set also keys its NDEF entry under the 413 NDEF interface, now with two
            // trailing spaces.
            m_container.RegisterType<INTAG413DNANDEFModel, NTAG413DNANDEFModel>("NDEF Write  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG424DNACMACVerificationModel, NTAG424DNACMACVerificationModel>("CMAC Verification  ", new ContainerControlledLifetimeManager());
            // "Get TT Status" appears only in this second set. It is the one 424 command in this
            // method without a counterpart in the other set.
            m_container.RegisterType<INTAG424DNAGetTTStatusModel, NTAG424DNAGetTTStatusModel>("Get TT Status", new ContainerControlledLifetimeManager());
            // This closes the two-space set. Its encryption model is registered after the TT
            // status entry, but registration order does not affect lookup by name.
            m_container.RegisterType<INTAG424DNAEncryptionVerificationModel, NTAG424DNAEncryptionVerificationModel>("Encryption Verification  ", new ContainerControlledLifetimeManager());
            // The ICode inventory model is registered here as an unnamed singleton, so this page
            // shares one inventory model instance across every unnamed lookup in this container.
            m_container.RegisterType<IICodeInventoryModel, ICodeInventoryModel>(new ContainerControlledLifetimeManager());
            // The same authenticate class is registered under three names, one for each NTAG5
            // variant (GPIO, Link and boost). Each name gets its own instance, and each name ends
            // in one trailing space.
            m_container.RegisterType<INTAG5GPIOAuthenticateModel, NTAG5GPIOAuthenticateModel>("NTAG5 GPIO Authenticate ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5GPIOAuthenticateModel, NTAG5GPIOAuthenticateModel>("NTAG5 Link Authenticate ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5GPIOAuthenticateModel, NTAG5GPIOAuthenticateModel>("NTAG5 boost Authenticate ", new ContainerControlledLifetimeManager());
            // The GPIO memory page maps to NTAG5GPIOMemoryModel through INTAG5MemoryModel, while the
            // Link and boost memory pages use INTAG5GPIOMemoryModel. A lookup for the GPIO page
            // therefore has to ask for INTAG5MemoryModel.
            m_container.RegisterType<INTAG5MemoryModel, NTAG5GPIOMemoryModel>("NTAG5 GPIO Memory ", new ContainerControlledLifetimeManager());
            // The Link and boost memory entries are separate singletons even though they map the
            // same class to the same interface.
            m_container.RegisterType<INTAG5GPIOMemoryModel, NTAG5GPIOMemoryModel>("NTAG5 Link Memory ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5GPIOMemoryModel, NTAG5GPIOMemoryModel>("NTAG5 boost Memory ", new ContainerControlledLifetimeManager());
            // The security settings names for the three variants have no trailing space, unlike
            // the authenticate and memory names above.
            m_container.RegisterType<INTAG5GPIOSecuritySettingsModel, NTAG5GPIOSecuritySettingsModel>("NTAG5 GPIO Security Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5GPIOSecuritySettingsModel, NTAG5GPIOSecuritySettingsModel>("NTAG5 Link Security Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5GPIOSecuritySettingsModel, NTAG5GPIOSecuritySettingsModel>("NTAG5 boost Security Settings", new ContainerControlledLifetimeManager());
            // The signature verification model is unnamed, so all three NTAG5 variants share a
            // single instance of it.
            m_container.RegisterType<INATG5VerifySignatureModel, VerifySignatureModel>(new ContainerControlledLifetimeManager());
            // Every configuration settings group below maps the same interface to the same class.
            // Only the name differs, and it selects a per-group instance. For example, "GPIO
            // Energy Harvesting Settings" and "Link Energy Harvesting Settings" each hold their
            // own model state.
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("GPIO TAG Configuration Settings", new ContainerControlledLifetimeManager());
            // This unnamed registration sits alongside the named ones. A plain Resolve of
            // INTAG5EditConfigurationModel with no name returns this instance, not any of the
            // named group instances.
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>(new ContainerControlledLifetimeManager());

            // The GPIO groups cover tag configuration, pulse width modulation and its duty cycle,
            // event detection pins, event register reset, and energy harvesting.
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("GPIO Pulse Width Modulation & Configuration Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("GPIO Pulse Width Modulation Duty Cycle Settings",
                new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("GPIO Event Detection Pin Configuration Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("GPIO Reset & Clear Event Detection Register Settings",
                new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("GPIO Energy Harvesting Settings", new ContainerControlledLifetimeManager());
            // The Link groups repeat the GPIO set and add a status register group, a synch data
            // and watchdog group, and an I2C slave and master group.
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Link TAG Configuration Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Link Status Register Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Link Pulse Width Modulation & Configuration Settings",
                new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Link Pulse Width Modulation Duty Cycle Settings",
                new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Link Event Detection Pin Configuration Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Link Reset & Clear Event Detection Register Settings",
                new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Link Energy Harvesting Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Link Synch Data & WDT Register Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Link I2C Slave and Master Register Settings", new ContainerControlledLifetimeManager());
            // The Boost groups mirror the Link groups one for one. The name prefix is capitalised
            // "Boost" here, while the authenticate, memory and security names above use lowercase
            // "boost".
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Boost TAG Configuration Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Boost Status Register Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Boost Pulse Width Modulation & Configuration Settings",
                new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Boost Pulse Width Modulation Duty Cycle Settings",
                new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Boost Event Detection Pin Configuration Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Boost Reset & Clear Event Detection Register Settings",
                new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Boost Energy Harvesting Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Boost Synch Data & WDT Register Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Boost I2C Slave and Master Register Settings", new ContainerControlledLifetimeManager());
            // The active NFC configuration group exists only for Boost. It is the last
            // registration, so every name above is already in place when Initialize resolves the
            // presenters.
            m_container.RegisterType<INTAG5EditConfigurationModel, NTAG5EditConfigurationModel>("Boost Active NFC Configuration Settings", new ContainerControlledLifetimeManager());
        }

    }
}
