using System;
using System.Runtime.InteropServices;						// For DllImport attribute

namespace BraviNor.Hal
{
    /// <summary>
    /// Manage PN71xx NFC Reader Module
    /// </summary>
    public class Rd710 : Generic
    {
        /// <summary>
        /// Reserved space for 2 long TLV Fields
        /// </summary>
        private const int RESERVED_BUFFER_LEN = 8;

        /// <summary>
        /// Transmit buffer managed for PInvoke by TxBuffer
        /// </summary>
        private Byte[] m_bTxBuffer;
        /// <summary>
        /// Managed TxBuffer for PInvoke
        /// </summary>
        private GCHandle m_pTxBuffer;

        /// <summary>
        /// Receive buffer managed for PInvoke by RxBuffer
        /// </summary>
        private Byte[] m_bRxBuffer;
        /// <summary>
        /// Managed RxBuffer for PInvoke
        /// </summary>
        private GCHandle m_pRxBuffer;

        /// <summary>
        /// Data Parameters of RD710
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {

            /// <summary>
            /// Unique Id
            /// </summary>
            public UInt16 wId;
            /// <summary>
            /// Pointer to Bal Data Params
            /// </summary>
            public System.IntPtr pBalDataParams;
            /// <summary>
            /// Slot number of the card interface
            /// </summary>
            public byte bSlotNumber;
            /// <summary>
            /// Number of valid bits in the last byte of data
            /// </summary>
            public byte bTxLastBits;
            /// <summary>
            /// Pointer to the global pre-allocated buffer
            /// </summary>
            public System.IntPtr pTxBuffer;
            /// <summary>
            /// Sixe of the pTxBuffer
            /// </summary>
            public UInt16 wTxBufSize;
            /// <summary>
            /// Nr of valid byte in the pTxBuffer
            /// </summary>
            public UInt16 wTxBufLen;
            /// <summary>
            /// Start Position to set data by the upper layer
            /// </summary>
            public UInt16 wTxBufStart;
            /// <summary>
            /// Pointer to the global pre-allocated buffer
            /// </summary>
            public System.IntPtr pRxBuffer;
            /// <summary>
            /// Size of the pRxBuffer
            /// </summary>
            public UInt16 wRxBufSize;
            /// <summary>
            /// Nr of valid byte in the pRxBuffer
            /// </summary>
            public UInt16 wRxBufLen;
            /// <summary>
            /// Start Position to get data
            /// </summary>
            public UInt16 wRxBufStartPos;
            /// <summary>
            /// Start Position to set data by the lower layer
            /// </summary>
            public UInt16 wTxBufStartPos;
            /// <summary>
            /// Frame Delay Time PCD
            /// </summary>
            public UInt16 wFdtPc;
            /// <summary>
            /// Card type
            /// </summary>
            public byte bCardType;
        }

        /// <summary>
        /// Single-element array so the struct can be pinned by the constructor; the native library
        /// reads and writes this element through the pinned address.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;
        /// <summary>
        /// Data Parameters
        /// </summary>
        public Rd710.DataParams_t DataParams
        {
            set
            {
                // Writes straight into the pinned element, so the new values are what the native
                // side sees on its next call.
                m_DataParamsInt[0] = value;
            }
            get
            {
                // Returns a copy of the struct (value type), so changing fields on the result does
                // not reach the native side until it is assigned back.
                return m_DataParamsInt[0];
            }
        }

        /// <summary>
        /// PCSC mode
        /// </summary>
        public enum PcscMode
        {
            /// <summary>
            /// Attention character with memory update
            /// </summary>
            DEFAULT = 0x00,
            /// <summary>
            /// Attention character without memory update
            /// </summary>
            DIRECT = 0x01
        }

        /// <summary>
        /// Initialize Data Params
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern /*StatusType*/ ushort phhalHw_Rd710_Init(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wSizeOfDataParams, IntPtr pBalDataParams, byte bSlotNumber, IntPtr pTxBuffer, [MarshalAs(UnmanagedType.U2)]UInt16 wTxBufSize, IntPtr pRxBuffer, [MarshalAs(UnmanagedType.U2)]UInt16 wRxBufSize);

        /// <summary>
        /// Initialize Reader
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern /*StatusType*/ ushort phhalHw_Rd710_Cmd_InitReader(IntPtr pDataParams);

        /// <summary>
        /// Switch off Reader LEDs
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern /*StatusType*/ ushort phhalHw_Rd710_Cmd_RD_LedOff(IntPtr pDataParams, byte bLeds);

        /// <summary>
        /// Switch on Reader LEDs
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern /*StatusType*/ ushort phhalHw_Rd710_Cmd_RD_LedOn(IntPtr pDataParams, byte bLeds);

