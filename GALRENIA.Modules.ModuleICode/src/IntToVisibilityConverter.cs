using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace GALRENIA.Modules.ModuleICode
{
	/// <summary>
	/// Shows a bound int only when it is non-zero; any non-int value, including null, collapses the
	/// element.
	/// </summary>
	public class IntToVisibilityConverter : MarkupExtension, IValueConverter
    {
        private static IntToVisibilityConverter m_converter;

		/// <summary>
		/// Method to implement MarkupExtension ProvideValue.
		/// </summary>
		/// <param name="serviceProvider">
		/// Service Provider
		/// </param>
		/// <returns>
		/// Object returned
		/// </returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// Same shared-instance pattern as the hex converter; safe only while the converter
			// holds no state.
			if (m_converter == null)
			{
				m_converter = new IntToVisibilityConverter();
			}
			return m_converter;
		}

		/// <summary>
		/// Convert 
		/// </summary>
		/// <param name="value">
		/// Value to convert
		/// </param>
		/// <param name="targetType">
		/// Type of target
		/// </param>
		/// <param name="parameter">
		/// Parameter
		/// </param>
		/// <param name="culture">
		/// Culture
		/// </param>
		/// <returns>
		/// Object returned
		/// </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is int)
            {
                int val = (int)value;
                if (val == 0)
                {
                    return System.Windows.Visibility.Collapsed;
                }
                else
                {
                    return System.Windows.Visibility.Visible;
                }
            }
            else 
            {
                return System.Windows.Visibility.Collapsed;

            }
        }

		/// <summary>
		/// Convert back
		/// </summary>
		/// <param name="value">
		/// Value to convert
		/// </param>
		/// <param name="targetType">
		/// Type of target
		/// </param>
		/// <param name="parameter">
		/// Parameter
		/// </param>
		/// <param name="culture">
		/// Culture
		/// </param>
		/// <returns>
		/// Object returned
		/// </returns>
		/// <exception cref="NotImplementedException">
		/// NotImplementedExeption
		/// </exception>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// One-way converter: a TwoWay binding that writes back will throw.
			throw new NotImplementedException();
		}
	}
}
