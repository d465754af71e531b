/*
 * Shows the "SAM" page. A tree selection, or a call to SelectItemInTree, opens a document tab for
 * that command name or brings it forward. The menu model drives closing all tabs, the key store
 * tab and the key file dialogs through property-change notifications. Each name has at most one
 * open document, found again by its CommandName, and every add, remove or clear writes the tab
 * count back to the menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleSam.Core;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for ModuleSamView.xaml: the "SAM" page, its command tree and the
    /// documents the tree opens. A document shows the model its presenter keeps under the
    /// document's CommandName; the menu's Key Store entry opens and closes the key store
    /// document.
    /// </summary>
    public partial class ModuleSamView : UserControl, IModuleSamView
    {
        /// <summary>
        /// Name under which the key store document is created, found and closed. The presenter has
        /// no model for it, so OpenDocument leaves its DataContext unchanged.
        /// </summary>
        private const string KEY_STORE = "KeyStore";

        private readonly IUnityContainer m_container;
        private readonly ISamMenuModel m_menuModel;
        /// <summary>
        /// Null until the Model setter runs, and null if the value given is not a
        /// ModuleSamPresenterModel; OpenDocument and SelectItemInTree both need it set.
        /// </summary>
        private ModuleSamPresenterModel m_presenter;

        public ModuleSamView(IUnityContainer container, ISamMenuModel menuModel)
        {
            m_container = container;
            m_menuModel = menuModel;
            InitializeComponent();

            // The menu's Close All Documents sets NumberOfDocuments to -1.
            ((INotifyPropertyChanged)m_menuModel).PropertyChanged += (sender, e) =>
                {
                    // Writing 0 back raises the notification again if the setter notifies, but 0
                    // fails the < 0 test, so the handler stops there. Non-negative counts written
                    // by OpenDocument and CloseDocument are ignored by this branch.
                    if (e.PropertyName == "NumberOfDocuments" && m_menuModel.NumberOfDocuments < 0)
                    {
                        documentPane.Items.Clear();
                        m_menuModel.NumberOfDocuments = 0;
                    }
                    else if (e.PropertyName == "KeyStoreEnabled")
                    {
                        // Opening a key store that is already open only selects it; closing one
                        // that is not open does nothing.
                        if (m_menuModel.KeyStoreEnabled)
                            OpenDocument(KEY_STORE);
                        else
                            CloseDocument(KEY_STORE);
                    }
                    else if (e.PropertyName == "LoadKeyFile" || e.PropertyName == "SaveKeyFile")
                    {
                        // One call serves both names, and the flag is true only for SaveKeyFile;
                        // LoadKeyFile passes false.
                        KeyFileDialog.Ask(m_container, e.PropertyName == "SaveKeyFile");
                    }
                };
        }

        #region IModuleSamView Members

        public IModuleSamPresenterModel Model
        {
            set
            {
                m_presenter = value as ModuleSamPresenterModel;
                DataContext = value;
            }
        }

        #endregion

        /// <summary>
        /// Selects the tree entry of that name, which opens its document.
        /// </summary>
        public void SelectItemInTree(string commandName)
        {
            // Flatten walks each root depth-first, a node before its children, and FirstOrDefault
            // takes the first exact, case-sensitive name match. For example, a folder and a leaf
            // both named "Exchange" would pick the folder. No match leaves the tree unchanged.
            var entry = m_presenter.FirstCommand.SelectMany(Flatten).FirstOrDefault(c => c.Name == commandName);
            if (entry != null)
            {
                // The IsExpanded setter sets each Parent's IsExpanded in turn, so every ancestor
                // opens and the entry becomes visible.
                entry.IsExpanded = true;
                entry.IsSelected = true;
            }
        }

        private static IEnumerable<SamCommandViewModel> Flatten(SamCommandViewModel command)
        {
            // Yields the node itself, then each child's whole subtree in order; a leaf yields only
            // itself.
            return new[] { command }.Concat(command.Children.SelectMany(Flatten));
        }

        private void commandTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // NewValue is null when the selection is cleared, and the as-cast skips anything that
            // is not a SamCommandViewModel. An entry with no case in CreateDocument opens nothing.
            var command = e.NewValue as SamCommandViewModel;
            if (command != null)
                OpenDocument(command.Name);
        }

        private DocumentContent FindDocument(string commandName)
        {
            // Each DocumentContent in the pane is cast to ISamCommand, so every document added
            // must implement it. A case label in CreateDocument must equal the CommandName of the
            // document it builds; otherwise this lookup misses it, and each OpenDocument adds
            // another copy.
            return documentPane.Items.OfType<DocumentContent>()
                .FirstOrDefault(d => ((ISamCommand)d).CommandName == commandName);
        }

        /// <summary>
        /// Brings the document of that name forward, opening it first when it is not open yet.
        /// </summary>
        private void OpenDocument(string commandName)
        {
            var document = FindDocument(commandName);
            if (document == null)
            {
                // An unknown name returns null here, and the method stops before touching the pane
                // or the count.
                document = CreateDocument(commandName);
                if (document == null)
                    return;

                var model = m_presenter.GetModel(commandName);
                // Only a found model replaces DataContext; a document without one, such as the key
                // store, keeps whatever its constructor set.
                if (model != null)
                    document.DataContext = model;
                // A document that sets no Title of its own shows its command name, for example
                // "Lock/Unlock".
                if (string.IsNullOrEmpty(document.Title))
                    document.Title = commandName;
                documentPane.Items.Add(document);
                m_menuModel.NumberOfDocuments = documentPane.Items.Count;
            }
            ((ISamCommand)document).LastActivationTime = DateTime.Now;
            // Reached for both new and already open documents, so the timestamp and the selection
            // are renewed on every open.
            documentPane.SelectedItem = document;
        }

        private void CloseDocument(string commandName)
        {
            var document = FindDocument(commandName);
            if (document != null)
            {
                documentPane.Items.Remove(document);
                m_menuModel.NumberOfDocuments = documentPane.Items.Count;
            }
        }

        private DocumentContent CreateDocument(string commandName)
        {
            // Every document gets the container. Labels are the exact tree and presenter names,
            // including spaces, commas and slashes, and matching is case-sensitive.
            switch (commandName)
            {
                case "ISOAuthentication":
                    return new IsoAuthentication(m_container);
                case "KillAuthentication":
                    return new Kill_Authentication(m_container);
                case "Exchange":
                    return new Exchange(m_container);
                case "GetVersion":
                    return new General(m_container);
                case "PowerSaving":
                    return new PowerSaving(m_container);
                case "DisableCrypto":
                    return new DisableCrypto(m_container);
                case "Lock/Unlock":
                    return new LockUnlock(m_container);
                case "KeyEntryManagement":
                    return new ChangeKeyEntry(m_container);
                case "KUCEntryManagement":
                    return new ChangeKUCEntry(m_container);
                case "DumpKeys":
                    return new DumpSessionKey(m_container);
                case "LoadInitVector":
                    return new LoadInitVector(m_container);
                case "GenerateKeyPair":
                    return new GenerateKeyPair(m_container);
                case "ImportKey":
                    return new ImportKey(m_container);
                case "ExportKey":
                    return new ExportKey(m_container);
                case "UpdateKeyEntry":
                    return new UpdateKeyEntry(m_container);
                case "PKI-Signatures":
                    return new Signature(m_container);
                case "ActivateOfflineKey":
                    return new ActivateOfflineKey(m_container);
                case "OfflineChangeDisableKey":
                    return new OfflineChangeDisableKey(m_container);
                case "OfflineChangeKUC":
                    return new OfflineChangeKUC(m_container);
                case "Data Processing":
                    return new DataProcessingSAM(m_container);
                case "MFRC52X Control":
                    return new MFRC52X(m_container);
                case "ISO14443A-3":
                    return new ISO14443_3(m_container);
                case "ISO14443A-4":
                    return new ISO14443_4(m_container);
                case "ChangeKeyMIFARE":
                    return new ChangeKeyMIFARE(m_container);
                case "AuthenticateMIFARE":
                    return new AuthenticateMifare(m_container);
                case "X-Data Processing":
                    return new MifareClassic(m_container);
                case "X-Ultralight":
                    return new ULCAuthenticatePICC(m_container);
                case "ChangeKeyPICC":
                    return new ChangeKeyPICC(m_container);
                case "SelectApplication":
                    return new SelectApplication(m_container);
                case "AuthenticatePICC":
                    return new AuthenticatePICC(m_container);
                case "X-DESFire Data Processing":
                    return new DESFire(m_container);
                case "ChangeKeyMFP":
                    return new ChangeKeyMFP(m_container);
                case "AuthenticateMFP":
                    return new AuthenticateMFP(m_container);
                case "Data Processing MFP":
                    return new DataProcessingMFP(m_container);
                case "X-Data Processing MFP":
                    return new MFP_DataAccess(m_container);
                case "VirtualCard, ProximityCheck":
                    return new DataProcessingVC_MFP(m_container);
                case "X-Mode VirtualCard, ProximityCheck":
                    return new MFP_VC(m_container);
                case KEY_STORE:
                    return new SamKeyStore(m_container);
                default:
                    return null;
            }
        }
    }
}
