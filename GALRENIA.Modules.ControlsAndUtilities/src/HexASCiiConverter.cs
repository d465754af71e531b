using System;
using System.Windows.Markup;
using System.Windows.Data;
using System.Text;
using System.Globalization;

namespace GALRENIA.Modules.ControlsAndUtilities
{
    /// <summary>
    /// One shared instance is handed out to every XAML use, so the converter must hold no
    /// per-binding state.
    /// </summary>
    public class HexASCiiConverter : MarkupExtension, IValueConverter
    {
        #region Properties

        //private member
        private static HexASCiiConverter m_converter;

        #endregion

        #region Overriden methods

        //markup extension implementation
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (m_converter == null)
            {
                m_converter = new HexASCiiConverter();
            }

            return m_converter;
        }

        #endregion

        #region IValueConverter Members


        /// <summary>
        /// convert hexstring to ascii string
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string inputText = value as string;

            // Null, non-string and empty values all show as an empty string.
            if (string.IsNullOrEmpty(inputText)) return string.Empty;

            // Text that is not hex is shown unchanged rather than decoded.
            if (!Utilities.HexStringConverter.IsHexString(inputText))
            {
                return inputText;
            }
            // Only a lowercase "0x" prefix is removed.
            inputText = inputText.StartsWith("0x") ? inputText.Remove(0, 2) : inputText;

            //convert it
            return HexToASCII(inputText);
        }

        /// <summary>
        /// convert back ascii to a hex string
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //convert it
            return ASCIIToHex((string)value);
        }

        #endregion

        #region "helper methods"

        /// <summary>
        /// convert a hex string to ascii string
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        private string HexToASCII(string hexString)
        {
            StringBuilder asciiString = new StringBuilder();

            // Reads two hex digits per character; an odd final digit is dropped, so "414" gives
            // "A".
            for (int i = 0; i <= hexString.Length - 2; i += 2)
            {
                // Each byte becomes the char with that code, so bytes above 0x7f map to Latin-1
                // characters, not ASCII.
                asciiString.Append((System.Convert.ToString(System.Convert.ToChar(int.Parse(hexString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber)))));
            }

            return asciiString.ToString();
        }

        /// <summary>
        /// convert an ascii string to a hex string
        /// </summary>
        /// <param name="asciiString"></param>
        /// <returns></returns>
        private string ASCIIToHex(string asciiString)
        {
            string hex = "";

            // Each char becomes two lowercase hex digits, so "A" gives "41"; codes above 0xff give
            // more than two digits.
            foreach (char c in asciiString)
            {
                int tmp = c;
                // The char code is turned into text and parsed back, giving the same number.
                hex += String.Format("{0:x2}", System.Convert.ToUInt32(tmp.ToString()));
            }

            return hex;
        }

        #endregion
    }
}
