/*
 * Adds the key store editor to the navigator: the constructor gives itself to the view, whose
 * Model setter takes KeystoreModel as the data context, and then adds itself to the page manager's
 * pages as "Key Store" for the MIFARE product.
 */
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// The navigator's "Key Store" page: the key store editor.
    /// </summary>
    public class ModuleKeyStorePresenterModel : IModuleKeyStorePresenterModel, IPage
    {
        private readonly IModuleKeyStoreView m_view;
        private readonly KeystoreModel m_keystoreModel;

        public ModuleKeyStorePresenterModel(IModuleKeyStoreView view, IPageManager pageManager, KeystoreModel keystoreModel)
        {
            m_view = view;
            m_keystoreModel = keystoreModel;
            // m_keystoreModel must be assigned before this line, because the view's Model setter
            // reads KeystoreModel at once.
            m_view.Model = this;
            pageManager.Pages.Add(this);
        }

        public KeystoreModel KeystoreModel
        {
            get { return m_keystoreModel; }
        }

        #region IPage Members

        public string ID
        {
            get { return "Key Store"; }
        }

        public float Position
        {
            get { return 100; }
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
