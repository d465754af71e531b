/*
 * A one-way converter that inverts a nullable bool for binding, with a single shared instance.
 */
using System;
using System.Windows.Markup;
using System.Windows.Data;

namespace GALRENIA.Modules.ModuleDESFire
{
    [ValueConversion(typeof(bool?), typeof(bool?))]
    public class UseRndC_Converter : MarkupExtension, IValueConverter
    {
        private static UseRndC_Converter m_converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (m_converter == null)
            {
                m_converter = new UseRndC_Converter();
            }

            return m_converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null gives false.
            if (value == null)
                return false;

            bool? b = value as bool?;

            // True gives false. False, or a value that is not a bool, gives true.
            return (!(b == true));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always returns null, so the target is not written back.
            return null;
        }
    }
}
