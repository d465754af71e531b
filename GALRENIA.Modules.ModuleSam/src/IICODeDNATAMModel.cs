/*
 * Provides one list of key entries and a single authentication command.
 */
using GALRENIA.Resources;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IICODeDNATAMModel
    {
        ObservableCollection<string> DNAKeyLst { get; set; }
        ICommand Cmd_DNA_Authenticate { get; }
    }
}
