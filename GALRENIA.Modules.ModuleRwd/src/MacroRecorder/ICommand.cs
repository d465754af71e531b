/*
 * Shadows System.Windows.Input.ICommand in this namespace; code here needing the WPF type must
 * qualify it.
 */
namespace GALRENIA.Modules.ModuleRwd.MacroRecorder
{
    public interface ICommand
    {
        void Execute(BaseModel rwdControl);
    }
}
