using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// The "Key Store" page's toolbar: the key file, loaded and saved.
    /// </summary>
    public class ModuleKeyStoreToolBarPresenterModel : IModuleKeyStoreToolBarPresenterModel, IToolBar
    {
        private readonly IModuleKeyStoreToolBarView m_view;
        private readonly KeystoreModel m_keystoreModel;

        public ModuleKeyStoreToolBarPresenterModel(IModuleKeyStoreToolBarView view, IToolBarManager toolBarManager, KeystoreModel keystoreModel)
        {
            m_view = view;
            m_keystoreModel = keystoreModel;
            m_view.Model = this;
            toolBarManager.ToolBars.Add(this);
        }

        public KeystoreModel KeystoreModel
        {
            get { return m_keystoreModel; }
        }

        #region IToolBar Members

        public string ID
        {
            get { return "Key Store"; }
        }

        public object View
        {
            get { return m_view; }
        }

        public string Product
        {
            get { return "MIFARE"; }
        }

        #endregion
    }
}
