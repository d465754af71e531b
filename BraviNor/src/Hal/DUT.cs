using System;
using System.Runtime.InteropServices;

namespace BraviNor.Hal
{
    public class DUT : Generic
    {
        #region structs
        /// <summary>
        /// Sequential layout with Pack = 1 keeps fields in declared order with no padding. Init
        /// passes Marshal.SizeOf of this struct to the native side as wSizeOfDataParams, so any
        /// field added, removed or reordered here changes both the layout and that size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public UInt16 wId; /**< This ID will be compared to each layer ID. */
            public IntPtr pBalDataParams; /**< This is the pointer to the data
                                         parameters of the BAL layer. */
            public byte bSlotNumber; /**< This parameter represents the SAM slot. */
            public byte bTxLastBits; /**< Number of valid bits in last byte of the last
                                    transmitted frame in bit framing protocols like
                                    Pcd_I14443A or Pcd_Felica. */
            public IntPtr pTxBuffer; /**< This is the pointer to the internal data
                                    transmit buffer. */
            public UInt16 wTxBufSize; /**< This parameter represents the size of the internal
                                  data transmit buffer. */
            public UInt16 wTxBufLen;  /**< Actual length of data in the internal data transmit
                                  buffer. If this value is zero, this means, that nothing is stored
                                  in the buffer, or that no chaining has been used. */
            public UInt16 wTxBufStart; /**< Start position of remaining data in internal transmit buffer
                                       after chunking fragments of data. */
            public IntPtr pRxBuffer; /**< This is the pointer to the internal data
                                     receive buffer. */
            public UInt16 wRxBufSize; /**< This parameter represents the size of the internal
                                      data receive buffer. */
            public UInt16 wRxBufLen;  /**< Actual length of data in the internal data receive
                                      buffer. If this value is zero, this means, that nothing is stored
                                      in the buffer, or that no chaining has been used. */
            public UInt16 wRxBufStartPos; /**< Start position of remaining data in internal
                                       receive buffer after chunking fragments of data. */
            public UInt16 wTxBufStartPos; /**< Start position of remaining data in internal
                                          transmit buffer after chunking fragments of data. */
            public UInt16 wFdtPc;  /**< Previously calculated FDT timings. */
        };

        #endregion

        #region constants
        /// <summary>
        /// Extra bytes added to each requested TX and RX buffer size in Init before the buffers are
        /// allocated.
        /// </summary>
        private const int RESERVED_BUFFER_LEN = 8;
        #endregion

        #region variables

        /// <summary>
        /// The TX and RX arrays are pinned through the handles below because the native layer keeps
        /// their addresses after Init returns. They must stay allocated and pinned for as long as
        /// the native layer may use them.
        /// </summary>
        private byte[] m_bTxBuffer = null;
        private GCHandle m_pTxBuffer;
        private byte[] m_bRxBuffer = null;
        private GCHandle m_pRxBuffer;

        /// <summary>
        /// Single-element array so the struct has one fixed location once the array is pinned in
        /// the constructor. The DataParams property reads and writes element 0.
        /// </summary>
        DataParams_t[] m_DataParamsInt = null;

        #endregion


        #region functions

        #region DUT_Init
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        protected static extern UInt16 phhalHw_DUT_Init(IntPtr pDataParams);
        public Status_t DUT_Init()
        {
            // The native init takes all eight parameters below: the BAL, slot and buffers that the
            // last Init stored in the data params are handed to it again.
            Status_t status = (Status_t)phhalHw_DUT_Init(m_pDataParams, (UInt16)Marshal.SizeOf(typeof(DataParams_t)),
                m_DataParamsInt[0].pBalDataParams, m_DataParamsInt[0].bSlotNumber, m_DataParamsInt[0].pTxBuffer,
                m_DataParamsInt[0].wTxBufSize, m_DataParamsInt[0].pRxBuffer, m_DataParamsInt[0].wRxBufSize);

            return status;
        }
        #endregion

        #region phhalHw_DUT_Init
        /// This function completes the setup of a HAL component. It requests and sets up
        /// all resources required for the HAL component to work.
        /// 
        /// The BAL component should have been completely initialized.
        ///
        /// \param[in] pDataParams        Pointer to initialized data container.
        /// \param[in] wSizeOfDataParams  Length of the initialized data container.
        /// \param[in] pBalDataParams     Pointer to the BAL data container.
        /// \param[in] bSlotNumber        Slot number this DUT instance should use.
        /// \param[in] pTxBuffer          Pointer to the HAL component's TX buffer.
        /// \param[in] wTxBufSize         Size of the HAL component's TX buffer.
        /// \param[in] pRxBuffer          Pointer to the HAL component's RX buffer.
        /// \param[in] wRxBufSize         Size of the HAL component's RX buffer.
        ///
        /// \retval #PH_ERR_SUCCESS                     Operation successful.
        /// \retval #PH_ERR_INVALID_DATA_PARAMS         Initialized with invalid parameters.
        /// \retval #phStatus_t                         HAL error codes as defined in the respective header file.
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        protected static extern UInt16 phhalHw_DUT_Init(IntPtr pDataParams, UInt16 wSizeOfDataParams, IntPtr pBalDataParams, byte bSlotNumber, IntPtr pTxBuffer, UInt16 wTxBufSize, IntPtr pRxBuffer, UInt16 wRxBufSize);
        #endregion

