/*
 * Markup extension and one-way value converter that turns a bound value into an int, and XAML
 * receives it as a single shared instance.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace GALRENIA.Modules.ModuleSam
{
    public class WidthConverter : MarkupExtension, IValueConverter
    {
        private static WidthConverter m_converter;
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Lazily creates the one static instance that every XAML use receives.
            if (m_converter == null)
                m_converter = new WidthConverter();

            return m_converter; 
        }

        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;

            int length = 0;
            try
            {
                // Accepts numbers and numeric strings, and doubles round to the nearest even
                // integer, so 2.5 gives 2 and 3.5 gives 4.
                length = System.Convert.ToInt32(value);
            }
            catch (Exception)
            {
                // Values that cannot be parsed or are out of range return Binding.DoNothing, which
                // leaves the target unchanged.
                return Binding.DoNothing;
            }
            return length;
        }

        // No need to implement converting back on a one-way binding 
        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        { return null; }
    }
}
