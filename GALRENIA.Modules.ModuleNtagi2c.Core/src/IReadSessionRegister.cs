/*
 * Contract with one parameterless method; implementers decide how session register reading
 * appears.
 */
namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    public interface IReadSessionRegister
    {
        void ShowReadSessionRegister();
    }
}
