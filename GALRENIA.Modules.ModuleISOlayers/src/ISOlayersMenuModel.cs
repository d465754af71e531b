/*
 * Holds the protocol menu's state as bindable properties and offers commands that change it. Each
 * setter compares first, so PropertyChanged fires only on a real change and assigning the same
 * value again is silent. Each command is built on the first read of its property and cached in the
 * fields at the bottom, so a binding always gets the same instance. The toggle commands negate a
 * property through its setter, and that setter is what raises the notification.
 */
using System.ComponentModel;
using System.Windows.Input;
using System.Collections.ObjectModel;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// View model for the protocol menu. Each property raises PropertyChanged only when the value
    /// really changes; the commands flip the matching switch or flag.
    /// </summary>
    public class ISOlayersMenuModel : INotifyPropertyChanged, IISOlayersMenuModel
    {
        /// <summary>
        /// Count that gates CloseAllDocumentsCommand; it starts at 0, so close-all cannot run until
        /// something sets a positive value.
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
        /// <summary>
        /// CommandSelectionEnabled, LoggingEnabled and HistoryEnabled start true, and no command in
        /// this class changes them; the commands with similar names flip the matching Switch
        /// property instead.
        /// </summary>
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
        /// Get-only, so bindings keep the one collection created with the model; entries are added
        /// or removed rather than the collection being replaced.
        /// </summary>
        public ObservableCollection<RecentFileModel> RecentFiles { get { return m_recentFiles; } }
        /// <summary>
        /// Unlike the other Enabled properties, this one starts false and KeyStoreCommand flips it
        /// directly.
        /// </summary>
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
        /// The three switches start false; a toggle command's first run sets true and its second
        /// sets false, raising one PropertyChanged each time.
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

        #region Commands
        public ICommand CloseAllDocumentsCommand
        {
            // Only this command gets a can-execute check; the toggle commands below are built from
            // an action alone.
            get { return m_closeAllDocumentsCommand ?? (m_closeAllDocumentsCommand = new RelayCommand(ExecuteCloseAllDocuments, CanExecuteCloseAllDocuments)); }
        }
        public ICommand CommandSelectionEnabledCommand
        {
            get
            {
                return m_commandSelectionEnabledCommand ?? (m_commandSelectionEnabledCommand = new RelayCommand(exc =>
                {
                    // Assigning through the property rather than the field is what raises
                    // PropertyChanged for the switch.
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
        /// <summary>
        /// Example: with 2 documents this returns true; once ExecuteCloseAllDocuments sets -1, -1
        /// &gt; 0 is false, so it returns false until the count is set positive again.
        /// </summary>
        private bool CanExecuteCloseAllDocuments(object arg)
        {
            return m_numberOfDocuments > 0;
        }
        private void ExecuteCloseAllDocuments(object arg)
        {
            // Sets -1 rather than 0, so the setter raises PropertyChanged for NumberOfDocuments
            // unless the value is already -1.
            this.NumberOfDocuments = -1;
        }
        #endregion

        #region RecentFileModel Class
        /// <summary>
        /// One recent-file menu entry.
        /// </summary>
        public class RecentFileModel
        {
            public RecentFileModel(int index, string documentName)
            {
                m_index = index;
                m_documentName = documentName;
            }

            /// <summary>
            /// Example: index 3 and name "a.xml" give "3 - a.xml"; ToString returns only the name.
            /// </summary>
            public string MenuItemContent { get { return string.Format("{0} - {1}", m_index, m_documentName); } }
            public string DocumentName { get { return m_documentName; } }

            public override string ToString()
            {
                return this.DocumentName;
            }

            private int m_index;
            private string m_documentName;
        }
        #endregion

        #region Private Members
        private int m_numberOfDocuments;
        /// <summary>
        /// The Enabled flags default to true; every other flag and switch defaults to false.
        /// </summary>
        private bool m_commandSelectionEnabled = true;
        private bool m_loggingEnabled = true;
        private bool m_historyEnabled = true;
        private ObservableCollection<RecentFileModel> m_recentFiles = new ObservableCollection<RecentFileModel>();
        private bool m_keyStoreEnabled;
        private bool m_loadKeyFile;
        private bool m_saveKeyFile;
        private bool m_CommandSelectionSwitch;
        private bool m_HistorySwitch;
        private bool m_LogSwitch;

        /// <summary>
        /// Null until the matching command property is first read, then reused.
        /// </summary>
        private RelayCommand m_closeAllDocumentsCommand;
        private RelayCommand m_commandSelectionEnabledCommand;
        private RelayCommand m_historyEnabledCommand;
        private RelayCommand m_KeyStoreCommand;
        private RelayCommand m_LoadKeyFileCommand;
        private RelayCommand m_SaveKeyFileCommand;
        private RelayCommand m_LogEnabledCommand;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null test and the
            // call cannot cause a call on null.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
