/*
 * Binds a document count and paired enabled and switch flags for command selection, history and
 * logging. It also holds key store and key file load and save flags, and a recent files list.
 * Seven commands act on these: closing all documents, command selection, history, key store, key
 * file load, key file save and logging.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INtagi2cMenuModel
    {
        int NumberOfDocuments { get; set; }
        bool CommandSelectionEnabled { get; set; }
        bool LoggingEnabled { get; set; }
        bool HistoryEnabled { get; set; }
        bool KeyStoreEnabled { get; set; }
        bool LoadKeyFile { get; set; }
        bool SaveKeyFile { get; set; }
        bool CommandSelectionSwitch { get; set; }
        bool HistorySwitch { get; set; }
        bool LogSwitch { get; set; }
        /// <summary>
        /// Items are RecentFileModel, nested in the Ntagi2cMenuModel class, so this interface
        /// depends on that class. The collection has no setter, but its contents can change.
        /// </summary>
        ObservableCollection<Ntagi2cMenuModel.RecentFileModel> RecentFiles { get; }
        ICommand CloseAllDocumentsCommand { get; }
        ICommand CommandSelectionEnabledCommand { get; }
        ICommand HistoryEnabledCommand { get; }
        ICommand KeyStoreCommand { get; }
        ICommand LoadKeyFileCommand { get; }
        ICommand SaveKeyFileCommand { get; }
        ICommand LogEnabledCommand { get; }
    }
}
