/*
 * Code-behind for the GetConfig & SetConfig document view: it loads its XAML, sets its title and
 * reports its command and product names through IMfpCommand and IMfpProductName.
 */
using System;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Regions;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using AvalonDock;
using Microsoft.Practices.Composite.Presentation.Regions;


namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for UtilitiesSetConfig.xaml
    /// </summary>
    public partial class UtilitiesSetConfig : DocumentContent, IMfpCommand, IMfpProductName   
    {
        private readonly IUnityContainer m_container;

        public UtilitiesSetConfig(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            // This literal has the same text as MfpEV1_Header_SetConf, but changing the constant
            // does not change the title.
            this.Title = "GetConfig & SetConfig";
        }

        #region IMfpCommand Members

        public string CommandName
        {
            get { return MfpCommandNames.MfpEV1_Header_SetConf; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            // Fixed literal with the same text as Mfp_Header_MFPEV1Tree.
            get { return "MFP EV1"; }
        }

        #endregion
    }
}
