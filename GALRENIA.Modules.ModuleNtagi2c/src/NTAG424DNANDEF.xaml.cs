/*
 * Docking pane that reports fixed command and product names, using the command name as its tab
 * title, opens hyperlinks through the shell, and mirrors the caret position of the URL text box
 * into the Offset text box as a byte-swapped hex value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNANDEF.xaml
    /// </summary>
    public partial class NTAG424DNANDEF : DocumentContent, INtagi2cCommand, INtagProductName
    {
        readonly IUnityContainer m_container;
        
        public NTAG424DNANDEF(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = CommandName;
        }

        #region INTAGCommand Members

        public string CommandName
        {
            get { return "NDEF Write "; }
        }

        private DateTime nd;
        public DateTime LastActivationTime
        {
            get { return nd; }
            set { nd = value; }
        }

        public string ProductName { get { return "NTAG424DNA"; } }

        #endregion

        private void txtURI_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Starts the URI through the operating system shell; marking the event handled stops
            // the hyperlink from also trying to navigate inside the pane.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void Url_txtbox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // The caret index is shifted by 7 before conversion, so a caret at the very start of
            // the text yields 7.
            int len = (Url_txtbox.SelectionStart+7);

            string OffsetHexString = HexStringConverter.IntToString2(len, MaskType.BYTE_T);
           
            byte[] offset = HexStringConverter.StringToByteArray(OffsetHexString,MaskType.BYTE_T);
            // Reverses the byte order of the converted value before turning it back into text.
            Array.Reverse(offset);
            OffsetHexString = HexStringConverter.ByteArrayToString2(offset, MaskType.BYTE_T);
            // Keeps only the first six characters of the reversed hex string.
            OffsetHexString = OffsetHexString.Remove(6);
        Offset.Text  = OffsetHexString;
        }
    }
}
