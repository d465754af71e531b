/*
 * Holds the state behind the iCode menu as bindable properties and commands. Each property setter
 * except RecentFiles (which has none) returns early on an unchanged value and otherwise raises
 * PropertyChanged with the property's name, so bound views refresh only on real changes. Commands
 * are built on first read and cached in the RelayCommand fields; most of them just flip one
 * boolean property, while the close-all command depends on NumberOfDocuments. Recent-file entries
 * are nested RecentFileModel objects that keep a reference back to this model and report a chosen
 * entry by setting SelectedRecentFile.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;
namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    ///   Provides data for the iCode menu.
    /// </summary>
    public class ICodeMenuModel : INotifyPropertyChanged, IICodeMenuModel
    {
        #region Fields

        #region RelayCommand

        /// <summary>
        /// Backing fields for the commands; each stays null until its property is first read and is
        /// then returned unchanged on every later read.
        /// </summary>
        private RelayCommand m_closeAllDocumentsCommand;
        private RelayCommand m_commandSelectionEnabledCommand;
        private RelayCommand m_historyEnabledCommand;
        private RelayCommand m_KeyStoreCommand;
        private RelayCommand m_LoadKeyFileCommand;
        private RelayCommand m_SaveKeyFileCommand;
        private RelayCommand m_LogEnabledCommand;

        #endregion

        /// <summary>
        /// Drives CanExecuteCloseAllDocuments; ExecuteCloseAllDocuments writes -1 into it through
        /// the property.
        /// </summary>
        private int m_numberOfDocuments;

        /// <summary>
        /// These three flags start true, while the key and switch flags below start false by
        /// default.
        /// </summary>
        private bool m_commandSelectionEnabled = true;
        private bool m_loggingEnabled = true;
        private bool m_historyEnabled = true;

        /// <summary>
        /// Readonly, so the collection instance a view binds to is never swapped;
        /// ObservableCollection reports its own adds and removes.
        /// </summary>
        private readonly ObservableCollection<RecentFileModel> m_recentFiles =
            new ObservableCollection<RecentFileModel>();

        /// <summary>
        /// Compared by reference in the setter, since RecentFileModel does not override Equals.
        /// </summary>
        private ICodeMenuModel.RecentFileModel m_selectedRecentFile;

        private bool m_keyStoreEnabled;
        private bool m_loadKeyFile;
        private bool m_saveKeyFile;
        /// <summary>
        /// The switch flags are separate from CommandSelectionEnabled, HistoryEnabled and
        /// LoggingEnabled; the toggle commands flip these, not those.
        /// </summary>
        private bool m_CommandSelectionSwitch;
        private bool m_HistorySwitch;
        private bool m_LogSwitch;
        #endregion

        #region Properties

        public int NumberOfDocuments
        {
            get
            {
                return m_numberOfDocuments;
            }
            set
            {
                // Avoids redundant notifications: setting 3 when the count already is 3 raises
                // nothing.
                if (m_numberOfDocuments == value)
                    return;

                m_numberOfDocuments = value;
                OnPropertyChanged("NumberOfDocuments");
            }
        }

        public bool CommandSelectionEnabled
        {
            get { return m_commandSelectionEnabled; }
            set {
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

        public ObservableCollection<RecentFileModel> RecentFiles
        {
            get { return m_recentFiles; }
        }

        public ICodeMenuModel.RecentFileModel SelectedRecentFile
        {
            get { return m_selectedRecentFile; }
            set
            {
                // Reference check: selecting the entry that is already selected raises no
                // PropertyChanged until a different entry or null has been set in between.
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

        #region FileStore Commands

        #region Existing

        public ICommand CloseAllDocumentsCommand
        {
            get
            {
                // Built on first access with ExecuteCloseAllDocuments and
                // CanExecuteCloseAllDocuments as the execute and can-execute callbacks.
                return m_closeAllDocumentsCommand
                    ?? (m_closeAllDocumentsCommand =
                        new RelayCommand(
                            ExecuteCloseAllDocuments,
                            CanExecuteCloseAllDocuments));
            }
        }

        #endregion

        #region New

        public ICommand CommandSelectionEnabledCommand
        {
            get
            {
                return m_commandSelectionEnabledCommand
                    ?? (m_commandSelectionEnabledCommand =
                        new RelayCommand(exc =>
                        {
                            // Flips CommandSelectionSwitch, leaving CommandSelectionEnabled as it
                            // is; since the new value always differs, the setter always raises
                            // PropertyChanged.
                            CommandSelectionSwitch = !CommandSelectionSwitch;
                        })
                        );
            }
        }

        public ICommand HistoryEnabledCommand
        {
            get
            {
                return m_historyEnabledCommand
                    ?? (m_historyEnabledCommand =
                        new RelayCommand(exc =>
                        {
                            // Same toggle pattern for HistorySwitch; HistoryEnabled is not
                            // touched.
                            HistorySwitch = !HistorySwitch;
                        })
                        );
            }
        }

        public ICommand KeyStoreCommand
        {
            get
            {
                return m_KeyStoreCommand
                    ?? (m_KeyStoreCommand =
                        new RelayCommand(exc =>
                        {
                            // Unlike the switch commands, this toggles the KeyStoreEnabled flag
                            // itself.
                            KeyStoreEnabled = !KeyStoreEnabled;
                        })
                        );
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
                            // Only the flag is toggled; no file is read at this point.
                            LoadKeyFile = !LoadKeyFile;
                        })
                        );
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
                        })
                        );
            }
        }

        public ICommand LogEnabledCommand
        {
            get
            {
                return m_LogEnabledCommand
                    ?? (m_LogEnabledCommand =
                        new RelayCommand(exc =>
                        {
                            // Flips LogSwitch; LoggingEnabled is left unchanged.
                            LogSwitch = !LogSwitch;
                        })
                        );
            }
        }

        #endregion

        #endregion



        #endregion

        #region Private Methods

        #region FileStore

        #region Existing Document

        private bool CanExecuteCloseAllDocuments(object arg)
        {
            // Enabled only for a positive count, so both 0 and the -1 written by
            // ExecuteCloseAllDocuments report the command as unavailable.
            return m_numberOfDocuments > 0;
        }

        private void ExecuteCloseAllDocuments(object arg)
        {
            // Goes through the property, so listeners on NumberOfDocuments are notified, and the
            // command then reports itself unavailable.
            NumberOfDocuments = -1;
        }

        #endregion

        #endregion

        #endregion

        #region Nested Classes

        /// <summary>
        /// One entry of the recent-files menu: a numbered document name plus a command that marks
        /// the entry as selected in the owning model.
        /// </summary>
        public class RecentFileModel
        {
            #region Fields

            private int m_index;
            private readonly string m_documentName;

            private readonly ICodeMenuModel m_ICodeMenuModel;
            private RelayCommand m_openDocumentCommand;

            #endregion

            #region Constructors

            public RecentFileModel(
                int index,
                string documentName,
                IICodeMenuModel mfpMenuModel)
            {
                m_index = index;
                m_documentName = documentName;
                // The as-cast gives null when the argument is null or another IICodeMenuModel
                // implementation, so OpenDocumentCommand needs an ICodeMenuModel instance here.
                m_ICodeMenuModel = mfpMenuModel as ICodeMenuModel;
            }

            #endregion

            #region Properties

            public string MenuItemContent
            {
                get
                {
                    // Built on each read; index 3 and name report.dat give "3 - report.dat".
                    return string.Format("{0} - {1}", m_index, m_documentName);
                }
            }

            public string DocumentName
            {
                get { return m_documentName; }
            }

            public int Index
            {
                get
                {
                    return m_index;
                }
                set
                {
                    // No notification is raised; MenuItemContent shows the new index only when it
                    // is next read.
                    m_index = value;
                }
            }

            #endregion

            #region Commands

            public ICommand OpenDocumentCommand
            {
                get
                {
                    return m_openDocumentCommand
                        ?? (m_openDocumentCommand =
                            new RelayCommand(
                                exc =>
                                {
                                    // Selection goes through the parent's setter, which raises
                                    // SelectedRecentFile unless this entry is already the selected
                                    // one.
                                    m_ICodeMenuModel.SelectedRecentFile = this;
                                },
                                can_exc =>
                                {
                                    // Checks whether the parent's list has any entries, not
                                    // whether this entry is among them.
                                    return m_ICodeMenuModel.RecentFiles.Count > 0;
                                }));
                }
            }

            #endregion

            public override string ToString()
            {
                // Controls that display the object itself show just the document name.
                return DocumentName;
            }
        }

        #endregion

        #region INotifyPropertyChanged Interface Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps a handler removed on another thread between the null check and
            // the call from turning the invocation into a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
