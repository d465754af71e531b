/*
 * Macro-recorder step that replays by calling Execute on the recorded model.
 */
namespace GALRENIA.Modules.ModuleMfp.MacroRecorder
{
    // SAM_DisableCryptoCommand
    public class Cmd_SAM_DisableCryptoCommand : ICommand
    {
        public void Execute(BaseModel mfpControl)
        {
            mfpControl.Execute();
        }
    }
}
