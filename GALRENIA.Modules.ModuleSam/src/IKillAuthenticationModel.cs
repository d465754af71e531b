/*
 * Declares what a kill-authentication view must bind to: two three-state options, KillAny and
 * KillPICC, plus the kill command and a command for changing the radio-button selection.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IKillAuthenticationModel
    {
        bool? KillAny { get; set; }
        bool? KillPICC { get; set; }
        ICommand Cmd_SAM_KillAuthenticationCommand { get; }
        ICommand ChangeRadioButtonSelectionCommand { get; }
    }
}
