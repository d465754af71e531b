using System;
using System.Windows.Data;
using System.Windows.Markup;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Markup extension and value converter that shows a byte array (the UID, ATQA and ATS in the
    /// card lists) as hex text.
    /// </summary>
    public class HexArrayToStringConverter : MarkupExtension, IValueConverter
    {
        private static HexArrayToStringConverter m_converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (m_converter == null)
                m_converter = new HexArrayToStringConverter();
            return m_converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            byte[] bytes = value as byte[];
            return bytes == null ? string.Empty : HexStringConverter.ByteArrayToString(bytes);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
