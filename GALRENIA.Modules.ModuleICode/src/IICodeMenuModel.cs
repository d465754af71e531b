/*
 * Contract for the ICODE menu state: a settable document count and on/off flags for command
 * selection, history, logging and the key store, with matching commands, plus switch flags and a
 * recent-files list.
 */
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Commands;
using ActionService;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleICode
{
	public interface IICodeMenuModel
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
		/// The property is get-only, so the interface offers no way to replace the collection, only
		/// to change its contents.
		/// </summary>
		ObservableCollection<ICodeMenuModel.RecentFileModel> RecentFiles { get; }
		ICommand CloseAllDocumentsCommand { get; }
		ICommand CommandSelectionEnabledCommand { get; }
		ICommand HistoryEnabledCommand { get; }
		ICommand KeyStoreCommand { get; }
		ICommand LoadKeyFileCommand { get; }
		ICommand SaveKeyFileCommand { get; }
	    ICommand LogEnabledCommand { get; }
	}
}
