/*
 * A docked document page whose Title and CommandName carry the same "ICODE DNA Security Settings"
 * text. It keeps the Unity container it was built with and exposes a public inventory-data field
 * that other code can set.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System.Windows.Controls;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Interaction logic for ICodeDNASecuritySettings.xaml
    /// </summary>
    public partial class ICodeDNASecuritySettings : DocumentContent, IICodeCommand
    {
        private readonly IUnityContainer m_container;

        public ICodeInventoryData m_IcodeInvData;

        public ICodeDNASecuritySettings(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            Title = "ICODE DNA Security Settings";
        }

        #region IICodeCommand

        public string CommandName { get { return "ICODE DNA Security Settings"; } }

        #endregion       

        public void AssignValues()
        {
            ICodeInventoryData obj = m_IcodeInvData;
        }
    }
}
