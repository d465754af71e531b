/*
 * Exposes one command for a version query, with no inputs of its own.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IGeneralModel
    {
        ICommand Cmd_SAM_GetVersionCommand { get; }
    }
}
