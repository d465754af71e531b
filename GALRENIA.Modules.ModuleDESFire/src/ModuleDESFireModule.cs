/*
 * Registers the DESFire module's views, models, presenters, menu and toolbar with a Unity
 * container, then starts them when the Prism module loader calls Initialize. The constructor
 * receives the container, event aggregator and region manager by injection. Initialize first fills
 * the container through RegisterViewsAndServices, then resolves the three presenter interfaces and
 * four command controllers, calling Run on each controller. Command models for the EV1, EV2 and
 * DESFire Light sections are each registered under a text name. Every mapping uses a
 * container-controlled lifetime, so each interface and name pair yields one shared instance.
 */
using System;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;

using GALRENIA.History;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.Menu.Core;

using GALRENIA.Modules.ModuleDESFire.Core;


namespace GALRENIA.Modules.ModuleDESFire
{
    #region ModuleDESFireModule
    /// <summary>
    /// Prism loads this class under the module name DESFireModule and, because of the dependency
    /// attribute, initializes it after the module named PageManagerModule.
    /// </summary>
    [Module(ModuleName = "DESFireModule")]
    [ModuleDependency("PageManagerModule")]
    public class ModuleDESFireModule : IModule
    {
        /// <summary>
        /// Container that receives every registration below and from which Initialize resolves the
        /// presenters and controllers.
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IRegionManager m_regionManager;

        /// <summary>
        /// Prism creates the module through the container, which supplies all three services. The
        /// constructor only stores them, so nothing is registered until Initialize runs.
        /// </summary>
        public ModuleDESFireModule(IUnityContainer container, IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_regionManager = regionManager;
        }

        public void Initialize()
        {
            // Registration has to come first: the resolves below depend on these
            // interface-to-class mappings, and resolving an interface that has no default mapping
            // throws.
            RegisterViewsAndServices();

            // Resolving each presenter builds it together with whatever its constructor needs from
            // the mappings. The result is discarded here, but the container-controlled lifetime
            // keeps the instance in the container, so later resolves of the same interface return
            // this one.
            m_container.Resolve<IModuleDESFirePresenterModel>();
            m_container.Resolve<IModuleDESFireMenuPresenterModel>();
            m_container.Resolve<IModuleDESFireToolBarPresenterModel>();

            // The controller classes are concrete and are not registered in this method, so Unity
            // builds a new instance for each Resolve. Run is called on it straight away, and this
            // class does not keep the instance.
            m_container.Resolve<AboutCommandController>().Run();
            m_container.Resolve<ExitCommandController>().Run();
            m_container.Resolve<HelpCommandController>().Run();
            m_container.Resolve<HideNavigatorCommandController>().Run();
        }

