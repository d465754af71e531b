/*
 * This ICommand shares its simple name with System.Windows.Input.ICommand, so any file that
 * imports both namespaces has to qualify one of them.
 */
namespace GALRENIA.Modules.ModuleSam.MacroRecorder
{
    public interface ICommand
    {
        void Execute(BaseModel samControl);
    }
}
