/*
 * A WPF value converter that shows a text as hex digits and turns edited hex digits back into
 * text. Convert writes each character's code as hex, and ConvertBack decodes pairs of hex digits
 * when HexStringConverter accepts the input. One shared instance serves every XAML use.
 */
using System;
using System.Text;
using System.Globalization;
using System.Windows.Markup;
using System.Windows.Data;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleDESFire
{
    [ValueConversion(typeof(string), typeof(string))]
    public class ASCiiHexConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Shared by every XAML use of this markup extension, created on the first ProvideValue
        /// call.
        /// </summary>
        private static ASCiiHexConverter m_converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (m_converter == null)
            {
                m_converter = new ASCiiHexConverter();
            }

            return m_converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a string throws here; null gives an empty string.
            return ASCIIToHex((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringValue = value as string;

            // Null, empty or non-string input gives an empty string.
            if ( string.IsNullOrEmpty(stringValue) )
            {
                return string.Empty;
            }
            else if (!HexStringConverter.IsHexString(stringValue))
            {
                // Text the hex check rejects is passed back unchanged.
                return stringValue;
            }

            // A leading "0x" is dropped before decoding, so "0x4142" gives "AB".
            return HexToASCII(stringValue.StartsWith("0x") ? stringValue.Remove(0, 2) : stringValue);
        }

        private string HexToASCII(string hexString)
        {
            StringBuilder sb = new StringBuilder();
            // Reads two digits per step, so a trailing odd digit is not read: "414" gives "A".
            for (int i = 0; i <= hexString.Length - 2; i += 2)
            {
                sb.Append(System.Convert.ToString(System.Convert.ToChar(Int32.Parse(hexString.Substring(i, 2),
                    System.Globalization.NumberStyles.HexNumber))));
            }
            return sb.ToString();
        }

         private string ASCIIToHex(string asciiString)
        {
            string hexOutput = "";
            if (asciiString == null)
                return hexOutput;
            foreach (char c in asciiString)
            {
                int tmp = c;
                // Each character code is written as at least two lowercase hex digits, so "AB"
                // gives "4142".
                hexOutput += String.Format("{0:x2}", (uint)System.Convert.ToUInt32(tmp.ToString()));
            }
            return hexOutput;
        }
    }
}
