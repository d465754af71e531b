/*
 * Provides the code-behind for a dockable WPF document panel that edits NDEF content for an NTAG
 * device through a view model held in DataContext. Radio buttons choose among a vCard form, a URL
 * field and a VCF file group, and enable only the chosen group. The write button copies the
 * entered text into the model's NdefUri before the bound command runs, and the NDEF grid's
 * selection is passed on to the model. Helper methods use NdefLibrary to build NDEF messages and
 * save each as a hex dump followed by a text rendering of the same bytes in a local file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using AvalonDock;
using NdefLibrary.Ndef;
using Microsoft.Practices.Unity;
using NdefMessage = NdefLibrary.Ndef.NdefMessage;
using RecordType = NdefLibrary.Ndef.NdefRecord.TypeNameFormatType;
using System.Windows.Navigation;

using System.Text;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for Ntagi2cMessage_dotnet4.xaml
    /// </summary>
    public partial class NTAGI2CMessage : DocumentContent, INtagi2cCommand
    {
        private bool isVcardEnabled = false;
        private readonly IUnityContainer m_container;
        private DateTime lastActivationTime;

        public NTAGI2CMessage(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // The handler is attached after InitializeComponent, because NdefGrid is only assigned
            // once the XAML has been loaded.
            NdefGrid.SelectionChanged += NdefGrid_SelectionChanged;

            Title = "NTAG NDEF Message R/W";
        }

        public DateTime LastActivationTime
        {
            get { return lastActivationTime; }
            set { lastActivationTime = value; }
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void NdefGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
                // If the sender is not a DataGrid, or DataContext does not implement
                // INTAGI2CMessageModel, the selection change is ignored.
                DataGrid grid = sender as DataGrid;
                if (grid != null)
                {
                    INTAGI2CMessageModel model = DataContext as INTAGI2CMessageModel;
                    if (model != null)
                    {
                        // Each change hands the grid's current SelectedItems list to the model, so
                        // clearing the selection passes an empty list.
                        model.SelectedNdefData = grid.SelectedItems;
                     }
                }
            }

        
       
        private void url2ndef(string turl)
        {
            // The fixed vendor URI record comes first in the message and the caller's URI second,
            // so a reader sees the vendor link before the given one.
            NdefUriRecord hdr = new NdefUriRecord
            {
                Uri = "http://www.vendor.example"
            };
            NdefUriRecord url = new NdefUriRecord
            {
                Uri = turl
            };

            {
                NdefMessage msg = new NdefMessage { hdr, url };

                // ToByteArray produces the full NDEF message encoding with both records, and the
                // dump below is built from it.
                byte[] hdrUrl = msg.ToByteArray();
                
                // The relative path resolves against the process's current working directory, and
                // File.Create replaces any existing file, so only the latest dump is kept.
                var filePath = @"vendorurl.hex";
                using (FileStream fs = File.Create(filePath))
                using (var streamWriter = new StreamWriter(fs))
                {
                    streamWriter.Write(ConvertToHexByteString(hdrUrl));
                    streamWriter.Write(Encoding.UTF8.GetString(hdrUrl, 0, hdrUrl.Length));
                }
            }
        }
        private void vcard2ndef()
        {
            String s1 = "BEGIN:VCARD \r\n" +
                                "VERSION:3.0 \r\n" +
                                "N:Doe;Jane;;;\r\n" +
                                "ADR;WORK:;;1 Sample Rd;Springfield;ST;00000;USA \r\n" +
                                "EMAIL;TYPE=PREF;TYPE=INTERNET:jane@work.example \r\n" +
                                "EMAIL;TYPE=INTERNET:jane@home.example \r\n" +
                                "ORG:Sample Corp \r\n" +
                                "TEL;CELL:000-555-0100 \r\n" +
                                "TITLE:MFCEO \r\n" +
                                "URL;WORK:http://jane.example\r\n" +
                              "END:VCARD ";
            // The payload is the vCard text as UTF-8 bytes, one byte per character of this ASCII
            // text.
            var payload1 = Encoding.UTF8.GetBytes(s1);

            String s = "text/x-vcard";
            // The MIME type field holds the ASCII bytes of the type name, so "text/x-vcard" (12
            // chars) becomes a 12-byte type field.
            var type = Encoding.ASCII.GetBytes(s);

            // With the Mime type name format, the Type field holds the MIME type name and the
            // payload holds the raw vCard text.
            var ndefRecord = new NdefRecord  
            {  
              TypeNameFormat = NdefRecord.TypeNameFormatType.Mime,
              Type = type,
              Payload = payload1
            };

            // The message holds a single record, so that record is both its first and last record.
            NdefMessage msg = new NdefMessage { ndefRecord };

             byte[] hdrUrl = msg.ToByteArray();
             // The file is written to the current working directory, and it is overwritten each
             // time this method runs.
             var filePath = @"vendorvcard.hex";
             using (FileStream fs = File.Create(filePath))
             using (var streamWriter = new StreamWriter(fs))
             {
                 streamWriter.Write(ConvertToHexByteString(hdrUrl));
                 // The NDEF bytes are read back as UTF-8 and appended after the hex text in the
                 // same file, so the file holds the hex dump followed by a text rendering of the
                 // same bytes.
                 streamWriter.Write(Encoding.UTF8.GetString(hdrUrl, 0, hdrUrl.Length));
             }

        }

        private static string ConvertToHexByteString(byte[] ndefMessageBytes)
        {
            // BitConverter gives uppercase hex pairs joined by hyphens, and the hyphens become
            // spaces, so {0xD1, 0x02} turns "D1-02" into "D1 02", while an empty array gives an
            // empty string.
            return BitConverter.ToString(ndefMessageBytes).Replace("-", " ");
        }

        private void makeUrlNdefMessage(string tUrl)
        {
        }
        private void makeVcardNdefMessage(string tName, string tNo, string tMail)
        {
        }
        /// <summary>
        /// Returns the same text that the constructor sets as the panel's Title.
        /// </summary>
        public string CommandName
        {
            get { return "NTAG NDEF Message R/W"; }
        }

        private void txtURI_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The absolute URI is passed to the shell, which opens it with the system's default
            // handler for that scheme.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the hyperlink from also trying its own navigation.
            e.Handled = true;

        }

        private void lstPayload_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void rdoVcard_Checked(object sender, RoutedEventArgs e)
        {
          // Only the vCard group stays editable, and the URL and VCF file groups are disabled.
          this.gbVCard.IsEnabled = true;
          this.gbUrl.IsEnabled = false;
          this.gbVcfFile.IsEnabled = false;

        }

        private void rdoUrl_Checked(object sender, RoutedEventArgs e)
        {
            // Only the URL group is enabled. The flag is cleared below, so a write click takes the
            // URL text.
            this.gbVCard.IsEnabled = false;
            this.gbUrl.IsEnabled = true;
            this.gbVcfFile.IsEnabled = false;
            isVcardEnabled = false;

        }

                private void btnWriteNdef_Click(object sender, RoutedEventArgs e)
                {
                    string tempvalue;
                    if (isVcardEnabled)
                        tempvalue = txtName.Text + txtPhone.Text + txtEmail.Text;
                    else
                        tempvalue = txtUrl.Text;

                    // The click runs before the button's Write NDEF command, which encodes this text.
                    NTAGI2CMessageModel model = DataContext as NTAGI2CMessageModel;
                    // If DataContext is not an NTAGI2CMessageModel, nothing is stored, and the
                    // command gets no new text.
                    if (model != null)
                        model.NdefUri = tempvalue;
                }

        private void btnReadNdef_Click(object sender, RoutedEventArgs e)
        {
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // Writes the fixed sample vCard message to vendorvcard.hex.
            vcard2ndef();
        }

        private void rdovcffile_Checked(object sender, RoutedEventArgs e)
        {
            // Only the VCF file group is enabled, and the vCard and URL groups are disabled.
            gbVcfFile.IsEnabled = true;
            gbVCard.IsEnabled = false;
            gbUrl.IsEnabled = false;
        }

        private void btnVcfFile_Click(object sender, RoutedEventArgs e)
        {
        }

        
    }

}
