/*
 * Holds the MIFARE Classic module's menu state as bindable properties and commands. Toggle
 * commands flip boolean switches, and each guarded setter raises PropertyChanged only on a real
 * change. The timing-mode command writes the FDT/OT choice to both this model and the shared
 * CommObjects singleton, calls AccessRwdDao and logs the result to the history. Profile-open and
 * page-selected events pull the FDT/OT flags back from CommObjects, so the check marks follow
 * state set elsewhere. RecentFileModel entries call back into their owning model to mark
 * themselves selected.
 */
using System;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.ComponentModel;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.PageManager.Core;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using ActionService;
using GALRENIA.History;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ProfileManager.Core;

namespace GALRENIA.Modules.ModuleMfc
{
    public class MfcMenuModel : INotifyPropertyChanged, IMfcMenuModel
    {
        /// <summary>
        /// Not used at construction; ExecuteCommandTimingMode resolves IMICOREModel from it on each
        /// run.
        /// </summary>
        private IUnityContainer m_container;
        private IEventAggregator m_eventAggregator;
        /// <summary>
        /// Created directly here rather than resolved from the container; in this class only
        /// CanExecuteTimingMode queries it.
        /// </summary>
        private IMfcDao m_mfcService;

        public MfcMenuModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            this.m_container = container;
            this.m_eventAggregator = eventAggregator;
            this.m_mfcService = new ActionService.ActionService();
            // Both events are handled on the UI thread, so the PropertyChanged notifications that
            // follow are raised on that thread. Passing true keeps a strong reference to the
            // handler, so the subscription lasts even if nothing else holds this model.
            m_eventAggregator.GetEvent<OpenProfileEvent>().Subscribe(OnFDTOTChange, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<PageSelectedEvent>().Subscribe(OnFDTOTChange, ThreadOption.UIThread, true);
        }

        /// <summary>
        /// Set from outside this class; a value of zero or less disables CloseAllDocumentsCommand.
        /// Like the other guarded setters here, an equal value returns early and raises nothing.
        /// </summary>
        public int NumberOfDocuments
        {
            get { return m_numberOfDocuments; }
            set
            {
                if (m_numberOfDocuments == value)
                    return;
                m_numberOfDocuments = value;
                OnPropertyChanged("NumberOfDocuments");
            }
        }
        public bool CommandSelectionEnabled
        {
            get { return m_commandSelectionEnabled; }
            set
            {
                if (m_commandSelectionEnabled == value)
                    return;
                m_commandSelectionEnabled = value;
                OnPropertyChanged("CommandSelectionEnabled");
            }
        }
        public bool LoggingEnabled
        {
            get { return m_loggingEnabled; }
            set
            {
                if (m_loggingEnabled == value)
                    return;
                m_loggingEnabled = value;
                OnPropertyChanged("LoggingEnabled");
            }
        }
        public bool HistoryEnabled
        {
            get { return m_historyEnabled; }
            set
            {
                if (m_historyEnabled == value)
                    return;
                m_historyEnabled = value;
                OnPropertyChanged("HistoryEnabled");
            }
        }
        /// <summary>
        /// Getter only, so bindings see the same collection for the model's whole life. Changes are
        /// made to its contents, which ObservableCollection reports on its own.
        /// </summary>
        public ObservableCollection<RecentFileModel> RecentFiles { get { return m_recentFiles; } }
        /// <summary>
        /// A RecentFileModel's OpenDocumentCommand sets this to the entry that was invoked, and
        /// listeners react through PropertyChanged.
        /// </summary>
        public RecentFileModel SelectedRecentFile
        {
            get { return m_selectedRecentFile; }
            set
            {
                if (m_selectedRecentFile == value)
                    return;
                m_selectedRecentFile = value;
                OnPropertyChanged("SelectedRecentFile");
            }
        }
        public bool KeyStoreEnabled
        {
            get { return m_keyStoreEnabled; }
            set
            {
                if (m_keyStoreEnabled == value)
                    return;
                m_keyStoreEnabled = value;
                OnPropertyChanged("KeyStoreEnabled");
            }
        }
        public bool LoadKeyFile
        {
            get { return m_loadKeyFile; }
            set
            {
                if (m_loadKeyFile == value)
                    return;
                m_loadKeyFile = value;
                OnPropertyChanged("LoadKeyFile");
            }
        }
        public bool SaveKeyFile
        {
            get { return m_saveKeyFile; }
            set
            {
                if (m_saveKeyFile == value)
                    return;
                m_saveKeyFile = value;
                OnPropertyChanged("SaveKeyFile");
            }
        }
        /// <summary>
        /// The switch properties are flipped by the matching commands below. Each run inverts the
        /// current value, so two runs bring it back to where it started.
        /// </summary>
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
            get { return m_HistorySwitch; }
            set
            {
                if (m_HistorySwitch == value)
                    return;
                m_HistorySwitch = value;
                OnPropertyChanged("HistorySwitch");
            }
        }
        public bool LogSwitch
        {
            get { return m_LogSwitch; }
            set
            {
                if (m_LogSwitch == value)
                    return;
                m_LogSwitch = value;
                OnPropertyChanged("LogSwitch");
            }
        }

