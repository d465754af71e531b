/*
 * WPF document pane for SLI(X)-S security settings that is listed as an ICODE command. The
 * constructor stores the container and sets the pane title to the same text that CommandName
 * returns. AssignValues returns at once while m_IcodeInvData is still null.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.ModuleICode.Core;
using ActionService;
using GALRENIA.Resources;


namespace GALRENIA.Modules.ModuleICode
{
    public partial class ICodeSLIX_S_SecuritySettings : AvalonDock.DocumentContent, IICodeCommand
    {
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Selected inventory card. Callers set it before calling AssignValues.
        /// </summary>
        public ICodeInventoryData m_IcodeInvData;

        public ICodeSLIX_S_SecuritySettings(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "ICODE SLI(X)-S Security Settings";
        }



        #region IICodeCommand Members

        public string CommandName
        {
            // Same text as the Title set in the constructor.
            get { return "ICODE SLI(X)-S Security Settings"; }
        }

        public void AssignValues()
        {
            if (m_IcodeInvData == null)
                return;
        }
        #endregion //IICodeCommand Members
    }
}
