using System;
using System.Runtime.InteropServices;

namespace BraviNor.palEpcUid
{
    /// <summary>
    /// Generic EPC/UID Part class. Must be inherited by a
    /// fitting hardware specific class.
    /// </summary>
    public abstract class Generic
    {
        public const byte EPC_LENGTH = 12;            /**< EPC:12 bytes (96bits).  */
        public const byte IDD_LENGTH = 19;            /**< IDD:19 bytes (152bits). */
        public const byte DESTROYCODE_LENGTH = 3;     /**< Destroy Code: 3bytes (24bits). */

        /// <summary>
        /// Protected member containing the pinned pointer to the DataParams structure.
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        /// <summary>
        /// Gets the fitting integer representation containing the DataParams pointer.
        /// </summary>
        public IntPtr m_pDataParams
        {
            // Valid only after a derived constructor has pinned the handle; reading it on an
            // unallocated handle throws InvalidOperationException. The address stays fixed for as
            // long as the pin is held.
            get { return this.m_pDataParamsInt.AddrOfPinnedObject(); }
        }

        /// <summary>
        /// Activate card in ID mode.
        /// </summary>
        /// <param name="bTagType">Target label type <see cref="LabelType"/>.</param>
        /// <param name="bNumSlots">Number of slots <see cref="NumSlots"/>.</param>
        /// <param name="pMask">Mask bits.</param>
        /// <param name="bMaskBitLength">Length of the mask in bits.</param>
        /// <param name="bHash">0x01: UID Available, 0x02 : TID Available.</param>
        /// <param name="pRxBuffer">Received data, or null on error.</param>
        /// <param name="pMoreCardsAvailable">Set when further cards are available.</param>
        /// <returns>
        /// <pre>
        /// PH_COMP_EPC_UID | PH_ERR_SUCCESS
        /// PH_COMP_EPC_UID | PH_ERR_INVALID_PARAMETER
        /// </pre>
        /// </returns>
        public Status_t ActivateCard(LabelType bTagType, NumSlots bNumSlots, byte[] pMask, byte bMaskBitLength, byte bHash, out byte[] pRxBuffer, out byte pMoreCardsAvailable)
        {
            Status_t status;
            // Passed by ref starting at 0; the native side reports how many bytes it wrote.
            byte bRxBufferLength = 0;

            // The native call gets no buffer capacity, only the array, so any response has to fit
            // in IDD_LENGTH (19) bytes.
            pRxBuffer = new byte[IDD_LENGTH];
            // The out parameter must be assigned before it can be passed by ref; it stays 0 if the
            // call leaves it unchanged.
            pMoreCardsAvailable = 0;

            status = (Status_t)phpalEpcUid_ActivateCard(this.m_pDataParams, (byte)bTagType, (byte)bNumSlots, pMask, bMaskBitLength, bHash, pRxBuffer, ref bRxBufferLength, ref pMoreCardsAvailable);

            // Only the error part of the status is compared, so success from any component counts.
            if (status.Error == (Error_Gen)PH_ERR.SUCCESS)
            {
                // Trims to the reported length. For example, a 12-byte EPC reply turns the 19-byte
                // buffer into a 12-byte array.
                Array.Resize(ref pRxBuffer, bRxBufferLength);
            }
            else
            {
                // On any error the caller gets null rather than a partly filled buffer, so check
                // the status before reading.
                pRxBuffer = null;
            }

            return status;
        }

