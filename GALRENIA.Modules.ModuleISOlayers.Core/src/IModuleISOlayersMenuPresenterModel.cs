namespace GALRENIA.Modules.ModuleISOlayers.Core
{
    /// <summary>
    /// The protocol menu presenter, as IModuleISOlayersMenuView receives it.
    /// </summary>
    public interface IModuleISOlayersMenuPresenterModel
    {
    }
}
