using System.Windows.Controls;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// The key store editor: every entry of the shared store, editable in place. The module
    /// documents create it in XAML, so it takes the running module's KeystoreModel itself.
    /// </summary>
    public partial class KeyStoreListView : UserControl
    {
        public KeyStoreListView()
        {
            InitializeComponent();
            if (KeystoreModel.Instance != null)
            {
                DataContext = KeystoreModel.Instance;
            }
        }
    }
}
