/*
 * The "Key Store" page, bound to the presenter's KeystoreModel rather than to the presenter.
 */
using System.Windows.Controls;
using GALRENIA.Modules.KeyStore.Core;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// The "Key Store" page.
    /// </summary>
    public partial class ModuleKeyStoreView : UserControl, IModuleKeyStoreView
    {
        public ModuleKeyStoreView()
        {
            InitializeComponent();
        }

        public IModuleKeyStorePresenterModel Model
        {
            // Only a ModuleKeyStorePresenterModel may be passed, because the as-cast gives null
            // for any other type.
            set { DataContext = (value as ModuleKeyStorePresenterModel).KeystoreModel; }
        }
    }
}
