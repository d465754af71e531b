using System;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// A document of the Ultralight page: the tree entry it stands for.
    /// </summary>
    public interface IUlcCommand
    {
        string CommandName { get; }
        DateTime LastActivationTime { get; set; }
    }
}