        #region DUT_GetVersion
        /// This function gets test and reader version.
        /// \param[out] ProductVersion     Version of Reader IC.
        /// \param[out] Major              Major version information of test code/ HAL Layer.
        /// \param[out] Minor              Minor version information of test code/ HAL Layer.
        /// \param[out] Patch_Dev          Patch/Feature release information of test code/ HAL Layer.
        /// \param[out] VersionString      Version string.
        /// 
        /// \retval Status_t
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        protected static extern UInt16 phhalHw_DUT_GetVersion(IntPtr pDataParams, ref byte pProductVersion, ref UInt16 pMajor, ref byte pMinor, ref UInt16 pPatch_Dev, IntPtr pVersionString, ref UInt16 pVersionStringLen);
        public Status_t DUT_GetVersion(out byte ProductVersion, out UInt16 Major, out byte Minor, out UInt16 Patch_Dev, out byte[] VersionString)
        {
            Status_t status;
            ProductVersion = 0;
            Major = 0;
            Minor = 0;
            Patch_Dev = 0;
            // The native call gets a 255-byte capacity and overwrites VersionStringLen with the
            // real length. The array is then cut to that length. For example, a 20-byte string
            // gives a 20-byte array.
            ushort VersionStringLen = 255;
            VersionString = new byte[VersionStringLen];

            // Pinned so the native call can write into the managed array. The handle is freed
            // after the resize.
            GCHandle pVersionString = GCHandle.Alloc(VersionString, GCHandleType.Pinned);

            status = (Status_t)phhalHw_DUT_GetVersion(m_pDataParams, ref ProductVersion, ref Major, ref Minor, ref Patch_Dev,
                          pVersionString.AddrOfPinnedObject(), ref VersionStringLen);

            // Resizing uses the length returned by the native call. A returned length of 0 gives
            // an empty array, not null.
            Array.Resize(ref VersionString, VersionStringLen);

            pVersionString.Free();

            return status;
        }
        #endregion

        #region phhalHw_DUT_InitReader

        /// <summary>
        /// The values are command codes sent unchanged to the native InitReader call.
        /// DUT_CC_InitReader handles only some of them.
        /// </summary>
        public enum Init_Reader
        {
            DUT_HAL_INIT = 0xB001, /**< Host Reset for DUT application. */
            DUT_I14443P3A_INIT = 0xC001, /**< Reset DUT controller to 14443p3A mode, reset all event timers. */
            DUT_I14443P4A_INIT = 0xD001, /**< Reset DUT controller to 14443p4A mode, reset all event timers. */
            DUT_I14443P4_INIT = 0xE001, /**< Reset DUT controller to 14443p4 mode, reset all event timers. */
            DUT_MIFARE_INIT = 0xF007, /**< Reset DUT controller to Mifare mode, reset all event timers. */
            DUT_CID_INIT = 0x9003, /**< Sets DUT Cid and Nad for iso14443-4a/-4b protocols. */
            DUT_KS_INIT = 0x7001, /**< Sets KeyStore version. */
            DUT_I14443P3B_INIT = 0xC101, /**< Reset DUT controller to 14443p3B mode, reset all event timers. */
            DUT_SLI15693_INIT = 0xC201, /**< Reset DUT controller to 15693 mode, reset all event timers. */
            DUT_I18000P3M3_INIT = 0xC301, /**< Initialise DUT for I18000p3m3 card, reset all event timers. */
            DUT_FELICA_INIT   = 0xC401, /**< Reset DUT controller for FeliCa communication, reset all event timers. */
            DUT_I18092MPI_INIT = 0xC501, /**< Sets PN5180B0 controller to 1+1A+1B+2 mode to run I18092private signaling, reset all event timers. */
        };

        

        /// <summary>
        /// Sends a single init command. DUT_CC_InitReader chains several of these calls.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        protected static extern UInt16 phhalHw_DUT_InitReader(IntPtr pDataParams, UInt16 Cmd);
        public Status_t DUT_InitReader(Init_Reader Cmd)
        {
            Status_t status = (Status_t)phhalHw_DUT_InitReader(m_pDataParams, (UInt16)Cmd);
            return status;
        }

        /**
         * \brief This function performs the multiple steps to configure the reader to the appropriate 
         *      configuration as per the user's convenience. 
         *      This function encapsulates all the low-level configurations to be performed like: DUT_InitReader.
         * 
         * 
    */
        public Status_t DUT_CC_InitReader(Init_Reader Cmd)
        {
            // Commands with no case below return this INVALID_DATA_PARAMS status without calling
            // the reader. This includes DUT_CID_INIT and DUT_KS_INIT.
            Status_t status = new Status_t(Error_CompCode.HAL, Error_Param.INVALID_DATA_PARAMS);

            // Each chain below stops at the first step that does not return SUCCESS. The returned
            // status is the status of that failing step, and later steps are not run.
            switch (Cmd)
            {
                case Init_Reader.DUT_HAL_INIT:
                    status = DUT_InitReader(Cmd);
                    break;

                // The 3A mode also initialises 4A, 4 and MIFARE, in that order.
                case Init_Reader.DUT_I14443P3A_INIT:
                    status = DUT_InitReader(Cmd);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I14443P4A_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I14443P4_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_MIFARE_INIT);
                    break;

                // The 3B mode also initialises the generic 14443-4 layer.
                case Init_Reader.DUT_I14443P3B_INIT:
                    status = DUT_InitReader(Cmd);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I14443P4_INIT);
                    break;

