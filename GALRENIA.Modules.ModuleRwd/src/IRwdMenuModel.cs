/*
 * Declares menu state for binding: a document count, boolean flags for command selection, logging,
 * history, the key store and key-file loading and saving, a recent-file list of a nested type, and
 * seven commands.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleRwd
{
    public interface IRwdMenuModel
    {
        int NumberOfDocuments { get; set; }

        bool CommandSelectionEnabled { get; set; }

        bool LoggingEnabled { get; set; }

        bool HistoryEnabled { get; set; }

        bool KeyStoreEnabled { get; set; }

        bool LoadKeyFile { get; set; }

        bool SaveKeyFile { get; set; }

        /// <summary>
        /// The Switch flags are separate settable values from the Enabled flags of the same
        /// features.
        /// </summary>
        bool CommandSelectionSwitch { get; set; }

        bool HistorySwitch { get; set; }

        bool LogSwitch { get; set; }

        /// <summary>
        /// Get-only, so callers change its contents rather than replace the collection.
        /// </summary>
        ObservableCollection<RwdMenuModel.RecentFileModel> RecentFiles { get; }

        ICommand CloseAllDocumentsCommand { get; }

        ICommand CommandSelectionEnabledCommand { get; }

        ICommand HistoryEnabledCommand { get; }

        ICommand KeyStoreCommand { get; }

        ICommand LoadKeyFileCommand { get; }

        ICommand SaveKeyFileCommand { get; }

        ICommand LogEnabledCommand { get; }

    }
}
