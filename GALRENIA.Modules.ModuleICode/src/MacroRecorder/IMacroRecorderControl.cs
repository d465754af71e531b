/*
 * Commands are set by string name together with a target model; Play and Count complete the
 * contract.
 */
namespace GALRENIA.Modules.ModuleICode.MacroRecorder
{
    public interface IMacroRecorderControl
    {
        void SetCommand(string ICodeCommandName, BaseModel ICodeControl);
        void Play();
        int Count { get; }
    }
}
