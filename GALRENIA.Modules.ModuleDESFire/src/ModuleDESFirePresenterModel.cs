/*
 * Builds the DESFire page's presenter. It registers itself with the page manager, resolves one
 * named model per command-tree entry from the Unity container into a dictionary keyed by entry
 * name, and hands itself to the view as its Model. On application shutdown it writes each model's
 * state and the view's open documents to a binary cache file. On the view's first successful
 * Loaded it reads that file back in the same order. The file holds no keys, only model records in
 * the dictionary's enumeration order, then a document count and the documents, so the save and
 * load paths must stay in lockstep.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.Menu.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The command-tree members are not implemented here but forwarded to the injected
    /// m_treeViewModel, so the view can bind to this presenter alone.
    /// </summary>
    public class ModuleDESFirePresenterModel :
        IModuleDESFirePresenterModel, 
        IPage,
        IDESFireCommandTreeViewModel
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleDESFireView m_view;
        private readonly IPageManager m_pageManager;
        private readonly IProvider m_provider;
        private readonly IDESFireCommandTreeViewModel m_treeViewModel;
        private readonly KeyStoreSwModelContainer m_keyStoreSwModel;

        /// <summary>
        /// Maps each entry name to its model. Keys must be unique because Dictionary.Add throws
        /// ArgumentException on a duplicate. Entries that share a caption differ only by leading or
        /// trailing spaces: "Authentication", "Authentication " and " Authentication " are three
        /// distinct keys. Each value is the container result cast with "as BaseModel", so a
        /// resolved object that is not a BaseModel is stored as null.
        /// </summary>
        private readonly Dictionary<string, object> m_desModels = new Dictionary<string, object>();

        /// <summary>
        /// Keeps a reference to the RelayCommand registered with the shutdown composite command
        /// below.
        /// </summary>
        private RelayCommand m_CloseAppCommand;
        /// <summary>
        /// Set only after a complete restore in the Loaded handler. It stops the cache from being
        /// read again when Loaded fires more than once, which WPF does each time the view re-enters
        /// the visual tree.
        /// </summary>
        private bool m_serializationCompleted;

        /// <summary>
        /// Does all the wiring in order: page registration, model resolution, the view link, the
        /// shutdown save handler, the Loaded restore handler and finally the key store model.
        /// </summary>
        public ModuleDESFirePresenterModel(
            IUnityContainer container,
            IEventAggregator eventAggregator,
            IModuleDESFireView view,
            IPageManager pageManager,
            IDESFireCommandTreeViewModel treeViewModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_view = view;
            m_pageManager = pageManager;

            // The page is added to the manager before its models are resolved. Anything that reads
            // it from m_pageManager.Pages during the rest of this constructor sees an empty
            // dictionary and a view without its Model.
            m_pageManager.Pages.Add(this);
            m_provider = m_container.Resolve<IProvider>("Provider");

            // Each entry is resolved by the same string that becomes its key, so the Unity
            // registration name, the dictionary key and the caption passed to GetModel must match
            // character for character. Both cache handlers walk m_desModels.Values of this
            // dictionary, so records line up only if the entries and their add order are the same
            // in the run that writes the file and the run that reads it.
            m_desModels.Add("Authentication", m_container.Resolve<IAuthenticationModel>("Authentication") as BaseModel);
            m_desModels.Add("App [Get, Select & Delete]", m_container.Resolve<IUIDAndAppIDModel>("App [Get, Select & Delete]") as BaseModel);
            m_desModels.Add("Get File [IDs, Settings], Delete File", m_container.Resolve<IFileIDModel>("Get File [IDs, Settings], Delete File") as BaseModel);
            m_desModels.Add("Data File Access", m_container.Resolve<IEV1DataFileAccessModel>("Data File Access") as BaseModel);
            m_desModels.Add("ISO Authentication", m_container.Resolve<IEV1ISOAuthenticationModel>("ISO Authentication") as BaseModel);
            m_desModels.Add("Keys & Key Settings", m_container.Resolve<IKeySettingsAndVersionModel>("Keys & Key Settings") as BaseModel);
            m_desModels.Add("Free Mem", m_container.Resolve<IEV1FreeMemoryModel>("Free Mem") as BaseModel);
            m_desModels.Add("Set Configuration", m_container.Resolve<IEV1SetConfigurationModel>("Set Configuration") as BaseModel);
            m_desModels.Add("GetVersion", m_container.Resolve<IEV1GetVersionModel>("GetVersion") as BaseModel);
            m_desModels.Add("Get Card UID", m_container.Resolve<IEV1CardUidModel>("Get Card UID") as BaseModel);
            m_desModels.Add("Create Application", m_container.Resolve<IEV1CreateApplicationModel>("Create Application") as BaseModel);
            m_desModels.Add("Get DF Names", m_container.Resolve<IEV1GetDFNamesModel>("Get DF Names") as BaseModel);
            m_desModels.Add("Create File", m_container.Resolve<IEV1CreateFileModel>("Create File") as BaseModel);
            m_desModels.Add("Change File Settings", m_container.Resolve<IChangeFileModel>("Change File Settings") as BaseModel);
            m_desModels.Add("Value File Access", m_container.Resolve<IEV1ValueFileAccessModel>("Value File Access") as BaseModel);
            m_desModels.Add("Record File Access", m_container.Resolve<IEV1RecordFileAccessModel>("Record File Access") as BaseModel);
            m_desModels.Add("ISO Select File", m_container.Resolve<IEV1ISOSelectFileModel>("ISO Select File") as BaseModel);
            m_desModels.Add("Read & Update Binary", m_container.Resolve<IEV1ISOBinaryFileOperationModel>("Read & Update Binary") as BaseModel);
            m_desModels.Add("Record [ISO Read & Append]", m_container.Resolve<IEV1ISORecordFileAccessModel>("Record [ISO Read & Append]") as BaseModel);

            // This block reuses captions from the first block with a trailing space, for example
            // "Create Application " against "Create Application". "GetVersion  " carries two
            // trailing spaces. These spaces are all that keeps Add from throwing on a duplicate
            // key.
            m_desModels.Add("Authentication ", m_container.Resolve<IEV2AuthenticationModel>("Authentication ") as BaseModel);
            m_desModels.Add("Keys & KeySet ", m_container.Resolve<IKeysAndKeySettingModel>("Keys & KeySet ") as BaseModel);
            m_desModels.Add("Change Key ", m_container.Resolve<IChangeKeyModel>("Change Key ") as BaseModel);
            m_desModels.Add("KeySet commands", m_container.Resolve<IKeySetCommandsModel>("KeySet commands") as BaseModel);
            m_desModels.Add("App [Get, Select & Delete] ", m_container.Resolve<IAppGetSelDelModel>("App [Get, Select & Delete] ") as BaseModel);
            m_desModels.Add("Create Application ", m_container.Resolve<ICreateApplicationModel>("Create Application ") as BaseModel);
            m_desModels.Add("Create Delegated Application", m_container.Resolve<ICreateDelegatedApplicationModel>("Create Delegated Application") as BaseModel);
            m_desModels.Add("Get DF Names ", m_container.Resolve<IGetDFNamesModel>("Get DF Names ") as BaseModel);
            m_desModels.Add("Get Delegated Info", m_container.Resolve<IGetDelegatedInfoModel>("Get Delegated Info") as BaseModel);
            m_desModels.Add("Free Mem & Format", m_container.Resolve<IFreeMemoryModel>("Free Mem & Format") as BaseModel);
            m_desModels.Add("GetVersion  ", m_container.Resolve<IGetVersionModel>("GetVersion  ") as BaseModel);
            m_desModels.Add("Set Configuration ", m_container.Resolve<IEV2SetConfigurationModel>("Set Configuration ") as BaseModel);
            m_desModels.Add("Get Card UID ", m_container.Resolve<ICardUidModel>("Get Card UID ") as BaseModel);
            m_desModels.Add("Create File ", m_container.Resolve<ICreateFileModel>("Create File ") as BaseModel);
            m_desModels.Add("Get File [IDs, Settings], Delete File ", m_container.Resolve<IGetDeleteFileModel>("Get File [IDs, Settings], Delete File ") as BaseModel);
            m_desModels.Add("Change File Settings ", m_container.Resolve<IChangeFileSettingsModel>("Change File Settings ") as BaseModel);
            m_desModels.Add("Data File Access ", m_container.Resolve<IDataFileAccessModel>("Data File Access ") as BaseModel);
            m_desModels.Add("Value File Access ", m_container.Resolve<IValueFileAccessModel>("Value File Access ") as BaseModel);
            m_desModels.Add("Record File Access ", m_container.Resolve<IRecordFileAccessModel>("Record File Access ") as BaseModel);
            m_desModels.Add("ISO Authentication ", m_container.Resolve<IISOAuthenticationModel>("ISO Authentication ") as BaseModel);
            m_desModels.Add("ISO Select File ", m_container.Resolve<IISOSelectFileModel>("ISO Select File ") as BaseModel);
            m_desModels.Add("Read & Update Binary ", m_container.Resolve<IISOReadUpdateBinaryModel>("Read & Update Binary ") as BaseModel);
            m_desModels.Add("Record [ISO Read Append & Update] ", m_container.Resolve<IISOReadAppendUpdateModel>("Record [ISO Read Append & Update] ") as BaseModel);
            m_desModels.Add("GetConfig & SetConfig", m_container.Resolve<IGetSetConfigModel>("GetConfig & SetConfig") as BaseModel);
            m_desModels.Add("Reset Authentication", m_container.Resolve<IResetAuthenticationModel>("Reset Authentication") as BaseModel);
            m_desModels.Add("Decrypt Reader ID", m_container.Resolve<IDecryptReaderIdModel>("Decrypt Reader ID") as BaseModel);
            m_desModels.Add("Virtual Card Commands", m_container.Resolve<IVirtualCardModel>("Virtual Card Commands") as BaseModel);
            m_desModels.Add("Proximity Check Commands", m_container.Resolve<IProximityCheckModel>("Proximity Check Commands") as BaseModel);
            m_desModels.Add("Read Signature", m_container.Resolve<IVerifySignatureModel>("Read Signature") as BaseModel);
            // Most entries from here on also add a leading space, as in " GetVersion  " against
            // "GetVersion  " and "GetVersion". "Select " has only a trailing space and "
            // Transaction Commands" only a leading one.
            m_desModels.Add(" Authentication ", m_container.Resolve<IDESLightAuthenticationModel>(" Authentication ") as BaseModel);
            m_desModels.Add(" Get Key Version ", m_container.Resolve<IDESLightKeysAndKeySettingModel>(" Get Key Version ") as BaseModel);
            m_desModels.Add(" Change Key ", m_container.Resolve<IDESLightChangeKeyCommandsModel>(" Change Key ") as BaseModel);
            m_desModels.Add(" GetVersion  ", m_container.Resolve<IDESLightGetVersionModel>(" GetVersion  ") as BaseModel);
            m_desModels.Add(" Set Configuration ", m_container.Resolve<IDESLightSetConfigurationModel>(" Set Configuration ") as BaseModel);
            m_desModels.Add(" Get Card UID ", m_container.Resolve<IDESLightGetCardUidModel>(" Get Card UID ") as BaseModel);
            m_desModels.Add(" Get File [IDs, Settings] ", m_container.Resolve<IDESLightGetFileModel>(" Get File [IDs, Settings] ") as BaseModel);
            m_desModels.Add(" Change File Settings ", m_container.Resolve<IDESLightChangeFileSettingsModel>(" Change File Settings ") as BaseModel);
            m_desModels.Add(" Data File Access ", m_container.Resolve<IDESLightDataFileAccessModel>(" Data File Access ") as BaseModel);
            m_desModels.Add(" Value File Access ", m_container.Resolve<IDESLightValueFileAccessModel>(" Value File Access ") as BaseModel);
            m_desModels.Add(" Record File Access ", m_container.Resolve<IDESLightRecordFileAccessModel>(" Record File Access ") as BaseModel);
            m_desModels.Add(" Transaction Commands", m_container.Resolve<IDESLightTransactionModel>(" Transaction Commands") as BaseModel);
            m_desModels.Add("Select ", m_container.Resolve<IDESLightISOSelectFileModel>("Select ") as BaseModel);
            m_desModels.Add(" ISO Read & Update Binary ", m_container.Resolve<IDESLightISOReadUpdateBinaryModel>(" ISO Read & Update Binary ") as BaseModel);
            m_desModels.Add(" GetConfig & SetConfig ", m_container.Resolve<IDESLightGetSetConfigModel>(" GetConfig & SetConfig ") as BaseModel);
            m_desModels.Add(" Reset Authentication ", m_container.Resolve<IDESLightResetAuthenticationModel>(" Reset Authentication ") as BaseModel);
            m_desModels.Add(" Read Signature ", m_container.Resolve<IDESLightVerifySignatureModel>(" Read Signature ") as BaseModel);
            m_desModels.Add(" Create/Delete Transaction MAC File ", m_container.Resolve<IDESLightCreateFileModel>(" Create/Delete Transaction MAC File ") as BaseModel);
            m_desModels.Add(" Decrypt Reader ID ", m_container.Resolve<ILightDecryptReaderIdModel>(" Decrypt Reader ID ") as BaseModel);
            m_treeViewModel = treeViewModel;

            // Set after every model is in the dictionary, so view bindings that read the
            // presenter's properties find populated entries on their first read.
            m_view.Model = this;

            // Registering with the composite ShutdownCommand makes this delegate run when the
            // shutdown command executes. The delegate ignores its parameter and works only on the
            // dictionary and the view.
            GlobalCompositeCommands.ShutdownCommand.RegisterCommand(m_CloseAppCommand = new RelayCommand(exc =>
            {
                // Must be built exactly as in the Loaded handler; a save is found on the next
                // start only if both paths name the same file.
                string desModelCacheFileName = Strings.APP_DATA_PATH + "\\" + "RFIDDiscover.DESFireDataV2.bin";
                // Each model is written in this list's order with no key or type marker, so the
                // file is just one record per model followed by the document list.
                var desModels = m_desModels.Values.ToList();
                var formatter = new BinaryFormatter();
                // Any exception while writing deletes the partly written file, so the next start
                // finds no cache and skips restoring rather than reading a truncated one.
                try
                {
                    // FileMode.Create overwrites any earlier cache. FileShare.None keeps other
                    // handles off the file while it is written.
                    using (Stream stream = new FileStream(desModelCacheFileName, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        foreach (var desModel in desModels)
                        {
                            // Each model writes its own state through BaseModel.Serialize onto the
                            // shared stream with the shared formatter. An entry stored as null
                            // throws here and ends the save in the catch block.
                            if (desModel is BaseModel)
                            {
                                ((BaseModel)desModel).Serialize(stream, formatter);
                            }
                            else
                            {
                                ((BaseModel)desModel).Serialize(stream, formatter);
                            }
                        }

                        // Casts to the concrete ModuleDESFireView; any other IModuleDESFireView
                        // throws InvalidCastException and ends in the catch. Documents come after
                        // all models as an int count then that many objects, so two open documents
                        // are written as 2 followed by two DocumentInfo objects.
                        var openDocuments = ((ModuleDESFireView)m_view).OpenDocuments;
                        formatter.Serialize(stream, openDocuments.Count);
                        foreach (var openDocument in openDocuments)
                        {
                            // BinaryFormatter needs DocumentInfo and everything it references to
                            // be serializable; otherwise a SerializationException sends control to
                            // the catch block.
                            formatter.Serialize(stream, openDocument);
                        }
                    }
                }
                catch (Exception)
                {
                    // The exception itself is discarded. The only trace of a failed save is that
                    // no cache file exists on the next start.
                    if (File.Exists(desModelCacheFileName))
                        File.Delete(desModelCacheFileName);
                }
            }));

            ((ModuleDESFireView)m_view).Loaded += (sender, e)=>
                {
                    // Once a restore has succeeded, later Loaded events leave models and open
                    // documents in whatever state the user has since given them.
                    if (m_serializationCompleted)
                        return;

                    // Same path as the shutdown handler, which is required for the saved file to
                    // be found.
                    string desModelCacheFileName = Strings.APP_DATA_PATH + "\\" + "RFIDDiscover.DESFireDataV2.bin";
                    // With no cache (first run, or an earlier save or load failed and deleted it),
                    // models keep the state the container gave them. m_serializationCompleted
                    // stays false, so the check repeats on the next Loaded.
                    if (!File.Exists(desModelCacheFileName))
                        return;

                    // Models are read in the order the shutdown handler wrote them. Records match
                    // models only by position, so a change in the dictionary's entries between
                    // runs shifts every later record.
                    var desModels = m_desModels.Values.ToList();
                    var formatter = new BinaryFormatter();
                    try
                    {
                        // Opened read-only with no sharing, so nothing else can write the file
                        // while it is consumed.
                        using (Stream stream = new FileStream(desModelCacheFileName, FileMode.Open, FileAccess.Read, FileShare.None))
                        {
                            foreach (var desModel in desModels)
                            {
                                // Each BaseModel.Deserialize call must consume exactly the bytes
                                // its Serialize wrote, or the next model starts reading
                                // mid-record.
                                if (desModel is BaseModel)
                                {
                                    ((BaseModel)desModel).Deserialize(stream, formatter);
                                }
                                else
                                {
                                    ((BaseModel)desModel).Deserialize(stream, formatter);
                                }
                                
                            }

                            // Mirrors the save: after the models come an int count and that many
                            // DocumentInfo objects. With a count of 3 the loop reads exactly three
                            // objects and stops at their end.
                            var openDocuments = new List<ModuleDESFireView.DocumentInfo>();
                            int count = (int)formatter.Deserialize(stream);
                            for (int i = 0; i != count; ++i)
                            {
                                // The list is assigned to the view only after all documents are
                                // read, so a failure partway leaves the view's OpenDocuments
                                // unchanged.
                                openDocuments.Add((ModuleDESFireView.DocumentInfo)formatter.Deserialize(stream));
                            }

                            ((ModuleDESFireView)m_view).OpenDocuments = openDocuments;
                        }

                        // Reached only when every read succeeded. A failed restore leaves the flag
                        // false, and the file deleted in the catch block makes the next Loaded
                        // return at the File.Exists check.
                        m_serializationCompleted = true;
                    }
                    catch (Exception)
                    {
                        // Models read before the failure keep the state they already took from the
                        // file, since nothing resets them here. Deleting the file stops the same
                        // file from failing on every start.
                        if (File.Exists(desModelCacheFileName))
                            File.Delete(desModelCacheFileName);
                    }
                };

            // Resolved without a registration name, unlike the models above, and exposed unchanged
            // through KeyStoreSwModel.
            m_keyStoreSwModel = m_container.Resolve<KeyStoreSwModelContainer>();
        }

        #region IPage Members

        /// <summary>
        /// Fixed page identifier returned to the page manager through IPage.
        /// </summary>
        public string ID
        {
            get { return "DESFire"; }
        }

        public float Position
        {
            // Constant ordering value reported through IPage; this class does no ordering itself.
            get { return 30; }
        }

        public object View
        {
            // The view injected in the constructor, whose Model was set to this presenter.
            get { return m_view; }
        }

        public string Product
        {
            // Constant product name reported through IPage alongside ID.
            get { return "MIFARE"; }
        }

        #endregion

        #region IDESFireCommandTreeViewModel Members

        public ReadOnlyCollection<DESFireCommandViewModel> FirstCommand
        {
            // Returns the forwarded tree model's collection itself, so the view and
            // m_treeViewModel see the same nodes.
            get { return m_treeViewModel.FirstCommand; }
        }

        public ICommand SearchCommand
        {
            // Executing this runs the tree model's search, which reads the SearchText set through
            // the property below.
            get { return m_treeViewModel.SearchCommand; }
        }

        public string SearchText
        {
            get { return m_treeViewModel.SearchText; }
            // Writes through to m_treeViewModel, so the new text is on the shared tree model, not
            // kept on this presenter.
            set { m_treeViewModel.SearchText = value; }
        }

        #endregion

        public IDESFireCommandTreeViewModel TreeViewModel
        {
            // Exposes the injected tree model directly for callers that need more than the
            // forwarded members.
            get { return m_treeViewModel; }
        }

        public KeyStoreSwModelContainer KeyStoreSwModel
        {
            get { return m_keyStoreSwModel; }
        }

        /// <summary>
        /// The model of a command-tree entry, as the page view opens its document; null for an
        /// entry without one.
        /// </summary>
        public object GetModel(string commandName)
        {
            object model;
            // TryGetValue leaves model null on a miss. An unknown caption, or one that differs
            // only by a leading or trailing space, returns null instead of throwing, as does a
            // known caption whose container object was not a BaseModel.
            m_desModels.TryGetValue(commandName, out model);
            return model;
        }

        public IAuthenticationModel SecurityModel
        {
            // The typed accessors from here down use the dictionary indexer, which throws
            // KeyNotFoundException for an absent key, and then "as", which gives null if the
            // stored object does not implement the property's interface. Each key must match its
            // Add in the constructor exactly, spaces included.
            get { return m_desModels["Authentication"] as IAuthenticationModel; }
        }

        public IUIDAndAppIDModel PICCModel
        {
            // Reads the first-block key without a trailing space. AppGetSelDelModel reads "App
            // [Get, Select & Delete] " with one.
            get { return m_desModels["App [Get, Select & Delete]"] as IUIDAndAppIDModel; }
        }

        public IFileIDModel AppModel
        {
            // Property name and key differ here; the key decides which model comes back, not the
            // name.
            get { return m_desModels["Get File [IDs, Settings], Delete File"] as IFileIDModel; }
        }

        public IEV1DataFileAccessModel FileCmdModel
        {
            get { return m_desModels["Data File Access"] as IEV1DataFileAccessModel; }
        }

        public IEV1ISOAuthenticationModel EV1ISOAuthenticationModel
        {
            get { return m_desModels["ISO Authentication"] as IEV1ISOAuthenticationModel; }
        }

        public IKeySettingsAndVersionModel keySettingsAndVersionModel
        {
            get { return m_desModels["Keys & Key Settings"] as IKeySettingsAndVersionModel;  }
        }

        public IEV1FreeMemoryModel ev1FreeMemoryModel
        {
            get { return m_desModels["Free Mem"] as IEV1FreeMemoryModel; }
        }

        public IEV1SetConfigurationModel ev1setConfigurationModel
        {
            get { return m_desModels["Set Configuration"] as IEV1SetConfigurationModel; }
        }

        public IEV1GetVersionModel ev1GetVersionModel
        {
            get { return m_desModels["GetVersion"] as IEV1GetVersionModel; }
        }

        public IEV1CardUidModel ev1CardUIDModel
        {
            get { return m_desModels["Get Card UID"] as IEV1CardUidModel; }
        }

        public IEV1CreateApplicationModel ev1CreateApplicationModel
        {
            get { return m_desModels["Create Application"] as IEV1CreateApplicationModel; }
           
        }

        public IEV1GetDFNamesModel ev1GetDFNamesModel
        {
            get { return m_desModels["Get DF Names"] as IEV1GetDFNamesModel; }
           
        }

        public IEV1CreateFileModel ev1CreateFileModel
        {
            get { return m_desModels["Create File"] as IEV1CreateFileModel; }

        }
        public IChangeFileModel changeFileModel
        {
            get { return m_desModels["Change File Settings"] as IChangeFileModel; }
        }

        public IEV1ValueFileAccessModel ev1ValueFileAccessModel
        {
            get { return m_desModels["Value File Access"] as IEV1ValueFileAccessModel; }
        }

        public IEV1RecordFileAccessModel ev1RecordFileAccessModel
        {
            get { return m_desModels["Record File Access"] as IEV1RecordFileAccessModel; }
        }

        public IEV1ISOSelectFileModel ev1IsoSelectFileModel
        {
            get { return m_desModels["ISO Select File"] as IEV1ISOSelectFileModel; }
        }

        public IEV1ISOBinaryFileOperationModel ev1IsoBinaryFileOperationsModel
        {
            get { return m_desModels["Read & Update Binary"] as IEV1ISOBinaryFileOperationModel; }
        }

        public IEV1ISORecordFileAccessModel ev1IsoRecordFileAccessModel
        {
            get { return m_desModels["Record [ISO Read & Append]"] as IEV1ISORecordFileAccessModel; }
        }

        public IEV2AuthenticationModel EV2AuthenticationModel
        {
            // From here the accessors read the second-block keys with a trailing space, e.g.
            // "Authentication " here against "Authentication" read by SecurityModel.
            get { return m_desModels["Authentication "] as IEV2AuthenticationModel; }
        }

        public IKeysAndKeySettingModel KeysAndKeySettingModel
        {
            get { return m_desModels["Keys & KeySet "] as IKeysAndKeySettingModel;  }
        }
        public IChangeKeyModel ChangeKeyModel
        {
            get { return m_desModels["Change Key "] as IChangeKeyModel; }
        }
        public IKeySetCommandsModel KeySetCommandsModel
        {
           
            get { return m_desModels["KeySet commands"] as IKeySetCommandsModel; }
            
        }
        public IAppGetSelDelModel AppGetSelDelModel
        {
           
            get { return m_desModels["App [Get, Select & Delete] "] as IAppGetSelDelModel; }
            
        }
        public ICreateApplicationModel CreateApplicationModel
        {
           
            get { return m_desModels["Create Application "] as ICreateApplicationModel; }
            
        }
        public ICreateDelegatedApplicationModel CreateDelegatedApplicationModel
        {
           
            get { return m_desModels["Create Delegated Application"] as ICreateDelegatedApplicationModel; }
          
        }
        public IGetDFNamesModel GetDfNamesModel
        {
           
            get { return m_desModels["Get DF Names "] as IGetDFNamesModel; }
           
        }
        public IGetDelegatedInfoModel GetDelegatedInfoModel
        {
           
            get { return m_desModels["Get Delegated Info"] as IGetDelegatedInfoModel; }
            
        }
        public IFreeMemoryModel FreeMemModel
        {
           
            get { return m_desModels["Free Mem & Format"] as IFreeMemoryModel; }
           
        }
        public IGetVersionModel GetVersionModel
        {
           
            // Two trailing spaces, matching the constructor's Add for "GetVersion  ". With one
            // space the indexer throws KeyNotFoundException.
            get { return m_desModels["GetVersion  "] as IGetVersionModel; }
            
        }
        public IEV2SetConfigurationModel ev2SetConfModel
        {
            
            get { return m_desModels["Set Configuration "] as IEV2SetConfigurationModel; }
            
        }
        public ICardUidModel cardUidModel
        {
           
            get { return m_desModels["Get Card UID "] as ICardUidModel; }
            
           
        }
        public ICreateFileModel createFileModel
        {
            
            get { return m_desModels["Create File "] as ICreateFileModel; }
          
        }
        public IGetDeleteFileModel getDelFileModel
        {
           
            // The trailing space separates this from "Get File [IDs, Settings], Delete File",
            // which AppModel reads as an IFileIDModel.
            get { return m_desModels["Get File [IDs, Settings], Delete File "] as IGetDeleteFileModel; }
           
        }
        public IChangeFileSettingsModel changeFileSettingsModel
        {
           
            get { return m_desModels["Change File Settings "] as IChangeFileSettingsModel; }
           
        }
        public IDataFileAccessModel dataFileAccessModel
        {
            get { return m_desModels["Data File Access "] as IDataFileAccessModel; }
           
        }
        public IValueFileAccessModel valueFileAccessModel
        {
            get { return m_desModels["Value File Access "] as IValueFileAccessModel; }
            
        }
        public IRecordFileAccessModel recordFileAccessModel
        {
            get { return m_desModels["Record File Access "] as IRecordFileAccessModel; }
           
        }
        public IISOAuthenticationModel isoAuhenticationModel
        {
           
            get { return m_desModels["ISO Authentication "] as IISOAuthenticationModel; }
          
        }
        public IISOSelectFileModel isoSelFileModel
        {
          
            get { return m_desModels["ISO Select File "] as IISOSelectFileModel; }
         
        }
        public IISOReadUpdateBinaryModel isoReadUpdateBinaryModel
        {
          
            get { return m_desModels["Read & Update Binary "] as IISOReadUpdateBinaryModel; }
           
        }
        public IISOReadAppendUpdateModel isoReadAppendUpdateModel
        {
           
            // This key has no counterpart in the first block, whose ISO record entry is "Record
            // [ISO Read & Append]".
            get { return m_desModels["Record [ISO Read Append & Update] "] as IISOReadAppendUpdateModel; }
            
        }

        public IGetSetConfigModel getSetConfigModel
        {
            // No surrounding spaces; the DESLight version of this caption is " GetConfig &
            // SetConfig ".
            get { return m_desModels["GetConfig & SetConfig"] as IGetSetConfigModel; }
        }

        public IResetAuthenticationModel resetAuthenticationModel
        {
            get { return m_desModels["Reset Authentication"] as IResetAuthenticationModel; }
        }

        public IDecryptReaderIdModel decryptReaderIdModel
        {
            get { return m_desModels["Decrypt Reader ID"] as IDecryptReaderIdModel; }
        }

        #region virtualcard
        public IVirtualCardModel virtualCardModel
        {
            get { return m_desModels["Virtual Card Commands"] as IVirtualCardModel; }
        }
        #endregion virtualcard
        #region prox
        public IProximityCheckModel proximityCheckModel
        {
            get { return m_desModels["Proximity Check Commands"] as IProximityCheckModel; }
        }
        #endregion prox

        #region trans

        public IVerifySignatureModel verifySignatureModel
        {
            get { return m_desModels["Read Signature"] as IVerifySignatureModel; }
        }
        #endregion trans
       
        #region DESLight

        public IDESLightAuthenticationModel DESLightAuthenticationModel
        {
            // The DESLight accessors use keys with a leading space, such as " Authentication "
            // here, distinct from the two unpadded or trailing-space variants above.
            get { return m_desModels[" Authentication "] as IDESLightAuthenticationModel; }
        }

        public IDESLightKeysAndKeySettingModel DESLightKeysAndKeySettingModel
        {
            // " Get Key Version " is the key the constructor registered for the DESLight
            // keys-and-key-setting model, so the caption and the property name differ.
            get { return m_desModels[" Get Key Version "] as IDESLightKeysAndKeySettingModel; }
        }


        public IDESLightChangeKeyCommandsModel DESLightChangeKeyCommandModel
        {
            get { return m_desModels[" Change Key "] as IDESLightChangeKeyCommandsModel; }

        }
        public IDESLightGetVersionModel DESLightGetVersionModel
        {

            // A leading space and two trailing spaces, distinct from "GetVersion  " read by
            // GetVersionModel and "GetVersion" read by ev1GetVersionModel.
            get { return m_desModels[" GetVersion  "] as IDESLightGetVersionModel; }

        }
        public IDESLightSetConfigurationModel DESLightSetConfModel
        {

            get { return m_desModels[" Set Configuration "] as IDESLightSetConfigurationModel; }

        }
        public IDESLightGetCardUidModel DESLightGetCardUidModel
        {

            get { return m_desModels[" Get Card UID "] as IDESLightGetCardUidModel; }


        }

        public IDESLightGetFileModel DESLightGetFileModel
        {

            // Unlike the second-block "Get File [IDs, Settings], Delete File ", this caption has
            // no delete part and is padded on both sides.
            get { return m_desModels[" Get File [IDs, Settings] "] as IDESLightGetFileModel; }

        }
        public IDESLightChangeFileSettingsModel DESLightChangeFileSettingsModel
        {

            get { return m_desModels[" Change File Settings "] as IDESLightChangeFileSettingsModel; }

        }
        public IDESLightDataFileAccessModel DESLightDataFileAccessModel
        {
            get { return m_desModels[" Data File Access "] as IDESLightDataFileAccessModel; }

        }

        public IDESLightValueFileAccessModel DESLightValueFileAccessModel
        {
            get { return m_desModels[" Value File Access "] as IDESLightValueFileAccessModel; }

        }
        public IDESLightRecordFileAccessModel DESLightRecordFileAccessModel
        {
            get { return m_desModels[" Record File Access "] as IDESLightRecordFileAccessModel; }

        }
        public IDESLightTransactionModel DESLightTransactionModel
        {
            // A leading space only, with no trailing one, exactly as in its Add.
            get { return m_desModels[" Transaction Commands"] as IDESLightTransactionModel; }

        }

        public IDESLightISOReadUpdateBinaryModel DESLightIsoReadUpdateBinaryModel
        {

            get { return m_desModels[" ISO Read & Update Binary "] as IDESLightISOReadUpdateBinaryModel; }

        }

        public IDESLightISOSelectFileModel DESLightIsoSelFileModel
        {

            // "Select " has no leading space, unlike the other DESLight keys, and matches its Add
            // in the constructor.
            get { return m_desModels["Select "] as IDESLightISOSelectFileModel; }
         
        }

        public IDESLightGetSetConfigModel DESLightGetSetConfigModel
        {
            get { return m_desModels[" GetConfig & SetConfig "] as IDESLightGetSetConfigModel; }
        }

        public IDESLightResetAuthenticationModel DESLightResetAuthenticationModel
        {
            get { return m_desModels[" Reset Authentication "] as IDESLightResetAuthenticationModel; }
        }
        public IDESLightVerifySignatureModel DESLightVerifySignatureModel
        {
            get { return m_desModels[" Read Signature "] as IDESLightVerifySignatureModel; }
        }
        public IDESLightCreateFileModel DESLightCreateFileModel
        {
            // The slash and both padding spaces are part of the key; the constructor registers it
            // with the same string.
            get { return m_desModels[" Create/Delete Transaction MAC File "] as IDESLightCreateFileModel; }
        }

        public ILightDecryptReaderIdModel DESLightdecryptReaderIdModel
        {
            // Leading and trailing spaces separate this from "Decrypt Reader ID", which
            // decryptReaderIdModel reads as an IDecryptReaderIdModel.
            get { return m_desModels[" Decrypt Reader ID "] as ILightDecryptReaderIdModel; }
        }
        #endregion DESLight
    }
}
