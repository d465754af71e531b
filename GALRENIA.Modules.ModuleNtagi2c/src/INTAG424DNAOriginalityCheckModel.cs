/*
 * Offers a public key list and its selected value beside separate read-signature and
 * verify-signature commands. The interface fixes no order between the two commands.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG424DNAOriginalityCheckModel
    {
        ObservableCollection<string> PublicKeyList { get; set; }
        string PublicKeySelectedValue { get; set; }
        ICommand Cmd_ReadSignatureCommand { get; }
        ICommand Cmd_VerifySignatureCommand { get; }
    }
}