        /// <summary>
        /// Nullable to suit check-state bindings. Unlike the switches, these four setters raise
        /// PropertyChanged on every assignment, even an unchanged one, so OnFDTOTChange always
        /// refreshes the view.
        /// </summary>
        public bool? IsFDTChecked
        {
            get { return m_IsFDTChecked; }
            set { m_IsFDTChecked = value; OnPropertyChanged("IsFDTChecked"); }
        }

        public bool? IsOTChecked
        {
            get { return m_IsOTChecked; }
            set { m_IsOTChecked = value; OnPropertyChanged("IsOTChecked"); }
        }

        public bool? IsFDTEnabled
        {
            get { return m_IsFDTEnabled; }
            set { m_IsFDTEnabled = value; OnPropertyChanged("IsFDTEnabled"); }
        }

        public bool? IsOTEnabled
        {
            get { return m_IsOTEnabled; }
            set { m_IsOTEnabled = value; OnPropertyChanged("IsOTEnabled"); }
        }

        #region Commands
        public ICommand CloseAllDocumentsCommand
        {
            // Each command is built on first read and cached, so every binding gets the same
            // instance. This one pairs its action with CanExecuteCloseAllDocuments.
            get { return m_closeAllDocumentsCommand ?? (m_closeAllDocumentsCommand = new RelayCommand(ExecuteCloseAllDocuments, CanExecuteCloseAllDocuments)); }
        }
        public ICommand CommandSelectionEnabledCommand
        {
            get
            {
                // The lambda ignores its parameter and only inverts CommandSelectionSwitch; it
                // never touches CommandSelectionEnabled.
                return m_commandSelectionEnabledCommand ?? (m_commandSelectionEnabledCommand = new RelayCommand(exc =>
                {
                    CommandSelectionSwitch = !CommandSelectionSwitch;
                }));
            }
        }
        public ICommand HistoryEnabledCommand
        {
            get
            {
                return m_historyEnabledCommand ?? (m_historyEnabledCommand = new RelayCommand(exc =>
                {
                    HistorySwitch = !HistorySwitch;
                }));
            }
        }
        public ICommand KeyStoreCommand
        {
            get
            {
                return m_KeyStoreCommand ?? (m_KeyStoreCommand = new RelayCommand(exc =>
                {
                    KeyStoreEnabled = !KeyStoreEnabled;
                }));
            }
        }
        public ICommand LoadKeyFileCommand
        {
            get
            {
                return m_LoadKeyFileCommand ?? (m_LoadKeyFileCommand = new RelayCommand(exc =>
                {
                    LoadKeyFile = !LoadKeyFile;
                }));
            }
        }
        public ICommand SaveKeyFileCommand
        {
            get
            {
                return m_SaveKeyFileCommand ?? (m_SaveKeyFileCommand = new RelayCommand(exc =>
                {
                    SaveKeyFile = !SaveKeyFile;
                }));
            }
        }
        public ICommand LogEnabledCommand
        {
            get
            {
                return m_LogEnabledCommand ?? (m_LogEnabledCommand = new RelayCommand(exc =>
                {
                    LogSwitch = !LogSwitch;
                }));
            }
        }
        public ICommand CommandTimingMode
        {
            // Enabled only while the MFC service reports that it can execute commands; the command
            // parameter chooses the timing mode.
            get { return m_CommandTimingMode ?? (m_CommandTimingMode = new RelayCommand(ExecuteCommandTimingMode, CanExecuteTimingMode)); }
        }

