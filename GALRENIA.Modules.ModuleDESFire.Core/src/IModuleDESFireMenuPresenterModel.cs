namespace GALRENIA.Modules.ModuleDESFire.Core
{
    /// <summary>
    /// The DESFire menu presenter, as IModuleDESFireMenuView receives it.
    /// </summary>
    public interface IModuleDESFireMenuPresenterModel
    {
    }
}
