namespace GALRENIA.Modules.ModuleICode.Core
{
    /// <summary>
    /// The ICODE toolbar presenter, as IModuleICodeToolBarView receives it.
    /// </summary>
    public interface IModuleICodeToolBarPresenterModel
    {
    }
}
