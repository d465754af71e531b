/*
 * Document pane exposed under the fixed command name "KeyStore", whose constructor only loads its
 * XAML and does not keep the container passed in, and whose LastActivationTime is a plain stored
 * value that callers set and read.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;
using Keystore = GALRENIA.Modules.KeyStore.KeystoreModel;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// Interaction logic for RwdKeyStore.xaml
    /// </summary>
    public partial class RwdKeyStore : DocumentContent, IRwdCommand
    {
        public RwdKeyStore(IUnityContainer container)
        {
            InitializeComponent();
        }

        #region IRwdCommand Members
        public string CommandName
        {
            get { return "KeyStore"; }
        }

        public System.DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion
    }
}
