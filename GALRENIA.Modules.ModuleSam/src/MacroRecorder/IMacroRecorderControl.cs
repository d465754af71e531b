/*
 * Play takes no arguments, so anything it replays must already be held by the implementing object,
 * such as data from earlier SetCommand calls.
 */
namespace GALRENIA.Modules.ModuleSam.MacroRecorder
{
    public interface IMacroRecorderControl
    {
        int Count { get; }

        void SetCommand(string samCommandName, BaseModel samControl);

        void Play();
    }
}
