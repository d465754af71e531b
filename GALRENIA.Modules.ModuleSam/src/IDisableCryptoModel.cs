/*
 * Five nullable flags, one per operation to switch off, feed the single command, which reads their
 * current values when it runs.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IDisableCryptoModel
    {
        bool? DisableChangeKeyEntry { get; set; }
        bool? DisableDecryption { get; set; }
        bool? DisableEncryption { get; set; }
        bool? DisableVerifyMAC { get; set; }
        bool? DisableGenerateMAC { get; set; }
        ICommand Cmd_SAM_DisableCryptoCommand { get; }
    }
}
