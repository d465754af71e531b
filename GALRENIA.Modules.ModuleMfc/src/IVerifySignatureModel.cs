using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleMfc
{
    /// <summary>
    /// The Classic originality check: reads the signature sector and verifies the signature with
    /// the chosen public key.
    /// </summary>
    public interface IVerifySignatureModel
    {
        ObservableCollection<string> PublicKeyList { get; set; }

        string PublicKeySelectedValue { get; set; }

        string VerifySigStatus { get; set; }

        /// <summary>
        /// Shows or hides the verification result text.
        /// </summary>
        Visibility SigStatusVis { get; set; }

        ICommand VerifySignatureCommand { get; }
    }
}
