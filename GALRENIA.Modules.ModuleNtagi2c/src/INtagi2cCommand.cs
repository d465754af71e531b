/*
 * Names a command by a read-only string and lets its last activation time be set.
 */
using System;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INtagi2cCommand
    {
        string CommandName { get; }
        DateTime LastActivationTime { get; set; }
    }
}
