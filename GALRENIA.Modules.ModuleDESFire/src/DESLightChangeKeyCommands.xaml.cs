/*
 * Sets up the DES Light change-key view as a dockable document. It loads the XAML, keeps the
 * container, collapses the keystore slider and reference key pickers, and shifts the key group
 * boxes. The command members report a fixed name, product label and settable activation time.
 */
using System;

using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;

#region Using Directives
using BraviNor;
using System;
using System.Windows;
using GALRENIA.Modules.ModuleRwd.Core;
using System.Windows.Controls;
#endregion

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for DESLightChangeKeyCommands.xaml
    /// </summary>
    public partial class DESLightChangeKeyCommands : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

      

        public DESLightChangeKeyCommands(IUnityContainer container)
        {
            // This must run first, because the named controls used below are assigned by the
            // generated XAML code.
            InitializeComponent();
            m_container = container;
            this.Title = " Change Key ";

            //Controls Hide
            lblHWSWkeystore.Visibility = Visibility.Collapsed;
            // Collapsed rather than Hidden, so these controls take no layout space and the margins
            // below can move the remaining boxes.
            keystoreSlider.Visibility = Visibility.Collapsed;

            lblOldRefKeyNo.Visibility = Visibility.Collapsed;
            lblOldRefKeyVer.Visibility = Visibility.Collapsed;
            lblNewRefKeyNo.Visibility = Visibility.Collapsed;
            lblNewRefKeyVer.Visibility = Visibility.Collapsed;

            cboOldRefKeyNo.Visibility = Visibility.Collapsed;
            cboOldRefKeyVer.Visibility = Visibility.Collapsed;
            cboNewRefKeyNo.Visibility = Visibility.Collapsed;
            cboNewRefKeyVer.Visibility = Visibility.Collapsed;

            // Thickness is left, top, right, bottom, so the old-key box sits 119 from the left and
            // the new-key box 381.
            groupBoxOldkey.Margin = new Thickness(119, 4, 0, 0);
            groupBoxNewkey.Margin = new Thickness(381, 4, 0, 0);

            lblOldRefKeySW.Margin = new Thickness(2, 9, 0, 0);
            _KeyStoreCtrlOld.Margin = new Thickness(6, 30, 0, 0);

            lblNewRefKeySW.Margin = new Thickness(2, 9, 0, 0);
            _KeyStoreCtrlNew.Margin = new Thickness(6, 30, 0, 0);
        }

        #region IDESFireCommand Members

        public string CommandName
        {
            // This matches the Title set in the constructor, spaces included.
            get { return " Change Key "; }
        }

        public DateTime LastActivationTime
        {
            get;
            set;
        }

        public string ProductName
        {
            get { return "DES Light"; }
        }

        #endregion

   
    }
}
