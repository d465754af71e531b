using System;
using System.Runtime.InteropServices;

namespace BraviNor.KeyStore
{
    /// <summary>
    /// Key types of a key entry. Names that stand for the same type share its value. The EV2 ISO
    /// External Authenticate DAO formats entries as (KeyType)4 (two key TDEA, DESFire),
    /// (KeyType)5 (three key TDEA) and (KeyType)0 (AES-128); the other values keep clear of those,
    /// and INVALID is the out-of-range 0xFFFF the SAM host authentication model sends for no type.
    /// </summary>
    public enum KeyType
    {
        /// <summary>No key type.</summary>
        INVALID = 0xFFFF,
        /// <summary>MIFARE key: key A (6 bytes) or keys A and B (12 bytes).</summary>
        MIFARE = 0x0006,
        KEY_A = 0x0006,
        KEY_MIFARE_AB = 0x0006,
        MIFare = 0x0006,
        MIFARECRYPTO1 = 0x0006,
        /// <summary>Two key TDEA (16 bytes).</summary>
        DES2K3 = 0x0004,
        KT_DES = 0x0004,
        KT_3DES = 0x0004,
        KT_TDEA_DESFIRE = 0x0004,
        KEY_TDEA_DESFIRE = 0x0004,
        DES = 0x0004,
        TDEA = 0x0004,
        /// <summary>Three key TDEA (24 bytes).</summary>
        DES3K3 = 0x0005,
        KT_TKTDEA_ISO10116 = 0x0005,
        KEY_TDEA_ISO10116_3KEY = 0x0005,
        TDES = 0x0005,
        Key3TDEA = 0x0005,
        /// <summary>AES-128 (16 bytes).</summary>
        AES128 = 0x0000,
        KT_AES128 = 0x0000,
        KT_AES_ISO10116 = 0x0000,
        KEY_AES128 = 0x0000,
        KeyAES128 = 0x0000,
        /// <summary>AES-192 (24 bytes).</summary>
        AES192 = 0x0001,
        KT_AES192 = 0x0001,
        KEY_AES192 = 0x0001,
        KeyAES192 = 0x0001
    }

    /// <summary>
    /// Generic KeyStore Component of Reader Library Framework. Must be inherited by a storage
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

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phKeyStore_FormatKeyEntry(IntPtr pDataParams, UInt16 wKeyNo, UInt16 wNewKeyType);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phKeyStore_SetKeyAtPos(IntPtr pDataParams, UInt16 wKeyNo, UInt16 wPos, UInt16 wKeyType, byte[] pNewKey, UInt16 wNewKeyLength, UInt16 wNewKeyVersion);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phKeyStore_SetKey(IntPtr pDataParams, UInt16 wKeyNo, UInt16 wKeyVersion, UInt16 wKeyType, byte[] pNewKey, UInt16 wNewKeyLength, UInt16 wNewKeyVersion);

        #endregion

        #region Methods

        /// <summary>
        /// Clears key entry wKeyNo and gives it the type wNewKeyType.
        /// </summary>
        public Status_t FormatKeyEntry(int wKeyNo, KeyType wNewKeyType)
        {
            return (Status_t)phKeyStore_FormatKeyEntry(m_pDataParams, (UInt16)wKeyNo, (UInt16)wNewKeyType);
        }

        /// <summary>
        /// Stores pNewKey with version wNewKeyVersion at position wPos of key entry wKeyNo.
        /// </summary>
        public Status_t SetKeyAtPos(int wKeyNo, int wPos, KeyType wKeyType, byte[] pNewKey, int wNewKeyVersion)
        {
            return (Status_t)phKeyStore_SetKeyAtPos(m_pDataParams, (UInt16)wKeyNo, (UInt16)wPos, (UInt16)wKeyType, pNewKey, (UInt16)((pNewKey == null) ? 0 : pNewKey.Length), (UInt16)wNewKeyVersion);
        }

        /// <summary>
        /// Replaces the key of version wKeyVersion in key entry wKeyNo by pNewKey with version
        /// wNewKeyVersion.
        /// </summary>
        public Status_t SetKey(int wKeyNo, int wKeyVersion, KeyType wKeyType, byte[] pNewKey, int wNewKeyVersion)
        {
            return (Status_t)phKeyStore_SetKey(m_pDataParams, (UInt16)wKeyNo, (UInt16)wKeyVersion, (UInt16)wKeyType, pNewKey, (UInt16)((pNewKey == null) ? 0 : pNewKey.Length), (UInt16)wNewKeyVersion);
        }

        #endregion

        /// <summary>
        /// Number of key version pairs of each key entry: one, unless the storage holds more.
        /// </summary>
        public virtual Int32 m_wNumKeyVersionPairs
        {
            get { return 1; }
        }

        /// <summary>
        /// Component data parameters.
        /// </summary>
        public IntPtr m_pDataParams
        {
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }
    }
}
