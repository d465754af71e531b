namespace GALRENIA.Modules.ModuleISOlayers.Core
{
    /// <summary>
    /// The protocol page presenter, as IModuleISOlayersView receives it.
    /// </summary>
    public interface IModuleISOlayersPresenterModel
    {
    }
}
