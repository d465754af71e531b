/*
 * Presenter for the ICODE page. It registers itself with the page manager, resolves fifteen named
 * card models from the Unity container into a dictionary, and exposes each through a typed
 * property. At shutdown it writes every model, then the open document count and each document, to
 * one binary file. The first time the view loads it reads them back in the same order. Save and
 * load both walk m_ICodeModels.Values, so the file lines up only while both walks list the same
 * models in the same order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using GALRENIA.Log;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Resources;
using GALRENIA.Modules.Menu.Core;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace GALRENIA.Modules.ModuleICode
{
    public class ModuleICodePresenterModel : IModuleICodePresenterModel, IPage, IICodeCommandTreeViewModel
    {
        #region Private Members

        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleICodeView m_view;
        private readonly IPageManager m_pageManager;
        /// <summary>
        /// Keys are used both as container registration names and as property lookup keys, so they
        /// must match exactly, including the trailing spaces in some names such as "ICODE SLI(X)
        /// Memory ".
        /// </summary>
        private readonly Dictionary<string, object> m_ICodeModels = new Dictionary<string, object>();
        private readonly IProvider m_provider;
        private readonly IICodeCommandTreeViewModel m_treeViewModel;
        private readonly KeyStoreSwModelContainer m_keyStoreSwModel;

        #endregion //Private Members

        #region Constructor
        public ModuleICodePresenterModel(IUnityContainer container,
                                           IEventAggregator eventAggregator, //PRISM main EventAggregator
                                           IModuleICodeView view,
                                           IPageManager pageManager,
                                           IICodeCommandTreeViewModel treeViewModel,
                                           IICodeMessageModel ntagNdefModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_view = view;
            m_pageManager = pageManager;
            // The page joins the manager's list as soon as it is constructed.
            m_pageManager.Pages.Add((IPage)this);
            m_provider = m_container.Resolve<IProvider>("ICodeProvider");

            // Dictionary.Add throws on a duplicate key, so each key may appear only once.
            m_ICodeModels.Add("ISO15693", m_container.Resolve<IISO15693Model>("ISO15693") as BaseModel);
            m_ICodeModels.Add("Inventory", m_container.Resolve<IICodeInventoryModel>("Inventory") as BaseModel);
            m_ICodeModels.Add("ICODE SLI(X) Memory ", m_container.Resolve<IICodeSLIXMemoryModel>("ICODE SLI(X) Memory ") as BaseModel);
            m_ICodeModels.Add("ICODE SLIX Security Settings", m_container.Resolve<IICodeSLIXSecuritySettingsModel>("ICODE SLIX Security Settings") as BaseModel);
            m_ICodeModels.Add("ICODE SLI(X)-S Memory ", m_container.Resolve<IICodeSLIX_S_MemoryModel>("ICODE SLI(X)-S Memory ") as BaseModel);
            m_ICodeModels.Add("ICODE SLI(X)-S Security Settings", m_container.Resolve<IICodeSLIX_S_SecuritySettingsModel>("ICODE SLI(X)-S Security Settings") as BaseModel);
            m_ICodeModels.Add("ICODE SLI(X)-L memory", m_container.Resolve<IICodeSLIX_L_MemoryModel>("ICODE SLI(X)-L memory") as BaseModel);
            m_ICodeModels.Add("ICODE SLI(X)-L Security Settings", m_container.Resolve<IICodeSLIX_L_SecuritySettingsModel>("ICODE SLI(X)-L Security Settings") as BaseModel);
            m_ICodeModels.Add("ICODE SLIX2 Memory ", m_container.Resolve<IICodeSLIX2MemoryModel>("ICODE SLIX2 Memory ") as BaseModel);
            m_ICodeModels.Add("ICODE SLIX2 Security Settings", m_container.Resolve<IICodeSLIX2SecuritySettingsModel>("ICODE SLIX2 Security Settings") as BaseModel);
            m_ICodeModels.Add("ICODE Authenticate ", m_container.Resolve<IICodeDNAAuthenticateModel>("ICODE Authenticate ") as BaseModel);
            m_ICodeModels.Add("ICODE DNA Memory ", m_container.Resolve<IICodeDNAMemoryModel>("ICODE DNA Memory ") as BaseModel);
            m_ICodeModels.Add("ICODE DNA Security Settings", m_container.Resolve<IICodeDNASecuritySettingsModel>("ICODE DNA Security Settings") as BaseModel);
            m_ICodeModels.Add("ICODE ILT Inventory", m_container.Resolve<IICodeILTInventoryModel>("ICODE ILT Inventory") as BaseModel);
            m_ICodeModels.Add("ICODE ILT Memory", m_container.Resolve<IICodeILTMemoryModel>("ICODE ILT Memory") as BaseModel);

            m_treeViewModel = treeViewModel;

            m_view.Model = this;
            // Saves state when the application-wide shutdown command runs. The command object is
            // also kept in m_CloseAppCommand.
            GlobalCompositeCommands.ShutdownCommand.RegisterCommand(m_CloseAppCommand = new RelayCommand(exc =>
            {
                // Same path the Loaded handler reads from.
                string ICodeDataBinary = Strings.APP_DATA_PATH + "\\RFIDDiscover.ICodeData.bin";

                List<object> Serializables = m_ICodeModels.Values.ToList();
                BinaryFormatter serializer = new BinaryFormatter();
                try
                {
                    // FileMode.Create truncates any earlier file, so each shutdown writes a full
                    // new snapshot.
                    using (Stream stream = new FileStream(ICodeDataBinary, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        foreach (object obj in Serializables)
                        {
                            // Each model writes itself through whichever BaseModel type it is. The
                            // load code checks the types in the same way and in the same order.
                            if (obj is GALRENIA.Modules.ModuleISOlayers.BaseModel)
                            {
                                (obj as GALRENIA.Modules.ModuleISOlayers.BaseModel).Serialize(stream, serializer);
                            }
                            else
                            {
                                (obj as GALRENIA.Modules.ModuleICode.BaseModel).Serialize(stream, serializer);
                            }
                        }

                        // The document count goes before the documents because the loader reads
                        // the count first to know how many DocumentInfo records follow.
                        IList<ModuleICodeView.DocumentInfo> documents = ((ModuleICodeView)m_view).OpenDocuments;
                        serializer.Serialize(stream, documents.Count);
                        foreach (ModuleICodeView.DocumentInfo di in documents)
                        {
                            serializer.Serialize(stream, di);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure, including a failed cast of the view, deletes the partly written
                    // file so the next start does not read a truncated stream.
                    if (File.Exists(ICodeDataBinary)) { File.Delete(ICodeDataBinary); }
                }
            }));

            ((ModuleICodeView)m_view).Loaded += (sender, e) =>
            {
                // Loaded can fire more than once, for example when the view is added to the visual
                // tree again. The flag limits restoring to one successful run.
                if (m_serializationCompleted) return;
                string ICodeDataBinary = Strings.APP_DATA_PATH + "\\RFIDDiscover.ICodeData.bin";
                // With no saved file the models keep the state they were constructed with.
                if (!File.Exists(ICodeDataBinary)) return;

                List<object> Serializables = m_ICodeModels.Values.ToList();
                BinaryFormatter serializer = new BinaryFormatter();
                try
                {
                    // Opened with FileShare.None, so no other process can write the file while it
                    // is read.
                    using (Stream stream = new FileStream(ICodeDataBinary, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        foreach (object obj in Serializables)
                        {
                            if (obj is GALRENIA.Modules.ModuleISOlayers.BaseModel)
                            {
                                (obj as GALRENIA.Modules.ModuleISOlayers.BaseModel).Deserialize(stream, serializer);
                            }
                            else
                            {
                                (obj as GALRENIA.Modules.ModuleICode.BaseModel).Deserialize(stream, serializer);
                            }

                        }

                        List<ModuleICodeView.DocumentInfo> lstdocs = new List<ModuleICodeView.DocumentInfo>();
                        // The loop stops when x reaches cnt, e.g. a stored count of 3 reads
                        // exactly three DocumentInfo records.
                        int cnt = (int)serializer.Deserialize(stream);
                        for (int x = 0; x != cnt; ++x)
                        {
                            ModuleICodeView.DocumentInfo newDoc = (ModuleICodeView.DocumentInfo)serializer.Deserialize(stream);
                            lstdocs.Add(newDoc);
                        }
                        ((ModuleICodeView)m_view).OpenDocuments = lstdocs;
                    }

                    // Set only after every model and document was read. A failed attempt leaves it
                    // false, but the file is deleted, so later Loaded events return at the
                    // File.Exists check.
                    m_serializationCompleted = true;
                }
                catch (Exception)
                {
                    // A file that cannot be read back is deleted so the same failure does not
                    // repeat on every load.
                    if (File.Exists(ICodeDataBinary)) { File.Delete(ICodeDataBinary); }
                }
            };

            // Resolved at the end of the constructor and exposed unchanged through
            // KeyStoreSwModel.
            KeyStoreSwModelContainer keyStoreSwModel = m_container.Resolve<KeyStoreSwModelContainer>();
            m_keyStoreSwModel = keyStoreSwModel;
        }

        #endregion //Constructor

        #region IViewNavigatorModel Interface Implementation

        public String ID
        {
            // Page identifier reported to the page manager.
            get { return "ICODE"; }
        }

        public float Position
        {
            // Fixed value 40 reported to the page manager.
            get { return 40; }
        }

        public object View
        {
            get { return m_view; }
        }

        public string Product
        {
            get { return "ICODE"; }
        }
        public string LogoPath
        {
            // WPF pack URI for a logo image inside the Resources assembly.
            get { return @"/GALRENIA.Resources;component/Images/ICODE_Logo.jpg"; }
        }

        #endregion //IViewNavigatorModel Interface Implementation
        private RelayCommand m_CloseAppCommand;
        /// <summary>
        /// Starts false. The Loaded handler sets it after a complete restore.
        /// </summary>
        bool m_serializationCompleted;


        public IICodeCommandTreeViewModel TreeViewModel
        {
            get { return m_treeViewModel; }
        }

        /// <summary>
        /// The tree view members pass straight through to the injected tree view model.
        /// </summary>
        public ReadOnlyCollection<ICodeCommandViewModel> FirstCommand
        {
            get { return m_treeViewModel.FirstCommand; }
        }

        public ICommand SearchCommand
        {
            get { return m_treeViewModel.SearchCommand; }
        }

        public string SearchText
        {
            get { return m_treeViewModel.SearchText; }
            // The setter writes through, so search text lives only in the tree view model.
            set { m_treeViewModel.SearchText = value; }
        }

        public KeyStoreSwModelContainer KeyStoreSwModel
        {
            get
            {
                return m_keyStoreSwModel;
            }
        }

        #region ICode Commands

        /// <summary>
        /// Each getter looks up its fixed key. A renamed key throws KeyNotFoundException, and a
        /// stored model of another type makes the as cast return null.
        /// </summary>
        public IISO15693Model ISO15693Model
        {
            get { return m_ICodeModels["ISO15693"] as IISO15693Model; }
        }

        public IICodeInventoryModel ICodeInventoryModel
        {
            get
            {
                // Same model instance that CardDetectorMediator receives as its inventory model
                // when both come from the same registration.
                return m_ICodeModels["Inventory"] as IICodeInventoryModel;
            }
        }

        public IICodeSLIXMemoryModel ICodeSlixMemoryModel
        {
            get { return m_ICodeModels["ICODE SLI(X) Memory "] as IICodeSLIXMemoryModel; }
        }

        public IICodeSLIXSecuritySettingsModel ICodeSlixSecuritySettingsModel
        {
            get { return m_ICodeModels["ICODE SLIX Security Settings"] as IICodeSLIXSecuritySettingsModel; }
        }

        public IICodeSLIX_S_MemoryModel ICodeSlix_S_MemoryModel
        {
            get { return m_ICodeModels["ICODE SLI(X)-S Memory "] as IICodeSLIX_S_MemoryModel; }
        }

        public IICodeSLIX_S_SecuritySettingsModel ICodeSlix_S_SecuritySettingsModel
        {
            get { return m_ICodeModels["ICODE SLI(X)-S Security Settings"] as IICodeSLIX_S_SecuritySettingsModel; }
        }

        public IICodeSLIX_L_MemoryModel ICodeSlix_L_MemoryModel
        {
            get { return m_ICodeModels["ICODE SLI(X)-L memory"] as IICodeSLIX_L_MemoryModel; }
        }

        public IICodeSLIX_L_SecuritySettingsModel ICodeSlix_L_SecuritySettingsModel
        {
            get { return m_ICodeModels["ICODE SLI(X)-L Security Settings"] as IICodeSLIX_L_SecuritySettingsModel; }
        }

        public IICodeSLIX2MemoryModel ICodeSlix2MemoryModel
        {
            get { return m_ICodeModels["ICODE SLIX2 Memory "] as IICodeSLIX2MemoryModel; }
        }

        public IICodeSLIX2SecuritySettingsModel ICodeSlix2SecuritySettingsModel
        {
            get { return m_ICodeModels["ICODE SLIX2 Security Settings"] as IICodeSLIX2SecuritySettingsModel; }
        }

        public IICodeDNAAuthenticateModel ICodeDNAAuthenticateModel
        {
            get { return m_ICodeModels["ICODE Authenticate "] as IICodeDNAAuthenticateModel; }
        }

        public IICodeDNAMemoryModel ICodeDNAMemoryModel
        {
            get { return m_ICodeModels["ICODE DNA Memory "] as IICodeDNAMemoryModel; }
        }

        public IICodeDNASecuritySettingsModel ICodeDNASecuritySettingsModel
        {
            get { return m_ICodeModels["ICODE DNA Security Settings"] as IICodeDNASecuritySettingsModel; }
        }

        public IICodeILTInventoryModel ICodeILTInventoryModel
        {
            get { return m_ICodeModels["ICODE ILT Inventory"] as IICodeILTInventoryModel; }
        }

        public IICodeILTMemoryModel ICodeILTMemoryModel
        {
            get { return m_ICodeModels["ICODE ILT Memory"] as IICodeILTMemoryModel; }
        }

        #endregion ICode Commands
    }
}