                // The generic 14443-4 mode needs both the A and B lower layers. The order is 3A,
                // 3B, 4A, 4 and then MIFARE.
                case Init_Reader.DUT_I14443P4_INIT:
                    status = DUT_InitReader(Init_Reader.DUT_I14443P3A_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I14443P3B_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I14443P4A_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Cmd);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_MIFARE_INIT);
                    break;

                // 4A first sets up 3A below it, then the generic 4 layer and MIFARE.
                case Init_Reader.DUT_I14443P4A_INIT:
                    status = DUT_InitReader(Init_Reader.DUT_I14443P3A_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Cmd);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I14443P4_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_MIFARE_INIT);
                    break;

                case Init_Reader.DUT_I18000P3M3_INIT:
                    status = DUT_InitReader(Cmd);
                    break;

                // This command initialises every protocol in turn, with its own init placed after
                // FeliCa and 18000p3m3, and ends with 3B and 15693.
                case Init_Reader.DUT_I18092MPI_INIT:
                    status = DUT_InitReader(Init_Reader.DUT_I14443P3A_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I14443P4A_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I14443P4_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_MIFARE_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_FELICA_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I18000P3M3_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I18092MPI_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I14443P3B_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_SLI15693_INIT);
                    break;
                // MIFARE runs the same chain as 3A, starting from 3A.
                case Init_Reader.DUT_MIFARE_INIT:
                    status = DUT_InitReader(Init_Reader.DUT_I14443P3A_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I14443P4A_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_I14443P4_INIT);
                    if (status.Equals(Error_Gen.SUCCESS))
                        status = DUT_InitReader(Init_Reader.DUT_MIFARE_INIT);
                    break;
                case Init_Reader.DUT_SLI15693_INIT:
                    status = DUT_InitReader(Cmd);
                    break;
                case Init_Reader.DUT_FELICA_INIT:
                    status = DUT_InitReader(Cmd);
                    break;
                default:
                    break;
            }

            return status;
        }
        #endregion
        #region phhalHw_DUT_CC_Activate
        /**
         * \ Synchronous Card Manager for Activation of Contact card with Voltage,Clock 
         *       without ATR and without PPS. All the parameters are configured with Activation sequence time.
         * \      
         * \param[in] pDataParams         Pointer to initialized data container.
         * \param[out] pAtr                 Pointer to the ATR communication buffer.
         * \param[out] usAtrLen             Pointer to the ATR length.
         * 
         * \retval Status_t 
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_CC_Activate(IntPtr pDataParams, IntPtr pAtr, ref UInt16 usAtrLen);
        public Status_t DUT_CC_Activate(out byte[] pAtr, out UInt16 wAtrLen)
        {
            // Fixed 32-byte capacity for the ATR. wAtrLen starts at 0, and the native call sets it
            // to the number of bytes written.
            pAtr = new byte[32];
            wAtrLen = 0;

            GCHandle gchAtrCmd = GCHandle.Alloc(pAtr, GCHandleType.Pinned);
            Status_t status = (Status_t)phhalHw_DUT_CC_Activate(m_pDataParams, gchAtrCmd.AddrOfPinnedObject(), ref wAtrLen);


            // Trims the ATR to the returned length. If the call failed and left the length at 0,
            // the result is an empty array.
            Array.Resize(ref pAtr, wAtrLen);

            gchAtrCmd.Free();

            return status;
        }
        #endregion phhalHw_DUT_CC_Activate

        #region phhalHw_DUT_CC_ColdReset
        /**
         * \ Synchronous Card Manager for Cold Reset of Contact card. This establishes data communication 
         *    by starting clock and issuing reset. It prepares the interface to be ready for PPS or ACTIVATE response.
         * \      
         * \param[in] pDataParams         Pointer to initialized data container.
         * \param[out] pAtr                 Pointer to the ATR communication buffer.
         * \param[out] usAtrLen             Pointer to the ATR length.
         * 
         * \retval Status_t 
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_CC_ColdReset(IntPtr pDataParams, IntPtr pAtr, ref UInt16 usAtrLen);
        public Status_t DUT_CC_ColdReset(out byte[] pAtr, out UInt16 wAtrLen)
        {
            // Same 32-byte ATR buffer and trimming as in DUT_CC_Activate.
            pAtr = new byte[32];
            wAtrLen = 0;

            GCHandle gchAtrCmd = GCHandle.Alloc(pAtr, GCHandleType.Pinned);
            Status_t status = (Status_t)phhalHw_DUT_CC_ColdReset(m_pDataParams, gchAtrCmd.AddrOfPinnedObject(), ref wAtrLen);

            Array.Resize(ref pAtr, wAtrLen);

            gchAtrCmd.Free();

            return status;
        }
        #endregion phhalHw_DUT_CC_ColdReset

        #region phhalHw_DUT_CC_WarmReset
        /**
         * \ Synchronous Card Manager for Warm Reset of Contact card. This also establishes data communication 
         *    by starting clock and issuing reset. It prepares the interface to be ready for PPS or ACTIVATE response.
         * \      
         * \param[in] pDataParams         Pointer to initialized data container.
         * \param[out] pAtr                 Pointer to the ATR communication buffer.
         * \param[out] usAtrLen             Pointer to the ATR length.
         * 
         * \retval Status_t 
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_CC_WarmReset(IntPtr pDataParams, IntPtr pAtr, ref UInt16 usAtrLen);
        public Status_t DUT_CC_WarmReset(out byte[] pAtr, out UInt16 wAtrLen)
        {
            // Same 32-byte ATR buffer and trimming as in DUT_CC_Activate.
            pAtr = new byte[32];
            wAtrLen = 0;

            GCHandle gchAtrCmd = GCHandle.Alloc(pAtr, GCHandleType.Pinned);
            Status_t status = (Status_t)phhalHw_DUT_CC_WarmReset(m_pDataParams, gchAtrCmd.AddrOfPinnedObject(), ref wAtrLen);

            Array.Resize(ref pAtr, wAtrLen);

            gchAtrCmd.Free();

            return status;
        }
        #endregion phhalHw_DUT_CC_WarmReset

        #region phhalHw_DUT_CC_StopClock
        /**
         * \ Synchronous Card Manager for Stopping clock for a contact card.
         * \      
         * \param[in] pDataParams         Pointer to initialized data container.
         * \retval Status_t 
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_CC_StopClock(IntPtr pDataParams);
        public Status_t DUT_CC_StopClock()
        {
            return (Status_t)phhalHw_DUT_CC_StopClock(m_pDataParams);
        }
        #endregion phhalHw_DUT_CC_StopClock

        #region phhalHw_DUT_CC_StartClock
        /**
         * \ Synchronous Card Manager for Starting clock for a contact card.
         * \      
         * \param[in] pDataParams         Pointer to initialized data container.
         * \retval Status_t 
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_CC_StartClock(IntPtr pDataParams);
        public Status_t DUT_CC_StartClock()
        {
            return (Status_t)phhalHw_DUT_CC_StartClock(m_pDataParams);
        }
        #endregion phhalHw_DUT_CC_StartClock

        #region phhalHw_DUT_CC_Deactivate
        /**
         * \ Synchronous Card Manager for Deactivation of the Card by configuring
         *     all the parameters in deactivation sequence manner.
         *     Configures Clock, VccPullDown, ResetPullDown and reset to low.
         *     Configures ISO_DAT to Vcc and generates the Contact Timing and Event.
         * \      
         * \param[in] pDataParams         Pointer to initialized data container.
         * \retval Status_t 
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_CC_Deactivate(IntPtr pDataParams);
        public Status_t DUT_CC_Deactivate()
        {
            return (Status_t)phhalHw_DUT_CC_Deactivate(m_pDataParams);
        }
        #endregion phhalHw_DUT_CC_Deactivate

        #region phhalHw_DUT_CC_PresenceCheck
        /**
          * \ Synchronous Card Manager to detects the presence of a contact card.
          *      This function is useful when no VCC is provided to the DUT FD.
        * \      
        * \param[in] pDataParams         Pointer to initialized data container.
        * \param[out] pCardInserted      Pointer to the status flag of card insertion.
        * \retval Status_t 
        */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_CC_PresenceCheck(IntPtr pDataParams, ref byte pCardInserted);
        public Status_t DUT_CC_PresenceCheck(out byte CardInserted)
        {
            // Set before the call so the out parameter is assigned even if the native side does
            // not write it.
            CardInserted = 0;
            return (Status_t)phhalHw_DUT_CC_PresenceCheck(m_pDataParams, ref CardInserted);
        }
        #endregion phhalHw_DUT_CC_PresenceCheck

        #region phhalHw_DUT_CC_TransmitData
        /**  
         * \brief TForm command sender function for ACTIVE_TO_WAIT to receive Synchronous Card data.
        * \param[in] pDataParams             Pointer to initialized data container.
        * \param[in] pTxBuffer             Pointer to the command buffer. APDU Command.
        * \param[out] pRxBuffer             Pointer to the response/tReply to the APDU Command..
        * \retval Status_t 
        */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_CC_TransmitData(IntPtr pDataParams, byte[] pTxBuffer, UInt16 wTxLength, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);
        /// <summary>
        /// wRxBufferSize is not used. The response size comes from the native call.
        /// </summary>
        public Status_t DUT_CC_TransmitData(byte[] pTxBuffer, out byte[] pRxBuffer, UInt16 wRxBufferSize)
        {

            // The native call returns a pointer into its own buffer, not into a managed array. The
            // bytes are copied out before returning so the caller does not keep that pointer.
            IntPtr pRxBufferPtr = IntPtr.Zero;

            UInt16 pRxBufferLen = 0;

            // pTxBuffer must not be null, because its Length is read here. The length is cast to
            // 16 bits.
            Status_t status = (Status_t)phhalHw_DUT_CC_TransmitData(m_pDataParams, pTxBuffer, (UInt16)pTxBuffer.Length, ref pRxBufferPtr, ref pRxBufferLen);

            // A response is copied only when both a pointer and a non-zero length came back.
            // Otherwise pRxBuffer is null, which the caller must handle separately from the
            // status.
            if ((pRxBufferPtr != IntPtr.Zero) && (pRxBufferLen > 0))
            {
                pRxBuffer = new byte[pRxBufferLen];
                Marshal.Copy(pRxBufferPtr, pRxBuffer, 0, pRxBufferLen);
            }
            else
            {
                pRxBuffer = null;
            }

            return status;
        }
        #endregion phhalHw_DUT_CC_TransmitData

        #region phhalHw_DUT_CC_SendPPS
        /**
         * \brief     Sends a PPS request to the card.
         * \      
         * \param[in] pDataParams         Pointer to initialized data container.
         * \param[in] bOption             value to check whether PPS to be sent mandatorily or only for secondary cards or PPS not sent at all.
         * \param[in] pPPS                 PPS to be sent to the card.
         * 
         * \return status code
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_CC_SendPPS(IntPtr pDataParams, byte bOption, byte[] pPPS, IntPtr pRxBuffer);
        public Status_t DUT_CC_SendPPS(byte Option, byte[] pPPS, out byte[] pRxBuffer)
        {
            // Four-byte receive area, pinned for the duration of the native call only.
            pRxBuffer = new byte[4];
            GCHandle pRxBuffGCH = GCHandle.Alloc(pRxBuffer, GCHandleType.Pinned);
            Status_t status = (Status_t)phhalHw_DUT_CC_SendPPS(m_pDataParams, Option, pPPS, pRxBuffGCH.AddrOfPinnedObject());
            pRxBuffGCH.Free();

            return status;
        }
        #endregion phhalHw_DUT_CC_SendPPS

        #region  phhalHw_DUT_KS_FormatKeyEntry
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_FormatKeyEntry(IntPtr pDataParams, UInt16 wKeyNo, UInt16 wNewKeyType);
        public Status_t DUT_KS_FormatKeyEntry(UInt16 wKeyNo, UInt16 wNewKeyType)
        {
            return (Status_t)phhalHw_DUT_KS_FormatKeyEntry(m_pDataParams, wKeyNo, wNewKeyType);
        }
        #endregion

        #region phhalHw_DUT_KS_SetKey
        /** 
         *  This function set the key to the keystore.
         *  
         */
        /// \param[in] wKeyType The key type for the key to be stored. 
        /// \param[in] wKeyNr ket number needs to be passed.
        /// \param[in] wKeyVersion Key Version to be passed.
        /// \param[in] wNewKeyVersion
        /// \param[in] pNewKey Buffer having the new key to be stored..
        /// Returns Status_t.
        ///
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_SetKey(IntPtr pDataParams, UInt16 wKeyType, UInt16 wKeyNo, UInt16 wKeyVersion, UInt16 wNewKeyVersion, UInt16 wNewKeyLen, byte[] pNewKey);
        /// <summary>
        /// The key length is taken from pNewKey.Length and cast to 16 bits, so pNewKey must not be
        /// null.
        /// </summary>
        public Status_t DUT_KS_SetKey(UInt16 wKeyType, UInt16 wKeyNr, UInt16 wKeyVersion, UInt16 wNewKeyVersion, byte[] pNewKey)
        {
            return (Status_t)phhalHw_DUT_KS_SetKey(m_pDataParams, wKeyType, wKeyNr, wKeyVersion, wNewKeyVersion, (UInt16)pNewKey.Length, pNewKey);
        }
        #endregion

        #region phhalHw_DUT_KS_SetKeyAtPos
        /* This function is used to load a key partially to the DUT for Symmetric keys for faster performance.
         * \If another partial key version is in keystore in the same key entry and there is free position, the key is added there.
         * \If there are equal key versions in the key entry at different positions, a previous entry is removed and the key is added at the end.
         * \If there is no free position in the key entry, the entry is replaced with the following flow. If pos == 0 the first position key version is removed replacing the entry with the new one. 
         * \If wPos > 0, the wPos key version is removed, and thus the partial key in every entry shifted down in the entry with one position.
         * \The new key is added to the last position of the key entry.
         *  \param[in] wKeyType The key type for the key to be stored. 
         *  \param[in] wKeyNr The key reference number needs to be passed.
         *  \param[in] wNewKeyVersion Key Version to be passed.
         *  \param[in] wPos The position in the key entry where the key should be stored.
         *  \param[in] pNewKey The buffer holding the new key.  wNewKeyLen Length of the new key to be stored.
        * Return Status_t.
        */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_SetKeyAtPos(IntPtr pDataParams, UInt16 wKeyType, UInt16 wKeyNo, UInt16 wNewKeyVersion, UInt16 wPos, UInt16 wNewKeyLen, byte[] pNewKey);
        /// <summary>
        /// The key length is taken from pNewKey.Length, as in DUT_KS_SetKey.
        /// </summary>
        public Status_t DUT_KS_SetKeyAtPos(UInt16 wKeyType, UInt16 wKeyNr, UInt16 wNewKeyVersion, UInt16 wPos, byte[] pNewKey)
        {
            return (Status_t)phhalHw_DUT_KS_SetKeyAtPos(m_pDataParams, wKeyType, wKeyNr, wNewKeyVersion, wPos, (UInt16)pNewKey.Length, pNewKey);
        }

        #endregion phhalHw_DUT_KS_SetKeyAtPos

        #region phhalHw_DUT_KS_SetKUC
        /*
        * \ brief Sets the key usage counter with reference key number wKeyNr in the range 0 to wNumberOfKUC.
        * \
        * \param[in] wKeyNr  Indicates to which key usage counter in the range 0 to wNumberOfKUC the KUC data should be assigned.
        * \param[in] wRefNrKUC Reference key usage counter in the range 0 to wNumberOfKUC
        * \return status code
        */

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_SetKUC(IntPtr pDataParams, UInt16 wKeyNr, UInt16 wRefNrKUC);
        public Status_t DUT_KS_SetKUC(UInt16 wKeyNr, UInt16 wRefNrKUC)
        {
            return (Status_t)phhalHw_DUT_KS_SetKUC(m_pDataParams, wKeyNr, wRefNrKUC);
        }
        #endregion phhalHw_DUT_KS_SetKUC

        #region  phhalHw_DUT_KS_SetFullKeyEntry
        /** 
         * \brief This function directly sets a complete key entry in one command.
         * \      
         * \param[in] pDataParams         Pointer to initialized data container.
         * \param[in] wNewKeyType         New type of key to be set.
         * \param[in] bNrOfKeys             Number of keys as been defined here.
         * \param[in] wKeyNr                The key reference number needs tto be passed.
         * \param[in] wNewRefNoKUC         A reference to a key usage counter can be passed.
         * \param[in] wSingleKeyLen : Key Length is given
         * \param[in] pNewKeys             Buffer containing the keys to be pass.
         * \param[in] pNewKeyVersionList : Key list.
         *  
         * \return status code
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_SetFullKeyEntry(IntPtr pDataParams, UInt16 wNewKeyType, UInt16 wNrOfKeys, UInt16 wKeyNr, UInt16 wNewRefNoKUC, UInt16 wSingleKeyLen, byte[] pNewKeys, UInt16[] pNewKeyVersionList);
        public Status_t DUT_KS_SetFullKeyEntry(UInt16 wNrOfKeys, UInt16 wNewKeyType, UInt16 wKeyNr, UInt16 wNewRefNrKUC, UInt16 wSingleKeyLen, byte[] pNewKeys, UInt16[] pNewKeyVersionList)
        {
            return (Status_t)phhalHw_DUT_KS_SetFullKeyEntry(m_pDataParams, wNewKeyType, wNrOfKeys, wKeyNr, wNewRefNrKUC, wSingleKeyLen, pNewKeys, pNewKeyVersionList);
        }
        #endregion phhalHw_DUT_KS_SetFullKeyEntry

        #region phhalHw_DUT_KS_GetKeyEntry
        /*******************************************************
        * This function returns all key parameters belonging to a key entry
        *
        */
        /*
        * \brief
        * \  This function directly gets all of the key versions within an entry.  
        * \
        * \param[in] pDataParams Pointer to initialized data container.
        * \param[in] wKeyNr  The key reference number needs to be passed.
        * \param[in] wKeyVersionBufSize  This variable defines the length of the buffer registered for getting the keys versions.
        * \param[in] pKeyVersion  The key versions will be stored at the buffer specified here with length swKeyVersionBufSize.
        * \param[in] wKeyVersionLength  This variable contains the actual length of the Key Versions stored in the registered buffer.
        * \param[in] pKeyType  The key type is specified here
        *
        * \return status code
        *********************************************/
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_GetKeyEntry(IntPtr pDataParams, UInt16 wKeyNr, UInt16 wKeyVersionBufSize, IntPtr wKeyVersion, ref UInt16 wKeyVersionLength, ref UInt16 pKeyType);
        /// <summary>
        /// The returned array always has wKeyVersionBufSize elements. Only the first wKeyVersionLen
        /// of them hold key versions.
        /// </summary>
        public Status_t DUT_KS_GetKeyEntry(UInt16 wKeyNr, UInt16 wKeyVersionBufSize, out UInt16[] wKeyVersion, out UInt16 wKeyVersionLen, out UInt16 wKeyType)
        {
            wKeyVersion = new UInt16[wKeyVersionBufSize];

            wKeyVersionLen=0;
            wKeyType=0;

            // Pinned so the native side can write the versions straight into the managed array.
            GCHandle gwKeyVersion = GCHandle.Alloc(wKeyVersion, GCHandleType.Pinned);

            Status_t status = (Status_t)phhalHw_DUT_KS_GetKeyEntry(m_pDataParams, wKeyNr, wKeyVersionBufSize, gwKeyVersion.AddrOfPinnedObject(),
                                                   ref wKeyVersionLen, ref wKeyType);

            gwKeyVersion.Free();

            return status;
        }
        #endregion phhalHw_DUT_KS_GetKeyEntry

        #region phhalHw_DUT_KS_GetKey
        /*******************************************************
         * This function returns a desired key version from the keystore.
         *
         */
        /*
         * \brief
         * \  Returns a desired key version.
         * \      
         * \param[in] pDataParams Pointer to initialized data container.
         * \param[in] wKeyNr  The key reference number needs to be passed.
         * \param[in] wKeyVersion Key Version to be passed.
         * \param[in] bKeyBufSize This variable defines the buffer length of the key to be got from DUT.
         * \param[in] pKey The key to be retrieved.
         * \param[in] pKeyType Key Type to be retrieved.
         *
         * \return status code
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_GetKey(IntPtr pDataParams, UInt16 wKeyNr, UInt16 wKeyVersion, byte bKeyBufSize, IntPtr pKey, ref UInt16 pKeyType);
        public Status_t DUT_KS_GetKey(UInt16 wKeyNo, UInt16 wKeyVersion, byte bKeyBufSize, out byte[] pKey, out UInt16 wKeyType)
        {
            // The key array is not trimmed. It always has bKeyBufSize bytes, whatever the real key
            // length is.
            pKey = new byte[bKeyBufSize];

            wKeyType = 0;

            GCHandle gchpKey = GCHandle.Alloc(pKey, GCHandleType.Pinned);

            Status_t status = (Status_t)phhalHw_DUT_KS_GetKey(m_pDataParams, wKeyNo, wKeyVersion, bKeyBufSize, gchpKey.AddrOfPinnedObject(), ref wKeyType);

            gchpKey.Free();

            return status;
        }
        #endregion phhalHw_DUT_KS_GetKey

        #region phhalHw_DUT_KS_SetConfig
        /*
         * \brief
         * \  Sets the configuration of the keystore.
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_SetConfig(IntPtr pDataParams, UInt16 wConfig, UInt16 wValue);
        public Status_t DUT_KS_SetConfig(UInt16 wConfig, UInt16 wValue)
        {
            return (Status_t)phhalHw_DUT_KS_SetConfig(m_pDataParams, wConfig, wValue);
        }
        #endregion phhalHw_DUT_KS_SetConfig

        #region phhalHw_DUT_KS_SetConfigStr
        /* Sets the configuration of the keystore.
         * \brief
         * \  Sets the configuration of the keystore.
         * 
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_SetConfigStr(IntPtr pDataParams, UInt16 wConfig, byte[] pBuffer, UInt16 wBufferLength);
        /// <summary>
        /// wBufferLength is passed as given and is not checked against pBuffer.Length.
        /// </summary>
        public Status_t DUT_KS_SetConfigStr(UInt16 wConfig, byte[] pBuffer, UInt16 wBufferLength)
        {
            return (Status_t)phhalHw_DUT_KS_SetConfigStr(m_pDataParams, wConfig, pBuffer, wBufferLength);
        }
        #endregion phhalHw_DUT_KS_SetConfigStr

        #region phhalHw_DUT_KS_GetConfig
        /* brief
         * \  Gets the configuration of the keystore.
         * 
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_GetConfig(IntPtr pDataParams, UInt16 wConfig, ref UInt16 pValue);
        public Status_t DUT_KS_GetConfig(UInt16 wConfig, out UInt16 pValue)
        {
            pValue = 0;
            return (Status_t)phhalHw_DUT_KS_GetConfig(m_pDataParams, wConfig, ref pValue);
        }
        #endregion phhalHw_DUT_KS_GetConfig

        #region phhalHw_DUT_KS_GetConfigStr
        /** 
         * \brief
         * \  Gets the configuration of the keystore.
         *
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_GetConfigStr(IntPtr pDataParams, UInt16 wConfig, ref IntPtr ppBuffer, ref UInt16 pBufferLength);
        public Status_t DUT_KS_GetConfigStr(UInt16 wConfig, out byte[] pRxBuffer, out UInt16 wRxLength)
        {
            // The native call returns a pointer to its own buffer. The data is copied into a new
            // array below.
            IntPtr pRxBufferPtr = IntPtr.Zero;

            wRxLength = 0;

            Status_t status = (Status_t)phhalHw_DUT_KS_GetConfigStr(m_pDataParams, wConfig, ref pRxBufferPtr, ref wRxLength);

            // No data, or a zero pointer, gives a null array with wRxLength left at the returned
            // value.
            if ((pRxBufferPtr != IntPtr.Zero) && (wRxLength > 0))
            {
                pRxBuffer = new byte[wRxLength];
                Marshal.Copy(pRxBufferPtr, pRxBuffer, 0, wRxLength);
            }
            else
            {
                pRxBuffer = null;
            }

            return status;
        }
        #endregion phhalHw_DUT_KS_GetConfigStr

        #region phhalHw_DUT_KS_ChangeKUC
        /*******************************************************
         * This function changes the value limit of a specified key usage counter.
         *
         */
        /* 
         * \brief
         * \ This function changes the value limit of a specified key usage counter.
         * \
         * \param[in] pDataParams Pointer to initialized data container.
         * \param[in] wRefNoKUC  Key Usage Counter  indicating the counter which value limit shall be changes
         * \param[in] dwLimit  The new value limit.
         *
         * \return status code
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_ChangeKUC(IntPtr pDataParams, UInt16 wRefNoKUC, UInt32 dwLimit);
        public Status_t DUT_KS_ChangeKUC(UInt16 wRefNoKUC, UInt32 dwLimit)
        {

            return (Status_t)phhalHw_DUT_KS_ChangeKUC(m_pDataParams, wRefNoKUC, dwLimit);
        }

        #endregion phhalHw_DUT_KS_ChangeKUC

        #region phhalHw_DUT_KS_GetKUC
        /*******************************************************
         * This function returns the current key usage counter limit and value.
         *
         */
        /* 
         * \brief
         * \ This function returns the current key usage counter limit and value.
         * \
         * \param[in] pDataParams Pointer to initialized data container.
         * \param[in] wRefNoKUC  Key Usage Counter number.
         * \param[in] pdwLimit  The value limit is returned here.
         * \param[in] pdwCurVal The current value is returned here.
         *
         * \return status code
          */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_KS_GetKUC(IntPtr pDataParams, UInt16 wRefNoKUC, ref UInt32 pdwLimit, ref UInt32 pdwCurVal);
        public Status_t DUT_KS_GetKUC(UInt16 wRefNoKUC, out UInt32 pdwLimit, out UInt32 pdwCurVal)
        {
            pdwLimit = 0;
            pdwCurVal = 0;

            return (Status_t)phhalHw_DUT_KS_GetKUC(m_pDataParams, wRefNoKUC, ref pdwLimit, ref pdwCurVal);
        }

        #endregion phhalHw_DUT_KS_GetKUC

        #region phhalHw_DUT_MIFARE_ExchangeRaw
        /**
         * \ Mifare exchange function for Test Application.
         * \param[in] pDataParams Pointer to initialized data container.
         * \param[in] wOption Indicates next frame availability in CL,Force parity and CRC should or should not be rest
         * \param[in] pTxBuffer Pointer to the 1st command buffer.
         * \param[in] pTxLength Lenght of the 1st command.
         * \param[in] bTxLastBits Value in bits indicates how many bit are valid in last byte stored.
         * \param[out] pRxBuffer Pointer to received bytes of response.
         * \param[out] pRxLenght Lenght of response bytes.
         * \param[out] pRxLastBits Indicates how many bit are valid in last byte stored.
         *
         * \return status code
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_MIFARE_ExchangeRaw(IntPtr pDataParams, UInt16 wOption, byte[] pTxBuffer, UInt16 wTxLength, byte bTxLastBits, ref IntPtr ppRxBuffer, ref UInt16 pRxLength, ref byte pRxLastBits);
        public Status_t DUT_MIFARE_ExchangeRaw(int wOption, byte[] pTxBuffer, byte bTxLastBits, out byte[] pRxBuffer, out byte pRxLastBits)
        {
            Status_t status;
            UInt16 wRxLength = 0;
            IntPtr pRxBufPtr = IntPtr.Zero;
            pRxLastBits = 0;

            status = (Status_t)phhalHw_DUT_MIFARE_ExchangeRaw(m_pDataParams, (UInt16)wOption, pTxBuffer, (UInt16)pTxBuffer.Length, bTxLastBits, ref pRxBufPtr, ref wRxLength, ref pRxLastBits);

            // Only the length is checked before copying. A non-zero wRxLength is taken to mean
            // pRxBufPtr is valid.
            if (wRxLength > 0)
            {
                pRxBuffer = new byte[wRxLength];
                Marshal.Copy(pRxBufPtr, pRxBuffer, 0, wRxLength);
            }
            else
            {
                pRxBuffer = null;
            }

            return status;
        }
        #endregion phhalHw_DUT_MIFARE_ExchangeRaw

        #region phhalHw_DUT_FMTM
        /** \brief
         *          Send a command to DUT FMTM.             
         *  \param[in] pDataParams Pointer to initialized data container.
         *  \param[in] bCmd TF Command.
         *  \param[in] dwTestID When running a test case, a test ID will be provided to check if this test case id is available or not. 
         *  \param[in] pTxBuffer Pointer to Tx buffer.
         *  \param[in] wTxLength Length of the Tx buffer.
         *  \param[out] pRxBuffer Command dependent: might return a pointer to Rx data.
         *  \param[out] wRxLength Command dependent: might return length of Rx data.
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_FMTM(IntPtr pDataParams, byte bCmd, UInt32 dwTestID, byte[] pTxBuffer, UInt16 wTxLength, ref IntPtr pRxBuffer, ref UInt16 wRxLength);
        /// <summary>
        /// Command codes in the low bits of bCmd. DUT_FMTM adds bit 0x40 on top of these.
        /// </summary>
        public enum FMTM_Cmd
        {
            Is_TC_AVAILABLE = 1,
            RUN_TC = 2,
            GET_TC_STATUS = 3,
            RESET_CONTROLLER = 4,
        };

        public Status_t DUT_FMTM(FMTM_Cmd Cmd, UInt32 TestID, byte[] TxBuffer, out byte[] RxBuffer, Boolean Blocking)
        {
            IntPtr pRxBuffer = IntPtr.Zero;
            UInt16 wRxLength = 0;

            // Non-blocking calls set bit 0x40 in the command byte. For example, RUN_TC
            // non-blocking sends 0x42 and blocking sends 0x02. A null TxBuffer is sent with length
            // 0.
            Status_t status = (Status_t)phhalHw_DUT_FMTM(m_pDataParams, (byte)(((byte)Cmd) | ((Blocking) ? 0x00 : 0x40)), TestID,
                TxBuffer, (TxBuffer == null) ? (UInt16)0 : (UInt16)TxBuffer.Length, ref pRxBuffer, ref wRxLength);

            // As in the other exchange wrappers, the returned native buffer is copied and a
            // missing response becomes null.
            if ((pRxBuffer != IntPtr.Zero) && (wRxLength > 0))
            {
                RxBuffer = new byte[wRxLength];

                Marshal.Copy(pRxBuffer, RxBuffer, 0, wRxLength);
            }
            else
            {
                RxBuffer = null;
            }

            return status;
        }
        #endregion phhalHw_DUT_FMTM

        #region phhalHw_DUT_FMTM_RunTC
        /*
         * \brief Run test case for Received test case id.
         */
        public Status_t DUT_FMTM_RunTC(UInt32 TestID, UInt32 Param, out byte[] RxBuffer, Boolean Blocking)
        {
            // Param is packed least significant byte first. For example, 0x12345678 becomes 78 56
            // 34 12.
            byte[] TxBuffer = new byte[4] { (byte)(Param), (byte)(Param >> 8), (byte)(Param >> 16), (byte)(Param >> 24) };

            return DUT_FMTM(FMTM_Cmd.RUN_TC, TestID, TxBuffer, out RxBuffer, Blocking);
        }
        #endregion phhalHw_DUT_FMTM_RunTC

        #region phhalHw_DUT_PN5180_CRC_RESET

        /*  
         * \brief Resets the CRC of the reader.
         */
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phhalHw_DUT_PN5180_CRC_RESET(IntPtr pDataParams);
        public Status_t DUT_PN5180_CRC_RESET()
        {
            return (Status_t)phhalHw_DUT_PN5180_CRC_RESET(m_pDataParams);
        }
        #endregion phhalHw_DUT_PN5180_CRC_RESET
        #region Init
        /// <summary>
        /// The requested sizes get RESERVED_BUFFER_LEN added, capped at UInt16.MaxValue because the
        /// native sizes are 16 bits. For example, 256 becomes 264, and 65530 becomes 65535.
        /// </summary>
        public Status_t Init(Bal.Generic pBal, byte bSlotNumber, int wTxBufferSize, int wRxBufferSize)
        {

            if ((wTxBufferSize + RESERVED_BUFFER_LEN) > UInt16.MaxValue)
            {
                wTxBufferSize = UInt16.MaxValue;
            }
            else
            {
                wTxBufferSize = wTxBufferSize + RESERVED_BUFFER_LEN;
            }

            if ((wRxBufferSize + RESERVED_BUFFER_LEN) > UInt16.MaxValue)
            {
                wRxBufferSize = UInt16.MaxValue;
            }
            else
            {
                wRxBufferSize = wRxBufferSize + RESERVED_BUFFER_LEN;
            }



            // Handles from an earlier Init are released before new buffers replace them. Without
            // this, calling Init again would leave the old arrays pinned.
            if (m_pTxBuffer.IsAllocated)
                m_pTxBuffer.Free();

            if (m_pRxBuffer.IsAllocated)
                m_pRxBuffer.Free();


            m_bTxBuffer = new byte[wTxBufferSize];
            m_bRxBuffer = new byte[wRxBufferSize];
            // Pinned here and kept pinned until the next Init or finalization, because the native
            // layer stores these addresses.
            m_pTxBuffer = GCHandle.Alloc(m_bTxBuffer, GCHandleType.Pinned);
            m_pRxBuffer = GCHandle.Alloc(m_bRxBuffer, GCHandleType.Pinned);

            // The BAL must already be initialised, since its data params are handed over here.
            return (Status_t)phhalHw_DUT_Init(m_pDataParams,
                 (UInt16)Marshal.SizeOf(typeof(DataParams_t)),
                 (pBal.m_pDataParams),
                 bSlotNumber,
                 m_pTxBuffer.AddrOfPinnedObject(),
                 (UInt16)wTxBufferSize,
                 m_pRxBuffer.AddrOfPinnedObject(),
                 (UInt16)wRxBufferSize);
        }
        #endregion
        #endregion
        #region constructor

        public DUT()
        {
            // The struct storage is pinned for the life of the object and released in the
            // finalizer.
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }
        #endregion
        #region destructor

        /// <summary>
        /// Releases the pins taken in Init and in the constructor. IsAllocated guards the case
        /// where Init never ran.
        /// </summary>
        ~DUT()
        {
            if (m_pTxBuffer.IsAllocated)
                m_pTxBuffer.Free();

            if (m_pRxBuffer.IsAllocated)
                m_pRxBuffer.Free();

            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }

        #endregion
        #region properties
        public DataParams_t DataParams
        {
            get
            {
                // Returns a copy of the struct. Changing fields on the returned value does not
                // affect the stored one unless it is assigned back through the setter.
                return m_DataParamsInt[0];
            }

            set
            {
                m_DataParamsInt[0] = value;
            }
        }
        #endregion
    }
}
