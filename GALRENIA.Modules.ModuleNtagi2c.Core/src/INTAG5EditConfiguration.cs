/*
 * Contract with one parameterless method; implementers decide how configuration editing is shown.
 */
namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    public interface INTAG5EditConfiguration
    {
        void ShowNTAG5EditConfiguration();
    }
}
