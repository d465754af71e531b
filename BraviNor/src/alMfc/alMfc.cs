/*
 * Wraps the native phalMfc commands. Sw and SamAV2_X each pin a one-element DataParams_t array and
 * bind it in Init to lower-layer handles; Generic's methods then send the pinned address with
 * every call. Value operations come in two forms. The plain forms pass a caller's byte array
 * unchanged. The Dw forms turn an Int32 into four little-endian bytes with ConvertIntToByteArray,
 * and ReadValueDw turns them back. Read and GetVersion return an empty array when the status is
 * not success, so callers should check the status before using the data.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.alMfc
{
    /// <summary>
    /// Key of the sector trailer that Authenticate uses.
    /// </summary>
    public enum KeyType : byte
    {
        KEY_A = 0x0A,
        KEY_B = 0x0B
    }

    /// <summary>
    /// UID type that PersonalizeUid selects; the bytes pass to the card unchanged.
    /// </summary>
    public enum PersonalizeUID : byte
    {
    }

    /// <summary>
    /// Holds the handle shared by every command; each derived class pins its own parameter struct
    /// into m_pDataParamsInt in its constructor.
    /// </summary>
    public abstract class Generic
    {
        protected GCHandle m_pDataParamsInt = new GCHandle();

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_Authenticate")]
        private static extern UInt16 phalMfc_Authenticate(IntPtr pDataParams, byte bBlockNo, byte bKeyType, UInt16 wKeyNumber, UInt16 wKeyVersion, byte[] pUid, byte bUidLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_Read")]
        static extern UInt16 phalMfc_Read(IntPtr pDataParams, byte bBlockNo, byte[] pBlockData);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_ReadValue")]
        static extern UInt16 phalMfc_ReadValue(IntPtr pDataParams, byte bBlockNo, byte[] pValue, ref byte bAddrData);
        
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_Write")]
        static extern UInt16 phalMfc_Write(IntPtr pDataParams, byte bBlockNo, byte[] pBlockData);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_WriteValue")]
        static extern UInt16 phalMfc_WriteValue(IntPtr pDataParams, byte bBlockNo, byte[] pValue, byte bAddrData);
        
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_Increment")]
        static extern UInt16 phalMfc_Increment(IntPtr pDataParams, byte bBlockNo, byte[] pValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_Decrement")]
        static extern UInt16 phalMfc_Decrement(IntPtr pDataParams, byte bBlockNo, byte[] pValue);
        
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_Transfer")]
        static extern UInt16 phalMfc_Transfer(IntPtr pDataParams, byte bBlockNo);
        
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_Restore")]
        static extern UInt16 phalMfc_Restore(IntPtr pDataParams, byte bBlockNo);
        
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_IncrementTransfer")]
        static extern UInt16 phalMfc_IncrementTransfer(IntPtr pDataParams, byte bSrcBlockNo, byte bDstBlockNo, byte[] pValue);
        
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_DecrementTransfer")]
        static extern UInt16 phalMfc_DecrementTransfer(IntPtr pDataParams, byte bSrcBlockNo, byte bDstBlockNo, byte[] pValue);
       
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_RestoreTransfer")]
        static extern UInt16 phalMfc_RestoreTransfer(IntPtr pDataParams, byte bSrcBlockNo, byte bDstBlockNo);
        
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_PersonalizeUid")]
        static extern UInt16 phalMfc_PersonalizeUid(IntPtr pDataParams, byte bUidType);
        
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_GetVersion")]
        static extern UInt16 phalMfc_GetVersion(IntPtr pDataParams, byte[] pVersion);

        public Status_t Authenticate(byte bBlockNo, byte bKeyType, UInt16 wKeyNumber, UInt16 wKeyVersion, byte[] pUid)
        {
            // A null UID is allowed and is sent with length 0; otherwise the array length is sent
            // as a byte alongside it.
            byte wUidLength = 0;
            if (pUid != null)
            {
                wUidLength = (byte)pUid.Length;
            }
            return (Status_t)phalMfc_Authenticate(m_pDataParams, bBlockNo, bKeyType, wKeyNumber, wKeyVersion, pUid, wUidLength);
        }

        public Status_t Authenticate(byte bBlockNo, KeyType eKeyType, UInt16 wKeyNumber, UInt16 wKeyVersion, byte[] pUid)
        {
            // Passes the enum value as its raw byte, so KEY_A becomes 0x0A, and then behaves
            // exactly like the byte overload.
            return Authenticate(bBlockNo, (byte)eKeyType, wKeyNumber, wKeyVersion, pUid);
        }

        public Status_t Read(byte bBlockNo, out byte[] pBlockData)
        {
            // The buffer holds one 16-byte block; on any status but success it is replaced by an
            // empty array, so no partly filled buffer reaches the caller.
            pBlockData = new byte[16];
            Status_t status = (Status_t)phalMfc_Read(m_pDataParams, bBlockNo, pBlockData);
            if (status.Equals(Error_Gen.SUCCESS) == false)
            {
                pBlockData = new byte[0];
            }
            return status;
        }

        public Status_t ReadValueDw(byte bBlockNo, out Int32 dwValue, out byte bAddrData)
        {
            // The library writes four value bytes, and bAddrData goes by ref so it can return the
            // address byte too; the value is decoded only on success, otherwise dwValue stays 0.
            byte[] pValue = new byte[4];
            dwValue = 0;
            bAddrData = 0;
            Status_t status = (Status_t)phalMfc_ReadValue(m_pDataParams, bBlockNo, pValue, ref bAddrData);
            if (status.Equals(Error_Gen.SUCCESS))
            {
                dwValue = ConvertByteArrayToInt(pValue);
            }
            return status;
        }

        public Status_t ReadValue(byte bBlockNo, out byte[] pValue, out byte bAddrData)
        {
            // Unlike Read and ReadValueDw, this buffer is returned whatever the status, so callers
            // must check the status before using its bytes.
            pValue = new byte[4];
            bAddrData = 0;
            Status_t status = (Status_t)phalMfc_ReadValue(m_pDataParams, bBlockNo, pValue, ref bAddrData);
            return status;
        }

        public Status_t Write(byte bBlockNo, byte[] pBlockData)
        {
            // The length is checked here. Any other length, such as 15 or 17 bytes, returns an
            // INVALID_PARAMETER status without calling the library.
            if (pBlockData.Length != 16)
            {
                return new Status_t(Error_CompCode.CC_NONE, Error_Param.INVALID_PARAMETER);
            }
            return (Status_t)phalMfc_Write(m_pDataParams, bBlockNo, pBlockData);
        }

        public Status_t WriteValueDw(byte bBlockNo, Int32 dwValue, byte bAddrData)
        {
            // For example, 1000 (0x000003E8) is sent as {0xE8, 0x03, 0x00, 0x00}.
            byte[] pValue = ConvertIntToByteArray(dwValue);
            return (Status_t)phalMfc_WriteValue(m_pDataParams, bBlockNo, pValue, bAddrData);
        }

        public Status_t WriteValue(byte bBlockNo, byte[] pValue, byte bAddrData)
        {
            // The raw form passes pValue unchanged with no length check here, unlike Write, which
            // insists on 16 bytes.
            return (Status_t)phalMfc_WriteValue(m_pDataParams, bBlockNo, pValue, bAddrData);
        }

        public Status_t IncrementDw(byte bBlockNo, Int32 dwValue)
        {
            // Encoded the same way as WriteValueDw, so an increment of 1 sends {0x01, 0x00, 0x00,
            // 0x00}.
            byte[] pValue = ConvertIntToByteArray(dwValue);
            return (Status_t)phalMfc_Increment(m_pDataParams, bBlockNo, pValue);
        }

        public Status_t Increment (byte bBlockNo, byte[] pValue)
        {
            return (Status_t)phalMfc_Increment (m_pDataParams, bBlockNo, pValue);
        }

        public Status_t DecrementDw (byte bBlockNo, Int32 dwValue)
        {
            byte[] pValue = ConvertIntToByteArray(dwValue);
            return (Status_t)phalMfc_Decrement(m_pDataParams, bBlockNo, pValue);
        }

        public Status_t Decrement(byte bBlockNo, byte[] pValue)
        {
            return (Status_t)phalMfc_Decrement(m_pDataParams, bBlockNo, pValue);
        }

        public Status_t Transfer(byte bBlockNo)
        {
            return (Status_t)phalMfc_Transfer(m_pDataParams, bBlockNo);
        }

        public Status_t Restore(byte bBlockNo)
        {
            return (Status_t)phalMfc_Restore(m_pDataParams, bBlockNo);
        }

        /// <summary>
        /// Source and destination block go to the library in one call; the amount is encoded as in
        /// IncrementDw.
        /// </summary>
        public Status_t IncrementTransferDw(byte bSrcBlockNo, byte bDstBlockNo, Int32 dwValue)
        {
            byte[] pValue = ConvertIntToByteArray(dwValue);
            return (Status_t)phalMfc_IncrementTransfer(m_pDataParams, bSrcBlockNo, bDstBlockNo, pValue);
        }

        public Status_t IncrementTransfer(byte bSrcBlockNo, byte bDstBlockNo, byte[] pValue)
        {
            return (Status_t)phalMfc_IncrementTransfer(m_pDataParams, bSrcBlockNo, bDstBlockNo, pValue);
        }

        public Status_t DecrementTransferDw(byte bSrcBlockNo, byte bDstBlockNo, Int32 dwValue)
        {
            byte[] pValue = ConvertIntToByteArray(dwValue);
            return (Status_t)phalMfc_DecrementTransfer(m_pDataParams, bSrcBlockNo, bDstBlockNo, pValue);
        }

        public Status_t DecrementTransfer(byte bSrcBlockNo, byte bDstBlockNo, byte[] pValue)
        {
            return (Status_t)phalMfc_DecrementTransfer(m_pDataParams, bSrcBlockNo, bDstBlockNo, pValue);
        }
 
        public Status_t RestoreTransfer(byte bSrcBlockNo, byte bDstBlockNo)
        {
            return (Status_t)phalMfc_RestoreTransfer(m_pDataParams, bSrcBlockNo, bDstBlockNo);
        }
 
        public Status_t PersonalizeUid(byte bUidType)
        {
            return (Status_t)phalMfc_PersonalizeUid(m_pDataParams, bUidType);
        }

        public Status_t PersonalizeUid(PersonalizeUID eUidType)
        {
            // Passes the enum's byte unchanged to the byte overload.
            return PersonalizeUid((byte)eUidType);
        }

        public Status_t GetVersion(out byte[] pVersion)
        {
            // Eight bytes are reserved for the version reply; on failure an empty array is
            // returned instead, as in Read.
            pVersion = new byte[8];
            Status_t status = (Status_t)phalMfc_GetVersion(m_pDataParams, pVersion);
            if (status.Equals(Error_Gen.SUCCESS) == false)
            {
                pVersion = new byte[0];
            }
            return status;
        }

        /// <summary>
        /// Splits the value least significant byte first: 0x12345678 gives {0x78, 0x56, 0x34,
        /// 0x12}. Each cast keeps only the low eight bits of its shift, so -1 gives four 0xFF
        /// bytes.
        /// </summary>
        protected byte[] ConvertIntToByteArray(Int32 dwValue)
        {
            byte[] pValue = new byte[4];
            pValue[0] = (byte)(dwValue);
            pValue[1] = (byte)(dwValue >> 8);
            pValue[2] = (byte)(dwValue >> 16);
            pValue[3] = (byte)(dwValue >> 24);
            return pValue;
        }

        /// <summary>
        /// Reverses ConvertIntToByteArray and reads exactly four bytes. Byte 3 shifted by 24 lands
        /// in the sign bit, so {0xFF, 0xFF, 0xFF, 0xFF} adds up to 0xFFFFFF + (-16777216) = -1, a
        /// round trip for negative values.
        /// </summary>
        protected Int32 ConvertByteArrayToInt(byte[] pValue)
        {
            Int32 dwValue = 0;
            dwValue = pValue[0];
            dwValue += pValue[1] << 8;
            dwValue += pValue[2] << 16;
            dwValue += pValue[3] << 24;
            return dwValue;
        }

        /// <summary>
        /// The address of element 0 of the pinned array; it can only be read once a derived
        /// constructor has allocated m_pDataParamsInt, which Sw and SamAV2_X both do.
        /// </summary>
        public IntPtr m_pDataParams
        {
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }
    }

    /// <summary>
    /// Software variant bound to a palMifare layer and a key store; Init sends IntPtr.Zero for
    /// whichever of the two is null.
    /// </summary>
    public class Sw : Generic
    {
        /// <summary>
        /// The field order and Pack=1 must match the native struct, because Init passes its
        /// marshalled size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pPalMifareDataParams;
            public IntPtr pKeyStoreDataParams;
        }

        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_Sw_Init")]
        static extern UInt16 phalMfc_Sw_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pIMifareDataParams, IntPtr pKeyStoreDataParams);

        public Status_t Init(BraviNor.palMifare.Generic pMifare, BraviNor.KeyStore.Generic pKeyStore)
        {
            return (Status_t)phalMfc_Sw_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), (pMifare == null ? IntPtr.Zero : pMifare.m_pDataParams), (pKeyStore == null ? IntPtr.Zero : pKeyStore.m_pDataParams));
        }

        public Sw()
        { 
            m_DataParamsInt = new DataParams_t[1];
        
            // The pinned array keeps the struct at a fixed address for as long as the library
            // holds the pointer given at Init; the finalizer unpins it.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Sw()
        {
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }

        public DataParams_t DataParams
        {
            // Returns a copy of the struct; changes reach the library only when written back
            // through the setter into the pinned slot.
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }
    }

    /// <summary>
    /// Variant bound to a Hal.SamAV2 and a palMifare.SamAV2_X pair; construction, pinning and null
    /// handling follow Sw.
    /// </summary>
    public class SamAV2_X : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pHalDataParams;
            public IntPtr pPalMifareDataParams;
        }

        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfc_SamAV2_X_Init")]
        static extern UInt16 phalMfc_SamAV2_X_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams, IntPtr pIMifareDataParams);

        public Status_t Init(BraviNor.Hal.SamAV2 pHal, BraviNor.palMifare.SamAV2_X pMifare)
        {
            // Either handle may be null and is then sent as IntPtr.Zero.
            return (Status_t)phalMfc_SamAV2_X_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), (pHal == null ? IntPtr.Zero : pHal.m_pDataParams), (pMifare == null ? IntPtr.Zero : pMifare.m_pDataParams));
        }

        public SamAV2_X()
        { 
            m_DataParamsInt = new DataParams_t[1];
        
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~SamAV2_X()
        {
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }

        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }
    }
}