        /// <summary>
        /// Perform Begin Round command for ID process.
        /// </summary>
        /// <param name="bTagType">Target label type <see cref="LabelType"/>.</param>
        /// <param name="bNumSlots">Number of slots <see cref="NumSlots"/>.</param>
        /// <param name="pMask">Mask bits.</param>
        /// <param name="bMaskBitLength">Length of the mask in bits.</param>
        /// <param name="bHash">0x01: UID Available, 0x02 : TID Available.</param>
        /// <param name="pRxBuffer">Received data, or null on error.</param>
        /// <returns>
        /// <pre>
        /// PH_COMP_EPC_UID | PH_ERR_SUCCESS
        /// PH_COMP_EPC_UID | PH_ERR_INTEGRITY_ERROR
        /// </pre>
        /// </returns>
        public Status_t BeginRound(LabelType bTagType, NumSlots bNumSlots, byte[] pMask, byte bMaskBitLength, byte bHash, out byte[] pRxBuffer)
        {
            Status_t status;
            byte bRxBufferLength = 0;

            // Same 19-byte receive buffer and trim-or-null handling as ActivateCard.
            pRxBuffer = new byte[IDD_LENGTH];

            status = (Status_t)phpalEpcUid_BeginRound(this.m_pDataParams, (byte)bTagType, (byte)bNumSlots, pMask, bMaskBitLength, bHash, pRxBuffer, ref bRxBufferLength);

            if (status.Error == (Error_Gen)PH_ERR.SUCCESS)
            {
                Array.Resize(ref pRxBuffer, bRxBufferLength);
            }
            else
            {
                pRxBuffer = null;
            }

            return status;
        }

        /// <summary>
        /// Perform Close Slot command for ID process.
        /// </summary>
        /// <param name="bOption">Close Slot options <see cref="CloseSlotOption"/>.</param>
        /// <param name="pRxBuffer">Received data, or null on error.</param>
        /// <returns>
        /// <pre>
        /// PH_COMP_EPC_UID | PH_ERR_SUCCESS
        /// PH_COMP_EPC_UID | PH_ERR_INVALID_PARAMETER
        /// </pre>
        /// </returns>
        public Status_t CloseSlot(CloseSlotOption bOption, out byte[] pRxBuffer)
        {
            Status_t status;
            byte bRxBufferLength = 0;

            // Same 19-byte receive buffer and trim-or-null handling as ActivateCard.
            pRxBuffer = new byte[IDD_LENGTH];

            status = (Status_t)phpalEpcUid_CloseSlot(this.m_pDataParams, (byte)bOption, pRxBuffer, ref bRxBufferLength);

            if (status.Error == (Error_Gen)PH_ERR.SUCCESS)
            {
                Array.Resize(ref pRxBuffer, bRxBufferLength);
            }
            else
            {
                pRxBuffer = null;
            }

            return status;
        }

        /// <summary>
        /// Perform the Fixed Slot command.
        /// </summary>
        /// <param name="bTagType">Target label type <see cref="LabelType"/>.</param>
        /// <param name="pMask">Mask bits.</param>
        /// <param name="bMaskBitLength">Length of the mask in bits.</param>
        /// <returns>
        /// <pre>
        /// PH_COMP_EPC_UID | PH_ERR_SUCCESS
        /// </pre>
        /// </returns>
        public Status_t FixSlot(LabelType bTagType, byte[] pMask, byte bMaskBitLength)
        {
            // The mask length is in bits, not bytes. No data comes back, only the status.
            return (Status_t)phpalEpcUid_FixSlot(this.m_pDataParams, (byte)bTagType, pMask, bMaskBitLength);
        }

        /// <summary>
        /// Perform the Write command for a single block.
        /// </summary>
        /// <param name="bTagType">Target label type <see cref="LabelType"/>.</param>
        /// <param name="bBlockNo">Block number.</param>
        /// <param name="bData">Data to write.</param>
        /// <returns>
        /// <pre>
        /// PH_COMP_EPC_UID | PH_ERR_SUCCESS
        /// PH_COMP_EPC_UID | PH_ERR_INVALID_PARAMETER
        /// </pre>
        /// </returns>
        public Status_t Write(LabelType bTagType, byte bBlockNo, byte bData)
        {
            return (Status_t)phpalEpcUid_Write(this.m_pDataParams, (byte)bTagType, bBlockNo, bData);
        }

        /// <summary>
        /// Perform the Destroy command.
        /// </summary>
        /// <param name="bTagType">Target label type <see cref="LabelType"/>.</param>
        /// <param name="pData">NULL or data (max of 32 bits).</param>
        /// <param name="pDestroyCode">Destroy code.</param>
        /// <returns>
        /// <pre>
        /// PH_COMP_EPC_UID | PH_ERR_SUCCESS
        /// PH_COMP_EPC_UID | PH_ERR_INVALID_PARAMETER
        /// </pre>
        /// </returns>
        public Status_t Destroy(LabelType bTagType, byte[] pData, byte[] pDestroyCode)
        {
            // A null pData is sent with length 0. The length travels as a single byte, and the
            // data is documented as at most 32 bits (4 bytes). No length is passed for
            // pDestroyCode, whose size is DESTROYCODE_LENGTH (3 bytes).
            return (Status_t)phpalEpcUid_Destroy(this.m_pDataParams, (byte)bTagType, pData, (byte)((pData == null) ? 0 : pData.Length), pDestroyCode);
        }

