using System;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The hex string conversions that the models and DAOs put their ArgumentMap data through.
    /// </summary>
    public class HexStringConverterTests
    {
        /// <summary>
        /// The prefix and spaces are skipped in either case, an odd digit count is padded with a
        /// zero, and bytes come back with or without the prefix.
        /// </summary>
        [Fact]
        public void HexStringToBytesAndBack()
        {
            byte[] data = { 0x00, 0x0A, 0xFF };

            Assert.Equal(new byte[] { 0x01, 0xAB, 0xCD }, "0x01 ab CD".StringToByteArray());
            Assert.Equal(new byte[] { 0xAB, 0xC0 }, HexStringConverter.StringToByteArray("ABC"));
            Assert.Equal("0x000AFF", data.ByteArrayToString());
            Assert.Equal("000AFF", data.ByteArrayToString2());
            Assert.Equal(data, HexStringConverter.StringToByteArray(data.ByteArrayToString2(), MaskType.HexString));
        }

        /// <summary>
        /// The label masks convert as hex, the number mask as decimal, the string mask one byte a
        /// character.
        /// </summary>
        [Fact]
        public void MasksChooseTheConversion()
        {
            Assert.Equal("0AFF", HexStringConverter.ByteArrayToString2(new byte[] { 0x0A, 0xFF }, MaskType.Base16));
            Assert.Equal(0x10, "10".StringToUShort(MaskType.GuessFormat | MaskType.Numbers));
            Assert.Equal(0x10, "10".StringToInt(MaskType.Int | MaskType.Numbers));
            Assert.Empty(HexStringConverter.StringToByteArray("", MaskType.Unsecure));
            Assert.Equal(200, HexStringConverter.StringToByte("200", MaskType.Number));
            Assert.Equal("10", HexStringConverter.ByteToString(0x0A, MaskType.Number));
            Assert.Equal("256", new byte[] { 0x01, 0x00 }.ByteArrayToString2(MaskType.Number));
            Assert.Equal(new byte[] { 0x41, 0x42 }, "AB".StringToByteArray(MaskType.String));
        }

        [Fact]
        public void MalformedHexStringIsRefused()
        {
            Assert.False(HexStringConverter.IsHexString("0x1G"));
            Assert.Equal(0, HexStringConverter.StringToByte("ZZ"));
            Assert.Throws<IndexOutOfRangeException>(() => HexStringConverter.StringToByteArray("0xZZ"));
        }
    }
}
