namespace GALRENIA.Modules.ModuleSam.Core
{
    /// <summary>
    /// The SAM page presenter, as IModuleSamView receives it.
    /// </summary>
    public interface IModuleSamPresenterModel
    {
    }
}
