/*
 * Holds two status strings, permanent and current, beside one command.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG424DNAGetTTStatusModel
    {
        string TTPermStatus { get; set; }
        string TTCurrStatus { get; set; }
        ICommand Cmd_GetTTStatusCommand { get; }
    }
}
