/*
 * Turns a navigator entry's text into an icon bitmap, using the same eight keys and the same eight
 * image files as ImageConverter. The static constructor builds the bitmaps once, and static fields
 * share them with all instances. Convert only looks one up by exact string match, and ConvertBack
 * throws.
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
    public class ImageMouseOverConverter : IValueConverter
    {
        /// <summary>
        /// Assigned only in the static constructor, so repeated Convert calls read shared,
        /// already-built bitmaps.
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
            // A value that is not a string yields null here rather than an exception.
            string convVal = value as string;

            // Keys compare exactly: "Plus" returns m_mfpImage, while "plus", or "DESFire" without
            // " EV1", returns nothing.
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

            // Any unmatched or non-string input reaches this line and gives the target null, so no
            // icon appears.
            return null;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way use is possible, because writing a value back throws.
            throw new System.NotSupportedException();
        }

        #region Private Methods

        /// <summary>
        /// Static constructor that prepaires the icons.
        /// </summary>
        static ImageMouseOverConverter()
        {
            // Runs once, before the first Convert call. The icons resolve from the
            // GALRENIA.Resources assembly, which must contain these files under Images/navigator.
            m_rwdImage = new BitmapImage(new Uri("/GALRENIA.Resources;component/Images/navigator/rwd.png", UriKind.Relative));
            // An exception from any of these loads escapes as a TypeInitializationException, after
            // which every use of this type fails.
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
