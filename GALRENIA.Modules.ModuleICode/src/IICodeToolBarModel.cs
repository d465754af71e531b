/*
 * Declares four get-only toolbar commands: reset, field off, field on and activate idle.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleICode
{
    public interface IICodeToolBarModel
    {
        ICommand ResetCommand { get;}
        ICommand FieldOffCommand { get;}
        ICommand FieldOnCommand { get;}
        ICommand ActivateIdleCommand { get;}
    }
}
