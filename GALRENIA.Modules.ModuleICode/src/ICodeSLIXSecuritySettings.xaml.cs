using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Interaction logic for ICodeSLIXSecuritySettings.xaml: random number and the EAS/AFI
    /// password of an ICODE SLIX tag.
    /// </summary>
    public partial class ICodeSLIXSecuritySettings : DocumentContent, IICodeCommand
    {
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Title and CommandName hold the same string as the tree node in ICodeCommandsDatabase.
        /// </summary>
        public ICodeSLIXSecuritySettings(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "ICODE SLIX Security Settings";
        }

        #region IICodeCommand Members

        public string CommandName
        {
            get { return "ICODE SLIX Security Settings"; }
        }

        #endregion
    }
}
