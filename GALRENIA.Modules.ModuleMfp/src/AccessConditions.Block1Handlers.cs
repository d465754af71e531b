/*
 * Keeps the Block 1 option buttons in step with each other and turns the chosen combination into
 * the shared AccessBytes value and its six-digit hex display. A Read choice calls Block1Init and
 * adjusts the other groups under the Block1RdWrIncDec counter. A Write, Increment or Decrement
 * choice runs Block1TwoButtonsClickOptions, then Block1ThreeButtonsClickOptions, then
 * Block1AccessConditionBytes. The DisableEvent flag is raised around programmatic check changes so
 * the guarded handlers do not run again. OKButton depends on the EnableButtonBlock0, Block1,
 * Block2 and ST flags shared across the class, and Block2Init resets the Block 2 buttons.
 */
namespace GALRENIA.Modules.ModuleMfp
{
    public partial class AccessConditions
    {
        /// <summary>
        /// Looks at which three of the four groups already have a checked option and settles the
        /// fourth. Most branches check one option there and disable the other two, while three
        /// branches only enable options and leave the choice open. Branches are tested in order and
        /// the first match wins, so a later branch whose triple is already covered never runs.
        /// Example: Read KeyAB, Write KeyB and Increment Never check Decrement Never and disable
        /// Decrement KeyB and KeyAB. If no branch matches, nothing changes.
        /// </summary>
        private void Block1ThreeButtonsClickOptions()
        {
            // Set before any IsChecked change below so the Checked handlers in this file, which
            // test !DisableEvent, return at once instead of rerunning this logic; it is cleared
            // again at the end.
            DisableEvent = true;
            if (Block1ReadKeyAB.IsChecked == true && Block1WriteKeyAB.IsChecked == true && Block1IncrementKeyAB.IsChecked == true)
            {
                // The first six branches decide Decrement from the Read, Write and Increment
                // choices.
                Block1DecrementKeyAB.IsEnabled = true;
                Block1DecrementKeyAB.IsChecked = true;
                Block1DecrementKeyB.IsEnabled = false;
                Block1DecrementNever.IsEnabled = false;
            }
            else if (Block1ReadKeyAB.IsChecked == true && Block1WriteNever.IsChecked == true && Block1IncrementNever.IsChecked == true)
            {
                // Nothing is checked here: Decrement KeyAB and Never both stay available and only
                // KeyB is disabled.
                Block1DecrementKeyAB.IsEnabled = true;
                Block1DecrementKeyB.IsEnabled = false;
                Block1DecrementNever.IsEnabled = true;
            }
            else if (Block1ReadKeyAB.IsChecked == true && Block1WriteKeyB.IsChecked == true && Block1IncrementNever.IsChecked == true)
            {
                Block1DecrementNever.IsEnabled = true;
                Block1DecrementNever.IsChecked = true;
                Block1DecrementKeyB.IsEnabled = false;
                Block1DecrementKeyAB.IsEnabled = false;
            }
            else if (Block1ReadKeyAB.IsChecked == true && Block1WriteKeyB.IsChecked == true && Block1IncrementKeyB.IsChecked == true)
            {
                Block1DecrementKeyAB.IsEnabled = true;
                Block1DecrementKeyAB.IsChecked = true;
                Block1DecrementNever.IsEnabled = false;
                Block1DecrementKeyB.IsEnabled = false;
            }
            else if (Block1ReadKeyB.IsChecked == true && Block1WriteKeyB.IsChecked == true && Block1IncrementNever.IsChecked == true)
            {
                Block1DecrementNever.IsEnabled = true;
                Block1DecrementNever.IsChecked = true;
                Block1DecrementKeyB.IsEnabled = false;
                Block1DecrementKeyAB.IsEnabled = false;
            }
            else if (Block1ReadKeyB.IsChecked == true && Block1WriteNever.IsChecked == true && Block1IncrementNever.IsChecked == true)
            {
                Block1DecrementNever.IsEnabled = true;
                Block1DecrementNever.IsChecked = true;
                Block1DecrementKeyB.IsEnabled = false;
                Block1DecrementKeyAB.IsEnabled = false;
            }
            else if (Block1ReadKeyAB.IsChecked == true && Block1WriteKeyAB.IsChecked == true && Block1DecrementKeyAB.IsChecked == true)
            {
                // The next seven branches decide Increment from Read, Write and Decrement; they
                // are reached only when none of the six Decrement branches matched.
                Block1IncrementKeyAB.IsEnabled = true;
                Block1IncrementKeyAB.IsChecked = true;
                Block1IncrementKeyB.IsEnabled = false;
                Block1IncrementNever.IsEnabled = false;
            }
            else if (Block1ReadKeyAB.IsChecked == true && Block1WriteNever.IsChecked == true && Block1DecrementNever.IsChecked == true)
            {
                Block1IncrementNever.IsEnabled = true;
                Block1IncrementNever.IsChecked = true;
                Block1IncrementKeyB.IsEnabled = false;
                Block1IncrementKeyAB.IsEnabled = false;
            }
            else if (Block1ReadKeyAB.IsChecked == true && Block1WriteKeyB.IsChecked == true && Block1DecrementNever.IsChecked == true)
            {
                Block1IncrementNever.IsEnabled = true;
                Block1IncrementNever.IsChecked = true;
                Block1IncrementKeyB.IsEnabled = false;
                Block1IncrementKeyAB.IsEnabled = false;
            }
            else if (Block1ReadKeyAB.IsChecked == true && Block1WriteKeyB.IsChecked == true && Block1DecrementKeyAB.IsChecked == true)
            {
                Block1IncrementKeyB.IsEnabled = true;
                Block1IncrementKeyB.IsChecked = true;
                Block1IncrementNever.IsEnabled = false;
                Block1IncrementKeyAB.IsEnabled = false;
            }
            else if (Block1ReadKeyAB.IsChecked == true && Block1WriteNever.IsChecked == true && Block1DecrementKeyAB.IsChecked == true)
            {
                Block1IncrementNever.IsEnabled = true;
                Block1IncrementNever.IsChecked = true;
                Block1IncrementKeyB.IsEnabled = false;
                Block1IncrementKeyAB.IsEnabled = false;
            }
            else if (Block1ReadKeyB.IsChecked == true && Block1WriteKeyB.IsChecked == true && Block1DecrementNever.IsChecked == true)
            {
                Block1IncrementNever.IsEnabled = true;
                Block1IncrementNever.IsChecked = true;
                Block1IncrementKeyB.IsEnabled = false;
                Block1IncrementKeyAB.IsEnabled = false;
            }
            else if (Block1ReadKeyB.IsChecked == true && Block1WriteNever.IsChecked == true && Block1DecrementNever.IsChecked == true)
            {
                Block1IncrementNever.IsEnabled = true;
                Block1IncrementNever.IsChecked = true;
                Block1IncrementKeyB.IsEnabled = false;
                Block1IncrementKeyAB.IsEnabled = false;
            }
            else if (Block1ReadKeyAB.IsChecked == true && Block1IncrementKeyAB.IsChecked == true && Block1DecrementKeyAB.IsChecked == true)
            {
                // The last five branches decide Write from Read, Increment and Decrement.
                Block1WriteKeyAB.IsEnabled = true;
                Block1WriteKeyAB.IsChecked = true;
                Block1WriteKeyB.IsEnabled = false;
                Block1WriteNever.IsEnabled = false;
            }
            else if (Block1ReadKeyAB.IsChecked == true && Block1IncrementNever.IsChecked == true && Block1DecrementNever.IsChecked == true)
            {
                // Write is left open between Never and KeyB, and nothing is checked.
                Block1WriteNever.IsEnabled = true;
                Block1WriteKeyB.IsEnabled = true;
                Block1WriteKeyAB.IsEnabled = false;
            }
            else if (Block1ReadKeyAB.IsChecked == true && Block1IncrementKeyB.IsChecked == true && Block1DecrementKeyAB.IsChecked == true)
            {
                Block1WriteKeyB.IsEnabled = true;
                Block1WriteKeyB.IsChecked = true;
                Block1WriteKeyAB.IsEnabled = false;
                Block1WriteNever.IsEnabled = false;
            }
            else if (Block1ReadKeyAB.IsChecked == true && Block1IncrementNever.IsChecked == true && Block1DecrementKeyAB.IsChecked == true)
            {
                Block1WriteNever.IsEnabled = true;
                Block1WriteNever.IsChecked = true;
                Block1WriteKeyB.IsEnabled = false;
                Block1WriteKeyAB.IsEnabled = false;
            }
            else if (Block1ReadKeyB.IsChecked == true && Block1IncrementNever.IsChecked == true && Block1DecrementNever.IsChecked == true)
            {
                Block1WriteNever.IsEnabled = true;
                Block1WriteKeyB.IsEnabled = true;
                Block1WriteKeyAB.IsEnabled = false;
            }
            DisableEvent = false;
        }

