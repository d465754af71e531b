/*
 * Turns a navigator entry's text into one of eight icon bitmaps for WPF data binding. The static
 * constructor builds every bitmap once for the type, and the eight static fields share them with
 * all instances. Convert only selects one by exact string match. ConvertBack throws, so the
 * converter serves one-way bindings only.
 */
namespace GALRENIA.Modules.Navigator
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Converts texts to icons.
    /// </summary>
    public class ImageConverter : IValueConverter
    {
        /// <summary>
        /// Set once in the static constructor and then only read, so every instance and every
        /// Convert call hands out the same BitmapImage objects.
        /// </summary>
        private static BitmapImage m_rwdImage;
        private static BitmapImage m_samImage;
        private static BitmapImage m_mfpImage;
        private static BitmapImage m_mfcImage;
        private static BitmapImage m_ulcImage;
        private static BitmapImage m_keyImage;
        private static BitmapImage m_desImage;
        private static BitmapImage m_isoImage;

        /// <summary>
        /// Converts a string to an icon.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as cast turns any non-string value, including null, into null, which matches no
            // case below.
            string convVal = value as string;

            // Matching is ordinal and case sensitive, so "reader" or "Reader " with a trailing
            // space gets no icon, and "Key Store" needs its inner space.
            switch (convVal)
            {
                case "Reader":
                    return m_rwdImage;
                case "SAM":
                    return m_samImage;
                case "Plus":
                    return m_mfpImage;
                case "Classic":
                    return m_mfcImage;
                case "Ultralight":
                    return m_ulcImage;
                case "Key Store":
                    return m_keyImage;
                case "DESFire EV1":
                    return m_desImage;
                case "ISOlayers":
                    return m_isoImage;
            }

            // Unknown text, null and non-string input all end here, so the binding target receives
            // null and shows no image.
            return null;
        }
        
        /// <summary>
        /// Not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A TwoWay binding that tries to push a value back from the target fails here.
            throw new System.NotSupportedException();
        }

        #region Private Methods

        /// <summary>
        /// Static constructor that prepaires the icons.
        /// </summary>
        static ImageConverter()
        {
            // The static constructor runs before first use. These relative URIs name the
            // GALRENIA.Resources assembly, so the files must be embedded there under
            // Images/navigator.
            m_rwdImage = new BitmapImage(new Uri("/GALRENIA.Resources;component/Images/navigator/rwd.png", UriKind.Relative));
            // If any of these constructors throws, the runtime wraps the exception in a
            // TypeInitializationException and the type stays unusable afterwards.
            m_samImage = new BitmapImage(new Uri("/GALRENIA.Resources;component/Images/navigator/sam.png", UriKind.Relative));
            m_mfpImage = new BitmapImage(new Uri("/GALRENIA.Resources;component/Images/navigator/MIFAREPlus.png", UriKind.Relative));
            m_mfcImage = new BitmapImage(new Uri("/GALRENIA.Resources;component/Images/navigator/MIFAREClassic.png", UriKind.Relative));
            m_ulcImage = new BitmapImage(new Uri("/GALRENIA.Resources;component/Images/navigator/MIFAREUltralight.png", UriKind.Relative));
            m_keyImage = new BitmapImage(new Uri("/GALRENIA.Resources;component/Images/navigator/key.png", UriKind.Relative));
            m_desImage = new BitmapImage(new Uri("/GALRENIA.Resources;component/Images/navigator/MIFAREDESFire.png", UriKind.Relative));
            m_isoImage = new BitmapImage(new Uri("/GALRENIA.Resources;component/Images/navigator/ISOlayers.png", UriKind.Relative));
        }

        #endregion
    }
}
