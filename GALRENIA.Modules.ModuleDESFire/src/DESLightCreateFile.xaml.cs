/*
 * Provides the dockable WPF document for creating or deleting a transaction MAC file on the DES
 * Light product. Unlike the other two commands here, it keeps its XAML layout as content. The
 * constructor hides the reference key and authentication diversification controls, and the
 * properties report the command and product names.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Fasterflect;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.Navigator;
using Microsoft.Practices.Unity;
using BraviNor;
using GALRENIA.Modules.ModuleDESFire.Core;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for DESLightCreateFile.xaml
    /// </summary>
    public partial class DESLightCreateFile : DocumentContent, IDESFireCommand, IDesfireProductName
    {  
        #region Fields
        private readonly IUnityContainer m_container;
        #endregion

        #region Constructor
        public DESLightCreateFile(IUnityContainer container)
          : base()
        {
            InitializeComponent();
            m_container = container;
            this.Title = " Create/Delete Transaction MAC File ";
            // Collapsed rather than Hidden, so these six controls take no layout space and the
            // rest of the form closes up around them.
            lblRefkeyNum.Visibility = Visibility.Collapsed;
            lblRefkeyVersion.Visibility = Visibility.Collapsed;
            cboRefkeyNum.Visibility = Visibility.Collapsed;
            cboRefKeyVersion.Visibility = Visibility.Collapsed;
            cbDiversifyAuth.Visibility = Visibility.Collapsed;
            grpboxDiversifyAuth.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region Properties

        /// <summary>
        /// CommandName
        /// </summary>
        public string CommandName
        {
            get
            {
                // The leading and trailing spaces are part of the name and match the Title
                // literal, so any comparison against it must include them.
                return " Create/Delete Transaction MAC File ";
            }
        }

        /// <summary>
        /// Last Activation Time
        /// </summary>
        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get
            {
                return "DES Light";
            }
        }
        #endregion



    }
}
