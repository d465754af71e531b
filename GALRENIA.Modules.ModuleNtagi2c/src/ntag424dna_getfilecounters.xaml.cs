/*
 * A dockable document pane for the NTAG424DNA "Read NFC Counter" command. It sets its title from a
 * fixed string and reports that same text as its command name, with "NTAG424DNA" as its product
 * name. It leaves its content as InitializeComponent set it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using AvalonDock;
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for ntag424dna_getfilecounters.xaml
    /// </summary>
    public partial class NTAG424DNA_GetFileCounters : DocumentContent, INtagi2cCommand, INtagProductName
    {
        readonly IUnityContainer m_container;
        public NTAG424DNA_GetFileCounters(IUnityContainer container)
        {
            this.InitializeComponent();
            m_container = container;

            this.Title = "Read NFC Counter";
        }

        #region INtagi2cCommand Members

        public string CommandName
        {
            // Identical to the Title string set in the constructor; keep the two in step.
            get { return "Read NFC Counter"; }
        }

        #endregion

        #region INtagi2cCommand Members

        /// <summary>
        /// Holds DateTime.MinValue until the host assigns LastActivationTime; this class never
        /// changes it itself.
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
                return "NTAG424DNA";
            }
        }

        #endregion
    }
}
