/*
 * Exposes a read-only product name string.
 */
namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INtagProductName
    {
        string ProductName { get; }
    }
}
