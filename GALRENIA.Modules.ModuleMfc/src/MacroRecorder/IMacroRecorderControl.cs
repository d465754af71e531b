namespace GALRENIA.Modules.ModuleMfc.MacroRecorder
{
    /// <summary>
    /// The Classic page's macro recorder, one per container.
    /// </summary>
    public interface IMacroRecorderControl
    {
    }
}
