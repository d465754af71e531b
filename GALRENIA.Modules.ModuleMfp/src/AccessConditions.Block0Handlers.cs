/*
 * Builds an access-condition value from groups of Read, Write, Increment and Decrement options for
 * block 0, and narrows which block 1 options can be picked. Each block 0 option handler first
 * enables, disables or forces the other options, then calls Block0AccessConditionBytes. That
 * method maps a complete allowed combination onto bit 0 of six hex digits of the shared
 * AccessBytes, formats the result as six hex characters with reversed byte order and shows it in
 * DisplayAccessConditions. DisableEvent is shared state: handlers set it while they change
 * IsChecked in code, so the Write, Increment and Decrement handlers skip their work instead of
 * re-entering. OKButton is enabled only when the EnableButton flags for Block0, Block1, Block2 and
 * ST are all true.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleMfp
{
    public partial class AccessConditions
    {
        /// <summary>
        /// Recomputes AccessBytes from the block 0 checkboxes and shows it. A combination with no
        /// matching branch leaves AccessBytes and EnableButtonBlock0 unchanged, but the current
        /// value is still formatted and displayed.
        /// </summary>
        void Block0AccessConditionBytes()
        {
            // Holds the last two hex characters, one byte, while they are moved during byte
            // rotation.
            string tail;

            #region input validation

            // A branch is taken only when each of the four groups has one of its KeyB, KeyAB or
            // Never options checked.
            if (Block0ReadKeyB.IsChecked == true || Block0ReadKeyAB.IsChecked == true || Block0ReadNever.IsChecked == true)
                if (Block0WriteKeyB.IsChecked == true || Block0WriteKeyAB.IsChecked == true || Block0WriteNever.IsChecked == true)
                    if (Block0IncrementKeyB.IsChecked == true || Block0IncrementKeyAB.IsChecked == true || Block0IncrementNever.IsChecked == true)
                        if (Block0DecrementKeyB.IsChecked == true || Block0DecrementKeyAB.IsChecked == true || Block0DecrementNever.IsChecked == true)
                        {
                            // Each branch writes six flag digits. The OR sets bit 0 in some hex
                            // digits and the AND clears bit 0 in the rest of the 0x00111111
                            // positions. Here the six low digits become 000111.
                            if (Block0ReadKeyAB.IsChecked == true && Block0WriteKeyAB.IsChecked == true && Block0IncrementKeyAB.IsChecked == true && Block0DecrementKeyAB.IsChecked == true)
                            {
                                AccessBytes |= 0x00000111;
                                // The masks change only bit 0 of the six low hex digits, so every
                                // other bit of AccessBytes keeps its value.
                                AccessBytes &= 0xffeeefff;
                                EnableButtonBlock0 = true;
                            }

                            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteNever.IsChecked == true && Block0IncrementNever.IsChecked == true && Block0DecrementNever.IsChecked == true)
                            {
                                // Gives digits 010101. In every branch the low three digits are
                                // the bitwise inverse of the upper three, for example 010 and 101.
                                AccessBytes |= 0x00010101;
                                AccessBytes &= 0xffefefef;
                                EnableButtonBlock0 = true;
                            }

                            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteKeyB.IsChecked == true && Block0IncrementNever.IsChecked == true && Block0DecrementNever.IsChecked == true)
                            {
                                // Read KeyAB, Write KeyB, with no increment or decrement, gives
                                // digits 001110.
                                AccessBytes |= 0x00001110;
                                AccessBytes &= 0xffeefffe;
                                EnableButtonBlock0 = true;
                            }

                            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteKeyB.IsChecked == true && Block0IncrementKeyB.IsChecked == true && Block0DecrementKeyAB.IsChecked == true)
                            {
                                // Gives digits 011100, where the upper 011 is the inverse of the
                                // lower 100.
                                AccessBytes |= 0x00011100;
                                AccessBytes &= 0xffefffee;
                                EnableButtonBlock0 = true;
                            }

                            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteNever.IsChecked == true && Block0IncrementNever.IsChecked == true && Block0DecrementKeyAB.IsChecked == true)
                            {
                                AccessBytes |= 0x00100011;
                                AccessBytes &= 0xfffeeeff;
                                EnableButtonBlock0 = true;
                            }

                            else if (Block0ReadKeyB.IsChecked == true && Block0WriteKeyB.IsChecked == true && Block0IncrementNever.IsChecked == true && Block0DecrementNever.IsChecked == true)
                            {
                                // Read and Write with KeyB only gives digits 110001.
                                AccessBytes |= 0x00110001;
                                AccessBytes &= 0xffffeeef;
                                EnableButtonBlock0 = true;
                            }

                            else if (Block0ReadKeyB.IsChecked == true && Block0WriteNever.IsChecked == true && Block0IncrementNever.IsChecked == true && Block0DecrementNever.IsChecked == true)
                            {
                                AccessBytes |= 0x00101010;
                                AccessBytes &= 0xfffefefe;
                                EnableButtonBlock0 = true;
                            }


                            else if (Block0ReadNever.IsChecked == true && Block0WriteNever.IsChecked == true && Block0IncrementNever.IsChecked == true && Block0DecrementNever.IsChecked == true)
                            {
                                // Everything set to Never gives digits 111000, which is the
                                // combination Block0ReadNever_Checked forces.
                                AccessBytes |= 0x00111000;
                                AccessBytes &= 0xfffffeee;
                                EnableButtonBlock0 = true;
                            }
                        }
            #endregion input validation
            // The "X" format gives uppercase hex with no padding. For example, AccessBytes of
            // 0x111 formats as "111".
            AccessString = AccessBytes.ToString("X");

            #region leading zeros
            // Pads the string to six characters. "111" becomes "000111", and a value of 0 becomes
            // "000000". Strings of six or more characters are left as they are.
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
            #endregion leading zeros

            #region byte rotation
            // Reverses the order of the three bytes. For "ABCDEF", moving "EF" to the front gives
            // "EFABCD", and moving "CD" to index 2 gives "EFCDAB". Likewise "000111" becomes
            // "110100".
            tail = AccessString.Substring(AccessString.Length - 2);
            AccessString = AccessString.Remove(AccessString.Length - 2);
            AccessString = AccessString.Insert(0, tail);
            tail = AccessString.Substring(AccessString.Length - 2);
            AccessString = AccessString.Remove(AccessString.Length - 2);
            AccessString = AccessString.Insert(2, tail);
            #endregion byte rotation

            // Detaches Text_Changed_Event so that writing Text in code does not run that handler.
            // It is attached again at the end, and the detach and attach must stay paired.
            DisplayAccessConditions.TextChanged -= (Text_Changed_Event);
            DisplayAccessConditions.Text = AccessString;
            // OK is enabled only once every block has a complete combination. Whichever way this
            // branch goes, the box ends up showing AccessString.
            if (EnableButtonBlock0 == true && EnableButtonBlock1 == true && EnableButtonBlock2 == true && EnableButtonST == true)
            {
                DisplayAccessConditions.Text = "000000";
                OKButton.IsEnabled = true;
                DisplayAccessConditions.Text = AccessString;
            }
            DisplayAccessConditions.TextChanged += (Text_Changed_Event);
        }

        /// <summary>
        /// Choosing Read KeyB allows Write to be KeyB or Never only, and forces Increment and
        /// Decrement to Never.
        /// </summary>
        void Block0ReadKeyB_Checked(object sender, RoutedEventArgs e)
        {
            // Values of Block0RdWrIncDec other than 0 or 1 skip the reset, so the handler only
            // recomputes the bytes.
            if (Block0RdWrIncDec == 0 || Block0RdWrIncDec == 1)
            {
                Block0RdWrIncDec = 1;
                Block0Init();
                // While this flag is true, the IsChecked changes below make the Never handlers
                // return at once.
                DisableEvent = true;
                Block0WriteKeyAB.IsEnabled = false;
                Block0WriteKeyAB.IsChecked = false;
                Block0IncrementKeyAB.IsEnabled = false;
                Block0IncrementKeyAB.IsChecked = false;
                Block0IncrementKeyB.IsEnabled = false;
                Block0IncrementKeyB.IsChecked = false;
                Block0IncrementNever.IsChecked = true;
                Block0DecrementKeyAB.IsEnabled = false;
                Block0DecrementKeyAB.IsChecked = false;
                Block0DecrementKeyB.IsEnabled = false;
                Block0DecrementKeyB.IsChecked = false;
                Block0DecrementNever.IsChecked = true;
                DisableEvent = false;
                // The combination is incomplete until a Write option is picked, so OK stays off
                // and block 0 is marked not ready.
                OKButton.IsEnabled = false;
                EnableButtonBlock0 = false;
            }
            Block0AccessConditionBytes();
        }

        /// <summary>
        /// Choosing Read KeyAB reopens the options and leaves Write, Increment and Decrement for
        /// the user to pick.
        /// </summary>
        void Block0ReadKeyAB_Checked(object sender, RoutedEventArgs e)
        {
            if (Block0RdWrIncDec == 0 || Block0RdWrIncDec == 1)
            {
                Block0RdWrIncDec = 1;
                DisableEvent = true;
                Block0Init();
                // No byte mapping branch uses Decrement KeyB, so it stays unavailable.
                Block0DecrementKeyB.IsEnabled = false;
                DisableEvent = false;
                OKButton.IsEnabled = false;
                EnableButtonBlock0 = false;
            }
            Block0AccessConditionBytes();
        }
        
        /// <summary>
        /// Choosing Read Never fixes every other group to Never. That is already a complete
        /// combination.
        /// </summary>
        void Block0ReadNever_Checked(object sender, RoutedEventArgs e)
        {
            if (Block0RdWrIncDec == 0 || Block0RdWrIncDec == 1)
            {
                Block0RdWrIncDec = 1;
                DisableEvent = true;
                Block0Init();
                Block0WriteKeyB.IsEnabled = false;
                Block0WriteKeyAB.IsEnabled = false;
                Block0IncrementKeyB.IsEnabled = false;
                Block0IncrementKeyAB.IsEnabled = false;
                Block0DecrementKeyB.IsEnabled = false;
                Block0DecrementKeyAB.IsEnabled = false;
                Block0WriteNever.IsChecked = true;
                Block0IncrementNever.IsChecked = true;
                Block0DecrementNever.IsChecked = true;
                DisableEvent = false;
                // Block 0 counts as ready at once, because this forced selection matches the
                // all-Never branch in Block0AccessConditionBytes.
                EnableButtonBlock0 = true;
            }
            Block0AccessConditionBytes();
        }

        /// <summary>
        /// The Write, Increment and Decrement handlers below all share one body.
        /// </summary>
        void Block0WriteKeyB_Checked(object sender, RoutedEventArgs e)
        {
            // Skips everything while another handler is setting checkboxes in code. Without this
            // guard, a forced check would recompute options in the middle of the change.
            if (!DisableEvent)
            {
                // Both option helpers run before the recompute, so the bytes are derived from the
                // final checkbox state.
                Block0TwoButtonsClickOptions();
                Block0ThreeButtonsClickOptions();
                Block0AccessConditionBytes();
            }
        }

        void Block0WriteKeyAB_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block0TwoButtonsClickOptions();
                Block0ThreeButtonsClickOptions();
                Block0AccessConditionBytes();
            }
        }

        void Block0WriteNever_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block0TwoButtonsClickOptions();
                Block0ThreeButtonsClickOptions();
                Block0AccessConditionBytes();
            }
        }

        void Block0IncrementKeyB_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block0TwoButtonsClickOptions();
                Block0ThreeButtonsClickOptions();
                Block0AccessConditionBytes();
            }
        }

        void Block0IncrementKeyAB_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block0TwoButtonsClickOptions();
                Block0ThreeButtonsClickOptions();
                Block0AccessConditionBytes();
            }
        }

        void Block0IncrementNever_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block0TwoButtonsClickOptions();
                Block0ThreeButtonsClickOptions();
                Block0AccessConditionBytes();
            }
        }

        void Block0DecrementKeyAB_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block0TwoButtonsClickOptions();
                Block0ThreeButtonsClickOptions();
                Block0AccessConditionBytes();
            }
        }

        void Block0DecrementNever_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                Block0TwoButtonsClickOptions();
                Block0ThreeButtonsClickOptions();
                Block0AccessConditionBytes();
            }
        }

        /// <summary>
        /// Resets block 1 to a fresh state: it enables every option except Decrement KeyB and
        /// clears the Write, Increment and Decrement choices.
        /// </summary>
        void Block1Init()
        {
            Block1ReadKeyB.IsEnabled       = true;
            Block1ReadKeyAB.IsEnabled      = true;
            Block1ReadNever.IsEnabled      = true;
            Block1WriteKeyB.IsEnabled      = true;
            Block1WriteKeyAB.IsEnabled     = true;
            Block1WriteNever.IsEnabled     = true;
            Block1IncrementKeyB.IsEnabled  = true;
            Block1IncrementKeyAB.IsEnabled = true;
            Block1IncrementNever.IsEnabled = true;
            // Decrement KeyB starts disabled, as the block 0 handlers also keep it.
            Block1DecrementKeyB.IsEnabled  = false;
            Block1DecrementKeyAB.IsEnabled = true;
            Block1DecrementNever.IsEnabled = true;

            // The Read options are not unchecked here, so the current Read choice survives the
            // reset.
            Block1WriteKeyB.IsChecked      = false;
            Block1WriteKeyAB.IsChecked     = false;
            Block1WriteNever.IsChecked     = false;
            Block1IncrementKeyB.IsChecked  = false;
            Block1IncrementKeyAB.IsChecked = false;
            Block1IncrementNever.IsChecked = false;
            Block1DecrementKeyB.IsChecked  = false;
            Block1DecrementKeyAB.IsChecked = false;
            Block1DecrementNever.IsChecked = false;          
        }

        /// <summary>
        /// Narrows block 1 options from the first pair of checked options that matches. Read+Write
        /// pairs are tested first, then Read+Increment, then Read+Decrement, so a checked Write
        /// option decides the outcome even when Increment is also checked.
        /// </summary>
        void Block1TwoButtonsClickOptions()
        {
            // Keeps the IsChecked changes below from starting further option handling while they
            // are applied.
            DisableEvent = true;

            // ReadKeyA-B and WriteKeyA-B
            if (Block1ReadKeyAB.IsChecked == true && Block1WriteKeyAB.IsChecked == true)
            {
                // Read and Write with KeyAB allow only the all-KeyAB combination, so Increment and
                // Decrement are forced to KeyAB.
                Block1IncrementKeyAB.IsEnabled = true;
                Block1IncrementKeyAB.IsChecked = true;
                Block1DecrementKeyAB.IsEnabled = true;
                Block1DecrementKeyAB.IsChecked = true;

                Block1WriteNever.IsEnabled = false;
                Block1WriteKeyB.IsEnabled = false;
                Block1IncrementNever.IsEnabled = false;
                Block1IncrementKeyB.IsEnabled = false;
                Block1DecrementNever.IsEnabled = false;
                Block1DecrementKeyB.IsEnabled = false;
            }
            // ReadKeyA-B and WriteNever
            else if (Block1ReadKeyAB.IsChecked == true && Block1WriteNever.IsChecked == true)
            {
                // Increment is forced to Never, while Decrement stays open to KeyAB or Never.
                // These are the two allowed combinations with Write Never under Read KeyAB.
                Block1IncrementNever.IsEnabled = true;
                Block1IncrementNever.IsChecked = true;
                Block1DecrementKeyAB.IsEnabled = true;
                Block1DecrementNever.IsEnabled = true;

                Block1WriteKeyAB.IsEnabled = false;
                Block1WriteKeyB.IsEnabled = false;
                Block1IncrementKeyAB.IsEnabled = false;
                Block1IncrementKeyB.IsEnabled = false;
                Block1DecrementKeyB.IsEnabled = false;
            }
            // ReadKeyAB and WriteKeyB
            else if (Block1ReadKeyAB.IsChecked == true && Block1WriteKeyB.IsChecked == true)
            {
                // Leaves Increment open to KeyB or Never and Decrement open to KeyAB or Never,
                // matching the two Write KeyB mappings under Read KeyAB.
                Block1WriteKeyAB.IsEnabled = false;
                Block1WriteNever.IsEnabled = false;
                Block1IncrementKeyAB.IsEnabled = false;
                Block1DecrementKeyB.IsEnabled = false;
            }
            // ReadKeyB and WriteKeyB
            else if (Block1ReadKeyB.IsChecked == true && Block1WriteKeyB.IsChecked == true)
            {
                // Read KeyB allows no increment or decrement, so both are forced to Never.
                Block1IncrementNever.IsEnabled = true;
                Block1IncrementNever.IsChecked = true;
                Block1DecrementNever.IsEnabled = true;
                Block1DecrementNever.IsChecked = true;

                Block1WriteKeyAB.IsEnabled = false;
                Block1WriteNever.IsEnabled = false;
                Block1IncrementKeyB.IsEnabled = false;
                Block1IncrementKeyAB.IsEnabled = false;
                Block1DecrementKeyB.IsEnabled = false;
                Block1DecrementKeyAB.IsEnabled = false;
            }
            // ReadKeyB and WriteNever
            else if (Block1ReadKeyB.IsChecked == true && Block1WriteNever.IsChecked == true)
            {
                Block1IncrementNever.IsEnabled = true;
                Block1IncrementNever.IsChecked = true;
                Block1DecrementNever.IsEnabled = true;
                Block1DecrementNever.IsChecked = true;

                Block1WriteKeyAB.IsEnabled = false;
                Block1WriteKeyB.IsEnabled = false;
                Block1IncrementKeyB.IsEnabled = false;
                Block1IncrementKeyAB.IsEnabled = false;
                Block1DecrementKeyB.IsEnabled = false;
                Block1DecrementKeyAB.IsEnabled = false;
            }
            // ReadKeyA-B and IncrementKeyA-B
            else if (Block1ReadKeyAB.IsChecked == true && Block1IncrementKeyAB.IsChecked == true)
            {
                // Increment KeyAB occurs only in the all-KeyAB combination, so Write and Decrement
                // are forced to KeyAB.
                Block1WriteKeyAB.IsEnabled = true;
                Block1WriteKeyAB.IsChecked = true;
                Block1DecrementKeyAB.IsEnabled = true;
                Block1DecrementKeyAB.IsChecked = true;

                Block1IncrementNever.IsEnabled = false;
                Block1IncrementKeyB.IsEnabled = false;
                Block1WriteNever.IsEnabled = false;
                Block1WriteKeyB.IsEnabled = false;
                Block1DecrementNever.IsEnabled = false;
                Block1DecrementKeyB.IsEnabled = false;
            }
            // ReadKeyA-B and IncrementNever
            else if (Block1ReadKeyAB.IsChecked == true && Block1IncrementNever.IsChecked == true)
            {
                // With Increment Never, Write can still be KeyB or Never. Only Write KeyAB and
                // Decrement KeyB are ruled out.
                Block1WriteKeyAB.IsEnabled = false;
                Block1DecrementKeyB.IsEnabled = false;
            }
            // ReadKeyAB and IncrementKeyB
            else if (Block1ReadKeyAB.IsChecked == true && Block1IncrementKeyB.IsChecked == true)
            {
                // Increment KeyB occurs only with Write KeyB and Decrement KeyAB, so both are
                // forced.
                Block1WriteKeyB.IsEnabled = true;
                Block1WriteKeyB.IsChecked = true;
                Block1DecrementKeyAB.IsEnabled = true;
                Block1DecrementKeyAB.IsChecked = true;

                Block1WriteKeyAB.IsEnabled = false;
                Block1WriteNever.IsEnabled = false;
                Block1DecrementNever.IsEnabled = false;
                Block1DecrementKeyB.IsEnabled = false;
            }
            // ReadKeyB and IncrementNever
            else if (Block1ReadKeyB.IsChecked == true && Block1IncrementNever.IsChecked == true)
            {
                // Under Read KeyB, Decrement is forced to Never and Write is left open to KeyB or
                // Never.
                Block1DecrementNever.IsEnabled = true;
                Block1DecrementNever.IsChecked = true;

                Block1WriteKeyB.IsEnabled   = true;
                Block1WriteNever.IsEnabled  = true;
                Block1WriteKeyAB.IsEnabled  = false;
                Block1DecrementKeyB.IsEnabled = false;
                Block1DecrementKeyAB.IsEnabled = false;
            }
            // ReadKeyAB and DecrementKeyAB
            else if (Block1ReadKeyAB.IsChecked == true && Block1DecrementKeyAB.IsChecked == true)
            {
                // Decrement KeyAB is compatible with several Write and Increment choices, so all
                // of those options are enabled again.
                Block1WriteKeyB.IsEnabled = true;
                Block1WriteNever.IsEnabled = true;
                Block1WriteKeyAB.IsEnabled = true;

                Block1IncrementKeyAB.IsEnabled = true;
                Block1IncrementKeyB.IsEnabled = true;
                Block1IncrementNever.IsEnabled = true;
            }
            // ReadKeyAB and DecrementNever
            else if (Block1ReadKeyAB.IsChecked == true && Block1DecrementNever.IsChecked == true)
            {
                // Decrement Never under Read KeyAB requires Increment Never, while Write can still
                // be KeyB or Never.
                Block1IncrementNever.IsEnabled = true;
                Block1IncrementNever.IsChecked = true;

                Block1WriteKeyB.IsEnabled = true;
                Block1WriteNever.IsEnabled = true;
                Block1WriteKeyAB.IsEnabled = false;
                Block1IncrementKeyAB.IsEnabled = false;
                Block1IncrementKeyB.IsEnabled = false;
            }
            // ReadKeyB and DecrementNever
            else if (Block1ReadKeyB.IsChecked == true && Block1DecrementNever.IsChecked == true)
            {
                // Under Read KeyB, Decrement Never forces Increment Never, and Write stays open to
                // KeyB or Never.
                Block1IncrementNever.IsEnabled = true;
                Block1IncrementNever.IsChecked = true;

                Block1IncrementKeyAB.IsEnabled = false;
                Block1IncrementKeyB.IsEnabled = false;
                Block1WriteKeyB.IsEnabled = true;
                Block1WriteNever.IsEnabled = true;
                Block1WriteKeyAB.IsEnabled = false;
            }

            // When no pair matched, only this flag was touched and all block 1 controls keep their
            // state.
            DisableEvent = false;
        }
    }
}