        private bool CanExecuteCloseAllDocuments(object arg)
        {
            return m_numberOfDocuments > 0;
        }
        private void ExecuteCloseAllDocuments(object arg)
        {
            // Assigns -1, which raises a NumberOfDocuments change for listeners. Since -1 is not
            // above zero, CanExecuteCloseAllDocuments then returns false. If the count is already
            // -1, nothing is raised.
            this.NumberOfDocuments = -1;
        }
        private bool CanExecuteTimingMode(object arg)
        {
            return m_mfcService.CanExecuteCommands();
        }
        private void ExecuteCommandTimingMode(object arg)
        {
            // This is a direct cast, so a non-string parameter throws InvalidCastException. A null
            // passes the cast and falls to the default branch, because a null string matches no
            // case label.
            var str = (string)arg;
            RwdData rwd = null;
            // Each branch keeps the local check flags and the CommObjects flags in step, so
            // OnFDTOTChange later reads back the same choice. Any value other than "OT", including
            // an unknown string, selects FDT exactly as "FDT" does.
            switch (str)
            {
                case ("FDT"):
                    IsFDTChecked = true;
                    IsOTChecked = false;
                    CommObjects.Instance.FDT_CHECKED = true;
                    CommObjects.Instance.OT_CHECKED = false;
                    rwd = AccessRwdDao.SetFDT();
                    break;
                case ("OT"):
                    IsFDTChecked = false;
                    IsOTChecked = true;
                    CommObjects.Instance.FDT_CHECKED = false;
                    CommObjects.Instance.OT_CHECKED = true;
                    rwd = AccessRwdDao.SetOT();
                    break;
                default:
                    IsFDTChecked = true;
                    IsOTChecked = false;
                    CommObjects.Instance.FDT_CHECKED = true;
                    CommObjects.Instance.OT_CHECKED = false;
                    rwd = AccessRwdDao.SetFDT();
                    break;
            }

            // Resolved on every run. ModeOfTime follows from the new check state: for example,
            // parameter "OT" leaves IsFDTChecked false and yields "ProcessingTime(OT)".
            var cc = m_container.Resolve<IMICOREModel>();
            cc.ModeOfTime = IsFDTChecked == true ? "ProcessingTime(FDT)" : "ProcessingTime(OT)";

            // A null result from AccessRwdDao is logged with status -1 cast to HistoryStatus and
            // with empty error and time text. Otherwise the result's status, error message and
            // processing time are passed. The mode label is "FDT" or "OT", taken from
            // IsFDTChecked.
            SingletonHistory.Instance.ShowMessage((HistoryStatus)(rwd == null ? -1 : rwd.Status), (rwd == null ? string.Empty : rwd.ErrorMessage), string.Empty, IsFDTChecked == true ? "FDT" : "OT", (rwd == null ? string.Empty : rwd.ProcessingTime), cc.ModeOfTime ,string.Empty, string.Empty);
        }

