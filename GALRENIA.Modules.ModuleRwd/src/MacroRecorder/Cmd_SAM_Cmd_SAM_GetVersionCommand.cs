/*
 * Execute delegates directly to the passed BaseModel's Execute method; this command adds no
 * behaviour of its own.
 */
namespace GALRENIA.Modules.ModuleRwd.MacroRecorder {
    using ActionService;

    public class Cmd_SAM_Cmd_SAM_GetVersionCommand : ICommand {

        #region ICommand Members

        public void Execute(BaseModel rwdControl) {
            rwdControl.Execute();
        }
        #endregion
    }
}
