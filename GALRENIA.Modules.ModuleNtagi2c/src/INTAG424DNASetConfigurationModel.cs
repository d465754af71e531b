/*
 * Pairs one set-configuration command with six nullable flags. For each flag, null is a third
 * state besides true and false.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG424DNASetConfigurationModel
    {
        ICommand Cmd_NTAG424DNASetConfiguration { get; }
        bool? SetPiccConfig { get; set; }
        bool? SetSecMsgConf { get; set; }
        bool? SetVCData { get; set; }
        bool? SetFailedAuthCfgData { get; set; }
        bool? SetHWCfgData { get; set; }
        bool? IsISORndIdChkd { get; set; }
    }
}
