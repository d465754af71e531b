/*
 * Pairs the read and verify signature commands with an observable list of public keys and the
 * selected key held as text.
 */
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleDESFire
{
    public interface IVerifySignatureModel
    {
        ObservableCollection<string> PublicKeyList { get; set; }
        string PublicKeySelectedValue { get; set; }

        ICommand Cmd_DESEV2ReadSignatureCommand { get; } 
        ICommand Cmd_DESEV2VerifySignatureCommand { get; }
    }

}