        #region RegisterViews
        /// <summary>
        /// Maps each interface to its implementation. With ContainerControlledLifetimeManager, the
        /// first Resolve for a given interface and name creates the object, and every later Resolve
        /// returns that same object until the container is disposed. Registering builds nothing by
        /// itself.
        /// </summary>
        private void RegisterViewsAndServices()
        {
            #region Module level UI Commands
            // Unnamed mapping, so a plain Resolve of the view interface, or a constructor
            // parameter of that type, gets this shared instance.
            m_container.RegisterType<IModuleDESFireView, ModuleDESFireView>(new ContainerControlledLifetimeManager());
            #endregion

            #region New TreeView and Command Structure
            // Unnamed shared instance for the command tree view model, which can be resolved by
            // its interface alone.
            m_container.RegisterType<IDESFireCommandTreeViewModel, DESFireCommandTreeViewModel>(new ContainerControlledLifetimeManager());
            #endregion

            #region Providers
            // Named registration: it is returned when asked for by the name Provider, or through
            // ResolveAll for the interface, but not by an unnamed Resolve.
            m_container.RegisterType<IProvider, Provider>("Provider", new ContainerControlledLifetimeManager());
            #endregion

            #region EV1
            #region UI Commands
            // From here, each command model is registered under a display-style name. Unity
            // matches names exactly, including spaces, so a lookup must use the same string, for
            // example "Authentication" for this EV1 model.
            m_container.RegisterType<IAuthenticationModel, AuthenticationModel>("Authentication", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IUIDAndAppIDModel, UIDAndAppIDModel>("App [Get, Select & Delete]", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IFileIDModel, FileIDModel>("Get File [IDs, Settings], Delete File", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1DataFileAccessModel, EV1DataFileAccessModel>("Data File Access", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1ISOAuthenticationModel, EV1ISOAuthenticationModel>("ISO Authentication", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IKeySettingsAndVersionModel, KeySettingsAndVersionModel>("Keys & Key Settings", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1FreeMemoryModel, EV1FreeMemoryModel>("Free Mem", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1SetConfigurationModel, EV1SetConfigurationModel>("Set Configuration", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1GetVersionModel, EV1GetVersionModel>("GetVersion", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1CardUidModel, EV1CardUidModel>("Get Card UID", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1CreateApplicationModel, EV1CreateApplicationModel>("Create Application", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1GetDFNamesModel, EV1GetDFNamesModel>("Get DF Names", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1CreateFileModel, EV1CreateFileModel>("Create File", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IChangeFileModel, ChangeFileModel>("Change File Settings", new ContainerControlledLifetimeManager());
            #region Data File Access
            m_container.RegisterType<IEV1DataFileAccessModel, EV1DataFileAccessModel>("Data File Access", new ContainerControlledLifetimeManager());
            #endregion
            m_container.RegisterType<IEV1ValueFileAccessModel, EV1ValueFileAccessModel>("Value File Access", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1RecordFileAccessModel, EV1RecordFileAccessModel>("Record File Access", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1ISOSelectFileModel, EV1ISOSelectFileModel>("ISO Select File", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1ISOBinaryFileOperationModel, EV1ISOBinaryFileOperationModel>("Read & Update Binary", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV1ISORecordFileAccessModel, EV1ISORecordFileAccessModel>("Record [ISO Read & Append]", new ContainerControlledLifetimeManager());
            #endregion
            #endregion

            #region EV2
            #region UI Commands
            // Each key is the interface plus the exact name string. So "Authentication " here,
            // with its trailing space and a different interface, is a separate entry from the EV1
            // "Authentication" registration.
            m_container.RegisterType<IEV2AuthenticationModel, EV2AuthenticationModel>("Authentication ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IKeysAndKeySettingModel, KeysAndKeySettingModel>("Keys & KeySet ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IChangeKeyModel, ChangeKeyModel>("Change Key ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IKeySetCommandsModel, KeySetCommandsModel>("KeySet commands", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IAppGetSelDelModel, AppGetSelDelModel>("App [Get, Select & Delete] ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<ICreateApplicationModel, CreateApplicationModel>("Create Application ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<ICreateDelegatedApplicationModel, CreateDelegatedApplicationModel>("Create Delegated Application", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IGetDFNamesModel, GetDFNamesModel>("Get DF Names ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IGetDelegatedInfoModel, GetDelegatedInfoModel>("Get Delegated Info", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IFreeMemoryModel, FreeMemoryModel>("Free Mem & Format", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IGetVersionModel, GetVersionModel>("GetVersion  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IEV2SetConfigurationModel, EV2SetConfigurationModel>("Set Configuration ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<ICardUidModel, CardUidModel>("Get Card UID ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<ICreateFileModel, CreateFileModel>("Create File ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IGetDeleteFileModel, GetDeleteFileModel>("Get File [IDs, Settings], Delete File ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IChangeFileSettingsModel, ChangeFileSettingsModel>("Change File Settings ", new ContainerControlledLifetimeManager());
            #region Data File Access
            m_container.RegisterType<IDataFileAccessModel, DataFileAccessModel>("Data File Access ", new ContainerControlledLifetimeManager());
            #endregion
            m_container.RegisterType<IValueFileAccessModel, ValueFileAccessModel>("Value File Access ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IRecordFileAccessModel, RecordFileAccessModel>("Record File Access ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IISOAuthenticationModel, ISOAuthenticationModel>("ISO Authentication ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IISOSelectFileModel, ISOSelectFileModel>("ISO Select File ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IISOReadUpdateBinaryModel, ISOReadUpdateBinaryModel>("Read & Update Binary ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IISOReadAppendUpdateModel, ISOReadAppendUpdateModel>("Record [ISO Read Append & Update] ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IGetSetConfigModel, GetSetConfigModel>("GetConfig & SetConfig", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IResetAuthenticationModel, ResetAuthenticationModel>("Reset Authentication", new ContainerControlledLifetimeManager());

            // These mappings use the same lifetime as the group above, and each is fetched by its
            // own name. For example, "Read Signature" resolves VerifySignatureModel through
            // IVerifySignatureModel.
            m_container.RegisterType<IDecryptReaderIdModel, DecryptReaderIdModel>("Decrypt Reader ID", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IVerifySignatureModel, VerifySignatureModel>("Read Signature", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IVirtualCardModel, VirtualCardModel>("Virtual Card Commands", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IProximityCheckModel, ProximityCheckModel>("Proximity Check Commands", new ContainerControlledLifetimeManager());
            #endregion
            #endregion
            #region DESFireLight
            #region UI Commands

            // Most DESFire Light names start with a space, which keeps them textually distinct
            // from the EV1 and EV2 names. A lookup must include that leading space, for example "
            // Authentication ".
            m_container.RegisterType<IDESLightAuthenticationModel, DESLightAuthenticationModel>(" Authentication ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightKeysAndKeySettingModel, DESLightKeysAndKeySettingModel>(" Get Key Version ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightChangeKeyCommandsModel, DESLightChangeKeyCommandsModel>(" Change Key ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightGetVersionModel, DESLightGetVersionModel>(" GetVersion  ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightSetConfigurationModel, DESLightSetConfigurationModel>(" Set Configuration ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightGetCardUidModel, DESLightGetCardUidModel>(" Get Card UID ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightGetFileModel, DESLightGetFileModel>(" Get File [IDs, Settings] ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightChangeFileSettingsModel, DESLightChangeFileSettingsModel>(" Change File Settings ", new ContainerControlledLifetimeManager());
            #region Data File Access
            m_container.RegisterType<IDESLightDataFileAccessModel, DESLightDataFileAccessModel>(" Data File Access ", new ContainerControlledLifetimeManager());
            #endregion
            m_container.RegisterType<IDESLightValueFileAccessModel, DESLightValueFileAccessModel>(" Value File Access ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightRecordFileAccessModel, DESLightRecordFileAccessModel>(" Record File Access ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightTransactionModel, DESLightTransactionModel>(" Transaction Commands", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightISOReadUpdateBinaryModel, DESLightISOReadUpdateBinaryModel>(" ISO Read & Update Binary ", new ContainerControlledLifetimeManager());
            // This name has no leading space, unlike its neighbours, so a lookup must use "Select
            // " exactly.
            m_container.RegisterType<IDESLightISOSelectFileModel, DESLightISOSelectFileModel>("Select ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightGetSetConfigModel, DESLightGetSetConfigModel>(" GetConfig & SetConfig ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightResetAuthenticationModel, DESLightResetAuthenticationModel>(" Reset Authentication ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightVerifySignatureModel, DESLightVerifySignatureModel>(" Read Signature ", new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESLightCreateFileModel, DESLightCreateFileModel>(" Create/Delete Transaction MAC File ", new ContainerControlledLifetimeManager());

            m_container.RegisterType<ILightDecryptReaderIdModel, LightDecryptReaderIdModel>(" Decrypt Reader ID ", new ContainerControlledLifetimeManager());
            #endregion
            #endregion
            #region Presenters
            // Unnamed, so the Resolve of IModuleDESFirePresenterModel in Initialize finds it.
            // Without this mapping, that Resolve would fail, because an interface cannot be
            // constructed directly.
            m_container.RegisterType<IModuleDESFirePresenterModel, ModuleDESFirePresenterModel>(new ContainerControlledLifetimeManager());
            #endregion
            #region Menu and Toolbars
            // Menu and toolbar pieces are unnamed shared instances. A presenter that takes one of
            // these interfaces in its constructor receives the instance registered here.
            m_container.RegisterType<IModuleDESFireMenuView, ModuleDESFireMenuView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESFireMenuModel, DESFireMenuModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IDESFireToolBarModel, DESFireToolBarModel>(new ContainerControlledLifetimeManager());
            // No object exists until Initialize resolves this interface. At that point the
            // container builds it together with any of the menu types its constructor asks for.
            m_container.RegisterType<IModuleDESFireMenuPresenterModel, ModuleDESFireMenuPresenterModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleDESFireToolBarView, ModuleDESFireToolBarView>(new ContainerControlledLifetimeManager());
            // The toolbar presenter is likewise first built by the Resolve in Initialize, which
            // runs after all of these registrations are in place.
            m_container.RegisterType<IModuleDESFireToolBarPresenterModel, ModuleDESFireToolBarPresenterModel>(new ContainerControlledLifetimeManager());
            #endregion
        }
        #endregion
    }
    #endregion
}
