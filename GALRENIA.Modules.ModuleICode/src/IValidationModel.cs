/*
 * Declares a validation result struct, a page selector enum, and byte-backed enums whose values
 * equal NFC Forum TLV type bytes and NDEF type name format codes.
 */
namespace GALRENIA.Modules.ModuleICode
{
    public struct ValidationDataProvider
    {
        /// <summary>
        /// Reference field, so copying the struct copies only the reference and the copies share
        /// one array.
        /// </summary>
        public byte[] data;
        public bool IsValid;
    }

    public enum LockBytesPage
    {
        PageX02,
        PageXE2,
        PageXE0
    };

    /// <summary>
    /// Byte-backed, so a raw tag byte casts straight to this type; an unlisted byte still casts but
    /// matches no named member.
    /// </summary>
    public enum TLV_BLOCK_NAME : byte
    {
        Null_TLV = 0x00,
        Lock_Control_TLV = 0x01,
        Memory_Control_TLV = 0x02,
        Ndef_Message_TLV = 0x03,
        Proprietory_TLV = 0xFD,
        Terminator_TLV = 0xFE
    };

    public enum TYPENAMEFORMAT : byte
    {
        Empty = 0x00,
        NfcWellKnownType = 0x01,
        Rfc2046 = 0x02,
        Rfc3986 = 0x03,
        NfcExternalType = 0x04,
        Unknown = 0x05,
        Unchanged = 0x06,
        Reserved = 0x07
    };
}
