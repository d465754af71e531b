/*
 * Runs a modal dialog for viewing and editing the lock bytes of an Ultralight EV1 or NTAG card.
 * There is one static group, the two lock bytes of page 02, and five dynamic groups, MS1 to MS5,
 * each held as a cloned byte array plus one mirror field per byte. A checkbox click sets or clears
 * one bit in a mirror, copies the mirror into the array, and refreshes that group's hex text box
 * and the shared string_data. Read handlers fetch a page through the parent's model, mask the
 * bytes, clear the group's boxes and decode them; Write handlers pass the array to the same model.
 * LockbytesGetVersion queries the version and memory size, reads and reveals the one dynamic group
 * that fits, and then re-centers the window once layout has caught up.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleUlc.Core;
using GALRENIA.Modules.ControlsAndUtilities;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Interaction logic for EV1LockBytes.xaml
    /// </summary>
    public partial class EV1LockBytes : Window, IEV1LockBytes
    {
        #region Class Members
        /// <summary>
        /// Each read, write, reset and version handler resolves its model from this container at
        /// the moment it runs. The dialog keeps no model reference of its own, so every call uses
        /// whatever instance the container returns at that time.
        /// </summary>
        private readonly IUnityContainer m_container;

        // page02 members
        private byte[] m_data = null;
        /// <summary>
        /// Working byte for the static lock bits LckBit0 to LckBit7 of m_data[0]. The lsb click
        /// handlers and the first half of decode_data's lsb tests read and change it.
        /// ResetButton_Click and btnReadPage02_Click reload it from a model.
        /// </summary>
        private byte lsb;
        /// <summary>
        /// Working byte for m_data[1]. checkBox8 to checkBox15 map onto its bits LckBit0 to
        /// LckBit7, both in decode_data and in their click handlers.
        /// </summary>
        private byte msb;

        // ms1 members
        private byte[] m_data_MS1 = null;
        /// <summary>
        /// The first MS1 byte. All eight of its bits have boxes, for pages 16–17 up to 30–31, so
        /// the constructor and btnReadPage24_Click store it unmasked.
        /// </summary>
        private byte lsb_MS1;
        /// <summary>
        /// The second MS1 byte. Only the two bits kept by mask 0x03 have boxes (pages 32–35), and
        /// only handle_checkBox_midbyte_MS1 changes it.
        /// </summary>
        private byte midbyte_MS1;
        /// <summary>
        /// The third MS1 byte. It holds the five block-lock bits kept by mask 0x1F, which the
        /// block_lock_bits_16_19 to 32_35 boxes edit.
        /// </summary>
        private byte msb_MS1;

        // ms2 members
        private byte[] m_data_MS2 = null;
        /// <summary>
        /// The page byte of the two-byte MS2 group. Each of its eight bits stands for a run of
        /// pages in the box names, from 16–31 up to 128–129.
        /// </summary>
        private byte lsb_MS2;
        /// <summary>
        /// The block byte of MS2, limited to the four bits of mask 0x0F. On a read it comes from
        /// byte 2 of the page data, not byte 1.
        /// </summary>
        private byte msb_MS2;

        // ms3 members
        private byte[] m_data_MS3 = null;
        /// <summary>
        /// The first MS3 byte, unmasked. Its eight bits cover the box ranges from 16–31 to 128–143.
        /// </summary>
        private byte lsb_MS3;
        /// <summary>
        /// The second MS3 byte. It carries six page bits, 144–159 to 224–225, within mask 0x3F.
        /// </summary>
        private byte midbyte_MS3;
        /// <summary>
        /// The third MS3 byte. It carries seven block bits, 16–47 to 208–225, within mask 0x7F.
        /// </summary>
        private byte msb_MS3;

        // ms4 members
        private byte[] m_data_MS4 = null;
        /// <summary>
        /// The first MS4 byte, unmasked. Its eight bits cover pages 16–17 through 30–31.
        /// </summary>
        private byte lsb_MS4;
        /// <summary>
        /// The second MS4 byte. It carries four page bits for pages 32 to 39, within mask 0x0F.
        /// </summary>
        private byte midbyte_MS4;
        /// <summary>
        /// The third MS4 byte. It carries six block bits, 16–19 through 36–39, within mask 0x3F.
        /// </summary>
        private byte msb_MS4;

        // ms5 members
        private byte[] m_data_MS5 = null;
        /// <summary>
        /// The page byte of MS5. It is the only first byte of any group that is masked, because
        /// only four of its bits have boxes.
        /// </summary>
        private byte lsb_MS5;
        /// <summary>
        /// The block byte of MS5. It keeps two bits, for the 16–47 and 48–71 boxes; on a read it is
        /// filled from data byte 2.
        /// </summary>
        private byte msb_MS5;

        /// <summary>
        /// One text field shared by all six groups, and public, so code holding the dialog can read
        /// the last hex text that any group produced. The value is "0000" followed by the group's
        /// bytes with the display spaces removed.
        /// </summary>
        public String string_data;
        /// <summary>
        /// Only the constructor assigns these three fields, with the same literal as string_data.
        /// write_to_string_data updates string_data alone, so edits and reads in MS1 to MS3 never
        /// reach them.
        /// </summary>
        public String string_data_MS1;
        public String string_data_MS2;
        public String string_data_MS3;

        /// <summary>
        /// Public result flag of the dynamic read handlers. It is true only after a read returned
        /// status 0 and non-null data and the group's boxes were redrawn. LockbytesGetVersion
        /// checks it right after each read call to decide whether to reveal a group.
        /// </summary>
        public bool m_ReadSuccessful;

        /// <summary>
        /// Selects the model for every read, write and version query. NTAG21xPage goes to
        /// NTAG21xModel, and any other value goes to UltralightEV1Model. The reset handlers do not
        /// look at it and always use UltralightEV1Model.
        /// </summary>
        private WindowName m_Parent;
        /// <summary>
        /// Pack URI of the window icon inside the resources assembly. The constructor turns it into
        /// a BitmapFrame for Icon as its last step.
        /// </summary>
        private Uri m_image = new Uri(
            "pack://application:,,,/GALRENIA.Resources;component/Images/obsaria_lite.ico",
            UriKind.RelativeOrAbsolute);
        #endregion
        
        #region Constructor
        /// <summary>
        /// The arrays are indexed here without length checks, so each provider's val must be long
        /// enough: at least two bytes for page02, MS2 and MS5, and at least three for MS1, MS3 and
        /// MS4. Every val is cloned, so ticking boxes changes only the dialog's copies until a
        /// Write button hands an array to a model.
        /// </summary>
        public EV1LockBytes(IUnityContainer container, LockByte02DataProvider page02_data, EV1LockBytesDataProviderMS1 ms1,
            EV1LockBytesDataProviderMS2 ms2, EV1LockBytesDataProviderMS3 ms3, EV1LockBytesDataProviderMS4 ms4,
            EV1LockBytesDataProviderMS5 ms5, WindowName parent)
        {
            m_Parent = parent;
            m_container = container;
            
            // init members
            m_data = (Byte[])page02_data.val.Clone();
            // lsb and msb mirror m_data[0] and m_data[1]; every handler changes the mirror and
            // then copies it back, so the two must stay in step.
            lsb = m_data[0];
            msb = m_data[1];
            // This start value lasts only until the decode calls below. Each decode ends in
            // write_to_string_data, so string_data is overwritten before the constructor returns.
            string_data = "0x2A200000";

            // Byte 0 of MS1 is left unmasked because every one of its eight bits has a checkbox in
            // the group.
            m_data_MS1 = (Byte[])ms1.val.Clone();
            // Masks keep only the bits that have a checkbox in the MS1 group: two page bits in
            // byte 1 and five block bits in byte 2. For example, a byte 1 of 0xFF becomes 0x03, so
            // bits without a box are never shown and never written back as set.
            m_data_MS1[1] = (byte)(m_data_MS1[1] & 0x03);
            m_data_MS1[2] = (byte)(m_data_MS1[2] & 0x1F);
            // The mirrors are loaded after masking, so they start equal to the masked bytes and
            // the first click works from the same value the boxes show.
            lsb_MS1 = m_data_MS1[0];
            midbyte_MS1 = m_data_MS1[1];
            msb_MS1 = m_data_MS1[2];
            string_data_MS1 = "0x2A200000";

            // In MS2 only byte 1 needs a mask; byte 0's eight page bits all have boxes.
            m_data_MS2 = (Byte[])ms2.val.Clone();
            // Only the four block-lock bits shown in the MS2 group survive; for example, 0xF9
            // becomes 0x09.
            m_data_MS2[1] = (byte)(m_data_MS2[1] & 0x0F);
            lsb_MS2 = m_data_MS2[0];
            msb_MS2 = m_data_MS2[1];
            string_data_MS2 = "0x2A200000";

            // Byte 0 of MS3 stays whole, since the eight page boxes from 16–31 to 128–143 use all
            // of its bits.
            m_data_MS3 = (Byte[])ms3.val.Clone();
            // Byte 1 keeps six page bits (0x3F) and byte 2 keeps seven block bits (0x7F), matching
            // the MS3 checkboxes.
            m_data_MS3[1] = (byte)(m_data_MS3[1] & 0x3F);
            m_data_MS3[2] = (byte)(m_data_MS3[2] & 0x7F);
            lsb_MS3 = m_data_MS3[0];
            midbyte_MS3 = m_data_MS3[1];
            msb_MS3 = m_data_MS3[2];
            string_data_MS3 = "0x2A200000";

            // The MS4 mirrors are filled the same way, but no string_data_MS4 field exists; like
            // every group, MS4 reports its text only through string_data.
            m_data_MS4 = (Byte[])ms4.val.Clone();
            // These masks are the same values the Read handler for page 0x28 applies: 0x0F keeps
            // the four page bits and 0x3F keeps the six block bits that have MS4 checkboxes.
            m_data_MS4[1] = (byte)(m_data_MS4[1] & 0x0F);
            m_data_MS4[2] = (byte)(m_data_MS4[2] & 0x3F);
            lsb_MS4 = m_data_MS4[0];
            midbyte_MS4 = m_data_MS4[1];
            msb_MS4 = m_data_MS4[2];

            // MS5 is the only group whose first byte is masked.
            m_data_MS5 = (Byte[])ms5.val.Clone();
            // MS5 has four page bits in byte 0 and two block bits in byte 1; for example, 0xAB and
            // 0xFF become 0x0B and 0x03.
            m_data_MS5[0] = (byte)(m_data_MS5[0] & 0x0F);
            m_data_MS5[1] = (byte)(m_data_MS5[1] & 0x03);
            lsb_MS5 = m_data_MS5[0];
            msb_MS5 = m_data_MS5[1];


            // Controls exist only after InitializeComponent, so the decode calls that tick
            // checkboxes must come after it.
            InitializeComponent();

            // set checkboxes
            decode_data();
            // Each decode call ticks its group's boxes and fills its text box even while the group
            // is collapsed. Because every call rewrites string_data, the MS5 text from the last
            // call is what remains afterwards; changing this order changes that leftover value.
            decode_data_MS1();
            decode_data_MS2();
            decode_data_MS3();
            decode_data_MS4();
            decode_data_MS5();

            // Runs after InitializeComponent, like the decode calls. BitmapFrame.Create loads the
            // .ico that m_image points to.
            Icon = BitmapFrame.Create(m_image);
        }
        #endregion /Constructor

        #region IEV1LockBytes members
        /// <summary>
        /// Entry point through IEV1LockBytes. The caller builds the dialog with its data providers
        /// and the parent name, then calls this, which blocks until the window is closed.
        /// </summary>
        public void ShowEV1LockBytes()
        {
            DisplayDialog();
        }

        /// <summary>
        /// Every dynamic group starts collapsed; only LockbytesGetVersion makes one visible, and
        /// only after its page read succeeds.
        /// </summary>
        private void DisplayDialog()
        {
            // set default visibility (all collapsed)
            Owner = Application.Current.MainWindow;
            // Hiding the groups before ShowDialog means the first layout pass sizes the window to
            // the static group and the version area only.
            _groupBoxMS1.Visibility = Visibility.Collapsed;
            _groupBoxMS2.Visibility = Visibility.Collapsed;
            _groupBoxMS3.Visibility = Visibility.Collapsed;
            _groupBoxMS4.Visibility = Visibility.Collapsed;
            _groupBoxMS5.Visibility = Visibility.Collapsed;
            // The dialog is modal. The owner is set just before this call so that
            // WindowStartupLocation CenterOwner has a window to center on.
            this.ShowDialog();
        }
        #endregion /IEV1LockBytes members

        #region helpers
        /// <summary>
        /// All groups share the one string_data field, so it holds whichever group was edited, read
        /// or decoded last.
        /// </summary>
        private void write_to_string_data(String data)
        {
            // Works on the formatted text, not on the byte array, so the spaces put in by the
            // Insert calls must be stripped before the zeros are prefixed.
            var hexByteString = data;
            // Spaces added for display are stripped, and four zeros are put in front. For example,
            // "AB CD" becomes "0000ABCD", and "AB CD EF" becomes "0000ABCDEF".
            hexByteString = hexByteString.Replace(" ", "");
            hexByteString = "0000" + hexByteString;
            // There is no check on the input; an empty string would leave just "0000" here.
            string_data = hexByteString;
        }

        /// <summary>
        /// Sets or clears one bit of the static lsb to match the checkbox, then refreshes
        /// m_data[0], the text box and string_data. For example, lsb 0x05 with bit 0x08 ticked
        /// gives 0x0D; unticking gives 0x0D &amp; 0xF7 = 0x05.
        /// </summary>
        private void handle_checkBox_lsb(byte data, CheckBox item)
        {
            byte toset = data;
            // This is the complement of the single bit, used to clear just that bit; for example,
            // 0x08 becomes 0xF7.
            byte toreset = (byte)~toset;
            String by_string;
            // IsChecked is a nullable bool. Comparing it with true sends both false and an
            // indeterminate null to the clear branch.
            if (item.IsChecked == true)
            {
                lsb |= toset;
            }
            else
            {
                lsb &= toreset;
            }
            // Storing the mirror back into m_data is what lets the change reach WritePage02, which
            // sends m_data and never reads lsb.
            m_data[0] = lsb;
            // The Insert at index 2 assumes ByteArrayToHexString returns two characters per byte
            // with no separators.
            by_string = Utilities.ByteArrayToHexString(m_data);
            // Two bytes give four hex digits; a space at index 2 makes "ABCD" read as "AB CD".
            by_string = by_string.Insert(2, " ");
            textBox1.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// Same as handle_checkBox_lsb, but for m_data[1], the byte holding lock bits L 8 to L 15.
        /// </summary>
        private void handle_checkBox_msb(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;

            if (item.IsChecked == true)
            {
                msb |= toset;
            }
            else
            {
                msb &= toreset;
            }
            // Only index 1 changes here; m_data[0] keeps whatever lsb last stored.
            m_data[1] = msb;
            by_string = Utilities.ByteArrayToHexString(m_data);
            by_string = by_string.Insert(2, " ");
            textBox1.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// This only ever ticks boxes and never clears them. Any caller that changes lsb or msb
        /// must first untick every box, or bits that are no longer set stay shown.
        /// </summary>
        public void decode_data()
        {
            // handle msb
            if ((msb & LCBits.LckBit0) == LCBits.LckBit0)
            {
                // msb bit LckBit0 maps to checkBox8, so checkBox8 to checkBox15 follow msb bits
                // LckBit0 to LckBit7. checkBox8_Click to checkBox15_Click pass the same constants.
                checkBox8.IsChecked = true;
            }
            if ((msb & LCBits.LckBit1) == LCBits.LckBit1)
            {
                checkBox9.IsChecked = true;
            }
            if ((msb & LCBits.LckBit2) == LCBits.LckBit2)
            {
                checkBox10.IsChecked = true;
            }
            if ((msb & LCBits.LckBit3) == LCBits.LckBit3)
            {
                checkBox11.IsChecked = true;
            }
            if ((msb & LCBits.LckBit4) == LCBits.LckBit4)
            {
                checkBox12.IsChecked = true;
            }
            if ((msb & LCBits.LckBit5) == LCBits.LckBit5)
            {
                checkBox13.IsChecked = true;
            }
            if ((msb & LCBits.LckBit6) == LCBits.LckBit6)
            {
                checkBox14.IsChecked = true;
            }
            if ((msb & LCBits.LckBit7) == LCBits.LckBit7)
            {
                checkBox15.IsChecked = true;
            }

            // handle lsb
            if ((lsb & LCBits.LckBit0) == LCBits.LckBit0)
            {
                // The four named lsb boxes cover LckBit0 to LckBit3, and checkBox4 to checkBox7
                // cover LckBit4 to LckBit7, matching the constants their click handlers pass.
                block_otp_lock_bit.IsChecked = true;
            }
            if ((lsb & LCBits.LckBit1) == LCBits.LckBit1)
            {
                block_lock_bits_9_4.IsChecked = true;
            }
            if ((lsb & LCBits.LckBit2) == LCBits.LckBit2)
            {
                block_lock_bits_15_0.IsChecked = true;
            }
            if ((lsb & LCBits.LckBit3) == LCBits.LckBit3)
            {
                lock_otp.IsChecked = true;
            }
            if ((lsb & LCBits.LckBit4) == LCBits.LckBit4)
            {
                checkBox4.IsChecked = true;
            }
            if ((lsb & LCBits.LckBit5) == LCBits.LckBit5)
            {
                checkBox5.IsChecked = true;
            }
            if ((lsb & LCBits.LckBit6) == LCBits.LckBit6)
            {
                checkBox6.IsChecked = true;
            }
            if ((lsb & LCBits.LckBit7) == LCBits.LckBit7)
            {
                checkBox7.IsChecked = true;
            }

            // write data in textBox1
            String by_string = Utilities.ByteArrayToHexString(m_data);
            // Uses the same formatting as the click handlers. For example, bytes 0x12 and 0x34
            // show as "12 34" in textBox1 and leave "00001234" in string_data.
            by_string = by_string.Insert(2, " ");
            textBox1.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// Reloads from the UltralightEV1Model copy whatever the parent is. Boxes are cleared first
        /// because decode_data only sets them.
        /// </summary>
        private void ResetButton_Click(Object sender, RoutedEventArgs e)
        {
            // The source is the ULEV1 model's lockBpage02_data. This can differ from the page02
            // provider the dialog was built with, and it is used even when the parent is the NTAG
            // page.
            var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
            // The clone keeps later clicks from changing the model's stored lock bytes.
            m_data = (Byte[])ultralightEVmodel.lockBpage02_data.val.Clone();
            // The mirrors are refreshed before decode_data runs, because decode_data tests lsb and
            // msb rather than m_data.
            lsb = m_data[0];
            msb = m_data[1];

            // set checkboxes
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
        /// The default branch also catches ULEV1Page, so any parent other than NTAG21xPage writes
        /// through UltralightEV1Model. The model receives the dialog's m_data array itself, not a
        /// copy.
        /// </summary>
        private void WritePage02(Object sender, RoutedEventArgs e)
        {
            // first we need to find the model
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    // sender is passed on unchanged, so the model receives the button that was
                    // clicked along with the two bytes.
                    nTAG21xmodel.LockBytes_WritePage02(sender, m_data);
                    break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ultralightEVmodel.LockBytes_WritePage02(sender, m_data);
                    break;
            }
        }
        #region lsb events
        /// <summary>
        /// Each click handler passes one bit mask and its own checkbox. The mask must match the bit
        /// that decode_data reads for that box, or the display and the written byte disagree.
        /// </summary>
        private void block_otp_lock_bit_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            // WPF toggles IsChecked before it raises Click, so handle_checkBox_lsb reads the box's
            // new state and sets or clears the bit to match.
            handle_checkBox_lsb(bitPos, block_otp_lock_bit);
        }

        private void block_lock_bits_9_4_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_lsb(bitPos, block_lock_bits_9_4);
        }

        private void block_lock_bits_15_0_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_lsb(bitPos, block_lock_bits_15_0);
        }

        private void lock_otp_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_lsb(bitPos, lock_otp);
        }

        private void checkBox4_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit4;
            handle_checkBox_lsb(bitPos, checkBox4);
        }

        private void checkBox5_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit5;
            handle_checkBox_lsb(bitPos, checkBox5);
        }

        private void checkBox6_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit6;
            handle_checkBox_lsb(bitPos, checkBox6);
        }

        private void checkBox7_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit7;
            handle_checkBox_lsb(bitPos, checkBox7);
        }
        #endregion

        #region msb events

        /// <summary>
        /// These eight handlers pass the same LckBit constants as the lsb handlers but go through
        /// handle_checkBox_msb. LckBit0 here therefore changes a bit of m_data[1], not m_data[0].
        /// </summary>
        private void checkBox8_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_msb(bitPos, checkBox8);
        }

        private void checkBox9_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_msb(bitPos, checkBox9);
        }

        private void checkBox10_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_msb(bitPos, checkBox10);
        }

        private void checkBox11_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_msb(bitPos, checkBox11);
        }

        private void checkBox12_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit4;
            handle_checkBox_msb(bitPos, checkBox12);
        }

        private void checkBox13_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit5;
            handle_checkBox_msb(bitPos, checkBox13);
        }

        private void checkBox14_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit6;
            handle_checkBox_msb(bitPos, checkBox14);
        }

        private void checkBox15_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit7;
            handle_checkBox_msb(bitPos, checkBox15);
        }
        #endregion /msb events
        #endregion

        #region MS1 Events and Methodes
        /// <summary>
        /// Handlers for the three-byte groups (MS1, MS3, MS4) work like the static ones, but they
        /// touch their own byte and format six hex digits.
        /// </summary>
        private void handle_checkBox_lsb_MS1(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;
            if (item.IsChecked == true)
            {
                lsb_MS1 |= toset;
            }
            else
            {
                lsb_MS1 &= toreset;
            }
            // Only index 0 of m_data_MS1 changes; indexes 1 and 2 keep the values their own
            // handlers or the last read left.
            m_data_MS1[0] = lsb_MS1;
            by_string = Utilities.ByteArrayToHexString(m_data_MS1);
            by_string = by_string.Insert(2, " ");
            // After the first insert the string is 7 characters long, so index 5 falls between the
            // second and third byte: "AABBCC" becomes "AA BB CC".
            by_string = by_string.Insert(5, " ");
            textBoxMS1.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// Byte 1 of MS1. Only lock_page_32_33 and lock_page_34_35 call it, with LckBit0 and
        /// LckBit1, so a byte that starts masked to 0x03 stays inside that mask.
        /// </summary>
        private void handle_checkBox_midbyte_MS1(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;
            if (item.IsChecked == true)
            {
                midbyte_MS1 |= toset;
            }
            else
            {
                midbyte_MS1 &= toreset;
            }
            m_data_MS1[1] = midbyte_MS1;
            by_string = Utilities.ByteArrayToHexString(m_data_MS1);
            by_string = by_string.Insert(2, " ");
            by_string = by_string.Insert(5, " ");
            textBoxMS1.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// Byte 2 of MS1. The five block_lock_bits handlers from 16_19 to 32_35 call it with
        /// LckBit0 to LckBit4, the bits the 0x1F mask keeps.
        /// </summary>
        private void handle_checkBox_msb_MS1(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;

            if (item.IsChecked == true)
            {
                msb_MS1 |= toset;
            }
            else
            {
                msb_MS1 &= toreset;
            }
            m_data_MS1[2] = msb_MS1;
            by_string = Utilities.ByteArrayToHexString(m_data_MS1);
            by_string = by_string.Insert(2, " ");
            by_string = by_string.Insert(5, " ");
            textBoxMS1.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// This only sets boxes, so callers clear the MS1 boxes before calling it. Only bits 0 and
        /// 1 of midbyte and bits 0 to 4 of msb are read, matching the constructor masks.
        /// </summary>
        public void decode_data_MS1()
        {
            // handle lsb_MS1
            if ((lsb_MS1 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                lock_page_16_17.IsChecked = true;
            }
            if ((lsb_MS1 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                lock_page_18_19.IsChecked = true;
            }
            if ((lsb_MS1 & LCBits.LckBit2) == LCBits.LckBit2)
            {
                lock_page_20_21.IsChecked = true;
            }
            if ((lsb_MS1 & LCBits.LckBit3) == LCBits.LckBit3)
            {
                lock_page_22_23.IsChecked = true;
            }
            if ((lsb_MS1 & LCBits.LckBit4) == LCBits.LckBit4)
            {
                lock_page_24_25.IsChecked = true;
            }
            if ((lsb_MS1 & LCBits.LckBit5) == LCBits.LckBit5)
            {
                lock_page_26_27.IsChecked = true;
            }
            if ((lsb_MS1 & LCBits.LckBit6) == LCBits.LckBit6)
            {
                lock_page_28_29.IsChecked = true;
            }
            if ((lsb_MS1 & LCBits.LckBit7) == LCBits.LckBit7)
            {
                lock_page_30_31.IsChecked = true;
            }

            // handle midbyte_MS1
            if ((midbyte_MS1 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                lock_page_32_33.IsChecked = true;
            }
            if ((midbyte_MS1 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                lock_page_34_35.IsChecked = true;
            }

            // handle msb_MS1
            if ((msb_MS1 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                block_lock_bits_16_19.IsChecked = true;
            }
            if ((msb_MS1 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                block_lock_bits_20_23.IsChecked = true;
            }
            if ((msb_MS1 & LCBits.LckBit2) == LCBits.LckBit2)
            {
                block_lock_bits_24_27.IsChecked = true;
            }
            if ((msb_MS1 & LCBits.LckBit3) == LCBits.LckBit3)
            {
                block_lock_bits_28_31.IsChecked = true;
            }
            if ((msb_MS1 & LCBits.LckBit4) == LCBits.LckBit4)
            {
                block_lock_bits_32_35.IsChecked = true;
            }

            // write data in textBoxMS1
            String by_string = Utilities.ByteArrayToHexString(m_data_MS1);
            // Three bytes give two spaces. For example, 0x12, 0x03 and 0x15 show as "12 03 15" and
            // leave "0000120315" in string_data.
            by_string = by_string.Insert(2, " ");
            by_string = by_string.Insert(5, " ");
            textBoxMS1.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// Like ResetButton_Click, but for MS1. The reloaded bytes are not masked here, so unmasked
        /// bits can reach m_data_MS1 and a later write.
        /// </summary>
        private void ResetButton_Click_MS1(Object sender, RoutedEventArgs e)
        {
            // Reads ev1LockBytes_MS1 from the ULEV1 model whatever m_Parent holds, and clones it
            // so the model's array is not changed by later clicks.
            var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
            m_data_MS1 = (Byte[])ultralightEVmodel.ev1LockBytes_MS1.val.Clone();
            // All three mirrors are reloaded before the boxes are cleared and decoded, because
            // decode_data_MS1 tests the mirrors.
            lsb_MS1 = m_data_MS1[0];
            midbyte_MS1 = m_data_MS1[1];
            msb_MS1 = m_data_MS1[2];

            // set checkboxes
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

            decode_data_MS1();
        }

        /// <summary>
        /// The handler name gives the page in decimal, 36, which is 0x24, the page of the MS1
        /// group.
        /// </summary>
        private void WritePage36(Object sender, RoutedEventArgs e)
        {
            // first we need to find the model
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    // sender and the dialog's own three-byte array go to the model as they are.
                    nTAG21xmodel.LockBytes_WritePage36(sender, m_data_MS1);
                    break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ultralightEVmodel.LockBytes_WritePage36(sender, m_data_MS1);
                    break;
            }
        }

        /// <summary>
        /// The MS1 page handlers pass LckBit0 to LckBit7 in page order: pages 16–17 use LckBit0,
        /// and pages 30–31 use LckBit7.
        /// </summary>
        private void lock_page_16_17_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_lsb_MS1(bitPos, lock_page_16_17);
        }

        private void lock_page_18_19_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_lsb_MS1(bitPos, lock_page_18_19);
        }

        private void lock_page_20_21_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_lsb_MS1(bitPos, lock_page_20_21);
        }

        private void lock_page_22_23_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_lsb_MS1(bitPos, lock_page_22_23);
        }

        private void lock_page_24_25_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit4;
            handle_checkBox_lsb_MS1(bitPos, lock_page_24_25);
        }

        private void lock_page_26_27_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit5;
            handle_checkBox_lsb_MS1(bitPos, lock_page_26_27);
        }

        private void lock_page_28_29_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit6;
            handle_checkBox_lsb_MS1(bitPos, lock_page_28_29);
        }

        private void lock_page_30_31_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit7;
            handle_checkBox_lsb_MS1(bitPos, lock_page_30_31);
        }

        /// <summary>
        /// Pages 32 to 35 continue in byte 1 through handle_checkBox_midbyte_MS1, starting again at
        /// LckBit0.
        /// </summary>
        private void lock_page_32_33_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_midbyte_MS1(bitPos, lock_page_32_33);
        }

        private void lock_page_34_35_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_midbyte_MS1(bitPos, lock_page_34_35);
        }

        private void block_lock_bits_16_19_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_msb_MS1(bitPos, block_lock_bits_16_19);
        }

        private void block_lock_bits_20_23_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_msb_MS1(bitPos, block_lock_bits_20_23);
        }

        private void block_lock_bits_24_27_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_msb_MS1(bitPos, block_lock_bits_24_27);
        }

        private void block_lock_bits_28_31_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_msb_MS1(bitPos, block_lock_bits_28_31);
        }

        private void block_lock_bits_32_35_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit4;
            handle_checkBox_msb_MS1(bitPos, block_lock_bits_32_35);
        }
        #endregion /Events

        #region MS2 Events & handlers
        /// <summary>
        /// 130 is 0x82, the page of the MS2 group; routing follows the same parent rule as
        /// WritePage02.
        /// </summary>
        private void WritePage130(Object sender, RoutedEventArgs e)
        {
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    nTAG21xmodel.LockBytes_WritePage130(sender, m_data_MS2);
                    break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ultralightEVmodel.LockBytes_WritePage130(sender, m_data_MS2);
                    break;
            }
        }

        /// <summary>
        /// MS2 is two bytes: eight page bits in lsb and four block bits in msb. The text box
        /// therefore gets a single separator space.
        /// </summary>
        public void decode_data_MS2()
        {
            // handle lsb_MS2
            if ((lsb_MS2 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                // Each lsb_MS2 bit stands for a run of sixteen pages in the box names, from 16–31
                // for LckBit0 to 112–127 for LckBit6. LckBit7 covers only pages 128–129.
                lock_page_16_31.IsChecked = true;
            }
            if ((lsb_MS2 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                lock_page_32_47.IsChecked = true;
            }
            if ((lsb_MS2 & LCBits.LckBit2) == LCBits.LckBit2)
            {
                lock_page_48_63.IsChecked = true;
            }
            if ((lsb_MS2 & LCBits.LckBit3) == LCBits.LckBit3)
            {
                lock_page_64_79.IsChecked = true;
            }
            if ((lsb_MS2 & LCBits.LckBit4) == LCBits.LckBit4)
            {
                lock_page_80_95.IsChecked = true;
            }
            if ((lsb_MS2 & LCBits.LckBit5) == LCBits.LckBit5)
            {
                lock_page_96_111.IsChecked = true;
            }
            if ((lsb_MS2 & LCBits.LckBit6) == LCBits.LckBit6)
            {
                lock_page_112_127.IsChecked = true;
            }
            if ((lsb_MS2 & LCBits.LckBit7) == LCBits.LckBit7)
            {
                lock_page_128_129.IsChecked = true;
            }

            // handle msb_MS2
            if ((msb_MS2 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                // The block bits sit in msb_MS2, which a read of page 0x82 fills from data byte 2.
                block_lock_bits_16_47.IsChecked = true;
            }
            if ((msb_MS2 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                block_lock_bits_48_79.IsChecked = true;
            }
            if ((msb_MS2 & LCBits.LckBit2) == LCBits.LckBit2)
            {
                block_lock_bits_80_111.IsChecked = true;
            }
            if ((msb_MS2 & LCBits.LckBit3) == LCBits.LckBit3)
            {
                block_lock_bits_112_129.IsChecked = true;
            }

            // write data in textBoxMS2
            String by_stringMS2 = Utilities.ByteArrayToHexString(m_data_MS2);
            // Two bytes take one space. For example, 0x12 and 0x05 show as "12 05" and leave
            // "00001205" in string_data.
            by_stringMS2 = by_stringMS2.Insert(2, " ");
            textBoxMS2.Text = by_stringMS2;
            write_to_string_data(by_stringMS2);
        }

        /// <summary>
        /// The MS2 handlers are listed block bits first, but the bit each one passes matches
        /// decode_data_MS2: LckBit0 to LckBit3 for the block ranges 16–47 to 112–129.
        /// </summary>
        private void block_lock_bits_16_47_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_msb_MS2(bitPos, block_lock_bits_16_47);
        }

        private void block_lock_bits_48_79_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_msb_MS2(bitPos, block_lock_bits_48_79);
        }

        private void block_lock_bits_80_111_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_msb_MS2(bitPos, block_lock_bits_80_111);
        }

        private void block_lock_bits_112_129_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_msb_MS2(bitPos, block_lock_bits_112_129);
        }

        /// <summary>
        /// The page handlers pass LckBit0 to LckBit7 to handle_checkBox_lsb_MS2, in the same order
        /// in which decode_data_MS2 tests them.
        /// </summary>
        private void lock_page_16_31_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_lsb_MS2(bitPos, lock_page_16_31);
        }

        private void lock_page_32_47_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_lsb_MS2(bitPos, lock_page_32_47);
        }

        private void lock_page_48_63_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_lsb_MS2(bitPos, lock_page_48_63);
        }

        private void lock_page_64_79_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_lsb_MS2(bitPos, lock_page_64_79);
        }

        private void lock_page_80_95_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit4;
            handle_checkBox_lsb_MS2(bitPos, lock_page_80_95);
        }

        private void lock_page_96_111_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit5;
            handle_checkBox_lsb_MS2(bitPos, lock_page_96_111);
        }

        private void lock_page_112_127_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit6;
            handle_checkBox_lsb_MS2(bitPos, lock_page_112_127);
        }

        private void lock_page_128_129_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit7;
            handle_checkBox_lsb_MS2(bitPos, lock_page_128_129);
        }

        /// <summary>
        /// Two-byte version of the click helper. It changes index 0 of m_data_MS2 and formats with
        /// one space, as the static group does.
        /// </summary>
        private void handle_checkBox_lsb_MS2(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;
            if (item.IsChecked == true)
            {
                lsb_MS2 |= toset;
            }
            else
            {
                lsb_MS2 &= toreset;
            }
            m_data_MS2[0] = lsb_MS2;
            by_string = Utilities.ByteArrayToHexString(m_data_MS2);
            by_string = by_string.Insert(2, " ");
            textBoxMS2.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// Only LckBit0 to LckBit3 are ever ORed in here, so an msb_MS2 that starts inside 0x0F
        /// stays there. Index 0 is left untouched.
        /// </summary>
        private void handle_checkBox_msb_MS2(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;
            if (item.IsChecked == true)
            {
                msb_MS2 |= toset;
            }
            else
            {
                msb_MS2 &= toreset;
            }
            m_data_MS2[1] = msb_MS2;
            by_string = Utilities.ByteArrayToHexString(m_data_MS2);
            by_string = by_string.Insert(2, " ");
            textBoxMS2.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// Reloads from the model without masking; boxes are cleared first because decode_data_MS2
        /// only sets them.
        /// </summary>
        private void ResetButton_Click_MS2(Object sender, RoutedEventArgs e)
        {
            // Reads ev1LockBytes_MS2 from the ULEV1 model whatever m_Parent holds.
            var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
            m_data_MS2 = (Byte[])ultralightEVmodel.ev1LockBytes_MS2.val.Clone();
            lsb_MS2 = m_data_MS2[0];
            msb_MS2 = m_data_MS2[1];

            // set checkboxes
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

            decode_data_MS2();
        }
        #endregion /MS2 Events & handlers

        #region MS3 Events & handlers
        /// <summary>
        /// MS3 is three bytes like MS1, with wider page ranges in its box names. This helper writes
        /// index 0 and formats with two spaces.
        /// </summary>
        private void handle_checkBox_lsb_MS3(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;
            if (item.IsChecked == true)
            {
                lsb_MS3 |= toset;
            }
            else
            {
                lsb_MS3 &= toreset;
            }
            m_data_MS3[0] = lsb_MS3;
            by_string = Utilities.ByteArrayToHexString(m_data_MS3);
            by_string = by_string.Insert(2, " ");
            by_string = by_string.Insert(5, " ");
            textBoxMS3.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// Byte 1 of MS3. Six handlers for pages 144–225 call it with LckBit0 to LckBit5, all
        /// inside the 0x3F mask.
        /// </summary>
        private void handle_checkBox_midbyte_MS3(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;
            if (item.IsChecked == true)
            {
                midbyte_MS3 |= toset;
            }
            else
            {
                midbyte_MS3 &= toreset;
            }
            m_data_MS3[1] = midbyte_MS3;
            by_string = Utilities.ByteArrayToHexString(m_data_MS3);
            by_string = by_string.Insert(2, " ");
            by_string = by_string.Insert(5, " ");
            textBoxMS3.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// Byte 2 of MS3. Seven block-bit handlers call it with LckBit0 to LckBit6, all inside the
        /// 0x7F mask.
        /// </summary>
        private void handle_checkBox_msb_MS3(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;

            if (item.IsChecked == true)
            {
                msb_MS3 |= toset;
            }
            else
            {
                msb_MS3 &= toreset;
            }
            m_data_MS3[2] = msb_MS3;
            by_string = Utilities.ByteArrayToHexString(m_data_MS3);
            by_string = by_string.Insert(2, " ");
            by_string = by_string.Insert(5, " ");
            textBoxMS3.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// MS3 uses all eight lsb bits, six midbyte bits and seven msb bits, matching the
        /// constructor masks 0x3F and 0x7F.
        /// </summary>
        public void decode_data_MS3()
        {
            // handle lsb_MS3
            if ((lsb_MS3 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                MS3_lock_page_16_31.IsChecked = true;
            }
            if ((lsb_MS3 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                MS3_lock_page_32_47.IsChecked = true;
            }
            if ((lsb_MS3 & LCBits.LckBit2) == LCBits.LckBit2)
            {
                MS3_lock_page_48_63.IsChecked = true;
            }
            if ((lsb_MS3 & LCBits.LckBit3) == LCBits.LckBit3)
            {
                MS3_lock_page_64_79.IsChecked = true;
            }
            if ((lsb_MS3 & LCBits.LckBit4) == LCBits.LckBit4)
            {
                MS3_lock_page_80_95.IsChecked = true;
            }
            if ((lsb_MS3 & LCBits.LckBit5) == LCBits.LckBit5)
            {
                MS3_lock_page_96_111.IsChecked = true;
            }
            if ((lsb_MS3 & LCBits.LckBit6) == LCBits.LckBit6)
            {
                MS3_lock_page_112_127.IsChecked = true;
            }
            if ((lsb_MS3 & LCBits.LckBit7) == LCBits.LckBit7)
            {
                MS3_lock_page_128_143.IsChecked = true;
            }

            // handle midbyte_MS3
            if ((midbyte_MS3 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                // Page bits continue in midbyte_MS3 from 144–159 upward; the last box covers only
                // pages 224–225.
                MS3_lock_page_144_159.IsChecked = true;
            }
            if ((midbyte_MS3 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                MS3_lock_page_160_175.IsChecked = true;
            }
            if ((midbyte_MS3 & LCBits.LckBit2) == LCBits.LckBit2)
            {
                MS3_lock_page_176_191.IsChecked = true;
            }
            if ((midbyte_MS3 & LCBits.LckBit3) == LCBits.LckBit3)
            {
                MS3_lock_page_192_207.IsChecked = true;
            }
            if ((midbyte_MS3 & LCBits.LckBit4) == LCBits.LckBit4)
            {
                MS3_lock_page_208_223.IsChecked = true;
            }
            if ((midbyte_MS3 & LCBits.LckBit5) == LCBits.LckBit5)
            {
                MS3_lock_page_224_225.IsChecked = true;
            }

            // handle msb_MS3
            if ((msb_MS3 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                // Seven block ranges in msb_MS3, from 16–47 to 208–225, one per bit from LckBit0
                // to LckBit6.
                MS3_block_lock_bits_16_47.IsChecked = true;
            }
            if ((msb_MS3 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                MS3_block_lock_bits_48_79.IsChecked = true;
            }
            if ((msb_MS3 & LCBits.LckBit2) == LCBits.LckBit2)
            {
                MS3_block_lock_bits_80_111.IsChecked = true;
            }
            if ((msb_MS3 & LCBits.LckBit3) == LCBits.LckBit3)
            {
                MS3_block_lock_bits_112_143.IsChecked = true;
            }
            if ((msb_MS3 & LCBits.LckBit4) == LCBits.LckBit4)
            {
                MS3_block_lock_bits_144_175.IsChecked = true;
            }
            if ((msb_MS3 & LCBits.LckBit5) == LCBits.LckBit5)
            {
                MS3_block_lock_bits_176_207.IsChecked = true;
            }
            if ((msb_MS3 & LCBits.LckBit6) == LCBits.LckBit6)
            {
                MS3_block_lock_bits_208_225.IsChecked = true;
            }

            // write data in textBoxMS3
            String by_string = Utilities.ByteArrayToHexString(m_data_MS3);
            // textBoxMS3 is refreshed on every decode, even while the group is collapsed, so its
            // text is already current when LockbytesGetVersion reveals the group.
            by_string = by_string.Insert(2, " ");
            by_string = by_string.Insert(5, " ");
            textBoxMS3.Text = by_string;
            write_to_string_data(by_string);
        }

        private void ResetButton_Click_MS3(Object sender, RoutedEventArgs e)
        {
            // Reloads ev1LockBytes_MS3 from the ULEV1 model, then clears all 21 MS3 boxes (eight
            // page boxes, six more page boxes and seven block boxes) before decoding, because
            // decode_data_MS3 only ticks boxes.
            var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
            m_data_MS3 = (Byte[])ultralightEVmodel.ev1LockBytes_MS3.val.Clone();
            lsb_MS3 = m_data_MS3[0];
            midbyte_MS3 = m_data_MS3[1];
            msb_MS3 = m_data_MS3[2];

            // set checkboxes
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

            decode_data_MS3();
        }

        /// <summary>
        /// 226 is 0xE2, the page of the MS3 group.
        /// </summary>
        private void WritePage226(Object sender, RoutedEventArgs e)
        {
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    nTAG21xmodel.LockBytes_WritePage226(sender, m_data_MS3);
                    break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ultralightEVmodel.LockBytes_WritePage226(sender, m_data_MS3);
                    break;
            }
        }

        /// <summary>
        /// The MS3 page handlers pass LckBit0 to LckBit7 in page order to handle_checkBox_lsb_MS3,
        /// as decode_data_MS3 expects.
        /// </summary>
        private void MS3_lock_page_16_31_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_lsb_MS3(bitPos, MS3_lock_page_16_31);
        }

        private void MS3_lock_page_32_47_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_lsb_MS3(bitPos, MS3_lock_page_32_47);
        }

        private void MS3_lock_page_48_63_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_lsb_MS3(bitPos, MS3_lock_page_48_63);
        }

        private void MS3_lock_page_64_79_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_lsb_MS3(bitPos, MS3_lock_page_64_79);
        }

        private void MS3_lock_page_80_95_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit4;
            handle_checkBox_lsb_MS3(bitPos, MS3_lock_page_80_95);
        }

        private void MS3_lock_page_96_111_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit5;
            handle_checkBox_lsb_MS3(bitPos, MS3_lock_page_96_111);
        }

        private void MS3_lock_page_112_127_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit6;
            handle_checkBox_lsb_MS3(bitPos, MS3_lock_page_112_127);
        }

        private void MS3_lock_page_128_143_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit7;
            handle_checkBox_lsb_MS3(bitPos, MS3_lock_page_128_143);
        }

        private void MS3_lock_page_144_159_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_midbyte_MS3(bitPos, MS3_lock_page_144_159);
        }

        private void MS3_lock_page_160_175_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_midbyte_MS3(bitPos, MS3_lock_page_160_175);
        }

        private void MS3_lock_page_176_191_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_midbyte_MS3(bitPos, MS3_lock_page_176_191);
        }

        private void MS3_lock_page_192_207_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_midbyte_MS3(bitPos, MS3_lock_page_192_207);
        }

        private void MS3_lock_page_208_223_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit4;
            handle_checkBox_midbyte_MS3(bitPos, MS3_lock_page_208_223);
        }

        private void MS3_lock_page_224_225_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit5;
            handle_checkBox_midbyte_MS3(bitPos, MS3_lock_page_224_225);
        }

        private void MS3_block_lock_bits_16_47_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_msb_MS3(bitPos, MS3_block_lock_bits_16_47);
        }

        private void MS3_block_lock_bits_48_79_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_msb_MS3(bitPos, MS3_block_lock_bits_48_79);
        }

        private void MS3_block_lock_bits_80_111_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_msb_MS3(bitPos, MS3_block_lock_bits_80_111);
        }

        private void MS3_block_lock_bits_112_143_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_msb_MS3(bitPos, MS3_block_lock_bits_112_143);
        }

        private void MS3_block_lock_bits_144_175_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit4;
            handle_checkBox_msb_MS3(bitPos, MS3_block_lock_bits_144_175);
        }

        private void MS3_block_lock_bits_176_207_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit5;
            handle_checkBox_msb_MS3(bitPos, MS3_block_lock_bits_176_207);
        }

        private void MS3_block_lock_bits_208_225_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit6;
            handle_checkBox_msb_MS3(bitPos, MS3_block_lock_bits_208_225);
        }

        #endregion /MS3 Events & handlers

        #region MS4 Events & handlers
        /// <summary>
        /// Writes index 0 of m_data_MS4. The MS4 pages 16 to 31 use all eight bits of this byte.
        /// </summary>
        private void handle_checkBox_lsb_MS4(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;
            if (item.IsChecked == true)
            {
                lsb_MS4 |= toset;
            }
            else
            {
                lsb_MS4 &= toreset;
            }
            m_data_MS4[0] = lsb_MS4;
            by_string = Utilities.ByteArrayToHexString(m_data_MS4);
            by_string = by_string.Insert(2, " ");
            by_string = by_string.Insert(5, " ");
            textBoxMS4.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// Byte 1 of MS4. Four handlers for pages 32–39 call it with LckBit0 to LckBit3, inside the
        /// 0x0F mask.
        /// </summary>
        private void handle_checkBox_midbyte_MS4(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;
            if (item.IsChecked == true)
            {
                midbyte_MS4 |= toset;
            }
            else
            {
                midbyte_MS4 &= toreset;
            }
            m_data_MS4[1] = midbyte_MS4;
            by_string = Utilities.ByteArrayToHexString(m_data_MS4);
            by_string = by_string.Insert(2, " ");
            by_string = by_string.Insert(5, " ");
            textBoxMS4.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// Byte 2 of MS4. Six block handlers call it with LckBit0 to LckBit5, inside the 0x3F mask.
        /// </summary>
        private void handle_checkBox_msb_MS4(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;

            if (item.IsChecked == true)
            {
                msb_MS4 |= toset;
            }
            else
            {
                msb_MS4 &= toreset;
            }
            m_data_MS4[2] = msb_MS4;
            by_string = Utilities.ByteArrayToHexString(m_data_MS4);
            by_string = by_string.Insert(2, " ");
            by_string = by_string.Insert(5, " ");
            textBoxMS4.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// MS4 uses eight lsb bits, four midbyte bits (pages 32 to 39) and six msb bits. The click
        /// handlers below list them from high to low but use the same bit positions.
        /// </summary>
        public void decode_data_MS4()
        {
            // handle lsb_MS4
            if ((lsb_MS4 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                MS4_lock_page_16_17.IsChecked = true;
            }
            if ((lsb_MS4 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                MS4_lock_page_18_19.IsChecked = true;
            }
            if ((lsb_MS4 & LCBits.LckBit2) == LCBits.LckBit2)
            {
                MS4_lock_page_20_21.IsChecked = true;
            }
            if ((lsb_MS4 & LCBits.LckBit3) == LCBits.LckBit3)
            {
                MS4_lock_page_22_23.IsChecked = true;
            }
            if ((lsb_MS4 & LCBits.LckBit4) == LCBits.LckBit4)
            {
                MS4_lock_page_24_25.IsChecked = true;
            }
            if ((lsb_MS4 & LCBits.LckBit5) == LCBits.LckBit5)
            {
                MS4_lock_page_26_27.IsChecked = true;
            }
            if ((lsb_MS4 & LCBits.LckBit6) == LCBits.LckBit6)
            {
                MS4_lock_page_28_29.IsChecked = true;
            }
            if ((lsb_MS4 & LCBits.LckBit7) == LCBits.LckBit7)
            {
                MS4_lock_page_30_31.IsChecked = true;
            }

            // handle midbyte_MS4
            if ((midbyte_MS4 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                MS4_lock_page_32_33.IsChecked = true;
            }
            if ((midbyte_MS4 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                MS4_lock_page_34_35.IsChecked = true;
            }
            if ((midbyte_MS4 & LCBits.LckBit2) == LCBits.LckBit2)
            {
                MS4_lock_page_36_37.IsChecked = true;
            }
            if ((midbyte_MS4 & LCBits.LckBit3) == LCBits.LckBit3)
            {
                MS4_lock_page_38_39.IsChecked = true;
            }

            // handle msb_MS4
            if ((msb_MS4 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                // The MS4 block ranges are four pages wide in the box names, from 16–19 to 36–39,
                // whereas the MS2 and MS3 block boxes mostly span thirty-two pages.
                MS4_block_lock_bits_16_19.IsChecked = true;
            }
            if ((msb_MS4 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                MS4_block_lock_bits_20_23.IsChecked = true;
            }
            if ((msb_MS4 & LCBits.LckBit2) == LCBits.LckBit2)
            {
                MS4_block_lock_bits_24_27.IsChecked = true;
            }
            if ((msb_MS4 & LCBits.LckBit3) == LCBits.LckBit3)
            {
                MS4_block_lock_bits_28_31.IsChecked = true;
            }
            if ((msb_MS4 & LCBits.LckBit4) == LCBits.LckBit4)
            {
                MS4_block_lock_bits_32_35.IsChecked = true;
            }
            if ((msb_MS4 & LCBits.LckBit5) == LCBits.LckBit5)
            {
                MS4_block_lock_bits_36_39.IsChecked = true;
            }

            // write data in textBoxMS4
            String by_string = Utilities.ByteArrayToHexString(m_data_MS4);
            by_string = by_string.Insert(2, " ");
            by_string = by_string.Insert(5, " ");
            textBoxMS4.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// 40 is 0x28, the page of the MS4 group.
        /// </summary>
        private void WritePage40(Object sender, RoutedEventArgs e)
        {
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    nTAG21xmodel.LockBytes_WritePage40(sender, m_data_MS4);
                    break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ultralightEVmodel.LockBytes_WritePage40(sender, m_data_MS4);
                    break;
            }
        }

        private void MS4_lock_page_30_31_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit7;
            handle_checkBox_lsb_MS4(bitPos, MS4_lock_page_30_31);
        }

        private void MS4_lock_page_28_29_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit6;
            handle_checkBox_lsb_MS4(bitPos, MS4_lock_page_28_29);
        }

        private void MS4_lock_page_26_27_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit5;
            handle_checkBox_lsb_MS4(bitPos, MS4_lock_page_26_27);
        }

        private void MS4_lock_page_24_25_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit4;
            handle_checkBox_lsb_MS4(bitPos, MS4_lock_page_24_25);
        }

        private void MS4_lock_page_22_23_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_lsb_MS4(bitPos, MS4_lock_page_22_23);
        }

        private void MS4_lock_page_20_21_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_lsb_MS4(bitPos, MS4_lock_page_20_21);
        }

        private void MS4_lock_page_18_19_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_lsb_MS4(bitPos, MS4_lock_page_18_19);
        }

        private void MS4_lock_page_16_17_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_lsb_MS4(bitPos, MS4_lock_page_16_17);
        }

        private void MS4_lock_page_32_33_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_midbyte_MS4(bitPos, MS4_lock_page_32_33);
        }

        private void MS4_lock_page_34_35_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_midbyte_MS4(bitPos, MS4_lock_page_34_35);
        }

        private void MS4_lock_page_36_37_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_midbyte_MS4(bitPos, MS4_lock_page_36_37);
        }

        private void MS4_lock_page_38_39_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_midbyte_MS4(bitPos, MS4_lock_page_38_39);
        }

        private void MS4_block_lock_bits_36_39_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit5;
            handle_checkBox_msb_MS4(bitPos, MS4_block_lock_bits_36_39);
        }

        private void MS4_block_lock_bits_32_35_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit4;
            handle_checkBox_msb_MS4(bitPos, MS4_block_lock_bits_32_35);
        }

        private void MS4_block_lock_bits_28_31_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_msb_MS4(bitPos, MS4_block_lock_bits_28_31);
        }

        private void MS4_block_lock_bits_24_27_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_msb_MS4(bitPos, MS4_block_lock_bits_24_27);
        }

        private void MS4_block_lock_bits_20_23_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_msb_MS4(bitPos, MS4_block_lock_bits_20_23);
        }

        private void MS4_block_lock_bits_16_19_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_msb_MS4(bitPos, MS4_block_lock_bits_16_19);
        }
        #endregion /MS4 Events adn handlers

        #region MS5 Events & handlers
        /// <summary>
        /// 72 is 0x48, the page of the MS5 group.
        /// </summary>
        private void WritePage72(Object sender, RoutedEventArgs e)
        {
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    nTAG21xmodel.LockBytes_WritePage72(sender, m_data_MS5);
                    break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ultralightEVmodel.LockBytes_WritePage72(sender, m_data_MS5);
                    break;
            }
        }

        /// <summary>
        /// MS5 reads only bits 0 to 3 of lsb and bits 0 and 1 of msb, the bits its masks keep.
        /// </summary>
        public void decode_data_MS5()
        {
            // handle lsb_MS5
            if ((lsb_MS5 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                MS5_lock_page_16_31.IsChecked = true;
            }
            if ((lsb_MS5 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                MS5_lock_page_32_47.IsChecked = true;
            }
            if ((lsb_MS5 & LCBits.LckBit2) == LCBits.LckBit2)
            {
                MS5_lock_page_48_63.IsChecked = true;
            }
            if ((lsb_MS5 & LCBits.LckBit3) == LCBits.LckBit3)
            {
                MS5_lock_page_64_71.IsChecked = true;
            }

            // handle msb_MS5
            if ((msb_MS5 & LCBits.LckBit0) == LCBits.LckBit0)
            {
                // The two MS5 block boxes split the pages at 47 and 48, on LckBit0 and LckBit1.
                MS5_block_lock_bits_16_47.IsChecked = true;
            }
            if ((msb_MS5 & LCBits.LckBit1) == LCBits.LckBit1)
            {
                MS5_block_lock_bits_48_71.IsChecked = true;
            }

            // write data in textBoxMS5
            String by_stringMS5 = Utilities.ByteArrayToHexString(m_data_MS5);
            by_stringMS5 = by_stringMS5.Insert(2, " ");
            textBoxMS5.Text = by_stringMS5;
            write_to_string_data(by_stringMS5);
        }

        /// <summary>
        /// Four handlers call this with LckBit0 to LckBit3, so lsb_MS5 stays within the 0x0F mask
        /// it starts from.
        /// </summary>
        private void handle_checkBox_lsb_MS5(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;
            if (item.IsChecked == true)
            {
                lsb_MS5 |= toset;
            }
            else
            {
                lsb_MS5 &= toreset;
            }
            m_data_MS5[0] = lsb_MS5;
            by_string = Utilities.ByteArrayToHexString(m_data_MS5);
            by_string = by_string.Insert(2, " ");
            textBoxMS5.Text = by_string;
            write_to_string_data(by_string);
        }

        /// <summary>
        /// Only the two block handlers call this, with LckBit0 and LckBit1.
        /// </summary>
        private void handle_checkBox_msb_MS5(byte data, CheckBox item)
        {
            byte toset = data;
            byte toreset = (byte)~toset;
            String by_string;

            if (item.IsChecked == true)
            {
                msb_MS5 |= toset;
            }
            else
            {
                msb_MS5 &= toreset;
            }
            m_data_MS5[1] = msb_MS5;
            by_string = Utilities.ByteArrayToHexString(m_data_MS5);
            by_string = by_string.Insert(2, " ");
            textBoxMS5.Text = by_string;
            write_to_string_data(by_string);
        }
        #endregion

        #region lsb_MS5 events
        private void MS5_lock_page_16_31_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_lsb_MS5(bitPos, MS5_lock_page_16_31);
        }

        private void MS5_lock_page_32_47_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit1;
            handle_checkBox_lsb_MS5(bitPos, MS5_lock_page_32_47);
        }

        private void MS5_lock_page_48_63_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit2;
            handle_checkBox_lsb_MS5(bitPos, MS5_lock_page_48_63);
        }

        private void MS5_lock_page_64_71_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit3;
            handle_checkBox_lsb_MS5(bitPos, MS5_lock_page_64_71);
        }
        #endregion

        #region msb_MS5 events
        /// <summary>
        /// The 48–71 box is listed first but passes LckBit1, as decode_data_MS5 expects.
        /// </summary>
        private void MS5_block_lock_bits_48_71_Click(Object sender, RoutedEventArgs e)
        {
             const byte bitPos = LCBits.LckBit1;
            handle_checkBox_msb_MS5(bitPos, MS5_block_lock_bits_48_71);
        }

        private void MS5_block_lock_bits_16_47_Click(Object sender, RoutedEventArgs e)
        {
            const byte bitPos = LCBits.LckBit0;
            handle_checkBox_msb_MS5(bitPos, MS5_block_lock_bits_16_47);
        }
        #endregion

        /// <summary>
        /// Close ends the ShowDialog call in DisplayDialog. No write happens on close, so box
        /// changes not yet sent by a Write button stay only in this dialog's arrays.
        /// </summary>
        private void close_button_Click(Object sender, RoutedEventArgs e)
        {
            Close();
        }

        #region Button Events
        /// <summary>
        /// Queries the version through the parent's model, then reads and shows the dynamic lock
        /// group that matches the reported memory size.
        /// </summary>
        private void LockbytesGetVersion_Click(Object sender, RoutedEventArgs e)
        {
            // Cleared first so that a true value left from an earlier read cannot make a group
            // visible when this read fails.
            m_ReadSuccessful = false;
            // This start value is always replaced, because the switch's default branch covers
            // every parent value.
            MemorySize currentMemory = MemorySize.MS0;
            // first we need to find the model
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    // The model runs the version query and leaves its results in ShareVersionInfo
                    // and m_MemorySize. Both are read right after the call, so the query has to
                    // come first.
                    nTAG21xmodel.EditUserConfig_NTAG_GetVersion(sender);
                    textBoxGetVersion.Text = nTAG21xmodel.ShareVersionInfo;
                    currentMemory = nTAG21xmodel.m_MemorySize;
                    break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ultralightEVmodel.EditUserConfig_ULEV1_GetVersion(sender);
                    textBoxGetVersion.Text = ultralightEVmodel.ShareVersionInfo;
                    currentMemory = ultralightEVmodel.m_MemorySize;
                    break;
            }
            // An empty version text means the query returned nothing, so no group is shown and no
            // read is tried.
            if (null != textBoxGetVersion.Text && 0 < textBoxGetVersion.Text.Length)
            {
                // The help message appears for any non-empty version text, even for MS0 or when
                // the page read that follows fails.
                LockBytesHelpMessage.Visibility = Visibility.Visible;
                // A memory size that matches none of the cases does no read and changes no
                // visibility.
                switch (currentMemory)
                {
                    // MS0 has no dynamic lock bytes, so only the static group stays in view.
                    case MemorySize.MS0:
                        // default view for non writable lock bits (plain ulc)
                        _groupBoxMS1.Visibility = Visibility.Collapsed;
                        _groupBoxMS2.Visibility = Visibility.Collapsed;
                        _groupBoxMS3.Visibility = Visibility.Collapsed;
                        _groupBoxMS4.Visibility = Visibility.Collapsed;
                        _groupBoxMS5.Visibility = Visibility.Collapsed;
                        break;
                    case MemorySize.MS1:
                        // The Read handler is called directly; it fills the boxes and sets
                        // m_ReadSuccessful, and the group is shown only if that read worked.
                        btnReadPage24_Click(sender, e);
                        // A failed read leaves every group's visibility as it was before this
                        // query.
                        if (m_ReadSuccessful)
                        {
                            // Each group's visibility is set, not only the one shown, so a group
                            // revealed by an earlier query is hidden again.
                            _groupBoxMS1.Visibility = Visibility.Visible;
                            _groupBoxMS2.Visibility = Visibility.Collapsed;
                            _groupBoxMS3.Visibility = Visibility.Collapsed;
                            _groupBoxMS4.Visibility = Visibility.Collapsed;
                            _groupBoxMS5.Visibility = Visibility.Collapsed;
                        }
                        break;
                    // Each case pairs a memory size with the read handler for its group's page:
                    // MS2 with 0x82, MS3 with 0xE2, MS4 with 0x28 and MS5 with 0x48.
                    case MemorySize.MS2:
                        btnReadPage82_Click(sender, e);
                        if (m_ReadSuccessful)
                        {
                            _groupBoxMS1.Visibility = Visibility.Collapsed;
                            _groupBoxMS2.Visibility = Visibility.Visible;
                            _groupBoxMS3.Visibility = Visibility.Collapsed;
                            _groupBoxMS4.Visibility = Visibility.Collapsed;
                            _groupBoxMS5.Visibility = Visibility.Collapsed;
                        }
                        break;
                   case MemorySize.MS3:
                        btnReadPageE2_Click(sender, e);
                        if (m_ReadSuccessful)
                        {
                            _groupBoxMS1.Visibility = Visibility.Collapsed;
                            _groupBoxMS2.Visibility = Visibility.Collapsed;
                            _groupBoxMS3.Visibility = Visibility.Visible;
                            _groupBoxMS4.Visibility = Visibility.Collapsed;
                            _groupBoxMS5.Visibility = Visibility.Collapsed;
                        }
                        break;
                   case MemorySize.MS4:
                        btnReadPage28_click(sender, e);
                        if (m_ReadSuccessful)
                        {
                            _groupBoxMS1.Visibility = Visibility.Collapsed;
                            _groupBoxMS2.Visibility = Visibility.Collapsed;
                            _groupBoxMS3.Visibility = Visibility.Collapsed;
                            _groupBoxMS4.Visibility = Visibility.Visible;
                            _groupBoxMS5.Visibility = Visibility.Collapsed;
                        }
                        break;
                   case MemorySize.MS5:
                        btnReadPage48_click(sender, e);
                        if (m_ReadSuccessful)
                        {
                            _groupBoxMS1.Visibility = Visibility.Collapsed;
                            _groupBoxMS2.Visibility = Visibility.Collapsed;
                            _groupBoxMS3.Visibility = Visibility.Collapsed;
                            _groupBoxMS4.Visibility = Visibility.Collapsed;
                            _groupBoxMS5.Visibility = Visibility.Visible;
                        }
                        break;
                }
                // Showing a group makes the window taller through SizeToContent, so it is
                // re-centered once the dispatcher goes idle and the new height is known.
                if(MemorySize.MS0 != currentMemory)
                    Dispatcher.Hooks.DispatcherInactive += Hooks_DispatcherInactive;
            }
        }

        // center vertically on screen
        private void Hooks_DispatcherInactive(object sender, EventArgs e)
        {
            // ActualHeight is read here, after layout has run, so it already includes the group
            // that was just made visible.
            var windowHeight = ActualHeight;
            // Only the primary screen's height is used, and only Top is changed; the horizontal
            // position stays as it was.
            var screenHeight = SystemParameters.PrimaryScreenHeight;

            // For example, a 1080-pixel screen and a 700-pixel window give Top = 190.
            this.Top = (screenHeight - windowHeight)/2;
            // The handler detaches itself, so it re-centers once per version query and does not
            // keep moving the window on later idle events.
            Dispatcher.Hooks.DispatcherInactive -= Hooks_DispatcherInactive;
        }

        /// <summary>
        /// Unlike the dynamic read handlers, this one never touches m_ReadSuccessful, and
        /// LockbytesGetVersion does not call it.
        /// </summary>
        private void btnReadPage02_Click(Object sender, RoutedEventArgs e)
        {
            // first we need to find the model
            UlcData ulcData = null;
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    ulcData = nTAG21xmodel.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageX02);
                    break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ulcData = ultralightEVmodel.Ev1LockBytes_ULEV1_Read(sender, LockBytesPage.PageX02);
                    break;
            }


            // Status 0 and a non-null data entry are required before indexing. On failure, the
            // boxes and m_data keep their previous values.
            if (ulcData.Status == 0 && ulcData.ArgumentMap["Data"][0] != null)
            {
                // The clone means the dialog never holds the model's buffer. The response must
                // have at least four bytes, since index 3 is read.
                var data = (ulcData.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                // The static lock bytes are bytes 2 and 3 of the returned data, not bytes 0 and 1.
                m_data[0] = data[2];
                m_data[1] = data[3];

                // set members
                lsb = m_data[0];
                msb = m_data[1];

                // reset checkboxes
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

                // update
                decode_data();
            }
        }

        /// <summary>
        /// Besides serving its own button, this is called by LockbytesGetVersion, which reads
        /// m_ReadSuccessful right after the call.
        /// </summary>
        private void btnReadPage24_Click(Object sender, RoutedEventArgs e)
        {
            // Cleared at entry, so a direct click on its own button also starts from false, not
            // just the call from LockbytesGetVersion.
            m_ReadSuccessful = false;
            // first we need to find the model
            UlcData ulcData = null;
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    ulcData = nTAG21xmodel.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageX24);
                     break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ulcData = ultralightEVmodel.Ev1LockBytes_ULEV1_Read(sender, LockBytesPage.PageX24);
                    break;
            }

            if (ulcData.Status == 0 && ulcData.ArgumentMap["Data"][0] != null)
            {
                // Indexes 0 to 2 of the clone are read, so the response must hold at least three
                // bytes.
                var data = (ulcData.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                // Byte 0 is taken whole because all eight of its bits have MS1 boxes.
                m_data_MS1[0] = data[0];
                // The same masks as in the constructor, so bits without a checkbox are dropped
                // from data read off the card.
                m_data_MS1[1] = (byte)(data[1] & 0x03);
                m_data_MS1[2] = (byte)(data[2] & 0x1F);

                // set members
                lsb_MS1 = m_data_MS1[0];
                midbyte_MS1 = m_data_MS1[1];
                msb_MS1 = m_data_MS1[2];

                // set checkboxes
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

                decode_data_MS1();
                // Set only after the boxes and the text are updated, so the caller sees success
                // only when the display is current.
                m_ReadSuccessful = true;
            }
            else
            {
                // On failure the array, the mirrors, the boxes and the text stay as they were;
                // only the flag changes.
                m_ReadSuccessful = false;
            }
        }

        private void btnReadPage82_Click(Object sender, RoutedEventArgs e)
        {
            m_ReadSuccessful = false;
            // first we need to find the model
            UlcData ulcData = null;
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    ulcData = nTAG21xmodel.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageX82);
                    break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ulcData = ultralightEVmodel.Ev1LockBytes_ULEV1_Read(sender, LockBytesPage.PageX82);
                    break;
            }

            if (ulcData.Status == 0 && ulcData.ArgumentMap["Data"][0] != null)
            {
                // Index 2 is read, so at least three bytes are needed; byte 1 of the response is
                // not used for MS2.
                var data = (ulcData.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                m_data_MS2[0] = data[0];
                // The MS2 block bits come from data byte 2, masked to the four bits shown.
                m_data_MS2[1] = (byte)(data[2] & 0x0F);

                // set members
                lsb_MS2 = m_data_MS2[0];
                msb_MS2 = m_data_MS2[1];

                // set checkboxes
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

                decode_data_MS2();
                m_ReadSuccessful = true;
            }
            else
            {
                m_ReadSuccessful = false;
            }
        }

        /// <summary>
        /// Sets m_ReadSuccessful on both branches; LockbytesGetVersion has already cleared it
        /// before calling here.
        /// </summary>
        private void btnReadPageE2_Click(Object sender, RoutedEventArgs e)
        {
            // first we need to find the model
            UlcData ulcData = null;
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    ulcData = nTAG21xmodel.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageXE2);
                    break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ulcData = ultralightEVmodel.Ev1LockBytes_ULEV1_Read(sender, LockBytesPage.PageXE2);
                    break;
            }

            if (ulcData.Status == 0 && ulcData.ArgumentMap["Data"][0] != null)
            {
                // Indexes 0 to 2 of the clone map one to one onto m_data_MS3, unlike MS2 and MS5,
                // where data byte 2 goes into index 1.
                var data = (ulcData.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                m_data_MS3[0] = data[0];
                // The MS3 masks match the constructor: 0x3F for six page bits and 0x7F for seven
                // block bits.
                m_data_MS3[1] = (byte)(data[1] & 0x3F);
                m_data_MS3[2] = (byte)(data[2] & 0x7F);

                // set members
                lsb_MS3 = m_data_MS3[0];
                midbyte_MS3 = m_data_MS3[1];
                msb_MS3 = m_data_MS3[2];

                // set checkboxes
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

                decode_data_MS3();
                m_ReadSuccessful = true;
            }
            else
            {
                m_ReadSuccessful = false;
            }
        }

        /// <summary>
        /// Does not clear m_ReadSuccessful on entry; both branches below set it, so the value the
        /// caller sees is the same.
        /// </summary>
        private void btnReadPage28_click(Object sender, RoutedEventArgs e)
        {
            // first we need to find the model
            UlcData ulcData = null;
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    ulcData = nTAG21xmodel.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageX28);
                    break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ulcData = ultralightEVmodel.Ev1LockBytes_ULEV1_Read(sender, LockBytesPage.PageX28);
                    break;
            }

            if (ulcData.Status == 0 && ulcData.ArgumentMap["Data"][0] != null)
            {
                var data = (ulcData.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                // Byte 0 is unmasked: all eight MS4 page bits, for pages 16 to 31, have boxes.
                m_data_MS4[0] = data[0];
                // Masks 0x0F and 0x3F keep the four page bits for pages 32 to 39 and the six block
                // bits the MS4 boxes show.
                m_data_MS4[1] = (byte)(data[1] & 0x0F);
                m_data_MS4[2] = (byte)(data[2] & 0x3F);

                // set members
                lsb_MS4 = m_data_MS4[0];
                midbyte_MS4 = m_data_MS4[1];
                msb_MS4 = m_data_MS4[2];

                // set checkboxes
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

                decode_data_MS4();
                m_ReadSuccessful = true;
            }
            else
            {
                m_ReadSuccessful = false;
            }
        }

        /// <summary>
        /// Reads page 0x48 for MS5 and, like btnReadPage28_click, sets m_ReadSuccessful only in its
        /// two final branches.
        /// </summary>
        private void btnReadPage48_click(Object sender, RoutedEventArgs e)
        {
            // first we need to find the model
            UlcData ulcData = null;
            switch (m_Parent)
            {
                case WindowName.NTAG21xPage:
                    var nTAG21xmodel = m_container.Resolve<NTAG21xModel>();
                    ulcData = nTAG21xmodel.Ev1LockBytes_NTAG_Read(sender, LockBytesPage.PageX48);
                    break;

                case WindowName.ULEV1Page:
                default:
                    var ultralightEVmodel = m_container.Resolve<UltralightEV1Model>();
                    ulcData = ultralightEVmodel.Ev1LockBytes_ULEV1_Read(sender, LockBytesPage.PageX48);
                    break;
            }


            if (ulcData.Status == 0 && ulcData.ArgumentMap["Data"][0] != null)
            {
                // As with MS2, data byte 1 is skipped and byte 2 supplies the block bits, so three
                // bytes are needed.
                var data = (ulcData.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                // Only four page bits in byte 0 and two block bits in data byte 2 are kept for
                // MS5.
                m_data_MS5[0] = (byte)(data[0] & 0x0F);
                m_data_MS5[1] = (byte)(data[2] & 0x03);

                // set members
                lsb_MS5 = m_data_MS5[0];
                msb_MS5 = m_data_MS5[1];

                // set checkboxes
                MS5_lock_page_16_31.IsChecked = false;
                MS5_lock_page_32_47.IsChecked = false;
                MS5_lock_page_48_63.IsChecked = false;
                MS5_lock_page_64_71.IsChecked = false;
                // All six MS5 boxes are cleared before decode_data_MS5, which only ticks boxes.
                MS5_block_lock_bits_16_47.IsChecked = false;
                MS5_block_lock_bits_48_71.IsChecked = false;

                decode_data_MS5();
                m_ReadSuccessful = true;
            }
            else
            {
                // On failure m_data_MS5 and the boxes are left unchanged, and LockbytesGetVersion
                // then leaves the group's visibility as it was.
                m_ReadSuccessful = false;
            }
        }
        #endregion

    }
}
