using System;

namespace GALRENIA.Modules.ModuleMfc
{
    /// <summary>
    /// A document of the Classic page: the page opens, for a tree entry, the one of that CommandName.
    /// </summary>
    public interface IMfcCommand
    {
        string CommandName { get; }

        DateTime LastActivationTime { get; set; }
    }
}
