/*
 * Presents the NTAG424DNA TagTamper select command as a dockable document. It exposes a command
 * name, a product name and an activation timestamp through INtagi2cCommand and INtagProductName,
 * and the constructor only loads the view and keeps the Unity container.
 */
using System;
using System.Windows;
using System.Windows.Controls;


using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Resources;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNATT_ISOSelectFile.xaml
    /// </summary>
    public partial class NTAG424DNATT_ISOSelectFile : DocumentContent, INtagi2cCommand, INtagProductName
    {
        private readonly IUnityContainer m_container;


        public NTAG424DNATT_ISOSelectFile(IUnityContainer container)
        {
            this.InitializeComponent();

            m_container = container;


            // The same text, including its two trailing spaces, is returned by CommandName.
            this.Title = "Select  ";
        }

        #region INtagi2CCommand Members
        public string CommandName
        {
            get { return "Select  "; }
        }

        private DateTime lastActivationTime;
        /// <summary>
        /// Holds DateTime.MinValue until a caller sets it.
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
