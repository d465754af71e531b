/*
 * A dockable document pane for the NTAG413DNA "Get & Change File Settings" command. It reports a
 * fixed command name and the product name "NTAG413DNA" to the host through INtagi2cCommand and
 * INtagProductName. Its body is filled with an element built from its title. LastActivationTime is
 * a plain stored value that the host reads and writes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using AvalonDock;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for ntag413dna_getchangefilesettings.xaml
    /// </summary>
    public partial class NTAG413DNA_GetChangeFileSettings : DocumentContent, INtagi2cCommand, INtagProductName
    {
        readonly IUnityContainer m_container;
        public NTAG413DNA_GetChangeFileSettings(IUnityContainer container)
        {
            this.InitializeComponent();
            m_container = container;

            this.Title = "Get & Change File Settings ";

            // Any existing content is dropped first, so the pane then shows only the element that
            // NavigatorModule.CreateTxtBlockWithMsg builds from Title.
            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        #region INtagi2cCommand Members

        public string CommandName
        {
            // Same text as the Title set in the constructor, trailing space included; if one
            // literal changes, change the other to match.
            get { return "Get & Change File Settings "; }
        }

        #endregion

        #region INtagi2cCommand Members

        /// <summary>
        /// Stays at DateTime.MinValue until the host assigns LastActivationTime, because nothing in
        /// this class writes it.
        /// </summary>
        private DateTime m_lastActivationTime;
        public DateTime LastActivationTime
        {
            get
            {
                return m_lastActivationTime;
            }
            set
            {
                m_lastActivationTime = value;
            }
        }

        #endregion

        #region INtagProductName Members

        public string ProductName
        {
            get
            {
                return "NTAG413DNA";
            }
        }

        #endregion

        
    }
}
