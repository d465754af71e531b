/*
 * Keeps the trailer options of the access-condition dialog consistent: the key A write, key B
 * read/write and access-condition read/write choices. Each Checked handler checks, enables or
 * disables other options and then calls AccessConditionBytesST so the derived bytes follow the new
 * selection. The shared DisableEvent flag is raised around every batch of programmatic IsChecked
 * changes, so the key B and access-condition handlers skip the events those changes raise instead
 * of re-entering the rule methods. The three key A handlers are gated by RdWrKeyAKeyBAC instead.
 * Reset re-enables and clears every option before AccessConditionInit runs, and OK and Cancel
 * record the outcome in okbuttonclicked before closing.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleMfp
{
    public partial class AccessConditions : Window
    {
        /// <summary>
        /// Runs after ACTwoButtonsClickOptions and applies rules that depend on three choices at
        /// once. The branches are ordered and only the first match applies, so the combined
        /// key-A-write-never, read-key-AB and write-never-or-B case takes precedence over the
        /// later ones.
        /// </summary>
        private void ACThreeButtonsClickOptions()
        {
            // Raised first because the IsChecked assignments below raise Checked events, and the
            // key B and access-condition handlers would otherwise call this method again from
            // inside itself.
            DisableEvent = true;
            // Example of the precedence: with key A write never, read A|B, write B and key B read
            // never all checked, both this branch and the third one match. Only this one runs, so
            // KeyBReadKeyA is disabled and AccessConditionsWriteKeyA keeps whatever enabled state
            // it had.
            if (KeyAWriteNever.IsChecked == true && AccessConditionsReadKeyAB.IsChecked == true && (AccessConditionsWriteNever.IsChecked == true || AccessConditionsWriteKeyB.IsChecked == true))
            {
                // Enabling before checking makes sure the forced choice can be selected even if an
                // earlier rule disabled it. Key B is then pinned to read never and write never,
                // and every other key B option is greyed out.
                KeyBReadNever.IsEnabled = true;
                KeyBReadNever.IsChecked = true;
                KeyBReadKeyA.IsEnabled = false;
                KeyBWriteNever.IsEnabled = true;
                KeyBWriteNever.IsChecked = true;
                KeyBWriteKeyA.IsEnabled = false;
                KeyBWriteKeyB.IsEnabled = false;
            }
            else if (KeyAWriteNever.IsChecked == true && AccessConditionsReadKeyA.IsChecked == true && KeyBReadKeyA.IsChecked == true)
            {
                // With key A never writable and both key A and key B readable only with key A, the
                // access conditions are forced to write never and key B to write never.
                AccessConditionsWriteNever.IsEnabled = true;
                AccessConditionsWriteNever.IsChecked = true;
                AccessConditionsWriteKeyB.IsEnabled = false;
                AccessConditionsWriteKeyA.IsEnabled = false;
                KeyBWriteNever.IsEnabled = true;
                KeyBWriteNever.IsChecked = true;
                KeyBWriteKeyA.IsEnabled = false;
                KeyBWriteKeyB.IsEnabled = false;
            }
            else if (KeyAWriteNever.IsChecked == true && AccessConditionsReadKeyAB.IsChecked == true && KeyBReadNever.IsChecked == true)
            {
                // The access-condition write options are narrowed to never or key B but not
                // checked here, so the user still picks one of the two; key B write is forced to
                // never.
                AccessConditionsWriteNever.IsEnabled = true;
                AccessConditionsWriteKeyB.IsEnabled = true;
                AccessConditionsWriteKeyA.IsEnabled = false;
                KeyBWriteNever.IsEnabled = true;
                KeyBWriteNever.IsChecked = true;
                KeyBWriteKeyA.IsEnabled = false;
                KeyBWriteKeyB.IsEnabled = false;
            }
            else if (KeyAWriteNever.IsChecked == true && AccessConditionsWriteNever.IsChecked == true && KeyBReadKeyA.IsChecked == true)
            {
                // Mirror of the second branch: the write choice is already fixed, so the read
                // choice is forced to key A and key B write to never.
                AccessConditionsReadKeyA.IsEnabled = true;
                AccessConditionsReadKeyA.IsChecked = true;
                AccessConditionsReadKeyAB.IsEnabled = false;
                KeyBWriteNever.IsEnabled = true;
                KeyBWriteNever.IsChecked = true;
                KeyBWriteKeyA.IsEnabled = false;
                KeyBWriteKeyB.IsEnabled = false;
            }
            else if (KeyAWriteNever.IsChecked == true && (AccessConditionsWriteNever.IsChecked == true || AccessConditionsWriteKeyB.IsChecked == true) && KeyBReadNever.IsChecked == true)
            {
                // Key B read never together with write never or key B forces read A|B; key B write
                // again ends up fixed at never.
                AccessConditionsReadKeyAB.IsEnabled = true;
                AccessConditionsReadKeyAB.IsChecked = true;
                AccessConditionsReadKeyA.IsEnabled = false;
                KeyBWriteNever.IsEnabled = true;
                KeyBWriteNever.IsChecked = true;
                KeyBWriteKeyA.IsEnabled = false;
                KeyBWriteKeyB.IsEnabled = false;
            }
            // Lowered unconditionally, so user clicks are handled again once the rules have
            // settled.
            DisableEvent = false;
        }

        private void KeyAWriteKeyA_Checked(object sender, RoutedEventArgs e)
        {
            // The handler does nothing unless RdWrKeyAKeyBAC is 0 or 1, and it leaves the value at
            // 1 afterwards, so a state other than 0 or 1 suppresses these key A handlers entirely.
            if (RdWrKeyAKeyBAC == 0 || RdWrKeyAKeyBAC == 1)
            {
                RdWrKeyAKeyBAC = 1;
                // ACButtonsEnable runs before the guard is raised; the changes that follow depend
                // on it having run first.
                ACButtonsEnable();
                DisableEvent = true;
                // Choosing key A as the writer of key A forces read key A and key B read and write
                // key A, and disables the alternatives, so the user cannot pick a contradicting
                // combination.
                AccessConditionsReadKeyA.IsChecked = true;
                AccessConditionsReadKeyAB.IsEnabled = false;
                AccessConditionsWriteKeyB.IsEnabled = false;
                KeyBReadKeyA.IsChecked = true;
                KeyBReadNever.IsEnabled = false;
                KeyBWriteKeyA.IsChecked = true;
                KeyBWriteKeyB.IsEnabled = false;
                KeyBWriteNever.IsEnabled = false;
                DisableEvent = false;
                // EnableButtonST and OKButton are switched off here; AccessConditionBytesST runs
                // last, after the guard is lowered, so it works from the settled selection.
                EnableButtonST = false;
                OKButton.IsEnabled = false;
                AccessConditionBytesST();
            }
        }

        private void KeyAWriteKeyB_Checked(object sender, RoutedEventArgs e)
        {
            // Same gate and state update as the key A write key A handler, so switching between
            // the three key A write options keeps RdWrKeyAKeyBAC at 1.
            if (RdWrKeyAKeyBAC == 0 || RdWrKeyAKeyBAC == 1)
            {
                RdWrKeyAKeyBAC = 1;
                ACButtonsEnable();
                DisableEvent = true;
                // Counterpart of the key A case: key B as writer forces read A|B, key B read never
                // and key B write key B, and disables the key A variants.
                AccessConditionsReadKeyAB.IsChecked = true;
                AccessConditionsReadKeyA.IsEnabled = false;
                AccessConditionsWriteKeyA.IsEnabled = false;
                KeyBReadNever.IsChecked = true;
                KeyBReadKeyA.IsEnabled = false;
                KeyBWriteKeyB.IsChecked = true;
                KeyBWriteKeyA.IsEnabled = false;
                KeyBWriteNever.IsEnabled = false;
                DisableEvent = false;
                EnableButtonST = false;
                OKButton.IsEnabled = false;
                AccessConditionBytesST();
            }
        }

        private void KeyAWriteNever_Checked(object sender, RoutedEventArgs e)
        {
            // Same gate on RdWrKeyAKeyBAC as the other key A handlers.
            if (RdWrKeyAKeyBAC == 0 || RdWrKeyAKeyBAC == 1)
            {
                RdWrKeyAKeyBAC = 1;
                ACButtonsEnable();
                DisableEvent = true;
                // Only key B write is pinned to never; the read and access-condition choices stay
                // open, and ACThreeButtonsClickOptions narrows them once the user picks them.
                AccessConditionsWriteKeyA.IsEnabled = false;
                KeyBWriteNever.IsChecked = true;
                KeyBWriteKeyA.IsEnabled = false;
                KeyBWriteKeyB.IsEnabled = false;
                DisableEvent = false;
                EnableButtonST = false;
                OKButton.IsEnabled = false;
                AccessConditionBytesST();
            }
        }

        private void KeyBReadKeyA_Checked(object sender, RoutedEventArgs e)
        {
            // Events raised while DisableEvent is set come from code, not the user, and are
            // ignored here so that the rule methods never nest.
            if (!DisableEvent)
            {
                // The two-option rules run before the three-option rules, and the byte update runs
                // last, so it sees the combined result of both.
                ACTwoButtonsClickOptions();
                ACThreeButtonsClickOptions();
                AccessConditionBytesST();
            }
        }

        private void KeyBReadNever_Checked(object sender, RoutedEventArgs e)
        {
            // Same sequence as the other key B handlers: two-option rules, three-option rules,
            // then the byte update.
            if (!DisableEvent)
            {
                ACTwoButtonsClickOptions();
                ACThreeButtonsClickOptions();
                AccessConditionBytesST();
            }
        }

        private void KeyBWriteKeyA_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                ACTwoButtonsClickOptions();
                ACThreeButtonsClickOptions();
                AccessConditionBytesST();
            }
        }

        private void KeyBWriteKeyB_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                ACTwoButtonsClickOptions();
                ACThreeButtonsClickOptions();
                AccessConditionBytesST();
            }
        }

        private void KeyBWriteNever_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                ACTwoButtonsClickOptions();
                ACThreeButtonsClickOptions();
                AccessConditionBytesST();
            }
        }

        /// <summary>
        /// The access-condition options share the key B handlers' sequence, so a change on either
        /// side is checked against the same rule tables.
        /// </summary>
        private void AccessConditionsReadKeyA_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                ACTwoButtonsClickOptions();
                ACThreeButtonsClickOptions();
                AccessConditionBytesST();
            }
        }

        private void AccessConditionsReadKeyAB_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                ACTwoButtonsClickOptions();
                ACThreeButtonsClickOptions();
                AccessConditionBytesST();
            }
        }

        private void AccessConditionsWriteKeyA_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                ACTwoButtonsClickOptions();
                ACThreeButtonsClickOptions();
                AccessConditionBytesST();
            }
        }

        private void AccessConditionsWriteKeyB_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                ACTwoButtonsClickOptions();
                ACThreeButtonsClickOptions();
                AccessConditionBytesST();
            }
        }

        private void AccessConditionsWriteNever_Checked(object sender, RoutedEventArgs e)
        {
            if (!DisableEvent)
            {
                ACTwoButtonsClickOptions();
                ACThreeButtonsClickOptions();
                AccessConditionBytesST();
            }
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            // Every option is enabled and unchecked, block by block and then for key A, key B and
            // the access conditions. Only Unchecked events are raised by these assignments, so the
            // Checked handlers above do not run during the reset.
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

            // Key A, key B and access-condition options are cleared the same way, so none of the
            // rule-driven disabling survives the reset.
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
            // Runs only after every option is cleared, so initialisation starts from a blank
            // selection.
            AccessConditionInit();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Records that the dialog was dismissed without accepting, for code that reads
            // okbuttonclicked after the window closes.
            okbuttonclicked = false;
            this.Close();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Marks the selection as accepted before closing; this button can only be clicked
            // while OKButton is enabled.
            okbuttonclicked = true;
            this.Close();
        }
    }
}
