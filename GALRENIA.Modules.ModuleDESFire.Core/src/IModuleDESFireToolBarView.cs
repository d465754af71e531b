namespace GALRENIA.Modules.ModuleDESFire.Core
{
    /// <summary>
    /// The DESFire toolbar view; the toolbar presenter hands it its model.
    /// </summary>
    public interface IModuleDESFireToolBarView
    {
        IModuleDESFireToolBarPresenterModel Model { set; }
    }
}
