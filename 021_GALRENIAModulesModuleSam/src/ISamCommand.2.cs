using System;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// A command entry in the SAM command tree, identified by its name.
    /// </summary>
    public interface ISamCommand
    {
        string CommandName { get; }
        /// <summary>
        /// Settable so callers can stamp when the command was last run.
        /// </summary>
        DateTime LastActivationTime { get; set; }
    }
}
