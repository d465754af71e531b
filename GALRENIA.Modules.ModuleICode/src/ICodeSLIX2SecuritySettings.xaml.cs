using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Interaction logic for ICodeSLIX2SecuritySettings.xaml: passwords, page protection, privacy,
    /// destroy, extended system information and signature of an ICODE SLIX2 tag.
    /// </summary>
    public partial class ICodeSLIX2SecuritySettings : DocumentContent, IICodeCommand
    {
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Title and CommandName hold the same string as the tree node in ICodeCommandsDatabase.
        /// </summary>
        public ICodeSLIX2SecuritySettings(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "ICODE SLIX2 Security Settings";
        }

        #region IICodeCommand Members

        public string CommandName
        {
            get { return "ICODE SLIX2 Security Settings"; }
        }

        #endregion
    }
}
