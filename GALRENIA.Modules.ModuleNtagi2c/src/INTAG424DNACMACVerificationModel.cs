using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Contract for the 424 DNA CMAC verification panel; the MAC is checked in EV2 or LRP mode.
    /// </summary>
    public interface INTAG424DNACMACVerificationModel
    {
        string UID { get; set; }
        string SDMReadCounter { get; set; }
        string CMACInputData { get; set; }
        string CMAC { get; set; }
        string VerifyResult { get; set; }
        bool? IsLRPMode { get; set; }
        ICommand Cmd_VerifyCMACCommand { get; }
        ICommand Cmd_ClearCommand { get; }
    }
}
