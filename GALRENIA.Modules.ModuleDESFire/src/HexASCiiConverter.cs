/*
 * A WPF value converter, the reverse of ASCiiHexConverter: Convert decodes stored hex digits into
 * text for display, and ConvertBack encodes edited text as hex. Both directions use the same
 * helpers, and one instance is shared by every XAML use.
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
    public class HexASCiiConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Created on the first ProvideValue call and returned to every later one.
        /// </summary>
        private static HexASCiiConverter m_converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (m_converter == null)
            {
                m_converter = new HexASCiiConverter();
            }

            return m_converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringValue = value as string;

            // Null, empty or non-string values show as an empty string.
            if ( string.IsNullOrEmpty(stringValue) )
            {
                return string.Empty;
            }
            else if (!HexStringConverter.IsHexString(stringValue))
            {
                // Text the hex check rejects is shown as it is.
                return stringValue;
            }

            // A leading "0x" is dropped, so "0x4142" shows "AB".
            return HexToASCII(stringValue.StartsWith("0x") ? stringValue.Remove(0, 2) : stringValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
             // A value that is not a string throws here; null gives an empty string.
             return ASCIIToHex((string)value);
        }

       private string HexToASCII(string hexString)
       {
           StringBuilder sb = new StringBuilder();
           // Two digits per character; a trailing odd digit is not read, so "414" gives "A".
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
               // Each character code becomes at least two lowercase hex digits, so "AB" becomes
               // "4142".
               hexOutput += String.Format("{0:x2}", (uint)System.Convert.ToUInt32(tmp.ToString()));
           }
           return hexOutput;
       }
    }
}
