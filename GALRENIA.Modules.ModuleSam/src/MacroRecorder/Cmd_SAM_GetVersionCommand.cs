using System;

namespace GALRENIA.Modules.ModuleSam.MacroRecorder
{
    /// <summary>
    /// Executes Command to update SAM Version (Get Version).
    /// </summary>
    public class Cmd_SAM_GetVersionCommand : ICommand
    {
        /// <summary>
        /// Not listed in the recorder's command map, so this command is never recorded or replayed.
        /// </summary>
        public void Execute(BaseModel samControl)
        {
            samControl.Execute();
        }
    }
}