        /// <summary>
        /// Requires one checked option in each of the four groups. Eight exact combinations then
        /// each update AccessBytes and set EnableButtonBlock1. Any other combination leaves
        /// AccessBytes and the flag unchanged, but the display is still refreshed. This method
        /// never sets EnableButtonBlock1 to false; the Read handlers do that.
        /// </summary>
        private void Block1AccessConditionBytes()
        {
            string temp;

            if ((Block1ReadKeyB.IsChecked == true || Block1ReadKeyAB.IsChecked == true || Block1ReadNever.IsChecked == true) &&
                (Block1WriteKeyB.IsChecked == true || Block1WriteKeyAB.IsChecked == true || Block1WriteNever.IsChecked == true) &&
                (Block1IncrementKeyB.IsChecked == true || Block1IncrementKeyAB.IsChecked == true || Block1IncrementNever.IsChecked == true) &&
                (Block1DecrementKeyB.IsChecked == true || Block1DecrementKeyAB.IsChecked == true || Block1DecrementNever.IsChecked == true))
            {
                if (Block1ReadKeyAB.IsChecked == true && Block1WriteKeyAB.IsChecked == true && Block1IncrementKeyAB.IsChecked == true
                    && Block1DecrementKeyAB.IsChecked == true)
                {
                    // Each branch touches only bit 1 (value 0x2) of the six low hex digits. The OR
                    // sets that bit in three digits and the AND clears it in the other three, and
                    // all other bits of AccessBytes keep their values. Here digits 0, 1 and 2 get
                    // the bit and digits 3, 4 and 5 lose it.
                    AccessBytes |= 0x222u;
                    AccessBytes &= 0xFFDDDFFFu;
                    EnableButtonBlock1 = true;
                }
                else if (Block1ReadKeyAB.IsChecked == true && Block1WriteNever.IsChecked == true && Block1IncrementNever.IsChecked == true 
                    && Block1DecrementNever.IsChecked == true)
                {
                    // Same scheme with digits 0, 2 and 4 set and digits 1, 3 and 5 cleared. In
                    // every branch the cleared digits are exactly the three that were not set.
                    AccessBytes |= 0x20202u;
                    AccessBytes &= 0xFFDFDFDFu;
                    EnableButtonBlock1 = true;
                }
                else if (Block1ReadKeyAB.IsChecked == true && Block1WriteKeyB.IsChecked == true && Block1IncrementNever.IsChecked == true 
                    && Block1DecrementNever.IsChecked == true)
                {
                    AccessBytes |= 0x2220u;
                    AccessBytes &= 0xFFDDFFFDu;
                    EnableButtonBlock1 = true;
                }
                else if (Block1ReadKeyAB.IsChecked == true && Block1WriteKeyB.IsChecked == true && Block1IncrementKeyB.IsChecked == true 
                    && Block1DecrementKeyAB.IsChecked == true)
                {
                    AccessBytes |= 0x22200u;
                    AccessBytes &= 0xFFDFFFDDu;
                    EnableButtonBlock1 = true;
                }
                else if (Block1ReadKeyAB.IsChecked == true && Block1WriteNever.IsChecked == true && Block1IncrementNever.IsChecked == true 
                    && Block1DecrementKeyAB.IsChecked == true)
                {
                    AccessBytes |= 0x200022u;
                    AccessBytes &= 0xFFFDDDFFu;
                    EnableButtonBlock1 = true;
                }
                else if (Block1ReadKeyB.IsChecked == true && Block1WriteKeyB.IsChecked == true && Block1IncrementNever.IsChecked == true 
                    && Block1DecrementNever.IsChecked == true)
                {
                    AccessBytes |= 0x220002u;
                    AccessBytes &= 0xFFFFDDDFu;
                    EnableButtonBlock1 = true;
                }
                else if (Block1ReadKeyB.IsChecked == true && Block1WriteNever.IsChecked == true && Block1IncrementNever.IsChecked == true 
                    && Block1DecrementNever.IsChecked == true)
                {
                    AccessBytes |= 0x202020u;
                    AccessBytes &= 0xFFFDFDFDu;
                    EnableButtonBlock1 = true;
                }
                else if (Block1ReadNever.IsChecked == true && Block1WriteNever.IsChecked == true && Block1IncrementNever.IsChecked == true
                    && Block1DecrementNever.IsChecked == true)
                {
                    AccessBytes |= 0x222000u;
                    AccessBytes &= 0xFFFFFDDDu;
                    EnableButtonBlock1 = true;
                }
            }
            // Formats AccessBytes as uppercase hex and left-pads it with zeros to six digits; a
            // value that needs more than six digits is not padded.
            AccessString = AccessBytes.ToString("X");
            if (AccessString.Length == 5)
                AccessString = AccessString.Insert(0, "0");
            else if (AccessString.Length == 4)
                AccessString = AccessString.Insert(0, "00");
            else if (AccessString.Length == 3)
                AccessString = AccessString.Insert(0, "000");
            else if (AccessString.Length == 2)
                AccessString = AccessString.Insert(0, "0000");
            else if (AccessString.Length == 1)
                AccessString = AccessString.Insert(0, "00000");
            // Reverses the order of the three two-digit bytes. "ABCDEF" becomes "EFABCD" after
            // these three lines and "EFCDAB" after the next three, so the lowest byte of
            // AccessBytes is shown first.
            temp = AccessString.Substring(AccessString.Length - 2);
            AccessString = AccessString.Remove(AccessString.Length - 2);
            AccessString = AccessString.Insert(0, temp);
            temp = AccessString.Substring(AccessString.Length - 2);
            AccessString = AccessString.Remove(AccessString.Length - 2);
            AccessString = AccessString.Insert(2, temp);
            // TextChanged is detached while the box is written so Text_Changed_Event does not run
            // for these programmatic updates; it is attached again at the end.
            DisplayAccessConditions.TextChanged -= Text_Changed_Event;
            DisplayAccessConditions.Text = AccessString;
            // OKButton is enabled only once all four block flags are true; nothing in this method
            // disables it.
            if (EnableButtonBlock0 && EnableButtonBlock1 && EnableButtonBlock2 && EnableButtonST)
            {
                DisplayAccessConditions.Text = "000000";
                OKButton.IsEnabled = true;
                DisplayAccessConditions.Text = AccessString;
            }
            DisplayAccessConditions.TextChanged += Text_Changed_Event;
        }

