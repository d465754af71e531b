using System;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// The dynamic lock bytes the EV1 lock bytes dialog starts from, per memory size: MS1 the
    /// three bytes of page 0x24, MS2 two of page 0x82, MS3 three of page 0xE2, MS4 three of page
    /// 0x28 (MS5, page 0x48, and the static lock bytes of page 02 are in ControlsAndUtilities).
    /// </summary>
    public class EV1LockBytesDataProviderMS1
    {
        public Byte[] val = { 0x10, 0x20, 0x40 };
    }

    public class EV1LockBytesDataProviderMS2
    {
        public Byte[] val = { 0x10, 0x20 };
    }

    public class EV1LockBytesDataProviderMS3
    {
        public Byte[] val = { 0x10, 0x20, 0x40 };
    }

    public class EV1LockBytesDataProviderMS4
    {
        public Byte[] val = { 0x10, 0x20, 0x40 };
    }
}
