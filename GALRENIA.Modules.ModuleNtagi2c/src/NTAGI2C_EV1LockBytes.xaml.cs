/*
 * Runs a modal WPF dialog that shows an NTAG I2C tag's lock bytes as check boxes and lets the user
 * edit, read and write them. Two static lock bytes and three dynamic lock bytes are each kept
 * twice: in a byte array that is displayed and written, and in single-byte fields that the bit
 * handlers change. Every check box click sets or clears one bit, copies that byte back into its
 * array, then refreshes the hex text box and the public string_data. Reads and writes go through
 * NTAGI2CModel or NTAGI2CV2Model, resolved from the Unity container on each call, with the version
 * bytes and selected sector choosing page 02, E0 or E2. The 1K and 2K dynamic views share the same
 * dynamic byte fields, so whichever view was read or clicked last defines what a dynamic write
 * sends.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using ActionService;

using Microsoft.Practices.Unity;

using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Resources;

using HexStringConv = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAGI2C_EV1LockBytes.xaml
    /// </summary>
    public partial class NTAGI2C_EV1LockBytes : Window, IEV1LockBytes
    {
        /// <summary>
        /// Resolves a new or shared model on every read, write and reset, so this dialog never
        /// keeps a model reference of its own.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Static lock bytes as displayed and written to page 02; index 0 must always equal lsb and
        /// index 1 must always equal msb, because the handlers change the single-byte fields and
        /// then copy them back into this array.
        /// </summary>
        private Byte[] m_data;
        /// <summary>
        /// Working copy of m_data[0]; bits 0x01 to 0x08 map to the four named static check boxes
        /// and bits 0x10 to 0x80 map to checkBox4 to checkBox7.
        /// </summary>
        private byte lsb;
        /// <summary>
        /// Working copy of m_data[1]; bit 0x01 maps to checkBox8 and each higher bit maps to the
        /// next box, up to checkBox15 for 0x80, so checkBoxN stands for bit N of the 16-bit value
        /// msb * 256 + lsb.
        /// </summary>
        private byte msb;
        /// <summary>
        /// Three dynamic lock bytes; index 0, 1 and 2 must always match lsb_dlb, midbyte_dlb and
        /// msb_dlb, and both the 1K and the 2K dynamic write buttons send this array.
        /// </summary>
        private Byte[] m_data_dlb;
        private byte lsb_dlb;
        private byte midbyte_dlb;
        private byte msb_dlb;

        /// <summary>
        /// Public hex text of whichever lock bytes were last decoded or edited, static or dynamic,
        /// with the spaces removed and "0000" in front.
        /// </summary>
        public string string_data;
        /// <summary>
        /// Result flag for the dynamic reads only: each dynamic read clears it first and sets it
        /// true only after the bytes are decoded, so a failed read or a thrown exception leaves it
        /// false.
        /// </summary>
        public bool m_ReadSuccessful;
        WindowName m_cmdParentWindow;
        private Uri m_image;

        /// <summary>
        /// Clones both providers' arrays so that check box edits never reach the providers' own
        /// buffers; the static array needs at least 2 bytes and the dynamic array at least 3, or
        /// the indexing below throws.
        /// </summary>
        public NTAGI2C_EV1LockBytes(IUnityContainer container, LockByteStaticDataProvider staticlock_data, LockByteDynamicDataProvider dynamiclock_data, WindowName cmdWindow)
        {
            // Must run before anything touches the named check boxes and text boxes, because
            // InitializeComponent is what creates them from the XAML.
            InitializeComponent();
            m_container = container;
            // static lock
            m_data = staticlock_data.val.Clone() as Byte[];
            lsb = m_data[0]; msb = m_data[1];
            // Holds this literal only until the first decode or check box change, because
            // write_to_string_data then replaces it.
            string_data = "0x2A200000"; // lsb is always 0x20 and msb is always 0x00; (2: 0010) and (0: 0000); 0x2A <= changed for SLI-X ic (DS V2.6), Bit 9 from 0 to 1
            // dynamic Lock
            m_data_dlb = dynamiclock_data.val.Clone() as Byte[];
            // The check boxes are not set here; they stay unchecked until Window_Loaded or a
            // get-version click reads the tag and decodes the bytes.
            lsb_dlb = m_data_dlb[0]; midbyte_dlb = m_data_dlb[1]; msb_dlb = m_data_dlb[2];

            m_cmdParentWindow = cmdWindow;

            // Pack URI into the shared resources assembly; BitmapFrame.Create loads the icon at
            // once, so if the resource is missing the constructor throws.
            m_image = new Uri("pack://application:,,,/GALRENIA.Resources;component/Images/nxp_lite.ico", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(m_image);
        }

        public void ShowEV1LockBytes()
        {
            // Blocks the caller until the dialog closes, because DisplayDialog uses ShowDialog.
            DisplayDialog();
        }

        private void DisplayDialog()
        {
            // Sets the owner before ShowDialog so the dialog stays above the main window and is
            // modal to it.
            Owner = Application.Current.MainWindow;
            ShowDialog();
            return;
        }
        /// <summary>
        /// Strips the display spaces and puts "0000" in front; for example, the static text "20 00"
        /// becomes "2000" and then "00002000", and the dynamic text "FF 3F 7F" becomes "00FF3F7F".
        /// </summary>
        private void write_to_string_data(String data)
        {
            String ret = data;
            ret = ret.Replace(" ", "");
            ret = "0000" + ret;
            string_data = ret;
        }
        /// <summary>
        /// Sets the bit when the box is checked and clears it otherwise; for example, with lsb 0x20
        /// and bit 0x01, checking gives 0x20 | 0x01 = 0x21, and unchecking gives 0x21 &amp; 0xFE =
        /// 0x20.
        /// </summary>
        private void handle_checkBox_lsb_static(byte data, CheckBox item)
        {
            byte b = data;
            // The inverse mask keeps every other bit: ~0x01 is 0xFE, so the AND below clears only
            // the clicked bit.
            byte b2 = (byte)~b;
            // Compares with true because IsChecked is a nullable bool; an indeterminate null state
            // counts as unchecked and clears the bit.
            if (item.IsChecked == true)
                lsb |= b;
            else lsb &= b2;
            // Copies the byte back, because m_data, not lsb, is what gets shown and written to
            // page 02.
            m_data[0] = lsb;
            string str = Utilities.ByteArrayToHexString(m_data);

            // Inserting at index 2 puts one space after the first byte's two hex digits, for
            // example "2100" becomes "21 00".
            str = str.Insert(2, " ");
            txtStaticLockValue.Text = str;
            write_to_string_data(str);

        }
        /// <summary>
        /// Works like the lsb handler, but on msb and m_data[1], so these bits change only the
        /// second byte shown in the text box.
        /// </summary>
        private void handle_checkBox_msb_static(byte data, CheckBox item)
        {
            byte b = data;
            byte b2 = (byte)~b;
            if (item.IsChecked == true)
                msb |= b;
            else msb &= b2;
            m_data[1] = msb;
            string str = Utilities.ByteArrayToHexString(m_data);

            str = str.Insert(2, " ");
            txtStaticLockValue.Text = str;
            write_to_string_data(str);
        }
        /// <summary>
        /// Clears all sixteen static boxes first, because each test below can only check a box,
        /// never uncheck one; then it checks one box per set bit and refreshes the text and
        /// string_data from m_data.
        /// </summary>
        public void decode_data()
        {
            resetStaticLockCheckBoxes();

            // The msb tests map bit values 0x01 to 0x80 to checkBox8 to checkBox15, matching the
            // handlers that the checkBox8 to checkBox15 clicks call.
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
            // The lsb tests map bit values 0x01 to 0x08 to the four named boxes and bit values
            // 0x10 to 0x80 to checkBox4 to checkBox7; for example, lsb 0x21 checks
            // block_cc_lock_bit and checkBox5.
            if ((lsb & 0x01) == 0x01)
                block_cc_lock_bit.IsChecked = true;
            if ((lsb & 0x02) == 0x02)
                block_lock_bits_9_4.IsChecked = true;
            if ((lsb & 0x04) == 0x04)
                block_lock_bits_15_10.IsChecked = true;
            if ((lsb & 0x08) == 0x08)
                lock_cc.IsChecked = true;
            if ((lsb & 0x10) == 0x10)
                checkBox4.IsChecked = true;
            if ((lsb & 0x20) == 0x20)
                checkBox5.IsChecked = true;
            if ((lsb & 0x40) == 0x40)
                checkBox6.IsChecked = true;
            if ((lsb & 0x80) == 0x80)
                checkBox7.IsChecked = true;
            // display
            String str = Utilities.ByteArrayToHexString(m_data);
            str = str.Insert(2, " ");
            txtStaticLockValue.Text = str;
            write_to_string_data(str);
        }
        /// <summary>
        /// Unchecks every static box, including the named ones, so that decode_data starts from a
        /// blank state.
        /// </summary>
        private void resetStaticLockCheckBoxes()
        {
            block_cc_lock_bit.IsChecked = false;
            block_lock_bits_9_4.IsChecked = false;
            block_lock_bits_15_10.IsChecked = false;
            lock_cc.IsChecked = false;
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
        }
        /// <summary>
        /// Reloads the static bytes from the model's lock-page data, not from the tag, and clones
        /// them so later clicks do not change the model's array.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            NTAGI2CModel model = m_container.Resolve<NTAGI2CModel>();
            m_data = model.lockBpage_static_data.val.Clone() as Byte[];
            // The single-byte fields must be refreshed together with m_data, or the next click
            // would write an old lsb or msb back over the reloaded array.
            lsb = m_data[0];
            msb = m_data[1];
            decode_data();
        }

        private void WritePage02(object sender, RoutedEventArgs e)
        {
            NTAGI2CModel model = m_container.Resolve<NTAGI2CModel>();
            // Passes m_data itself, not a copy, so what gets written is whatever the check boxes
            // and the reset or read left in that array.
            model.LockBytes_WritePage02(sender, m_data);
        }

        /// <summary>
        /// Reads the static lock bytes from page 02.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadStaticLockBytes(object sender, RoutedEventArgs e)
        {
            // Reads page 02; only when the status is Success and the first "Data" entry is not
            // null are any bytes or boxes changed, so a failed read keeps the current display.
            NTAGI2CModel model = m_container.Resolve<NTAGI2CModel>();
            Ntagi2cData result = model.Ev1LockBytes_NTAG_Read(
                sender, LockBytesPage.PageX02);
            if (result.Status == ResultCodes.Success
                && result.ArgumentMap["Data"][0] != null)
            {
                Byte[] resultData =
                    (result.ArgumentMap["Data"][0] as Byte[]).Clone() as Byte[];
                // The static lock bytes come from positions 2 and 3 of the page data, which is why
                // the returned array must hold at least 4 bytes.
                m_data[0] = resultData[2];
                m_data[1] = resultData[3];

                lsb = m_data[0];
                msb = m_data[1];

                // decode_data clears the same boxes again itself, so this call only repeats that
                // reset.
                resetStaticLockCheckBoxes();
                decode_data();
            }
        }

        /// <summary>
        /// The button handler only forwards to ReadStaticLockBytes, which Window_Loaded also calls
        /// directly.
        /// </summary>
        private void btnReadPage02_Click(object sender, RoutedEventArgs e)
        {
            ReadStaticLockBytes(
                sender, e);
        }

        /// <summary>
        /// Static lsb bit 0x01; the handlers from here through checkBox7 set bits 0x01 to 0x80 of
        /// lsb in order, matching the tests in decode_data.
        /// </summary>
        private void block_cc_lock_bit_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x01;
            handle_checkBox_lsb_static(b, block_cc_lock_bit);
        }

        private void block_lock_bits_9_4_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x02;
            handle_checkBox_lsb_static(b, block_lock_bits_9_4);
        }

        private void block_lock_bits_15_10_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x04;
            handle_checkBox_lsb_static(b, block_lock_bits_15_10);
        }

        private void lock_cc_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x08;
            handle_checkBox_lsb_static(b, lock_cc);
        }

        /// <summary>
        /// checkBox4 to checkBox7 handle the upper half of lsb, bit values 0x10 to 0x80.
        /// </summary>
        private void checkBox4_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x10;
            handle_checkBox_lsb_static(b, checkBox4);
        }

        private void checkBox5_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x20;
            handle_checkBox_lsb_static(b, checkBox5);
        }
        private void checkBox6_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x40;
            handle_checkBox_lsb_static(b, checkBox6);
        }
        private void checkBox7_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x80;
            handle_checkBox_lsb_static(b, checkBox7);
        }
        /// <summary>
        /// checkBox8 to checkBox15 handle msb, bit values 0x01 to 0x80, so checkBoxN sets bit N of
        /// the 16-bit static value.
        /// </summary>
        private void checkBox8_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x01;
            handle_checkBox_msb_static(b, checkBox8);
        }
        private void checkBox9_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x02;
            handle_checkBox_msb_static(b, checkBox9);
        }
        private void checkBox10_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x04;
            handle_checkBox_msb_static(b, checkBox10);
        }
        private void checkBox11_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x08;
            handle_checkBox_msb_static(b, checkBox11);
        }
        private void checkBox12_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x10;
            handle_checkBox_msb_static(b, checkBox12);
        }
        private void checkBox13_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x20;
            handle_checkBox_msb_static(b, checkBox13);
        }
        private void checkBox14_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x40;
            handle_checkBox_msb_static(b, checkBox14);
        }
        private void checkBox15_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x80;
            handle_checkBox_msb_static(b, checkBox15);
        }
        // dynamic lock-1K
        private void handle_checkBox_lsb_dynamic_1K(byte data, CheckBox item)
        {
            byte b = data;
            byte b2 = (byte)~b;
            if (item.IsChecked == true)
                lsb_dlb |= b;
            else lsb_dlb &= b2;
            m_data_dlb[0] = lsb_dlb;
            string str = Utilities.ByteArrayToHexString(m_data_dlb);

            str = str.Insert(2, " ");
            // Index 5 is counted after the first space was added: two digits, a space, then two
            // more digits.
            str = str.Insert(5, " ");
            txtLBDynamic1K.Text = str;
            write_to_string_data(str);

        }
        /// <summary>
        /// Changes the middle dynamic byte; only bit values 0x01 to 0x20 have 1K boxes, so bits
        /// 0x40 and 0x80 of this byte are kept in m_data_dlb as they are and sent unchanged on
        /// write.
        /// </summary>
        private void handle_checkBox_midbyte_dynamic_1K(byte data, CheckBox item)
        {
            byte b = data;
            byte b2 = (byte)~b;
            if (item.IsChecked == true)
                midbyte_dlb |= b;
            else midbyte_dlb &= b2;
            m_data_dlb[1] = midbyte_dlb;
            string str = Utilities.ByteArrayToHexString(m_data_dlb);

            str = str.Insert(2, " ");
            str = str.Insert(5, " ");
            txtLBDynamic1K.Text = str;
            write_to_string_data(str);

        }
        /// <summary>
        /// Changes the last dynamic byte; in the 1K view only bit values 0x01 to 0x40 have boxes,
        /// so bit 0x80 is kept as it is.
        /// </summary>
        private void handle_checkBox_msb_dynamic_1K(byte data, CheckBox item)
        {
            byte b = data;
            byte b2 = (byte)~b;
            if (item.IsChecked == true)
                msb_dlb |= b;
            else msb_dlb &= b2;
            m_data_dlb[2] = msb_dlb;
            string str = Utilities.ByteArrayToHexString(m_data_dlb);

            str = str.Insert(2, " ");
            str = str.Insert(5, " ");
            txtLBDynamic1K.Text = str;
            write_to_string_data(str);
        }
        /// <summary>
        /// The 1K page-lock boxes for the first dynamic byte run from bit 0x80 for
        /// lock_page_128_143 down to bit 0x01 for lock_page_16_31, matching decode_data_dynamic_1K.
        /// </summary>
        private void lock_page_128_143_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x80;
            handle_checkBox_lsb_dynamic_1K(b, lock_page_128_143);
        }

        private void lock_page_112_127_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x40;
            handle_checkBox_lsb_dynamic_1K(b, lock_page_112_127);
        }

        private void lock_page_96_111_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x20;
            handle_checkBox_lsb_dynamic_1K(b, lock_page_96_111);
        }

        private void lock_page_80_95_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x10;
            handle_checkBox_lsb_dynamic_1K(b, lock_page_80_95);
        }

        private void lock_page_64_79_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x08;
            handle_checkBox_lsb_dynamic_1K(b, lock_page_64_79);
        }

        private void lock_page_48_63_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x04;
            handle_checkBox_lsb_dynamic_1K(b, lock_page_48_63);
        }

        private void lock_page_32_47_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x02;
            handle_checkBox_lsb_dynamic_1K(b, lock_page_32_47);
        }

        private void lock_page_16_31_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x01;
            handle_checkBox_lsb_dynamic_1K(b, lock_page_16_31);
        }

        /// <summary>
        /// Middle-byte boxes for the 1K view: bit 0x20 for lock_page_224_225 down to bit 0x01 for
        /// lock_page_144_159.
        /// </summary>
        private void lock_page_224_225_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x20;
            handle_checkBox_midbyte_dynamic_1K(b, lock_page_224_225);
        }

        private void lock_page_208_223_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x10;
            handle_checkBox_midbyte_dynamic_1K(b, lock_page_208_223);
        }

        private void lock_page_192_207_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x08;
            handle_checkBox_midbyte_dynamic_1K(b, lock_page_192_207);
        }

        private void lock_page_176_191_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x04;
            handle_checkBox_midbyte_dynamic_1K(b, lock_page_176_191);
        }

        private void lock_page_160_175_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x02;
            handle_checkBox_midbyte_dynamic_1K(b, lock_page_160_175);
        }

        private void lock_page_144_159_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x01;
            handle_checkBox_midbyte_dynamic_1K(b, lock_page_144_159);
        }

        /// <summary>
        /// Last-byte boxes for the 1K view: bit 0x40 for block_lock_bits_208_225 down to bit 0x01
        /// for block_lock_bits_16_47.
        /// </summary>
        private void block_lock_bits_208_225_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x40;
            handle_checkBox_msb_dynamic_1K(b, block_lock_bits_208_225);
        }

        private void block_lock_bits_176_207_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x20;
            handle_checkBox_msb_dynamic_1K(b, block_lock_bits_176_207);
        }

        private void block_lock_bits_144_175_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x10;
            handle_checkBox_msb_dynamic_1K(b, block_lock_bits_144_175);
        }

        private void block_lock_bits_112_143_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x08;
            handle_checkBox_msb_dynamic_1K(b, block_lock_bits_112_143);
        }

        private void block_lock_bits_80_111_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x04;
            handle_checkBox_msb_dynamic_1K(b, block_lock_bits_80_111);
        }

        private void block_lock_bits_48_79_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x02;
            handle_checkBox_msb_dynamic_1K(b, block_lock_bits_48_79);
        }

        private void block_lock_bits_16_47_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x01;
            handle_checkBox_msb_dynamic_1K(b, block_lock_bits_16_47);
        }

        /// <summary>
        /// Only checks boxes for set bits and never clears any, so the caller must uncheck all 1K
        /// boxes first, as btnLBDynamic1K_Read_Click does; otherwise boxes from an earlier read
        /// stay checked.
        /// </summary>
        public void decode_data_dynamic_1K()
        {
            #region page lock bit
            // For example, lsb_dlb 0x05 checks lock_page_16_31 and lock_page_48_63, because 0x05
            // has bits 0x01 and 0x04 set.
            if ((lsb_dlb & 0x01) == 0x01)
                lock_page_16_31.IsChecked = true;
            if ((lsb_dlb & 0x02) == 0x02)
                lock_page_32_47.IsChecked = true;
            if ((lsb_dlb & 0x04) == 0x04)
                lock_page_48_63.IsChecked = true;
            if ((lsb_dlb & 0x08) == 0x08)
                lock_page_64_79.IsChecked = true;
            if ((lsb_dlb & 0x10) == 0x10)
                lock_page_80_95.IsChecked = true;
            if ((lsb_dlb & 0x20) == 0x20)
                lock_page_96_111.IsChecked = true;
            if ((lsb_dlb & 0x40) == 0x40)
                lock_page_112_127.IsChecked = true;
            if ((lsb_dlb & 0x80) == 0x80)
                lock_page_128_143.IsChecked = true;
            if ((midbyte_dlb & 0x01) == 0x01)
                lock_page_144_159.IsChecked = true;
            if ((midbyte_dlb & 0x02) == 0x02)
                lock_page_160_175.IsChecked = true;
            if ((midbyte_dlb & 0x04) == 0x04)
                lock_page_176_191.IsChecked = true;
            if ((midbyte_dlb & 0x08) == 0x08)
                lock_page_192_207.IsChecked = true;
            if ((midbyte_dlb & 0x10) == 0x10)
                lock_page_208_223.IsChecked = true;
            if ((midbyte_dlb & 0x20) == 0x20)
                lock_page_224_225.IsChecked = true;
            #endregion

            #region block lock bit
            if ((msb_dlb & 0x01) == 0x01)
                block_lock_bits_16_47.IsChecked = true;
            if ((msb_dlb & 0x02) == 0x02)
                block_lock_bits_48_79.IsChecked = true;
            if ((msb_dlb & 0x04) == 0x04)
                block_lock_bits_80_111.IsChecked = true;
            if ((msb_dlb & 0x08) == 0x08)
                block_lock_bits_112_143.IsChecked = true;
            if ((msb_dlb & 0x10) == 0x10)
                block_lock_bits_144_175.IsChecked = true;
            if ((msb_dlb & 0x20) == 0x20)
                block_lock_bits_176_207.IsChecked = true;
            if ((msb_dlb & 0x40) == 0x40)
                block_lock_bits_208_225.IsChecked = true;
            #endregion
            // Refreshes the 1K text box and string_data from the whole dynamic array, so bits with
            // no check box still show in the hex.
            String str = Utilities.ByteArrayToHexString(m_data_dlb);
            str = str.Insert(2, " ");
            str = str.Insert(5, " ");
            txtLBDynamic1K.Text = str;
            write_to_string_data(str);
        }
        /// <summary>
        /// Sends the shared dynamic array to the model's 1K write; the result is not examined, so a
        /// failed write leaves the display and m_ReadSuccessful as they were.
        /// </summary>
        private void btnLBDynamic1K_Write_Click(object sender, RoutedEventArgs e)
        {
            NTAGI2CModel model = m_container.Resolve<NTAGI2CModel>();
            Ntagi2cData result = model.LockBytes_WritePage_E2_1K(
                sender, m_data_dlb);
        }

        private void btnLBDynamic1K_Read_Click(object sender, RoutedEventArgs e)
        {
            m_ReadSuccessful = false;
            NTAGI2CModel model = m_container.Resolve<NTAGI2CModel>();
            // Reads page E2 through NTAGI2CModel; unlike the 2K read, this path does not depend on
            // the selected sector.
            Ntagi2cData result = model.Ev1LockBytes_NTAG_Read(
                sender, LockBytesPage.PageXE2);
            if (result.Status == ResultCodes.Success
                && result.ArgumentMap["Data"][0] != null)
            {
                Byte[] resultData =
                    (result.ArgumentMap["Data"][0] as Byte[]).Clone() as Byte[];
                // The dynamic bytes are the first three bytes of the returned data, so the
                // returned array must hold at least 3 bytes.
                m_data_dlb[0] = resultData[0];
                m_data_dlb[1] = resultData[1];
                m_data_dlb[2] = resultData[2];
                // Both the array and the single-byte fields are refreshed, so later 1K or 2K
                // clicks build on the bytes just read.
                lsb_dlb = m_data_dlb[0];
                midbyte_dlb = m_data_dlb[1];
                msb_dlb = m_data_dlb[2];

                // Page and block lock bits
                lock_page_16_31.IsChecked = false;
                lock_page_32_47.IsChecked = false;
                lock_page_48_63.IsChecked = false;
                lock_page_64_79.IsChecked = false;
                lock_page_80_95.IsChecked = false;
                lock_page_96_111.IsChecked = false;
                lock_page_112_127.IsChecked = false;
                lock_page_128_143.IsChecked = false;
                lock_page_144_159.IsChecked = false;
                lock_page_160_175.IsChecked = false;
                lock_page_176_191.IsChecked = false;
                lock_page_192_207.IsChecked = false;
                lock_page_208_223.IsChecked = false;
                lock_page_224_225.IsChecked = false;
                block_lock_bits_16_47.IsChecked = false;
                block_lock_bits_48_79.IsChecked = false;
                block_lock_bits_80_111.IsChecked = false;
                block_lock_bits_112_143.IsChecked = false;
                block_lock_bits_144_175.IsChecked = false;
                block_lock_bits_176_207.IsChecked = false;
                block_lock_bits_208_225.IsChecked = false;
                decode_data_dynamic_1K();
                m_ReadSuccessful = true;
            }
            else
                m_ReadSuccessful = false;
        }
        // dynamic lock- 2K
        private void handle_checkBox_lsb_dynamic_2K(byte data, CheckBox item)
        {
            byte b = data;
            byte b2 = (byte)~b;
            if (item.IsChecked == true)
                lsb_dlb |= b;
            else lsb_dlb &= b2;
            m_data_dlb[0] = lsb_dlb;
            string str = Utilities.ByteArrayToHexString(m_data_dlb);

            str = str.Insert(2, " ");
            str = str.Insert(5, " ");
            txtLBDynamic2K.Text = str;
            write_to_string_data(str);

        }
        /// <summary>
        /// In the 2K view all eight bits of the middle byte have boxes, bit values 0x01 to 0x80.
        /// </summary>
        private void handle_checkBox_midbyte_dynamic_2K(byte data, CheckBox item)
        {
            byte b = data;
            byte b2 = (byte)~b;
            if (item.IsChecked == true)
                midbyte_dlb |= b;
            else midbyte_dlb &= b2;
            m_data_dlb[1] = midbyte_dlb;
            string str = Utilities.ByteArrayToHexString(m_data_dlb);

            str = str.Insert(2, " ");
            str = str.Insert(5, " ");
            txtLBDynamic2K.Text = str;
            write_to_string_data(str);
        }
        /// <summary>
        /// In the 2K view all eight bits of the last byte have boxes, bit values 0x01 to 0x80.
        /// </summary>
        private void handle_checkBox_msb_dynamic_2K(byte data, CheckBox item)
        {
            byte b = data;
            byte b2 = (byte)~b;
            if (item.IsChecked == true)
                msb_dlb |= b;
            else msb_dlb &= b2;
            m_data_dlb[2] = msb_dlb;
            string str = Utilities.ByteArrayToHexString(m_data_dlb);

            str = str.Insert(2, " ");
            str = str.Insert(5, " ");
            txtLBDynamic2K.Text = str;
            write_to_string_data(str);
        }
        /// <summary>
        /// The 2K first-byte boxes run from bit 0x80 for lock_page_240_271 down to bit 0x01 for
        /// lock_page_16_47.
        /// </summary>
        private void lock_page_240_271_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x80;
            handle_checkBox_lsb_dynamic_2K(b, lock_page_240_271);
        }

        private void lock_page_208_239_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x40;
            handle_checkBox_lsb_dynamic_2K(b, lock_page_208_239);
        }

        private void lock_page_176_207_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x20;
            handle_checkBox_lsb_dynamic_2K(b, lock_page_176_207);
        }

        private void lock_page_144_175_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x10;
            handle_checkBox_lsb_dynamic_2K(b, lock_page_144_175);
        }

        private void lock_page_112_143_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x08;
            handle_checkBox_lsb_dynamic_2K(b, lock_page_112_143);
        }

        private void lock_page_80_111_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x04;
            handle_checkBox_lsb_dynamic_2K(b, lock_page_80_111);
        }

        private void lock_page_48_79_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x02;
            handle_checkBox_lsb_dynamic_2K(b, lock_page_48_79);
        }

        private void lock_page_16_47_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x01;
            handle_checkBox_lsb_dynamic_2K(b, lock_page_16_47);
        }

        /// <summary>
        /// Middle-byte boxes for the 2K view: bit 0x80 for lock_page_496_511 down to bit 0x01 for
        /// lock_page_272_303.
        /// </summary>
        private void lock_page_496_511_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x80;
            handle_checkBox_midbyte_dynamic_2K(b, lock_page_496_511);
        }

        private void lock_page_464_479_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x40;
            handle_checkBox_midbyte_dynamic_2K(b, lock_page_464_479);
        }

        private void lock_page_432_463_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x20;
            handle_checkBox_midbyte_dynamic_2K(b, lock_page_432_463);
        }

        private void lock_page_400_431_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x10;
            handle_checkBox_midbyte_dynamic_2K(b, lock_page_400_431);
        }

        private void lock_page_368_399_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x08;
            handle_checkBox_midbyte_dynamic_2K(b, lock_page_368_399);
        }

        private void lock_page_336_367_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x04;
            handle_checkBox_midbyte_dynamic_2K(b, lock_page_336_367);
        }

        private void lock_page_304_335_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x02;
            handle_checkBox_midbyte_dynamic_2K(b, lock_page_304_335);
        }

        private void lock_page_272_303_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x01;
            handle_checkBox_midbyte_dynamic_2K(b, lock_page_272_303);
        }

        /// <summary>
        /// Last-byte boxes for the 2K view: bit 0x80 for block_lock_bits_464_479 down to bit 0x01
        /// for block_lock_bits_16_79.
        /// </summary>
        private void block_lock_bits_464_479_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x80;
            handle_checkBox_msb_dynamic_2K(b, block_lock_bits_464_479);
        }

        private void block_lock_bits_400_463_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x40;
            handle_checkBox_msb_dynamic_2K(b, block_lock_bits_400_463);
        }

        private void block_lock_bits_336_399_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x20;
            handle_checkBox_msb_dynamic_2K(b, block_lock_bits_336_399);
        }

        private void block_lock_bits_272_335_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x10;
            handle_checkBox_msb_dynamic_2K(b, block_lock_bits_272_335);
        }

        private void block_lock_bits_208_271_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x08;
            handle_checkBox_msb_dynamic_2K(b, block_lock_bits_208_271);
        }
        
        private void block_lock_bits_144_207_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x04;
            handle_checkBox_msb_dynamic_2K(b, block_lock_bits_144_207);
        }

        private void block_lock_bits_80_143_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x02;
            handle_checkBox_msb_dynamic_2K(b, block_lock_bits_80_143);
        }

        private void block_lock_bits_16_79_Click(object sender, RoutedEventArgs e)
        {
            byte b = 0x01;
            handle_checkBox_msb_dynamic_2K(b, block_lock_bits_16_79);
        }

        /// <summary>
        /// Like the 1K decode, it only sets boxes, so btnLBDynamic2K_Read_Click clears all 24 of
        /// them first; here every bit of all three bytes has a box.
        /// </summary>
        public void decode_data_dynamic_2K()
        {
            #region page lock bit
            // For example, with midbyte_dlb 0xC0, the middle-byte tests check lock_page_464_479
            // for bit 0x40 and lock_page_496_511 for bit 0x80.
            if ((lsb_dlb & 0x01) == 0x01)
                lock_page_16_47.IsChecked = true;
            if ((lsb_dlb & 0x02) == 0x02)
                lock_page_48_79.IsChecked = true;
            if ((lsb_dlb & 0x04) == 0x04)
                lock_page_80_111.IsChecked = true;
            if ((lsb_dlb & 0x08) == 0x08)
                lock_page_112_143.IsChecked = true;
            if ((lsb_dlb & 0x10) == 0x10)
                lock_page_144_175.IsChecked = true;
            if ((lsb_dlb & 0x20) == 0x20)
                lock_page_176_207.IsChecked = true;
            if ((lsb_dlb & 0x40) == 0x40)
                lock_page_208_239.IsChecked = true;
            if ((lsb_dlb & 0x80) == 0x80)
                lock_page_240_271.IsChecked = true;
            if ((midbyte_dlb & 0x01) == 0x01)
                lock_page_272_303.IsChecked = true;
            if ((midbyte_dlb & 0x02) == 0x02)
                lock_page_304_335.IsChecked = true;
            if ((midbyte_dlb & 0x04) == 0x04)
                lock_page_336_367.IsChecked = true;
            if ((midbyte_dlb & 0x08) == 0x08)
                lock_page_368_399.IsChecked = true;
            if ((midbyte_dlb & 0x10) == 0x10)
                lock_page_400_431.IsChecked = true;
            if ((midbyte_dlb & 0x20) == 0x20)
                lock_page_432_463.IsChecked = true;
            if ((midbyte_dlb & 0x40) == 0x40)
                lock_page_464_479.IsChecked = true;
            if ((midbyte_dlb & 0x80) == 0x80)
                lock_page_496_511.IsChecked = true;
            #endregion

            #region block lock bit
            if ((msb_dlb & 0x01) == 0x01)
                block_lock_bits_16_79.IsChecked = true;
            if ((msb_dlb & 0x02) == 0x02)
                block_lock_bits_80_143.IsChecked = true;
            if ((msb_dlb & 0x04) == 0x04)
                block_lock_bits_144_207.IsChecked = true;
            if ((msb_dlb & 0x08) == 0x08)
                block_lock_bits_208_271.IsChecked = true;
            if ((msb_dlb & 0x10) == 0x10)
                block_lock_bits_272_335.IsChecked = true;
            if ((msb_dlb & 0x20) == 0x20)
                block_lock_bits_336_399.IsChecked = true;
            if ((msb_dlb & 0x40) == 0x40)
                block_lock_bits_400_463.IsChecked = true;
            if ((msb_dlb & 0x80) == 0x80)
                block_lock_bits_464_479.IsChecked = true;
            #endregion
            // Same three-byte formatting as the 1K view, but written to the 2K text box;
            // string_data gets the dynamic bytes as well.
            String str = Utilities.ByteArrayToHexString(m_data_dlb);
            str = str.Insert(2, " ");
            str = str.Insert(5, " ");
            txtLBDynamic2K.Text = str;
            write_to_string_data(str);
        }
        /// <summary>
        /// Runs get-version again before every write, because byte 5 of the parsed version chooses
        /// the target page.
        /// </summary>
        private void btnLBDynamic2K_Write_Click(object sender, RoutedEventArgs e)
        {
            NTAGI2CModel model = m_container.Resolve<NTAGI2CModel>();
            // First get the GetVersion information.
            model.EditUserConfig_NTAG_GetVersion(
                sender);
            // Fill the textbox.
            textBoxGetVersion.Text = model.ShareVersionInfo;
            // Parses the version text shown in the text box; if it yields no bytes, nothing is
            // written.
            byte[] data = HexStringConv.StringToByteArray(
                textBoxGetVersion.Text, MaskType.TwoByte);
            if (0 != data.Length)
            {
                // When version byte 5 is 0x02 the bytes go to page 0xE2, otherwise to page 0xE0;
                // in both cases the write is made through NTAGI2CModel.
                if (data[5] == 0x02)
                {
                    NTAGI2CV2Model modelv2 = m_container.Resolve<NTAGI2CV2Model>();
                    Ntagi2cData result = model.LockBytes_WritePage_2K(sender, m_data_dlb, 0xE2);
                }
                else
                {
                    Ntagi2cData result = model.LockBytes_WritePage_2K(sender, m_data_dlb, 0xE0);
                }
            }
        }

        /// <summary>
        /// Chooses the read by the selected sector: sector "00" reads page E2 through
        /// NTAGI2CV2Model, and any other value reads page E0 through NTAGI2CModel.
        /// </summary>
        private void btnLBDynamic2K_Read_Click(object sender, RoutedEventArgs e)
        {
            m_ReadSuccessful = false;

            Ntagi2cData result;
            NTAGI2CModel model = m_container.Resolve<NTAGI2CModel>();
            // This uses SelectedSector, whereas Window_Loaded uses valSelectedSector, so the two
            // can pick different pages if those properties differ.
            String selectedSector = model.SelectedSector;

            if (selectedSector == "00")
            {
                NTAGI2CV2Model modelv2 = m_container.Resolve<NTAGI2CV2Model>();
                result = modelv2.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageXE2);
            }
            else
            {
                result = model.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageXE0);
            }

            if (result.Status == ResultCodes.Success
                && result.ArgumentMap["Data"][0] != null)
            {
                Byte[] resultData =
                    (result.ArgumentMap["Data"][0] as Byte[]).Clone() as Byte[];
                // Only the first three returned bytes are used, in the same order as the 1K read:
                // first, middle, last.
                m_data_dlb[0] = resultData[0];
                m_data_dlb[1] = resultData[1];
                m_data_dlb[2] = resultData[2];
                lsb_dlb = m_data_dlb[0];
                midbyte_dlb = m_data_dlb[1];
                msb_dlb = m_data_dlb[2];
                // Clears all 2K boxes, including lock_page_496_511 even when it is hidden, so
                // decode_data_dynamic_2K starts from a blank state.
                lock_page_16_47.IsChecked = false;
                lock_page_48_79.IsChecked = false;
                lock_page_80_111.IsChecked = false;
                lock_page_112_143.IsChecked = false;
                lock_page_144_175.IsChecked = false;
                lock_page_176_207.IsChecked = false;
                lock_page_208_239.IsChecked = false;
                lock_page_240_271.IsChecked = false;
                lock_page_272_303.IsChecked = false;
                lock_page_304_335.IsChecked = false;
                lock_page_336_367.IsChecked = false;
                lock_page_368_399.IsChecked = false;
                lock_page_400_431.IsChecked = false;
                lock_page_432_463.IsChecked = false;
                lock_page_464_479.IsChecked = false;
                lock_page_496_511.IsChecked = false;
                block_lock_bits_16_79.IsChecked = false;
                block_lock_bits_80_143.IsChecked = false;
                block_lock_bits_144_207.IsChecked = false;
                block_lock_bits_208_271.IsChecked = false;
                block_lock_bits_272_335.IsChecked = false;
                block_lock_bits_336_399.IsChecked = false;
                block_lock_bits_400_463.IsChecked = false;
                block_lock_bits_464_479.IsChecked = false;
                decode_data_dynamic_2K();
                m_ReadSuccessful = true;
            }
            else
                m_ReadSuccessful = false;

        }
        /// <summary>
        /// Runs once, when the dispatcher next goes idle, after layout has set ActualHeight, and
        /// centers the window vertically; for example, a screen height of 1080 and a window height
        /// of 600 give Top = (1080 - 600) / 2 = 240.
        /// </summary>
        private void Hooks_DispatcherInactive(object sender, EventArgs e)
        {
            double h = this.ActualHeight;
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            this.Top = (screenHeight - h) / 2;
            // Unsubscribing makes the handler run only once per subscription; each get-version
            // click that finds a defined memory size subscribes it again.
            this.Dispatcher.Hooks.DispatcherInactive -= Hooks_DispatcherInactive;
        }

        private void close_button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Refreshes the version, decides the sector, and then shows the 1K or 2K group and reads
        /// it; any exception is only written to the console, so the dialog stays open with whatever
        /// it showed before.
        /// </summary>
        private void LockbytesGetVersion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_ReadSuccessful = false;
                String selectedSector = "";
                NTAGI2CModel model = m_container.Resolve<NTAGI2CModel>();
                
                // Always update all.
                model.EditUserConfig_NTAG_GetVersion(sender);           
                // Fill the textbox.
                textBoxGetVersion.Text = model.ShareVersionInfo;
                // Takes the sector from NTAGI2CModel first and replaces it with NTAGI2CV2Model's
                // sector when version byte 5 is 0x02.
                selectedSector = model.SelectedSector;
                byte[] data = HexStringConv.StringToByteArray(
                    textBoxGetVersion.Text, MaskType.TwoByte);
                if (0 != data.Length)
                {
                    if (data[5] == 0x02) {
                        NTAGI2CV2Model modelv2 = m_container.Resolve<NTAGI2CV2Model>();
                        selectedSector = modelv2.SelectedSector;
                    }
                }
                // The help message is hidden as soon as any version text is present, even if the
                // memory size matches neither case below.
                if (textBoxGetVersion.Text != null && textBoxGetVersion.Text.Length > 0)
                {
                    LockBytesHelpMessage.Visibility = Visibility.Hidden;
                    switch (model.m_MemorySize)
                    {
                        // MS4 shows only the 1K group, and only for sector "00"; any other sector
                        // leaves the group visibility unchanged and reads nothing.
                        case MemorySize.MS4:
                            {
                                if (selectedSector == "00")
                                {
                                    grpboxDL1K.Visibility = Visibility.Visible;
                                    grpboxDL2K.Visibility = Visibility.Collapsed;
                                    btnLBDynamic1K_Read_Click(sender, e);
                                }
                                break;
                            }
                        // MS5 has two branches: version byte 5 equal to 0x02 with sector "00"
                        // relabels the 2K boxes and reads page E2, while any other version byte
                        // with sector "01" reads page E0.
                        case MemorySize.MS5:
                            {
                                if (data.Length != 0)
                                {
                                    if (data[5] == 0x02)
                                    {
                                        if (selectedSector == "00")
                                        {
                                            // These label changes are never undone in the code
                                            // here; they remain for the rest of the dialog's life
                                            // once this branch runs.
                                            lock_page_240_271.Content = "(256 - 271)";
                                            lock_page_208_239.Content = "(208 - 225)";
                                            block_lock_bits_464_479.Content = "Block Lock Bits 464-511";
                                            lock_page_464_479.Content = "(464 - 495)";
                                            lock_page_496_511.Visibility = Visibility.Visible;
                                            grpboxDL2K.Visibility = Visibility.Visible;
                                            grpboxDL2K.Header = "NTAGI2C 2K : Sector[1]:Page[E2]";
                                            grpboxDL1K.Visibility = Visibility.Collapsed;
                                            btnLBDynamic2K_Read_Click(sender, e);
                                        }
                                    }
                                    else
                                    {
                                        if (selectedSector == "01")
                                        {
                                            grpboxDL2K.Visibility = Visibility.Visible;
                                            // In the E0 layout the lock_page_496_511 box is
                                            // hidden, but its bit 0x80 in the middle byte is still
                                            // decoded and written.
                                            grpboxDL2K.Header = "NTAGI2C 2K : Sector[1]:Page[E0]";
                                            lock_page_496_511.Visibility = Visibility.Collapsed;
                                            grpboxDL1K.Visibility = Visibility.Collapsed;
                                            btnLBDynamic2K_Read_Click(sender, e);
                                        }
                                    }
                                }
                                break;
                            }
                    }
                    // Any defined memory size subscribes the centering hook, even when neither
                    // group was shown.
                    if (model.m_MemorySize != MemorySize.undefined)
                        this.Dispatcher.Hooks.DispatcherInactive += Hooks_DispatcherInactive;
                }
            }
            catch (Exception error)
            {
                Console.WriteLine(error.Message);
            }                            
        }

        /// <summary>
        /// Only calls the base implementation, so templating behaves as in Window.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// On load, fetches the version and sector, then enables the static group and reads page 02
        /// only for sector "00" on an MS4 or MS5 tag; every other case disables the static group.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            NTAGI2CModel model = m_container.Resolve<NTAGI2CModel>();
            // First get the GetVersion information.
            model.EditUserConfig_NTAG_GetVersion(
                sender);
            // Fill the textbox.
            textBoxGetVersion.Text = model.ShareVersionInfo;
            // Uses valSelectedSector, not SelectedSector, as the starting sector; NTAGI2CV2Model's
            // value replaces it when version byte 5 is 0x02.
            String selectedSector =
                model.valSelectedSector;
            byte[] data = HexStringConv.StringToByteArray(
                textBoxGetVersion.Text, MaskType.TwoByte);
            if (0 != data.Length)
            {
                // Reading data[5] relies on the parsed version holding at least 6 bytes whenever
                // it is not empty.
                if (data[5] == 0x02) {
                    NTAGI2CV2Model modelv2 = m_container.Resolve<NTAGI2CV2Model>();
                    selectedSector = modelv2.valSelectedSector;
                }
            }
            switch (selectedSector)
            {
                case "00":
                    if ((model.m_MemorySize == MemorySize.MS5)
                        || (model.m_MemorySize == MemorySize.MS4))
                    {
                        groupBox1.IsEnabled = true;
                        ReadStaticLockBytes(sender, e);
                    }
                    break;
                default:
                    {
                        // Disabling groupBox1 stops static lock edits for sectors other than "00"
                        // and for unsupported memory sizes, while the dynamic groups depend only
                        // on the get-version click.
                        groupBox1.IsEnabled = false;
                        break;
                    }
            }
            return;
        }
    }
}
