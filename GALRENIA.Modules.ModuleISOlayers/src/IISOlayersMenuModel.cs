/*
 * Describes the ISO layers menu state: a document count, settable enable flags and switches, a
 * recent-files collection, and one command per menu item. Several commands share a name with a
 * flag, but this contract does not link them, so implementations decide how running a command
 * changes any flag.
 */
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleISOlayers
{
    public interface IISOlayersMenuModel
    {
        #region Attributes

        // IDocumentCommands
        int NumberOfDocuments { get; set; }

        // MenuItem Command Selection
        bool CommandSelectionEnabled { get; set;}

        // MenuItem Log enable
        bool LoggingEnabled { get; set; }

        // MenuItem History enable
        bool HistoryEnabled { get; set; }

        // KeyStore enabled
        bool KeyStoreEnabled { get; set; }



        // LoadKeyFileEnable
        bool LoadKeyFile { get; set; }
        
        //SaveKeyFileEnable
        bool SaveKeyFile { get; set;}

        /// <summary>
        /// Declared separately from CommandSelectionEnabled; the contract sets no rule tying the
        /// two values together.
        /// </summary>
        bool CommandSelectionSwitch { get; set;}

        bool HistorySwitch { get; set; }

        bool LogSwitch { get; set; }

        /// <summary>
        /// Getter only, so callers cannot swap the collection; being observable, item changes raise
        /// notifications to bound views.
        /// </summary>
        ObservableCollection<ISOlayersMenuModel.RecentFileModel> RecentFiles { get; }

        // IDocumentCommands
        ICommand CloseAllDocumentsCommand { get; }

        // Menuitem Commandselection
        ICommand CommandSelectionEnabledCommand { get; }

        // Menuitem History
        ICommand HistoryEnabledCommand { get; }

        // Menuitem KeyStore
        ICommand KeyStoreCommand { get; }

        // Menuitem Loadkeystore
        ICommand LoadKeyFileCommand { get; }

        // Menuitem Savekeystore

        ICommand SaveKeyFileCommand { get; }

        // Menuitem Log
        ICommand LogEnabledCommand { get; }

        #endregion
    }
}
