namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// SAM commands whose names the views and models take from the enum; each member's name is
    /// the command tree entry and document CommandName it stands for.
    /// </summary>
    public enum enSamCommands
    {
        GetVersion,
        SelectApplication,
        UpdateKeyEntry,
        ChangeKeyMFP
    }
}
