/*
 * View for the NTAG413DNA CMAC verification command. After InitializeComponent, its XAML content
 * is replaced by a message element built from the title. The class also reports a fixed command
 * name and product name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Log;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG413DNACMACVerification : INtagi2cCommand, INtagProductName
    {
        readonly IUnityContainer m_container;

        public NTAG413DNACMACVerification(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // Show content selected in tree.
            Title = "CMAC Verification" ;
            UserControl empty = null;
            Content = empty;
            // Title is assigned above because it is the text passed to
            // NavigatorModule.CreateTxtBlockWithMsg. The result replaces whatever
            // InitializeComponent had set as Content.
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        #region Properties

        public string CommandName
        {
            get { return "CMAC Verification" ; }
        }

        DateTime m_lastActivationTime;
        public DateTime LastActivationTime
        {
            get => m_lastActivationTime;
            set => m_lastActivationTime = value;
        }

        #endregion // #region Properties

        /// <summary>
        /// Fixed product string returned through INtagProductName.
        /// </summary>
        public string ProductName
        {
            get { return ("NTAG413DNA"); }
        }

    }
}
