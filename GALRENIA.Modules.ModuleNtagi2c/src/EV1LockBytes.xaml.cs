/*
 * Shows the lock bytes of an NTAG tag in a modal WPF window, with one check box per bit, and sends
 * edited bytes back through models resolved from a Unity container. The constructor copies the
 * stored bytes from the data providers into one byte array per section and masks the dynamic
 * sections. It mirrors each array byte into separate lsb, midbyte and msb fields, then calls the
 * decode methods, which tick boxes and show the value as spaced hex. A box click goes to a
 * handle_checkBox helper that sets or clears one bit in the matching field, copies it back into
 * the array and redraws the text; the Write buttons pass that array to a model, and the Read and
 * Reset buttons reload it, clear the boxes and decode again. The parent window picks the visible
 * groups, and LockbytesGetVersion shows one of five dynamic sections, chosen by the memory size
 * the model reports, once that section's read succeeds.
 */
using Microsoft.Practices.Unity;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using ActionService;
using GALRENIA.Modules.ModuleNtagi2c.Core;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    #region EV1LockBytes
    public partial class EV1LockBytes : System.Windows.Window, IEV1LockBytes
    {
        #region Fields
        /// <summary>
        /// Resolved on every read, write and reset to reach NTAG21xModel or NTAG203Model; the
        /// dialog keeps no model reference of its own between calls.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// The two lock bytes of page 0x02, at indexes 0 and 1. WritePage02 sends this array, not
        /// lsb and msb, so every change to those fields must be copied back here or the write sends
        /// the old value.
        /// </summary>
        private byte[] m_data;
        /// <summary>
        /// Working copy of m_data[0]; the click handlers change this byte first and then copy it
        /// into the array, and decode_data tests this field rather than the array.
        /// </summary>
        private byte lsb;
        private byte msb;
        /// <summary>
        /// Two bytes for the NTAG203 page 0x28 section. The constructor fills it only when the
        /// parent is the NTAG203 page, and it stays null for any other parent.
        /// </summary>
        private byte[] m_data_page40;
        private byte lsb_page40;
        private byte msb_page40;
        /// <summary>
        /// Three bytes for the page 0x24 section; lsb_MS1, midbyte_MS1 and msb_MS1 mirror indexes
        /// 0, 1 and 2. The constructor fills the MS arrays only when the parent is the NTAG21x
        /// page.
        /// </summary>
        private byte[] m_data_MS1;
        private byte lsb_MS1;
        private byte midbyte_MS1;
        private byte msb_MS1;
        /// <summary>
        /// Two bytes for the page 0x82 section. Two-byte sections show their text with one space
        /// and three-byte sections with two.
        /// </summary>
        private byte[] m_data_MS2;
        private byte lsb_MS2;
        private byte msb_MS2;
        /// <summary>
        /// Three bytes for the page 0xE2 section, mirrored by lsb_MS3, midbyte_MS3 and msb_MS3.
        /// </summary>
        private byte[] m_data_MS3;
        private byte lsb_MS3;
        private byte midbyte_MS3;
        private byte msb_MS3;
        /// <summary>
        /// Three bytes for the dynamic page 0x28 section; this is separate from m_data_page40,
        /// which belongs to the NTAG203 layout of the same page.
        /// </summary>
        private byte[] m_data_MS4;
        private byte lsb_MS4;
        private byte midbyte_MS4;
        private byte msb_MS4;
        /// <summary>
        /// Two bytes for the page 0x48 section, mirrored by lsb_MS5 and msb_MS5.
        /// </summary>
        private byte[] m_data_MS5;
        private byte lsb_MS5;
        private byte msb_MS5;
        /// <summary>
        /// Public, unlike the byte fields. It holds the hex text of whichever section last drew its
        /// value, with spaces removed and "0000" put in front.
        /// </summary>
        public string string_data;
        /// <summary>
        /// This and the next three strings are assigned once in the constructor and nowhere else in
        /// the class; the edit and read paths update string_data instead.
        /// </summary>
        public string string_data_page40;
        public string string_data_MS1;
        public string string_data_MS2;
        public string string_data_MS3;
        /// <summary>
        /// Result flag of the last dynamic-section read. Each read handler for pages 0x24, 0x82,
        /// 0xE2, 0x28 and 0x48 sets it, and LockbytesGetVersion checks it right after calling one
        /// to decide whether to show that section.
        /// </summary>
        public bool m_ReadSuccessful;
        /// <summary>
        /// The page that opened the dialog. It decides which groups the constructor shows and which
        /// model WritePage02 writes through.
        /// </summary>
        private WindowName m_cmdParentWindow;
        /// <summary>
        /// Kept as a field only to build the window icon in the constructor.
        /// </summary>
        private Uri m_image;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Takes the bytes the data providers already hold instead of reading the tag; the Read
        /// buttons and LockbytesGetVersion fetch fresh values later.
        /// </summary>
        public EV1LockBytes(IUnityContainer container, LockByte02DataProvider page02_data, LockByte40DataProvider page40_data, EV1LockBytesDataProviderMS1 ms1, EV1LockBytesDataProviderMS2 ms2, EV1LockBytesDataProviderMS3 ms3, EV1LockBytesDataProviderMS4 ms4, EV1LockBytesDataProviderMS5 ms5, WindowName cmdWindow)
        {
            // Must run first, because every later step touches the named check boxes, group boxes
            // and text boxes that this call creates.
            this.InitializeComponent() ;
            m_container = container;
            
            // Intitalize the value
            m_data = page02_data.val.Clone() as byte[];
            // Both byte fields are set before decode_data, which reads them and not the array;
            // calling it earlier would decode zeros.
            lsb = m_data[0];
            msb = m_data[1];
            string_data = "0x2A200000";
            decode_data();

            // Stored after the page 0x02 decode, which is the same for every parent.
            m_cmdParentWindow = cmdWindow;

            // The parent window chooses the groups. The NTAG203 page gets the fixed page 0x28
            // section, the NTAG21x page gets the dynamic-lock group, and any other parent gets
            // neither.
            switch (m_cmdParentWindow)
            { 
                // The dynamic-lock group is hidden and the MS arrays are left unset, so the MS
                // read, write and reset handlers have no arrays to work on in this case.
                case WindowName.NTAG203Page:
                    _dynamicLockGroupBox.Visibility = Visibility.Collapsed;

                    ///// Page32 LockBytes /////
                    m_data_page40 = page40_data.val.Clone() as byte[];
                    lsb_page40 = m_data_page40[0];
                    msb_page40 = m_data_page40[1];
                    string_data_page40 = "0x2A200000";
                    decode_data_page40();

                    break;

                // All five dynamic sections are loaded here at once, but DisplayDialog hides each
                // of them again; a section only becomes visible after a version read.
                case WindowName.NTAG21xPage:
                    grpPage40.Visibility = Visibility.Collapsed;
                    _dynamicLockGroupBox.Visibility = Visibility.Visible;

                    ///// MS1 - Page24(16 ~ 35) LockBytes /////
                    m_data_MS1 = ms1.val.Clone() as byte[];
                    // The masks act on the clone, so the provider's array keeps its full bytes.
                    // 0x03 keeps bits 0x01 and 0x02; e.g. a stored 0xFF becomes 0x03.
                    m_data_MS1[1] = (byte)(m_data_MS1[1] & 0x03);
                    // 0x1F keeps bits 0x01 to 0x10, the five block bits that have boxes; e.g. 0x3A
                    // becomes 0x1A.
                    m_data_MS1[2] = (byte)(m_data_MS1[2] & 0x1F);
                    lsb_MS1 = m_data_MS1[0];
                    midbyte_MS1 = m_data_MS1[1];
                    msb_MS1 = m_data_MS1[2];
                    string_data_MS1 = "0x2A200000";

                    ///// MS2 - Page130(16 ~ 129) LockBytes /////
                    m_data_MS2 = ms2.val.Clone() as byte[];
                    // 0x0F keeps the four low bits of byte 1, one per block box; e.g. 0xA5 becomes
                    // 0x05.
                    m_data_MS2[1]= (byte)(m_data_MS2[1] & 0x0F);
                    lsb_MS2 = m_data_MS2[0];
                    msb_MS2= m_data_MS2[1];
                    string_data_MS2 = "0x2A200000";
                    
                    ///// MS3 - Page226(16 ~ 225) LockBytes /////
                    m_data_MS3 = ms3.val.Clone() as byte[];
                    // 0x3F keeps six bits of byte 1 and 0x7F keeps seven bits of byte 2; e.g. 0xFF
                    // in both becomes 0x3F and 0x7F.
                    m_data_MS3[1] = (byte)(m_data_MS3[1] & 0x3F);
                    m_data_MS3[2] = (byte)(m_data_MS3[2] & 0x7F);
                    lsb_MS3 = m_data_MS3[0];
                    midbyte_MS3 = m_data_MS3[1];
                    msb_MS3 = m_data_MS3[2];
                    string_data_MS3 = "0x2A200000";
                    
                    ///// MS4 - Page40(16 ~ 39) LockBytes /////
                    m_data_MS4 = ms4.val.Clone() as byte[];
                    // Same masks as the page 0xE2 section: bits 0x01 to 0x20 of byte 1 and 0x01 to
                    // 0x40 of byte 2 are kept.
                    m_data_MS4[1] = (byte)(m_data_MS4[1] & 0x3F);
                    m_data_MS4[2] = (byte)(m_data_MS4[2] & 0x7F);
                    lsb_MS4 = m_data_MS4[0];
                    midbyte_MS4 = m_data_MS4[1];
                    msb_MS4 = m_data_MS4[2];

                    ///// MS5 - Page72(16 ~ 71) LockBytes /////
                    m_data_MS5 = ms5.val.Clone() as byte[];
                    // This section masks byte 0 as well: 0x0F keeps the four page-range bits and
                    // 0x03 the two block bits; e.g. 0x9C becomes 0x0C.
                    m_data_MS5[0] = (byte)(m_data_MS5[0] & 0x0F);
                    m_data_MS5[1] = (byte)(m_data_MS5[1] & 0x03);
                    lsb_MS5 = m_data_MS5[0];
                    msb_MS5 = m_data_MS5[1];

                    // The decodes run only after all five arrays are filled. Each also rewrites
                    // string_data, so after construction string_data holds the page 0x48 text.
                    decode_data_MS1();
                    decode_data_MS2();
                    decode_data_MS3();
                    decode_data_MS4();
                    decode_data_MS5();

                    break;

                // Any other parent sees only the page 0x02 section.
                default:
                    grpPage40.Visibility = Visibility.Collapsed;
                    _dynamicLockGroupBox.Visibility = Visibility.Collapsed;
                    break;
            }

            // The pack URI names an image held in another assembly's resources; BitmapFrame.Create
            // loads it to serve as the window icon.
            m_image = new Uri ("pack://application:,,,/GALRENIA.Resources;component/Images/nxp_lite.ico", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(m_image);
          }
        #endregion Constructor

        #region Implementation of IPopUpWindow_LockBytes interface

        /****************************************
         * Show PopUp EV1LockBytes Dialog.
         * ***************************************/
        public void ShowEV1LockBytes()
        {
            // Public entry point. It does not return until the window closes, because
            // DisplayDialog shows it with ShowDialog.
            DisplayDialog();
        }

        /****************************************
         * Show Dialog and Set Parent (MainWindow).
         * ***************************************/
        private void DisplayDialog()
        {
            // Show the Dialog, Set Parent as MainWindow
            Owner = System.Windows.Application.Current.MainWindow;

            // Every dynamic section starts hidden each time the dialog is shown. Only
            // LockbytesGetVersion makes one visible, and only after a read succeeds.
            _groupBoxMS1.Visibility = Visibility.Collapsed;
            _groupBoxMS2.Visibility = Visibility.Collapsed;
            _groupBoxMS3.Visibility = Visibility.Collapsed;
            _groupBoxMS4.Visibility = Visibility.Collapsed;
            _groupBoxMS5.Visibility = Visibility.Collapsed;

            // Modal call: the code that called ShowEV1LockBytes continues only after the user
            // closes the window.
            ShowDialog();
        }
        #endregion Implementation of IPopUpWindow_ER interface

        #region Implementation:  NTAG I²C  Lock Byts
        /// <summary>
        /// Every section funnels its hex text through this method, so string_data holds whatever
        /// section was edited, read or decoded last, not page 0x02 alone.
        /// </summary>
        private void write_to_string_data(string data)
        {
            string tydata = data;
            // Drops the separator spaces added for display and puts "0000" in front, e.g. "AB CD"
            // becomes "0000ABCD" and "AB CD EF" becomes "0000ABCDEF".
            tydata = tydata.Replace(" ","");
            tydata = "0000" + tydata;
            string_data = tydata;
        }
        /// <summary>
        /// Sets or clears one bit of the page 0x02 low byte to match the box that was clicked, then
        /// copies the byte into m_data, which WritePage02 sends.
        /// </summary>
        private void handle_checkBox_lsb(byte data,
                                  System.Windows.Controls.CheckBox item)
        {
            // Each caller passes a constant with exactly one bit set. If a value had several bits,
            // all of them would be set or cleared together.
            byte tempUpdate = data;
            // Complement mask for clearing, e.g. bit 0x08 gives 0xF7, so lsb 0x0A becomes 0x02
            // when the box is unticked.
            byte tempLockClear = (byte)~tempUpdate;
            String wrtiten_data;
            // The box has already toggled when Click fires, so IsChecked is the new state; a null
            // (third) state counts as unchecked and clears the bit.
            if (item.IsChecked == true)
            {
                lsb |= tempUpdate;
            }
            else
            {
                lsb &= tempLockClear;
            }
            // lsb is a separate copy of the byte, so m_data must be updated here or the write
            // would send the old value.
            m_data[0] = lsb;
            // The text is rebuilt from the whole array each time, so it always shows both bytes,
            // not just the one that changed.
            wrtiten_data = Utilities.ByteArrayToHexString(m_data);
            // A space after the first two hex digits shows the two bytes apart, e.g. "0A80" is
            // shown as "0A 80".
            wrtiten_data = wrtiten_data.Insert(2, " ");
            // textBox1 belongs to page 0x02 only. Each section has its own text box, but all of
            // them pass their text on to string_data.
            textBox1.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Same as handle_checkBox_lsb, but for m_data[1].
        /// </summary>
        private void handle_checkBox_msb(byte data,
                          System.Windows.Controls.CheckBox item)
        {
            // Works like handle_checkBox_lsb. E.g. with lsb 0x0A and msb 0x00, ticking the 0x40
            // box gives msb 0x40 and the text "0A 40".
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            String wrtiten_data;
            if (item.IsChecked == true)
            {
                msb |= tempUpdate;
                
            }
            else
            {
                msb &= tempLockClear;
            }
            // Index 1 here, where the low-byte helper uses index 0; swapping them would write the
            // bit into the other byte.
            m_data[1] = msb;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            textBox1.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        
        /// <summary>
        /// Only ever ticks boxes for set bits and never unticks them, so callers that load new
        /// bytes clear every box first; otherwise boxes from the previous value would stay checked.
        /// </summary>
        public void decode_data()
        {
            // High byte: bit 0x01 to 0x80 map in order to L8 to L15.
            if ((msb & 0x01) == 0x01)
            {
                checkBox8.IsChecked = true;
            }
            if ((msb & 0x02) == 0x02)
            {
                checkBox9.IsChecked = true;
            }
            if ((msb & 0x04) == 0x04)
            {
                checkBox10.IsChecked = true;
            }
            if ((msb & 0x08) == 0x08)
            {
                checkBox11.IsChecked = true;
            }
            if ((msb & 0x10) == 0x10)
            {
                checkBox12.IsChecked = true;
            }
            if ((msb & 0x20) == 0x20)
            {
                checkBox13.IsChecked = true;
            }
            if ((msb & 0x40) == 0x40)
            {
                checkBox14.IsChecked = true;
            }
            if ((msb & 0x80) == 0x80)
            {
                checkBox15.IsChecked = true;
            }
            // The low three bits are the block bits; 0x08 is Lock OTP and 0x10 to 0x80 map to L4
            // to L7.
            if ((lsb & 0x01) == 0x01)
            {
                block_otp_lock_bit.IsChecked = true;
            }
            if ((lsb & 0x02) == 0x02)
            {
                block_lock_bits_9_4.IsChecked = true;
            }
            if ((lsb & 0x04) == 0x04)
            {
                block_lock_bits_15_0.IsChecked = true;
            }
            if ((lsb & 0x08) == 0x08)
            {
                lock_otp.IsChecked = true;
            }
            if ((lsb & 0x10) == 0x10)
            {
                checkBox4.IsChecked = true;
            }
            if ((lsb & 0x20) == 0x20)
            {
                checkBox5.IsChecked = true;
            }
            if ((lsb & 0x40) == 0x40)
            {
                checkBox6.IsChecked = true;
            }
            if ((lsb & 0x80) == 0x80)
            {
                checkBox7.IsChecked = true;
            }
            // Also refreshes string_data, so building the dialog leaves the page 0x02 text there,
            // replacing the literal set just before the call.
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            textBox1.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Throws away local edits and reloads page 0x02 from the model's stored copy; the clone
        /// keeps later box clicks from changing the model's array.
        /// </summary>
        void ResetButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Always resolves NTAG21xModel, whatever the parent window, and takes that model's
            // lockBpage02_data.
            NTAG21xModel alogic = m_container.Resolve<NTAG21xModel>();
            m_data = alogic.lockBpage02_data.val.Clone() as byte[];
            // The byte fields are synced to the reloaded array. If they kept their old values, the
            // next click would OR into those stale bytes and write them.
            lsb = m_data[0];
            msb = m_data[1];

            //clear all checkboxes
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
            //reset to intial
            decode_data();

        }

        /// <summary>
        /// The parent window decides which model writes the bytes; any window other than the
        /// NTAG203 page goes to the NTAG21x model.
        /// </summary>
        void WritePage02(object sender, System.Windows.RoutedEventArgs e)
        {
            switch (m_cmdParentWindow)
            {
                case WindowName.NTAG203Page:
                     NTAG203Model logic = m_container.Resolve<NTAG203Model>();
                     logic.LockBytes_WritePage02(sender, m_data);
                    break;

                case WindowName.NTAG21xPage:
                default:
                     NTAG21xModel signal = m_container.Resolve<NTAG21xModel>();
                     signal.LockBytes_WritePage02(sender, m_data);
                    break;
            }
        }
        #region  Page2
        /// <summary>
        /// Each handler passes the one bit that belongs to its box; the bit values here must match
        /// the ones tested in decode_data, or a box would show one bit and write another.
        /// </summary>
        private void block_otp_lock_bit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_lsb(updateVal,block_otp_lock_bit);
        }
        private void block_lock_bits_9_4_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_lsb(updateVal, block_lock_bits_9_4);        
        }

        private void block_lock_bits_15_0_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_lsb(updateVal, block_lock_bits_15_0);       
        }

        private void lock_otp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_lsb(updateVal, lock_otp);
        }
        /// <summary>
        /// From checkBox4 to checkBox7 the mask doubles each time, 0x10 to 0x80, so checkBoxN
        /// matches bit N of the 16-bit value, with the low byte first.
        /// </summary>
        private void checkBox4_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x10;
            handle_checkBox_lsb(updateVal,checkBox4);
        }

        private void checkBox5_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x20;
            handle_checkBox_lsb(updateVal, checkBox5);
        }

        private void checkBox6_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x40;
            handle_checkBox_lsb(updateVal, checkBox6);       
        }

        private void checkBox7_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x80;
            handle_checkBox_lsb(updateVal, checkBox7);       
        }

        /// <summary>
        /// From here the bits belong to the high byte m_data[1].
        /// </summary>
        private void checkBox8_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_msb(updateVal,checkBox8);
        }

        private void checkBox9_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_msb(updateVal, checkBox9);
        }

        private void checkBox10_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_msb(updateVal, checkBox10);
        }

        private void checkBox11_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_msb(updateVal,checkBox11);
        }

        private void checkBox12_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x10;
            handle_checkBox_msb(updateVal, checkBox12);        
        }

        private void checkBox13_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x20;
            handle_checkBox_msb(updateVal, checkBox13);
        }

        private void checkBox14_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x40;
            handle_checkBox_msb(updateVal, checkBox14);
        }

        private void checkBox15_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x80;
            handle_checkBox_msb(updateVal,checkBox15);
        }
        #endregion

        #region Page 28 of lock bytes
        /// <summary>
        /// Shows the two page 0x28 lock bytes of the NTAG203 layout: the high byte holds the CNT,
        /// AUTH0, AUTH1 and key bits, the low byte the page range bits. Like decode_data it only
        /// ticks boxes.
        /// </summary>
        public void decode_data_page40()
        {
            if ((msb_page40 & 0x01) == 0x01)
            {
                block_locking_lockbit_count.IsChecked = true;
            }
            if ((msb_page40 & 0x02) == 0x02)
            {
                block_locking_lockbit_auth0.IsChecked = true;
            }
            if ((msb_page40 & 0x04) == 0x04)
            {
                block_locking_lockbit_auth1.IsChecked = true;
            }
            if ((msb_page40 & 0x08) == 0x08)
            {
                block_locking_lockbit_key.IsChecked = true;
            }
            if ((msb_page40 & 0x10) == 0x10)
            {
                // The four high bits of this byte each tick one page box: CNT, AUTH0, AUTH1 and
                // key, in that order. The four low bits tick the block boxes for the same four
                // items in the same order, so each block bit sits four places below its page bit.
                lock_page_41_CNT.IsChecked = true;
            }
            if ((msb_page40 & 0x20) == 0x20)
            {
                lock_page_42_AUTH0.IsChecked = true;
            }
            if ((msb_page40 & 0x40) == 0x40)
            {
                lock_page_43_AUTH1.IsChecked = true;
            }
            if ((msb_page40 & 0x80) == 0x80)
            {
                lock_page_44_47_key.IsChecked = true;
            }
            // Low byte bits 0x01 and 0x10 are block bits; the other six each lock a range of four
            // pages.
            if ((lsb_page40 & 0x01) == 0x01)
            {
                block_locking_bit_1_3.IsChecked = true;
            }
            if ((lsb_page40 & 0x02) == 0x02)
            {
                lock_page_16_19.IsChecked = true;
            }
            if ((lsb_page40 & 0x04) == 0x04)
            {
                lock_page_20_23.IsChecked = true;
            }
            if ((lsb_page40 & 0x08) == 0x08)
            {
                lock_page_24_27.IsChecked = true;
            }
            if ((lsb_page40 & 0x10) == 0x10)
            {
                block_locking_bit_5_7.IsChecked = true;
            }
            if ((lsb_page40 & 0x20) == 0x20)
            {
                lock_page_28_31.IsChecked = true;
            }
            if ((lsb_page40 & 0x40) == 0x40)
            {
                lock_page_32_35.IsChecked = true;
            }
            if ((lsb_page40 & 0x80) == 0x80)
            {
                lock_page_36_39.IsChecked = true;
            }
            // Writes into the shared string_data as well, so in the NTAG203 case string_data ends
            // up holding page 0x28 after construction.
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_page40);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            textLkPg40.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }


        /// <summary>
        /// Edits byte 0 of the page 0x28 data despite the "page24" in its name.
        /// </summary>
        private void handle_checkBox_lsb_page24(byte data,
                         System.Windows.Controls.CheckBox item)
        {
            // Same set-or-clear steps as handle_checkBox_lsb, applied to lsb_page40; the text goes
            // to textLkPg40.
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            String wrtiten_data;
            if (item.IsChecked == true)
            {
                lsb_page40 |= tempUpdate;
            }
            else
                lsb_page40 &= tempLockClear;

            // Copied back into the array that btnwritePage40_Click sends.
            m_data_page40[0] = lsb_page40;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_page40);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            textLkPg40.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }
 
        /// <summary>
        /// Edits byte 1 of the page 0x28 data.
        /// </summary>
        private void handle_checkBox_msb_page24(byte data,
                                 System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            String wrtiten_data;
            if (item.IsChecked == true)
            {
                msb_page40 |= tempUpdate;
            }
            else
                msb_page40 &= tempLockClear;
            // Index 1 holds the high byte of page 0x28 in this layout.
            m_data_page40[1] = msb_page40;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_page40);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            textLkPg40.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }
        #endregion page28

        /// <summary>
        /// Bit values here must match decode_data_page40.
        /// </summary>
        private void block_locking_bit_1_3_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_lsb_page24(updateVal, block_locking_bit_1_3);
        }
        private void lock_page_16_19_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_lsb_page24(updateVal, lock_page_16_19);
        }
        private void lock_page_20_23_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_lsb_page24(updateVal, lock_page_20_23);
        }
        private void lock_page_24_27_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_lsb_page24(updateVal, lock_page_24_27);
        }
        private void block_locking_bit_5_7_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // block_locking_bit_5_7 sits at 0x10, between the page-range bits. The two block bits
            // of the low byte are therefore 0x01 and 0x10, not next to each other.
            byte updateVal = (byte)0x10;
            handle_checkBox_lsb_page24(updateVal, block_locking_bit_5_7);
        }
        private void lock_page_28_31_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x20;
            handle_checkBox_lsb_page24(updateVal, lock_page_28_31);
        }
        private void lock_page_32_35_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x40;
            handle_checkBox_lsb_page24(updateVal, lock_page_32_35);
        }
        private void lock_page_36_39_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x80;
            handle_checkBox_lsb_page24(updateVal, lock_page_36_39);
        }
        /// <summary>
        /// The high-byte handlers start here. block_locking_lockbit_count at 0x01 pairs with
        /// lock_page_41_CNT at 0x10, four bits higher.
        /// </summary>
        private void block_locking_lockbit_count_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_msb_page24(updateVal, block_locking_lockbit_count);
        }
        private void block_locking_lockbit_auth0_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_msb_page24(updateVal, block_locking_lockbit_auth0);        
        }
        private void block_locking_lockbit_auth1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_msb_page24(updateVal, block_locking_lockbit_auth1);
        }
        private void block_locking_lockbit_key_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_msb_page24(updateVal, block_locking_lockbit_key);
        }
        private void lock_page_41_CNT_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x10;
            handle_checkBox_msb_page24(updateVal, lock_page_41_CNT);
        }
        private void lock_page_42_AUTH0_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x20;
            handle_checkBox_msb_page24(updateVal, lock_page_42_AUTH0);
        }
        private void lock_page_43_AUTH1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x40;
            handle_checkBox_msb_page24(updateVal, lock_page_43_AUTH1);
        }
        private void lock_page_44_47_key_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x80;
            handle_checkBox_msb_page24(updateVal, lock_page_44_47_key);
        }

        #region Page32
        /// <summary>
        /// Sets or clears one bit of byte 0 of the three-byte dynamic lock value shown in the page
        /// 0x24 section.
        /// </summary>
        private void handle_checkBox_lsb_MS1(byte data,
                         System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            if (item.IsChecked == true)
            {
                lsb_MS1 |= tempUpdate;
            }
            else
                lsb_MS1 &= tempLockClear;

            // lsb_MS1 and m_data_MS1[0] must agree. ResetButton_Click_MS1 and btnReadPage24_Click
            // set both together for the same reason.
            m_data_MS1[0] = lsb_MS1;
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS1);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            // Second space sits after the first inserted one, so "AABBCC" is shown as "AA BB CC".
            wrtiten_data = wrtiten_data.Insert(5, " ");
            textBoxMS1.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Byte 1 of this section only backs two boxes, bits 0x01 and 0x02; the constructor and the
        /// read mask it with 0x03.
        /// </summary>
        private void handle_checkBox_midbyte_MS1(byte data,
                                System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            String wrtiten_data;
            if (item.IsChecked == true)
            {
                midbyte_MS1 |= tempUpdate;
            }
            else
                midbyte_MS1 &= tempLockClear;

            // Only lock_page_32_33 and lock_page_34_35 call this, with 0x01 and 0x02.
            m_data_MS1[1] = midbyte_MS1;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS1);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            wrtiten_data = wrtiten_data.Insert(5, " ");
            textBoxMS1.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Byte 2 backs five block boxes, bits 0x01 to 0x10; it is masked with 0x1F (31) on load.
        /// </summary>
        private void handle_checkBox_msb_MS1(byte data,
                                 System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            String wrtiten_data;
            if (item.IsChecked == true)
            {
                msb_MS1 |= tempUpdate;
            }
            else
                msb_MS1 &= tempLockClear;
            // Only the five block_lock_bits handlers from 16_19 to 32_35 call this, with 0x01 to
            // 0x10.
            m_data_MS1[2] = msb_MS1;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS1);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            wrtiten_data = wrtiten_data.Insert(5, " ");
            textBoxMS1.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        //Page32 LockBytes
        public void decode_data_MS1()
        {
            // Byte 0 bits 0x01 to 0x80 tick the eight lock_page boxes from 16_17 to 30_31, in
            // order.
            if ((lsb_MS1 & 0x01) == 0x01)
            {
                lock_page_16_17.IsChecked = true;
            }
            if ((lsb_MS1 & 0x02) == 0x02)
            {
                lock_page_18_19.IsChecked = true;
            }
            if ((lsb_MS1 & 0x04) == 0x04)
            {
                lock_page_20_21.IsChecked = true;
            }
            if ((lsb_MS1 & 0x08) == 0x08)
            {
                lock_page_22_23.IsChecked = true;
            }
            if ((lsb_MS1 & 0x10) == 0x10)
            {
                lock_page_24_25.IsChecked = true;
            }
            if ((lsb_MS1 & 0x20) == 0x20)
            {
                lock_page_26_27.IsChecked = true;
            }
            if ((lsb_MS1 & 0x40) == 0x40)
            {
                lock_page_28_29.IsChecked = true;
            }
            if ((lsb_MS1 & 0x80) == 0x80)
            {
                lock_page_30_31.IsChecked = true;
            }

            // Byte 1 continues with 32_33 and 34_35. Any bit above 0x02 has no box, so it ticks
            // nothing but still appears in the hex text.
            if ((midbyte_MS1 & 0x01) == 0x01)
            {
                lock_page_32_33.IsChecked = true;
            }
            if ((midbyte_MS1 & 0x02) == 0x02)
            {
                lock_page_34_35.IsChecked = true;
            }

            // Byte 2 bits 0x01 to 0x10 tick the five block boxes; e.g. 0x05 ticks 16_19 and 24_27.
            if ((msb_MS1 & 0x01) == 0x01)
            {
                block_lock_bits_16_19.IsChecked = true;
            }
            if ((msb_MS1 & 0x02) == 0x02)
            {
                block_lock_bits_20_23.IsChecked = true;
            }
            if ((msb_MS1 & 0x04) == 0x04)
            {
                block_lock_bits_24_27.IsChecked = true;
            }
            if ((msb_MS1 & 0x08) == 0x08)
            {
                block_lock_bits_28_31.IsChecked = true;
            }
            if ((msb_MS1 & 0x10) == 0x10)
            {
                block_lock_bits_32_35.IsChecked = true;
            }
            // The text and string_data are refreshed even when no bit changed, so a reset or read
            // shows the reloaded bytes at once.
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS1);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            wrtiten_data = wrtiten_data.Insert(5, " ");
            textBoxMS1.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }
        //// Page32 LockBytes END

        void ResetButton_Click_MS1(object sender, System.Windows.RoutedEventArgs e)
        {
            NTAG21xModel alogic = m_container.Resolve<NTAG21xModel>();
            // The byte fields come from the model's array rather than the clone, which hold the
            // same bytes at this point. Unlike the constructor, this reload applies no mask, so
            // bits without a box show in the text but tick nothing.
            m_data_MS1 = alogic.ev1LockBytes_MS1.val.Clone() as byte[];
            lsb_MS1= alogic.ev1LockBytes_MS1.val[0];
            midbyte_MS1 = alogic.ev1LockBytes_MS1.val[1];
            msb_MS1 = alogic.ev1LockBytes_MS1.val[2];

            //clear all checkboxes
            lock_page_16_17.IsChecked = false;
            lock_page_18_19.IsChecked = false;
            lock_page_20_21.IsChecked = false;
            lock_page_22_23.IsChecked = false;
            lock_page_24_25.IsChecked = false;
            lock_page_26_27.IsChecked = false;
            lock_page_28_29.IsChecked = false;
            lock_page_30_31.IsChecked = false;
            lock_page_32_33.IsChecked = false;
            lock_page_34_35.IsChecked = false;

            // All fifteen boxes are cleared before decode_data_MS1, which only ever ticks.
            block_lock_bits_16_19.IsChecked = false;
            block_lock_bits_20_23.IsChecked = false;
            block_lock_bits_24_27.IsChecked = false;
            block_lock_bits_28_31.IsChecked = false;
            block_lock_bits_32_35.IsChecked = false;
            //reset to intial
            decode_data_MS1();
            
        }

        /// <summary>
        /// Sends the three bytes of m_data_MS1 as they are; the returned state is not checked.
        /// </summary>
        void WritePage36(object sender, System.Windows.RoutedEventArgs e)
        {
                   
            // The constructor fills m_data_MS1 only when the parent is the NTAG21x page, so this
            // section only has data to send in that case.
            NTAG21xModel logic = m_container.Resolve<NTAG21xModel>();
            ActionService.Ntagi2cData state = logic.LockBytes_WritePage36(sender, m_data_MS1);
        }

        #region LockByte MS1
        /// <summary>
        /// Bit values here must match decode_data_MS1.
        /// </summary>
        private void lock_page_16_17_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_lsb_MS1(updateVal, lock_page_16_17);
        }

        private void lock_page_18_19_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_lsb_MS1(updateVal, lock_page_18_19);
        }

        private void lock_page_20_21_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_lsb_MS1(updateVal, lock_page_20_21);
        }

        private void lock_page_22_23_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_lsb_MS1(updateVal, lock_page_22_23);
        }

        private void lock_page_24_25_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x10;
            handle_checkBox_lsb_MS1(updateVal, lock_page_24_25);
        }

        private void lock_page_26_27_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x20;
            handle_checkBox_lsb_MS1(updateVal, lock_page_26_27);
        }

        private void lock_page_28_29_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x40;
            handle_checkBox_lsb_MS1(updateVal, lock_page_28_29);
        }

        private void lock_page_30_31_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x80;
            handle_checkBox_lsb_MS1(updateVal, lock_page_30_31);
        }

        /// <summary>
        /// lock_page_32_33 starts again at 0x01 because it belongs to byte 1, the middle byte, and
        /// not to byte 0.
        /// </summary>
        private void lock_page_32_33_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_midbyte_MS1(updateVal, lock_page_32_33);
        }
        private void lock_page_34_35_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_midbyte_MS1(updateVal, lock_page_34_35);
        }
        /// <summary>
        /// Block bits go to byte 2 through handle_checkBox_msb_MS1.
        /// </summary>
        private void block_lock_bits_16_19_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_msb_MS1(updateVal, block_lock_bits_16_19);
        }

        private void block_lock_bits_20_23_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_msb_MS1(updateVal, block_lock_bits_20_23);
        }

        private void block_lock_bits_24_27_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_msb_MS1(updateVal, block_lock_bits_24_27);
        }

        private void block_lock_bits_28_31_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_msb_MS1(updateVal, block_lock_bits_28_31);
        }

        private void block_lock_bits_32_35_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x10;
            handle_checkBox_msb_MS1(updateVal, block_lock_bits_32_35);
        }
        #endregion

        #endregion ///////MS1, Page24 LockBytes


        #region Page130 LockBytes

        /// <summary>
        /// Sends the two bytes of m_data_MS2; the returned state is not checked.
        /// </summary>
        void WritePage130(object sender, System.Windows.RoutedEventArgs e)
        {

            NTAG21xModel logic = m_container.Resolve<NTAG21xModel>();
            ActionService.Ntagi2cData state = logic.LockBytes_WritePage130(sender, m_data_MS2);
        }

        //Page130 LockBytes
        public void decode_data_MS2()
        {
            // Byte 0 uses all eight bits, one box each, for the page ranges from 16_31 to 128_129.
            if ((lsb_MS2 & 0x01) == 0x01)
            {
                lock_page_16_31.IsChecked = true;
            }
            if ((lsb_MS2 & 0x02) == 0x02)
            {
                lock_page_32_47.IsChecked = true;
            }
            if ((lsb_MS2 & 0x04) == 0x04)
            {
                lock_page_48_63.IsChecked = true;
            }
            if ((lsb_MS2 & 0x08) == 0x08)
            {
                lock_page_64_79.IsChecked = true;
            }
            if ((lsb_MS2 & 0x10) == 0x10)
            {
                lock_page_80_95.IsChecked = true;
            }
            if ((lsb_MS2 & 0x20) == 0x20)
            {
                lock_page_96_111.IsChecked = true;
            }
            if ((lsb_MS2 & 0x40) == 0x40)
            {
                lock_page_112_127.IsChecked = true;
            }
            if ((lsb_MS2 & 0x80) == 0x80)
            {
                lock_page_128_129.IsChecked = true;
            }

            // Byte 1 bits 0x01 to 0x08 tick the four block boxes; e.g. 0x09 ticks 16_47 and
            // 112_129.
            if ((msb_MS2 & 0x01) == 0x01)
            {
                block_lock_bits_16_47.IsChecked = true;
            }
            if ((msb_MS2 & 0x02) == 0x02)
            {
                block_lock_bits_48_79.IsChecked = true;
            }
            if ((msb_MS2 & 0x04) == 0x04)
            {
                block_lock_bits_80_111.IsChecked = true;
            }
            if ((msb_MS2 & 0x08) == 0x08)
            {
                block_lock_bits_112_129.IsChecked = true;
            }
            String wrtiten_data;
            // Two bytes, so a single space; e.g. bytes 0x12 and 0x03 show as "12 03".
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS2);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            textBoxMS2.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }
        //// Page130 LockBytes END

        #region LockByte MS2
        private void block_lock_bits_16_47_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Block boxes go through handle_checkBox_msb_MS2 to byte 1; the lock_page handlers
            // below go to byte 0.
            byte updateVal = (byte)0x01;
            handle_checkBox_msb_MS2(updateVal, block_lock_bits_16_47);
        }

        private void block_lock_bits_48_79_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_msb_MS2(updateVal, block_lock_bits_48_79);
        }

        private void block_lock_bits_80_111_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_msb_MS2(updateVal, block_lock_bits_80_111);
        }

        private void block_lock_bits_112_129_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_msb_MS2(updateVal, block_lock_bits_112_129);
        }

        private void lock_page_16_31_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_lsb_MS2(updateVal, lock_page_16_31);
        }
        private void lock_page_32_47_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_lsb_MS2(updateVal, lock_page_32_47);
        }

        private void lock_page_48_63_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_lsb_MS2(updateVal, lock_page_48_63);
        }

        private void lock_page_64_79_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_lsb_MS2(updateVal, lock_page_64_79);
        }

        private void lock_page_80_95_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x10;
            handle_checkBox_lsb_MS2(updateVal, lock_page_80_95);
        }
        private void lock_page_96_111_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x20;
            handle_checkBox_lsb_MS2(updateVal, lock_page_96_111);
        }

        private void lock_page_112_127_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x40;
            handle_checkBox_lsb_MS2(updateVal, lock_page_112_127);
        }

        private void lock_page_128_129_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x80;
            handle_checkBox_lsb_MS2(updateVal, lock_page_128_129);
        }

        /// <summary>
        /// Same set-or-clear rule as the other sections, on byte 0 of m_data_MS2.
        /// </summary>
        private void handle_checkBox_lsb_MS2(byte data,
                                  System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            if (item.IsChecked == true)
            {
                lsb_MS2 |= tempUpdate;
            }
            else
                lsb_MS2 &= tempLockClear;

            // Keeps the array equal to lsb_MS2 so that WritePage130 sends the edit.
            m_data_MS2[0] = lsb_MS2;
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS2);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            textBoxMS2.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Byte 1 of m_data_MS2 only has boxes for the four low bits.
        /// </summary>
        private void handle_checkBox_msb_MS2(byte data,
                                 System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            if (item.IsChecked == true)
            {
                msb_MS2 |= tempUpdate;
            }
            else
                msb_MS2 &= tempLockClear;

            m_data_MS2[1] = msb_MS2;
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS2);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            textBoxMS2.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Reloads from the model without the 0x0F mask.
        /// </summary>
        void ResetButton_Click_MS2(object sender, System.Windows.RoutedEventArgs e)
        {
            NTAG21xModel alogic = m_container.Resolve<NTAG21xModel>();
            m_data_MS2 = alogic.ev1LockBytes_MS2.val.Clone() as byte[];
            lsb_MS2 = alogic.ev1LockBytes_MS2.val[0];
            msb_MS2 = alogic.ev1LockBytes_MS2.val[1];

            //clear all checkboxes
            lock_page_128_129.IsChecked = false;
            lock_page_112_127.IsChecked = false;
            lock_page_96_111.IsChecked = false;
            lock_page_80_95.IsChecked = false;
            lock_page_64_79.IsChecked = false;
            lock_page_48_63.IsChecked = false;
            lock_page_32_47.IsChecked = false;
            lock_page_16_31.IsChecked = false;

            // Twelve boxes in all. Every one is cleared because decode_data_MS2 only ticks.
            block_lock_bits_112_129.IsChecked = false;
            block_lock_bits_80_111.IsChecked = false;
            block_lock_bits_48_79.IsChecked = false;
            block_lock_bits_16_47.IsChecked = false;

            //reset to intial
            decode_data_MS2();
        }
        #endregion
        #endregion page130

        #region Page226 LockByts
        /// <summary>
        /// Byte 0 of the three-byte value for the page 0xE2 section.
        /// </summary>
        private void handle_checkBox_lsb_MS3(byte data,
                                  System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            if (item.IsChecked == true)
            {
                lsb_MS3 |= tempUpdate;
            }
            else
                lsb_MS3 &= tempLockClear;
            // Three-byte section; e.g. bytes 0x01, 0x02 and 0x03 show in textBoxMS3 as "01 02 03".
            m_data_MS3[0] = lsb_MS3;
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS3);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            wrtiten_data = wrtiten_data.Insert(5, " ");
            textBoxMS3.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Byte 1 has six boxes, bits 0x01 to 0x20, matching the 0x3F (63) mask on load.
        /// </summary>
        private void handle_checkBox_midbyte_MS3(byte data,
                                System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            if (item.IsChecked == true)
            {
                midbyte_MS3 |= tempUpdate;
            }
            else
                midbyte_MS3 &= tempLockClear;
            m_data_MS3[1] = midbyte_MS3;
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS3);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            wrtiten_data = wrtiten_data.Insert(5, " ");
            textBoxMS3.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Byte 2 has seven block boxes, bits 0x01 to 0x40, matching the 0x7F (127) mask.
        /// </summary>
        private void handle_checkBox_msb_MS3(byte data,
                                 System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            if (item.IsChecked == true)
            {
                msb_MS3 |= tempUpdate;
            }
            else
                msb_MS3 &= tempLockClear;
            m_data_MS3[2] = msb_MS3;
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS3);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            wrtiten_data = wrtiten_data.Insert(5, " ");
            textBoxMS3.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        //Page226 LockBytes
        public void decode_data_MS3()
        {

            // Byte 0 ticks eight boxes for the page ranges 16_31 to 128_143, in bit order.
            if ((lsb_MS3 & 0x01) == 0x01)
            {
                MS3_lock_page_16_31.IsChecked = true;
            }
            if ((lsb_MS3 & 0x02) == 0x02)
            {
                MS3_lock_page_32_47.IsChecked = true;
            }
            if ((lsb_MS3 & 0x04) == 0x04)
            {
                MS3_lock_page_48_63.IsChecked = true;
            }
            if ((lsb_MS3 & 0x08) == 0x08)
            {
                MS3_lock_page_64_79.IsChecked = true;
            }
            if ((lsb_MS3 & 0x10) == 0x10)
            {
                MS3_lock_page_80_95.IsChecked = true;
            }
            if ((lsb_MS3 & 0x20) == 0x20)
            {
                MS3_lock_page_96_111.IsChecked = true;
            }
            if ((lsb_MS3 & 0x40) == 0x40)
            {
                MS3_lock_page_112_127.IsChecked = true;
            }
            if ((lsb_MS3 & 0x80) == 0x80)
            {
                MS3_lock_page_128_143.IsChecked = true;
            }

            // Byte 1 bits 0x01 to 0x20 continue from 144_159 to 224_225; e.g. 0x21 ticks 144_159
            // and 224_225.
            if ((midbyte_MS3 & 0x01) == 0x01)
            {
                MS3_lock_page_144_159.IsChecked = true;
            }
            if ((midbyte_MS3 & 0x02) == 0x02)
            {
                MS3_lock_page_160_175.IsChecked = true;
            }
            if ((midbyte_MS3 & 0x04) == 0x04)
            {
                MS3_lock_page_176_191.IsChecked = true;
            }
            if ((midbyte_MS3 & 0x08) == 0x08)
            {
                MS3_lock_page_192_207.IsChecked = true;
            }
            if ((midbyte_MS3 & 0x10) == 0x10)
            {
                MS3_lock_page_208_223.IsChecked = true;
            }
            if ((midbyte_MS3 & 0x20) == 0x20)
            {
                MS3_lock_page_224_225.IsChecked = true;
            }

            // Byte 2 bits 0x01 to 0x40 tick the seven block boxes in order; bit 0x80 has no box.
            if ((msb_MS3 & 0x01) == 0x01)
            {
                MS3_block_lock_bits_16_47.IsChecked = true;
            }
            if ((msb_MS3 & 0x02) == 0x02)
            {
                MS3_block_lock_bits_48_79.IsChecked = true;
            }
            if ((msb_MS3 & 0x04) == 0x04)
            {
                MS3_block_lock_bits_80_111.IsChecked = true;
            }
            if ((msb_MS3 & 0x08) == 0x08)
            {
                MS3_block_lock_bits_112_143.IsChecked = true;
            }
            if ((msb_MS3 & 0x10) == 0x10)
            {
                MS3_block_lock_bits_144_175.IsChecked = true;
            }
            if ((msb_MS3 & 0x20) == 0x20)
            {
                MS3_block_lock_bits_176_207.IsChecked = true;
            }
            if ((msb_MS3 & 0x40) == 0x40)
            {
                MS3_block_lock_bits_208_225.IsChecked = true;
            }
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS3);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            wrtiten_data = wrtiten_data.Insert(5, " ");
            textBoxMS3.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Reloads from the model without masking.
        /// </summary>
        void ResetButton_Click_MS3(object sender, System.Windows.RoutedEventArgs e)
        {
            NTAG21xModel alogic = m_container.Resolve<NTAG21xModel>();
            m_data_MS3 = alogic.ev1LockBytes_MS3.val.Clone() as byte[];
            lsb_MS3 = alogic.ev1LockBytes_MS3.val[0];
            midbyte_MS3 = alogic.ev1LockBytes_MS3.val[1];
            msb_MS3 = alogic.ev1LockBytes_MS3.val[2];
            //clear all checkboxes
            MS3_lock_page_128_143.IsChecked = false;
            MS3_lock_page_112_127.IsChecked = false;
            MS3_lock_page_96_111.IsChecked = false;
            MS3_lock_page_80_95.IsChecked = false;
            MS3_lock_page_64_79.IsChecked = false;
            MS3_lock_page_48_63.IsChecked = false;
            MS3_lock_page_32_47.IsChecked = false;
            MS3_lock_page_16_31.IsChecked = false;

            MS3_lock_page_144_159.IsChecked = false;
            MS3_lock_page_160_175.IsChecked = false;
            MS3_lock_page_176_191.IsChecked = false;
            MS3_lock_page_192_207.IsChecked = false;
            MS3_lock_page_208_223.IsChecked = false;
            MS3_lock_page_224_225.IsChecked = false;

            // Twenty-one boxes in all across the three bytes; the clear has to cover each one.
            MS3_block_lock_bits_208_225.IsChecked = false;
            MS3_block_lock_bits_176_207.IsChecked = false;
            MS3_block_lock_bits_144_175.IsChecked = false;
            MS3_block_lock_bits_112_143.IsChecked = false;
            MS3_block_lock_bits_80_111.IsChecked = false;
            MS3_block_lock_bits_48_79.IsChecked = false;
            MS3_block_lock_bits_16_47.IsChecked = false;
            //reset to intial
            decode_data_MS3();
        }

        /// <summary>
        /// Sends the three bytes of m_data_MS3; the returned state is not checked.
        /// </summary>
        void WritePage226(object sender, System.Windows.RoutedEventArgs e)
        {

            NTAG21xModel logic = m_container.Resolve<NTAG21xModel>();
            ActionService.Ntagi2cData state = logic.LockBytes_WritePage226(sender, m_data_MS3);
        }
        #region LockByte MS3
        /// <summary>
        /// Bit values here must match decode_data_MS3.
        /// </summary>
        private void MS3_lock_page_16_31_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_lsb_MS3(updateVal, MS3_lock_page_16_31);
        }

        private void MS3_lock_page_32_47_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_lsb_MS3(updateVal, MS3_lock_page_32_47);
        }

        private void MS3_lock_page_48_63_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_lsb_MS3(updateVal, MS3_lock_page_48_63);
        }

        private void MS3_lock_page_64_79_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_lsb_MS3(updateVal, MS3_lock_page_64_79);
        }

        private void MS3_lock_page_80_95_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x10;
            handle_checkBox_lsb_MS3(updateVal, MS3_lock_page_80_95);
        }

        private void MS3_lock_page_96_111_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x20;
            handle_checkBox_lsb_MS3(updateVal, MS3_lock_page_96_111);
        }

        private void MS3_lock_page_112_127_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x40;
            handle_checkBox_lsb_MS3(updateVal, MS3_lock_page_112_127);
        }

        private void MS3_lock_page_128_143_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x80;
            handle_checkBox_lsb_MS3(updateVal, MS3_lock_page_128_143);
        }

        /// <summary>
        /// Byte 1 handlers, 0x01 to 0x20, through handle_checkBox_midbyte_MS3.
        /// </summary>
        private void MS3_lock_page_144_159_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_midbyte_MS3(updateVal, MS3_lock_page_144_159);
        }

        private void MS3_lock_page_160_175_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_midbyte_MS3(updateVal, MS3_lock_page_160_175);
        }

        private void MS3_lock_page_176_191_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_midbyte_MS3(updateVal, MS3_lock_page_176_191);
        }

        private void MS3_lock_page_192_207_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_midbyte_MS3(updateVal, MS3_lock_page_192_207);
        }

        private void MS3_lock_page_208_223_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x10;
            handle_checkBox_midbyte_MS3(updateVal, MS3_lock_page_208_223);
        }

        private void MS3_lock_page_224_225_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x20;
            handle_checkBox_midbyte_MS3(updateVal, MS3_lock_page_224_225);
        }

        /// <summary>
        /// Byte 2 handlers, 0x01 to 0x40, through handle_checkBox_msb_MS3.
        /// </summary>
        private void MS3_block_lock_bits_16_47_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_msb_MS3(updateVal, MS3_block_lock_bits_16_47);
        }

        private void MS3_block_lock_bits_48_79_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_msb_MS3(updateVal, MS3_block_lock_bits_48_79);
        }

        private void MS3_block_lock_bits_80_111_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_msb_MS3(updateVal, MS3_block_lock_bits_80_111);
        }

        private void MS3_block_lock_bits_112_143_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_msb_MS3(updateVal, MS3_block_lock_bits_112_143);
        }

        private void MS3_block_lock_bits_144_175_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x10;
            handle_checkBox_msb_MS3(updateVal, MS3_block_lock_bits_144_175);
        }

        private void MS3_block_lock_bits_176_207_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x20;
            handle_checkBox_msb_MS3(updateVal, MS3_block_lock_bits_176_207);
        }

        private void MS3_block_lock_bits_208_225_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x40;
            handle_checkBox_msb_MS3(updateVal, MS3_block_lock_bits_208_225);
        }
        #endregion
        #endregion page226

        #region Page40 LockBytes

        /// <summary>
        /// Byte 0 of the three-byte value for the dynamic page 0x28 section.
        /// </summary>
        private void handle_checkBox_lsb_MS4(byte data,
                                  System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            if (item.IsChecked == true)
            {
                lsb_MS4 |= tempUpdate;
            }
            else
                lsb_MS4 &= tempLockClear;

            // Array and field are kept equal so that WritePage40 sends the edit.
            m_data_MS4[0] = lsb_MS4;

            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS4);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            wrtiten_data = wrtiten_data.Insert(5, " ");
            textBoxMS4.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Byte 1 backs four boxes, bits 0x01 to 0x08.
        /// </summary>
        private void handle_checkBox_midbyte_MS4(byte data,
                                System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            if (item.IsChecked == true)
            {
                midbyte_MS4 |= tempUpdate;
            }
            else
                midbyte_MS4 &= tempLockClear;

            m_data_MS4[1] = midbyte_MS4;

            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS4);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            wrtiten_data = wrtiten_data.Insert(5, " ");
            textBoxMS4.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Byte 2 backs six block boxes, bits 0x01 to 0x20.
        /// </summary>
        private void handle_checkBox_msb_MS4(byte data,
                                 System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            if (item.IsChecked == true)
            {
                msb_MS4 |= tempUpdate;
            }
            else
                msb_MS4 &= tempLockClear;
            m_data_MS4[2] = msb_MS4;

            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS4);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            wrtiten_data = wrtiten_data.Insert(5, " ");
            textBoxMS4.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        //Page40 LockBytes
        public void decode_data_MS4()
        {

            // Byte 0 ticks the eight pair boxes from MS4_lock_page_16_17 to 30_31, the same layout
            // as the page 0x24 section but on its own MS4 boxes.
            if ((lsb_MS4 & 0x01) == 0x01)
            {
                MS4_lock_page_16_17.IsChecked = true;
            }
            if ((lsb_MS4 & 0x02) == 0x02)
            {
                MS4_lock_page_18_19.IsChecked = true;
            }
            if ((lsb_MS4 & 0x04) == 0x04)
            {
                MS4_lock_page_20_21.IsChecked = true;
            }
            if ((lsb_MS4 & 0x08) == 0x08)
            {
                MS4_lock_page_22_23.IsChecked = true;
            }
            if ((lsb_MS4 & 0x10) == 0x10)
            {
                MS4_lock_page_24_25.IsChecked = true;
            }
            if ((lsb_MS4 & 0x20) == 0x20)
            {
                MS4_lock_page_26_27.IsChecked = true;
            }
            if ((lsb_MS4 & 0x40) == 0x40)
            {
                MS4_lock_page_28_29.IsChecked = true;
            }
            if ((lsb_MS4 & 0x80) == 0x80)
            {
                MS4_lock_page_30_31.IsChecked = true;
            }

            // Byte 1 bits 0x01 to 0x08 tick 32_33 to 38_39; e.g. 0x0C ticks 36_37 and 38_39.
            if ((midbyte_MS4 & 0x01) == 0x01)
            {
                MS4_lock_page_32_33.IsChecked = true;
            }
            if ((midbyte_MS4 & 0x02) == 0x02)
            {
                MS4_lock_page_34_35.IsChecked = true;
            }
            if ((midbyte_MS4 & 0x04) == 0x04)
            {
                MS4_lock_page_36_37.IsChecked = true;
            }
            if ((midbyte_MS4 & 0x08) == 0x08)
            {
                MS4_lock_page_38_39.IsChecked = true;
            }

            // Byte 2 bits 0x01 to 0x20 tick six block boxes; e.g. 0x30 ticks 32_35 and 36_39.
            if ((msb_MS4 & 0x01) == 0x01)
            {
                MS4_block_lock_bits_16_19.IsChecked = true;
            }
            if ((msb_MS4 & 0x02) == 0x02)
            {
                MS4_block_lock_bits_20_23.IsChecked = true;
            }
            if ((msb_MS4 & 0x04) == 0x04)
            {
                MS4_block_lock_bits_24_27.IsChecked = true;
            }
            if ((msb_MS4 & 0x08) == 0x08)
            {
                MS4_block_lock_bits_28_31.IsChecked = true;
            }
            if ((msb_MS4 & 0x10) == 0x10)
            {
                MS4_block_lock_bits_32_35.IsChecked = true;
            }
            if ((msb_MS4 & 0x20) == 0x20)
            {
                MS4_block_lock_bits_36_39.IsChecked = true;
            }
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS4);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            wrtiten_data = wrtiten_data.Insert(5, " ");
            textBoxMS4.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }


        /// <summary>
        /// Sends m_data_MS4; no result is used.
        /// </summary>
        void WritePage40(object sender, System.Windows.RoutedEventArgs e)
        {

            // Sends m_data_MS4 as the MS4 handlers last left it.
            NTAG21xModel logic = m_container.Resolve<NTAG21xModel>();
            logic.LockBytes_WritePage40(sender, m_data_MS4);
        }
        #region LockByte MS4
        /// <summary>
        /// Handlers here run from the high bit down, but each value still matches the bit tested in
        /// decode_data_MS4.
        /// </summary>
        private void MS4_lock_page_30_31_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x80;
            handle_checkBox_lsb_MS4(updateVal, MS4_lock_page_30_31);
        }

        private void MS4_lock_page_28_29_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x40;
            handle_checkBox_lsb_MS4(updateVal, MS4_lock_page_28_29);
        }

        private void MS4_lock_page_26_27_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x20;
            handle_checkBox_lsb_MS4(updateVal, MS4_lock_page_26_27);
        }

        private void MS4_lock_page_24_25_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x10;
            handle_checkBox_lsb_MS4(updateVal, MS4_lock_page_24_25);
        }

        private void MS4_lock_page_22_23_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_lsb_MS4(updateVal, MS4_lock_page_22_23);
        }

        private void MS4_lock_page_20_21_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_lsb_MS4(updateVal, MS4_lock_page_20_21);
        }

        private void MS4_lock_page_18_19_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_lsb_MS4(updateVal, MS4_lock_page_18_19);
        }

        private void MS4_lock_page_16_17_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_lsb_MS4(updateVal, MS4_lock_page_16_17);
        }

        /// <summary>
        /// The midbyte handlers start again at 0x01 because they write byte 1.
        /// </summary>
        private void MS4_lock_page_32_33_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_midbyte_MS4(updateVal, MS4_lock_page_32_33);
        }

        private void MS4_lock_page_34_35_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_midbyte_MS4(updateVal, MS4_lock_page_34_35);
        }

        private void MS4_lock_page_36_37_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_midbyte_MS4(updateVal, MS4_lock_page_36_37);
        }

        private void MS4_lock_page_38_39_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_midbyte_MS4(updateVal, MS4_lock_page_38_39);
        }

        /// <summary>
        /// The block handlers also run from high to low, 0x20 down to 0x01, and write byte 2.
        /// </summary>
        private void MS4_block_lock_bits_36_39_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x20;
            handle_checkBox_msb_MS4(updateVal, MS4_block_lock_bits_36_39);
        }

        private void MS4_block_lock_bits_32_35_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x10;
            handle_checkBox_msb_MS4(updateVal, MS4_block_lock_bits_32_35);
        }

        private void MS4_block_lock_bits_28_31_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_msb_MS4(updateVal, MS4_block_lock_bits_28_31);
        }

        private void MS4_block_lock_bits_24_27_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_msb_MS4(updateVal, MS4_block_lock_bits_24_27);
        }

        private void MS4_block_lock_bits_20_23_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_msb_MS4(updateVal, MS4_block_lock_bits_20_23);
        }

        private void MS4_block_lock_bits_16_19_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_msb_MS4(updateVal, MS4_block_lock_bits_16_19);
        }
        #endregion
        #endregion page40

        #region Page72 LockBytes
        /// <summary>
        /// Sends the two bytes of m_data_MS5; no result is used.
        /// </summary>
        void WritePage72(object sender, System.Windows.RoutedEventArgs e)
        {

            NTAG21xModel logic = m_container.Resolve<NTAG21xModel>();
            logic.LockBytes_WritePage72(sender, m_data_MS5);
        }

        /// <summary>
        /// Byte 0 uses only its low four bits, one per sixteen pages up to 64-71; byte 1 holds two
        /// block bits.
        /// </summary>
        public void decode_data_MS5()
        {

            if ((lsb_MS5 & 0x01) == 0x01)
            {
                MS5_lock_page_16_31.IsChecked = true;
            }
            if ((lsb_MS5 & 0x02) == 0x02)
            {
                MS5_lock_page_32_47.IsChecked = true;
            }
            if ((lsb_MS5 & 0x04) == 0x04)
            {
                MS5_lock_page_48_63.IsChecked = true;
            }
            if ((lsb_MS5 & 0x08) == 0x08)
            {
                MS5_lock_page_64_71.IsChecked = true;
            }
            // Byte 1 bits 0x01 and 0x02 tick the two block boxes; e.g. 0x03 ticks both.
            if ((msb_MS5 & 0x01) == 0x01)
            {
                MS5_block_lock_bits_16_47.IsChecked = true;
            }
            if ((msb_MS5 & 0x02) == 0x02)
            {
                MS5_block_lock_bits_48_71.IsChecked = true;
            }
            String wrtiten_data;
            // Two-byte text; e.g. bytes 0x0F and 0x03 show as "0F 03".
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS5);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            textBoxMS5.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }
        /// <summary>
        /// Byte 0 of m_data_MS5; only bits 0x01 to 0x08 have boxes.
        /// </summary>
        private void handle_checkBox_lsb_MS5(byte data,
                                  System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            if (item.IsChecked == true)
            {
                lsb_MS5 |= tempUpdate;
            }
            else
                lsb_MS5 &= tempLockClear;

            // Copied into the array that WritePage72 sends.
            m_data_MS5[0] = lsb_MS5;
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS5);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            textBoxMS5.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Byte 1 of m_data_MS5; only bits 0x01 and 0x02 have boxes.
        /// </summary>
        private void handle_checkBox_msb_MS5(byte data,
                                 System.Windows.Controls.CheckBox item)
        {
            byte tempUpdate = data;
            byte tempLockClear = (byte)~tempUpdate;
            if (item.IsChecked == true)
            {
                msb_MS5 |= tempUpdate;
            }
            else
                msb_MS5 &= tempLockClear;

            m_data_MS5[1] = msb_MS5;
            String wrtiten_data;
            wrtiten_data = Utilities.ByteArrayToHexString(m_data_MS5);
            wrtiten_data = wrtiten_data.Insert(2, " ");
            textBoxMS5.Text = wrtiten_data;
            write_to_string_data(wrtiten_data);
        }

        /// <summary>
        /// Bit values here must match decode_data_MS5.
        /// </summary>
        private void MS5_lock_page_16_31_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_lsb_MS5(updateVal, MS5_lock_page_16_31);
        }

        private void MS5_lock_page_32_47_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_lsb_MS5(updateVal, MS5_lock_page_32_47);
        }

        private void MS5_lock_page_48_63_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x04;
            handle_checkBox_lsb_MS5(updateVal, MS5_lock_page_48_63);
        }

        private void MS5_lock_page_64_71_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x08;
            handle_checkBox_lsb_MS5(updateVal, MS5_lock_page_64_71);
        }

        /// <summary>
        /// The 48_71 handler comes before 16_47 but uses 0x02, which matches decode_data_MS5.
        /// </summary>
        private void MS5_block_lock_bits_48_71_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x02;
            handle_checkBox_msb_MS5(updateVal, MS5_block_lock_bits_48_71);
        }

        private void MS5_block_lock_bits_16_47_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte updateVal = (byte)0x01;
            handle_checkBox_msb_MS5(updateVal, MS5_block_lock_bits_16_47);
        }



        #endregion page72



        private void close_button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closing ends the ShowDialog call in DisplayDialog. Nothing is written on close, so
            // edits that were not sent with a Write button do not reach the tag.
            this.Close();
        }
        /// <summary>
        /// Reads the tag version, then shows only the dynamic lock section that fits the memory
        /// size the model reports, and loads that section from the tag.
        /// </summary>
        private void LockbytesGetVersion_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Cleared first so a section is shown only when its read in this call succeeds.
            m_ReadSuccessful = false;
            // After this call the dialog reads ShareVersionInfo and m_MemorySize straight from the
            // model.
            NTAG21xModel alogic = m_container.Resolve<NTAG21xModel>();
            alogic.EditUserConfig_NTAG_GetVersion(sender);
            textBoxGetVersion.Text = alogic.ShareVersionInfo;

            // An empty version text means nothing came back; the help message then stays and every
            // section stays hidden.
            if (textBoxGetVersion.Text != null && textBoxGetVersion.Text.Length > 0)
            {
                //Hidden the lock byte message.
                LockBytesHelpMessage.Visibility = Visibility.Hidden;

                // Each case calls the read handler for that size and shows its section only if
                // m_ReadSuccessful came back true. A failed read leaves visibility as it was, and
                // a size not listed matches no case and changes nothing.
                switch (alogic.m_MemorySize)
                {
                    // MS0 has no dynamic lock bytes, so every section stays hidden.
                    case MemorySize.MS0:
                         _groupBoxMS1.Visibility = Visibility.Collapsed;
                         _groupBoxMS2.Visibility = Visibility.Collapsed;
                         _groupBoxMS3.Visibility = Visibility.Collapsed;
                         _groupBoxMS4.Visibility = Visibility.Collapsed;
                         _groupBoxMS5.Visibility = Visibility.Collapsed;
                        break;

                    // MS1 reads page 0x24, MS2 page 0x82, MS3 page 0xE2, MS4 the dynamic page 0x28
                    // and MS5 page 0x48.
                    case MemorySize.MS1:

                        //32
                        btnReadPage24_Click(sender, e);
                        if (m_ReadSuccessful == true)
                        {
                            _groupBoxMS1.Visibility = Visibility.Visible;
                            _groupBoxMS2.Visibility = Visibility.Collapsed;
                            _groupBoxMS3.Visibility = Visibility.Collapsed;
                            _groupBoxMS4.Visibility = Visibility.Collapsed;
                            _groupBoxMS5.Visibility = Visibility.Collapsed;
                        }
                        break;

                    case MemorySize.MS2:

                        //130
                        btnReadPage82_Click(sender, e);
                        if (m_ReadSuccessful == true)
                        {
                            _groupBoxMS1.Visibility = Visibility.Collapsed;
                            _groupBoxMS2.Visibility = Visibility.Visible;
                            _groupBoxMS3.Visibility = Visibility.Collapsed;
                            _groupBoxMS4.Visibility = Visibility.Collapsed;
                            _groupBoxMS5.Visibility = Visibility.Collapsed;
                        }
                        break;

                    case MemorySize.MS3:

                        //226
                        btnReadPageE2_Click(sender, e);
                        if (m_ReadSuccessful == true)
                        {
                            _groupBoxMS1.Visibility = Visibility.Collapsed;
                            _groupBoxMS2.Visibility = Visibility.Collapsed;
                            _groupBoxMS3.Visibility = Visibility.Visible;
                            _groupBoxMS4.Visibility = Visibility.Collapsed;
                            _groupBoxMS5.Visibility = Visibility.Collapsed;
                        }
                        break;

                    case MemorySize.MS4:

                        //40
                        btnReadPage28_click(sender, e);
                        if (m_ReadSuccessful == true)
                        {
                            _groupBoxMS1.Visibility = Visibility.Collapsed;
                            _groupBoxMS2.Visibility = Visibility.Collapsed;
                            _groupBoxMS3.Visibility = Visibility.Collapsed;
                            _groupBoxMS4.Visibility = Visibility.Visible;
                            _groupBoxMS5.Visibility = Visibility.Collapsed;
                        }
                        break;

                    case MemorySize.MS5:

                        //72
                        btnReadPage48_click(sender, e);
                        if (m_ReadSuccessful == true)
                        {
                            _groupBoxMS1.Visibility = Visibility.Collapsed;
                            _groupBoxMS2.Visibility = Visibility.Collapsed;
                            _groupBoxMS3.Visibility = Visibility.Collapsed;
                            _groupBoxMS4.Visibility = Visibility.Collapsed;
                            _groupBoxMS5.Visibility = Visibility.Visible;
                        }
                        break; 
                }

                // Showing a section changes the window height, so the window is re-centred once
                // layout has settled; MS0 shows nothing and needs no move.
                if (alogic.m_MemorySize != MemorySize.MS0)
                            this.Dispatcher.Hooks.DispatcherInactive += Hooks_DispatcherInactive;
            }
        }
        /// <summary>
        /// Runs when the dispatcher queue goes idle, i.e. after the new section has been measured,
        /// so ActualHeight is the new height.
        /// </summary>
        private void Hooks_DispatcherInactive(object sender, EventArgs e)
        {
            double ActualFormHeight = this.ActualHeight;
            // PrimaryScreenHeight is in device-independent units like ActualHeight, so the two can
            // be subtracted directly.
            double CurWindowHeigth = SystemParameters.PrimaryScreenHeight;
            // Centres vertically on the primary screen, e.g. a 1080 screen and a 700 high window
            // give Top = 190.
            this.Top = (CurWindowHeigth - ActualFormHeight) / 2;

            // Unhooks itself so the move happens once per version read and not on every later
            // idle.
            this.Dispatcher.Hooks.DispatcherInactive -= Hooks_DispatcherInactive;
        }
        /// <summary>
        /// Reads page 0x02 and loads only the lock bytes of it; other fields in the dialog are left
        /// as they are.
        /// </summary>
        private void btnReadPage02_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reads through NTAG21xModel for every parent window.
            NTAG21xModel logic = m_container.Resolve<NTAG21xModel>();
            ActionService.Ntagi2cData state = logic.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageX02);
            // Status 0 is taken as success; any other status leaves the current values and boxes
            // untouched.
            if (state.Status == 0 && state.ArgumentMap["Data"][0] != null)
            {
                // The reply's byte array sits at ArgumentMap["Data"][0]; the null test above skips
                // the update when no array came back.
                byte[] data = state.ArgumentMap["Data"][0] as byte[];
                // Copy so later edits of m_data do not reach the array held in the returned state.
                data = data.Clone() as byte[];
                // The lock bytes are bytes 2 and 3 of the returned data.
                m_data[0] = data[2];
                // The returned data must therefore hold at least four bytes; its indexes 0 and 1
                // are not used here.
                m_data[1] = data[3];
                //Intitalize the value.
                lsb = m_data[0];
                msb = m_data[1];

                //clear all checkboxes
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
                //reset to intial
                decode_data();

            }
        }

        /*****************************************
            * Set m_ReadSuccessful as true.
            * Page 24.
            * ***************************************/
        private void btnReadPage24_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reset before the read so a failed read leaves the flag false for
            // LockbytesGetVersion.
            m_ReadSuccessful = false;
            NTAG21xModel logic = m_container.Resolve<NTAG21xModel>();
            ActionService.Ntagi2cData state = logic.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageX24);
            if (state.Status == 0 && state.ArgumentMap["Data"][0] != null)
            {
                byte[] data = state.ArgumentMap["Data"][0] as byte[];
                data = data.Clone() as byte[];
                // Byte 0 is taken whole, because all eight of its bits have boxes.
                m_data_MS1[0] = data[0];
                // Masks keep only bits that have a box: 3 keeps bits 0x01 and 0x02, 31 keeps 0x01
                // to 0x10.
                m_data_MS1[1] = (byte)(data[1]&3);
                m_data_MS1[2] = (byte)(data[2]&31);

                lsb_MS1 = m_data_MS1[0];
                midbyte_MS1= m_data_MS1[1];
                msb_MS1 = m_data_MS1[2];

                //Clear all checkboxes
                lock_page_16_17.IsChecked = false;
                lock_page_18_19.IsChecked = false;
                lock_page_20_21.IsChecked = false;
                lock_page_22_23.IsChecked = false;
                lock_page_24_25.IsChecked = false;
                lock_page_26_27.IsChecked = false;
                lock_page_28_29.IsChecked = false;
                lock_page_30_31.IsChecked = false;
                lock_page_32_33.IsChecked = false;
                lock_page_34_35.IsChecked = false;

                block_lock_bits_16_19.IsChecked = false;
                block_lock_bits_20_23.IsChecked = false;
                block_lock_bits_24_27.IsChecked = false;
                block_lock_bits_28_31.IsChecked = false;
                block_lock_bits_32_35.IsChecked = false;
                //Reset to intial
                decode_data_MS1();
                // Set only after the boxes are redrawn; LockbytesGetVersion uses it to decide
                // whether to show this section.
                m_ReadSuccessful = true;
            }
            else
            {
                // Set here too, although the top of the method already cleared it.
                m_ReadSuccessful = false;
            }
        }

        /*****************************************
         * Set m_ReadSuccessful as true.
         * Page 130.
         * ***************************************/
        private void btnReadPage82_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Cleared first, as in btnReadPage24_Click, so LockbytesGetVersion sees false when the
            // read fails.
            m_ReadSuccessful = false;
            NTAG21xModel logic = m_container.Resolve<NTAG21xModel>();
            ActionService.Ntagi2cData state = logic.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageX82);
            if (state.Status == 0 && state.ArgumentMap["Data"][0] != null)
            {
                byte[] data = state.ArgumentMap["Data"][0] as byte[];
                data = data.Clone() as byte[];
                // Byte 1 of the returned data is skipped; the block bits come from byte 2, masked
                // with 15 to the four bits that have boxes.
                m_data_MS2[0] = data[0];
                m_data_MS2[1] = (byte)(data[2] & 15);
                lsb_MS2 = m_data_MS2[0];
                msb_MS2 = m_data_MS2[1];

                //clear all checkboxes
                lock_page_128_129.IsChecked = false;
                lock_page_112_127.IsChecked = false;
                lock_page_96_111.IsChecked = false;
                lock_page_80_95.IsChecked = false;
                lock_page_64_79.IsChecked = false;
                lock_page_48_63.IsChecked = false;
                lock_page_32_47.IsChecked = false;
                lock_page_16_31.IsChecked = false;

                block_lock_bits_112_129.IsChecked = false;
                block_lock_bits_80_111.IsChecked = false;
                block_lock_bits_48_79.IsChecked = false;
                block_lock_bits_16_47.IsChecked = false;

                //reset to intial
                decode_data_MS2();
                m_ReadSuccessful = true;
            }
            else
            {
                m_ReadSuccessful = false;
            }
        }

        /*****************************************
        * Set m_ReadSuccessful as true.
        * Page 226.
        * ***************************************/
        private void btnReadPageE2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Unlike the reads for pages 0x24 and 0x82, the flag is not cleared first, but both
            // branches below set it.
            NTAG21xModel logic = m_container.Resolve<NTAG21xModel>();
            ActionService.Ntagi2cData state = logic.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageXE2);
            if (state.Status == 0 && state.ArgumentMap["Data"][0] != null)
            {
                byte[] data = state.ArgumentMap["Data"][0] as byte[];
                data = data.Clone() as byte[];
                // Byte 0 is taken whole; e.g. returned bytes 0x81, 0xFF, 0xFF give 0x81, 0x3F,
                // 0x7F.
                m_data_MS3[0] = data[0];
                // 63 and 127 keep the six and seven bits that have boxes, the same masks as in the
                // constructor.
                m_data_MS3[1] = (byte)(data[1] & 63);
                m_data_MS3[2] = (byte)(data[2] & 127);
                lsb_MS3 = m_data_MS3[0];
                midbyte_MS3= m_data_MS3[1];
                msb_MS3 = m_data_MS3[2];
                
                //clear all checkboxes
                MS3_lock_page_128_143.IsChecked = false;
                MS3_lock_page_112_127.IsChecked = false;
                MS3_lock_page_96_111.IsChecked = false;
                MS3_lock_page_80_95.IsChecked = false;
                MS3_lock_page_64_79.IsChecked = false;
                MS3_lock_page_48_63.IsChecked = false;
                MS3_lock_page_32_47.IsChecked = false;
                MS3_lock_page_16_31.IsChecked = false;

                MS3_lock_page_144_159.IsChecked = false;
                MS3_lock_page_160_175.IsChecked = false;
                MS3_lock_page_176_191.IsChecked = false;
                MS3_lock_page_192_207.IsChecked = false;
                MS3_lock_page_208_223.IsChecked = false;
                MS3_lock_page_224_225.IsChecked = false;

                MS3_block_lock_bits_208_225.IsChecked = false;
                MS3_block_lock_bits_176_207.IsChecked = false;
                MS3_block_lock_bits_144_175.IsChecked = false;
                MS3_block_lock_bits_112_143.IsChecked = false;
                MS3_block_lock_bits_80_111.IsChecked = false;
                MS3_block_lock_bits_48_79.IsChecked = false;
                MS3_block_lock_bits_16_47.IsChecked = false;
                //reset to intial
                decode_data_MS3();
                m_ReadSuccessful = true;
            }
            else
            {
                m_ReadSuccessful = false;
            }

           }

        /*****************************************
         * Set m_ReadSuccessful as true.
         * Page 40.
         * ***************************************/
        private void btnReadPage28_click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Used by the dynamic page 0x28 section; btnReadPage40_Click reads the same page for
            // the NTAG203 section.
            NTAG21xModel logic = m_container.Resolve<NTAG21xModel>();
            // The flag is not cleared before the read, but both branches below set it.
            ActionService.Ntagi2cData state = logic.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageX28);

                if (state.Status == 0 && state.ArgumentMap["Data"][0] != null)
                {
                    byte[] data = state.ArgumentMap["Data"][0] as byte[];
                    data = data.Clone() as byte[];
                    // E.g. returned bytes 0x00, 0x1F, 0x7F give 0x00, 0x0F, 0x3F.
                    m_data_MS4[0] = data[0];
                    // Masks 15 and 63 keep four and six bits, matching the four byte-1 boxes and
                    // the six byte-2 boxes of this section.
                    m_data_MS4[1] = (byte)(data[1] & 15);
                    m_data_MS4[2] = (byte)(data[2] & 63);
                    lsb_MS4 = m_data_MS4[0];
                    midbyte_MS4= m_data_MS4[1];
                    msb_MS4 = m_data_MS4[2];

                //clear all checkboxes
                    MS4_lock_page_16_17.IsChecked = false;
                    MS4_lock_page_18_19.IsChecked = false;
                    MS4_lock_page_20_21.IsChecked = false;
                    MS4_lock_page_22_23.IsChecked = false;
                    MS4_lock_page_24_25.IsChecked = false;
                    MS4_lock_page_26_27.IsChecked = false;
                    MS4_lock_page_28_29.IsChecked = false;
                    MS4_lock_page_30_31.IsChecked = false;
                    MS4_lock_page_32_33.IsChecked = false;
                    MS4_lock_page_34_35.IsChecked = false;
                    MS4_lock_page_36_37.IsChecked = false;
                    MS4_lock_page_38_39.IsChecked = false;

                    MS4_block_lock_bits_16_19.IsChecked = false;
                    MS4_block_lock_bits_20_23.IsChecked = false;
                    MS4_block_lock_bits_24_27.IsChecked = false;
                    MS4_block_lock_bits_28_31.IsChecked = false;
                    MS4_block_lock_bits_32_35.IsChecked = false;
                    MS4_block_lock_bits_36_39.IsChecked = false;
                    //reset to intial
                    decode_data_MS4();
                    m_ReadSuccessful = true;
                }
                else
                {
                    m_ReadSuccessful = false;
                }
          }

        /*****************************************
         * Set m_ReadSuccessful as true.
         * Page 72.
         * ***************************************/
        private void btnReadPage48_click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Both branches below set m_ReadSuccessful, so it is not cleared first.
            NTAG21xModel logic = m_container.Resolve<NTAG21xModel>();
            ActionService.Ntagi2cData state = logic.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageX48);
            if (state.Status == 0 && state.ArgumentMap["Data"][0] != null)
            {
                byte[] data = state.ArgumentMap["Data"][0] as byte[];
                data = data.Clone() as byte[];
                // Byte 0 is masked to its four low bits and byte 1 is taken from byte 2 of the
                // data, masked to its two low bits.
                m_data_MS5[0] = (byte)(data[0] & 15);
                m_data_MS5[1] = (byte)(data[2] & 3);
                // E.g. returned bytes 0xF5, any byte, then 0x07 give lsb_MS5 0x05 and msb_MS5
                // 0x03.
                lsb_MS5 = m_data_MS5[0];
                msb_MS5 = m_data_MS5[1];
                //clear all  the flage.
                MS5_lock_page_16_31.IsChecked = false;
                MS5_lock_page_32_47.IsChecked = false;
                MS5_lock_page_48_63.IsChecked = false;
                MS5_lock_page_64_71.IsChecked = false;
                MS5_block_lock_bits_16_47.IsChecked = false;
                MS5_block_lock_bits_48_71.IsChecked = false;
                //Display on the GUI.
                decode_data_MS5();
                m_ReadSuccessful = true;
            }
            else
            {
                m_ReadSuccessful = false;
            }
        }

        #region Page28
        /// <summary>
        /// NTAG203 page 0x28: both bytes are taken whole, with no mask, since all sixteen bits have
        /// a box.
        /// </summary>
        private void btnReadPage40_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Makes the same NTAG21x model read of page 0x28 as btnReadPage28_click, but keeps
            // bytes 0 and 1 for the NTAG203 layout.
            NTAG21xModel logic = m_container.Resolve<NTAG21xModel>();
            ActionService.Ntagi2cData state = logic.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageX28);
            if (state.Status == 0 && state.ArgumentMap["Data"][0] != null)
            {
                byte[] data = state.ArgumentMap["Data"][0] as byte[];
                data = data.Clone() as byte[];
                m_data_page40[0] = data[0];
                m_data_page40[1] = data[1];
                lsb_page40 = m_data_page40[0];
                msb_page40 = m_data_page40[1];

                //clear all checkboxes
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
                //reset to intial
                decode_data_page40();

            }
        }
        /// <summary>
        /// Writes through the NTAG203 model, which matches the only parent that shows this section.
        /// </summary>
        private void btnwritePage40_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            NTAG203Model alogic = m_container.Resolve<NTAG203Model>();
            alogic.LockBytes_WritePage28(sender, m_data_page40);
        }
        #endregion // Page28

        /// <summary>
        /// Hides the AUTH0, AUTH1 and key boxes and their block bits, then moves the CNT, 5-7 and
        /// 1-3 block boxes up into the rows beside pages 28-31, 32-35 and 36-39 so no gaps are
        /// left.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The hidden boxes keep their bits: decode_data_page40 still ticks them and the hex
            // text still shows those bits, but the user cannot click them.
            base.OnApplyTemplate();
            block_locking_lockbit_key.Visibility = Visibility.Collapsed;
            block_locking_lockbit_auth1.Visibility = Visibility.Collapsed;
            block_locking_lockbit_auth0.Visibility = Visibility.Collapsed;

            lock_page_42_AUTH0.Visibility = Visibility.Collapsed;
            lock_page_43_AUTH1.Visibility = Visibility.Collapsed;
            lock_page_44_47_key.Visibility = Visibility.Collapsed;
            // Margins are left, top, right and bottom; the tops 88, 113 and 138 step by 25, one
            // row each.
            block_locking_lockbit_count.Margin = new Thickness(26, 88, 0, 0);
            block_locking_bit_5_7.Margin = new Thickness(26, 113, 0, 0);
            block_locking_bit_1_3.Margin = new Thickness(26, 138, 0, 0);
        }
        #endregion Implementation: Class NTAG aII Lock Byts


    
    }//End EV1LockBytes class
    #endregion EV1LockBytes
        


   

  

   
}// End GALRENIA.Modules.ModuleNtagi2c
