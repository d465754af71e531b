/*
 * State and commands of the Classic page menu. ModuleMfcView casts it to INotifyPropertyChanged
 * and reacts to changes: NumberOfDocuments below zero closes all documents, KeyStoreEnabled shows
 * or hides the key store, and LoadKeyFile or SaveKeyFile opens the key file prompt.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleMfc
{
    public interface IMfcMenuModel
    {
        /// <summary>
        /// ModuleMfcView writes the open document count here after each open or close, and resets
        /// it to 0 after a close-all.
        /// </summary>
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

        ObservableCollection<MfcMenuModel.RecentFileModel> RecentFiles { get; }

        ICommand CloseAllDocumentsCommand { get; }

        ICommand CommandSelectionEnabledCommand { get; }

        ICommand HistoryEnabledCommand { get; }

        ICommand KeyStoreCommand { get; }

        ICommand LoadKeyFileCommand { get; }

        ICommand SaveKeyFileCommand { get; }

        ICommand LogEnabledCommand { get; }
    }
}
