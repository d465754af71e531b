namespace GALRENIA.Modules.ModuleDESFire.Core
{
    /// <summary>
    /// The DESFire page (command tree and document area); the presenter hands it its model.
    /// </summary>
    public interface IModuleDESFireView
    {
        IModuleDESFirePresenterModel Model { set; }
    }
}
