/*
 * A one-way WPF converter that turns a single byte into hex text through HexStringConverter with
 * mask x. As a markup extension it hands out one shared instance, created on first use.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace GALRENIA.Modules.ModuleDESFire {
    public class ByteValueToStringConverter : MarkupExtension, IValueConverter {
		/// <summary>
		/// Lazily created on the first ProvideValue and reused by every later XAML use.
		/// </summary>
		private static ByteValueToStringConverter m_converter;
		public override object ProvideValue(IServiceProvider serviceProvider) {
			if (m_converter == null) {
				m_converter = new ByteValueToStringConverter();
			}
			return m_converter;
		}

		//From DataModel
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value == null)
            {
                return string.Empty;
            }
            // The value must be a boxed byte, because a boxed int or another type makes the
            // unboxing cast throw.
            return string.Format("{0}", GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteToString2(((byte)value), Resources.MaskType.x));

        }
		//From View
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			return null;
                }
		
    }
}
