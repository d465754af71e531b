/*
 * Macro-recorder step that replays by calling Execute on the recorded model.
 */
namespace GALRENIA.Modules.ModuleMfp.MacroRecorder
{
    // SAM_ChangeKeyEntryCommand
    public class Cmd_SAM_ChangeKeyEntryCommand : ICommand
    {
        public void Execute(BaseModel mfpControl)
        {
            mfpControl.Execute();
        }
    }
}
