/*
 * Contract with one parameterless method; implementers decide what showing lock bytes does.
 */
namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    public interface IEV1LockBytes
    {
        void ShowEV1LockBytes();
    }
}
