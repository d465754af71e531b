namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// The reader service's Status of a command that succeeded, as the toolbar compares it.
    /// </summary>
    public enum ErrCodesType
    {
        NO_ERROR = 0
    }
}
