using System.Windows.Controls;
using GALRENIA.Modules.KeyStore.Core;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// The "Key Store" page's toolbar.
    /// </summary>
    public partial class ModuleKeyStoreToolBarView : UserControl, IModuleKeyStoreToolBarView
    {
        public ModuleKeyStoreToolBarView()
        {
            InitializeComponent();
        }

        public IModuleKeyStoreToolBarPresenterModel Model
        {
            set { DataContext = (value as ModuleKeyStoreToolBarPresenterModel).KeystoreModel; }
        }
    }
}
