using System.Windows.Media;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// One entry of the software key store: a key number and type with three key versions (A, B
    /// and C), of which one is selected. The command models read the selected key and version and
    /// hand them to the reader library's key store.
    /// </summary>
    public interface IKeyStoreSWModel
    {
        #region Instance Properties

        byte KeyNr { get; }

        /// <summary>
        /// One of the key type names of KeyStoreSWModel.KeyTypes, e.g. "AES 128".
        /// </summary>
        string KeyType { get; }

        byte Va { get; }

        byte Vb { get; }

        byte Vc { get; }

        /// <summary>
        /// The version number (Va, Vb or Vc) of the selected key version.
        /// </summary>
        byte SelectedKeyVersion { get; }

        /// <summary>
        /// The key bytes of the selected key version.
        /// </summary>
        byte[] SelectedKey { get; }

        /// <summary>
        /// The keys of the three versions as hex text.
        /// </summary>
        string KeyVersionA { get; }

        string KeyVersionB { get; }

        string KeyVersionC { get; }

        /// <summary>
        /// Transparent unless that version is the selected one.
        /// </summary>
        Brush KeyVersionASelectedColor { get; }

        Brush KeyVersionBSelectedColor { get; }

        /// <summary>
        /// Marks set by the SAM commands on the version a host authentication used.
        /// </summary>
        Brush KeyStatusBackgroundColorVA { get; set; }

        Brush KeyStatusBackgroundColorVB { get; set; }

        Brush KeyStatusBackgroundColorVC { get; set; }

        #endregion
    }
}
