namespace GALRENIA.Modules.ModuleSam.MacroRecorder
{
    /// <summary>
    /// This command handles to change the SAM KeyEntries for the application process
    /// </summary>
    public class Cmd_SAM_ChangeKeyEntryCommand : ICommand
    {
        /// <summary>
        /// Pure forwarder to the model's Execute; the key-entry logic lives in the model.
        /// </summary>
        public void Execute(BaseModel samControl)
        {
            samControl.Execute();
        }
    }
}
