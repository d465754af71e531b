namespace GALRENIA.Modules.ModuleICode.Core
{
    /// <summary>
    /// The ICODE menu presenter, as IModuleICodeMenuView receives it.
    /// </summary>
    public interface IModuleICodeMenuPresenterModel
    {
    }
}
