/*
 * Code-behind for a dockable Change Key view for the NTAG424DNA TagTamper product. The constructor
 * builds the XAML controls, keeps the Unity container and hides the hardware/software keystore
 * slider and the old and new reference key number and version pickers. It then moves the old and
 * new key group boxes and the software keystore controls to fixed positions. The command name,
 * product name and activation time are exposed through the command interfaces.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using Microsoft.Practices.Unity;
using AvalonDock;
using System.Windows.Media.Effects;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNATT_ChangeKey.xaml
    /// </summary>
    public partial class NTAG424DNATT_ChangeKey : DocumentContent, INtagi2cCommand, INtagProductName
    {
        private readonly IUnityContainer m_container;

        public NTAG424DNATT_ChangeKey(IUnityContainer container)
        {
            // InitializeComponent must run before the lines below, because it creates the named
            // controls they change.
            InitializeComponent();

            this.m_container = container;

            this.Title = "Change Key  ";
            lblHWSWkeystore.Visibility = Visibility.Collapsed;
            keystoreSlider.Visibility = Visibility.Collapsed;
            lblOldRefKeyNo.Visibility = Visibility.Collapsed;
            lblOldRefKeyVer.Visibility = Visibility.Collapsed;
            lblNewRefKeyNo.Visibility = Visibility.Collapsed;
            lblNewRefKeyVer.Visibility = Visibility.Collapsed;
            cboOldRefKeyNo.Visibility = Visibility.Collapsed;
            cboOldRefKeyVer.Visibility = Visibility.Collapsed;
            cboNewRefKeyNo.Visibility = Visibility.Collapsed;
            cboNewRefKeyVer.Visibility = Visibility.Collapsed;

            // These margins are hard-coded positions for the layout without the hidden pickers, so
            // a change to the XAML layout needs matching values here.
            groupBoxOldkey.Margin = new Thickness(119, 4, 0, 0);
            groupBoxNewkey.Margin = new Thickness(362, 4, 0, 0);

            lblOldRefKeySW.Margin = new Thickness(2, 9, 0, 0);
            _KeyStoreCtrlOld.Margin = new Thickness(6, 30, 0, 0);
            lblNewRefKeySW.Margin = new Thickness(2, 9, 0, 0);
            _KeyStoreCtrlNew.Margin = new Thickness(6, 30, 0, 0);

        }

        public string CommandName
        {
            // This is the same text as the Title set in the constructor, trailing spaces included.
            get { return "Change Key  "; }
        }

        private DateTime lastactivationtime;
        public DateTime LastActivationTime
        {
            get
            {
                return lastactivationtime;
            }
            set
            {
                lastactivationtime = value;
            }
        }


        public string ProductName
        {
            get { return "NTAG424DNA TagTamper"; }
        }
    }

}
