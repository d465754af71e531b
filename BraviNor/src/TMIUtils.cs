using System;
using System.Runtime.InteropServices;

namespace BraviNor
{
    /// <summary>
    /// Wraps one native TMI data-params structure, kept in pinned managed memory so its address
    /// stays fixed across native calls. Status codes from the library are returned as Status_t and
    /// never thrown.
    /// </summary>
    public class TMIUtils
    {

        /// <summary>
        /// Deactivate TMI collection
        /// </summary>
        public const byte PH_TMIUTILS_DEACTIVATE_TMI = 0x00;

        /// <summary>
        /// Activate TMI collection
        /// </summary>
        public const byte PH_TMIUTILS_ACTIVATE_TMI = 0x01;

        /// <summary>
        /// Pause TMI collection
        /// </summary>
        public const byte PH_TMIUTILS_PAUSE_TMI = 0x02;

        /// <summary>
        /// Resume TMI collection
        /// </summary>
        public const byte PH_TMIUTILS_RESUME_TMI = 0x03;

        /// <summary>
        /// Reset TMI buffer
        /// </summary>
        public const byte PH_TMIUTILS_RESET_TMI = 0x04;

        /// <summary>
        /// TMI collection status
        /// </summary>
        public const byte PH_TMIUTILS_TMI_STATUS = 0x01;

        /// <summary>
        /// Total TMI length
        /// </summary>
        public const byte PH_TMIUTILS_TMI_OFFSET_LENGTH = 0x02;

        /// <summary>
        /// Location of Structure in memory which needs to be pinned
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        /// <summary>
        /// The Data params structure
        /// </summary>
        private DataParams_t[] m_DataParamsInt;

        /// <summary>
        /// Keeps the TMI buffer given to Init pinned while the library holds its address
        /// </summary>
        private GCHandle m_pTMIBufferInt;

        /// <summary>
        /// TMIUtils DataParams_t
        /// Maps to phTMIUtils_DataParams_t struct of Library
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct DataParams_t
        {
            /// <summary>
            /// The field order and Pack = 1 must match the native structure byte for byte, because
            /// the library reads and writes this memory directly.
            /// </summary>
            public byte* pTMIBuffer;	            /**< Pointer to store the TMI data */
            public uint dwTMIBufLen;				/**< Length of the buffer */
            public uint dwTMIbufIndex;				/**< Variable to store the index to manage the i/p TMI Buffer */
            public byte bTMIStatus;					/**< Variable to store the information whether to store the TMI contents in the buffer */
            public uint dwOffsetInTMI;				/**< Variable which is used for Activate and Deactivate the TMI String collection */
        }


        /// <summary>
        /// Every import takes the pinned structure's address as its first argument. The library
        /// keeps its state there between calls.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phTMIUtils_Init(
             IntPtr pDataParams,
             byte[] pTMIBuffer,
             UInt32 dwBufLen
            );

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phTMIUtils_ActivateTMICollection(
             IntPtr pDataParams,
             byte bOption
            );

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phTMIUtils_GetTMI(
             IntPtr pDataParams,
            ref IntPtr  ppTMIBuffer,
            ref UInt32 dwTMILen
            );

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phTMIUtils_CollectTMI(
            IntPtr pDataParams,
            byte bOption,
            [In]byte[] pCmdBuffer,
            UInt16 wCmdBufLen,
            [In]byte[] pData,
            UInt32 dwDataLen,
            UInt16 wBlockSize
         );

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phTMIUtils_SetConfig(
            IntPtr pDataParams,
            UInt16 wConfig,
            UInt32 dwValue
        );

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phTMIUtils_GetConfig(
            IntPtr pDataParams,
            UInt16 wConfig,
            ref UInt32 pValue
        );

        /// <summary>
        /// Activates, deactivates, pauses, resumes or resets the TMI collection.
        /// </summary>
        /// <param name="bOption">Options for the TMI collection</param>
        /// <returns>ObsariaRdLib status code</returns> 
        public Status_t ActivateTMICollection(byte bOption)
        {
            // bOption is passed through unchecked, so the library decides how to treat values
            // outside the defined options.
            return (Status_t)phTMIUtils_ActivateTMICollection(
                    m_pDataParams,
                    bOption);

        }

        /// <summary>
        /// Copy the collected TMI data into a new array.
        /// </summary>
        /// <param name="pTMI">The TMI data, or null if none is available</param>
        /// <returns>ObsariaRdLib status code</returns> 
        public Status_t GetTMI(out byte[] pTMI)
        {
            Status_t status;
            // Both values start at zero. If the library leaves them untouched, the result is null
            // rather than a stale pointer.
            IntPtr p = IntPtr.Zero;
            UInt32 l = 0;

            status =  (Status_t)phTMIUtils_GetTMI(
                    m_pDataParams,
                    ref p,
                    ref l);

            // Data is copied only when there is a non-null pointer and a positive length. For
            // example, with l = 0 the output is null, not an empty array.
            if ((p != IntPtr.Zero) && (l > 0))
            {
                pTMI = new byte[l];
                // Marshal.Copy takes an int count, so the length is cast. The bytes are copied out
                // of the library's buffer into managed memory.
                Marshal.Copy(p, pTMI, 0, (int)l);
            }
            else
            {
                pTMI = null;
            }

            // The status is returned even when pTMI is null. Callers should check it rather than
            // infer success from the array.
            return status;
        }