        /// <summary>
        /// Perform the Get Serial No command.
        /// </summary>
        /// <param name="pRxBuffer">Received serial number, or null on error.</param>
        /// <returns>
        /// <pre>
        /// PH_COMP_EPC_UID|PH_ERR_SUCCESS
        /// PH_COMP_EPC_UID|PH_ERR_IO_TIMEOUT
        /// </pre>
        /// </returns>
        public Status_t GetSerialNo(out byte[] pRxBuffer)
        {
            Status_t status;
            byte bRxBufferLength = 0;

            // Same 19-byte receive buffer and trim-or-null handling as ActivateCard.
            pRxBuffer = new byte[IDD_LENGTH];

            status = (Status_t)phpalEpcUid_GetSerialNo(this.m_pDataParams, pRxBuffer, ref bRxBufferLength);

            if (status.Error == (Error_Gen)PH_ERR.SUCCESS)
            {
                Array.Resize(ref pRxBuffer, bRxBufferLength);
            }
            else
            {
                pRxBuffer = null;
            }

            return status;
        }

        /// <summary>
        /// Each entry point returns a 16-bit status that the wrappers cast to Status_t. The DLL
        /// must be loadable at run time, or the first call throws DllNotFoundException.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phpalEpcUid_ActivateCard")]
        private static extern /*PH_COMP_EPC_UID*/ UInt16 phpalEpcUid_ActivateCard(IntPtr pDataParams, byte bTagType, byte bNumSlots, [MarshalAs(UnmanagedType.LPArray)] byte[] pMask, byte bMaskBitLength, byte bHash, [MarshalAs(UnmanagedType.LPArray)] byte[] pRxBuffer, ref byte pRxLength, ref byte pMoreCardsAvailable);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phpalEpcUid_BeginRound")]
        private static extern /*PH_COMP_EPC_UID*/ UInt16 phpalEpcUid_BeginRound(IntPtr pDataParams, byte bTagType, byte bNumSlots, [MarshalAs(UnmanagedType.LPArray)] byte[] pMask, byte bMaskBitLength, byte bHash, [MarshalAs(UnmanagedType.LPArray)] byte[] pRxBuffer, ref byte pRxLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phpalEpcUid_CloseSlot")]
        private static extern /*PH_COMP_EPC_UID*/ UInt16 phpalEpcUid_CloseSlot(IntPtr pDataParams, byte bOption, [MarshalAs(UnmanagedType.LPArray)] byte[] pRxBuffer, ref byte pRxLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phpalEpcUid_FixSlot")]
        private static extern /*PH_COMP_EPC_UID*/ UInt16 phpalEpcUid_FixSlot(IntPtr pDataParams, byte bTagType, [MarshalAs(UnmanagedType.LPArray)] byte[] pMask, byte bMaskBitLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phpalEpcUid_Write")]
        private static extern /*PH_COMP_EPC_UID*/ UInt16 phpalEpcUid_Write(IntPtr pDataParams, byte bTagType, byte bBlockNo, byte bData);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phpalEpcUid_Destroy")]
        private static extern /*PH_COMP_EPC_UID*/ UInt16 phpalEpcUid_Destroy(IntPtr pDataParams, byte bTagType, [MarshalAs(UnmanagedType.LPArray)] byte[] pData, byte bDataLength, [MarshalAs(UnmanagedType.LPArray)] byte[] pDestroyCode);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phpalEpcUid_GetSerialNo")]
        private static extern /*PH_COMP_EPC_UID*/ UInt16 phpalEpcUid_GetSerialNo(IntPtr pDataParams, [MarshalAs(UnmanagedType.LPArray)] byte[] pRxBuffer, ref byte pRxLength);
    }
}
