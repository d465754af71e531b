namespace GALRENIA.Modules.ModuleMfp.Core
{
    /// <summary>
    /// The MIFARE Plus presenter, as IModuleMfpView receives it.
    /// </summary>
    public interface IModuleMfpPresenterModel
    {
    }
}
