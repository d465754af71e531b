/*
 * Macro step contract with one Execute that takes the target model; it is not
 * System.Windows.Input.ICommand.
 */
namespace GALRENIA.Modules.ModuleICode.MacroRecorder
{
    public interface ICommand
    {
        void Execute(BaseModel ICodeControl);
    }
}
