namespace GALRENIA.Modules.ModuleICode.Core
{
    /// <summary>
    /// The ICODE page presenter, as IModuleICodeView receives it.
    /// </summary>
    public interface IModuleICodePresenterModel
    {
    }
}
