/*
 * Holds the reader menu's checkable flags, open-document count and recent files for binding, and
 * exposes commands that toggle them. Every property setter stores the value and raises
 * PropertyChanged only when the value actually differs, so repeated assignments stay silent. The
 * command selection, history and log commands flip their Switch properties, the key store and key
 * file commands flip their own properties, and only the close-all command is built with a
 * can-execute delegate. Close-all signals by writing -1 to NumberOfDocuments, and each
 * RecentFileModel reports a pick by writing itself into SelectedRecentFile on its owner.
 */
namespace GALRENIA.Modules.ModuleRwd
{
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using Microsoft.Practices.Unity;
    using Microsoft.Practices.Composite.Events;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;

    /// <summary>
    /// Menu state for the reader views. Pane flags start enabled, while the key store and key
    /// file flags start off.
    /// </summary>
    public class RwdMenuModel : INotifyPropertyChanged, IRwdMenuModel
    {
        private IUnityContainer m_container;
        private IEventAggregator m_eventAggregator;
        private bool m_commandSelectionEnabled = true;
        private bool m_loggingEnabled = true;
        private bool m_historyEnabled = true;
        /// <summary>
        /// Created once and exposed only through a getter, so callers add and remove entries rather
        /// than replacing the collection.
        /// </summary>
        private ObservableCollection<RecentFileModel> m_recentFiles = new ObservableCollection<RecentFileModel>();

        private RelayCommand m_closeAllDocumentsCommand;
        private RelayCommand m_commandSelectionEnabledCommand;
        private RelayCommand m_historyEnabledCommand;
        private RelayCommand m_KeyStoreCommand;
        private RelayCommand m_LoadKeyFileCommand;
        private RelayCommand m_SaveKeyFileCommand;
        private RelayCommand m_LogEnabledCommand;

        /// <summary>
        /// Zero by default, so close-all starts disabled; -1 is written by ExecuteCloseAllDocuments
        /// as a close-all signal rather than a count.
        /// </summary>
        private int m_numberOfDocuments;
        private bool m_keyStoreEnabled;
        private bool m_loadKeyFile;
        private bool m_saveKeyFile;

        /// <summary>
        /// Each switch starts false and changes only through its toggle command or a direct set,
        /// separately from the matching Enabled flag.
        /// </summary>
        private bool m_CommandSelectionSwitch;
        private bool m_HistorySwitch;
        private bool m_LogSwitch;
        private RecentFileModel m_selectedRecentFile;


        #region Constructors
        /// <summary>
        /// Only stores the two services; no flag is read from them, so every initial state comes
        /// from the field initializers.
        /// </summary>
        public RwdMenuModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            this.m_container = container;
            this.m_eventAggregator = eventAggregator;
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
                // Guarded by equality: setting 3 when the count is already 3 raises nothing, while
                // any different value, including -1, raises NumberOfDocuments.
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

