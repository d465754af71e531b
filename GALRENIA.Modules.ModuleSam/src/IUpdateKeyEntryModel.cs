using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Contract for updating the PKI key entries.
    /// </summary>
    public interface IUpdateKeyEntryModel
    {
        ICommand Cmd_PKI_UpdateKeyEntriesCommand { get; }
    }
}
