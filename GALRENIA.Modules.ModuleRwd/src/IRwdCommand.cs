/*
 * Declares a read-only command name and a settable last-activation timestamp.
 */
using System;

namespace GALRENIA.Modules.ModuleRwd
{
    public interface IRwdCommand
    {
        string CommandName { get; }

        DateTime LastActivationTime { get; set; }

    }
}
