/*
 * A WPF value converter that XAML can use directly as a markup extension. Convert passes non-empty
 * strings to HexStringConverter.StringToUInt with the spacer mask. ConvertBack reads a decimal
 * ushort and formats it with UShortToString2 using the same mask.
 */
using System;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using GALRENIA.Resources;
using GALRENIA.Log;
namespace GALRENIA.Modules.ModuleMfp
{
    public class HexDecimalConverter : MarkupExtension, IValueConverter
    {

        #region Class members
        // Lazily created singleton instance of HexDecimalConverter
        private static HexDecimalConverter m_converter;
        /// <summary>
        /// Every XAML use gets the same instance, created on the first call; the converter keeps no
        /// per-use fields.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (m_converter == null)
                m_converter = new HexDecimalConverter();
            return m_converter;
        }
        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
         
            string input = value as string;
            // Non-string values and null or empty strings become an empty string and never reach
            // HexStringConverter.
            if (string.IsNullOrEmpty(input))
                return string.Empty;
          return HexStringConverter.StringToUInt(input,MaskType.WithSpacers);
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string input = value as string;
            ushort value16;
            // Parses the text as a decimal number from 0 to 65535; null, non-numeric, negative or
            // larger input falls through to an empty string.
            if (ushort.TryParse(input, out value16))
            {
                return HexStringConverter.UShortToString2(value16, MaskType.WithSpacers);
            }
               
            return string.Empty;

        }

        #endregion
    }
}
