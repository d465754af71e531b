namespace GALRENIA.Modules.ModuleDESFire.Core
{
    /// <summary>
    /// The DESFire toolbar presenter, as IModuleDESFireToolBarView receives it.
    /// </summary>
    public interface IModuleDESFireToolBarPresenterModel
    {
    }
}
