namespace GALRENIA.Modules.ModuleMfp.Core
{
    /// <summary>
    /// The MIFARE Plus menu presenter, as IModuleMfpMenuView receives it.
    /// </summary>
    public interface IModuleMfpMenuPresenterModel
    {
    }
}
