/*
 * Backs a DESFire menu and toolbar as a bindable view model. Its boolean flags and switches raise
 * PropertyChanged only when their value actually changes, and most of the lazily created
 * RelayCommands just invert one of those flags. The timing-mode command is the one with wider
 * effects: it writes the FDT/OT choice into the shared CommObjects singleton, asks AccessRwdDao to
 * switch modes, stores the mode text on the container-resolved IMICOREModel and reports the result
 * to SingletonHistory. OnFDTOTChange works the other way, copying that singleton state back into
 * the checked and enabled properties whenever a profile is opened or a page is selected. Nested
 * RecentFileModel entries hold a reference back to this model so they can mark themselves as the
 * selected recent file.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using ActionService;
using Fasterflect;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.History;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// View model that WPF menu and toolbar items bind to through its properties and ICommand
    /// members, with INotifyPropertyChanged driving the UI updates.
    /// </summary>
    public class DESFireMenuModel : INotifyPropertyChanged, IDESFireMenuModel
    {
        private readonly IUnityContainer m_container;

        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Used only to decide whether the timing-mode command can run.
        /// </summary>
        private readonly IDesDao m_desService;

        private RelayCommand m_closeAllDocumentsCommand;



        private RelayCommand m_commandSelectionEnabledCommand;

        /// <summary>
        /// Starts true, like m_loggingEnabled and m_historyEnabled, while the toolbar switch fields
        /// below start false.
        /// </summary>
        private bool m_commandSelectionEnabled = true;

        private RelayCommand m_historyEnabledCommand;



        // Keystore Selection
        private RelayCommand m_KeyStoreCommand;

        private RelayCommand m_LoadKeyFileCommand;

        private RelayCommand m_LogEnabledCommand;

        private RelayCommand m_SaveKeyFileCommand;

        private RelayCommand m_CommandTimingMode;

        private bool m_loggingEnabled = true;

        private int m_numberOfDocuments;

        private RecentFileModel m_selectedRecentFile;

        private bool m_historyEnabled = true;

        /// <summary>
        /// Created once and never replaced; bindings always see this same instance and follow its
        /// Add and Remove notifications.
        /// </summary>
        private ObservableCollection<RecentFileModel> m_recentFiles = new ObservableCollection<RecentFileModel>();

        private bool m_keyStoreEnabled;

        private bool m_loadKeyFile;

        private bool m_saveKeyFile;

        // ToolBar Controls

        private bool m_CommandSelectionSwitch;

        private bool m_HistorySwitch;

        private bool m_LogSwitch;

        /// <summary>
        /// These four nullable flags start false. Their setters have no equality guard, so every
        /// assignment raises PropertyChanged, even when the value has not changed.
        /// </summary>
        private bool? m_IsFDTChecked = false;
        private bool? m_IsOTChecked = false;
        private bool? m_IsFDTEnabled = false;
        private bool? m_IsOTEnabled = false;

        public DESFireMenuModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Builds a concrete ActionService here rather than resolving one from the container.
            m_desService = new ActionService.ActionService();

            // Both events go to the same handler on the UI thread. Passing true for
            // keepSubscriberReferenceAlive makes the Prism aggregator hold a strong reference,
            // which keeps this model alive for as long as the subscription exists.
            m_eventAggregator.GetEvent<OpenProfileEvent>().Subscribe(OnFDTOTChange, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<PageSelectedEvent>().Subscribe(OnFDTOTChange, ThreadOption.UIThread, true);
        }

        #region Public Properties

        /// <summary>
        /// Number of open DocumentModels
        /// </summary>
        public int NumberOfDocuments
        {
            get { return m_numberOfDocuments; }
            set
            {
                // Because of this guard, assigning the current count raises no notification.
                // ExecuteCloseAllDocuments relies on the guard when it writes -1.
                if (m_numberOfDocuments == value)
                    return;

                m_numberOfDocuments = value;
                OnPropertyChanged("NumberOfDocuments");
            }
        }

        public bool CommandSelectionEnabled
        {
            get
            {
                return m_commandSelectionEnabled;
            }
            set
            {
                if (m_commandSelectionEnabled == value)
                {
                    return;
                }

                m_commandSelectionEnabled = value;
                OnPropertyChanged("CommandSelectionEnabled");
            }
        }

        public bool LoggingEnabled
        {
            get
            {
                return m_loggingEnabled;
            }
            set
            {
                if (m_loggingEnabled == value)
                {
                    return;
                }

                m_loggingEnabled = value;
                OnPropertyChanged("LoggingEnabled");
            }
        }

        public bool HistoryEnabled
        {
            get
            {
                return m_historyEnabled;
            }
            set
            {
                if (m_historyEnabled == value)
                {
                    return;
                }

                m_historyEnabled = value;
                OnPropertyChanged("HistoryEnabled");
            }
        }

        /// <summary>
        /// Exposed read-only, so callers change the contents of the collection but cannot replace
        /// it.
        /// </summary>
        public ObservableCollection<RecentFileModel> RecentFiles
        {
            get { return m_recentFiles; }
        }

        public RecentFileModel SelectedRecentFile
        {
            get { return m_selectedRecentFile; }
            set
            {
                // RecentFileModel does not override equality, so this is a reference comparison.
                // Picking the same entry twice in a row raises no second notification.
                if (m_selectedRecentFile == value)
                    return;

                m_selectedRecentFile = value;
                OnPropertyChanged("SelectedRecentFile");
            }
        }

        public bool KeyStoreEnabled
        {
            get
            {
                return m_keyStoreEnabled;
            }
            set
            {
                if (m_keyStoreEnabled == value)
                {
                    return;
                }

                m_keyStoreEnabled = value;
                OnPropertyChanged("KeyStoreEnabled");
            }
        }

        public bool LoadKeyFile
        {
            get
            {
                return m_loadKeyFile;
            }
            set
            {
                if (m_loadKeyFile == value)
                {
                    return;
                }

                m_loadKeyFile = value;
                OnPropertyChanged("LoadKeyFile");
            }
        }

        public bool SaveKeyFile
        {
            get
            {
                return m_saveKeyFile;
            }
            set
            {
                if (m_saveKeyFile == value)
                {
                    return;
                }

                m_saveKeyFile = value;
                OnPropertyChanged("SaveKeyFile");
            }
        }

        public bool CommandSelectionSwitch
        {
            get { return m_CommandSelectionSwitch; }
            set
            {
                if (m_CommandSelectionSwitch == value)
                    return;

                m_CommandSelectionSwitch = value;
                OnPropertyChanged("CommandSelectionSwitch");
            }
        }

        public bool HistorySwitch
        {
            get
            {
                return m_HistorySwitch;
            }

            set
            {
                if (m_HistorySwitch == value)
                {
                    return;
                }

                m_HistorySwitch = value;
                OnPropertyChanged("HistorySwitch");
            }
        }

        public bool LogSwitch
        {
            get
            {
                return m_LogSwitch;
            }
            set
            {
                if (m_LogSwitch == value)
                {
                    return;
                }

                m_LogSwitch = value;
                OnPropertyChanged("LogSwitch");
            }
        }

        /// <summary>
        /// The checked state mirrors CommObjects.Instance.FDT_CHECKED. It is set by
        /// ExecuteCommandTimingMode and refreshed by OnFDTOTChange.
        /// </summary>
        public bool? IsFDTChecked
        {
            get {return m_IsFDTChecked;}
            set
            {
                m_IsFDTChecked = value;
                OnPropertyChanged("IsFDTChecked");
            }
        }

        public bool? IsOTChecked
        {
            get { return m_IsOTChecked; }
            set
            {
                m_IsOTChecked = value;
                OnPropertyChanged("IsOTChecked");
            }
        }

        public bool? IsFDTEnabled
        {
            get { return m_IsFDTEnabled; }
            set
            {
                m_IsFDTEnabled = value;
                OnPropertyChanged("IsFDTEnabled");
            }
        }

        public bool? IsOTEnabled
        {
            get { return m_IsOTEnabled; }
            set
            {
                m_IsOTEnabled = value;
                OnPropertyChanged("IsOTEnabled");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Built on the first get and then cached, so every binding shares one instance. It is
        /// enabled only while NumberOfDocuments is above zero.
        /// </summary>
        public ICommand CloseAllDocumentsCommand
        {
            get
            {
                return m_closeAllDocumentsCommand
                       ?? (m_closeAllDocumentsCommand =
                           new RelayCommand(ExecuteCloseAllDocuments, CanExecuteCloseAllDocuments));
            }
        }



        /// <summary>
        /// The command parameter is ignored. The command toggles CommandSelectionSwitch, not
        /// CommandSelectionEnabled.
        /// </summary>
        public ICommand CommandSelectionEnabledCommand
        {
            get
            {
                return m_commandSelectionEnabledCommand
                       ?? (m_commandSelectionEnabledCommand =
                           new RelayCommand(exc =>
                                                {
                                                    CommandSelectionSwitch = !CommandSelectionSwitch;
                                                }));
            }
        }

        /// <summary>
        /// Toggles HistorySwitch, not HistoryEnabled.
        /// </summary>
        public ICommand HistoryEnabledCommand
        {
            get
            {
                return m_historyEnabledCommand
                       ?? (m_historyEnabledCommand =
                           new RelayCommand(exc =>
                                                {
                                                    HistorySwitch = !HistorySwitch;
                                                }));
            }
        }



        /// <summary>
        /// KeyStoreCommand, LoadKeyFileCommand and SaveKeyFileCommand each invert their flag.
        /// Repeated executions therefore alternate between true and false, and each execution
        /// raises a change notification.
        /// </summary>
        public ICommand KeyStoreCommand
        {
            get
            {
                return m_KeyStoreCommand
                       ?? (m_KeyStoreCommand =
                           new RelayCommand(exc =>
                                                {
                                                    KeyStoreEnabled = !KeyStoreEnabled;
                                                }));
            }
        }

        public ICommand LoadKeyFileCommand
        {
            get
            {
                return m_LoadKeyFileCommand
                       ?? (m_LoadKeyFileCommand =
                           new RelayCommand(exc =>
                                                {
                                                    LoadKeyFile = !LoadKeyFile;
                                                }));
            }
        }

        public ICommand SaveKeyFileCommand
        {
            get
            {
                return m_SaveKeyFileCommand
                       ?? (m_SaveKeyFileCommand =
                           new RelayCommand(exc =>
                                                {
                                                    SaveKeyFile = !SaveKeyFile;
                                                }));
            }
        }

        /// <summary>
        /// Toggles LogSwitch, not LoggingEnabled.
        /// </summary>
        public ICommand LogEnabledCommand
        {
            get
            {
                return m_LogEnabledCommand
                       ?? (m_LogEnabledCommand =
                           new RelayCommand(exc =>
                                                {
                                                    LogSwitch = !LogSwitch;
                                                }));
            }
        }

        /// <summary>
        /// Get FDT or OT mode
        /// </summary>
        public ICommand CommandTimingMode
        {
            // Expects a string parameter, "FDT" or "OT". Its availability follows
            // m_desService.CanExecuteCommands().
            get
            {
                return m_CommandTimingMode
                    ?? (m_CommandTimingMode =
                    new RelayCommand(ExecuteCommandTimingMode, CanExecuteTimingMode));
            }
        }

        #endregion end of Commands

        /// <summary>
        /// Reads the field directly, so a count of -1 left by ExecuteCloseAllDocuments disables the
        /// command.
        /// </summary>
        private bool CanExecuteCloseAllDocuments(object arg)
        {
            return m_numberOfDocuments > 0;
        }

        /// <summary>
        /// Can Execute Timing Mode
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanExecuteTimingMode(object arg)
        {
            return m_desService.CanExecuteCommands();
        }

        private void ExecuteCloseAllDocuments(object arg)
        {
            // Writes -1, a value different from any nonnegative document count, so the setter's
            // guard lets it through and NumberOfDocuments is raised. The exception is when the
            // count is already -1. The command then stays disabled until the count is set above
            // zero again.
            NumberOfDocuments = -1;
        }

        /// <summary>
        /// Execute Timing Mode
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteCommandTimingMode(object arg)
        {
            RwdData rwdResp;

            // A null parameter casts to null and falls into the default case, which selects FDT. A
            // parameter that is not a string throws InvalidCastException before any state changes.
            switch((string)arg)
            {
                case "FDT":
                    IsFDTChecked = true;
                    IsOTChecked = false;
                    // Writing to the singleton keeps CommObjects in step with this model, so a
                    // later OnFDTOTChange reads back the same choice.
                    CommObjects.Instance.FDT_CHECKED = true;
                    CommObjects.Instance.OT_CHECKED = false;
                    rwdResp = AccessRwdDao.SetFDT();
                    break;

                case "OT":
                    IsFDTChecked = false;
                    IsOTChecked = true;
                    CommObjects.Instance.FDT_CHECKED = false;
                    CommObjects.Instance.OT_CHECKED = true;
                    rwdResp = AccessRwdDao.SetOT();
                    break;

                // Any unrecognised string, such as "ot" with a different case, is handled exactly
                // like "FDT".
                default:
                    IsFDTChecked = true;
                    IsOTChecked = false;
                    CommObjects.Instance.FDT_CHECKED = true;
                    CommObjects.Instance.OT_CHECKED = false;
                    rwdResp = AccessRwdDao.SetFDT();
                    break;
            }

            // Resolved from the container on every execution and not cached.
            var model = m_container.Resolve<IMICOREModel>();
            // After the switch, IsFDTChecked is always true or false, never null. "FDT", null and
            // unknown parameters give "ProcessingTime(FDT)"; only "OT" gives "ProcessingTime(OT)".
            model.ModeOfTime = IsFDTChecked == true ? "ProcessingTime(FDT)" : "ProcessingTime(OT)";

            // A null response is reported as status -1 cast to HistoryStatus, with an empty error
            // message and an empty processing time. Otherwise the response's Status, ErrorMessage
            // and ProcessingTime are passed through.
            SingletonHistory.Instance.ShowMessage((HistoryStatus)(rwdResp == null ? -1 : rwdResp.Status), 
                rwdResp == null ? string.Empty : rwdResp.ErrorMessage,
                string.Empty,
                IsFDTChecked == true?  "FDT" : "OT",  
                rwdResp == null ? string.Empty : rwdResp.ProcessingTime,  
                model.ModeOfTime,  
                string.Empty,  
                string.Empty); 
        }

        /// <summary>
        /// On FDT OT Change make update
        /// </summary>
        /// <param name="obj"></param>
        private void OnFDTOTChange(object obj)
        {
            // Copies the four flags from the CommObjects singleton whatever the event payload is.
            // This is the only place in the code shown that sets IsFDTEnabled and IsOTEnabled.
            IsFDTChecked = CommObjects.Instance.FDT_CHECKED;
            IsOTChecked = CommObjects.Instance.OT_CHECKED;
            IsFDTEnabled = CommObjects.Instance.FDT_ENABLED;
            IsOTEnabled = CommObjects.Instance.OT_ENABLED;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached. Otherwise it notifies handlers with the given
        /// property name, which must match the property's name exactly for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Nested type: RecentFileModel

        /// <summary>
        /// One entry in the recent-files menu. It holds a menu index, a document name and a
        /// reference back to the owning DESFireMenuModel.
        /// </summary>
        public class RecentFileModel
        {
            private int m_index;
            private string m_documentName;

            private DESFireMenuModel m_desMenuModel;
            private RelayCommand m_openDocumentCommand;

            public RecentFileModel(int index, string documentName, IDESFireMenuModel desMenuModel)
            {
                m_index = index;
                m_documentName = documentName;
                // The as cast leaves the field null for any IDESFireMenuModel implementation other
                // than DESFireMenuModel.
                m_desMenuModel = desMenuModel as DESFireMenuModel;
            }

            public string MenuItemContent
            {
                // Built on each get; for example, index 3 and name "keys.xml" produce "3 -
                // keys.xml".
                get { return string.Format("{0} - {1}", m_index, m_documentName); }
            }

            public string DocumentName
            {
                get { return m_documentName; }
            }

            public int Index
            {
                get { return m_index; }
                // RecentFileModel raises no change notifications, so changing Index does not by
                // itself refresh a bound MenuItemContent.
                set { m_index = value; }
            }

            public ICommand OpenDocumentCommand
            {
                get
                {
                    // Executing the command makes this entry the parent's SelectedRecentFile. The
                    // command is enabled only while the parent's RecentFiles list is non-empty.
                    return m_openDocumentCommand
                           ?? (m_openDocumentCommand =
                               new RelayCommand(exc => { m_desMenuModel.SelectedRecentFile = this; }, can_exc =>
                                                                                                     m_desMenuModel.
                                                                                                         RecentFiles.
                                                                                                         Count > 0));
                }
            }

            /// <summary>
            /// Returns only the document name, without the index that MenuItemContent adds.
            /// </summary>
            public override string ToString()
            {
                return DocumentName;
            }
        }

        #endregion
    }
}
