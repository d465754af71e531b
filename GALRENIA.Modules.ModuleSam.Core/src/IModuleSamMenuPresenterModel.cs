namespace GALRENIA.Modules.ModuleSam.Core
{
    /// <summary>
    /// The SAM menu presenter, as IModuleSamMenuView receives it.
    /// </summary>
    public interface IModuleSamMenuPresenterModel
    {
    }
}