        /// <summary>
        /// Frames the TMI command based on ISO14443 protocol, transmits it and then parses the TMI response and stores all the TMI elements in TMI buffer.
        /// <para>Process the TMI collection operation based on the condition given through bOption.<para/>
        ///  <para>If ACTIVATE_TMI option is set then initialises TMI buffer pointer to point to the incoming buffer of the calling application and all TMI contents are stored in the buffer.<para/>
        ///  <para>If DEACTIVATE_TMI option is set then TMI contents are no more get stored in this buffer and if RESET_TMI is set than it is much same as DEACTIVATE_TMI option but TMI length is reset.<para/>
        ///  <para>If PAUSE option is set then extra TMI buffer space is allocated to store TMI elemets which is collected incase PCD have only half buffer length of PICC.<para/>
        ///  <para>And if RESUME is set then TMI is reactivated and collection goes in original buffer.<para/></summary>
        /// <param name="bOption">Options for the TMI collection</param>
        /// <param name="pCmdBuffer">The incoming buffer that maintains the TMI specific commands,
        ///  which will be sent to the PICC through first command during Hard and Soft TMI.<para/> For getting PICC TMI interruption, the TMI command buffer needs to initialize using function phTMIUtils_Init function.<para/></param>
        /// <param name="pData">Pointer to the incoming buffer that maintains the data to be send over the PCD_PICC Interface</param>
        /// <param name="wBlockSize">Block size of the PICC_PCD physical layer</param>
        /// <returns>ObsariaRdLib status code</returns> 
        public Status_t CollectTMI(
            byte bOption,
             byte[] pCmdBuffer,
             byte[] pData,
             UInt16 wBlockSize
            )
        {
            return (Status_t)phTMIUtils_CollectTMI(
                    m_pDataParams,
                    bOption,
                    pCmdBuffer,
                    (ushort)(pCmdBuffer == null ? 0 : pCmdBuffer.Length),
                    pData,
                    (uint)(pData == null ? 0 : pData.Length),
                    wBlockSize);

        }

        /// <summary>
        /// Gets the configuration of the component.Command to obtain the current value of a component's configuration parameter.
        /// </summary>
        /// <param name="wConfig">Configuration identifier</param>
        /// <param name="pValue">Pointer to Configuration value</param>
        /// <returns>ObsariaRdLib status code</returns> 
        public Status_t GetConfig(
            UInt16 wConfig,
            ref UInt32 pValue
            )
        {
            // pValue is passed by reference, so the library writes the configuration value
            // straight into the caller's variable.
            return (Status_t)phTMIUtils_GetConfig(
                            m_pDataParams,
                            wConfig,
                            ref pValue);
        }

        /// <summary>
        /// Allows to set configuration of the component.Command to configure parameters that determine bus -independent component behavior.
        /// </summary>
        /// <param name="wConfig">Configuration identifier</param>
        /// <param name="dwValue">Configuration value</param>
        /// <returns>ObsariaRdLib status code</returns> 
        public Status_t SetConfig(
            UInt16 wConfig,
            UInt32 dwValue
            )
        {
            // wConfig is meant to be one of the configuration identifiers such as
            // PH_TMIUTILS_TMI_STATUS. Those share numeric values with the collection options but
            // belong to a separate set.
            return (Status_t)phTMIUtils_SetConfig(
                                m_pDataParams,
                                wConfig,
                                dwValue);

        }

        /// <summary>
        /// This is the address of element 0 of the pinned array. It stays the same for as long as
        /// the handle is allocated.
        /// </summary>
        public IntPtr m_pDataParams
        {
            get
            {
                return m_pDataParamsInt.AddrOfPinnedObject();
            }
        }


        /// <summary>
        /// The buffer and length are passed to the library as given. Nothing here checks that
        /// dwBufLen matches pTMIBuffer.Length.
        /// </summary>
        public Status_t Init(
                byte[] pTMIBuffer,
                UInt32 dwBufLen
            )
        {
            if (m_pTMIBufferInt.IsAllocated)
            {
                m_pTMIBufferInt.Free();
            }
            if (pTMIBuffer != null)
            {
                m_pTMIBufferInt = GCHandle.Alloc(pTMIBuffer, GCHandleType.Pinned);
            }
            return (Status_t)(
                      phTMIUtils_Init(
                m_pDataParams,
                pTMIBuffer,
                dwBufLen));
        }


        public TMIUtils()
        {
            // A one-element array is used because GCHandle can pin an array of blittable structs
            // and expose the element's address.
            m_DataParamsInt = new DataParams_t[1];
            // The structure is pinned for the object's lifetime so the garbage collector cannot
            // move it while the library holds or uses its address.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }


        ~TMIUtils()
        {
            // The IsAllocated check keeps Free from being called on a handle that was never
            // allocated.
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
            if (m_pTMIBufferInt.IsAllocated)
            {
                m_pTMIBufferInt.Free();
            }
        }

        /// <summary>
        /// The getter returns a copy, so changing the returned struct has no effect. Only the
        /// setter writes back into the pinned storage the library sees.
        /// </summary>
        public DataParams_t DataParams
        {
            get
            {
                return m_DataParamsInt[0];
            }

            set
            {
                m_DataParamsInt[0] = value;
            }

        }

    }
}
