namespace GALRENIA.Modules.Menu.Core
{
    /// <summary>
    /// A menu command controller: Run binds its command on the main window.
    /// </summary>
    public interface IGeneralController
    {
        void Run();
    }
}
