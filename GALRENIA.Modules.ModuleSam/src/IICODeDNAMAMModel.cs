/*
 * Provides one list of key entries and two authentication commands that can read it.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IICODeDNAMAMModel
    {
        ObservableCollection<string> DNAKeyLst { get; set; }
        ICommand Cmd_DNA_AuthenticateMAM1 { get; }
        ICommand Cmd_DNA_AuthenticateMAM2 { get; }
    }
}
