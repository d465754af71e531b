namespace GALRENIA.Modules.ModuleUlc.Core
{
    /// <summary>
    /// The Ultralight C dialog for the static lock bytes of page 02.
    /// </summary>
    public interface ILockBytesPage02
    {
        void ShowLockBytesPage02();
    }
}
