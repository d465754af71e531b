/*
 * WPF value converter that turns a HistoryStatus into one of three shared icons for the history
 * list. The images are loaded once from the resources assembly in the static constructor and
 * reused for every row; conversion is one-way only.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media.Imaging;
using GALRENIA.Resources;

namespace GALRENIA.History
{
    public class StatusConverter : IValueConverter
    {
        #region IValueConverter Members

        private static BitmapImage m_passImage;
        private static BitmapImage m_failImage;
        private static BitmapImage m_infoImage;
        private static BitmapImage m_chainImage;

        static StatusConverter()
        {
            m_passImage = new BitmapImage(new Uri(@"/GALRENIA.Resources;component/Images/OK.png", UriKind.Relative));
            m_failImage = new BitmapImage(new Uri(@"/GALRENIA.Resources;component/Images/Cancel.png", UriKind.Relative));
            m_infoImage = new BitmapImage(new Uri(@"/GALRENIA.Resources;component/Images/Info.png", UriKind.Relative));
            m_chainImage = new BitmapImage(new Uri(@"/GALRENIA.Resources;component/Images/Info.png", UriKind.Relative));
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing needs a HistoryStatus or its underlying int; null or another type throws
            // here.
            HistoryStatus status = (HistoryStatus)value;

            // Aliases such as Success or Error share the values of Ok and Fail and land in those
            // cases; Chaining shows the pass icon and InComplete_Byte the info icon.
            switch (status)
            {
                case HistoryStatus.Ok:
                    return m_passImage;

                case HistoryStatus.Fail:
                    return m_failImage;

                case HistoryStatus.Info:
                    return m_infoImage;

                case HistoryStatus.Chaining:
                    return m_passImage;

                case HistoryStatus.InComplete_Byte:
                    return m_infoImage;
            }

            // Any other number, such as one cast from an unlisted int, shows the fail icon.
            return m_failImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
        
    }
}
