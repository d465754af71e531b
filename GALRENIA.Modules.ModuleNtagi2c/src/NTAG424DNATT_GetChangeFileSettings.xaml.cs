/*
 * Code-behind for the Get/Change File Settings view of the NTAG424DNA TagTamper product. Moving
 * the selection in the URL text box turns its position into an offset string in the Offset box.
 * The offset buttons copy that string into one field of the file settings model, which is resolved
 * from the Unity container under the same name as the command. A button click therefore relies on
 * a selection change having filled Offset first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using AvalonDock;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNATT_GetChangeFileSettings.xaml
    /// </summary>
    public partial class NTAG424DNATT_GetChangeFileSettings : DocumentContent, INtagi2cCommand, INtagProductName
    {
        private readonly IUnityContainer m_container;

        public NTAG424DNATT_GetChangeFileSettings(Microsoft.Practices.Unity.IUnityContainer container)
        {
            InitializeComponent();

            this.m_container = container;

            this.Title = "Get/Change File Settings  ";



        }


        public string CommandName
        {

            get { return "Get/Change File Settings  "; }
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

        private void Url_txtbox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // The offset is the caret position plus a fixed 7. It is formatted with the byte mask
            // and then parsed back into bytes so their order can be flipped.
            string s_ascii = HexStringConverter.IntToString2(this.Url_txtbox.SelectionStart + 7, MaskType.BYTEMASK);
            byte[] b_ascii = HexStringConverter.StringToByteArray(s_ascii, MaskType.BYTEMASK);
            // Reversing the bytes shows the offset with its byte order swapped from the order the
            // converter produced.
            Array.Reverse(b_ascii);
            s_ascii = HexStringConverter.ByteArrayToString2(b_ascii, MaskType.BYTEMASK);
            // Only the first six characters are kept as the offset text.
            s_ascii = s_ascii.Remove(6);
            this.Offset.Text = s_ascii;
        }

        private void Copy_Offset(object sender, RoutedEventArgs e)
        {
            // An empty Offset means no selection has been turned into an offset yet, so the click
            // does nothing.
            if (this.Offset.Text != "")
            {

                // The cast throws if the handler is wired to anything but a Button.
                var button = (Button)sender;
                var name = button.Name;
                // The registration name must match this string exactly, trailing spaces included.
                // The model is looked up again on every click.
                var changefilesettingsmodel = this.m_container.Resolve<INTAG424DNAGetChangeFileSettingsModel>("Get/Change File Settings  ");
                // The button's x:Name picks which model field gets the offset. A name not listed
                // here is ignored.
                switch (name)
                {
                    case "VCUID":
                        changefilesettingsmodel.VCUIDOffset = this.Offset.Text;
                        break;
                    case "NFC_Counter":
                        changefilesettingsmodel.SDMReadCounter = this.Offset.Text;
                        break;
                    case "ENC_Length":
                        changefilesettingsmodel.SDMENCLEN = this.Offset.Text;
                        break;
                    case "MAC_Input":
                        changefilesettingsmodel.SDMMACInput = this.Offset.Text;
                        break;
                    case "MAC":
                        changefilesettingsmodel.SDMMAC = this.Offset.Text;
                        break;
                    case "ENC":
                        changefilesettingsmodel.SDMENC = this.Offset.Text;
                        break;
                    case "PICC_Data":
                        changefilesettingsmodel.PICCDataOffset = this.Offset.Text;
                        break;
                    case "Ctr_Limit":
                        changefilesettingsmodel.SDMReadCounterLimit = this.Offset.Text;
                        break;
                    case "TT_Status":
                        changefilesettingsmodel.SDMTTStatus = this.Offset.Text;
                        break;
                }
            }
        }
    }
}
