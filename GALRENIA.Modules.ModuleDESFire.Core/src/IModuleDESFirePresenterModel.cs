namespace GALRENIA.Modules.ModuleDESFire.Core
{
    /// <summary>
    /// The DESFire page presenter, as IModuleDESFireView receives it.
    /// </summary>
    public interface IModuleDESFirePresenterModel
    {
    }
}
