namespace GALRENIA.Modules.ModuleISOlayers.Core
{
    /// <summary>
    /// The protocol toolbar presenter, as IModuleISOlayersToolBarView receives it.
    /// </summary>
    public interface IModuleISOlayersToolBarPresenterModel
    {
    }
}