        // Enables/Disables key store
        public bool KeyStoreEnabled
        {
            get
            {
                return m_keyStoreEnabled;
            }

            set
            {
                // A toggle command always negates the flag, so each run passes this guard and
                // raises exactly one KeyStoreEnabled notice.
                if (m_keyStoreEnabled != value)
                {
                    m_keyStoreEnabled = value;
                    OnPropertyChanged("KeyStoreEnabled");
                }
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

        /// <summary>
        /// There is no setter, so the collection made by the field initializer stays for the life
        /// of the model and is what every OpenDocumentCommand guard counts.
        /// </summary>
        public ObservableCollection<RecentFileModel> RecentFiles
        {
            get
            {
                return m_recentFiles;
            }
        }

         public RecentFileModel SelectedRecentFile
        {
            get
            {
                return m_selectedRecentFile;
            }
            set
            {
                // RecentFileModel does not override Equals, so this compares references; picking
                // the same entry twice in a row raises SelectedRecentFile only the first time.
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

        #region Commands
        public ICommand CloseAllDocumentsCommand
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // object and its CanExecute reads the live count.
                if (m_closeAllDocumentsCommand == null)
                    m_closeAllDocumentsCommand = new RelayCommand(ExecuteCloseAllDocuments, CanExecuteCloseAllDocuments);

                return m_closeAllDocumentsCommand;
            }
        }

        public ICommand CommandSelectionEnabledCommand
        {
            get
            {
                // Only an execute delegate is passed here, unlike CloseAllDocumentsCommand, which
                // also passes CanExecuteCloseAllDocuments.
                if (m_commandSelectionEnabledCommand == null)
                    m_commandSelectionEnabledCommand  = new RelayCommand(exc =>
                        { 
                             // This command flips CommandSelectionSwitch, not
                             // CommandSelectionEnabled. The history and log commands work the same
                             // way, while the key commands flip their Enabled or key properties
                             // directly.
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
                            // Flips through the property, so HistorySwitch raises its notice while
                            // HistoryEnabled itself stays unchanged.
                            HistorySwitch = !HistorySwitch;
                        });

                return m_historyEnabledCommand;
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
                // LoadKeyFile and SaveKeyFile toggle independently; running one does not clear the
                // other, so both can be true at once.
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
                     // Same toggle pattern as the history command: LogSwitch changes and
                     // LoggingEnabled does not.
                     LogSwitch = !LogSwitch;
                });

                return m_LogEnabledCommand;
            }
        }

        #endregion

        #region Private Methods

        private bool CanExecuteCloseAllDocuments(object arg)
        {
            // True only for a positive count, so zero documents and the -1 close-all marker both
            // disable the command.
            return (m_numberOfDocuments > 0);
        }

        private void ExecuteCloseAllDocuments(object arg)
        {
            // Example: with 2 documents open, running the command sets -1, which differs from 2
            // and so raises NumberOfDocuments; CanExecute then returns false until a count above
            // zero is set again.
            this.NumberOfDocuments = -1;
        }

        #endregion

        #endregion

        #region Recent Files

        public class RecentFileModel
        {
            /// <summary>
            /// The index can change later through Index, while the document name is fixed at
            /// construction.
            /// </summary>
            private int m_index;
            private string m_documentName;
            private RwdMenuModel m_rwdMenuModel;
            private RelayCommand m_openDocumentCommand;

            public RecentFileModel(int index, string documentName, IRwdMenuModel rwdMenuModel)
            {
                this.m_index = index;
                this.m_documentName = documentName;

                // The "as" cast gives null for any IRwdMenuModel that is not a RwdMenuModel.
                // OpenDocumentCommand then throws when it runs or is queried, so callers must pass
                // a RwdMenuModel.
                this.m_rwdMenuModel = rwdMenuModel as RwdMenuModel;
            }

            public string MenuItemContent
            {
                get
                {
                    // Example: index 2 and document name "PCSC" give "2 - PCSC".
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

            public int Index
            {
                get
                {
                    return this.m_index;
                }

                // RecentFileModel raises no change notices, so a new index is not announced to
                // anything bound to Index or MenuItemContent.
                set
                {
                    this.m_index = value;
                }
            }

            public ICommand OpenDocumentCommand
            {
                get
                {
                    // Built once per entry; running it writes this entry into the owner's
                    // SelectedRecentFile, and it can run only while the owner's RecentFiles holds
                    // at least one entry.
                    if (m_openDocumentCommand == null)
                        m_openDocumentCommand = new RelayCommand(exc => { m_rwdMenuModel.SelectedRecentFile = this; },
                                                                 can_exc => m_rwdMenuModel.RecentFiles.Count > 0);

                    return m_openDocumentCommand;
                }

            }

            public override string ToString()
            {
                // Returning the name means converting an entry to a string, as a list without a
                // template does, shows the document name.
                return DocumentName;
            }
        }

        #endregion

        #region Private Methods

        #region Notification

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot leave a null to invoke.
            PropertyChangedEventHandler changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #endregion
    }
}
