using System.IO;
using System.Runtime.Serialization;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// What every command model offers, as BaseModel declares it: run its command and save or
    /// restore its state in the page's cache stream.
    /// </summary>
    public interface IBaseModel
    {
        void Execute();
        void Serialize(Stream stream, IFormatter formatter);
        void Deserialize(Stream stream, IFormatter formatter);
    }
}
