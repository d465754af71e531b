/*
 * Exposes the native reader HAL to managed code: each method turns its arguments into the native
 * widths, calls the matching imported function with the pinned parameter block from m_pDataParams,
 * and returns the UInt16 result as a Status_t. The class holds no state apart from the handle
 * m_pDataParamsInt. A derived class must allocate that handle as pinned before any method here is
 * called, because every call reads its address.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Hal
{
    #region Enums

    /// <summary>
    /// Generic HAL configuration identifiers (the hardware specific ones start at 0xE000).
    /// Names that stand for the same setting share its value.
    /// </summary>
    public enum Config
    {
        /// <summary>
        /// Names that share a value are the same number once cast to UInt16, so any of them selects
        /// the same setting. Turning such a value back into a name may give any one of its names.
        /// </summary>
        ConfigTxCRC = 0x0001,
        TxCrcEnable = 0x0001,
        ConfigRxCRC = 0x0002,
        RxCrcEnable = 0x0002,
        AnticollisionFrameNumberOfValidBitsTX = 0x0003,
        ConfigRxAlign = 0x0004,
        ReceiveAllBytesWithParity = 0x0005,
        TIMEOUT_VALUE_US = 0x0006,
        TIMEOUT_VALUE_MS = 0x0007,
        /// <summary>Duration of the last exchange in microseconds (overflows above 0xFFFF).</summary>
        TIMING_US = 0x0008,
        PollingTime = 0x0008,
        NX_TIMING_PCDPICCPU = 0x0008,
        MEASURED_FRAME_DELAY_TIME_US = 0x0008,
        TimingDurationInMicroSec = 0x0008,
        TimingResult = 0x0008,
        ConfigSample = 0x0008,
        RCPROCCONTIME = 0x0008,
        /// <summary>Duration of the last exchange in milliseconds.</summary>
        TIMING_MS = 0x0009,
        TimeOut = 0x0009,
        NX_TIMING_PCDPICCPU_1MS = 0x0009,
        MEASURED_FRAME_DELAY_TIME_MS = 0x0009,
        TimingDurationInMilliSec = 0x0009,
        CURRENTTIME = 0x0009,
        TIMING_MODE = 0x000A,
        TimingMode = 0x000A,
        FeliCaBitRate = 0x000B,
        TimerReload = 0x000C,
        RfOnDelay = 0x000D,
        RfOffDelay = 0x000E,
        bTXWaitCtrl = 0x000F,
        FSM_STATE_DEFAULT = 0x0010,
        PollMode = 0x0011,
        PcmWaitTimeout = 0x0012,
        CURRENT_IS_14443_4_HEADER = 0x0013,
        CURRENT_RIGHT_SHIFT = 0x0014,
        CURRENT_IS_CC_COMPLIANT = 0x0015,
        CURRENT_CID = 0x0016,
        CURRENT_LAYER4_TYPEB_FSDI = 0x0017,
        CURRENT_LAYER4_TYPEB_FWI = 0x0018,
        IdentifyErrCode = 0x0019,
        SamConfigEncryptionMode = 0x001A,
        SamConfigDecryptionMode = 0x001B,
        SamConfigVerification = 0x001C
    }

    /// <summary>
    /// Card types of ApplyProtocolSettings.
    /// </summary>
    public enum CardType : byte
    {
        /// <summary>
        /// ApplyProtocolSettings passes these to the native call as a single byte.
        /// </summary>
        ISO14443A = 0x01,
        ISO14443A_PART3 = 0x01,
        ISOA = 0x01,
        ISO14443A_PART4 = 0x02,
        ISO15693 = 0x03,
        ICODEEPCUID = 0x04
    }

    #endregion

    /// <summary>
    /// Generic HAL Component of Reader Library Framework. Must be inherited by a hardware
    /// specific class.
    /// </summary>
    public abstract class Generic
    {
        #region Globals

        /// <summary>
        /// Handle for data parameters (Cannot be moved by the GC).
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        #endregion

        #region DLLIMPORTS

        /// <summary>
        /// Each import returns a UInt16 status and takes the parameter-block address first, so
        /// these declarations must match the native signatures exactly.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_SetConfig(IntPtr pDataParams, UInt16 wConfig, UInt16 wValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_GetConfig(IntPtr pDataParams, UInt16 wConfig, ref UInt16 pValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_ApplyProtocolSettings(IntPtr pDataParams, byte bCardType);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_Exchange(IntPtr pDataParams, UInt16 wOption, byte[] pTxBuffer, UInt16 wTxLength, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_FieldOn(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_FieldOff(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_FieldReset(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_ReadRegister(IntPtr pDataParams, byte bAddress, ref byte pValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_WriteRegister(IntPtr pDataParams, byte bAddress, byte bValue);

        #endregion

        #region Methods

        public Status_t SetConfig(Config wConfig, int wValue)
        {
            // In an unchecked context the int is narrowed to 16 bits, so 70000 reaches the driver
            // as 4464 and -1 reaches it as 65535.
            return (Status_t)phhalHw_SetConfig(m_pDataParams, (UInt16)wConfig, (UInt16)wValue);
        }

        public Status_t GetConfig(Config wConfig, out int pValue)
        {
            // The value starts at 0, and pValue gets whatever the native call left in it, even
            // when the status is not success.
            UInt16 wValue = 0;
            Status_t status = (Status_t)phhalHw_GetConfig(m_pDataParams, (UInt16)wConfig, ref wValue);
            pValue = wValue;
            return status;
        }

        /// <summary>
        /// Reads or writes a configuration value; the status is not returned.
        /// </summary>
        public int this[Config wConfig]
        {
            get
            {
                // The status is discarded, so a failed read cannot be told apart from a stored
                // value.
                int wValue;
                GetConfig(wConfig, out wValue);
                return wValue;
            }
            set
            {
                SetConfig(wConfig, value);
            }
        }

        public Status_t ApplyProtocolSettings(CardType bCardType)
        {
            return (Status_t)phhalHw_ApplyProtocolSettings(m_pDataParams, (byte)bCardType);
        }

        /// <summary>
        /// Transmits pTxBuffer and returns the response, copied out of the HAL's receive buffer.
        /// </summary>
        public Status_t Exchange(int wOption, byte[] pTxBuffer, out byte[] pRxBuffer)
        {
            Status_t status;
            UInt16 wRxLength = 0;
            IntPtr ppRxBuffer = IntPtr.Zero;
            // A null buffer is sent with length 0. The length is cast to UInt16, so the array must
            // not be longer than 65535 bytes.
            status = (Status_t)phhalHw_Exchange(m_pDataParams, (UInt16)wOption, pTxBuffer, (UInt16)((pTxBuffer == null) ? 0 : pTxBuffer.Length), ref ppRxBuffer, ref wRxLength);
            // The result is never null. A zero length gives an empty array, and the native pointer
            // is not read.
            pRxBuffer = new byte[wRxLength];
            if (wRxLength > 0)
            {
                // The bytes are copied at once because ppRxBuffer points into the HAL's own
                // receive buffer, which later calls reuse.
                Marshal.Copy(ppRxBuffer, pRxBuffer, 0, wRxLength);
            }
            return status;
        }

        public Status_t FieldOn()
        {
            return (Status_t)phhalHw_FieldOn(m_pDataParams);
        }

        public Status_t FieldOff()
        {
            return (Status_t)phhalHw_FieldOff(m_pDataParams);
        }

        public Status_t FieldReset()
        {
            return (Status_t)phhalHw_FieldReset(m_pDataParams);
        }

        public Status_t ReadRegister(byte bAddress, out byte pValue)
        {
            // An out parameter must be assigned before it can be passed by ref.
            pValue = 0;
            return (Status_t)phhalHw_ReadRegister(m_pDataParams, bAddress, ref pValue);
        }

        public Status_t WriteRegister(int bAddress, int bValue)
        {
            // Both ints are narrowed to a byte, so only their low 8 bits are sent. For example,
            // 0x1FF is sent as 0xFF.
            return (Status_t)phhalHw_WriteRegister(m_pDataParams, (byte)bAddress, (byte)bValue);
        }

        #endregion

        /// <summary>
        /// Component data parameters.
        /// </summary>
        public IntPtr m_pDataParams
        {
            // AddrOfPinnedObject throws if the handle was never allocated, so every method fails
            // until a derived constructor has pinned the parameter array.
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }
    }
}
