/*
 * Code-behind for the NTAG424DNA TagTamper Get CardUID command view, which stores the Unity
 * container and supplies the title, command name and product name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG424DNATT_GetCardUID : INtagi2cCommand, INtagProductName
    {
        readonly IUnityContainer m_container;

        public NTAG424DNATT_GetCardUID(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // Show content selected in tree.
            Title = "Get CardUID " + " ";
        }

        #region Properties

        public string CommandName
        {
            // The concatenation yields "Get CardUID" followed by two spaces, the same text as
            // Title, so any comparison with this name must include them.
            get { return "Get CardUID " + " "; }
        }

        DateTime m_lastActivationTime;
        public DateTime LastActivationTime
        {
            get => m_lastActivationTime;
            set => m_lastActivationTime = value;
        }

        #endregion // #region Properties

        public string ProductName
        {
            get { return ("NTAG424DNA TagTamper"); }
        }

    }
}
