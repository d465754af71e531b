/*
 * Contract with one parameterless method; implementers decide how user configuration editing
 * appears.
 */
namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    public interface IEditUserConfiguration
    {
        void ShowEditUserConfiguration();
    }
}
