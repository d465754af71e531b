/*
 * Serves as the view model behind a menu, exposing on/off flags as bindable properties and
 * commands that flip them. Each command is built on first access and cached. The timing-mode
 * command writes the FDT or OT choice both to this model and to the shared CommObjects singleton.
 * It then asks AccessRwdDao to apply the choice, updates the resolved IMICOREModel's ModeOfTime
 * and reports the outcome through SingletonHistory. Open-profile and page-selected events copy the
 * FDT/OT checked and enabled state back from CommObjects, so the menu follows whatever the shared
 * state holds. A nested class represents one recent-file entry, which selects itself on its owner.
 */
namespace GALRENIA.Modules.ModuleSam
{
    using System;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using Microsoft.Practices.Unity;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Composite.Presentation.Events;
    using GALRENIA.Modules.Menu.Core;
    using GALRENIA.Modules.ModuleRwd;
    using GALRENIA.Modules.PageManager.Core;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using ActionService;
    using GALRENIA.History;
    using GALRENIA.Modules.ProfileManager.Core;

    /// <summary>
    /// Setters of the plain flags and of NumberOfDocuments and SelectedRecentFile raise
    /// PropertyChanged only when the value really changes, while the four FDT/OT properties raise
    /// it on every write.
    /// </summary>
    public class SamMenuModel : INotifyPropertyChanged, ISamMenuModel
    {
        private IUnityContainer m_container;
        private IEventAggregator m_eventAggregator;
        private IRwdDao m_rwdService;
        /// <summary>
        /// The enable flags start true and the switch flags below start false, so a first toggle
        /// turns a switch on.
        /// </summary>
        private bool m_commandSelectionEnabled = true;
        private bool m_loggingEnabled = true;
        private bool m_historyEnabled = true;
        private bool m_debugEnabled = true;
        private bool m_helpEnabled = true;
        /// <summary>
        /// Only exposed through a getter and never replaced, so bindings to RecentFiles keep seeing
        /// the same instance while entries are added or removed.
        /// </summary>
        private ObservableCollection<RecentFileModel> m_recentFiles = new ObservableCollection<RecentFileModel>();

        /// <summary>
        /// Each command field stays null until its property is first read, after which the same
        /// instance is returned on every read.
        /// </summary>
        private RelayCommand m_closeAllDocumentsCommand;
        private RelayCommand m_commandSelectionEnabledCommand;
        private RelayCommand m_historyEnabledCommand;
        private RelayCommand m_debugEnabledCommand;
        private RelayCommand m_helpEnabledCommand;
        private RelayCommand m_KeyStoreCommand;
        private RelayCommand m_LoadKeyFileCommand;
        private RelayCommand m_SaveKeyFileCommand;
        private RelayCommand m_LogEnabledCommand;
        private RelayCommand m_CommandTimingMode;

        private int m_numberOfDocuments;
        private bool m_keyStoreEnabled;
        private bool m_loadKeyFile;
        private bool m_saveKeyFile;

        private bool m_CommandSelectionSwitch;
        private bool m_HistorySwitch;
        private bool m_LogSwitch;
        private RecentFileModel m_selectedRecentFile;

        /// <summary>
        /// Nullable so three-state check boxes can bind, but this class only ever writes true or
        /// false into the checked values itself.
        /// </summary>
        private bool? m_IsFDTChecked = false;
        private bool? m_IsOTChecked = false;

        private bool? m_IsFDTEnabled = false;
        private bool? m_IsOTEnabled = false;

        #region Constructors
        /// <summary>
        /// The rwd service is constructed directly rather than resolved from the container and is
        /// used only to decide whether the timing-mode command can run.
        /// </summary>
        public SamMenuModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            this.m_container = container;
            this.m_eventAggregator = eventAggregator;
            m_rwdService = new global::ActionService.ActionService();

            // ThreadOption.UIThread marshals the handler onto the UI thread, and the final true
            // keeps a strong reference, so the aggregator keeps this model subscribed for its own
            // lifetime. Both events go to the same handler, which ignores their payload.
            this.m_eventAggregator.GetEvent<OpenProfileEvent>().Subscribe(OnFDTOTChange, ThreadOption.UIThread, true);
            this.m_eventAggregator.GetEvent<PageSelectedEvent>().Subscribe(OnFDTOTChange, ThreadOption.UIThread, true);
        }
        #endregion

        #region Public Methods

        // Handles number of documents
        public int NumberOfDocuments
        {
            get
            {
                return this.m_numberOfDocuments;
            }

            set
            {
                // The equality guard means writing the current value raises nothing, so a binding
                // that writes the same value back causes no further notification.
                if (this.m_numberOfDocuments != value)
                {
                    this.m_numberOfDocuments = value;
                    this.OnPropertyChanged("NumberOfDocuments");
                }
            }
        }

