/*
 * Pairs one UID command with a settable CardUID string.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG424DNAGetCardUIDModel
    {
        ICommand Cmd_GetCardUIDCommand { get; }
        string CardUID { get; set; }
    }
}
