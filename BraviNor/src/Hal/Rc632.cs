/*
 * Wraps a native RC632 reader-chip library through P/Invoke, exposing init, key loading, transmit
 * and receive, EEPROM read/write, config loading and CRC calculation as instance methods. Each
 * method casts the native ushort result to Status_t. The native parameter block lives in a
 * one-element DataParams_t array that the constructor pins. Init allocates and pins managed TX and
 * RX buffers and fills that block by ref with their addresses. The Cmd_ methods then pass
 * m_pDataParams to the native calls, and the finalizer releases the pinned parameter-array handle.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Hal;
[ClassInterface(ClassInterfaceType.AutoDual)]
public class Rc632 : Generic
{
    [DllImport(Common.IMPORT_LIBRARY_NAME)]
    private static extern ushort phhalHw_Rc632_Init(ref DataParams_t pDataParams, ushort wSizeOfDataParams,
        IntPtr pBalDataParams, IntPtr pTxBuffer, ushort wTxBufSize, IntPtr pRxBuffer, ushort wRxBufSize);
    [DllImport(Common.IMPORT_LIBRARY_NAME)]
    private static extern ushort phhalHw_Rc632_Cmd_LoadKey(IntPtr pDataParams, byte[] pKey);
    [DllImport(Common.IMPORT_LIBRARY_NAME)]
    private static extern ushort phhalHw_Rc632_Cmd_Receive(IntPtr pDataParams, ushort wOption, ref IntPtr ppRxBuffer,
        ref ushort pRxLength);
    [DllImport(Common.IMPORT_LIBRARY_NAME)]
    private static extern ushort phhalHw_Rc632_Cmd_Transmit(IntPtr pDataParams, ushort wOption, byte[] pTxBuffer,
        ushort wTxLength);
    [DllImport(Common.IMPORT_LIBRARY_NAME)]
    private static extern ushort phhalHw_Rc632_Cmd_WriteE2(IntPtr pDataParams, ushort wAddress, byte[] pData, byte bLength);
    [DllImport(Common.IMPORT_LIBRARY_NAME)]
    private static extern ushort phhalHw_Rc632_Cmd_ReadE2(IntPtr pDataParams, ushort wAddress, ushort wNumBytes, 
        byte[] pData);
    [DllImport(Common.IMPORT_LIBRARY_NAME)]
    private static extern ushort phhalHw_Rc632_Cmd_LoadConfig(IntPtr pDataParams, ushort wEEAddress);
    [DllImport(Common.IMPORT_LIBRARY_NAME)]
    private static extern ushort phhalHw_Rc632_Cmd_LoadKeyE2(IntPtr pDataParams, byte bKeyNo);
    [DllImport(Common.IMPORT_LIBRARY_NAME)]
    private static extern ushort phhalHw_Rc632_Cmd_CalcCrc(IntPtr pDataParams, byte[] pData, ushort wDataLength, ref ushort pCrcResult);

    public enum Config
    {
        FIFOSIZE = 0xE000
    }

    /// <summary>
    /// Sequential layout with Pack = 1 places the fields back to back with no padding, so their
    /// order and widths must match the native structure; Init passes its size, taken from
    /// Marshal.SizeOf.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct DataParams_t
    {
        public ushort wId;
        public IntPtr pBalDataParams;
        public IntPtr pTxBuffer;
        public ushort wTxBufSize;
        public ushort wTxBufLen;
        public IntPtr pRxBuffer;
        public ushort wRxBufSize;
        public ushort wRxBufLen;
        public ushort wRxBufStartPos;
        public ushort wTxBufStartPos;
        public ushort wMaxPrecachedBytes;
        public byte bCardType;
        public ConfigShadowBuffer wCfgShadow;
        public ushort wTimingMode;
        public byte bTimeoutUnit;
        public uint dwTimingUs;
        public uint dwTimeoutUs;
        public ushort wFieldOffTime;
        public ushort wFieldRecoveryTime;
        public byte bSymbolStart;
        public byte bSymbolEnd;
        public byte bDisablePcdReset;
        public byte bFlags;
        public byte bFifoSize;
        public ushort wAdditionalInfo;
        public byte bBalConnectionType;
        public byte bRfResetAfterTo;
        public byte bTimerControlPc;
        public ushort wFdtPc;
        /// <summary>
        /// A fixed 32-byte block with room for 16 ushort values, matching SHADOW_COUNT; only its
        /// first element is declared as a field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 32)]
        [System.Runtime.CompilerServices.UnsafeValueType]
        public struct ConfigShadowBuffer
        {
            public ushort FixedElementField;
        }
    }

    public enum FifoSize : byte
    {
        VALUE_64 = 0
    }

    public const int DEFAULT_TIMEOUT = 150;
    public const int SHADOW_COUNT = 16;
        
    /// <summary>
    /// A one-element array gives the struct a heap location that can be pinned; DataParams reads
    /// and writes element 0.
    /// </summary>
    private DataParams_t[] m_DataParamsInt;
    private byte[] m_bTxBuffer;
    /// <summary>
    /// These handles keep the TX and RX arrays pinned so the addresses Init hands to the native
    /// library do not move.
    /// </summary>
    private GCHandle m_pTxBuffer;
    private byte[] m_bRxBuffer;
    private GCHandle m_pRxBuffer;

    /**
     * Initializes the RC632 object
     * @param pBal Communication channel
     * @param wTxBufferSize TX buffer size
     * @param wRxBufferSize RX buffer size
     */
    public Status_t Init(Bal.Generic pBal, int wTxBufferSize, int wRxBufferSize)
    {
        // Each size grows by one unless it is already 65535, which keeps it in ushort range for
        // the later cast; for example 256 becomes a 257-byte array with 257 passed as the size,
        // while 65535 stays 65535.
        if (wTxBufferSize < 65535)
        {
            wTxBufferSize++;
        }
        
        if (wRxBufferSize < 65535)
        {
            wRxBufferSize++;
        }
        
        m_bTxBuffer = new byte[wTxBufferSize];
        m_bRxBuffer = new byte[wRxBufferSize];
        
        m_pTxBuffer = GCHandle.Alloc(m_bTxBuffer, GCHandleType.Pinned);
        m_pRxBuffer = GCHandle.Alloc(m_bRxBuffer, GCHandleType.Pinned);
        
        // Element 0 is passed by ref so the native routine fills the pinned struct in place,
        // together with both buffer addresses and their adjusted sizes.
        return (Status_t)phhalHw_Rc632_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)), pBal.m_pDataParams, m_pTxBuffer.AddrOfPinnedObject(), (ushort)wTxBufferSize, m_pRxBuffer.AddrOfPinnedObject(), (ushort)wRxBufferSize);
    }


    /**
     * Loads a key into the reader chip.
     * @param pKey Key to be loaded.
     */
    public Status_t Cmd_LoadKey(byte[] pKey)
    {
        return (Status_t)phhalHw_Rc632_Cmd_LoadKey(m_pDataParams, pKey);
    }

    public Status_t Cmd_Receive(int wOption, out byte[] pRxBuffer)
    {
        Status_t status;
        ushort wRxLength = 0;
        IntPtr pD = IntPtr.Zero;
        
        // The native call returns a pointer to the received data and its length rather than
        // filling a caller-supplied array.
        status =  (Status_t)phhalHw_Rc632_Cmd_Receive(m_pDataParams, (ushort) wOption, ref pD, ref wRxLength);

        // Data is copied out into a fresh managed array; when the pointer is null or the length is
        // zero, the caller gets null while the status is still returned.
        if (pD != IntPtr.Zero && wRxLength > 0)
        {
            pRxBuffer = new byte[wRxLength];
            Marshal.Copy(pD, pRxBuffer, 0, wRxLength);
        }
        else
        {
            pRxBuffer = null;
        }
        return status;
    }

    /**
     * Calculates the CRC for the given data.
     * @param pData Data on which the CRC shall be calculated.
     * @param wDataLength Length of the data.
     * @param pCrcResult Calculated CRC.
     */
    public Status_t Cmd_CalcCrc(byte[] pData, ushort wDataLength, ref ushort pCrcResult)
    {
        return (Status_t)phhalHw_Rc632_Cmd_CalcCrc(m_pDataParams, pData, wDataLength, ref pCrcResult);
    }

