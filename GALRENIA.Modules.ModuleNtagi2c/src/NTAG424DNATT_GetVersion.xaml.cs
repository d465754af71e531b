/*
 * Dockable document for the Get Version command of the NTAG424DNA TagTamper product. It keeps the
 * Unity container, builds its XAML content and reports fixed command and product names.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ModuleNtagi2c.Core;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNATT_GetVersion.xaml
    /// </summary>
    public partial class NTAG424DNATT_GetVersion : DocumentContent, INtagProductName,  INtagi2cCommand
    {
        private readonly IUnityContainer m_container;
        public NTAG424DNATT_GetVersion(IUnityContainer container)
        {
            m_container = container;

            InitializeComponent();

            // The trailing spaces are part of the title and match CommandName exactly.
            Title = "Get Version  ";
        }
       
        #region INtagi2cCommand
        public string CommandName
        {
            get
            {
                return "Get Version  ";
            }
        }
        #endregion
        #region IRwdCommandContainer
        /// <summary>
        /// Plain auto-property with no logic of its own.
        /// </summary>
        public DateTime LastActivationTime { get; set; }
        #endregion       

        #region INtagProductName
        public string ProductName
        {
            get
            {
                // The product name comes through INtagProductName and does not depend on the
                // title.
                return "NTAG424DNA TagTamper";
            }
        }
        #endregion
    }
}
