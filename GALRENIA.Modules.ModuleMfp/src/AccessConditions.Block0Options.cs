/*
 * Keeps the Block0 access option buttons consistent with each other. Each of four operations
 * (Read, Write, Increment, Decrement) has three buttons (KeyB, KeyAB, Never). Block0Init restores
 * the starting enabled and checked state. Block0TwoButtonsClickOptions and
 * Block0ThreeButtonsClickOptions read which buttons are checked, pick the first matching
 * combination, and then check the buttons that combination implies and disable the choices that no
 * longer fit. Both option methods hold the shared DisableEvent flag true while they change
 * controls, and clear it when they finish.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleMfp
{
    public partial class AccessConditions:Window
    {
        /// <summary>
        /// Puts every button back in its starting state. All Read buttons are enabled, and they
        /// keep whatever is checked on them. The Write, Increment and Decrement buttons are
        /// unchecked, so the user must choose those again after a reset.
        /// </summary>
        private void Block0Init()
        {
            Block0ReadKeyB.IsEnabled = true;
            Block0ReadKeyAB.IsEnabled = true;
            Block0ReadNever.IsEnabled = true;

            Block0WriteKeyB.IsEnabled = true;
            Block0WriteKeyAB.IsEnabled = true;
            Block0WriteNever.IsEnabled = true;

            Block0IncrementKeyB.IsEnabled = true;
            Block0IncrementKeyAB.IsEnabled = true;
            Block0IncrementNever.IsEnabled = true;

            // DecrementKeyB is the only button that starts disabled. Several option branches below
            // disable it again, and only Block0Init and the ReadKeyB branches leave it untouched,
            // so it is rarely reachable.
            Block0DecrementKeyB.IsEnabled = false;
            Block0DecrementKeyAB.IsEnabled = true;
            Block0DecrementNever.IsEnabled = true;

            // No Read button is unchecked here. Any Read choice made before the reset survives it
            // and still drives the option methods afterwards.
            Block0WriteKeyB.IsChecked = false;
            Block0WriteKeyAB.IsChecked = false;
            Block0WriteNever.IsChecked = false;

            Block0IncrementKeyB.IsChecked = false;
            Block0IncrementKeyAB.IsChecked = false;
            Block0IncrementNever.IsChecked = false;

            Block0DecrementKeyB.IsChecked = false;
            Block0DecrementKeyAB.IsChecked = false;
            Block0DecrementNever.IsChecked = false;
        }

        /// <summary>
        /// Handles the states where a Read choice plus one other choice decide the rest. The
        /// branches are tested in order and only the first match runs. All three Write pairings for
        /// ReadKeyAB come first, so the ReadKeyAB Increment and Decrement branches run only when no
        /// Write button is checked. If nothing matches, for example when ReadNever is checked, no
        /// control changes.
        /// </summary>
        private void Block0TwoButtonsClickOptions()
        {
            // Setting IsChecked from code raises the buttons' Checked events in WPF. The flag
            // stays true for the whole body so that code reading it can tell these changes apart
            // from user clicks.
            DisableEvent = true;
            // Example: with ReadKeyAB and WriteKeyAB checked, Increment and Decrement are forced
            // to KeyAB. Every other Write, Increment and Decrement button is disabled, which
            // leaves all-KeyAB as the only complete combination.
            if (Block0ReadKeyAB.IsChecked == true && Block0WriteKeyAB.IsChecked == true)
            {
                Block0IncrementKeyAB.IsEnabled = true;
                Block0IncrementKeyAB.IsChecked = true;
                Block0DecrementKeyAB.IsEnabled = true;
                Block0DecrementKeyAB.IsChecked = true;
                Block0WriteNever.IsEnabled = false;
                Block0WriteKeyB.IsEnabled = false;
                Block0IncrementNever.IsEnabled = false;
                Block0IncrementKeyB.IsEnabled = false;
                Block0DecrementNever.IsEnabled = false;
                Block0DecrementKeyB.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteNever.IsChecked == true)
            {
                Block0IncrementNever.IsEnabled = true;
                Block0IncrementNever.IsChecked = true;
                Block0DecrementKeyAB.IsEnabled = true;
                Block0DecrementNever.IsEnabled = true;
                Block0WriteKeyAB.IsEnabled = false;
                Block0WriteKeyB.IsEnabled = false;
                Block0IncrementKeyAB.IsEnabled = false;
                Block0IncrementKeyB.IsEnabled = false;
                Block0DecrementKeyB.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteKeyB.IsChecked == true)
            {
                Block0WriteKeyAB.IsEnabled = false;
                Block0WriteNever.IsEnabled = false;
                Block0IncrementKeyAB.IsEnabled = false;
                Block0DecrementKeyB.IsEnabled = false;
            }
            else if (Block0ReadKeyB.IsChecked == true && Block0WriteKeyB.IsChecked == true)
            {
                Block0IncrementNever.IsEnabled = true;
                Block0IncrementNever.IsChecked = true;
                Block0DecrementNever.IsEnabled = true;
                Block0DecrementNever.IsChecked = true;
                Block0WriteKeyAB.IsEnabled = false;
                Block0WriteNever.IsEnabled = false;
                Block0IncrementKeyB.IsEnabled = false;
                Block0IncrementKeyAB.IsEnabled = false;
                Block0DecrementKeyB.IsEnabled = false;
                Block0DecrementKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyB.IsChecked == true && Block0WriteNever.IsChecked == true)
            {
                Block0IncrementNever.IsEnabled = true;
                Block0IncrementNever.IsChecked = true;
                Block0DecrementNever.IsEnabled = true;
                Block0DecrementNever.IsChecked = true;
                Block0WriteKeyAB.IsEnabled = false;
                Block0WriteKeyB.IsEnabled = false;
                Block0IncrementKeyB.IsEnabled = false;
                Block0IncrementKeyAB.IsEnabled = false;
                Block0DecrementKeyB.IsEnabled = false;
                Block0DecrementKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0IncrementKeyAB.IsChecked == true)
            {
                Block0WriteKeyAB.IsEnabled = true;
                Block0WriteKeyAB.IsChecked = true;
                Block0DecrementKeyAB.IsEnabled = true;
                Block0DecrementKeyAB.IsChecked = true;
                Block0IncrementNever.IsEnabled = false;
                Block0IncrementKeyB.IsEnabled = false;
                Block0WriteNever.IsEnabled = false;
                Block0WriteKeyB.IsEnabled = false;
                Block0DecrementNever.IsEnabled = false;
                Block0DecrementKeyB.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0IncrementNever.IsChecked == true)
            {
                Block0WriteKeyAB.IsEnabled = false;
                Block0DecrementKeyB.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0IncrementKeyB.IsChecked == true)
            {
                Block0WriteKeyB.IsEnabled = true;
                Block0WriteKeyB.IsChecked = true;
                Block0DecrementKeyAB.IsEnabled = true;
                Block0DecrementKeyAB.IsChecked = true;
                Block0WriteKeyAB.IsEnabled = false;
                Block0WriteNever.IsEnabled = false;
                Block0DecrementNever.IsEnabled = false;
                Block0DecrementKeyB.IsEnabled = false;
            }
            else if (Block0ReadKeyB.IsChecked == true && Block0IncrementNever.IsChecked == true)
            {
                Block0DecrementNever.IsEnabled = true;
                Block0DecrementNever.IsChecked = true;
                Block0WriteKeyB.IsEnabled = true;
                Block0WriteNever.IsEnabled = true;
                Block0WriteKeyAB.IsEnabled = false;
                Block0DecrementKeyB.IsEnabled = false;
                Block0DecrementKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0DecrementKeyAB.IsChecked == true)
            {
                Block0WriteKeyB.IsEnabled = true;
                Block0WriteNever.IsEnabled = true;
                Block0WriteKeyAB.IsEnabled = true;
                Block0IncrementKeyAB.IsEnabled = true;
                Block0IncrementKeyB.IsEnabled = true;
                Block0IncrementNever.IsEnabled = true;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0DecrementNever.IsChecked == true)
            {
                Block0IncrementNever.IsEnabled = true;
                Block0IncrementNever.IsChecked = true;
                Block0WriteKeyB.IsEnabled = true;
                Block0WriteNever.IsEnabled = true;
                Block0WriteKeyAB.IsEnabled = false;
                Block0IncrementKeyAB.IsEnabled = false;
                Block0IncrementKeyB.IsEnabled = false;
            }
            else if (Block0ReadKeyB.IsChecked == true && Block0DecrementNever.IsChecked == true)
            {
                Block0IncrementNever.IsEnabled = true;
                Block0IncrementNever.IsChecked = true;
                Block0IncrementKeyAB.IsEnabled = false;
                Block0IncrementKeyB.IsEnabled = false;
                Block0WriteKeyB.IsEnabled = true;
                Block0WriteNever.IsEnabled = true;
                Block0WriteKeyAB.IsEnabled = false;
            }
            // Cleared only on the normal path. An exception thrown while changing controls would
            // leave the flag set.
            DisableEvent = false;
        }

        /// <summary>
        /// Handles the states where Read plus two other operations decide the fourth. The branches
        /// form three groups tested in order: Read+Write+Increment decide Decrement, then
        /// Read+Write+Decrement decide Increment, then Read+Increment+Decrement decide Write. When
        /// all four operations are checked, the first group always wins.
        /// </summary>
        private void Block0ThreeButtonsClickOptions()
        {
            DisableEvent = true;
            // Example: ReadKeyAB, WriteKeyAB and IncrementKeyAB check DecrementKeyAB and disable
            // the other two Decrement buttons.
            if (Block0ReadKeyAB.IsChecked == true && Block0WriteKeyAB.IsChecked == true && Block0IncrementKeyAB.IsChecked == true)
            {
                Block0DecrementKeyAB.IsEnabled = true;
                Block0DecrementKeyAB.IsChecked = true;
                Block0DecrementKeyB.IsEnabled = false;
                Block0DecrementNever.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteNever.IsChecked == true && Block0IncrementNever.IsChecked == true)
            {
                Block0DecrementKeyAB.IsEnabled = true;
                Block0DecrementKeyB.IsEnabled = false;
                Block0DecrementNever.IsEnabled = true;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteKeyB.IsChecked == true && Block0IncrementNever.IsChecked == true)
            {
                Block0DecrementNever.IsEnabled = true;
                Block0DecrementNever.IsChecked = true;
                Block0DecrementKeyB.IsEnabled = false;
                Block0DecrementKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteKeyB.IsChecked == true && Block0IncrementKeyB.IsChecked == true)
            {
                Block0DecrementKeyAB.IsEnabled = true;
                Block0DecrementKeyAB.IsChecked = true;
                Block0DecrementNever.IsEnabled = false;
                Block0DecrementKeyB.IsEnabled = false;
            }
            else if (Block0ReadKeyB.IsChecked == true && Block0WriteKeyB.IsChecked == true && Block0IncrementNever.IsChecked == true)
            {
                Block0DecrementNever.IsEnabled = true;
                Block0DecrementNever.IsChecked = true;
                Block0DecrementKeyB.IsEnabled = false;
                Block0DecrementKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyB.IsChecked == true && Block0WriteNever.IsChecked == true && Block0IncrementNever.IsChecked == true)
            {
                Block0DecrementNever.IsEnabled = true;
                Block0DecrementNever.IsChecked = true;
                Block0DecrementKeyB.IsEnabled = false;
                Block0DecrementKeyAB.IsEnabled = false;
            }

            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteKeyAB.IsChecked == true && Block0DecrementKeyAB.IsChecked == true)
            {
                Block0IncrementKeyAB.IsEnabled = true;
                Block0IncrementKeyAB.IsChecked = true;
                Block0IncrementKeyB.IsEnabled = false;
                Block0IncrementNever.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteNever.IsChecked == true && Block0DecrementNever.IsChecked == true)
            {
                Block0IncrementNever.IsEnabled = true;
                Block0IncrementNever.IsChecked = true;
                Block0IncrementKeyB.IsEnabled = false;
                Block0IncrementKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteKeyB.IsChecked == true && Block0DecrementNever.IsChecked == true)
            {
                Block0IncrementNever.IsEnabled = true;
                Block0IncrementNever.IsChecked = true;
                Block0IncrementKeyB.IsEnabled = false;
                Block0IncrementKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteKeyB.IsChecked == true && Block0DecrementKeyAB.IsChecked == true)
            {
                Block0IncrementKeyB.IsEnabled = true;
                Block0IncrementKeyB.IsChecked = true;
                Block0IncrementNever.IsEnabled = false;
                Block0IncrementKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0WriteNever.IsChecked == true && Block0DecrementKeyAB.IsChecked == true)
            {
                Block0IncrementNever.IsEnabled = true;
                Block0IncrementNever.IsChecked = true;
                Block0IncrementKeyB.IsEnabled = false;
                Block0IncrementKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyB.IsChecked == true && Block0WriteKeyB.IsChecked == true && Block0DecrementNever.IsChecked == true)
            {
                Block0IncrementNever.IsEnabled = true;
                Block0IncrementNever.IsChecked = true;
                Block0IncrementKeyB.IsEnabled = false;
                Block0IncrementKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyB.IsChecked == true && Block0WriteNever.IsChecked == true && Block0DecrementNever.IsChecked == true)
            {
                Block0IncrementNever.IsEnabled = true;
                Block0IncrementNever.IsChecked = true;
                Block0IncrementKeyB.IsEnabled = false;
                Block0IncrementKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0IncrementKeyAB.IsChecked == true && Block0DecrementKeyAB.IsChecked == true)
            {
                Block0WriteKeyAB.IsEnabled = true;
                Block0WriteKeyAB.IsChecked = true;
                Block0WriteKeyB.IsEnabled = false;
                Block0WriteNever.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0IncrementNever.IsChecked == true && Block0DecrementNever.IsChecked == true)
            {
                Block0WriteNever.IsEnabled = true;
                Block0WriteKeyB.IsEnabled = true;
                Block0WriteKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0IncrementKeyB.IsChecked == true && Block0DecrementKeyAB.IsChecked == true)
            {
                Block0WriteKeyB.IsEnabled = true;
                Block0WriteKeyB.IsChecked = true;
                Block0WriteKeyAB.IsEnabled = false;
                Block0WriteNever.IsEnabled = false;
            }
            else if (Block0ReadKeyAB.IsChecked == true && Block0IncrementNever.IsChecked == true && Block0DecrementKeyAB.IsChecked == true)
            {
                Block0WriteNever.IsEnabled = true;
                Block0WriteNever.IsChecked = true;
                Block0WriteKeyB.IsEnabled = false;
                Block0WriteKeyAB.IsEnabled = false;
            }
            else if (Block0ReadKeyB.IsChecked == true && Block0IncrementNever.IsChecked == true && Block0DecrementNever.IsChecked == true)
            {
                Block0WriteNever.IsEnabled = true;
                Block0WriteKeyB.IsEnabled = true;
                Block0WriteKeyAB.IsEnabled = false;
            }
            // Cleared only on the normal path, matching the two-button method.
            DisableEvent = false;
        }






    }
}
