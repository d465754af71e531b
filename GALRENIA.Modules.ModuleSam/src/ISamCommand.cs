/*
 * Contract for a SAM command view: a display name plus a settable activation timestamp.
 */
using System;

namespace GALRENIA.Modules.ModuleSam
{
    public interface ISamCommand
    {
        string CommandName { get; }

        DateTime LastActivationTime { get; set; }
    }
}