        // Enables/Disables command listing
        public bool CommandSelectionEnabled
        {
            get
            {
                return m_commandSelectionEnabled;
            }

            set
            {
                if (m_commandSelectionEnabled != value)
                {
                    m_commandSelectionEnabled = value;
                    OnPropertyChanged("CommandSelectionEnabled");
                }
            }
        }

        // Enables/Disables logging
        public bool LoggingEnabled
        {
            get
            {
                return m_loggingEnabled;
            }

            set
            {
                if (m_loggingEnabled != value)
                {
                    m_loggingEnabled = value;
                    OnPropertyChanged("LoggingEnabled");
                }
            }
        }

        // Enables/Disables history tab
        public bool HistoryEnabled
        {
            get
            {
                return m_historyEnabled;
            }

            set
            {
                if (m_historyEnabled != value)
                {
                    m_historyEnabled = value;
                    OnPropertyChanged("HistoryEnabled");
                }
            }
        }

        // Enables/Disables debug tab
        public bool DebugEnabled
        {
            get
            {
                return m_debugEnabled;
            }

            set
            {
                if (m_debugEnabled != value)
                {
                    m_debugEnabled = value;
                    OnPropertyChanged("DebugEnabled");
                }
            }
        }

        // Enables/Disables help tab
        public bool HelpEnabled
        {
            get
            {
                return m_helpEnabled;
            }

            set
            {
                if (m_helpEnabled != value)
                {
                    m_helpEnabled = value;
                    OnPropertyChanged("HelpEnabled");
                }
            }
        }

        // Enables/Disables key store
        public bool KeyStoreEnabled
        {
            get
            {
                return m_keyStoreEnabled;
            }

            set
            {
                if (m_keyStoreEnabled != value)
                {
                    m_keyStoreEnabled = value;
                    OnPropertyChanged("KeyStoreEnabled");
                }
            }
        }

        /// <summary>
        /// Only a flag that LoadKeyFileCommand flips; nothing in this class reads a file.
        /// </summary>
        public bool LoadKeyFile
        {
            get
            {
                return m_loadKeyFile;
            }

            set
            {
                if (m_loadKeyFile != value)
                {
                    m_loadKeyFile = value;
                    OnPropertyChanged("LoadKeyFile");
                }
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
                if (m_saveKeyFile != value)
                {
                    m_saveKeyFile = value;
                    OnPropertyChanged("SaveKeyFile");
                }
            }
        }

        public ObservableCollection<RecentFileModel> RecentFiles
        {
            get
            {
                return m_recentFiles;
            }
        }

         /// <summary>
         /// The comparison is by reference, since RecentFileModel does not override Equals, so
         /// selecting the same entry object twice raises PropertyChanged only once.
         /// </summary>
         public RecentFileModel SelectedRecentFile
        {
            get
            {
                return m_selectedRecentFile;
            }
            set
            {
                if (m_selectedRecentFile != value)
                {
                    m_selectedRecentFile = value;
                    OnPropertyChanged("SelectedRecentFile");
                }
            }
        }

        // Toggled when checkbox is checked/unchecked
        public bool CommandSelectionSwitch
        {
            // Flipped by CommandSelectionEnabledCommand; CommandSelectionEnabled itself is not
            // touched by that command.
            get { return m_CommandSelectionSwitch; }
            set 
            {
                if (m_CommandSelectionSwitch != value)
                {
                    m_CommandSelectionSwitch = value;
                    OnPropertyChanged("CommandSelectionSwitch");
                }
            }
        }

        // Toggled when checkbox is checked/unchecked
        public bool HistorySwitch
        {
            get { return m_HistorySwitch; }
            set 
            {
                if (m_HistorySwitch != value)
                {
                    m_HistorySwitch = value;
                    OnPropertyChanged("HistorySwitch");
                }
            }
        }

        // Toggled when checkbox is checked/unchecked
        public bool LogSwitch
        {
            get { return m_LogSwitch; }
            set 
            {
                if (m_LogSwitch != value)
                {
                    m_LogSwitch = value;
                    OnPropertyChanged("LogSwitch");
                }
            }
        }        

        #region FDT/OT