/**
     * Transmits a data buffer to a remote transceiver.
     * @param wOption Options for the transmit command.
     * @param pTxBuffer Provided buffer to transmit
     */
    public Status_t Cmd_Transmit(int wOption, byte[] pTxBuffer)
    {
        ushort wTxLength = 0;

        // A null buffer is passed on with length 0 instead of failing on Length.
        if (pTxBuffer != null)
        {
            wTxLength = (ushort)pTxBuffer.Length;
        }
		
        return (Status_t)phhalHw_Rc632_Cmd_Transmit(m_pDataParams, (ushort) wOption, pTxBuffer, wTxLength);
    }

    public Status_t Cmd_WriteE2(int wAddress, byte[] pData, byte bLength)
    {
        return (Status_t)phhalHw_Rc632_Cmd_WriteE2(m_pDataParams, (ushort)wAddress, pData, bLength);
    }

    public Status_t Cmd_ReadE2(int wAddress, int wNumBytes, out byte[] pData)
    {
        //A byte count of zero reads 256 bytes
        if (wNumBytes == 0)
        {
            pData = new byte[256];
        }
        else
        {
            pData = new byte[wNumBytes];
        }
        // The caller's wNumBytes, including 0, goes to the native call unchanged; only the array
        // size was adjusted above.
        return (Status_t)phhalHw_Rc632_Cmd_ReadE2(m_pDataParams, (ushort)wAddress, (ushort)wNumBytes, pData);
    }

    public Status_t Cmd_LoadConfig(int wEEAddress)
    {
        return (Status_t)phhalHw_Rc632_Cmd_LoadConfig(m_pDataParams, (ushort)wEEAddress);
    }

    public Status_t Cmd_LoadKeyE2(byte bKeyNo)
    {
        return (Status_t)phhalHw_Rc632_Cmd_LoadKeyE2(m_pDataParams, bKeyNo);
    }
    
    public DataParams_t DataParams
    {
        // Because DataParams_t is a value type this returns a copy, so changing a field of the
        // result leaves the pinned element untouched until it is assigned back through the setter.
        get => m_DataParamsInt[0];
        set => m_DataParamsInt[0] = value;
    }

    public Rc632()
    {
        // The array is pinned at construction, so its address stays fixed for the object's life.
        m_DataParamsInt = new DataParams_t[1];
        m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
    }

    ~Rc632()
    {
        // The handle is freed only if it was allocated, which unpins the array so the garbage
        // collector can move and reclaim it.
        if(m_pDataParamsInt.IsAllocated)
        {
            m_pDataParamsInt.Free();
        }
    }
}
