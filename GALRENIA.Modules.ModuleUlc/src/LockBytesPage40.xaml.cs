/*
 * Edits two lock bytes in a modal dialog. A working copy of the bytes drives sixteen check boxes,
 * one per bit, and each click sets or clears its bit, refreshes the hex text box and rebuilds
 * string_data. The constructor copies the bytes from the supplied LockByte40DataProvider, and a
 * read button fetches page 40 through the provider named "UlcProvider" and repaints the boxes from
 * the card. OK puts the hex string into the UltralightCModel data list, either selecting a
 * matching entry or adding a new one, and stores the edited bytes in the model's lockBpage40_data,
 * from which Reset later reloads them. Reset and the read button clear all boxes before a decode
 * method runs, because decoding only ever checks boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Presentation.Commands;
using GALRENIA.Modules.ModuleUlc.Core;
using Microsoft.Practices.Unity;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Interaction logic for LockBytesPage40.xaml
    /// </summary>
    public partial class LockBytesPage40 : Window, ILockBytesPage40
    {
        /// <summary>
        /// Used to resolve the named provider and the shared UltralightCModel that OK and Reset
        /// read and write.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Working copy changed by the check boxes: the first byte is lsb and the second is msb,
        /// and OK stores a clone of this array in the model.
        /// </summary>
        private byte[] m_data; //lock bytes data
        /// <summary>
        /// lsb and msb mirror m_data[0] and m_data[1]; each handler updates the byte variable first
        /// and then copies it into the array.
        /// </summary>
        private byte lsb, msb; //lock bytes data

        /// <summary>
        /// Holds the bytes from the constructor and later from a successful page 40 read; check box
        /// clicks never change it.
        /// </summary>
        private byte[] m_data_page40; //lock bytes data
        private byte lsb_page40, msb_page40; //lock bytes data

        /// <summary>
        /// Hex string of the edited bytes followed by "0000", used as the data list entry.
        /// </summary>
        public string string_data; //lock bytes data in string
        /// <summary>
        /// Resolved once in the constructor and used only by the read button to run "UlcRead".
        /// </summary>
        private readonly IProvider m_provider;

        /// <summary>
        /// initializes a new instance of lockbytespage40
        /// </summary>
        public LockBytesPage40(IUnityContainer container, LockByte40DataProvider data)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("UlcProvider");
            // Two separate copies are made so clicks change only m_data, and m_data_page40 keeps
            // the last card read, without touching the provider's array.
            m_data = data.val.Clone() as byte[];
            lsb = m_data[0];
            msb = m_data[1];
            // This starting value is replaced before the constructor returns, because decode_data
            // ends by calling write_to_string_data.
            string_data = "0x2A200000";
            m_data_page40 = data.val.Clone() as byte[];
            lsb_page40 = m_data_page40[0];
            msb_page40 = m_data_page40[1];
            // InitializeComponent must run before decode_data, which sets the check boxes and
            // textBox1 that exist only after the XAML has loaded.
            this.InitializeComponent();
            this.Background = new SolidColorBrush(SystemColors.ControlColor);
            decode_data(); 
        }

        /// <summary>
        /// Entry point for ILockBytesPage40; it returns only after the dialog has been closed by
        /// OK, Exit or the window itself.
        /// </summary>
        public void ShowLockBytesPage40()
        {
            DisplayDialog();
        }

        private void DisplayDialog()
        {
            // Making the main window the owner keeps the modal dialog above it.
            Owner = Application.Current.MainWindow;
            this.ShowDialog();
        }

        /// <summary>
        /// Removes the space added for display and appends "0000"; for example "2A 20" becomes
        /// "2A200000". This string is what OK compares with and adds to the data list.
        /// </summary>
        void write_to_string_data(string data)
        {
            string temp_data = data; 
            temp_data = temp_data.Replace(" ", ""); 
            temp_data = temp_data + "0000"; 
            string_data = temp_data; 
             
        }

        /// <summary>
        /// Sets or clears the mask bit in lsb according to the box's new state, since WPF raises
        /// Click after the check box has toggled. Example: lsb 0x20 with mask 0x04 checked gives
        /// 0x20 | 0x04 = 0x24; unchecking it again gives 0x24 &amp; 0xFB = 0x20. The result goes to
        /// m_data[0], is shown with a space after the first byte, and is copied into string_data.
        /// </summary>
        private void handle_checkBox_lsb(byte data, CheckBox item)
        {
            byte temp_data = data;
            byte temp_not_data = (byte)~temp_data;
            if (item.IsChecked == true)
                lsb = (byte)(lsb | temp_data);
            else
                lsb = (byte)(lsb & temp_not_data);
            m_data[0] = lsb;
            string result = Utilities.ByteArrayToHexString(m_data);
            // Inserting a space at index 2 puts it after the first two hex digits, which separates
            // the first byte from the rest.
            result = result.Insert(2, " ");
            textBox1.Text = result;
            write_to_string_data(result);
        }

        /// <summary>
        /// Works like handle_checkBox_lsb but on the second byte; for example, msb 0x01 with mask
        /// 0x80 checked gives 0x81, stored in m_data[1].
        /// </summary>
        private void handle_checkBox_msb(byte data, CheckBox item)
        {
            byte temp_data = data;
            byte temp_not_data = (byte)~temp_data;
            if (item.IsChecked == true)
                msb = (byte)(msb | temp_data);
            else
                msb = (byte)(msb & temp_not_data);
            m_data[1] = msb;
            string result = Utilities.ByteArrayToHexString(m_data);
            result = result.Insert(2, " ");
            textBox1.Text = result;
            write_to_string_data(result);
        }

        /// <summary>
        /// Paints the boxes from lsb and msb. Bits 0 to 7 of msb map to the count, AUTH0, AUTH1 and
        /// key lockbit boxes and then to the page 41, 42, 43 and 44-47 boxes. Bits 0 to 7 of lsb
        /// map to block_locking_bit_1_3, pages 16-19, 20-23, 24-27, block_locking_bit_5_7, pages
        /// 28-31, 32-35 and 36-39. A box that is already checked stays checked when its bit is 0.
        /// Example: msb 0x21 checks block_locking_lockbit_count and lock_page_42_AUTH0.
        /// </summary>
        public void decode_data()
        {
            if ((msb & 1) == 1) block_locking_lockbit_count.IsChecked = true;
            if ((msb & 2) == 2) block_locking_lockbit_auth0.IsChecked = true;
            if ((msb & 4) == 4) block_locking_lockbit_auth1.IsChecked = true;
            if ((msb & 8) == 8) block_locking_lockbit_key.IsChecked = true;
            if ((msb & 16) == 16) lock_page_41_CNT.IsChecked = true;
            if ((msb & 32) == 32) lock_page_42_AUTH0.IsChecked = true;
            if ((msb & 64) == 64) lock_page_43_AUTH1.IsChecked = true;
            if ((msb & 128) == 128) lock_page_44_47_key.IsChecked = true;

            if ((lsb & 1) == 1) block_locking_bit_1_3.IsChecked = true;
            if ((lsb & 2) == 2) lock_page_16_19.IsChecked = true;
            if ((lsb & 4) == 4) lock_page_20_23.IsChecked = true;
            if ((lsb & 8) == 8) lock_page_24_27.IsChecked = true;
            if ((lsb & 16) == 16) block_locking_bit_5_7.IsChecked = true;
            if ((lsb & 32) == 32) lock_page_28_31.IsChecked = true;
            if ((lsb & 64) == 64) lock_page_32_35.IsChecked = true;
            if ((lsb & 128) == 128) lock_page_36_39.IsChecked = true;

            string result = Utilities.ByteArrayToHexString(m_data);
            result = result.Insert(2, " ");
            textBox1.Text = result;
            write_to_string_data(result);
        }

        /// <summary>
        /// Uses the same bit mapping as decode_data but reads lsb_page40 and msb_page40 and shows
        /// m_data_page40, so the display matches the card data just read.
        /// </summary>
        public void decode_data_page40()
        {
            if ((msb_page40 & 1) == 1) block_locking_lockbit_count.IsChecked = true;
            if ((msb_page40 & 2) == 2) block_locking_lockbit_auth0.IsChecked = true;
            if ((msb_page40 & 4) == 4) block_locking_lockbit_auth1.IsChecked = true;
            if ((msb_page40 & 8) == 8) block_locking_lockbit_key.IsChecked = true;
            if ((msb_page40 & 16) == 16) lock_page_41_CNT.IsChecked = true;
            if ((msb_page40 & 32) == 32) lock_page_42_AUTH0.IsChecked = true;
            if ((msb_page40 & 64) == 64) lock_page_43_AUTH1.IsChecked = true;
            if ((msb_page40 & 128) == 128) lock_page_44_47_key.IsChecked = true;

            if ((lsb_page40 & 1) == 1) block_locking_bit_1_3.IsChecked = true;
            if ((lsb_page40 & 2) == 2) lock_page_16_19.IsChecked = true;
            if ((lsb_page40 & 4) == 4) lock_page_20_23.IsChecked = true;
            if ((lsb_page40 & 8) == 8) lock_page_24_27.IsChecked = true;
            if ((lsb_page40 & 16) == 16) block_locking_bit_5_7.IsChecked = true;
            if ((lsb_page40 & 32) == 32) lock_page_28_31.IsChecked = true;
            if ((lsb_page40 & 64) == 64) lock_page_32_35.IsChecked = true;
            if ((lsb_page40 & 128) == 128) lock_page_36_39.IsChecked = true;

            string result = Utilities.ByteArrayToHexString(m_data_page40);
            result = result.Insert(2, " ");
            textBox1.Text = result;
            write_to_string_data(result);
        }

        void OkButton_Click(object sender, RoutedEventArgs e)
        {
            UltralightCModel catalog = m_container.Resolve<UltralightCModel>();
            bool existing = false;
            // When the first list entry is 32 characters long, the value is padded with 24 zeros
            // so it matches that width; with a two-byte array the value is 4 hex digits plus
            // "0000", 8 characters, padded to 32. Without this, the equality search below would
            // never find a 32-character entry.
            if (catalog.DataList[0].Length == 32) string_data = string_data + "000000000000000000000000";
            // Finds an entry by exact, case-sensitive string match; a match is selected instead of
            // added, so the list gains no duplicate.
            for (int i = 0; i < catalog.DataList.Count; i++)
            {
                if (string.Equals(string_data, catalog.DataList[i]))
                {
                    catalog.SelectedData = catalog.DataList[i];
                    existing = true;
                    break;
                }
            }
            // When nothing matched, the new string is appended and selected as the last entry.
            if (!existing)
            {
                catalog.DataList.Add(string_data);
                catalog.SelectedData = catalog.DataList[catalog.DataList.Count - 1];
            }
            // A clone is stored so the model does not share this dialog's array; Reset later
            // reloads from this value.
            catalog.lockBpage40_data.val = m_data.Clone() as byte[];
            Close();

        }

        void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without touching the model, so unsaved edits are dropped.
            Close();
        }

        /// <summary>
        /// Restores the bytes last stored in the model's lockBpage40_data, not the last card read
        /// held in m_data_page40. All sixteen boxes are cleared first because decode_data only sets
        /// boxes; decode_data then refreshes the text box and string_data.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {

            UltralightCModel catalog = m_container.Resolve<UltralightCModel>();
            m_data = catalog.lockBpage40_data.val.Clone() as byte[];
            lsb = m_data[0];
            msb = m_data[1];
            block_locking_bit_1_3.IsChecked = false;
            lock_page_16_19.IsChecked = false;
            lock_page_20_23.IsChecked = false;
            lock_page_24_27.IsChecked = false;
            block_locking_bit_5_7.IsChecked = false;
            lock_page_28_31.IsChecked = false;
            lock_page_32_35.IsChecked = false;
            lock_page_36_39.IsChecked = false;

            block_locking_lockbit_count.IsChecked = false;
            block_locking_lockbit_auth0.IsChecked = false;
            block_locking_lockbit_auth1.IsChecked = false;
            block_locking_lockbit_key.IsChecked = false;
            lock_page_41_CNT.IsChecked = false;
            lock_page_42_AUTH0.IsChecked = false;
            lock_page_43_AUTH1.IsChecked = false;
            lock_page_44_47_key.IsChecked = false;
            decode_data();
        }

        /// <summary>
        /// Each click handler passes its single-bit mask (0x01 to 0x80) to the helper for its byte;
        /// the masks follow the same order as the bit tests in decode_data.
        /// </summary>
        private void block_locking_bit_1_3_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x01;
            handle_checkBox_lsb(temp_data, block_locking_bit_1_3);

        }

        private void lock_page_16_19_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x02;
            handle_checkBox_lsb(temp_data, lock_page_16_19);
        }

        private void lock_page_20_23_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x04;
            handle_checkBox_lsb(temp_data, lock_page_20_23);
        }

        private void lock_page_24_27_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x08;
            handle_checkBox_lsb(temp_data, lock_page_24_27);
        }

        private void block_locking_bit_5_7_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x10;
            handle_checkBox_lsb(temp_data, block_locking_bit_5_7);
        }

        private void lock_page_28_31_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x20;
            handle_checkBox_lsb(temp_data, lock_page_28_31);
        }

        private void lock_page_32_35_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x40;
            handle_checkBox_lsb(temp_data, lock_page_32_35);
        }

        private void lock_page_36_39_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x80;
            handle_checkBox_lsb(temp_data, lock_page_36_39);
        }

        /// <summary>
        /// From here on the handlers edit msb, the second byte, starting again at mask 0x01.
        /// </summary>
        private void block_locking_lockbit_count_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x01;
            handle_checkBox_msb(temp_data, block_locking_lockbit_count);
        }

        private void block_locking_lockbit_auth0_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x02;
            handle_checkBox_msb(temp_data, block_locking_lockbit_auth0);
        }

        private void block_locking_lockbit_auth1_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x04;
            handle_checkBox_msb(temp_data, block_locking_lockbit_auth1);
        }

        private void block_locking_lockbit_key_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x08;
            handle_checkBox_msb(temp_data, block_locking_lockbit_key);
        }

        private void lock_page_41_CNT_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x10;
            handle_checkBox_msb(temp_data, lock_page_41_CNT);
        }

        private void lock_page_42_AUTH0_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x20;
            handle_checkBox_msb(temp_data, lock_page_42_AUTH0);
        }

        private void lock_page_43_AUTH1_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x40;
            handle_checkBox_msb(temp_data, lock_page_43_AUTH1);
        }

        private void lock_page_44_47_key_Click(object sender, RoutedEventArgs e)
        {
            byte temp_data;
            temp_data = 0x80;
            handle_checkBox_msb(temp_data, lock_page_44_47_key);
        }

        /// <summary>
        /// Reads page 40 from the card; the argument map entry pairs the page number with its type.
        /// A status of 0 is the only result acted on, and any other status leaves the bytes and
        /// boxes as they were.
        /// </summary>
        private void btnReadUlcPage40_Click(object sender, RoutedEventArgs e)
        {
            var argMap = new UlcData();
            byte PageNo = (byte)40;
            argMap.ArgumentMap.Add("PageNo", new List<object> { PageNo, typeof(byte) });
            var ret = m_provider.ExecuteUlcCommand("UlcRead", argMap);
            if (ret.Status == 0)
            {
                // Only the first two returned bytes are used. They go into both the page 40 copy
                // and the working copy, so a later OK saves the card values unless boxes are
                // changed again.
                byte[] ret_data = (byte[])((ret.ArgumentMap["Data"][0] as byte[]).Clone());
                m_data_page40[0] = ret_data[0]; m_data_page40[1] = ret_data[1];
                lsb_page40 = m_data_page40[0];
                msb_page40 = m_data_page40[1];
                m_data[0] = lsb = lsb_page40;
                m_data[1] = msb = msb_page40;

                // The boxes are cleared before decode_data_page40 runs, because it only checks
                // boxes and would otherwise leave stale ticks from earlier edits.
                block_locking_bit_1_3.IsChecked = false;
                lock_page_16_19.IsChecked = false;
                lock_page_20_23.IsChecked = false;
                lock_page_24_27.IsChecked = false;
                block_locking_bit_5_7.IsChecked = false;
                lock_page_28_31.IsChecked = false;
                lock_page_32_35.IsChecked = false;
                lock_page_36_39.IsChecked = false;

                block_locking_lockbit_count.IsChecked = false;
                block_locking_lockbit_auth0.IsChecked = false;
                block_locking_lockbit_auth1.IsChecked = false;
                block_locking_lockbit_key.IsChecked = false;
                lock_page_41_CNT.IsChecked = false;
                lock_page_42_AUTH0.IsChecked = false;
                lock_page_43_AUTH1.IsChecked = false;
                lock_page_44_47_key.IsChecked = false;
                decode_data_page40();
            }
        }

    }
}
