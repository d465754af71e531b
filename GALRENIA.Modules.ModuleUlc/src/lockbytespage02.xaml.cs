/*
 * Edits two bytes in a modal dialog, a low byte and a high byte, with one checkbox per bit, and
 * renders them as uppercase hex through a small helper. The page copies the bytes from the
 * injected data provider and ticks boxes for their set bits. Each click sets or clears one bit,
 * then rewrites the array, a spaced hex text box and a compact string. OK selects or adds that
 * string in the container's UltralightCModel list and stores the bytes on the model. Reset reloads
 * the bytes from the model, and Read takes bytes 2 and 3 of a page 2 read from the provider.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.ModuleUlc.Core;
using GALRENIA.Modules.ControlsAndUtilities;

namespace GALRENIA.Modules.ModuleUlc
{
    public static class Utilities
    {
        /// <summary>
        /// Writes two characters per byte, high nibble first, so {0x3C, 0x05} gives "3C05". An
        /// empty array gives an empty string, and a null array throws when the foreach starts.
        /// </summary>
        public static string ByteArrayToHexString(byte[] Bytes)
        {
            StringBuilder Result;
            // ReSharper disable StringLiteralTypo
            string HexAlphabet = "0123456789ABCDEF";
            // ReSharper restore StringLiteralTypo

            Result = new StringBuilder();

            foreach (byte B in Bytes)
            {
                // Shifting right by four leaves a value from 0 to 15, so it always indexes inside
                // the 16-character alphabet.
                Result.Append(HexAlphabet[(int)(B >> 4)]);
                Result.Append(HexAlphabet[(int)(B & 0xF)]);
            }

            return Result.ToString();
        }
    }

    /// <summary>
    /// Interaction logic for lockbytespage02.xaml
    /// </summary>
    public partial class LockBytesPage02 : ILockBytesPage02
    {
        /// <summary>
        /// Kept so that OK and Reset can resolve the shared UltralightCModel when they run, not
        /// only at construction.
        /// </summary>
        private readonly Microsoft.Practices.Unity.IUnityContainer m_container;

        /// <summary>
        /// Working copy of the bytes being edited. Index 0 is the low byte and index 1 is the high
        /// byte. The model only sees this copy when OK clones it back.
        /// </summary>
        private byte[] m_data;
        /// <summary>
        /// lsb and msb mirror m_data[0] and m_data[1]. Every path that changes one also writes the
        /// other, so that bit edits and the hex display agree.
        /// </summary>
        private byte lsb;
        private byte msb;
        /// <summary>
        /// Compact form of the displayed hex: spaces removed and "0000" prepended. OK looks for it
        /// in the model's DataList and adds it if it is missing.
        /// </summary>
        public string string_data;

        private readonly IProvider m_provider;

        /// <summary>
        /// Needs data.val to hold at least two bytes, because indexes 0 and 1 are read straight
        /// away.
        /// </summary>
        public LockBytesPage02(Microsoft.Practices.Unity.IUnityContainer container, LockByte02DataProvider data)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("UlcProvider");

            // Cloning keeps checkbox edits away from the provider's array until OK copies them
            // onto the model.
            m_data = data.val.Clone() as byte[];
            lsb = m_data[0];
            msb = m_data[1];

            string_data = "0x2A200000";

            InitializeComponent();

            this.Background = new System.Windows.Media.SolidColorBrush(SystemColors.ControlColor);
            // Runs after InitializeComponent because the named checkboxes and textBox1 exist only
            // once it has built the tree.
            decode_data();
        }

        public void ShowLockBytesPage02()
        {
            DisplayDialog();
        }

        private void DisplayDialog()
        {
            this.Owner = Application.Current.MainWindow;
            // Owned by the main window and blocks until OK, Exit or the window's own close ends
            // it.
            this.ShowDialog();
        }

        /// <summary>
        /// For example, "1A 2B" becomes "1A2B" and then "00001A2B".
        /// </summary>
        private void write_to_string_data(string data)
        {
            string temp = data;
            temp = temp.Replace(" ", "");
            temp = "0000" + temp;
            string_data = temp;
        }

        /// <summary>
        /// Sets or clears the one bit given by the mask in the low byte. With lsb 0x05, checking
        /// mask 0x02 gives 0x07, and unchecking mask 0x04 gives 0x05 &amp; 0xFB = 0x01.
        /// </summary>
        private void handle_checkBox_lsb(byte data, CheckBox item)
        {
            byte val = data;
            byte not_val = (byte)~val;
            string str;

            if (item.IsChecked.GetValueOrDefault() && item.IsChecked != null)
            {
                lsb = (byte)(lsb | val);
            }
            else
            {
                lsb = (byte)(lsb & not_val);
            }

            m_data[0] = lsb;
            str = Utilities.ByteArrayToHexString(m_data);
            // Splits the first byte's two digits from the rest, so "1A2B" displays as "1A 2B".
            str = str.Insert(2, " ");
            textBox1.Text = str;
            write_to_string_data(str);
        }

        /// <summary>
        /// Same steps as the low-byte handler, applied to m_data[1]. A null IsChecked counts as
        /// unchecked and clears the bit.
        /// </summary>
        private void handle_checkBox_msb(byte data, CheckBox item)
        {
            byte val = data;
            byte not_val = (byte)~val;
            string str;

            if (item.IsChecked == true)
            {
                msb = (byte)(msb | val);
            }
            else
            {
                msb = (byte)(msb & not_val);
            }

            m_data[1] = msb;
            str = Utilities.ByteArrayToHexString(m_data);
            str = str.Insert(2, " ");
            textBox1.Text = str;
            write_to_string_data(str);
        }

        /// <summary>
        /// Only ever sets boxes to true, never false. Callers that load new bytes must clear every
        /// box first, or bits that are now zero would stay ticked.
        /// </summary>
        public void decode_data()
        {
            if ((msb & 0x01) == 0x01)
                checkBox8.IsChecked = true;
            if ((msb & 0x02) == 0x02)
                checkBox9.IsChecked = true;
            if ((msb & 0x04) == 0x04)
                checkBox10.IsChecked = true;
            if ((msb & 0x08) == 0x08)
                checkBox11.IsChecked = true;
            if ((msb & 0x10) == 0x10)
                checkBox12.IsChecked = true;
            if ((msb & 0x20) == 0x20)
                checkBox13.IsChecked = true;
            if ((msb & 0x40) == 0x40)
                checkBox14.IsChecked = true;
            if ((msb & 0x80) == 0x80)
                checkBox15.IsChecked = true;

            if ((lsb & 0x01) == 0x01)
                block_otp_lock_bit.IsChecked = true;
            if ((lsb & 0x02) == 0x02)
                block_lock_bits_9_4.IsChecked = true;
            if ((lsb & 0x04) == 0x04)
                block_lock_bits_15_0.IsChecked = true;
            if ((lsb & 0x08) == 0x08)
                lock_otp.IsChecked = true;
            if ((lsb & 0x10) == 0x10)
                checkBox4.IsChecked = true;
            if ((lsb & 0x20) == 0x20)
                checkBox5.IsChecked = true;
            if ((lsb & 0x40) == 0x40)
                checkBox6.IsChecked = true;
            if ((lsb & 0x80) == 0x80)
                checkBox7.IsChecked = true;
            string str = Utilities.ByteArrayToHexString(m_data);
            str = str.Insert(2, " ");
            textBox1.Text = str;
            write_to_string_data(str);
        }

        #region Event Handlings

        /// <summary>
        /// Publishes the edited value to the shared model and selects it, reusing an equal existing
        /// entry rather than adding a duplicate.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            var model = m_container.Resolve<UltralightCModel>();
            var flag1 = false;

            // Reads DataList[0], so the list must not be empty. When that entry is 32 characters
            // long, 24 zeros are appended: an 8-character "00001A2B" becomes 32 characters, so it
            // can match entries of that length.
            if (model.DataList[0].Length == 32)
            {
                string_data += "000000000000000000000000";
            }
            for (int i = 0; i < model.DataList.Count; ++i)
            {
                // An exact, case-sensitive comparison. Both sides come from uppercase hex, so the
                // same bytes produce the same text.
                if (string.Equals(string_data, model.DataList[i]))
                {
                    model.SelectedData = model.DataList[i];
                    flag1 = true;
                    break;
                }
            }
            if (!flag1)
            {
                model.DataList.Add(string_data);
                model.SelectedData = model.DataList[model.DataList.Count - 1];
            }


            // Storing a copy makes this the value that a later Reset or a new dialog built from
            // the model starts from.
            model.lockBpage02_data.val = m_data.Clone() as byte[];
            this.Close();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Throws away unsaved clicks by reloading the bytes last stored on the model.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            UltralightCModel model = m_container.Resolve<UltralightCModel>();
            m_data = model.lockBpage02_data.val.Clone() as byte[];
            lsb = m_data[0];
            msb = m_data[1];

            // Cleared first because decode_data only ticks boxes and never unticks them.
            block_otp_lock_bit.IsChecked = false;
            block_lock_bits_9_4.IsChecked = false;
            block_lock_bits_15_0.IsChecked = false;
            lock_otp.IsChecked = false;
            checkBox4.IsChecked = false;
            checkBox5.IsChecked = false;
            checkBox6.IsChecked = false;
            checkBox7.IsChecked = false;
            checkBox8.IsChecked = false;
            checkBox9.IsChecked = false;
            checkBox10.IsChecked = false;
            checkBox11.IsChecked = false;
            checkBox12.IsChecked = false;
            checkBox13.IsChecked = false;
            checkBox14.IsChecked = false;
            checkBox15.IsChecked = false;

            decode_data();
        }

        /// <summary>
        /// Each low-byte handler passes a single-bit mask: 0x01 here, rising through 0x80 for
        /// checkBox7.
        /// </summary>
        private void block_otp_lock_bit_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x01;
            handle_checkBox_lsb(val, block_otp_lock_bit);
        }

        private void block_lock_bits_9_4_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x02;
            handle_checkBox_lsb(val, block_lock_bits_9_4);
        }

        private void block_lock_bits_15_0_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x04;
            handle_checkBox_lsb(val, block_lock_bits_15_0);
        }

        private void lock_otp_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x08;
            handle_checkBox_lsb(val, lock_otp);
        }

        private void checkBox4_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x10;
            handle_checkBox_lsb(val, checkBox4);
        }

        private void checkBox5_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x20;
            handle_checkBox_lsb(val, checkBox5);
        }

        private void checkBox6_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x40;
            handle_checkBox_lsb(val, checkBox6);
        }

        private void checkBox7_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x80;
            handle_checkBox_lsb(val, checkBox7);
        }

        /// <summary>
        /// checkBox8 through checkBox15 map to the high byte's bits 0x01 through 0x80.
        /// </summary>
        private void checkBox8_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x01;
            handle_checkBox_msb(val, checkBox8);
        }

        private void checkBox9_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x02;
            handle_checkBox_msb(val, checkBox9);
        }

        private void checkBox10_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x04;
            handle_checkBox_msb(val, checkBox10);
        }

        private void checkBox11_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x08;
            handle_checkBox_msb(val, checkBox11);
        }

        private void checkBox12_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x10;
            handle_checkBox_msb(val, checkBox12);
        }

        private void checkBox13_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x20;
            handle_checkBox_msb(val, checkBox13);
        }

        private void checkBox14_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x40;
            handle_checkBox_msb(val, checkBox14);
        }

        private void checkBox15_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0x80;
            handle_checkBox_msb(val, checkBox15);
        }

        /// <summary>
        /// Asks the provider to run "UlcRead" with page number 2, passed as a byte along with its
        /// type.
        /// </summary>
        private void btnReadUlcPage02_Click(object sender, RoutedEventArgs e)
        {
            ActionService.UlcData ulcCmdData = new ActionService.UlcData();
            byte Page = 0x02;

            ulcCmdData.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object> { Page, typeof(byte) });
            ActionService.UlcData resData = m_provider.ExecuteUlcCommand("UlcRead", ulcCmdData);

            // On any non-zero status nothing changes, and the current bytes and checkboxes stay as
            // they were.
            if (resData.Status == 0)
            {
                byte[] readData = (byte[])(resData.ArgumentMap["Data"][0] as byte[]).Clone();

                // Bytes 2 and 3 of the reply become the low and high bytes. The reply must
                // therefore hold at least four bytes.
                m_data[0] = readData[2];
                m_data[1] = readData[3];
                lsb = m_data[0];
                msb = m_data[1];

                block_otp_lock_bit.IsChecked = false;
                block_lock_bits_9_4.IsChecked = false;
                block_lock_bits_15_0.IsChecked = false;
                lock_otp.IsChecked = false;
                checkBox4.IsChecked = false;
                checkBox5.IsChecked = false;
                checkBox6.IsChecked = false;
                checkBox7.IsChecked = false;
                checkBox8.IsChecked = false;
                checkBox9.IsChecked = false;
                checkBox10.IsChecked = false;
                checkBox11.IsChecked = false;
                checkBox12.IsChecked = false;
                checkBox13.IsChecked = false;
                checkBox14.IsChecked = false;
                checkBox15.IsChecked = false;

                decode_data();
            }
        }

        #endregion Event Handlings
    }
}
