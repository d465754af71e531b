/*
 * Exposes ResetReader and SetLC, both taking and returning SamData.
 */
using System.Runtime.CompilerServices;

namespace ActionService
{
    public interface ISamReaderStack
    {
        SamData ResetReader(SamData sendData);
        SamData SetLC(SamData sendData);
    }
}
