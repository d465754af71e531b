/*
 * Defines a macro step that runs against a BaseModel control.
 */
namespace GALRENIA.Modules.ModuleNtagi2c.MacroRecorder
{
    /// <summary>
    /// Inside this namespace, the name ICommand resolves to this interface ahead of
    /// System.Windows.Input.ICommand, even where that namespace is imported.
    /// </summary>
    public interface ICommand
    {
        void Execute(BaseModel Ntagi2cControl);
    }
}
