/*
 * Macro-recorder step that replays by running the recorded model's Execute.
 */
using Fasterflect;

namespace GALRENIA.Modules.ModuleMfp.MacroRecorder
{
    public class Cmd_SAM_GetVersionCommand : ICommand
    {
        public void Execute(BaseModel mfpControl)
        {
            mfpControl.Execute();
        }
    }
}
