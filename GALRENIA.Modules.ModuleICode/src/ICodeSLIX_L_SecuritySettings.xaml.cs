/*
 * Document pane for the SLI(X)-L security settings command, built with the Unity container and
 * identified by a fixed command name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Schema;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleRwd.Core;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Interaction logic for ICodeSLIX_L_SecuritySettings.xaml
    /// </summary>
    public partial class ICodeSLIX_L_SecuritySettings : DocumentContent, IICodeCommand
    {
        #region Fields

        /// <summary>
        /// Public field that the constructor leaves null.
        /// </summary>
        public ICodeInventoryData m_IcodeInvData = null;
        private readonly IUnityContainer m_container;
        #endregion
        public ICodeSLIX_L_SecuritySettings(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // The title and CommandName use the same text as this command's node in the command
            // tree.
            this.Title = "ICODE SLI(X)-L Security Settings";
        }
        #region IICodeCommand Members
        public string CommandName
        {
            get { return "ICODE SLI(X)-L Security Settings"; }
        }
        #endregion
        public void AssignValues()
        {
        }
    }
}
