/*
 * Holds the native library file name that every DllImport in these wrappers binds to.
 */
namespace BraviNor
{
    public class Common
    {
        public const string IMPORT_LIBRARY_NAME = "ObsariaRdLib.dll";
    }
}
