namespace GALRENIA.Modules.ModuleMfc.MacroRecorder
{
    /// <summary>
    /// The Classic page records no commands of its own: its data page's model is the Plus
    /// module's, and records through the Plus module's recorder.
    /// </summary>
    public class MacroRecorderControl : IMacroRecorderControl
    {
    }
}