        /// <summary>
        /// Read choices act only while Block1RdWrIncDec is 0 or 1, and they set it to 1; for any
        /// other value the handler only recomputes the bytes. Read KeyB disables and unchecks Write
        /// KeyAB and the KeyAB and KeyB options of Increment and Decrement. It checks Never in
        /// those two groups and marks the block incomplete.
        /// </summary>
        private void Block1ReadKeyB_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Block1RdWrIncDec == 0 || Block1RdWrIncDec == 1)
            {
                Block1RdWrIncDec = 1;
                Block1Init();
                DisableEvent = true;
                Block1WriteKeyAB.IsEnabled = false;
                Block1WriteKeyAB.IsChecked = false;
                Block1IncrementKeyAB.IsEnabled = false;
                Block1IncrementKeyAB.IsChecked = false;
                Block1IncrementKeyB.IsEnabled = false;
                Block1IncrementKeyB.IsChecked = false;
                Block1IncrementNever.IsChecked = true;
                Block1DecrementKeyAB.IsEnabled = false;
                Block1DecrementKeyAB.IsChecked = false;
                Block1DecrementKeyB.IsEnabled = false;
                Block1DecrementKeyB.IsChecked = false;
                Block1DecrementNever.IsChecked = true;
                DisableEvent = false;
                // OK stays off until a full valid combination sets EnableButtonBlock1 again and
                // the other block flags agree.
                OKButton.IsEnabled = false;
                EnableButtonBlock1 = false;
            }
            Block1AccessConditionBytes();
        }

        /// <summary>
        /// After Block1Init, only Decrement KeyB is disabled. The block is marked incomplete until
        /// Write, Increment and Decrement choices form one of the eight combinations.
        /// </summary>
        private void Block1ReadKeyAB_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Block1RdWrIncDec == 0 || Block1RdWrIncDec == 1)
            {
                Block1RdWrIncDec = 1;
                DisableEvent = true;
                Block1Init();
                Block1DecrementKeyB.IsEnabled = false;
                DisableEvent = false;
                OKButton.IsEnabled = false;
                EnableButtonBlock1 = false;
            }
            Block1AccessConditionBytes();
        }

        /// <summary>
        /// Read Never fixes the whole block: Write, Increment and Decrement are all checked Never
        /// and their other options are disabled. EnableButtonBlock1 is therefore set at once, and
        /// the call below matches the all-Never branch and writes it into AccessBytes.
        /// </summary>
        private void Block1ReadNever_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Block1RdWrIncDec == 0 || Block1RdWrIncDec == 1)
            {
                Block1RdWrIncDec = 1;
                DisableEvent = true;
                Block1Init();
                Block1WriteKeyB.IsEnabled = false;
                Block1WriteKeyAB.IsEnabled = false;
                Block1IncrementKeyB.IsEnabled = false;
                Block1IncrementKeyAB.IsEnabled = false;
                Block1DecrementKeyB.IsEnabled = false;
                Block1DecrementKeyAB.IsEnabled = false;
                // These checks happen while DisableEvent is set, so the Never handlers skip their
                // work.
                Block1WriteNever.IsChecked = true;
                Block1IncrementNever.IsChecked = true;
                Block1DecrementNever.IsChecked = true;
                DisableEvent = false;
                EnableButtonBlock1 = true;
            }
            Block1AccessConditionBytes();
        }

        /// <summary>
        /// Write, Increment and Decrement choices all share this sequence, which is skipped while
        /// DisableEvent is set. The two-button and three-button rules adjust the other groups
        /// first, and then the bytes and display are computed from the resulting state, so the
        /// order matters.
        /// </summary>
        private void Block1WriteKeyB_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block1TwoButtonsClickOptions();
                Block1ThreeButtonsClickOptions();
                Block1AccessConditionBytes();
            }
        }

        private void Block1WriteKeyAB_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block1TwoButtonsClickOptions();
                Block1ThreeButtonsClickOptions();
                Block1AccessConditionBytes();
            }
        }

        private void Block1WriteNever_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block1TwoButtonsClickOptions();
                Block1ThreeButtonsClickOptions();
                Block1AccessConditionBytes();
            }
        }

        private void Block1IncrementKeyB_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block1TwoButtonsClickOptions();
                Block1ThreeButtonsClickOptions();
                Block1AccessConditionBytes();
            }
        }

        private void Block1IncrementKeyAB_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block1TwoButtonsClickOptions();
                Block1ThreeButtonsClickOptions();
                Block1AccessConditionBytes();
            }
        }

        private void Block1IncrementNever_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block1TwoButtonsClickOptions();
                Block1ThreeButtonsClickOptions();
                Block1AccessConditionBytes();
            }
        }

        private void Block1DecrementKeyAB_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block1TwoButtonsClickOptions();
                Block1ThreeButtonsClickOptions();
                Block1AccessConditionBytes();
            }
        }

        private void Block1DecrementNever_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block1TwoButtonsClickOptions();
                Block1ThreeButtonsClickOptions();
                Block1AccessConditionBytes();
            }
        }

        /// <summary>
        /// Resets Block 2 for a new choice. Every option is enabled except Decrement KeyB, and all
        /// Write, Increment and Decrement options are unchecked, while the Read options keep their
        /// checked state.
        /// </summary>
        private void Block2Init()
        {
            Block2ReadKeyB.IsEnabled = true;
            Block2ReadKeyAB.IsEnabled = true;
            Block2ReadNever.IsEnabled = true;
            Block2WriteKeyB.IsEnabled = true;
            Block2WriteKeyAB.IsEnabled = true;
            Block2WriteNever.IsEnabled = true;
            Block2IncrementKeyB.IsEnabled = true;
            Block2IncrementKeyAB.IsEnabled = true;
            Block2IncrementNever.IsEnabled = true;
            // Decrement KeyB starts disabled. In this file no branch enables Block1DecrementKeyB
            // either, and none of the eight byte combinations uses it.
            Block2DecrementKeyB.IsEnabled = false;
            Block2DecrementKeyAB.IsEnabled = true;
            Block2DecrementNever.IsEnabled = true;
            Block2WriteKeyB.IsChecked = false;
            Block2WriteKeyAB.IsChecked = false;
            Block2WriteNever.IsChecked = false;
            Block2IncrementKeyB.IsChecked = false;
            Block2IncrementKeyAB.IsChecked = false;
            Block2IncrementNever.IsChecked = false;
            Block2DecrementKeyB.IsChecked = false;
            Block2DecrementKeyAB.IsChecked = false;
            Block2DecrementNever.IsChecked = false;
        }
    }
}
