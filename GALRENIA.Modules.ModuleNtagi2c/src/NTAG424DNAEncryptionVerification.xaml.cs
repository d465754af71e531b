/*
 * Hosts a dockable encryption verification page for the NTAG424DNA product, reporting its command
 * name and product name through fixed strings. After InitializeComponent, the constructor hides
 * the key number and version selectors, the keystore slider and labels, the authentication mode
 * choice and a tooltip, so the page opens without those inputs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Microsoft.Practices.Unity;
using AvalonDock;
using BraviNor;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Resources;
using System.IO.Ports;
using System.Windows.Controls.Primitives;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNAEncryptionVerification.xaml
    /// </summary>
    public partial class NTAG424DNAEncryptionVerification : DocumentContent, INtagi2cCommand, INtagProductName
    {
        readonly IUnityContainer m_container;


        public NTAG424DNAEncryptionVerification(IUnityContainer container)
        {
			InitializeComponent();
            this.m_container = container;

            // Title reuses CommandName, so the trailing space in that literal also appears on the
            // tab.
            Title = CommandName;
            // These collapses need the named elements created by InitializeComponent above;
            // running them earlier would dereference fields that are still null.
            lblRefKeyNo.Visibility = Visibility.Collapsed;
            lblRefKeyVersion.Visibility = Visibility.Collapsed;
            lblRamKeyNo.Visibility = Visibility.Collapsed;
            lblRamKeyVersion.Visibility = Visibility.Collapsed;
            cboRefKeyNo.Visibility = Visibility.Collapsed;
            cboRefKeyVersion.Visibility = Visibility.Collapsed;
            cboRamKeyNo.Visibility = Visibility.Collapsed;
            cboRamKeyVersion.Visibility = Visibility.Collapsed;
            // The slider and the HW and SW keystore labels are collapsed together with the EV2 and
            // LRP choice and the PICC data decryption tooltip; collapsed elements take no layout
            // space.
            keystoreSlider.Visibility = Visibility.Collapsed;
            lblHWKeystore.Visibility = Visibility.Collapsed;
            lblSWKeystore.Visibility = Visibility.Collapsed;
            lblAuthMode.Visibility = Visibility.Collapsed;
            radiobtnEV2.Visibility = Visibility.Collapsed;
            radiobtnLRP.Visibility = Visibility.Collapsed;
            tooltipDecryptFilePiccData.Visibility = Visibility.Collapsed;
            
        }

        public string CommandName
        {
            get { return "Encryption Verification "; }
        }

        public DateTime LastActivationTime { get; set; }
        #region INTAG424DNA_ProductName Interface
        public string ProductName
        {
            get { return "NTAG424DNA"; }
        }
        #endregion

        private void cboRefKeyNo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
