using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Contract for the encryption verification panel: the encrypted PICC data or file data
    /// mirrored in the NDEF message, decrypted with the SDM key.
    /// </summary>
    public interface INTAG424DNAEncryptionVerificationModel
    {
        bool? IsPICCDataChecked { get; set; }
        bool? IsENCFileDataChecked { get; set; }
        string UID { get; set; }
        string SDMReadCounter { get; set; }
        string EncryptedData { get; set; }
        string DecryptedData { get; set; }
        ICommand Cmd_DecryptCommand { get; }
        ICommand Cmd_ClearCommand { get; }
    }
}
