using System.IO;
using System.Runtime.Serialization;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// The ISO15693 model the ICODE module registers and its page presenter keeps under "ISO15693".
    /// The ICODE command tree has no ISO15693 entry, so nothing opens its page.
    /// </summary>
    public interface IISO15693Model
    {
    }

    /// <summary>
    /// The ICODE page's ISO15693 model; it keeps no state of its own.
    /// </summary>
    public class ISO15693Model : BaseModel, IISO15693Model
    {
        public ISO15693Model(IUnityContainer container)
            : base("ISO15693", container)
        {
        }

        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
    }
}
