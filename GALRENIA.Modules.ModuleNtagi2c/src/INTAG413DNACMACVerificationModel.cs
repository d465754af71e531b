using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Contract for the CMAC verification panel: the UID, read counter and MAC input mirrored in
    /// the NDEF message, and the CMAC read with them, checked against the one the SDM file read
    /// key gives.
    /// </summary>
    public interface INTAG413DNACMACVerificationModel
    {
        string UID { get; set; }
        string SDMReadCounter { get; set; }
        string CMACInputData { get; set; }
        string CMAC { get; set; }
        string VerifyResult { get; set; }
        ICommand Cmd_VerifyCMACCommand { get; }
        ICommand Cmd_ClearCommand { get; }
    }
}
