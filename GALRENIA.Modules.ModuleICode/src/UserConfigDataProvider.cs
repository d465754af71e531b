using System;
using System.Linq;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// This Class used for storing the value of the User Configuration and Password Protection
    /// delivered from the UI
    /// </summary>
    public class UserConfigDataProvider
    {
        /// <summary>
        /// CONFIG: Password management register
        /// </summary>
        /// <remarks>
        /// This register allows writing of the Protection Ram Password for FelicaPWDPROT in Memory 
        /// Configuration mode. All 1’s are returned by the READ command.
        /// Command Code: HEX: WriteCfg (0xE8)
        /// </remarks>
        public byte[] pageE8 = new byte[4];

        /// <summary>
        /// CONFIG: Write-limited password register
        /// </summary>
        /// <remarks>
        /// This register allows writing of the Write Protection Ram Password for WRLIMPWDPROT
        /// in Memory Configuration mode. All 1’s are returned by the READ command.
        /// Command Code: HEX: WriteCfg (0xE9)
        /// </remarks>
        public byte[] pageE9 = new byte[4];

        /// <summary>
        /// Zero-fills both 4-byte password registers; the arrays are already zero from allocation,
        /// so this only makes the starting value explicit.
        /// </summary>
        public UserConfigDataProvider()
        {
            this.pageE8[0] = 0; 
            this.pageE8[1] = 0; 
            this.pageE8[2] = 0; 
            this.pageE8[3] = 0;
            this.pageE9[0] = 0;
            this.pageE9[1] = 0;
            this.pageE9[2] = 0;
            this.pageE9[3] = 0;

        }
    }

    /// <summary>
    /// Class which is used for storing the data for static lock byte
    /// </summary>
    public class LockByteStaticDataProvider
    {
        /// <summary>
        /// Two bytes of static lock data, zero until the UI sets them.
        /// </summary>
        public byte[] val = new byte[2];
        public LockByteStaticDataProvider()
        {
            this.val[0] = 0;
            this.val[1] = 0;
        }
    }

    /// <summary>
    /// Class which is used for storing the data for dynamic lock byte
    /// </summary>
    public class LockByteDynamicDataProvider
    {
        /// <summary>
        /// Three bytes of dynamic lock data, zero until the UI sets them.
        /// </summary>
        public byte[] val = new byte[3];
        public LockByteDynamicDataProvider()
        {
            this.val[0] = 0;
            this.val[1] = 0;
            this.val[2] = 0;
        }
    }
}
