/*
 * Three small classes each expose a public two-byte array that the constructor fills. The first
 * two classes store the same pair of values, and the third differs only in its first byte. Every
 * instance gets its own new array.
 */
using System;

namespace GALRENIA.Modules.ControlsAndUtilities
{
    public class LockByte02DataProvider
    {
        public Byte[] val;
        public LockByte02DataProvider()
        {
            val = new byte[2];
            val[0] = 0x2a;
            val[1] = 0x20;
        }
    }
    public class LockByte40DataProvider
    {
        public Byte[] val;
        public LockByte40DataProvider()
        {
            val = new byte[2];
            val[0] = 0x2a;
            val[1] = 0x20;
        }
    }
    public class EV1LockBytesDataProviderMS5
    {
        public Byte[] val;
        public EV1LockBytesDataProviderMS5()
        {
            val = new byte[2];
            val[0] = 0x10;
            val[1] = 0x20;
        }
    }
}