        /// <summary>
        /// Copies all four FDT/OT flags from the shared CommObjects singleton whenever a profile
        /// opens or a page is selected, and ignores the event payload. These setters have no
        /// equality guard, so each call raises four notifications.
        /// </summary>
        private void OnFDTOTChange(object obj)
        {
            IsFDTChecked = CommObjects.Instance.FDT_CHECKED;
            IsOTChecked = CommObjects.Instance.OT_CHECKED;
            IsFDTEnabled = CommObjects.Instance.FDT_ENABLED;
            IsOTEnabled = CommObjects.Instance.OT_ENABLED;
        }
        #endregion

        #region RecentFileModel Class
        /// <summary>
        /// One menu entry for a recent document. It keeps a reference to the owning model so that
        /// its command can set that model's SelectedRecentFile.
        /// </summary>
        public class RecentFileModel
        {
            public RecentFileModel(int index, string documentName, IMfcMenuModel mfcMenuModel)
            {
                m_index = index;
                m_documentName = documentName;
                // The 'as' cast stores null unless the passed model is an MfcMenuModel, and
                // OpenDocumentCommand dereferences this field, so callers must pass an
                // MfcMenuModel instance.
                m_mfcMenuModel = mfcMenuModel as MfcMenuModel;
            }

            /// <summary>
            /// Menu label: for example, index 2 and name "card.mfc" give "2 - card.mfc". This class
            /// raises no change notifications, so a bound label does not update when Index is
            /// reassigned later.
            /// </summary>
            public string MenuItemContent { get { return string.Format("{0} - {1}", m_index, m_documentName); } }
            public string DocumentName { get { return m_documentName; } }
            public int Index { get { return m_index; } set { this.m_index = value; } }
            public ICommand OpenDocumentCommand
            {
                get
                {
                    // Executing marks this entry as the owner's selection. The can-execute check
                    // reads the owner's RecentFiles count, so every entry is disabled while that
                    // collection is empty.
                    return m_openDocumentCommand ?? (m_openDocumentCommand = new RelayCommand(exc =>
                    {
                        m_mfcMenuModel.SelectedRecentFile = this;
                    }, can_exc => { return m_mfcMenuModel.RecentFiles.Count > 0; }));
                }
            }

            /// <summary>
            /// Returns only the name, without the index prefix that MenuItemContent adds.
            /// </summary>
            public override string ToString()
            {
                return this.DocumentName;
            }

            private int m_index;
            private string m_documentName;
            private MfcMenuModel m_mfcMenuModel;

            private RelayCommand m_openDocumentCommand;
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Backing fields for the properties above. The three flags CommandSelection, Logging and
        /// History start out enabled (true), while the switches, key-store and key-file flags, and
        /// FDT/OT states start false.
        /// </summary>
        private int m_numberOfDocuments;
        private bool m_commandSelectionEnabled = true;
        private bool m_loggingEnabled = true;
        private bool m_historyEnabled = true;
        private ObservableCollection<RecentFileModel> m_recentFiles = new ObservableCollection<RecentFileModel>();
        private RecentFileModel m_selectedRecentFile;
        private bool m_keyStoreEnabled;
        private bool m_loadKeyFile;
        private bool m_saveKeyFile;
        private bool m_CommandSelectionSwitch;
        private bool m_HistorySwitch;
        private bool m_LogSwitch;
        bool? m_IsFDTChecked = false;
        bool? m_IsOTChecked = false;
        bool? m_IsFDTEnabled = false;
        bool? m_IsOTEnabled = false;

        private RelayCommand m_closeAllDocumentsCommand;
        private RelayCommand m_commandSelectionEnabledCommand;
        private RelayCommand m_historyEnabledCommand;
        private RelayCommand m_KeyStoreCommand;
        private RelayCommand m_LoadKeyFileCommand;
        private RelayCommand m_SaveKeyFileCommand;
        private RelayCommand m_LogEnabledCommand;
        private RelayCommand m_CommandTimingMode;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the event to a local first, so a handler removed by another thread between the
        /// null check and the call cannot cause a null invocation.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
