/*
 * Pairs a single settings-only flag with the import command that reads it.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IImportKeyModel
    {
        bool? UpdateOnlyKeySettings { get; set; }
        ICommand Cmd_PKI_ImportKeyCommand { get; }
    }
}
