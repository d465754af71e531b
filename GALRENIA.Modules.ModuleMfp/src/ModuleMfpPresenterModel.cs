/*
 * Presents the MFP page. The constructor registers the page with the page manager, resolves one
 * named model per tree command into a dictionary keyed by command text, and hands itself to the
 * view as its model. The same dictionary backs GetModel and the typed model properties, while the
 * tree, search and command-list members are forwarded to the injected tree view model. State is
 * kept in one binary file: a shutdown command writes every model and the open documents, and the
 * view's first successful Loaded event reads them back in the same order. Either side deletes the
 * file when reading or writing throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Fasterflect;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleMfp.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Resources;
using GALRENIA.Modules.Menu.Core;
using System.Runtime.Serialization.Formatters.Binary;

namespace GALRENIA.Modules.ModuleMfp
{
    public class ModuleMfpPresenterModel : IModuleMfpPresenterModel, IPage, IMfpCommandTreeViewModel
    {
        /// <summary>
        /// Used to resolve the provider, the models and the key store container, and at shutdown
        /// the page manager.
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleMfpView m_view;
        private readonly IPageManager m_pageManager;

        private readonly IProvider m_provider;
        /// <summary>
        /// Maps the command text shown in the tree to its model. It is filled once in the
        /// constructor and not changed afterwards, so save and load both walk the Values of the
        /// same dictionary in the same order.
        /// </summary>
        private readonly Dictionary<string, BaseModel> m_mfpModels = new Dictionary<string, BaseModel>();

        private readonly IMfpCommandTreeViewModel m_treeViewModel;

        private readonly KeyStoreSwModelContainer m_keyStoreSwModel;

        public ModuleMfpPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleMfpView view, IPageManager pageManager, IMfpCommandTreeViewModel treeViewModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_view = view;

            m_pageManager = pageManager;
            // Registration happens before the models below are resolved, so the dictionary is
            // still empty at this point.
            m_pageManager.Pages.Add(this);

            m_provider = m_container.Resolve<IProvider>("Mfp Provider");

            // Each key is also the Unity registration name. Add throws on a duplicate key, so
            // every entry must differ.
            m_mfpModels.Add("Security Level 0", m_container.Resolve<ISL0Model>("Security Level 0") as BaseModel);
            m_mfpModels.Add("Security Level 1", m_container.Resolve<ISL1Model>("Security Level 1") as BaseModel);
            m_mfpModels.Add("Security Level 2", m_container.Resolve<ISL2Model>("Security Level 2") as BaseModel);
            m_mfpModels.Add("Security Level 3", m_container.Resolve<ISL3Model>("Security Level 3") as BaseModel);
            m_mfpModels.Add("Virtual Card", m_container.Resolve<IVirtualCardModel>("Virtual Card") as BaseModel);
            m_mfpModels.Add("Check Security Level", m_container.Resolve<ICheckSecurityLevelModel>("Check Security Level") as BaseModel);
            // The trailing space is the only thing that separates this key from "Security Level
            // 0". The typed properties and GetModel must use it exactly, or the lookup misses.
            m_mfpModels.Add("Security Level 0 ", m_container.Resolve<ISL0EV1Model>("Security Level 0 ") as BaseModel);
            m_mfpModels.Add("Security Level 1 ", m_container.Resolve<ISL1EV1Model>("Security Level 1 ") as BaseModel);
            m_mfpModels.Add("Security Level 3 ", m_container.Resolve<ISL3EV1Model>("Security Level 3 ") as BaseModel);
            m_mfpModels.Add("Sector Switch", m_container.Resolve<ISSAuthModel>("Sector Switch") as BaseModel);
            m_mfpModels.Add("Virtual Card ", m_container.Resolve<IVirtualCardEV1Model>("Virtual Card ") as BaseModel);
            m_mfpModels.Add("Get Version", m_container.Resolve<IGetVersionEV1Model>("Get Version") as BaseModel);
            m_mfpModels.Add("Change Key", m_container.Resolve<IChangeKeyEV1Model>("Change Key") as BaseModel);
            m_mfpModels.Add("Decrypt ReaderID", m_container.Resolve<IDecryptReaderIdModel>("Decrypt ReaderID") as BaseModel);
            m_mfpModels.Add("TMI and TMV", m_container.Resolve<ICalculateTMVModel>("TMI and TMV") as BaseModel);
            m_mfpModels.Add("Check Card Security Level ", m_container.Resolve<IEV1CheckSecurityLevelModel>("Check Card Security Level ") as BaseModel);
            m_mfpModels.Add("GetConfig & SetConfig", m_container.Resolve<IEV1SetConfModel>("GetConfig & SetConfig") as BaseModel);
            m_mfpModels.Add("Originality Check", m_container.Resolve<IVerifySignatureModel>("Originality Check") as BaseModel);

            m_treeViewModel = treeViewModel;

            // This is set only after the dictionary is complete, so bindings that read the typed
            // model properties find every key.
            m_view.Model = this;

            // The registered command is kept in m_CloseAppCommand, and its handler runs when the
            // shared shutdown command executes.
            GlobalCompositeCommands.ShutdownCommand.RegisterCommand(m_CloseAppCommand = new RelayCommand(exc =>
                {
                    var docs = ((ModuleMfpView)m_view).OpenDocuments;
                    var pageManager = m_container.Resolve<PageManager.PageManager>();

                    // The handler saves only when documents are open or this page (ID "Plus",
                    // matched ignoring case) is current. Otherwise any earlier file is left
                    // untouched.
                    if (docs.Count > 0 || (pageManager.CurrentPage != null && pageManager.CurrentPage.ID.Equals("Plus", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // This is the same path the Loaded handler reads.
                        var fileName = Strings.APP_DATA_PATH + "\\RFIDDiscover.MfpData10.bin";
                        var models = m_mfpModels.Values.ToList();

                        var serializer = new BinaryFormatter();

                        try
                        {
                            // FileMode.Create truncates any earlier file, so new data is never
                            // appended to old data.
                            using (Stream outStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                            {
                                // The file layout is each model's own data in dictionary order,
                                // then an int count, then that many documents. The Loaded handler
                                // reads in exactly this sequence, so adding, removing or
                                // reordering models makes an existing file unreadable, and the
                                // catch there deletes it.
                                foreach (var model in models)
                                {
                                    model.Serialize(outStream, serializer);
                                }

                                // The count goes first so the reader knows how many DocumentInfo
                                // objects follow. For example, 2 open documents are written as the
                                // int 2 followed by two objects.
                                serializer.Serialize(outStream, docs.Count);
                                foreach (var doc in docs)
                                {
                                    serializer.Serialize(outStream, doc);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            //if exception occured while saving the file, just delete the file, so that a corrupted file is not kept
                            if (File.Exists(fileName))
                                File.Delete(fileName);
                        }

                    }
                }
                ));

            ((ModuleMfpView)m_view).Loaded += (sender, e) =>
                {
                    // Loaded can fire more than once. After one read has succeeded, later events
                    // leave the models and documents as they are.
                    if (m_serializationCompleted)
                        return;

                    var fileName = Strings.APP_DATA_PATH + "\\RFIDDiscover.MfpData10.bin";
                    // With no saved file, the models stay as they were resolved.
                    if (!File.Exists(fileName))
                        return;

                    var models = m_mfpModels.Values.ToList();

                    var serializer = new BinaryFormatter();

                    try
                    {       
                        using (Stream outStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
                        {
                            foreach (var model in models)
                            {
                                model.Deserialize(outStream, serializer);
                            }

                            // Documents are collected first and handed to the view only after the
                            // whole count has been read.
                            var docs = new List<ModuleMfpView.DocumentInfo>();
                            var count = (int)serializer.Deserialize(outStream);
                            // A negative count skips the loop. A count larger than the number of
                            // stored objects makes Deserialize throw, which lands in the catch.
                            for (var i = 0; i != count; ++i)
                            {
                                docs.Add((ModuleMfpView.DocumentInfo)serializer.Deserialize(outStream));
                            }

                            ((ModuleMfpView)m_view).OpenDocuments = docs;                            
                        }

                        // This flag is set only on success. After a failed read the file is
                        // deleted, so the next Loaded stops at the File.Exists check.
                        m_serializationCompleted = true;
                    }
                    catch (Exception)
                    {
                        //if exception occured while loading the file, just delete the file, so that a corrupted file is not read again
                        if (File.Exists(fileName))
                            File.Delete(fileName);
                    }
                };
            // This is resolved last, after the handlers are attached, and the KeyStoreSwModel
            // property only returns this instance.
            m_keyStoreSwModel = m_container.Resolve<KeyStoreSwModelContainer>();
        }

        /// <summary>
        /// The model of a tree entry, or null for an entry without one.
        /// </summary>
        public BaseModel GetModel(string commandName)
        {
            BaseModel model;
            // TryGetValue means an unknown name, such as a key written without its trailing space,
            // gives null instead of throwing.
            return m_mfpModels.TryGetValue(commandName, out model) ? model : null;
        }

        public String ID
        {
            get
            {
                // The shutdown handler compares the current page ID with this same value to decide
                // whether to save.
                return "Plus";
            }
        }

        public Single Position
        {
            get
            {
                return 20;
            }
        }

        public Object View
        {
            get { return m_view; }
        }

        #region IModuleMfpPresenterModel Members

        public String Product
        {
            get { return "MIFARE"; }
        }

        public IMfpCommandTreeViewModel TreeViewModel
        {
            get { return m_treeViewModel; }
        }

        /// <summary>
        /// The tree members here are forwarded to m_treeViewModel, so this class can act as
        /// IMfpCommandTreeViewModel without holding tree state of its own.
        /// </summary>
        public ReadOnlyCollection<MfpCommandViewModel> FirstCommand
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

        public KeyStoreSwModelContainer KeyStoreSwModel
        {
            get { return m_keyStoreSwModel; }
        }

        public ISL0Model SL0Model
        {
            // The indexer throws if the key is absent, which the constructor rules out. The `as`
            // cast yields null if the stored model does not implement the interface.
            get { return m_mfpModels["Security Level 0"] as ISL0Model; }
        }

        public ISL1Model SL1Model
        {
            get { return m_mfpModels["Security Level 1"] as ISL1Model; }
        }

        public ISL2Model SL2Model
        {
            get { return m_mfpModels["Security Level 2"] as ISL2Model; }
        }

        public ISL3Model SL3Model
        {
            get { return m_mfpModels["Security Level 3"] as ISL3Model; }
        }

        public IVirtualCardModel VCModel
        {
            get { return m_mfpModels["Virtual Card"] as IVirtualCardModel; }
        }

        public ICheckSecurityLevelModel CheckSecurityLevelModel
        {
            get { return m_mfpModels["Check Security Level"] as ICheckSecurityLevelModel; }
        }

        public ISL0EV1Model SL0EV1Model
        {
            // This trailing-space key is separate from the entry behind SL0Model.
            get { return m_mfpModels["Security Level 0 "] as ISL0EV1Model; }
        }

        public ISL1EV1Model SL1EV1Model
        {
            get { return m_mfpModels["Security Level 1 "] as ISL1EV1Model; }
        }

        public ISL3EV1Model SL3EV1Model
        {
            get { return m_mfpModels["Security Level 3 "] as ISL3EV1Model; }
        }

        public ISSAuthModel SSAuthModel
        {
            get { return m_mfpModels["Sector Switch"] as ISSAuthModel; }
        }

        public IVirtualCardEV1Model VCEV1Model
        {
            get { return m_mfpModels["Virtual Card "] as IVirtualCardEV1Model; }
        }

        public IGetVersionEV1Model getVersionEV1Model
        {
            get { return m_mfpModels["Get Version"] as IGetVersionEV1Model; }
        }

        public IChangeKeyEV1Model changeKeyEV1Model
        {
            get { return m_mfpModels["Change Key"] as IChangeKeyEV1Model; }
        }

        public IDecryptReaderIdModel decryptReaderIdModel
        {
            get { return m_mfpModels["Decrypt ReaderID"] as IDecryptReaderIdModel; }
        }

        public ICalculateTMVModel calculateTMVModel
        {
            get { return m_mfpModels["TMI and TMV"] as ICalculateTMVModel; }
        }

        public IEV1CheckSecurityLevelModel ev1CheckSecurityLevelModel
        {
            get { return m_mfpModels["Check Card Security Level "] as IEV1CheckSecurityLevelModel; }
        }

        public IVerifySignatureModel verifySignatureModel
        {
            get { return m_mfpModels["Originality Check"] as IVerifySignatureModel; }
        }

        public IEV1SetConfModel SetConfModel
        {
            get { return m_mfpModels["GetConfig & SetConfig"] as IEV1SetConfModel; }
        }

        #endregion

        private RelayCommand m_CloseAppCommand;
        /// <summary>
        /// Set by the Loaded handler after a successful read, and nothing in this class clears it.
        /// </summary>
        private bool m_serializationCompleted;
    }
}
