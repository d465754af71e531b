/*
 * Opens and closes a reader, passing a SamData and RwdData pair together in a KeyValuePair and
 * returning the same pair type.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ActionService
{
    public interface ISamNonXReaderStack
    {
        KeyValuePair<SamData, RwdData> OpenReader(KeyValuePair<SamData, RwdData> data);
        KeyValuePair<SamData, RwdData> CloseReader(KeyValuePair<SamData, RwdData> data);
    }
}
