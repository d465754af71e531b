/*
 * WPF converter between hex text and the characters it encodes. Convert turns each two-digit hex
 * pair into a character, and ConvertBack writes each character as lowercase hex after a "0x"
 * prefix, so "0x4142" converts to "AB" and back to "0x4142".
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Windows.Markup;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleSam
{
    public class HexASCiiConverter : IValueConverter
    {        
        public object Convert(object value,
                Type targetType,
                    object parameter,
                        System.Globalization.CultureInfo culture)
        {
            string hexString = value as string;
            // Null, non-string and empty values all display as an empty string.
            if (string.IsNullOrEmpty(hexString))
                return string.Empty;

            if (!HexStringConverter.IsHexString(hexString))
                return hexString;

            return (hexString.StartsWith("0x"))
                ? HexToASCII(hexString.Remove(0, 2))
                : HexToASCII(hexString);
        }

        public object ConvertBack(object value,
                Type targetType,
                    object parameter,
                        System.Globalization.CultureInfo culture)
        {            
            return ASCIIToHex((string)value);
        }

        private string HexToASCII(string hexString)
        {
            StringBuilder ascii = new StringBuilder();
            // The loop stops at the last full pair, so an odd trailing digit is dropped, and "414"
            // gives "A".
            for (int i = 0; i <= hexString.Length - 2; i += 2)
            {
                ascii.Append(System.Convert.ToString(System.Convert.ToChar(int.Parse(
                    hexString.Substring(i, 2), 
                        System.Globalization.NumberStyles.HexNumber))));
            }
            return ascii.ToString();
        }

        private string ASCIIToHex(string asciiString)
        {
            string hexString = "0x";

            foreach (char c in asciiString)
            {
                int tmp = c;
                // The x2 format sets a minimum of two digits, so a character above 0xFF produces
                // more, e.g. code 256 gives "100".
                hexString += String.Format("{0:x2}", System.Convert.ToUInt32(tmp.ToString()));
            }

            return hexString;
        }
    }
}
