namespace GALRENIA.Modules.ModuleSam.Core
{
    /// <summary>
    /// The SAM toolbar presenter, as IModuleSamToolBarView receives it.
    /// </summary>
    public interface IModuleSamToolBarPresenterModel
    {
    }
}