        /// <summary>
        /// No equality guard here, so OnFDTOTChange refreshes every binding on each event even when
        /// CommObjects has not changed.
        /// </summary>
        public bool? IsFDTChecked
        {
            get { return m_IsFDTChecked; }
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
        public ICommand CloseAllDocumentsCommand
        {
            get
            {
                if (m_closeAllDocumentsCommand == null)
                    m_closeAllDocumentsCommand = new RelayCommand(ExecuteCloseAllDocuments, CanExecuteCloseAllDocuments);

                return m_closeAllDocumentsCommand;
            }
        }

        /// <summary>
        /// Flips CommandSelectionSwitch rather than CommandSelectionEnabled; HistoryEnabledCommand
        /// and LogEnabledCommand follow the same pattern with their switches, while the debug and
        /// help commands flip the enabled properties directly.
        /// </summary>
        public ICommand CommandSelectionEnabledCommand
        {
            get
            {
                if (m_commandSelectionEnabledCommand == null)
                    m_commandSelectionEnabledCommand  = new RelayCommand(exc =>
                        { 
                             CommandSelectionSwitch = !CommandSelectionSwitch;
                        });

                return m_commandSelectionEnabledCommand;
            }
        }

        public ICommand HistoryEnabledCommand
        {
            get
            {
                if (m_historyEnabledCommand == null)
                    m_historyEnabledCommand  = new RelayCommand(exc => 
                        { 
                            HistorySwitch = !HistorySwitch;
                        });

                return m_historyEnabledCommand;
            }
        }

        public ICommand DebugEnabledCommand
        {
            get
            {
                if (m_debugEnabledCommand == null)
                    m_debugEnabledCommand  = new RelayCommand(exc => { DebugEnabled = !DebugEnabled; });

                return m_debugEnabledCommand;
            }
        }

        public ICommand HelpEnabledCommand
        {
            get
            {
                if (m_helpEnabledCommand == null)
                    m_helpEnabledCommand  = new RelayCommand(exc => { HelpEnabled = !HelpEnabled; });

                return m_helpEnabledCommand;
            }
        }

        public ICommand KeyStoreCommand
        {
            get
            {
                if (m_KeyStoreCommand == null)
                    m_KeyStoreCommand = new RelayCommand(exc => { KeyStoreEnabled = !KeyStoreEnabled; });

                return m_KeyStoreCommand;
            }
        }

        public ICommand LoadKeyFileCommand
        {
            get
            {
                if (m_LoadKeyFileCommand == null)
                    m_LoadKeyFileCommand = new RelayCommand(exc => { LoadKeyFile = !LoadKeyFile; });

                return m_LoadKeyFileCommand;
            }
        }

        public ICommand SaveKeyFileCommand
        {
            get
            {
                if (m_SaveKeyFileCommand == null)
                    m_SaveKeyFileCommand = new RelayCommand(exc => { SaveKeyFile = !SaveKeyFile; });

                return m_SaveKeyFileCommand;
            }
        }

        public ICommand LogEnabledCommand
        {
            get
            {
                if (m_LogEnabledCommand == null)
                    m_LogEnabledCommand = new RelayCommand(exc => 
                    { 
                     LogSwitch = !LogSwitch;
                });

                return m_LogEnabledCommand;
            }
        }

        /// <summary>
        /// Expects a string parameter such as "FDT" or "OT"; whether it may run is left to the rwd
        /// service.
        /// </summary>
        public ICommand CommandTimingMode
        {
            get
            {
                if (m_CommandTimingMode == null)
                    m_CommandTimingMode = new RelayCommand(ExecuteCommandTimingMode, CanExecuteTimingMode);

                return m_CommandTimingMode;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads the field, so both zero and the -1 written by ExecuteCloseAllDocuments report
        /// false.
        /// </summary>
        private bool CanExecuteCloseAllDocuments(object arg)
        {
            return (m_numberOfDocuments > 0);
        }

        private void ExecuteCloseAllDocuments(object arg)
        {
            // Writes -1, which differs from any real count of zero or more, so listeners get
            // PropertyChanged; for example with 3 documents open the count becomes -1 and
            // CanExecuteCloseAllDocuments then returns false until a positive count is set.
            this.NumberOfDocuments = -1;
        }

        private bool CanExecuteTimingMode(object arg)
        {
            return this.m_rwdService.CanExecuteCommands();
        }

        private void ExecuteCommandTimingMode(object arg)
        {
            RwdData retData = null;

            // A non-string parameter throws InvalidCastException here. A null string casts fine
            // and, like any unmatched text, falls to the default branch.
            switch ((string)arg)
            {
                case "FDT":
                    {                        
                        // The local check marks and the shared CommObjects flags are set before
                        // the DAO call, so they switch even if SetFDT reports a failure. Later
                        // events then copy the same values back through OnFDTOTChange.
                        IsFDTChecked = true;
                        IsOTChecked = false;
                        CommObjects.Instance.FDT_CHECKED = true;
                        CommObjects.Instance.OT_CHECKED = false;
                        retData = AccessRwdDao.SetFDT();
                        break;
                    }
                case "OT":
                    {
                        IsFDTChecked = false;
                        IsOTChecked = true;
                        CommObjects.Instance.FDT_CHECKED = false;
                        CommObjects.Instance.OT_CHECKED = true;
                        retData = AccessRwdDao.SetOT();
                        break;
                    }
                // Any other value, including null, is treated exactly like "FDT".
                default:
                    {
                        IsFDTChecked = true;
                        IsOTChecked = false;
                        CommObjects.Instance.FDT_CHECKED = true;
                        CommObjects.Instance.OT_CHECKED = false;
                        retData = AccessRwdDao.SetFDT();
                        break;
                    }
            }

            // Resolved from the container on every run. After the switch IsFDTChecked is always
            // true or false, so "ProcessingTime(OT)" results only from the "OT" branch.
            IMICOREModel mICore = m_container.Resolve<IMICOREModel>();
            mICore.ModeOfTime = (IsFDTChecked ?? false) ? "ProcessingTime(FDT)" : "ProcessingTime(OT)";

            // With no DAO result the status becomes HistoryStatus cast from -1, and the error text
            // and processing time are empty. Otherwise the result's status, error message and
            // processing time are passed along with the mode label and ModeOfTime.
            SingletonHistory.Instance.ShowMessage((HistoryStatus)((retData == null) ? -1 : retData.Status),
                                                   (retData == null) ? string.Empty : retData.ErrorMessage,
                                                   string.Empty,
                                                   (IsFDTChecked ?? false) ? "FDT" : "OT",
                                                   (retData == null) ? string.Empty : retData.ProcessingTime,
                                                   mICore.ModeOfTime,
                                                   string.Empty,
                                                   string.Empty);
        }

        #endregion

        #region FDT/OT

        /// <summary>
        /// Copies all four values from the shared singleton whatever the event carried, so the menu
        /// mirrors the state last written by this model or by other code.
        /// </summary>
        private void OnFDTOTChange(object obj)
        {
            IsFDTChecked = CommObjects.Instance.FDT_CHECKED;
            IsOTChecked = CommObjects.Instance.OT_CHECKED;
            IsFDTEnabled = CommObjects.Instance.FDT_ENABLED;
            IsOTEnabled = CommObjects.Instance.OT_ENABLED;
        }

        #endregion

        #endregion

        #region Recent Files

        /// <summary>
        /// The passed model must be a SamMenuModel, because `as` yields null for any other
        /// ISamMenuModel and the open command reaches its owner through that reference.
        /// </summary>
        public class RecentFileModel
        {
            private int m_index;
            private string m_documentName;
            private SamMenuModel m_samMenuModel;
            private RelayCommand m_openDocumentCommand;

            public RecentFileModel(int index, string documentName, ISamMenuModel samMenuModel)
            {
                this.m_index = index;
                this.m_documentName = documentName;

                this.m_samMenuModel = samMenuModel as SamMenuModel;
            }

            public string MenuItemContent
            {
                get
                {
                    // For example index 2 and document name "Report.xml" give "2 - Report.xml".
                    return string.Format("{0} - {1}", m_index, m_documentName);
                }
            }

            public string DocumentName
            {
                get
                {
                    return this.m_documentName;
                }
            }

            /// <summary>
            /// Settable so entries can be renumbered. MenuItemContent reads the index each time,
            /// but this class raises no change notification, so bound text updates only when
            /// rebound.
            /// </summary>
            public int Index
            {
                get
                {
                    return this.m_index;
                }

                set
                {
                    this.m_index = value;
                }
            }

            public ICommand OpenDocumentCommand
            {
                get
                {
                    // Executing stores this entry as the owner's SelectedRecentFile, which raises
                    // the owner's PropertyChanged for anyone watching the selection. The command
                    // can run only while the owner's list has at least one entry.
                    if (m_openDocumentCommand == null)
                        m_openDocumentCommand = new RelayCommand(exc => { m_samMenuModel.SelectedRecentFile = this; },
                                                                 can_exc => m_samMenuModel.RecentFiles.Count > 0);

                    return m_openDocumentCommand;
                }

            }

            /// <summary>
            /// Returns only the document name, so display paths that fall back to ToString show it
            /// without the index prefix.
            /// </summary>
            public override string ToString()
            {
                return DocumentName;
            }
        }

        #endregion

        #region Private Methods

        #region Notification

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local before the null check keeps a handler removed on
            // another thread between the check and the call from causing a null invocation.
            PropertyChangedEventHandler changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #endregion
    }
}
