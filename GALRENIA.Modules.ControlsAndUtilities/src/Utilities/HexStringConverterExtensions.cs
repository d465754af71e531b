/*
 * Each method is a one-line pass-through: the receiver and mask go unchanged to the same-named
 * static HexStringConverter method, and its result comes back as is, so all parsing and formatting
 * rules and their errors belong to that class.
 */
using System;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ControlsAndUtilities.Utilities
{
    /// <summary>
    /// The HexStringConverter conversions in extension form, as the models call them
    /// (text.StringToByteArray(), data.ByteArrayToString2(MaskType.X)); the mask defaults to Hex.
    /// </summary>
    public static class HexStringConverterExtensions
    {
        /// <summary>
        /// As extension methods, these also accept a null receiver and pass it on; whatever follows
        /// is up to HexStringConverter.
        /// </summary>
        public static Byte[] StringToByteArray(this String str, MaskType maskType = MaskType.Hex)
        {
            return HexStringConverter.StringToByteArray(str, maskType);
        }

        public static Byte StringToByte(this String str, MaskType maskType = MaskType.Hex)
        {
            return HexStringConverter.StringToByte(str, maskType);
        }

        public static UInt16 StringToUShort(this String str, MaskType maskType = MaskType.Hex)
        {
            return HexStringConverter.StringToUShort(str, maskType);
        }

        public static Int32 StringToInt(this String str, MaskType maskType = MaskType.Hex)
        {
            return HexStringConverter.StringToInt(str, maskType);
        }

        /// <summary>
        /// The two byte-array methods differ only in which HexStringConverter method they call;
        /// neither adds formatting of its own.
        /// </summary>
        public static String ByteArrayToString(this Byte[] bytes, MaskType maskType = MaskType.Hex)
        {
            return HexStringConverter.ByteArrayToString(bytes, maskType);
        }

        public static String ByteArrayToString2(this Byte[] bytes, MaskType maskType = MaskType.Hex)
        {
            return HexStringConverter.ByteArrayToString2(bytes, maskType);
        }
    }
}
