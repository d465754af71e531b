/*
 * Declares recording a named command for a BaseModel, a Count, and playback.
 */
namespace GALRENIA.Modules.ModuleRwd.MacroRecorder
{
    public interface IMacroRecorderControl
    {
        int Count { get; }

        void SetCommand(string rwdCommandName, BaseModel rwdControl);

        void Play();

    }
}
