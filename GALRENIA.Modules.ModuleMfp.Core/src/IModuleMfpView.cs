namespace GALRENIA.Modules.ModuleMfp.Core
{
    /// <summary>
    /// The MIFARE Plus page (command tree and document area); the presenter hands it its model.
    /// </summary>
    public interface IModuleMfpView
    {
        IModuleMfpPresenterModel Model { set; }
    }
}
