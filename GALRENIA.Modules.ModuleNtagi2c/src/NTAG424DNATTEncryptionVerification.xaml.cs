#region File / .Net Framework Header

//-----------------------------------------------------------------------------
// NTAG424DNATTEncryptionVerification.xaml.cs
// 
// Class file for the NTAG424DNATTEncryptionVerification view. 
//-----------------------------------------------------------------------------

#endregion

#region Using Directives

using System;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities;
using System.Windows;

#endregion

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG424DNATTEncryptionVerification : AvalonDock.DocumentContent,INtagi2cCommand,INtagProductName
    {
         #region Fields

        /// <summary>
        /// Presents the NTAG424DNA TagTamper encryption verification view as a dockable document
        /// and reports that product name through INtagProductName. After InitializeComponent builds
        /// the named controls, the constructor collapses several controls so the view opens without
        /// them. These are the key number and version labels and combo boxes for both the Ref and
        /// Ram keys, the keystore slider with its HW and SW labels, the authentication mode label
        /// with its EV2 and LRP radio buttons, and a decrypt tooltip.
        /// </summary>
        private readonly IUnityContainer m_container;

        #endregion

        #region Constructor

        public NTAG424DNATTEncryptionVerification(IUnityContainer container)
        {
            // This call must run before the Visibility assignments, because it creates the named
            // controls and they are null until then.
            InitializeComponent();
            m_container = container;

            Title = "Encryption Verification  ";
            // Collapsed takes the elements out of layout entirely, unlike Hidden, so they reserve
            // no space in the view.
            lblRefKeyNo.Visibility = Visibility.Collapsed;
            lblRefKeyVersion.Visibility = Visibility.Collapsed;
            lblRamKeyNo.Visibility = Visibility.Collapsed;
            lblRamKeyVersion.Visibility = Visibility.Collapsed;
            cboRefKeyNo.Visibility = Visibility.Collapsed;
            cboRefKeyVersion.Visibility = Visibility.Collapsed;
            cboRamKeyNo.Visibility = Visibility.Collapsed;
            cboRamKeyVersion.Visibility = Visibility.Collapsed;
            keystoreSlider.Visibility = Visibility.Collapsed;
            lblHWKeystore.Visibility = Visibility.Collapsed;
            lblSWKeystore.Visibility = Visibility.Collapsed;
            lblAuthMode.Visibility = Visibility.Collapsed;
            radiobtnEV2.Visibility = Visibility.Collapsed;
            radiobtnLRP.Visibility = Visibility.Collapsed;
            tooltipDecryptFilePiccData.Visibility = Visibility.Collapsed;
        }
        #endregion
        /// <summary>
        /// The text is the same as Title, including the two trailing spaces.
        /// </summary>
        public string CommandName => "Encryption Verification  ";
        #region INtagi2cCommand Members

        public DateTime LastActivationTime { get; set; }

        public string ProductName => "NTAG424DNA TagTamper";
        #endregion          

    }
}
