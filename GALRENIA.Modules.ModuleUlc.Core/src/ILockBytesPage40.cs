namespace GALRENIA.Modules.ModuleUlc.Core
{
    /// <summary>
    /// The Ultralight C dialog for the dynamic lock bytes of page 40.
    /// </summary>
    public interface ILockBytesPage40
    {
        void ShowLockBytesPage40();
    }
}
