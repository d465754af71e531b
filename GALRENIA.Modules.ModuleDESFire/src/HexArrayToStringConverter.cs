/*
 * A one-way WPF converter that turns a byte array into hex text through HexStringConverter with
 * mask x. As a markup extension it returns one shared instance, created on first use.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace GALRENIA.Modules.ModuleDESFire {
    public class HexArrayToStringConverter : MarkupExtension, IValueConverter {
		private static HexArrayToStringConverter m_converter;
		public override object ProvideValue(IServiceProvider serviceProvider) {
			if (m_converter == null) {
				m_converter = new HexArrayToStringConverter();
			}
			return m_converter;
		}

		//From DataModel
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value == null)
            {
                return string.Empty;
            }
            // Null gives an empty string above, and any non-null value must be a byte[], or the
            // cast throws.
            return GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(((byte[])value), Resources.MaskType.x);
        }
		//From View
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			return null;
                }
		
    }
}
