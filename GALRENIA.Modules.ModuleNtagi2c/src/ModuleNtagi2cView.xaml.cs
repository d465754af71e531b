/*
 * Runs the NTAG page view: it reacts to property changes on the shared menu model, tracks the open
 * documents and maps each command tree entry name to a document view and its model. Selecting a
 * tree entry reaches commandTree_SelectedItemChanged, which calls OpenDocument. OpenDocument
 * brings forward an open document with the same CommandName, or builds one through CreateDocument.
 * It then adds the new document to documentPane and writes the new count back to the menu model.
 * The presenter must be set through Model before documents that need its models are built or
 * SelectItemInTree is called, since both read m_presenter. OpenDocuments saves and restores the
 * open set by name.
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
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for ModuleNtagi2cView.xaml: the "NTAG" page, its command tree and the
    /// documents the tree opens. A document shows the model its presenter keeps under the tree
    /// entry's name.
    /// </summary>
    public partial class ModuleNtagi2cView : UserControl, IModuleNtagi2cView
    {
        private readonly IUnityContainer m_container;
        private readonly INtagi2cMenuModel m_menuModel;
        /// <summary>
        /// Null until Model is set. The "as" cast also leaves it null for any other presenter type,
        /// and then CreateDocument and SelectItemInTree throw NullReferenceException.
        /// </summary>
        private ModuleNtagi2cPresenterModel m_presenter;

        /// <summary>
        /// Only the container and menu model are injected; the presenter arrives later through the
        /// Model setter.
        /// </summary>
        public ModuleNtagi2cView(IUnityContainer container, INtagi2cMenuModel menuModel)
        {
            m_container = container;
            m_menuModel = menuModel;
            InitializeComponent();

            // The menu's Close All Documents sets NumberOfDocuments to -1; its Key Store entry
            // opens the key store document; Load and Save Key File ask for the file.
            ((INotifyPropertyChanged)m_menuModel).PropertyChanged += (sender, e) =>
                {
                    // A negative count is the close-all signal. The pane is emptied and the count
                    // reset to 0. That reset raises PropertyChanged again, but 0 is not below
                    // zero, so the first branch is skipped and no loop follows.
                    if (e.PropertyName == "NumberOfDocuments" && m_menuModel.NumberOfDocuments < 0)
                    {
                        documentPane.Items.Clear();
                        m_menuModel.NumberOfDocuments = 0;
                    }
                    else if (e.PropertyName == "KeyStoreEnabled")
                    {
                        // The handler does not read KeyStoreEnabled's value, so any change to it
                        // opens the "KeyStore" document or brings it forward.
                        OpenDocument("KeyStore");
                    }
                    else if (e.PropertyName == "LoadKeyFile" || e.PropertyName == "SaveKeyFile")
                    {
                        // The flag is true for SaveKeyFile and false for LoadKeyFile.
                        KeyFileDialog.Ask(m_container, e.PropertyName == "SaveKeyFile");
                    }
                };
        }

        #region IModuleNtagi2cView Members

        public IModuleNtagi2cPresenterModel Model
        {
            set
            {
                m_presenter = value as ModuleNtagi2cPresenterModel;
                // DataContext is set even when the cast fails, so bindings still resolve while
                // m_presenter stays null.
                DataContext = value;
            }
        }

        #endregion

        #region Open documents

        /// <summary>
        /// What the presenter saves of an open document at shutdown and reopens at the next start.
        /// </summary>
        [Serializable]
        public class DocumentInfo
        {
            /// <summary>
            /// The key OpenDocument uses to find the document again and CreateDocument uses to
            /// rebuild it, trailing spaces included.
            /// </summary>
            public string CommandName { get; set; }
            public DateTime LastActivationTime { get; set; }
        }

        /// <summary>
        /// The open documents, the last activated last; setting it opens them in that order.
        /// </summary>
        public IList<DocumentInfo> OpenDocuments
        {
            get
            {
                // Only pane items implementing INtagi2cCommand are listed, sorted by ascending
                // time: documents activated at times 2 and 1 come out as [the time-1 one, the
                // time-2 one].
                return documentPane.Items.OfType<INtagi2cCommand>()
                    .OrderBy(d => d.LastActivationTime)
                    .Select(d => new DocumentInfo { CommandName = d.CommandName, LastActivationTime = d.LastActivationTime })
                    .ToList();
            }
            set
            {
                // Each reopened document is stamped with DateTime.Now in turn, so the list order
                // survives and the last entry ends up selected. A repeated name reuses the already
                // open document, and an unknown name opens nothing because CreateDocument returns
                // null.
                foreach (DocumentInfo document in value)
                    OpenDocument(document.CommandName);
            }
        }

        #endregion

        /// <summary>
        /// Selects the tree entry of that name, which opens its document.
        /// </summary>
        public void SelectItemInTree(string commandName)
        {
            // Searches every root of FirstCommand and all its descendants in pre-order; the first
            // entry with that Name wins. A name that matches nothing changes nothing.
            var entry = m_presenter.FirstCommand.SelectMany(Flatten).FirstOrDefault(c => c.Name == commandName);
            if (entry != null)
            {
                // Only the direct parent is expanded; a grandparent's IsExpanded is left
                // unchanged.
                if (entry.Parent != null)
                    entry.Parent.IsExpanded = true;
                entry.IsSelected = true;
            }
        }

        /// <summary>
        /// Yields a command before its children, recursively: a root R with children A (which holds
        /// A1) and B gives R, A, A1, B.
        /// </summary>
        private static IEnumerable<Ntagi2cCommandViewModel> Flatten(Ntagi2cCommandViewModel command)
        {
            return new[] { command }.Concat(command.Children.SelectMany(Flatten));
        }

        private void commandTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // NewValue is null, or of another type, when the selection clears; then nothing is
            // opened.
            var command = e.NewValue as Ntagi2cCommandViewModel;
            if (command != null)
                OpenDocument(command.Name);
        }

        /// <summary>
        /// Brings the document of that name forward, opening it first when it is not open yet.
        /// Group entries of the tree have no document.
        /// </summary>
        private void OpenDocument(string commandName)
        {
            // Every DocumentContent in the pane must implement INtagi2cCommand, or this cast
            // throws InvalidCastException.
            var document = documentPane.Items.OfType<DocumentContent>()
                .FirstOrDefault(d => ((INtagi2cCommand)d).CommandName == commandName);
            if (document == null)
            {
                object model;
                document = CreateDocument(commandName, out model);
                // Group entries and unmatched names return null here, so nothing is added, no time
                // is stamped and the selection is not moved.
                if (document == null)
                    return;

                // KeyStore returns no model, so its view keeps whatever DataContext it set itself.
                if (model != null)
                    document.DataContext = model;
                // A document without a title takes the command name, trailing spaces included, so
                // "Select  " shows with its two spaces.
                if (string.IsNullOrEmpty(document.Title))
                    document.Title = commandName;
                documentPane.Items.Add(document);
                // The count goes back to the menu model. This set raises PropertyChanged with a
                // positive value, which the constructor's handler passes over.
                m_menuModel.NumberOfDocuments = documentPane.Items.Count;
            }
            ((INtagi2cCommand)document).LastActivationTime = DateTime.Now;
            // Runs for both reused and new documents, after the time stamp, so OpenDocuments later
            // lists this one last.
            documentPane.SelectedItem = document;
        }

        /// <summary>
        /// The view whose CommandName is the entry, and the model the presenter keeps under it.
        /// </summary>
        private DocumentContent CreateDocument(string commandName, out object model)
        {
            // Stays null for KeyStore and for unmatched names.
            model = null;
            // The match is on the whole string, ordinal and case-sensitive, so "select" or "Select
            // " with an extra space reaches the default.
            switch (commandName)
            {
                case "NTAG203 Product":
                    model = m_presenter.NTAG203Model;
                    return new NTAG203(m_container);
                case "NTAG21x Product":
                    model = m_presenter.NTAG21xModel;
                    return new NTAG21x(m_container);
                case "NTAG210U Product":
                    model = m_presenter.NTAG210UModel;
                    return new NTAG210U(m_container);
                case "NTAG213 Tag Tamper":
                    model = m_presenter.NTAG213TTModel;
                    return new NTAG213TT(m_container);
                case "NTAGI2C Product":
                    model = m_presenter.NTAGI2CModel;
                    return new NTAGI2C(m_container);
                case "NTAGI2C Plus Product":
                    model = m_presenter.NTAGI2CV2Model;
                    return new NTAGI2CPlus(m_container);
                case "NTAG NDEF Message R/W":
                    model = m_presenter.NTAGI2CMessageModel;
                    return new NTAGI2CMessage(m_container);
                case "ISO14443A Layer 3":
                    // The Layer 3 and Layer 4 models come from the container under the entry's
                    // name, not from the presenter.
                    model = m_container.Resolve<ISO14443AL3Model>("ISO14443A Layer 3");
                    return new ISO14443AL3(m_container);
                case "ISO14443A Layer 4":
                    model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                    return new ISO14443AL4(m_container);
                case "KeyStore":
                    return new NTAGKeyStore(m_container);
                // NTAG 413 DNA (names end in one space, or none), 424 DNA (no space, or one) and
                // 424 DNA TagTamper (two spaces): the names of Ntagi2cCommandsDatabase, exactly.
                case "Select ":
                    model = m_presenter.NTAG413ISOSelectFileModel;
                    return new NTAG413DNA_ISOSelectFile(m_container);
                case "Read & Update Binary ":
                    model = m_presenter.NTAG413ISOReadUpdateBinaryModel;
                    return new NTAG413DNA_ISOReadUpdateBinary(m_container);
                case "Authentication ":
                    model = m_presenter.NTAG413AuthenticationModel;
                    return new NTAG413DNA_Authentication(m_container);
                case "Data Access ":
                    model = m_presenter.NTAG413DataAccessModel;
                    return new NTAG413DNA_DataAccess(m_container);
                // Three 413 DNA names have no trailing space: "NDEF Write", "CMAC Verification"
                // and "Read Signature". Their one-space forms belong to 424 DNA cases further
                // down.
                case "NDEF Write":
                    model = m_presenter.NTAG413NDEFModel;
                    return new NTAG413DNANDEF(m_container);
                case "CMAC Verification":
                    model = m_presenter.NTAG413CMACVerificationModel;
                    return new NTAG413DNACMACVerification(m_container);
                case "Get & Change File Settings ":
                    model = m_presenter.NTAG413GetChangeFileSettingsModel;
                    return new NTAG413DNA_GetChangeFileSettings(m_container);
                case "Read NFC Counter ":
                    model = m_presenter.NTAG413GetFileCountersModel;
                    return new NTAG413DNA_GetFileCounters(m_container);
                case "Change Key ":
                    model = m_presenter.NTAG413ChangeKeyModel;
                    return new NTAG413DNA_ChangeKey(m_container);
                case "Get Key Version ":
                    model = m_presenter.NTAG413GetKeyVersionModel;
                    return new NTAG413DNA_GetKeyVersion(m_container);
                case "Read Signature":
                    model = m_presenter.NTAG413OriginalityCheckModel;
                    return new NTAG413DNA_OriginalityCheck(m_container);
                case "Set Configuration ":
                    model = m_presenter.NTAG413SetConfigurationModel;
                    return new NTAG413DNA_SetConfiguration(m_container);
                case "Get Version ":
                    model = m_presenter.NTAG413GetVersionModel;
                    return new NTAG413DNA_GetVersion(m_container);
                // NTAG 424 DNA
                case "Select":
                    model = m_presenter.NTAG424ISOSelectFileModel;
                    return new NTAG424DNA_ISOSelectFile(m_container);
                // The 424 DNA name has no "&", unlike the 413 DNA "Read & Update Binary ", so the
                // two never collide.
                case "Read Update Binary":
                    model = m_presenter.NTAG424ISOReadUpdateBinaryModel;
                    return new NTAG424DNA_ISOReadUpdateBinary(m_container);
                case "Authentication":
                    model = m_presenter.NTAG424AuthenticationModel;
                    return new NTAG424DNA_Authentication(m_container);
                case "Data Access":
                    model = m_presenter.NTAG424DataAccessModel;
                    return new NTAG424DNA_DataAccess(m_container);
                case "NDEF Write ":
                    model = m_presenter.NTAG424NDEFModel;
                    return new NTAG424DNANDEF(m_container);
                case "CMAC Verification ":
                    model = m_presenter.NTAG424CMACVerificationModel;
                    // This view, the Get Key Version view and the Signature view take the command
                    // name and a product string. The same classes serve both 424 DNA and 424 DNA
                    // TagTamper, told apart only by "NTAG424DNA" or "NTAG424DNA TagTamper".
                    return new NTAG424DNA_CMACVerification(m_container, commandName, "NTAG424DNA");
                case "Encryption Verification ":
                    model = m_presenter.NTAG424EncryptionVerificationModel;
                    return new NTAG424DNAEncryptionVerification(m_container);
                case "Get/Change File Settings":
                    model = m_presenter.NTAG424GetChangeFileSettingsModel;
                    return new NTAG424DNA_GetChangeFileSettings(m_container);
                case "Read NFC Counter":
                    model = m_presenter.NTAG424GetFileCountersModel;
                    return new NTAG424DNA_GetFileCounters(m_container);
                case "Change Key":
                    model = m_presenter.NTAG424ChangeKeyModel;
                    return new NTAG424DNA_ChangeKey(m_container);
                case "Get Key Version":
                    model = m_presenter.NTAG424GetKeyVersionModel;
                    return new NTAG424DNA_GetKeyVersion(m_container, commandName, "NTAG424DNA");
                case "Read/Verify Signature ":
                    model = m_presenter.NTAG424OriginalityCheckModel;
                    return new NTAG424DNA_OriginalityCheck(m_container, commandName, "NTAG424DNA");
                case "Set Configuration":
                    model = m_presenter.NTAG424SetConfigurationModel;
                    return new NTAG424DNA_SetConfiguration(m_container);
                case "Get Version":
                    model = m_presenter.NTAG424GetVersionModel;
                    return new NTAG424DNA_GetVersion(m_container);
                case "Get CardUID":
                    model = m_presenter.NTAG424GetCardUIDModel;
                    return new NTAG424DNA_GetCardUID(m_container);
                // NTAG 424 DNA TagTamper
                case "Select  ":
                    model = m_presenter.NTAG424TTISOSelectFileModel;
                    return new NTAG424DNATT_ISOSelectFile(m_container);
                case "Read Update Binary  ":
                    model = m_presenter.NTAG424TTISOReadUpdateBinaryModel;
                    return new NTAG424DNATT_ISOReadUpdateBinary(m_container);
                case "Authentication  ":
                    model = m_presenter.NTAG424TTAuthenticationModel;
                    return new NTAG424DNATT_Authentication(m_container);
                case "Data Access  ":
                    model = m_presenter.NTAG424TTDataAccessModel;
                    return new NTAG424DNATT_DataAccess(m_container);
                case "NDEF Write  ":
                    model = m_presenter.NTAG424TTNDEFModel;
                    return new NTAG424DNATTNDEF(m_container);
                case "CMAC Verification  ":
                    model = m_presenter.NTAG424TTCMACVerificationModel;
                    // The same CMAC view class as the 424 DNA case, given the TagTamper product
                    // string instead.
                    return new NTAG424DNA_CMACVerification(m_container, commandName, "NTAG424DNA TagTamper");
                case "Encryption Verification  ":
                    model = m_presenter.NTAG424TTEncryptionVerificationModel;
                    return new NTAG424DNATTEncryptionVerification(m_container);
                case "Get/Change File Settings  ":
                    model = m_presenter.NTAG424TTGetChangeFileSettingsModel;
                    return new NTAG424DNATT_GetChangeFileSettings(m_container);
                case "Read NFC Counter  ":
                    model = m_presenter.NTAG424TTGetFileCountersModel;
                    return new NTAG424DNATT_GetFileCounters(m_container);
                // This name has no trailing spaces and no counterpart for the other two products.
                case "Get TT Status":
                    model = m_presenter.NTAG424DNATTGetTTStatusModel;
                    return new NTAG424DNATT_GetTTStatus(m_container);
                case "Change Key  ":
                    model = m_presenter.NTAG424TTChangeKeyModel;
                    return new NTAG424DNATT_ChangeKey(m_container);
                case "Get Key Version  ":
                    model = m_presenter.NTAG424TTGetKeyVersionModel;
                    return new NTAG424DNA_GetKeyVersion(m_container, commandName, "NTAG424DNA TagTamper");
                case "Read/Verify Signature  ":
                    model = m_presenter.NTAG424TTOriginalityCheckModel;
                    return new NTAG424DNA_OriginalityCheck(m_container, commandName, "NTAG424DNA TagTamper");
                case "Set Configuration  ":
                    model = m_presenter.NTAG424TTSetConfigurationModel;
                    return new NTAG424DNATT_SetConfiguration(m_container);
                case "Get Version  ":
                    model = m_presenter.NTAG424TTGetVersionModel;
                    return new NTAG424DNATT_GetVersion(m_container);
                case "Get CardUID  ":
                    model = m_presenter.NTAG424TTGetCardUIDModel;
                    return new NTAG424DNATT_GetCardUID(m_container);
                default:
                    // Group entries of the tree, and names that match no case, produce no
                    // document.
                    return null;
            }
        }
    }
}
