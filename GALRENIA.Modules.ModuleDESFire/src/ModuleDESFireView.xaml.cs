/*
 * Hosts the DESFire command tree and a document pane that holds one document per command name.
 * Tree selection, the menu's Key Store item and the OpenDocuments setter all end in
 * CreateOrSelectDocument. It looks the name up among the open documents. Failing that, it builds
 * the view type from m_desFireViews with the container and gives it its model from the presenter.
 * The menu model works both ways: its property changes drive closing and the key store, and each
 * open or close writes the pane's document count back into NumberOfDocuments. The Model setter has
 * to run before any document opens, because model lookup goes through m_model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Fasterflect;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleDESFire.Core;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The "DESFire" page: the command tree and the document area. Choosing a tree entry opens
    /// the view whose CommandName is that entry, with the entry's model as its DataContext; the
    /// History names the product of the document opened last.
    /// </summary>
    public partial class ModuleDESFireView : UserControl, IModuleDESFireView
    {
        private readonly IUnityContainer m_container;
        private readonly IDESFireMenuModel m_menuModel;
        /// <summary>
        /// Null until the Model setter runs, and also null if the presenter given is not a
        /// ModuleDESFirePresenterModel.
        /// </summary>
        private ModuleDESFirePresenterModel m_model;

        /// <summary>
        /// The product the provider writes in the History: that of the last document opened.
        /// </summary>
        public string productNameInhistory;

        /// <summary>
        /// What the presenter saves of an open document at shutdown and reopens when the page
        /// loads.
        /// </summary>
        [Serializable]
        public class DocumentInfo
        {
            /// <summary>
            /// Only the name is saved, so a reopened document needs its name to still be a key of
            /// m_desFireViews; other names are skipped when reopening.
            /// </summary>
            public string CommandName { get; set; }
        }

        /// <summary>
        /// The document view of each command name (the Lite-gated views show their notice).
        /// </summary>
        private readonly Dictionary<string, Type> m_desFireViews = new Dictionary<string, Type>
        {
            // DESFire EV1
            { "Authentication", typeof(EV1Authentication) },
            { "GetVersion", typeof(EV1GetVersion) },
            { "Keys & Key Settings", typeof(KeySettingsAndVersion) },
            { "App [Get, Select & Delete]", typeof(EV1AppGetSelDel) },
            { "Create Application", typeof(EV1CreateApplication) },
            { "Get DF Names", typeof(EV1GetDFNames) },
            { "Free Mem", typeof(EV1FreeMemory) },
            { "Set Configuration", typeof(EV1SetConfiguration) },
            { "Get Card UID", typeof(EV1GetCardUid) },
            { "Create File", typeof(EV1CreateFile) },
            { "Get File [IDs, Settings], Delete File", typeof(FileID) },
            { "Change File Settings", typeof(ChangeFile) },
            { "Data File Access", typeof(EV1DataFileAccess) },
            { "Value File Access", typeof(EV1ValueFileAccess) },
            { "Record File Access", typeof(EV1RecordFileAccess) },
            { "ISO Authentication", typeof(EV1ISOAuthentication) },
            { "ISO Select File", typeof(EV1ISOSelectFile) },
            { "Read & Update Binary", typeof(EV1ISOBinaryFileOperation) },
            { "Record [ISO Read & Append]", typeof(EV1ISORecordFileAccess) },
            // DESFire EV2
            { "Authentication ", typeof(EV2Authentication) },
            { "Keys & KeySet ", typeof(KeysAndKeySettings) },
            { "Change Key ", typeof(EV2ChangeKey) },
            { "KeySet commands", typeof(KeySetCommands) },
            { "App [Get, Select & Delete] ", typeof(AppGetSelDel) },
            { "Create Application ", typeof(CreateApplication) },
            { "Create Delegated Application", typeof(CreateDelegatedApplication) },
            { "Get DF Names ", typeof(GetDFNames) },
            { "Free Mem & Format", typeof(FreeMemory) },
            { "Set Configuration ", typeof(EV2SetConfiguration) },
            { "GetVersion  ", typeof(GetVersion) },
            { "Get Card UID ", typeof(GetCardUid) },
            { "Create File ", typeof(CreateFile) },
            { "Get File [IDs, Settings], Delete File ", typeof(GetDeleteFile) },
            { "Change File Settings ", typeof(ChangeFileSettings) },
            { "Data File Access ", typeof(DataFileAccess) },
            { "Value File Access ", typeof(ValueFileAccess) },
            { "Record File Access ", typeof(RecordFileAccess) },
            { "ISO Authentication ", typeof(ISOAuthentication) },
            { "ISO Select File ", typeof(ISOSelectFile) },
            { "Read & Update Binary ", typeof(ISOReadUpdateBinary) },
            { "Record [ISO Read Append & Update] ", typeof(ISOReadAppendUpdateRecord) },
            { "Virtual Card Commands", typeof(VirtualCardCommands) },
            { "Proximity Check Commands", typeof(ProximityCheck) },
            { "Get Delegated Info", typeof(GetDelegatedInfo) },
            { "GetConfig & SetConfig", typeof(GetSetConfig) },
            { "Reset Authentication", typeof(ResetAuthentication) },
            { "Decrypt Reader ID", typeof(DecryptReaderId) },
            { "Read Signature", typeof(VerifySignature) },
            // DESFire Light
            { "Select ", typeof(DESLightISOSelectFile) },
            { " Authentication ", typeof(DESLightAuthentication) },
            { " Get Key Version ", typeof(DESLightKeysAndKeySettings) },
            { " Change Key ", typeof(DESLightChangeKeyCommands) },
            { " GetVersion  ", typeof(DESLightGetVersion) },
            { " Set Configuration ", typeof(DESLightSetConfiguration) },
            { " Get Card UID ", typeof(DESLightGetCardUid) },
            { " Create/Delete Transaction MAC File ", typeof(DESLightCreateFile) },
            { " Get File [IDs, Settings] ", typeof(DESLightGetFile) },
            { " Change File Settings ", typeof(DESLightChangeFileSettings) },
            { " Data File Access ", typeof(DESLightDataFileAccess) },
            { " Value File Access ", typeof(DESLightValueFileAccess) },
            { " Record File Access ", typeof(DESLightRecordFileAccess) },
            { " ISO Read & Update Binary ", typeof(DESLightISOReadUpdateBinary) },
            { " Transaction Commands", typeof(DESLightTransactionCommands) },
            { " GetConfig & SetConfig ", typeof(DESLightGetSetConfig) },
            { " Reset Authentication ", typeof(DESLightResetAuthentication) },
            { " Decrypt Reader ID ", typeof(LightDecryptReaderId) },
            { " Read Signature ", typeof(DESLightVerifySignature) },
            // The key store the menu opens.
            { "KeyStore", typeof(DESFireKeyStore) }
        };

        /// <summary>
        /// The container is handed on to the constructor of every document view this page builds.
        /// </summary>
        public ModuleDESFireView(IUnityContainer container, IDESFireMenuModel menuModel)
        {
            InitializeComponent();
            m_container = container;
            m_menuModel = menuModel;

            // The menu's Close All Documents sets NumberOfDocuments to -1; its Key Store item
            // shows and hides the key store document; Load and Save Key File ask for the file.
            ((INotifyPropertyChanged)m_menuModel).PropertyChanged += (sender, e) =>
                {
                    // Any negative count is the close-all signal. If writing 0 back raises
                    // NumberOfDocuments again, 0 fails the test, so the handler does not loop.
                    if (e.PropertyName == "NumberOfDocuments" && m_menuModel.NumberOfDocuments < 0)
                    {
                        _documentPane.Items.Clear();
                        m_menuModel.NumberOfDocuments = 0;
                    }
                    else if (e.PropertyName == "KeyStoreEnabled" && m_menuModel.KeyStoreEnabled)
                    {
                        // Turning the key store on opens the document named "KeyStore", or brings
                        // it forward if it is already open.
                        CreateOrSelectDocument("KeyStore");
                    }
                    else if (e.PropertyName == "KeyStoreEnabled")
                    {
                        // Turning it off closes the open "KeyStore" document and reports the
                        // pane's new count to the menu.
                        _documentPane.Items.Remove(_documentPane.Items.OfType<IDESFireCommand>()
                            .FirstOrDefault(item => item.CommandName == "KeyStore"));
                        m_menuModel.NumberOfDocuments = _documentPane.Items.Count;
                    }
                    else if (e.PropertyName == "LoadKeyFile" || e.PropertyName == "SaveKeyFile")
                    {
                        // The flag tells the dialog whether to save (SaveKeyFile) or load
                        // (LoadKeyFile).
                        KeyFileDialog.Ask(m_container, e.PropertyName == "SaveKeyFile");
                    }
                };
        }

        public IModuleDESFirePresenterModel Model
        {
            set
            {
                // CreateOrSelectDocument reads every document model through m_model, so only a
                // ModuleDESFirePresenterModel serves. The DataContext takes the value as given.
                m_model = value as ModuleDESFirePresenterModel;
                DataContext = value;
            }
        }

        /// <summary>
        /// The documents open on the page, in their order; setting it opens each one.
        /// </summary>
        public List<DocumentInfo> OpenDocuments
        {
            get
            {
                // Pane items that don't implement IDESFireCommand are left out, and the list keeps
                // the pane's item order.
                return _documentPane.Items.OfType<IDESFireCommand>()
                    .Select(document => new DocumentInfo { CommandName = document.CommandName })
                    .ToList();
            }
            set
            {
                // Each name goes through CreateOrSelectDocument. Names without a view type are
                // skipped, repeated names only reselect, and the last document in the list ends up
                // selected.
                foreach (DocumentInfo document in value)
                {
                    CreateOrSelectDocument(document.CommandName);
                }
            }
        }

        private void CommandTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Tree nodes that are not DESFireCommandViewModel open nothing, and neither does a
            // null NewValue.
            DESFireCommandViewModel command = e.NewValue as DESFireCommandViewModel;

            if (command != null)
                CreateOrSelectDocument(command.Name);
        }

        /// <summary>
        /// Brings the open document of that name to the front, or opens it. The file pages also
        /// call it (through reflection) to go to the access page of a file's type.
        /// </summary>
        private void CreateOrSelectDocument(string commandName)
        {
            // At most one document per command name: an open one is reused rather than opened a
            // second time.
            DocumentContent document = _documentPane.Items.OfType<IDESFireCommand>()
                .Where(item => item.CommandName == commandName)
                .FirstOrDefault() as DocumentContent;

            if (document == null)
            {
                Type viewType;
                // Unknown names return here without changing the selection or the History product.
                if (!m_desFireViews.TryGetValue(commandName, out viewType))
                    return;

                // Fasterflect calls the view's constructor that takes an IUnityContainer, so each
                // type in m_desFireViews needs one. The as gives null for a type that is not a
                // DocumentContent.
                document = viewType.Construct(new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                // The key store view binds to the presenter's shared key store model; every other
                // view gets the model the presenter keeps for its command name.
                document.DataContext = (commandName == "KeyStore") ? m_model.KeyStoreSwModel : m_model.GetModel(commandName);
                _documentPane.Items.Add(document);
                // Keeps the menu's document count in step with the pane after each open.
                m_menuModel.NumberOfDocuments = _documentPane.Items.Count;
            }

            // Runs for both new and reused documents. Views that carry a product name set the
            // History product, others leave the previous one in place, and the activation time is
            // stamped each time.
            IDesfireProductName product = document as IDesfireProductName;
            if (product != null)
                productNameInhistory = product.ProductName;
            (document as IDESFireCommand).LastActivationTime = DateTime.Now;
            // Selecting the document in the pane brings it to the front.
            _documentPane.SelectedItem = document;
        }
    }
}
