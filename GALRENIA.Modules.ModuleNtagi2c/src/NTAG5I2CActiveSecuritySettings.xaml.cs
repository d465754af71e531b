/*
 * Code-behind for the NTAG5 boost security settings view, registered as an INtagi2cCommand. The
 * constructor loads the XAML, keeps the injected Unity container and sets the title, and
 * CommandName returns that same text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Log;
using GALRENIA.Modules.PageManager.Core;




namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5I2CActiveSecuritySettings : INtagi2cCommand
    {
        readonly IUnityContainer m_container;

        public NTAG5I2CActiveSecuritySettings(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // Show content selected in tree.
            Title = "NTAG5 boost Security Settings";
        }

        #region Properties

        public string CommandName
        {
            get { return "NTAG5 boost Security Settings"; }
        }

        /// <summary>
        /// Holds default(DateTime) until a caller assigns it; this class never sets it itself.
        /// </summary>
        DateTime m_lastActivationTime;
        public DateTime LastActivationTime
        {
            get => m_lastActivationTime;
            set => m_lastActivationTime = value;
        }
        #endregion // #region Properties
    }
}
