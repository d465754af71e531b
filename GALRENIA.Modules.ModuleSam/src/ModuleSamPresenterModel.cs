/*
 * Builds the presenter of the "SAM" page. On construction it adds itself to the page manager,
 * takes the key store model from the container, resolves one model per command name into a
 * dictionary, then hands itself to the view. The view uses it in two ways: as its DataContext,
 * through tree members that pass straight to the injected tree view model, and as a lookup,
 * calling GetModel with a name whenever it creates a document. Models are created once here, so a
 * document that is closed and opened again gets the same model instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleSam.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Presenter for the "SAM" page: the command tree, the shared key store, and one model per
    /// tree entry, keyed by the entry's name, which the page view sets as the DataContext of the
    /// document it opens.
    /// </summary>
    public class ModuleSamPresenterModel : IModuleSamPresenterModel, IPage, ISamCommandTreeViewModel
    {
        #region Fields

        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleSamView m_view;
        private readonly IPageManager m_pageManager;
        private readonly ISamCommandTreeViewModel m_treeViewModel;
        private readonly KeyStoreSwModelContainer m_keyStoreSwModel;

        /// <summary>
        /// Keys are the documents' CommandName, which is the tree entry's name for every entry
        /// that has a document. The "KeyStore" document has no model here: its key list brings
        /// its own.
        /// </summary>
        private readonly Dictionary<string, BaseModel> m_samModels = new Dictionary<string, BaseModel>();

        #endregion

        public ModuleSamPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleSamView view, IPageManager pageManager, ISamCommandTreeViewModel treeViewModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_view = view;
            m_treeViewModel = treeViewModel;

            m_pageManager = pageManager;
            m_pageManager.Pages.Add(this);

            m_keyStoreSwModel = m_container.Resolve<KeyStoreSwModelContainer>();

            // Each name must equal the CommandName and the CreateDocument case label of its
            // document, or that document opens without this model. Names must be unique, because
            // Dictionary.Add throws ArgumentException on a repeated key.
            AddModel<IAuthenticateHostModel>("AuthenticateHost");
            AddModel<IIsoAuthenticationModel>("ISOAuthentication");
            AddModel<IKillAuthenticationModel>("KillAuthentication");
            AddModel<IExchangeModel>("Exchange");
            // enSamCommands.GetVersion.ToString() yields the member's name, "GetVersion", the same
            // string as the view's case label, so renaming the enum member changes the key.
            AddModel<IGeneralModel>(enSamCommands.GetVersion.ToString());
            AddModel<IPowerSavingModel>("PowerSaving");
            AddModel<IDisableCryptoModel>("DisableCrypto");
            AddModel<ILockUnlockModel>("Lock/Unlock");
            AddModel<IChangeKeyEntryModel>("KeyEntryManagement");
            AddModel<IChangeKUCEntryModel>("KUCEntryManagement");
            AddModel<IDumpSessionKeyModel>("DumpKeys");
            AddModel<ILoadInitVectorModel>("LoadInitVector");
            AddModel<IGenerateKeyPairModel>("GenerateKeyPair");
            AddModel<IImportKeyModel>("ImportKey");
            AddModel<IExportKeyModel>("ExportKey");
            AddModel<IUpdateKeyEntryModel>(enSamCommands.UpdateKeyEntry.ToString());
            AddModel<ISignatureModel>("PKI-Signatures");
            AddModel<IKeyManagementModel>("PKI-KeyManagement");
            AddModel<IActivateOfflineKeyModel>("ActivateOfflineKey");
            AddModel<IOfflineChangeDisableKeyModel>("OfflineChangeDisableKey");
            AddModel<IOfflineChangeKUCModel>("OfflineChangeKUC");
            AddModel<IDataProcessingSAMModel>("Data Processing");
            AddModel<IMFRC52XModel>("MFRC52X Control");
            AddModel<IISO14443_3Model>("ISO14443A-3");
            AddModel<IISO14443_4Model>("ISO14443A-4");
            AddModel<IChangeKeyMifareModel>("ChangeKeyMIFARE");
            AddModel<IAuthenticateMifareModel>("AuthenticateMIFARE");
            AddModel<IMifareClassicModel>("X-Data Processing");
            AddModel<IULCAuthenticatePICCModel>("X-Ultralight");
            AddModel<IChangeKeyPICCModel>("ChangeKeyPICC");
            AddModel<ISelectApplicationModel>(enSamCommands.SelectApplication.ToString());
            AddModel<IAuthenticatePICCModel>("AuthenticatePICC");
            AddModel<IDESFireModel>("X-DESFire Data Processing");
            AddModel<IChangeKeyMFPModel>(enSamCommands.ChangeKeyMFP.ToString());
            AddModel<IAuthenticateMFPModel>("AuthenticateMFP");
            AddModel<IDataProcessingMFPModel>("Data Processing MFP");
            AddModel<IMFP_DataAccessModel>("X-Data Processing MFP");
            AddModel<IDataProcessingVC_MFPModel>("VirtualCard, ProximityCheck");
            AddModel<IMFP_VCModel>("X-Mode VirtualCard, ProximityCheck");
            AddModel<IICODeDNAMAMModel>("MAM Authentication");
            AddModel<IICODeDNATAMModel>("TAM Authentication");

            // Set last, so by the time the view holds the presenter every model is already in the
            // dictionary.
            m_view.Model = this;
        }

        /// <summary>
        /// Resolves TModel from the container and stores it under commandName. The as-cast stores
        /// null when the resolved object is not a BaseModel, and GetModel then reports that name as
        /// having no model.
        /// </summary>
        private void AddModel<TModel>(string commandName)
        {
            m_samModels.Add(commandName, m_container.Resolve<TModel>() as BaseModel);
        }

        /// <summary>
        /// The model of a document, or null for a document without one.
        /// </summary>
        public BaseModel GetModel(string commandName)
        {
            // TryGetValue throws ArgumentNullException for a null name. Any other unknown name,
            // such as "KeyStore", gives null, and OpenDocument then leaves the document's
            // DataContext as it is.
            BaseModel model;
            return m_samModels.TryGetValue(commandName, out model) ? model : null;
        }

        public KeyStoreSwModelContainer KeyStoreSwModel
        {
            get { return m_keyStoreSwModel; }
        }

        #region IPage Members

        /// <summary>
        /// The IPage members return fixed values, except View, which returns the view passed to the
        /// constructor.
        /// </summary>
        public String ID
        {
            get { return "SAM"; }
        }

        public Single Position
        {
            get { return 70; }
        }

        public Object View
        {
            get { return m_view; }
        }

        public String Product
        {
            get { return "MIFARE"; }
        }

        #endregion

        #region ISamCommandTreeViewModel Members

        /// <summary>
        /// These members pass straight through to the injected tree view model, so bindings through
        /// the presenter and SelectItemInTree share its state. FirstCommand is its root list, and
        /// SearchText writes go to it.
        /// </summary>
        public ReadOnlyCollection<SamCommandViewModel> FirstCommand
        {
            get { return m_treeViewModel.FirstCommand; }
        }

        public ICommand SearchCommand
        {
            get { return m_treeViewModel.SearchCommand; }
        }

        public String SearchText
        {
            get { return m_treeViewModel.SearchText; }
            set { m_treeViewModel.SearchText = value; }
        }

        #endregion
    }
}
