/*
 * Declares the state behind the SAM menu: a document count, enabled flags for each pane and
 * feature, key-file load and save flags, a recent-files list, a command for each toggle and for
 * closing documents, and separate switch properties for command selection, history and logging.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.History;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleSam
{
    public interface ISamMenuModel
    {

        int NumberOfDocuments { get; set; }

        bool CommandSelectionEnabled { get; set; }

        bool LoggingEnabled { get; set; }

        bool HistoryEnabled { get; set; }
        bool DebugEnabled { get; set; }
        bool HelpEnabled { get; set; }
        bool KeyStoreEnabled { get; set; }

        bool LoadKeyFile { get; set; }
        bool SaveKeyFile { get; set; }

        /// <summary>
        /// The element type is nested in the concrete SamMenuModel class, so this interface cannot
        /// be used without that class. The collection is get-only, so its contents can change but
        /// the reference cannot be replaced.
        /// </summary>
        ObservableCollection<SamMenuModel.RecentFileModel> RecentFiles { get; }

        ICommand CloseAllDocumentsCommand { get; }
        ICommand CommandSelectionEnabledCommand { get; }
        ICommand HistoryEnabledCommand { get; }
        ICommand DebugEnabledCommand { get; }
        ICommand HelpEnabledCommand { get; }
        ICommand KeyStoreCommand { get; }
        ICommand LoadKeyFileCommand { get; }
        ICommand SaveKeyFileCommand { get; }
        ICommand LogEnabledCommand { get; }

        /// <summary>
        /// These Switch properties are kept apart from the matching Enabled flags above, so the two
        /// can hold different values.
        /// </summary>
        bool CommandSelectionSwitch { get; set; }
        bool HistorySwitch { get; set; }
        bool LogSwitch { get; set; }



    }
}
