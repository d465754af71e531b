#region File / .Net Framework Header

//-----------------------------------------------------------------------------
// NTAG424DNA_SetConfiguration.xaml.cs
// 
// Class file for the NTAG424DNA_SetConfiguration view. 
//-----------------------------------------------------------------------------

#endregion

#region Using Directives

using System;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities;
using System.Windows;
using System.Windows.Controls;
#endregion

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG424DNA_SetConfiguration : DocumentContent,INtagi2cCommand,INtagProductName
    {
        #region Fields

        /// <summary>
        /// Presents the NTAG424DNA Set Configuration view as a dockable document and reports a
        /// fixed title, command name and product name. It keeps the Unity container given to its
        /// constructor in m_container.
        /// </summary>
        private readonly IUnityContainer m_container;

        #endregion

        #region Constructor

        public NTAG424DNA_SetConfiguration(IUnityContainer container)
        {
            // This call builds the XAML-defined controls before the title is assigned.
            InitializeComponent();
            m_container = container;
          
            

            Title = "Set Configuration";
        }
        #endregion

        #region INtagi2cCommand Members

        /// <summary>
        /// The text matches Title.
        /// </summary>
        public string CommandName => "Set Configuration";
        public DateTime LastActivationTime { get; set; }

        /// <summary>
        /// The getter returns plain NTAG424DNA, while the encryption verification view reports
        /// NTAG424DNA TagTamper.
        /// </summary>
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
