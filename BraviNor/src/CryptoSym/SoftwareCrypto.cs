/*
 * Wraps a native software symmetric-crypto routine whose state struct stays in a pinned
 * one-element array. The constructor pins the array, Init hands the native side a reference to its
 * element, and the finalizer releases the pin.
 */
namespace BraviNor.CryptoSym;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public class Sw : Generic
{
    public const byte DES_KEY_SIZE = 8;

    public const byte DES_BLOCK_SIZE = 8;

    public const byte AES_BLOCK_SIZE = 16;

    public const byte MAX_BLOCK_SIZE = 16;

    public const ushort PH_CRYPTOSYM_SW_KEY_BUFFER_SIZE = 32;

    private Sw.DataParams_t[] m_DataParamsInt;

    public Status_t Init(BraviNor.KeyStore.Generic pKeyStore)
    {
        IntPtr ptrIntPtr;
        // A null key store is passed to native code as IntPtr.Zero.
        if (pKeyStore != null)
        {
            ptrIntPtr = pKeyStore.m_pDataParams;
        }
        else
        {
            ptrIntPtr = IntPtr.Zero;
        }
        // The size comes from Marshal.SizeOf, so it reflects the Pack=1 layout below.
        return (Status_t)Sw.phCryptoSym_Sw_Init(ref this.m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(Sw.DataParams_t)), ptrIntPtr);
    }

    [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phCryptoSym_Sw_Init")]
    private static extern ushort phCryptoSym_Sw_Init(ref Sw.DataParams_t pDataParams, ushort wSizeOfDataParams, IntPtr pKeyStoreDataParams);

    public Sw()
    {
        this.m_DataParamsInt = new Sw.DataParams_t[0x1];
        // Pinning keeps the element's address fixed while the object lives.
        this.m_pDataParamsInt = GCHandle.Alloc(this.m_DataParamsInt, GCHandleType.Pinned);
    }

    ~Sw()
    {
        // Free throws on an unallocated handle, hence the check.
        if (this.m_pDataParamsInt.IsAllocated)
        {
            this.m_pDataParamsInt.Free();
        }
    }

    /// <summary>
    /// Pack=1 leaves no padding between fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=0x1)]
    public struct DataParams_t
    {
        /// <summary>
        /// Size=0x10 reserves 16 bytes inline, matching MAX_BLOCK_SIZE.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size=0x10)]
        [UnsafeValueType]
        public struct IvBuffer
        {
            public byte FixedElementField;
        }
        
        /// <summary>
        /// Size=0x20 reserves 32 bytes, matching PH_CRYPTOSYM_SW_KEY_BUFFER_SIZE.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size=0x20)]
        [UnsafeValueType]
        public struct KeyBuffer
        {
            public byte FixedElementField;
        }

        public ushort Id;
        
        public IntPtr pKeyStoreDataParams;
        
        public Sw.DataParams_t.KeyBuffer pKey;
        
        public Sw.DataParams_t.IvBuffer IV;
        
        public ushort wKeyType;
        
        public ushort wKeepIV;
    }

    /// <summary>
    /// Get returns a copy of the struct; changes persist only through set.
    /// </summary>
    private Sw.DataParams_t DataParams
    {
        get
        {
            return this.m_DataParamsInt[0x0];
        }
        set
        {
            this.m_DataParamsInt[0x0] = value;
        }
    }
}
