/*
 * Maps a navigator entry's text to an icon bitmap for data binding, using the same keys and image
 * files as the other two converters. The static constructor loads all eight bitmaps into static
 * fields before first use. Convert picks one by exact string match, and ConvertBack is rejected.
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
    public class ImageSelectedConverter : IValueConverter
    {
        /// <summary>
        /// Shared by all instances of this converter and written only once, in the static
        /// constructor.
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
            // Null or non-string input becomes null here and matches no case.
            string convVal = value as string;

            // Case-sensitive exact match: "ISOlayers" returns m_isoImage, but "ISOLayers" or
            // "Ultra light" falls through.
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

            // Unmatched or non-string input returns null, leaving the target without an image.
            return null;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings that push values back from the target fail here with NotSupportedException.
            throw new System.NotSupportedException();
        }

        #region Private Methods

        /// <summary>
        /// Static constructor that prepaires the icons.
        /// </summary>
        static ImageSelectedConverter()
        {
            // Loaded once, before first use. The relative URIs point into the GALRENIA.Resources
            // assembly, which must embed these files under Images/navigator.
            m_rwdImage = new BitmapImage(new Uri("/GALRENIA.Resources;component/Images/navigator/rwd.png", UriKind.Relative));
            // If any load throws, the runtime reports a TypeInitializationException and this
            // converter type stays unusable.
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
