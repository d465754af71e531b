/*
 * Declares one byte error code, 128, and four Int32 configuration identifiers, 0 to 3.
 */
using System;

namespace BraviNor.dlRdFpga
{
    public enum Error : byte
    {
        ERR_DLL = 128,
    }

    public enum Config : Int32
    {
        ADDITIONAL_INFO = 0,
        MIN_POTI = 1,
        MAX_POTI = 2,
        SNR_LIMIT_POTI = 3
    }
}
