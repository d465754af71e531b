/*
 * Recorded step that replays by calling Execute on the model passed in; its body is the same as
 * the other SAM command classes.
 */
using ActionService;


namespace GALRENIA.Modules.ModuleNtagi2c.MacroRecorder
{
    public class Cmd_SAM_Cmd_SAM_GetVersionCommand : ICommand
    {
        public void Execute(BaseModel Ntagi2cControl)
        {
            Ntagi2cControl.Execute();
        }
    }
}
