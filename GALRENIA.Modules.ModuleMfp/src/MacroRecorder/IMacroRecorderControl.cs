/*
 * Declares a recorder that takes a command by name with the BaseModel to run it on, replays
 * through Play, and exposes a read-only Count.
 */
namespace GALRENIA.Modules.ModuleMfp.MacroRecorder
{
	public interface IMacroRecorderControl
	{
		 void SetCommand(string mfpCommandName, BaseModel mfpControl);

	   void Play();

	   int Count { get; }
	}
}
