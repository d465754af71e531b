namespace GALRENIA.Modules.ModuleSam.MacroRecorder
{
    /// <summary>
    /// Only forwards commands to the Execute method of relevant command to be recorded.
    /// </summary>
    public class Cmd_SAM_DisableCryptoCommand : ICommand
    {   
        /// <summary>
        /// Pure forwarder: the work is done by the recorded model's Execute.
        /// </summary>
        public void Execute(BaseModel samControl)
        {
            samControl.Execute();
        }
    }
}
