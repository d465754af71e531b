namespace GALRENIA.Modules.ModuleUlc.Core
{
    /// <summary>
    /// The Ultralight page presenter, as IModuleUlcView receives it.
    /// </summary>
    public interface IModuleUlcPresenterModel
    {
    }
}
