namespace GALRENIA.Modules.ModuleDESFire.Core
{
    /// <summary>
    /// The DESFire menu view; the menu presenter hands it its model.
    /// </summary>
    public interface IModuleDESFireMenuView
    {
        IModuleDESFireMenuPresenterModel Model { set; }
    }
}
