/*
 * Converts between a string of hex digits and the text whose character codes those digits spell,
 * for use in WPF bindings. Convert decodes each pair of hex digits into one character, and
 * ConvertBack encodes each character as lowercase hex. XAML use goes through ProvideValue, which
 * hands out a single shared instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows.Markup;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleICode
{
    public class HexASCiiConverter : MarkupExtension, IValueConverter
    {
        private static HexASCiiConverter m_converter;
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The instance is created on the first call and then reused by every later XAML use.
            if (m_converter == null)
            {
                m_converter = new HexASCiiConverter();
            }
            return m_converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string hexdata = value as string;
            // A non-string value also ends up here, because the as-cast yields null.
            if (String.IsNullOrEmpty(hexdata))
            {
                return string.Empty;
            }
            else if (!HexStringConverter.IsHexString(hexdata))
            {
                return hexdata;
            }
            else
            {
                // Only a lowercase "0x" prefix is stripped. For example, "0x4142" becomes "4142",
                // which HexToASCII turns into "AB".
                return this.HexToASCII(hexdata.StartsWith("0x") ? hexdata.Remove(0, 2) : hexdata);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.ASCIIToHex((string)value);
        }

        private string HexToASCII(string hexString)
        {
            StringBuilder result = new StringBuilder();
            // The loop steps two digits at a time, so with an odd digit count the last digit is
            // left out: "414" gives "A".
            for (int i = 0; i <= hexString.Length - 2; i += 2)
            {
                result.Append(System.Convert.ToString(System.Convert.ToChar(int.Parse(hexString.Substring(i, 2),
                  System.Globalization.NumberStyles.HexNumber))));
            }

            return result.ToString();
        } 

        private string ASCIIToHex(string asciiString)
        {
            string hex = "";
            foreach (char letter in asciiString)
            {
                int value = System.Convert.ToInt32(letter);
                // For example, 'A' has code 65 and is formatted as "41". A code above 0xFF yields
                // more than two digits, so the output can't always be split back into pairs.
                hex += String.Format("{0:x2}", System.Convert.ToUInt32(value.ToString()));
            }
            return hex;
        }
    }
}
