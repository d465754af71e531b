/*
 * Takes a command name with its control through SetCommand, exposes a read-only Count, and offers
 * Play to replay.
 */
namespace GALRENIA.Modules.ModuleNtagi2c.MacroRecorder
{
    public interface IMacroRecorderControl
    {
        int Count { get; }
        void SetCommand(string Ntagi2cCommandName, BaseModel Ntagi2cControl);
        void Play();
    }
}
