/*
 * Serves as the Get CardUID document view. The constructor builds the XAML, keeps the Unity
 * container and sets the tab title. The properties return fixed command and product names and hold
 * an activation timestamp that only outside code assigns.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNA_GetCardUID.xaml
    /// </summary>
    public partial class NTAG424DNA_GetCardUID : DocumentContent, INtagi2cCommand, INtagProductName
    {
        readonly IUnityContainer m_container;

        public NTAG424DNA_GetCardUID(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            
            this.Title = "Get CardUID";
        }

        /// <summary>
        /// Returns the same text as the Title set in the constructor.
        /// </summary>
        public string CommandName
        {
            get
            {
                return "Get CardUID";
            }
        }

        private DateTime m_lastActivationTime;
        public DateTime LastActivationTime
        {
            get { return m_lastActivationTime; }
            set { m_lastActivationTime = value; }
        } 

        public string ProductName
        {
            get { return "NTAG424DNA"; }
        }
    }
}
