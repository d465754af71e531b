/*
 * Declares the bindable state for PKI signing. It holds a hashing-algorithm map, and key-number,
 * message, hash and signature string lists with their selections. Four commands cover generating a
 * hash, generating a signature, sending a signature and verifying one.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleSam
{
    public interface ISignatureModel
    {
        /// <summary>
        /// Maps an algorithm name to its byte code. A selection left at default has a null key and
        /// a code of 0.
        /// </summary>
        Dictionary<string, byte> HashingAlgList { get; set; }
        KeyValuePair<string, byte> SelectedHashingAlg { get; set; }

        ObservableCollection<string> KeyNoList { get; set; }
        string SelectedKeyNo { get; set; }

        ObservableCollection<string> MessageDataList { get; set; }
        string SelectedMessageData { get; set; }

        ObservableCollection<string> HashDataList { get; set; }
        string SelectedHashData { get; set; }
 
        ObservableCollection<string> SigDataList { get; set; }
        string SelectedSigData { get; set; }

        ICommand Cmd_PKI_GenerateHashCommand { get; }
        ICommand Cmd_PKI_GenerateSignatureCommand { get; }
        ICommand Cmd_PKI_SendSignatureCommand { get; }
        ICommand Cmd_PKI_VerifySignatureCommand { get; }
    }
}
