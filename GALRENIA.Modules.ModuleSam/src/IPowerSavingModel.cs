/*
 * Exposes the single command that puts the SAM to sleep.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IPowerSavingModel
    {
        ICommand Cmd_SAM_SleepCommand { get; }
    }
}
