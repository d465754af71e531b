/*
 * Exposes a file ID list and its selection, an SDMReadCounter string and one command. All three of
 * these members share names and types with the change-file-settings model.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG424DNAGetFileCountersModel
    {
        ObservableCollection<string> FileIDList { get; set; }
        string SelectedFileID { get; set; }
        string SDMReadCounter { get; set; }
        ICommand Cmd_GetFileCountersCommand { get; }
    }
}
