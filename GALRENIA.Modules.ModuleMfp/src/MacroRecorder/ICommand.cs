/*
 * Declares a macro-recorder command that runs against a BaseModel instance. Inside this namespace
 * the bare name ICommand means this interface, not System.Windows.Input.ICommand.
 */
namespace GALRENIA.Modules.ModuleMfp.MacroRecorder
{
	public interface ICommand
	{
		void Execute(BaseModel mfpControl);
	}
}
