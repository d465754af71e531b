/*
 * Exposes a single read-only name string for an ISO layers command.
 */
namespace GALRENIA.Modules.ModuleISOlayers
{
    public interface IISOlayersCommand
    {
        string CommandName { get; }
    }
}
