using System.Windows.Controls;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// Picks a key store entry and one of its versions. A page binds ItemsSource to its copy of the
    /// store and SelectedItem to its selected key; the version buttons select the version on the
    /// entry.
    /// </summary>
    public partial class KeySelectorCtrl : ComboBox
    {
        public KeySelectorCtrl()
        {
            InitializeComponent();
        }
    }
}
