/*
 * Backs a WPF dialog that turns a six-hex-digit access-condition string into radio-button choices
 * for three data blocks and a trailer (key A, key B and the access-condition bytes). The
 * constructor copies the caller's string into the text box and builds a 4096-row lookup table of
 * every code the loops can produce, each paired with a decoded permission word. It then looks the
 * string up. A match ticks the matching radio buttons, shows the text in green and enables OK; a
 * miss shows it in red and disables OK. Later edits repeat the lookup once exactly six characters
 * are present, first unchecking the buttons Reset_Radio covers. The table and several result
 * fields are static, so every instance shares them and other code can read them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for AccessConditions.xaml
    /// </summary>
    public partial class AccessConditions : Window
    {
        uint Block0RdWrIncDec;          //re - read, wr - write, Inc -increment, Dec -decrement
        /// <summary>
        /// Static, like the next three fields, so the value is shared by every instance of the
        /// dialog and can be read by other code without a reference to the window.
        /// </summary>
        public static string AccessString;
        public static bool okbuttonclicked;
        public static string byte5;
        /// <summary>
        /// Holds the string passed to the constructor; AccessConditionInit copies it into the text
        /// box, so it has to be set before that call.
        /// </summary>
        public static string ac_default;
        uint Block1RdWrIncDec;
        uint Block2RdWrIncDec;
        uint RdWrKeyAKeyBAC;
        bool DisableEvent;
        uint AccessBytes;       //32 bits representing all combinations of key A , key B, Access Condition 
        bool EnableButtonBlock0;
        bool EnableButtonBlock1;
        bool EnableButtonBlock2;
        bool EnableButtonST;
        /// <summary>
        /// Filled by Generate_Table. Column 0 holds the 24-bit code shifted left by 4, with the
        /// trailer's access-condition read/write bits in the low nibble. Column 1 holds the 32-bit
        /// permission word that Block_RadioButtons decodes.
        /// </summary>
        public static int[,] access_array = new int[4096, 2];
        /// <summary>
        /// Brings the dialog back to a known state: permission words cleared, OK disabled and the
        /// caller's string in the text box. The constructor calls this before subscribing to
        /// TextChanged, so assigning Text here does not trigger a lookup through
        /// Text_Changed_Event.
        /// </summary>
        private void AccessConditionInit()
        {
            ACButtonsEnable();
            RdWrKeyAKeyBAC = 0x00000000;
            DisableEvent = false;
            Block0RdWrIncDec = 0x00000000;
            AccessBytes = 0x00000000;
            Block1RdWrIncDec = 0x00000000;
            Block2RdWrIncDec = 0x00000000;
            EnableButtonBlock0 = false;
            EnableButtonBlock1 = false;
            EnableButtonBlock2 = false;
            EnableButtonST = false;
            OKButton.IsEnabled = false;
            DisplayAccessConditions.Text = ac_default;
            // Six characters is the only length Text_Changed_Event will look up, so this limit
            // stops input from running past a valid code.
            DisplayAccessConditions.MaxLength = 6;
            okbuttonclicked = false;
            byte5 = "0x0F";
        }

        /// <summary>
        /// this function generates a table with two columns for all the different combinations of access conditions
        /// first column corresponds to 12 bits of AC values corresponding to the third nibble of each nibble that combines 
        /// read,write,increment and decrement values.
        /// whereas second column will have all the 32bit values that need to be entered in the card under sector trailer 
        /// with keyA 1,keyA 2 & keyB 1, keyB 2 which are the last four nibbles of each bit
        /// </summary>
        
        public void Generate_Table()
        {
            // Nested loops over the three data blocks (a, b, c) and the trailer (d), each with 8
            // choices, give 8^4 = 4096 rows, which is exactly the size of access_array.
            int a, b, c, d;
            int i = 0;
            // Three condition bits per block, indexed by the loop counter. Each bit is written
            // twice into the code, once as itself and once in an inverted position, so the code
            // only matches input whose inverted nibbles agree with its plain ones.
            bool[,] tableAc_rw = new bool[,] {
				{false,false,false},
				{false,true,false},
				{true,false,false},
				{true,true,false},
				{false,false,true},
				{false,true,true},
				{true,false,true},
				{true,true,true},
			};
            // Two-bit permission per operation for a data block, in the same encoding the radio
            // buttons use: 0 never, 2 key B, 3 both keys. The value 1 does not occur in this
            // table.
            byte[,] tableACData = new byte[,] {
				//  R  W  Inc Dec
				{ 3,3,3,3 },
				{ 3,0,0,0 },
				{ 3,2,0,0 },
				{ 3,2,2,3 },
				{ 3,0,0,3 },
				{ 2,2,0,0 },
				{ 2,0,0,0 },
				{ 0,0,0,0 },
			};

            //                                 A   B  AC  R  W
            byte[,] tableKeyABAC_rw = new byte[,] {
				// [ [ key a   , key B    , AC  ][ key a      , key B    , AC       ] ]
				{ 0,1,1,1,1,0 }, { 0,0,1,0,1,0 }, { 0,2,0,2,3,0 }, { 0,0,0,0,3,0 },
				{ 0,1,1,1,1,1 }, { 0,2,0,2,3,2 }, { 0,0,0,0,3,2 }, { 0,0,0,0,3,0 },
			};

            //				for key a rd , wr , key b rd , wr
            //				   rd Read_en 0 - never, 1 - keyA. 2 - keyB , 3 -both keys 
            //				   wr write_en 0 - never. 1 - keyA, 2 - keyB. 3 - both keys 
            //				   All 6 byte parameters of 1 access condition .
            //				   Trailer block   -    KeyB           , Kba1wr is at least 2 bits 01= KeyA only ,10= KeyB only , 11= Key A and keyB  
            //										KeyA         , Kaa1rd is at least 2 bits 00 = not safe, 01= KeyA only 11= Key A and key B 
            //				for block lower 24 bits for rd & wr . 8 bits for inc , 8 for dec 
            //			Construct 12 bits of AC value + 32 bits at trailer byte6,7,8 
            for (a = 0; a < 8; a++)
            {
                for (b = 0; b < 8; b++)
                {
                    for (c = 0; c < 8; c++)
                    {
                        for (d = 0; d < 8; d++)
                        {
                            // The row index i grows by one on each pass of the innermost loop, so
                            // i = a*512 + b*64 + c*8 + d.
                            uint i10 = 0;

                            // Each block adds its bit at 1 (a), 2 (b), 4 (c) or 8 (d) within each
                            // nibble. Example, a=b=c=d=0 (all bits false): the inverted positions
                            // sum to 0x110100 + 0x220200 + 0x440400 + 0x880800 = 0xFF0F00.
                            if (tableAc_rw[a, 0] == true) { i10 += 0x00001000; }
                            else if (tableAc_rw[a, 0] == false) { i10 += 0x00010000; }
                            if (tableAc_rw[a, 1] == true) { i10 += 0x00000001; }
                            else if (tableAc_rw[a, 1] == false) { i10 += 0x00100000; }
                            if (tableAc_rw[a, 2] == true) { i10 += 0x00000010; }
                            else if (tableAc_rw[a, 2] == false) { i10 += 0x00000100; }

                            if (tableAc_rw[b, 0] == true) { i10 += 0x00002000; }
                            else if (tableAc_rw[b, 0] == false) { i10 += 0x00020000; }
                            if (tableAc_rw[b, 1] == true) { i10 += 0x00000002; }
                            else if (tableAc_rw[b, 1] == false) { i10 += 0x00200000; }
                            if (tableAc_rw[b, 2] == true) { i10 += 0x00000020; }
                            else if (tableAc_rw[b, 2] == false) { i10 += 0x00000200; }

                            if (tableAc_rw[c, 0] == true) { i10 += 0x00004000; }
                            else if (tableAc_rw[c, 0] == false) { i10 += 0x00040000; }
                            if (tableAc_rw[c, 1] == true) { i10 += 0x00000004; }
                            else if (tableAc_rw[c, 1] == false) { i10 += 0x00400000; }
                            if (tableAc_rw[c, 2] == true) { i10 += 0x00000040; }
                            else if (tableAc_rw[c, 2] == false) { i10 += 0x00000400; }

                            if (tableAc_rw[d, 0] == true) { i10 += 0x00008000; }
                            else if (tableAc_rw[d, 0] == false) { i10 += 0x00080000; }
                            if (tableAc_rw[d, 1] == true) { i10 += 0x00000008; }
                            else if (tableAc_rw[d, 1] == false) { i10 += 0x00800000; }
                            if (tableAc_rw[d, 2] == true) { i10 += 0x00000080; }
                            else if (tableAc_rw[d, 2] == false) { i10 += 0x00000800; }

                            // Two 2-bit shifts append the trailer's access-condition read and
                            // write values below the 24-bit code. For row 0 (read 1, write 0) this
                            // gives 0xFF0F00 << 4 | 1 << 2 = 0xFF0F004, so Check_Values recovers
                            // 0xFF0F00 with >> 4.
                            i10 = i10 << 2;
                            i10 = i10 + tableKeyABAC_rw[d, 4];
                            i10 = i10 << 2;
                            i10 = i10 + tableKeyABAC_rw[d, 5];

                            access_array[i, 0] = (int)i10;

                            // Builds the permission word two bits at a time, starting from the
                            // top. Block a's read/write/increment/decrement end up in bits 31-24,
                            // b's in bits 23-16, c's in bits 15-8 and the trailer key rights in
                            // bits 7-0.
                            i10 = tableACData[a, 0];
                            i10 = (i10 << 2) + tableACData[a, 1];
                            i10 = (i10 << 2) + tableACData[a, 2];
                            i10 = (i10 << 2) + tableACData[a, 3];

                            i10 = (i10 << 2) + tableACData[b, 0];
                            i10 = (i10 << 2) + tableACData[b, 1];
                            i10 = (i10 << 2) + tableACData[b, 2];
                            i10 = (i10 << 2) + tableACData[b, 3];

                            i10 = (i10 << 2) + tableACData[c, 0];
                            i10 = (i10 << 2) + tableACData[c, 1];
                            i10 = (i10 << 2) + tableACData[c, 2];
                            i10 = (i10 << 2) + tableACData[c, 3];

                            i10 = (i10 << 2) + tableKeyABAC_rw[d, 0];
                            i10 = (i10 << 2) + tableKeyABAC_rw[d, 1];
                            i10 = (i10 << 2) + tableKeyABAC_rw[d, 2];
                            i10 = (i10 << 2) + tableKeyABAC_rw[d, 3];

                            // Bits 31-30 come from tableACData[a, 0], which can be 2 or 3, so the
                            // cast to int gives a negative number for those rows.
                            // Block_RadioButtons masks with a uint constant to read these bits
                            // correctly.
                            access_array[i, 1] = (int)i10;
                            i = i + 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decodes a permission word (val) and the trailer's access-condition nibble (ac_rw) by
        /// masking each 2-bit field and checking the matching radio button. Patterns with no case
        /// leave the buttons of that group as they were.
        /// </summary>
        public void Block_RadioButtons(int val, byte ac_rw)
        {
            long val1;
            // val1 is a long because masks such as 0xc0000000 are uint constants. int & uint is
            // evaluated as long, so the switch cases have to be long values.
            val1 = val & 0xc0;      //0000 0000 0000 0000 0000 0000 1100 00
            switch (val1)
            {
                case 0x00:
                    KeyAReadNever.IsChecked = true;                     //00 keyA can not read
                    break;
                case 0x40:
                    KeyAReadKeyA.IsChecked = true;                      //01 keyA
                    break;
                case 0x80:
                    KeyAReadKeyB.IsChecked = true;                     //10 keyB
                    break;
                case 0xc0:
                    KeyAReadKeyAB.IsChecked = true;                     //11 keyA &keyB
                    break;
            }

            val1 = (val & 0x30);
            switch (val1)
            {
                case 0x00:                                          //00 keyA can not write
                    KeyAWriteNever.IsChecked = true;
                    break;
                case 0x10:                                          //01 keyA
                    KeyAWriteKeyA.IsChecked = true;
                    break;
                case 0x20:
                    KeyAWriteKeyB.IsChecked = true;                 //10 keyB
                    break;
                case 0x30:
                    KeyAWriteKeyAB.IsChecked = true;                //11 keyA &keyB
                    break;
            }

            val1 = (val & 0xc);                                     //00 keyB can not read
            switch (val1)
            {
                case 0x00:
                    KeyBReadNever.IsChecked = true;
                    break;
                case 0x4:                                           //01 keyA
                    KeyBReadKeyA.IsChecked = true;
                    break;
                case 0x8:                                           //10 keyB
                    KeyBReadKeyB.IsChecked = true;
                    break;
                case 0xc:                                           //11 keyA &keyB
                    KeyBReadKeyAB.IsChecked = true;
                    break;
            }

            val1 = (val & 0x3);
            switch (val1)                                           //00 keyB can not write
            {
                case 0x0:
                    KeyBWriteNever.IsChecked = true;
                    break;
                case 0x1:                                           //01 keyA
                    KeyBWriteKeyA.IsChecked = true;
                    break;
                case 0x2:                                           //10 keyB
                    KeyBWriteKeyB.IsChecked = true;
                    break;
                case 0x3:                                           //11 keyA &keyB
                    KeyBWriteKeyAB.IsChecked = true;
                    break;
            }

            // ac_rw is the low nibble of column 0: bits 3-2 are the read right and bits 1-0 the
            // write right for the access-condition bytes.
            val1 = (ac_rw & 0x0c);                                      //00 Access Condition can not be read
            switch (val1)
            {
                case 0x00:
                    AccessConditionsReadNever.IsChecked = true;
                    break;
                case 0x4:
                    AccessConditionsReadKeyA.IsChecked = true;          //01 Access Condition can  be read by keyA
                    break;
                case 0x8:
                    AccessConditionsReadKeyB.IsChecked = true;          //10 Access Condition can  be read by keyB
                    break;
                case 0xc:
                    AccessConditionsReadKeyAB.IsChecked = true;         //11 Access Condition can  be read by keyA or keyB
                    break;
            }

            val1 = (ac_rw & 0x03);
            switch (val1)
            {
                case 0x0:
                    AccessConditionsWriteNever.IsChecked = true;        //00 Access Condition can not be written
                    break;
                case 0x1:
                    AccessConditionsWriteKeyA.IsChecked = true;          //01 Access Condition can  be written by keyA
                    break;
                case 0x2:
                    AccessConditionsWriteKeyB.IsChecked = true;          //10 Access Condition can  be written by keyB
                    break;
                case 0x3:
                    AccessConditionsWriteKeyAB.IsChecked = true;         //11 Access Condition can  be written by keyA and keyB
                    break;
            }

            // Bits 15-8 belong to block 2 (loop c). The data-block tables only contain 0, 2 and 3,
            // so the block switches have no case for pattern 01.
            val1 = (val & 0xc000);
            switch (val1)
            {
                case 0x0000:
                    Block2ReadNever.IsChecked = true;                    //00 read is never (Block 2)
                    break;
                case 0x8000:
                    Block2ReadKeyB.IsChecked = true;                    //read Keyb
                    break;
                case 0xc000:
                    Block2ReadKeyAB.IsChecked = true;                    // read Key A or keyb
                    break;
            }
            val1 = (val & 0x3000);
            switch (val1)
            {
                case 0x0000:
                    Block2WriteNever.IsChecked = true;                   //00 write is never (Block 2)
                    break;
                case 0x2000:
                    Block2WriteKeyB.IsChecked = true;                   // write KeyB
                    break;
                case 0x3000:
                    Block2WriteKeyAB.IsChecked = true;                   // write keyA or keyb
                    break;
            }

            val1 = (val & 0xc00);
            switch (val1)
            {
                case 0x000:
                    Block2IncrementNever.IsChecked = true;               //00 Increment is never (Block 2)
                    break;
                case 0x800:
                    Block2IncrementKeyB.IsChecked = true;                // Increment KeyB
                    break;
                case 0xc00:
                    Block2IncrementKeyAB.IsChecked = true;               // Increment keyA or keyB
                    break;
            }
            val1 = (val & 0x300);
            switch (val1)
            {
                case 0x000:
                    Block2DecrementNever.IsChecked = true;               //00 Decrement is never 
                    break;
                case 0x200:
                    Block2DecrementKeyB.IsChecked = true;                // Decrement KeyB
                    break;
                case 0x300:
                    Block2DecrementKeyAB.IsChecked = true;               // Decrement keyA or keyb
                    break;
            }

            // Bits 23-16 belong to block 1 (loop b), in the same read/write/increment/decrement
            // order as block 2.
            val1 = (val & 0xc00000);
            switch (val1)                                               //for block 1
            {
                case 0x000000:
                    Block1ReadNever.IsChecked = true;                    //00 read is never (Block 1)
                    break;
                case 0x800000:
                    Block1ReadKeyB.IsChecked = true;                    //read Keyb
                    break;
                case 0xc00000:
                    Block1ReadKeyAB.IsChecked = true;                    // read Key A or keyb
                    break;
            }
            val1 = (val & 0x300000);
            switch (val1)
            {
                case 0x000000:
                    Block1WriteNever.IsChecked = true;                   //00 write is never (Block 1)
                    break;
                case 0x200000:
                    Block1WriteKeyB.IsChecked = true;                   // write KeyB
                    break;
                case 0x300000:
                    Block1WriteKeyAB.IsChecked = true;                   // write keyA or keyb
                    break;
            }

            val1 = (val & 0xc0000);
            switch (val1)
            {
                case 0x000000:
                    Block1IncrementNever.IsChecked = true;               //00 Increment is never (Block 1)
                    break;
                case 0x080000:
                    Block1IncrementKeyB.IsChecked = true;                // Increment KeyB
                    break;
                case 0xc0000:
                    Block1IncrementKeyAB.IsChecked = true;               // Increment keyA or keyb
                    break;
            }
            val1 = (val & 0x30000);
            switch (val1)
            {
                case 0x000000:
                    Block1DecrementNever.IsChecked = true;               //00 Decrement is never (Block 1)
                    break;
                case 0x20000:
                    Block1DecrementKeyB.IsChecked = true;                // Decrement KeyB
                    break;
                case 0x30000:
                    Block1DecrementKeyAB.IsChecked = true;               // Decrement keyA or keyb
                    break;
            }

            // Bits 31-24 belong to block 0 (loop a). A negative val such as 0xC0000000 cast to int
            // is sign-extended to long, but the long mask keeps only bits 31-30, so the result is
            // still 0xc0000000 and the case matches.
            val1 = (val & 0xc0000000);
            switch (val1)
            {
                case 0x00000000:
                    Block0ReadNever.IsChecked = true;                   //00 read is never
                    break;
                case 0x80000000:
                    Block0ReadKeyB.IsChecked = true;                    //read Keyb
                    break;
                case 0xc0000000:
                    Block0ReadKeyAB.IsChecked = true;                    // read Key A or keyb
                    break;
            }
            val1 = (val & 0x30000000);
            switch (val1)
            {
                case 0x00000000:
                    Block0WriteNever.IsChecked = true;                   //00 write is never
                    break;
                case 0x20000000:
                    Block0WriteKeyB.IsChecked = true;                    // write KeyB
                    break;
                case 0x30000000:
                    Block0WriteKeyAB.IsChecked = true;                   // write keyA or keyb
                    break;
            }

            val1 = (val & 0xc000000);
            switch (val1)
            {
                case 0x0000000:
                    Block0IncrementNever.IsChecked = true;               //00 Increment is never
                    break;
                case 0x8000000:
                    Block0IncrementKeyB.IsChecked = true;                // Increment KeyB
                    break;
                case 0xc000000:
                    Block0IncrementKeyAB.IsChecked = true;               // Increment keyA or keyb
                    break;
            }
            val1 = (val & 0x3000000);
            switch (val1)
            {
                case 0x0000000:
                    Block0DecrementNever.IsChecked = true;               //00 Decrement is never (Block 0)
                    break;
                case 0x2000000:
                    Block0DecrementKeyB.IsChecked = true;                // Decrement KeyB
                    break;
                case 0x3000000:
                    Block0DecrementKeyAB.IsChecked = true;               // Decrement keyA or keyb
                    break;
            }
        }
        /// <summary>
        /// Scans the table in a straight line and stops at the first row whose 24-bit code equals
        /// value. Because the loops never produce the same code twice, at most one row can match. t
        /// records whether a row was found.
        /// </summary>
        public void Check_Values(int[,] arr, int value, string acc_con)
        {
            int i, t = 0;
            for (i = 0; i < 4096; i++)
            {

                // The right shift drops the trailer nibble so the row is compared on its 24-bit
                // code alone, for example 0xFF0F004 >> 4 = 0xFF0F00.
                if (((arr[i, 0] >> 4) == value))
                {
                    DisplayAccessConditions.Foreground = Brushes.Green;
                    Block_RadioButtons(arr[i, 1], (byte)(arr[i, 0] & 0x0f));
                    OKButton.IsEnabled = true;
                    t = 1;
                    break;

                }
            }
            // No row matched: the text is rewritten with acc_con and shown in red, and OK stays
            // disabled so an unknown code cannot be accepted.
            if (t == 0)
            {
                DisplayAccessConditions.Text = acc_con;
                DisplayAccessConditions.Foreground = Brushes.Red;
                OKButton.IsEnabled = false;

            }
        }
        /// <summary>
        /// Reads the string as hexadecimal, shifting in four bits per character. ToUpper lets
        /// lowercase digits work. Example: "FF0F00" gives 0xFF0F00 = 16715520.
        /// </summary>
        public int StringToInt(string str)
        {
            str = str.ToUpper();
            char[] chars = str.ToCharArray();
            int number = 0, tmp;
            foreach (char ch in chars)
            {
                number <<= 4;                                // multiply by 16. 
                tmp = Convert.ToInt32(ch);          // get the ASCII code
                // Subtracting '7' (55) maps 'A' (65) to 10 and 'F' to 15. Characters below 'A'
                // take the digit branch, so '0' to '9' become 0 to 9.
                if (tmp >= 'A') tmp -= '7';                 // 'A' start at 10
                else if (tmp >= '0') tmp -= '0';         // '0' is number zero
                number += tmp;
            }
            return number;
        }
        /// <summary>
        /// Runs on every edit. The text turns red first and only turns green again if Check_Values
        /// finds a match, so partial input always shows as unconfirmed.
        /// </summary>
        public void Text_Changed_Event(object sender, EventArgs e)
        {
            DisplayAccessConditions.Foreground = Brushes.Red;
            if (DisplayAccessConditions.Text.Length != 6)
                OKButton.IsEnabled = false;
            else
            {
                // Unchecks the buttons before the lookup so that a new match does not mix with
                // choices left over from an earlier code.
                Reset_Radio();
                Check_Values(access_array, StringToInt(DisplayAccessConditions.Text), DisplayAccessConditions.Text);
            }

        }

        /// <summary>
        /// takes value from access_array and checks with value in isochip text box. If found sets radio buttons else shows the text in red
        /// 
        /// </summary>
        /// <param name="acc_con"></param>
        public AccessConditions(string acc_con)
        {
            // The order matters. Controls have to exist before AccessConditionInit uses them;
            // ac_default has to be set before Init copies it into the text box; the table has to
            // be built before Check_Values searches it.
            InitializeComponent();
            ac_default = acc_con;
            AccessConditionInit();
            // access_array is static, so every new dialog rebuilds the same 4096 rows and
            // overwrites what an earlier instance stored there.
            Generate_Table();
            Check_Values(access_array, StringToInt(acc_con), acc_con);
            // The handler is attached last, so the Text assignment in AccessConditionInit and the
            // first lookup happen without it firing.
            DisplayAccessConditions.TextChanged += new TextChangedEventHandler(Text_Changed_Event);
        }
        /// <summary>
        /// Re-enables and unchecks the block, key and access-condition radio buttons listed below,
        /// so the next Block_RadioButtons call starts from a clear selection for them.
        /// </summary>
        void Reset_Radio()
        {
            Block0ReadKeyB.IsEnabled = true;
            Block0ReadKeyB.IsChecked = false;
            Block0ReadKeyAB.IsEnabled = true;
            Block0ReadKeyAB.IsChecked = false;
            Block0ReadNever.IsEnabled = true;
            Block0ReadNever.IsChecked = false;
            Block0WriteKeyB.IsEnabled = true;
            Block0WriteKeyB.IsChecked = false;
            Block0WriteKeyAB.IsEnabled = true;
            Block0WriteKeyAB.IsChecked = false;
            Block0WriteNever.IsEnabled = true;
            Block0WriteNever.IsChecked = false;
            Block0IncrementKeyB.IsEnabled = true;
            Block0IncrementKeyB.IsChecked = false;
            Block0IncrementKeyAB.IsEnabled = true;
            Block0IncrementKeyAB.IsChecked = false;
            Block0IncrementNever.IsEnabled = true;
            Block0IncrementNever.IsChecked = false;
            Block0DecrementKeyAB.IsEnabled = true;
            Block0DecrementKeyAB.IsChecked = false;
            Block0DecrementNever.IsEnabled = true;
            Block0DecrementNever.IsChecked = false;

            Block1ReadKeyB.IsEnabled = true;
            Block1ReadKeyB.IsChecked = false;
            Block1ReadKeyAB.IsEnabled = true;
            Block1ReadKeyAB.IsChecked = false;
            Block1ReadNever.IsEnabled = true;
            Block1ReadNever.IsChecked = false;
            Block1WriteKeyB.IsEnabled = true;
            Block1WriteKeyB.IsChecked = false;
            Block1WriteKeyAB.IsEnabled = true;
            Block1WriteKeyAB.IsChecked = false;
            Block1WriteNever.IsEnabled = true;
            Block1WriteNever.IsChecked = false;
            Block1IncrementKeyB.IsEnabled = true;
            Block1IncrementKeyB.IsChecked = false;
            Block1IncrementKeyAB.IsEnabled = true;
            Block1IncrementKeyAB.IsChecked = false;
            Block1IncrementNever.IsEnabled = true;
            Block1IncrementNever.IsChecked = false;
            Block1DecrementKeyAB.IsEnabled = true;
            Block1DecrementKeyAB.IsChecked = false;
            Block1DecrementNever.IsEnabled = true;
            Block1DecrementNever.IsChecked = false;

            Block2ReadKeyB.IsEnabled = true;
            Block2ReadKeyB.IsChecked = false;
            Block2ReadKeyAB.IsEnabled = true;
            Block2ReadKeyAB.IsChecked = false;
            Block2ReadNever.IsEnabled = true;
            Block2ReadNever.IsChecked = false;
            Block2WriteKeyB.IsEnabled = true;
            Block2WriteKeyB.IsChecked = false;
            Block2WriteKeyAB.IsEnabled = true;
            Block2WriteKeyAB.IsChecked = false;
            Block2WriteNever.IsEnabled = true;
            Block2WriteNever.IsChecked = false;
            Block2IncrementKeyB.IsEnabled = true;
            Block2IncrementKeyB.IsChecked = false;
            Block2IncrementKeyAB.IsEnabled = true;
            Block2IncrementKeyAB.IsChecked = false;
            Block2IncrementNever.IsEnabled = true;
            Block2IncrementNever.IsChecked = false;
            Block2DecrementKeyAB.IsEnabled = true;
            Block2DecrementKeyAB.IsChecked = false;
            Block2DecrementNever.IsEnabled = true;
            Block2DecrementNever.IsChecked = false;

            KeyAWriteKeyA.IsEnabled = true;
            KeyAWriteKeyA.IsChecked = false;
            KeyAWriteKeyB.IsEnabled = true;
            KeyAWriteKeyB.IsChecked = false;
            KeyAWriteNever.IsEnabled = true;
            KeyAWriteNever.IsChecked = false;

            KeyBReadKeyA.IsEnabled = true;
            KeyBReadKeyA.IsChecked = false;
            KeyBReadNever.IsEnabled = true;
            KeyBReadNever.IsChecked = false;

            KeyBWriteKeyA.IsEnabled = true;
            KeyBWriteKeyA.IsChecked = false;
            KeyBWriteKeyB.IsEnabled = true;
            KeyBWriteKeyB.IsChecked = false;
            KeyBWriteNever.IsEnabled = true;
            KeyBWriteNever.IsChecked = false;

            AccessConditionsReadKeyA.IsEnabled = true;
            AccessConditionsReadKeyA.IsChecked = false;
            AccessConditionsReadKeyAB.IsEnabled = true;
            AccessConditionsReadKeyAB.IsChecked = false;

            AccessConditionsWriteKeyA.IsEnabled = true;
            AccessConditionsWriteKeyA.IsChecked = false;
            AccessConditionsWriteKeyB.IsEnabled = true;
            AccessConditionsWriteKeyB.IsChecked = false;
            AccessConditionsWriteNever.IsEnabled = true;
            AccessConditionsWriteNever.IsChecked = false;

        }


    }
}
