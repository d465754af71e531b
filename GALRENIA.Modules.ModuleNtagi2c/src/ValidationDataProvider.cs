/*
 * Holds enums shared across the module, plus a small struct pairing a byte array with a validity
 * flag.
 */
namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Values follow the NFC Forum TLV type bytes, so 0x03 marks an NDEF message and 0xFE ends the
    /// TLV area.
    /// </summary>
    public enum TLV_BLOCK_NAME : byte { Null_TLV = 0x00, Lock_Control_TLV = 0x01, Memory_Control_TLV = 0x02, Ndef_Message_TLV = 0x03, Proprietory_TLV = 0xFD, Terminator_TLV = 0xFE }

    /// <summary>
    /// Members count from 0, so UC6 is 6 and undefined is 7.
    /// </summary>
    public enum UseCase { UC0, UC1, UC2, UC3, UC4, UC5, UC6, undefined }

    public enum MemorySize { MS0, MS1, MS2, MS3, MS4, MS5, undefined }

    public enum LockBytesPage { PageX02, PageXE2, PageXE0, PageX24, PageX82, PageX28, PageX48 }

    public enum WindowName { NTAG203Page = 0, NTAG21xPage, Parent }

    /// <summary>
    /// Members count from 0, so SUCCESS, the last one, is 10.
    /// </summary>
    public enum UserConfigWrite { PWD, PACK, PWD_PACK, NO_PACK, NO_PWD, NO_TT, NO_TT_PWD, NO_TT_PACK, NO_PACK_PWD, NO_TT_PWD_PACK, SUCCESS }

    /// <summary>
    /// As a struct, a default instance has data null and IsValid false. Copying it copies the array
    /// reference, not the bytes.
    /// </summary>
    public struct ValidationDataProvider
    {
        public byte[] data;
        public bool IsValid;
    }

    /// <summary>
    /// Unlisted members count on from 1, so Rfc2046 is 2 and Reserved is 7. All eight values fit
    /// the 3-bit NDEF type name format field.
    /// </summary>
    public enum TYPENAMEFORMAT : byte
    {
        Empty = 0,
        NfcWellKnownType = 1,
        Rfc2046,
        Rfc3986,
        NfcExternalType,
        Unknown,
        Unchanged,
        Reserved
    }
}
