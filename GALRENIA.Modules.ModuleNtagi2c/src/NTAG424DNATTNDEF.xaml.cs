/*
 * Hosts a dockable NDEF write page for the NTAG424DNA TagTamper product. It opens links clicked in
 * the page through Process.Start and, whenever the selection in the URL text box moves, shows a
 * byte offset derived from the caret position in the Offset field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Navigation;
using System.Windows.Forms;
using Microsoft.Practices.Unity;
using AvalonDock;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Resources;
using System.IO.Ports;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Linq;
using BraviNor;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNATTNDEF.xaml
    /// </summary>
    public partial class NTAG424DNATTNDEF : DocumentContent, INtagi2cCommand, INtagProductName
    {
        readonly IUnityContainer m_container;

        #region INtagiCommand interface
        
        public NTAG424DNATTNDEF(IUnityContainer container)
        {
            InitializeComponent();
            this.m_container = container;
            Title = CommandName;
        }

        public string CommandName
        {
            get { return "NDEF Write  "; }
        }

        public DateTime LastActivationTime { get; set; }
        #endregion

        #region INTAG424DNA_ProductName Interface
        public string ProductName
        {
            get { return "NTAG424DNA TagTamper"; }
        }
        #endregion

        private void txtURI_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link's absolute URI is passed to Process.Start, and marking the event handled
            // stops it from routing further.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void Url_txtbox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // The offset is the selection start plus a fixed 7, so a caret at position 10 yields
            // 17, formatted by the helper as three bytes.
            string offset = ControlsAndUtilities.Utilities.HexStringConverter.IntToString2(Url_txtbox.SelectionStart + 7,MaskType.l3Bytes);
            
            var _bytes = ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(offset, MaskType.l3Bytes);

            // Reversing the three bytes swaps their order before the string is rebuilt, and
            // Remove(6) then keeps only the first six characters for display.
            Array.Reverse(_bytes);
            offset = ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(_bytes, MaskType.l3Bytes);
            offset = offset.Remove(6);
            Offset.Text=offset;
        }
    }
}
