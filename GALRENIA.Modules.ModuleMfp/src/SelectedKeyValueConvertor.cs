/*
 * WPF value converter that can also be used directly as a XAML markup extension. It turns a key
 * store item into the key version chosen by its SelectedKeyVersion: 0 gives A, 1 gives B, 2 gives
 * C, and any other number falls back to A. A null value becomes an empty string, and converting
 * back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using GALRENIA.Modules.KeyStore;

// SelectedKeyValueConvertor
namespace GALRENIA.Modules.ModuleMfp
{
    public class SelectedKeyValueConvertor : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// ProvideValue creates this instance on first use and hands the same one to every later
        /// XAML reference.
        /// </summary>
        private static SelectedKeyValueConvertor m_converter = null;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (m_converter == null)
            {
                m_converter = new SelectedKeyValueConvertor();
            }

            return m_converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // A non-null value that is not an IKeyStoreSWModel throws InvalidCastException here.
            IKeyStoreSWModel KeyVersionItem = (IKeyStoreSWModel)value;
            switch (KeyVersionItem.SelectedKeyVersion)
            {
                case 0:
                    return KeyVersionItem.KeyVersionA;
                case 1:
                    return KeyVersionItem.KeyVersionB;
                case 2:
                    return KeyVersionItem.KeyVersionC;
                default:
                    return KeyVersionItem.KeyVersionA;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
