/*
 * Presents the NTAG424DNA TagTamper Set Configuration command as a dockable document, exposing its
 * command name, product name and activation timestamp. The constructor loads the view, keeps the
 * container, and sets the title.
 */
using System;
using System.Windows;
using System.Windows.Controls;


using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNATT_SetConfiguration.xaml
    /// </summary>
    public partial class NTAG424DNATT_SetConfiguration : DocumentContent, INtagi2cCommand, INtagProductName
    {
        private readonly IUnityContainer m_container;

        public NTAG424DNATT_SetConfiguration(IUnityContainer container)
        {
            this.InitializeComponent();

            m_container = container;

            // Ends in two spaces, whereas the NTAG413DNA Set Configuration title has one.
            // CommandName below returns this same text.
            this.Title = "Set Configuration  ";          
        }

        #region INtagi2CCommand Members
        public string CommandName
        {
            get { return "Set Configuration  "; }
        }

        private DateTime lastActivationTime;
        /// <summary>
        /// A plain field-backed property that is never written inside this class.
        /// </summary>
        public DateTime LastActivationTime
        {
            get { return lastActivationTime; }
            set { lastActivationTime = value; }
        }
        #endregion

        #region INtagProductName Members

        public string ProductName { get { return "NTAG424DNA TagTamper"; } }
        #endregion
    }
}
