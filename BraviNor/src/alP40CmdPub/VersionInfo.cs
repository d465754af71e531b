/*!
 * \addtogroup alp40 ALP40 Library
 * \weakgroup alp40cmdpub
 * @{ */
using System.Runtime.InteropServices;

namespace BraviNor.alP40CmdPub {
    /// <summary>
    /// <para>
    /// This is a wrapper for all the types of information we can get about the chip.  If you are looking for the version of the chip this is the wrapper for that.  Additionally, you can get the lifecycle of the chip from the version information.  Please look below at the variable documentation for a description of the data fields stored in VersionInfo.
    /// </para>
    /// </summary>
    public class VersionInfo {
        /// <summary>
        /// The layout is packed to 1 byte: 2+2+2+1+9 = 16 bytes, filled directly by the native
        /// GetVersion.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VersionInfo_t {
            public ushort wIcVer;
            public ushort wRomCodeVer;
            public ushort wWaferTestVer;
            public byte  bLifecycle;
            /// <summary>
            /// A fixed buffer needs the assembly to be compiled with unsafe code allowed.
            /// </summary>
            public unsafe fixed byte bReserve[9];
        }
        private VersionInfo_t m_version;
        /// <summary>
        /// The getter returns a copy of the struct. The Ic, RomCode, WaferTest and Lifecycle
        /// properties read from the stored value.
        /// </summary>
        public VersionInfo_t Data {
            get { return m_version; }
            set { m_version = value; }
        }
        public ushort Ic {
            get { return m_version.wIcVer; }
        }
        public ushort RomCode {
            get { return m_version.wRomCodeVer; }
        }
        public ushort WaferTest {
            get { return m_version.wWaferTestVer; }
        }
        public byte Lifecycle {
            get { return m_version.bLifecycle; }
        }

        public VersionInfo() {
            m_version = new VersionInfo_t();
        }
    }
}

/*! @} */
