using System;
using System.Runtime.InteropServices;
using BraviNor;
using BraviNor.palMifare;
using BraviNor.KeyStore;
using BraviNor.CryptoSym;
using BraviNor.CryptoRng;
using BraviNor.Hal;

namespace BraviNor.alMfNtag42XDna
{
  [ClassInterface(ClassInterfaceType.AutoDual)]
  public class Sw
  : Generic
  {
    /// <summary>
    /// The three lengths below size the fixed buffers in DataParams_t. Changing any of them shifts
    /// every later field and breaks the match with the native layout.
    /// </summary>
    private const byte AID_LENGTH = 3;
    private const byte IV_LENGTH = 16;
    private const byte SESSION_KEY_LENGTH = 24;

    /// <summary>
    /// Always a one-element array, so the struct lives on the heap and can be pinned. The native
    /// layer then keeps a stable address to it across calls.
    /// </summary>
    private DataParams_t[] m_DataParamsInt;

    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfNtag42XDna_Sw_Init")]
    private static extern ushort phalMfNtag42XDna_Sw_Init(
      ref DataParams_t m_pDataParams,
      ushort wSizeOfDataParams,
      nint pPalMifareDataParams,
      nint pKeyStoreDataParams,
      nint pCryptoDataParamsEnc,
      nint pCryptoDataParamsMac,
      nint pCryptoRngDataParams,
      nint pHalDataParams
    );

    /// <summary>
    /// Forwards the same arguments as the six-parameter overload below.
    /// </summary>
    [Obsolete("The intialization method has a parameter \"pTMIUtils\" which is not required. Use the another method.", false)]
    public Status_t Init(palMifare.Generic pPalMifare,
      KeyStore.Generic pKeyStore,
      CryptoSym.Generic pCryptoEnc,
      CryptoSym.Generic pCryptoMAC,
      CryptoRng.Generic pCryptoRng,
      TMIUtils pTMIUtils,
      Hal.Generic pHalparams
    ) {
      // Each null component becomes a null pointer rather than throwing. The size argument lets
      // the native side check that the managed struct matches its own.
      return (Status_t)phalMfNtag42XDna_Sw_Init(
        ref m_DataParamsInt[0],
        (ushort)Marshal.SizeOf(typeof(DataParams_t)),
        pPalMifare == null ? System.IntPtr.Zero : pPalMifare.m_pDataParams,
        pKeyStore == null ? System.IntPtr.Zero : pKeyStore.m_pDataParams,
        pCryptoEnc == null ? System.IntPtr.Zero : pCryptoEnc.m_pDataParams,
        pCryptoMAC == null ? System.IntPtr.Zero : pCryptoMAC.m_pDataParams,
        pCryptoRng == null ? System.IntPtr.Zero : pCryptoRng.m_pDataParams,
        pHalparams == null ? System.IntPtr.Zero : pHalparams.m_pDataParams
      );
    }

    public Status_t Init(palMifare.Generic pPalMifare,
      KeyStore.Generic pKeyStore,
      CryptoSym.Generic pCryptoEnc,
      CryptoSym.Generic pCryptoMAC,
      CryptoRng.Generic pCryptoRng,
      Hal.Generic pHalparams
    ) {
      return (Status_t)phalMfNtag42XDna_Sw_Init(
        ref m_DataParamsInt[0],
        (ushort)Marshal.SizeOf(typeof(DataParams_t)),
        pPalMifare == null ? System.IntPtr.Zero : pPalMifare.m_pDataParams,
        pKeyStore == null ? System.IntPtr.Zero : pKeyStore.m_pDataParams,
        pCryptoEnc == null ? System.IntPtr.Zero : pCryptoEnc.m_pDataParams,
        pCryptoMAC == null ? System.IntPtr.Zero : pCryptoMAC.m_pDataParams,
        pCryptoRng == null ? System.IntPtr.Zero : pCryptoRng.m_pDataParams,
        pHalparams == null ? System.IntPtr.Zero : pHalparams.m_pDataParams
      );
    }

    /// <summary>
    /// The driver must be built through this constructor before Init. The pinned handle it creates
    /// is what the native layer writes session state into.
    /// </summary>
    public Sw()
    {
      m_DataParamsInt = new DataParams_t[1];
      // Pinned so the garbage collector never moves the struct while native code holds its
      // address. The handle is released only by the finalizer.
      m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
    }

    /// <summary>
    /// The IsAllocated check keeps a second or partial cleanup from calling Free on an unallocated
    /// handle.
    /// </summary>
    ~Sw()
    {
      if(m_pDataParamsInt.IsAllocated)
      {
        m_pDataParamsInt.Free();
      }
    }

    /// <summary>
    /// Pack = 1 and the field order must mirror the native structure byte for byte. Reordering,
    /// adding or resizing a field corrupts every native read and write past that point.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct DataParams_t
    {
      public ushort wId;                                                                                        /**< Layer ID for this structure */
      public nint pPalMifareDataParams;                                                                         /**< Pointer to MIFARE parameter structure. */
      public nint pKeyStoreDataParams;                                                                          /**< Pointer to KeyStore parameter structure. */
      public nint pCryptoDataParamsEnc;                                                                         /**< Pointer to Crypto parameter structure (for encryption and decryption). */
      public nint pCryptoRngDataParams;                                                                         /**< Pointer to Crypto Rng parameter structure (for IV). */
      public nint pCryptoMACDataParams;                                                                         /**< Pointer to Crypto parameter structure (for MAC). */
      public nint pHalDataParams;                                                                               /**< Pointer to HAL parameter structure. */
      /// <summary>
      /// Sized by SESSION_KEY_LENGTH, which is 24 bytes.
      /// </summary>
      public fixed byte bSessionKey[SESSION_KEY_LENGTH];                                                        /** <Session Key used to initialize the Crypto parameter structure. */
      public byte bKeyNo;                                                                                       /**< Index of the current used Key */
      /// <summary>
      /// Sized by IV_LENGTH, which is 16 bytes.
      /// </summary>
      public fixed byte bIv[IV_LENGTH];                                                                         /** <Actual Initialization Vector */
      public byte bAuthMode;                                                                                    /**< Specifies the current session's authentication mode. */
      /// <summary>
      /// Sized by AID_LENGTH, which is 3 bytes.
      /// </summary>
      public fixed byte aAid[AID_LENGTH];                                                                       /**< AID of the current application */
      public byte bCryptoMethod;                                                                                /** <Specifies the cipher algorithm */
      public byte bWrappedMode;                                                                                 /** <Specifies, whether the command sequence handled within the wrapper is an authentication or not. */
      public ushort wCrc;                                                                                       /** <Used to store 16 bit CRC. */
      public uint dwCrc;                                                                                        /** <Used to store 32 bit CRC. */
      public ushort wAdditionalInfo;                                                                            /**< Additional info to the status code returned by internal functions. */
      public uint dwPayLoadLen;                                                                                 /** <Length of the payload. */
      public ushort wCmdCtr;                                                                                    /** <Command counter. */
      public fixed byte bTI[4];                                                                                 /** <Transaction identifier. */
      public fixed byte bSesAuthMACKey[16];                                                                     /**< Key used for Authentication MAC of the selected application */
      public fixed byte bKeySessionAuthMaster[16];                                                              /**< Session key obtained from -MAC configuration- CMD. */
      public fixed byte pUnprocByteBuff[16];                                                                    /**< Used to store the unprocessed bytes */
      public byte bNoUnprocBytes;                                                                               /**< To store the number of unprocessed bytes from earlier frame */
      public fixed byte bLastBlockBuffer[16];                                                                   /**< Last block buffer for intermediate buffering */
      public byte bLastBlockIndex;                                                                              /**< Last block index for intermediate buffering */
      public byte bShortLenApdu;                                                                                /**< Format of the ADPU as described in ISO 7816-4 */
      public byte bKeyType;                                                                                     /** <Crypto Key type */
    }

    /// <summary>
    /// The getter returns a copy of the struct. Changing fields on that copy has no effect until
    /// the whole struct is assigned back through the setter.
    /// </summary>
    public DataParams_t DataParams
    {
      get { return m_DataParamsInt[0]; }
      set { m_DataParamsInt[0] = value; }
    }

    /**
     * API to access 'wCmdCtr' member of the data parameter structure.
     */
    public unsafe ushort wCmdCtr
    {
      get
      {
        // The array is already pinned, so fixed only yields a typed pointer here. It does not move
        // anything.
        fixed(DataParams_t* pm_DataParamsInt = &m_DataParamsInt[0])
        {
          return pm_DataParamsInt->wCmdCtr;
        }
      }
      set
      {
        fixed (DataParams_t* pm_DataParamsInt = &m_DataParamsInt[0])
        {
          pm_DataParamsInt->wCmdCtr = value;
        }
      }
    }
  }
}
