using System.Text;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public static class Utilities
    {
        /// <summary>
        /// Converts each byte to two uppercase hex digits with no separator. The high nibble comes
        /// first, so 0x4A gives "4A" and an empty array gives "".
        /// </summary>
        public static string ByteArrayToHexString(byte[] Bytes)
        {
            StringBuilder Result = new StringBuilder();
            string HexAlphabet = "0123456789ABCDEF";
            Result = new StringBuilder();
            foreach (byte B in Bytes)
            {
                Result.Append(HexAlphabet[(int)(B >> 4)]);
                Result.Append(HexAlphabet[(int)(B & 0xF)]);
            }
            return Result.ToString();
        }
    }
}