       /// <summary>
        /// Reset Reader 
        /// </summary>
       [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern /*StatusType*/ ushort phhalHw_Rd710_Cmd_RD_ResetReader(IntPtr pDataParams);

        /// <summary>
        /// Reset factory default parameters
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern /*StatusType*/ ushort phhalHw_Rd710_Cmd_RD_ResetFactoryDefaults(IntPtr pDataParams);

        /// <summary>
        /// Set configuration options
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_RD_SetConfigOption(IntPtr pDataParams, byte[] pConfig, byte[] pData, ushort wDataLength);

        /// <summary>
        /// Get configuration options
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_RD_GetConfigOption(IntPtr pDataParams, byte[] pConfig, IntPtr pData, ref ushort wDataLength);

        /// <summary>
        /// Get reader status
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern /*StatusType*/ ushort phhalHw_Rd710_Cmd_RD_GetReaderStatus(IntPtr pDataParams, IntPtr pReaderStatus);

        /// <summary>
        /// Switch mode for PC/SC HMI
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_RD_SetPcscMode(IntPtr pDataParams, PcscMode bMode);

        /// <summary>
        /// Activate card
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_CC_Activate(IntPtr pDataParams, IntPtr pAtr, ref ushort usAtrLen);

        /// <summary>
        /// Cold reset card
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_CC_ColdReset(IntPtr pDataParams, IntPtr pAtr, ref ushort usAtrLen);

        /// <summary>
        /// Warm reset card
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_CC_WarmReset(IntPtr pDataParams, IntPtr pAtr, ref ushort usAtrLen);

        /// <summary>
        /// Stop clock
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_CC_StopClock(IntPtr pDataParams);

        /// <summary>
        /// Start clock
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_CC_StartClock(IntPtr pDataParams);

        /// <summary>
        /// Deactivate card
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_CC_Deactivate(IntPtr pDataParams);

        /// <summary>
        /// Presence check
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_CC_PresenceCheck(IntPtr pDataParams, ref byte pCardInserted);

        /// <summary>
        /// Card transparent message exchange
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_CC_TransmitData(IntPtr pDataParams, byte[] pTxBuffer, ushort wTxLength, [In, Out] ref IntPtr ppRxBuffer, ref ushort pRxLength);			
	
        /// <summary>
        /// Exchange PPS
        /// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_CC_SendPPS(IntPtr pDataParams, byte bOption, byte[] pPPS, IntPtr pRxBuffer);	

        /// <summary>
        /// Clears the internal key registry on the PN71xx Module
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_FormatKeyEntry(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wKeyNo, [MarshalAs(UnmanagedType.U2)]UInt16 wNewKeyType);

        /// <summary>
        /// Changes (writes) one of the keys in the PN71xx Module
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_SetKey(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wKeyType, [MarshalAs(UnmanagedType.U2)]UInt16 wKeyNo, [MarshalAs(UnmanagedType.U2)]UInt16 wKeyVersion, [MarshalAs(UnmanagedType.U2)]UInt16 wNewKeyVersion, [MarshalAs(UnmanagedType.U2)]UInt16 wNewKeyLen, byte[] pNewKey);	

        /// <summary>
        /// Stores a key at position “wPos” in the PN71xx Module. This allows to store several keys in one key entry (e.g.: three TDES keys).
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_SetKeyAtPos(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wKeyType, [MarshalAs(UnmanagedType.U2)]UInt16 wKeyNo, [MarshalAs(UnmanagedType.U2)]UInt16 wNewKeyVersion, [MarshalAs(UnmanagedType.U2)]UInt16 wPos, [MarshalAs(UnmanagedType.U2)]UInt16 wNewKeyLen, byte[] pNewKey);		

        /// <summary>
        /// Changes the reference to a Key Usage Counter.
        /// KUC reference change is possible only with authorization of the PN71xx Module. To do this, authenticating access conditions for this key entry must be fulfilled. Otherwise you will receive the permission denied error.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_SetKUC(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wKeyNr, [MarshalAs(UnmanagedType.U2)]UInt16 wRefNrKUC);	

        /// <summary>
        /// Provides an API for writing more than one key with a single command.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_SetFullKeyEntry(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wNewKeyType, [MarshalAs(UnmanagedType.U2)]UInt16 wNrOfKeys, [MarshalAs(UnmanagedType.U2)]UInt16 wKeyNr, [MarshalAs(UnmanagedType.U2)]UInt16 wNewRefNoKUC, [MarshalAs(UnmanagedType.U2)]UInt16 wSingleKeyLen, byte[] pNewKeys, ushort[] pNewKeyVersionList);	

        /// <summary>
        /// Reads versions of keys stored in selected key entry.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_GetKeyEntry(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wKeyNr, [MarshalAs(UnmanagedType.U2)]UInt16 wKeyVersionBufSize, IntPtr wKeyVersion, ref UInt16 wKeyVersionLength, ref ushort pKeyType);		

        /// <summary>
        /// Reads a key from the PN71xx Module.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_GetKey(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wKeyNr, [MarshalAs(UnmanagedType.U2)]UInt16 wKeyVersion, byte bKeyBufSize, IntPtr pKey, ref ushort pKeyType);			

        /// <summary>
        /// Writes desired value of the configurable security option to volatile memory of the PN71xx Module.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_SetConfig(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wConfig, [MarshalAs(UnmanagedType.U2)]UInt16 wValue);	

        /// <summary>
        /// Writes desired extended value of the configurable security option to the PN71xx Module.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_SetConfigStr(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wConfig, byte[] pBuffer, [MarshalAs(UnmanagedType.U2)]UInt16 wBufferLength);

        /// <summary>
        /// Reads value of the configurable security option from the PN71xx Module.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_GetConfig(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wConfig, ref ushort pValue);	

        /// <summary>
        /// Reads extended value of the configurable security option from the PN71xx Module.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_GetConfigStr(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wConfig, [In, Out] ref IntPtr ppBuffer, ref UInt16 pBufferLength);

        /// <summary>
        /// Changes the upper control value of the key usage counter.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_ChangeKUC(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wRefNoKUC, uint dwLimit);	

        /// <summary>
        /// Reads the currently set upper limit and the key usage counter value from a key usage counter.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_KS_GetKUC(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wRefNoKUC, ref UInt32 pdwLimit, ref UInt32 pdwCurVal);	

        /// <summary>
        /// Sends raw data using the MIFARE Classic protocol and receives the result. Input and output length can be 7 Bits.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern ushort phhalHw_Rd710_Cmd_MIFARE_ExchangeRaw(IntPtr pDataParams, [MarshalAs(UnmanagedType.U2)]UInt16 wOption, byte[] pTxBuffer, [MarshalAs(UnmanagedType.U2)]UInt16 wTxLength, byte bTxLastBits, ref IntPtr ppRxBuffer, ref UInt16 pRxLength, ref byte pRxLastBits);			
		    
        /// <summary>
        /// Initialize Reader
        /// </summary>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_InitReader()
        {
            return (Status_t)phhalHw_Rd710_Cmd_InitReader(m_pDataParams);
        }

        /// <summary>
        /// Switch off Reader LEDs
        /// </summary>
        /// <param name="bLeds">byte holding any of LEDs constants</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_RD_LedOff(byte bLeds)
        {
            return (Status_t)phhalHw_Rd710_Cmd_RD_LedOff(m_pDataParams, bLeds);
        }

        /// <summary>
        /// Switch on Reader LEDs
        /// </summary>
        /// <param name="bLeds">byte holding any of LEDs constants</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_RD_LedOn(byte bLeds)
        {
            return (Status_t)phhalHw_Rd710_Cmd_RD_LedOn(m_pDataParams, bLeds);
        }

        /// <summary>
        /// Reset Reader 
        /// </summary>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_RD_ResetReader()
        {
            return (Status_t)phhalHw_Rd710_Cmd_RD_ResetReader( m_pDataParams );
        }

        /// <summary>
        /// Reset factory default parameters
        /// </summary>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_RD_ResetFactoryDefaults()
        {
            return (Status_t)phhalHw_Rd710_Cmd_RD_ResetFactoryDefaults( m_pDataParams );
        }

        /// <summary>
        /// Set configuration options
        /// </summary>
        /// <param name="pConfig">more info, Data Sheet of PN71xx</param>
        /// <param name="pData">more info, Data Sheet of PN71xx</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_RD_SetConfigOption(byte[] pConfig, byte[] pData)
        {
            return (Status_t)phhalHw_Rd710_Cmd_RD_SetConfigOption(m_pDataParams, pConfig, pData, (ushort)pData.Length);
        }

        /// <summary>
        /// Get configuration options
        /// </summary>
        /// <param name="pConfig">more info, Data Sheet of PN71xx</param>
        /// <param name="pData">more info, Data Sheet of PN71xx</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_RD_GetConfigOption(byte[] pConfig, out byte[] pData)
        {
            // The native call writes into this 4-byte pinned buffer and reports the real count in
            // wLen.
            pData = new Byte[4];
            ushort wLen = 0;
            GCHandle pTxBuffer = GCHandle.Alloc(pData, GCHandleType.Pinned);

            // The array must stay pinned for the whole call, because the native side writes
            // through the raw address.
            Status_t status = (Status_t)phhalHw_Rd710_Cmd_RD_GetConfigOption(m_pDataParams, pConfig, pTxBuffer.AddrOfPinnedObject(), ref wLen);

            // Trims the buffer to the reported count. For example, wLen = 2 leaves a 2-byte array,
            // and wLen = 0 leaves an empty one. Resize returns a new array, so the caller never
            // gets the pinned one.
            Array.Resize(ref pData, wLen);

            // Unpinned only after the call returns, so the garbage collector cannot move the
            // buffer while native code writes to it.
            pTxBuffer.Free();

            return status;
        }

        /// <summary>
        /// Get reader status
        /// </summary>
        /// <param name="pReaderStatus">more info, Data Sheet of PN71xx</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_RD_GetReaderStatus(out byte[] pReaderStatus)
        {
            // Fixed 9-byte buffer filled by the native call. Its length is not adjusted
            // afterwards.
            pReaderStatus = new Byte[9];
            GCHandle pReader = GCHandle.Alloc(pReaderStatus, GCHandleType.Pinned);

            // The status is returned as is. The buffer content is only meaningful when the status
            // is success.
            Status_t status = (Status_t)phhalHw_Rd710_Cmd_RD_GetReaderStatus(m_pDataParams, pReader.AddrOfPinnedObject());

            // Freed after the call so the array stays pinned while native code fills it.
            pReader.Free();
            return status;
        }

        /// <summary>
        /// Switch mode for PC/SC HMI
        /// </summary>
        /// <param name="bMode"></param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_RD_SetPcscMode(PcscMode bMode)
        {
            return (Status_t) phhalHw_Rd710_Cmd_RD_SetPcscMode(m_pDataParams, bMode);
        }

        /// <summary>
        /// Activate card
        /// </summary>
        /// <param name="pAtr">ATR</param>
        /// <param name="wAtrLen">ATR Length</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_CC_Activate(out byte[] pAtr, out ushort wAtrLen)
        {
            // 32 bytes are pinned for the ATR. The native side reports the real length in wAtrLen.
            pAtr = new Byte[32];
            wAtrLen = 0;
            GCHandle pATR = GCHandle.Alloc(pAtr, GCHandleType.Pinned);

            // wAtrLen starts at 0 and is overwritten by the native call.
            Status_t status = (Status_t)phhalHw_Rd710_Cmd_CC_Activate(m_pDataParams, pATR.AddrOfPinnedObject(), ref wAtrLen);

            // Shrinks the result to the reported ATR length. For example, 19 gives a 19-byte
            // array, and 0 gives an empty one.
            Array.Resize(ref pAtr, wAtrLen);
            // The handle pins the original 32-byte array, not the resized one, so it is freed here
            // after use.
            pATR.Free();

            return status;
        }

        /// <summary>
        /// Cold reset card
        /// </summary>
        /// <param name="pAtr">ATR</param>
        /// <param name="wAtrLen">ATR Length</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_CC_ColdReset(out byte[] pAtr, out ushort wAtrLen)
        {
            // Same 32-byte pinned ATR buffer as Cmd_CC_Activate.
            pAtr = new Byte[32];
            wAtrLen = 0;
            GCHandle pATR = GCHandle.Alloc(pAtr, GCHandleType.Pinned);

            Status_t status = (Status_t)phhalHw_Rd710_Cmd_CC_ColdReset(m_pDataParams, pATR.AddrOfPinnedObject(), ref wAtrLen);

            // Trims the ATR to the length the native call reported.
            Array.Resize(ref pAtr, wAtrLen);
            pATR.Free();

            return status;
        }

        /// <summary>
        /// Warm reset card
        /// </summary>
        /// <param name="pAtr">ATR</param>
        /// <param name="wAtrLen">ATR Length</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_CC_WarmReset(out byte[] pAtr, out ushort wAtrLen)
        {
            // Same 32-byte pinned ATR buffer as Cmd_CC_Activate.
            pAtr = new Byte[32];
            wAtrLen = 0;
            GCHandle pATR = GCHandle.Alloc(pAtr, GCHandleType.Pinned);

            Status_t status = (Status_t)phhalHw_Rd710_Cmd_CC_WarmReset(m_pDataParams, pATR.AddrOfPinnedObject(), ref wAtrLen);

            // Trims the ATR to the length the native call reported.
            Array.Resize(ref pAtr, wAtrLen);
            pATR.Free();

            return status;
        }

        /// <summary>
        /// Stop clock
        /// </summary>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_CC_StopClock()
        {
            return (Status_t) phhalHw_Rd710_Cmd_CC_StopClock(m_pDataParams);
        }

        /// <summary>
        /// Start clock
        /// </summary>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_CC_StartClock()
        {
            return (Status_t) phhalHw_Rd710_Cmd_CC_StartClock(m_pDataParams);
        }

        /// <summary>
        /// Deactivate card
        /// </summary>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_CC_Deactivate()
        {
            return (Status_t) phhalHw_Rd710_Cmd_CC_Deactivate(m_pDataParams);
        }

        /// <summary>
        /// Card presence check
        /// </summary>
        /// <param name="CardInserted">is card inserted</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_CC_PresenceCheck(out byte CardInserted)
        {
            // Initialised because an out parameter must be assigned before it is passed by ref.
            CardInserted = 0;
            return (Status_t) phhalHw_Rd710_Cmd_CC_PresenceCheck(m_pDataParams, ref CardInserted);
        }

        /// <summary>
        /// Card transparent message exchange
        /// </summary>
        /// <param name="pTxBuffer">Command buffer to be sent to the card</param>
        /// <param name="pRxBuffer">Buffer to hold the data received from the card</param>
        /// <param name="wRxBufferSize">Max size of the rx buffer</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_CC_TransmitData(byte[] pTxBuffer, out byte[] pRxBuffer, ushort wRxBufferSize)
        {
            // The native side sets this pointer to its own receive data, so no managed buffer is
            // allocated here.
            IntPtr pRxBuf = IntPtr.Zero;
            ushort wRxLength = 0;

            // The transmit length comes from the array itself, so pTxBuffer must not be null.
            Status_t status = (Status_t) phhalHw_Rd710_Cmd_CC_TransmitData(m_pDataParams, pTxBuffer, (ushort)pTxBuffer.Length, ref pRxBuf, ref wRxLength);

            // Data is copied only when both a pointer and a non-zero length came back. Otherwise
            // the caller gets null rather than an empty array.
            if ((pRxBuf != IntPtr.Zero) && (wRxLength > 0))
            {
                pRxBuffer = new byte[wRxLength];
                // Copies right away, because the pointer refers to memory owned by the native
                // layer.
                Marshal.Copy(pRxBuf, pRxBuffer, 0, wRxLength);
            }
            else
            {
                pRxBuffer = null;
            }

            return status;
        }

        /// <summary>
        /// Exchange PPS
        /// </summary>
        /// <param name="Option">Option choice (it define Rate, Di, Fi,...)</param>
        /// <param name="pPPS">indicates the value of PPS0 (optional)</param>
        /// <param name="pRxBuffer">answer of PPS</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_CC_SendPPS(byte Option, byte[] pPPS, out byte[] pRxBuffer)
        {
            // The PPS answer goes into a fixed 4-byte pinned buffer that is never trimmed.
            pRxBuffer = new Byte[4];
            GCHandle pRx = GCHandle.Alloc(pRxBuffer, GCHandleType.Pinned);
            Status_t status = (Status_t) phhalHw_Rd710_Cmd_CC_SendPPS(m_pDataParams, Option, pPPS, pRx.AddrOfPinnedObject());

            // Unpinned after the call, so the buffer stays fixed while native code writes it.
            pRx.Free();

            return status;
        }

        /// <summary>
        /// Clears the internal key registry on the PN71xx Module
        /// </summary>
        /// <param name="wKeyNo">Number of the key entry whose content shall be cleared.</param>
        /// <param name="wNewKeyType">New key type that expecteded in the key registry for the specified key number entry. For more information, see Data Sheet of PN71xx. </param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_KS_FormatKeyEntry(ushort wKeyNo, ushort wNewKeyType)
        {
            return (Status_t) phhalHw_Rd710_Cmd_KS_FormatKeyEntry( m_pDataParams, wKeyNo, wNewKeyType );
        }

        /// <summary>
        /// Changes (writes) one of the keys in the PN71xx Module
        /// </summary>
        /// <param name="wKeyType">Desired Key Type</param>
        /// <param name="wKeyNr">Key Nr</param>
        /// <param name="wKeyVersion">, Key version of the old key, authorization for key change is decided with it</param>
        /// <param name="wNewKeyVersion">New key version</param>
        /// <param name="pNewKey">The key to set</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>		
        public Status_t Cmd_KS_SetKey(ushort wKeyType, ushort wKeyNr, ushort wKeyVersion, ushort wNewKeyVersion, byte[] pNewKey)
        {
            // The key length is taken from pNewKey.Length, so the array must hold exactly the key
            // bytes.
            return (Status_t) phhalHw_Rd710_Cmd_KS_SetKey(m_pDataParams, wKeyType, wKeyNr, wKeyVersion, wNewKeyVersion, (ushort) pNewKey.Length, pNewKey);
        }

        /// <summary>
        /// Stores a key at position “wPos” in the PN71xx Module. This allows to store several keys in one key entry (e.g.: three TDES keys).
        /// </summary>
        /// <param name="wKeyType">Desired Key Type</param>
        /// <param name="wKeyNr">Number of the key entry whose content shall be cleared</param>
        /// <param name="wNewKeyVersion">New key version</param>
        /// <param name="wPos">Position in key entry where key is written</param>
        /// <param name="pNewKey">The key to set</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_KS_SetKeyAtPos(ushort wKeyType, ushort wKeyNr, ushort wNewKeyVersion, ushort wPos, byte[] pNewKey)
        {
            // As in Cmd_KS_SetKey, the key length is the array length.
            return (Status_t) phhalHw_Rd710_Cmd_KS_SetKeyAtPos(m_pDataParams, wKeyType, wKeyNr, wNewKeyVersion, wPos, (ushort) pNewKey.Length, pNewKey);
        }

        /// <summary>
        /// Changes the reference to a Key Usage Counter.
        /// KUC reference change is possible only with authorization of the PN71xx Module. To do this, authenticating access conditions for this key entry must be fulfilled. Otherwise you will receive the permission denied error.
        /// </summary>
        /// <param name="wKeyNr">Number of the key entry whose content shall be cleared</param>
        /// <param name="wRefNrKUC">New reference number of the prospective key usage counter.</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_KS_SetKUC(ushort wKeyNr, ushort wRefNrKUC)
        {
            return (Status_t) phhalHw_Rd710_Cmd_KS_SetKUC(m_pDataParams, wKeyNr, wRefNrKUC);
        }

        /// <summary>
        /// Provides an API for writing more than one key with a single command.
        /// </summary>
        /// <param name="wNrOfKeys">Number of keys in single key EntryD</param>
        /// <param name="wNewKeyType">Desired Key Type</param>
        /// <param name="wKeyNr">Key Nr</param>
        /// <param name="wNewRefNrKUC">Desired reference number of key usage counter</param>
        /// <param name="wSingleKeyLen">Length of the Key</param>
        /// <param name="pNewKeys">Buffer that hold single or multiple key value</param>
        /// <param name="pNewKeyVersionList">Version of key(s)</param>
        /// <returns>
        ///	PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_KS_SetFullKeyEntry(ushort wNrOfKeys, ushort wNewKeyType, ushort wKeyNr, ushort wNewRefNrKUC, ushort wSingleKeyLen, byte[] pNewKeys, ushort[] pNewKeyVersionList)
        {
            // The arrays are passed as they are. wNrOfKeys and wSingleKeyLen tell the native side
            // how much of them to read.
            return (Status_t) phhalHw_Rd710_Cmd_KS_SetFullKeyEntry( m_pDataParams, wNewKeyType, wNrOfKeys, wKeyNr, wNewRefNrKUC, wSingleKeyLen, pNewKeys, pNewKeyVersionList);
        }

        /// <summary>
        /// Reads versions of keys stored in selected key entry.
        /// </summary>
        /// <param name="wKeyNr">Number of the key entry whose content shall be cleared</param>
        /// <param name="wKeyVersionBufSize">On calling. indicates the max size of the pKeyVersion buffer in elements of size usually 16Bit.</param>
        /// <param name="wKeyVersion">On successful return. contains the key version(s) returned which can vary in length</param>
        /// <param name="wKeyVersionLen">On successful return. indicates the valid bytes in the pKeyVersion Buffer</param>
        /// <param name="wKeyType">On successful return, containes the type of the key saved at the specified key number. For more information, see Data Sheet of PN71xx</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_KS_GetKeyEntry(ushort wKeyNr, ushort wKeyVersionBufSize, out ushort[] wKeyVersion, out ushort wKeyVersionLen, out ushort wKeyType)
        {
            // Holds wKeyVersionBufSize elements. The number actually filled is returned in
            // wKeyVersionLen, and the array keeps its full size.
            wKeyVersion = new UInt16[wKeyVersionBufSize];
            wKeyVersionLen = 0;
            wKeyType=0;

            // Pinned so the native side can write versions through the raw address.
            GCHandle pEnd = GCHandle.Alloc(wKeyVersion, GCHandleType.Pinned);

            Status_t status = (Status_t) phhalHw_Rd710_Cmd_KS_GetKeyEntry(m_pDataParams, wKeyNr, wKeyVersionBufSize, pEnd.AddrOfPinnedObject(), ref wKeyVersionLen, ref wKeyType);

            // Freed only after the native call has finished writing.
            pEnd.Free();

            return status;
        }

        /// <summary>
        /// Reads a key from the PN71xx Module.
        /// </summary>
        /// <param name="wKeyNo">Number of the key entry whose content shall be cleared</param>
        /// <param name="wKeyVersion">Key version of the key to be read</param>
        /// <param name="bKeyBufSize">On calling Indicates the max size of the pKey buffer in bytes</param>
        /// <param name="pKey">On successful return Contains the key read</param>
        /// <param name="wKeyType">On successful returContains the class/type of the read key. For more information, see Data Sheet of PN71xx.</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_KS_GetKey(ushort wKeyNo, ushort wKeyVersion, byte bKeyBufSize, out byte[] pKey, out ushort wKeyType)
        {
            // Sized by bKeyBufSize, which is also passed to the native side as the buffer limit.
            // The array is not trimmed to the key's real length.
            pKey = new byte[bKeyBufSize];
            wKeyType = 0;
            GCHandle pEnd = GCHandle.Alloc(pKey, GCHandleType.Pinned);

            // The key bytes land directly in the pinned pKey array.
            Status_t status = (Status_t) phhalHw_Rd710_Cmd_KS_GetKey(m_pDataParams, wKeyNo, wKeyVersion, bKeyBufSize, pEnd.AddrOfPinnedObject(), ref wKeyType);

            // Unpins the key buffer once the call has returned.
            pEnd.Free();

            return status;
        }

        /// <summary>
        /// Writes desired value of the configurable security option to volatile memory of the PN71xx Module.
        /// </summary>
        /// <param name="wConfig">Identifier of security option to be configured. For more information, see Data Sheet of PN71xx.</param>
        /// <param name="wValue">Desired value of the configurable option</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_KS_SetConfig(ushort wConfig, ushort wValue)
        {
            return (Status_t) phhalHw_Rd710_Cmd_KS_SetConfig(m_pDataParams, wConfig, wValue );
        }

        /// <summary>
        /// Writes desired extended value of the configurable security option to the PN71xx Module.
        /// </summary>
        /// <param name="wConfig">Identifier of security option to be configured. For more information, see Data Sheet of PN71xx.</param>
        /// <param name="pBuffer">Desired value of the configurable security option.</param>
        /// <param name="wBufferLength">Length of options data in bytes.</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_KS_SetConfigStr(ushort wConfig, byte[] pBuffer, ushort wBufferLength)
        {
            // wBufferLength is passed separately from the array, so it must not exceed
            // pBuffer.Length.
            return (Status_t) phhalHw_Rd710_Cmd_KS_SetConfigStr(m_pDataParams, wConfig, pBuffer, wBufferLength);
        }

        /// <summary>
        /// Reads value of the configurable security option from the PN71xx Module.
        /// </summary>
        /// <param name="wConfig">Identifier of security option to be configured. For more information, see Data Sheet of PN71xx</param>
        /// <param name="pValue">Value of the configurable security option.</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_KS_GetConfig(ushort wConfig, out ushort pValue)
        {
            pValue = 0;
            // pValue is zeroed first because an out parameter must be assigned before it is passed
            // by ref.
            return (Status_t) phhalHw_Rd710_Cmd_KS_GetConfig(m_pDataParams, wConfig, ref pValue);
        }

        /// <summary>
        /// Reads desired extended value of the configurable security option to the PN71xx Module.
        /// </summary>
        /// <param name="wConfig">Identifier of security option to be configured. For more information, see Data Sheet of PN71xx</param>
        /// <param name="pRxBuffer">Value of the configurable security option.</param>
        /// <param name="wRxLength">Length of options data in bytes.</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_KS_GetConfigStr(ushort wConfig, out byte[] pRxBuffer, out ushort wRxLength)
        {
            // As in Cmd_CC_TransmitData, the native side supplies the buffer pointer.
            IntPtr pRxBuf = IntPtr.Zero;
            wRxLength = 0;

            Status_t status = (Status_t) phhalHw_Rd710_Cmd_KS_GetConfigStr(m_pDataParams, wConfig, ref pRxBuf, ref wRxLength);

            // Null is returned when there is no pointer or the length is zero.
            if ((pRxBuf != IntPtr.Zero) && (wRxLength > 0))
            {
                pRxBuffer = new byte[wRxLength];
                // Copied at once, because the memory belongs to the native layer.
                Marshal.Copy(pRxBuf, pRxBuffer, 0, wRxLength);
            }
            else
            {
                pRxBuffer = null;
            }

            return status;
        }

        /// <summary>
        /// Changes the upper control value of the key usage counter.
        /// </summary>
        /// <param name="wRefNoKUC">Reference number of key usage counter</param>
        /// <param name="dwLimit">New upper limit for key usage counter.</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_KS_ChangeKUC( ushort wRefNoKUC, uint dwLimit)
        {
            return (Status_t) phhalHw_Rd710_Cmd_KS_ChangeKUC(m_pDataParams, wRefNoKUC, dwLimit);
        }

        /// <summary>
        /// Reads the currently set upper limit and the key usage counter value from a key usage counter.
        /// </summary>
        /// <param name="wRefNoKUC">Reference number of key usage counter</param>
        /// <param name="pdwLimit">Upper limit for key usage counter.</param>
        /// <param name="pdwCurVal">Current key usage counter value.</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_KS_GetKUC(ushort wRefNoKUC, out uint pdwLimit, out uint pdwCurVal)
        {
            pdwLimit = 0;
            pdwCurVal = 0;
            // Both outputs start at 0 and are overwritten by the native call.
            return (Status_t) phhalHw_Rd710_Cmd_KS_GetKUC(m_pDataParams, wRefNoKUC, ref pdwLimit, ref pdwCurVal);
        }

        /// <summary>
        /// Sends raw data using the MIFARE Classic protocol and receives the result. Input and output length can be 7 Bits. 
        /// </summary>
        /// <param name="wOption">See Data Sheet of PN71xx</param>
        /// <param name="pTxBuffer">Pointer to data to be sent to the MIFARE card</param>
        /// <param name="bTxLastBits">Number of valid bits in the last byte of data.</param>
        /// <param name="pRxBuffer">Pointer to the receive buffer, or NULL if the received data are to be ignored</param>
        /// <param name="pRxLastBits">Number of valid bits in the last byte of data</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Cmd_MIFARE_ExchangeRaw(int wOption, byte[] pTxBuffer, byte bTxLastBits, out byte[] pRxBuffer, out byte pRxLastBits)
        {
            Status_t status;
            ushort wRxLength = 0;
            IntPtr pRxBuf = IntPtr.Zero;
            // Assigned before being passed by ref, as an out parameter requires.
            pRxLastBits = 0;

            // wOption is narrowed to 16 bits, so only its low 16 bits reach the native call. The
            // transmit length is the full array length, and bTxLastBits tells how many bits of the
            // last byte count.
            status = (Status_t) phhalHw_Rd710_Cmd_MIFARE_ExchangeRaw(m_pDataParams, (ushort)wOption, pTxBuffer, (ushort)pTxBuffer.Length, bTxLastBits, ref pRxBuf, ref wRxLength, ref pRxLastBits);

            // Only the length is checked here before copying from pRxBuf.
            if (wRxLength > 0)
            {
                pRxBuffer = new byte[wRxLength];
                // Copied at once, because pRxBuf points into native-owned memory.
                Marshal.Copy(pRxBuf, pRxBuffer, 0, wRxLength);
            }
            else
            {
                // The caller gets null when no bytes were received.
                pRxBuffer = null;
            }
            return status;
        }

        /// <summary>
        /// Initializes the HAL access layer
        /// </summary>
        /// <param name="pBal">Pointer to Bal to communicate with HAL</param>
        /// <param name="bSlotNumber">Slot number of the card interface that is to be connected for this HAL layer </param>
        /// <param name="wTxBufferSize">Set the buffer size for data to send to PN21xx Module, A maximum size of 512+8 bytes should be sufficient. Mainly used for SendCmd or ExchgCmd function calls</param>
        /// <param name="wRxBufferSize">Set the buffer size for data to received from PN21xx Module, A maximum size of 512+8 bytes should be sufficient.</param>
        /// <returns>
        /// PH_ERR_SUCCESS: if the operation was successful
        /// </returns>
        public Status_t Init(BraviNor.Bal.Generic pBal, byte bSlotNumber, int wTxBufferSize, int wRxBufferSize)
        {

            // Adds the 8 reserved bytes and clamps to the 16-bit size field. For example, 512
            // becomes 520, and 65530 becomes 65535 because 65538 would overflow.
            if (wTxBufferSize + Rd710.RESERVED_BUFFER_LEN > ushort.MaxValue)
            {
                wTxBufferSize = ushort.MaxValue;
            }
            else
            {
                wTxBufferSize += Rd710.RESERVED_BUFFER_LEN;
            }

            // Same rule for the receive buffer. For example, 512 becomes 520.
            if (wRxBufferSize + Rd710.RESERVED_BUFFER_LEN > ushort.MaxValue)
            {
                wRxBufferSize = ushort.MaxValue;
            }
            else
            {
                wRxBufferSize += Rd710.RESERVED_BUFFER_LEN;
            }
            
            // Any earlier buffers are unpinned before new ones are made, so calling Init again
            // does not leave old arrays pinned.
            if (m_pTxBuffer.IsAllocated)
                m_pTxBuffer.Free();

            if(m_pRxBuffer.IsAllocated)
                m_pRxBuffer.Free();

            // The arrays are kept as fields so they live as long as this object. The native side
            // holds their addresses after Init.
            m_bTxBuffer = new Byte[wTxBufferSize];
            m_bRxBuffer = new Byte[wRxBufferSize];

            // Pinned for the object's lifetime, so the addresses handed to the native library stay
            // valid between calls.
            m_pTxBuffer = GCHandle.Alloc(m_bTxBuffer, GCHandleType.Pinned);
            m_pRxBuffer = GCHandle.Alloc(m_bRxBuffer, GCHandleType.Pinned);

            // The struct size is passed so the native side can check it matches its own layout.
            // The sizes passed already include the reserved bytes.
            return (Status_t)phhalHw_Rd710_Init(m_pDataParams, (ushort)Marshal.SizeOf(typeof(DataParams_t)), pBal.m_pDataParams, bSlotNumber, m_pTxBuffer.AddrOfPinnedObject(), (ushort)wTxBufferSize, m_pRxBuffer.AddrOfPinnedObject(), (ushort)wRxBufferSize);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Rd710()
        {
            // One element only, pinned so its address stays fixed for native calls.
            m_DataParamsInt = new DataParams_t[1];
            // Pinned here, before any call, because every command passes the params address to the
            // native library.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~Rd710()
        {
            // The finalizer frees each handle only if it is allocated, since Init may never have
            // run.
            if (m_pTxBuffer.IsAllocated)
                m_pTxBuffer.Free();
            
            if (m_pRxBuffer.IsAllocated)
                m_pRxBuffer.Free();
            
            // Unpinned last, after the buffers whose addresses it holds.
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }
    }
}
