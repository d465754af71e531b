/*
 * Keeps the Block2 access-condition options of the AccessConditions view consistent with one
 * another. The options are grouped by read, write, increment and decrement, each with KeyAB, KeyB
 * and Never choices, though only KeyAB and KeyB are tested for read. Block2TwoButtonsClickOptions
 * works from the read choice plus one other checked choice. Block2ThreeButtonsClickOptions works
 * from the read choice plus two others. Each method walks an else-if chain, and only the first
 * matching combination runs. It then checks the choices that combination forces and sets IsEnabled
 * on the rest. Both methods raise DisableEvent for the whole update and lower it at the end.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for AccessConditions.xaml
    /// </summary>
    public partial class AccessConditions
    {
        #region Block2 handlers
        /// <summary>
        /// Handles the case where the read choice and one further group are set. The chain tests
        /// read+write pairs first, then read+increment, then read+decrement, so the write choice
        /// wins whenever it matches. If no combination matches, only DisableEvent is touched.
        /// IsEnabled values are only ever overwritten, never reset first. A control this method
        /// does not mention keeps whatever enabled state an earlier call left on it.
        /// </summary>
        private void Block2TwoButtonsClickOptions()
        {
            // Raised before any IsChecked assignment below, because setting IsChecked on a toggle
            // control raises its Checked event while these programmatic changes are being made.
            DisableEvent = true;

            #region block2
            // IsChecked is a nullable bool, so the == true tests treat both false and null as
            // unchecked. Example: read KeyAB with write KeyAB forces increment and decrement to
            // KeyAB. It disables the Never and KeyB choices in the write, increment and decrement
            // groups, leaving only the KeyAB choice selectable in each.
            if (Block2ReadKeyAB.IsChecked == true && Block2WriteKeyAB.IsChecked == true)
            {
                Block2IncrementKeyAB.IsEnabled = true;
                Block2IncrementKeyAB.IsChecked = true;
                Block2DecrementKeyAB.IsEnabled = true;
                Block2DecrementKeyAB.IsChecked = true;

                Block2WriteNever.IsEnabled = false;
                Block2WriteKeyB.IsEnabled = false;

                Block2IncrementNever.IsEnabled = false;
                Block2IncrementKeyB.IsEnabled = false;

                Block2DecrementNever.IsEnabled = false;
                Block2DecrementKeyB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2WriteNever.IsChecked == true)
            {
                // Increment is forced to Never. Decrement gets both KeyAB and Never enabled but
                // neither checked, so the user still picks between them; only decrement KeyB is
                // shut off.
                Block2IncrementNever.IsEnabled = true;
                Block2IncrementNever.IsChecked = true;
                Block2DecrementKeyAB.IsEnabled = true;
                Block2DecrementNever.IsEnabled = true;

                Block2WriteKeyAB.IsEnabled = false;
                Block2WriteKeyB.IsEnabled = false;

                Block2IncrementKeyAB.IsEnabled = false;
                Block2IncrementKeyB.IsEnabled = false;

                Block2DecrementKeyB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2WriteKeyB.IsChecked == true)
            {
                // Nothing is checked or enabled in this branch. The listed choices are only
                // disabled, so increment KeyB, increment Never, decrement KeyAB and decrement
                // Never keep their enabled state from earlier calls.
                Block2WriteKeyAB.IsEnabled = false;
                Block2WriteNever.IsEnabled = false;
                Block2IncrementKeyAB.IsEnabled = false;
                Block2DecrementKeyB.IsEnabled = false;
            }
            else if (Block2ReadKeyB.IsChecked == true && Block2WriteKeyB.IsChecked == true)
            {
                // With read limited to KeyB and write KeyB, increment and decrement are forced to
                // Never. Every KeyAB and KeyB choice in those two groups is disabled, as is every
                // write choice except KeyB.
                Block2IncrementNever.IsEnabled = true;
                Block2IncrementNever.IsChecked = true;
                Block2DecrementNever.IsEnabled = true;
                Block2DecrementNever.IsChecked = true;

                Block2WriteKeyAB.IsEnabled = false;
                Block2WriteNever.IsEnabled = false;

                Block2IncrementKeyB.IsEnabled = false;
                Block2IncrementKeyAB.IsEnabled = false;

                Block2DecrementKeyB.IsEnabled = false;
                Block2DecrementKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyB.IsChecked == true && Block2WriteNever.IsChecked == true)
            {
                // Same outcome as the read KeyB with write KeyB branch, except that write KeyB is
                // disabled here instead of write Never.
                Block2IncrementNever.IsEnabled = true;
                Block2IncrementNever.IsChecked = true;
                Block2DecrementNever.IsEnabled = true;
                Block2DecrementNever.IsChecked = true;

                Block2WriteKeyAB.IsEnabled = false;
                Block2WriteKeyB.IsEnabled = false;

                Block2IncrementKeyB.IsEnabled = false;
                Block2IncrementKeyAB.IsEnabled = false;

                Block2DecrementKeyB.IsEnabled = false;
                Block2DecrementKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2IncrementKeyAB.IsChecked == true)
            {
                // Reached only when no read+write pair matched earlier, so here the increment
                // choice drives the rest. Increment KeyAB forces both write and decrement to
                // KeyAB.
                Block2WriteKeyAB.IsEnabled = true;
                Block2WriteKeyAB.IsChecked = true;
                Block2DecrementKeyAB.IsEnabled = true;
                Block2DecrementKeyAB.IsChecked = true;

                Block2IncrementNever.IsEnabled = false;
                Block2IncrementKeyB.IsEnabled = false;

                Block2WriteNever.IsEnabled = false;
                Block2WriteKeyB.IsEnabled = false;

                Block2DecrementNever.IsEnabled = false;
                Block2DecrementKeyB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2IncrementNever.IsChecked == true)
            {
                // Like the read KeyAB with write KeyB branch, this only disables. The write KeyB,
                // write Never and decrement choices are left as they were.
                Block2WriteKeyAB.IsEnabled = false;
                Block2DecrementKeyB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2IncrementKeyB.IsChecked == true)
            {
                // Example: read KeyAB with increment KeyB checks write KeyB and decrement KeyAB.
                // The other write and decrement choices are disabled, while the increment group is
                // not touched.
                Block2WriteKeyB.IsEnabled = true;
                Block2WriteKeyB.IsChecked = true;
                Block2DecrementKeyAB.IsEnabled = true;
                Block2DecrementKeyAB.IsChecked = true;

                Block2WriteKeyAB.IsEnabled = false;
                Block2WriteNever.IsEnabled = false;

                Block2DecrementNever.IsEnabled = false;
                Block2DecrementKeyB.IsEnabled = false;
            }
            else if (Block2ReadKeyB.IsChecked == true && Block2IncrementNever.IsChecked == true)
            {
                // Decrement is forced to Never. Write KeyB and write Never both stay selectable,
                // with neither checked by this branch.
                Block2DecrementNever.IsEnabled = true;
                Block2DecrementNever.IsChecked = true;
                Block2WriteKeyB.IsEnabled = true;
                Block2WriteNever.IsEnabled = true;

                Block2WriteKeyAB.IsEnabled = false;
                Block2DecrementKeyB.IsEnabled = false;
                Block2DecrementKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2DecrementKeyAB.IsChecked == true)
            {
                // The only branch that enables every write and increment choice. It checks
                // nothing, so it reopens options that earlier calls may have disabled.
                Block2WriteKeyB.IsEnabled = true;
                Block2WriteNever.IsEnabled = true;
                Block2WriteKeyAB.IsEnabled = true;
                Block2IncrementKeyAB.IsEnabled = true;
                Block2IncrementKeyB.IsEnabled = true;
                Block2IncrementNever.IsEnabled = true;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2DecrementNever.IsChecked == true)
            {
                // Increment is forced to Never, and write is narrowed to KeyB or Never, neither
                // one checked.
                Block2IncrementNever.IsEnabled = true;
                Block2IncrementNever.IsChecked = true;
                Block2WriteKeyB.IsEnabled = true;
                Block2WriteNever.IsEnabled = true;

                Block2WriteKeyAB.IsEnabled = false;
                Block2IncrementKeyAB.IsEnabled = false;
                Block2IncrementKeyB.IsEnabled = false;
            }
            else if (Block2ReadKeyB.IsChecked == true && Block2DecrementNever.IsChecked == true)
            {
                // Write KeyB and Never are enabled only after the increment group is narrowed; the
                // order within this branch does not change the result.
                Block2IncrementNever.IsEnabled = true;
                Block2IncrementNever.IsChecked = true;

                Block2IncrementKeyAB.IsEnabled = false;
                Block2IncrementKeyB.IsEnabled = false;
                Block2WriteKeyB.IsEnabled = true;
                Block2WriteNever.IsEnabled = true;

                Block2WriteKeyAB.IsEnabled = false;
            }

            #endregion

            // Lowered only once the chosen branch has finished all of its IsChecked and IsEnabled
            // assignments.
            DisableEvent = false;
        }
        /// <summary>
        /// Handles the case where the read choice and two further groups are set, and decides the
        /// one group that remains. The chain tests read+write+increment first, which sets
        /// decrement. Next come read+write+decrement, which set increment, and last
        /// read+increment+decrement, which set write. If no combination matches, only DisableEvent
        /// changes.
        /// </summary>
        private void Block2ThreeButtonsClickOptions()
        {
            DisableEvent = true;

            #region block2
            if (Block2ReadKeyAB.IsChecked == true && Block2WriteKeyAB.IsChecked == true && Block2IncrementKeyAB.IsChecked == true)
            {
                // Example: read KeyAB, write KeyAB and increment KeyAB check decrement KeyAB. The
                // other two decrement choices are disabled, so KeyAB is the only one selectable.
                Block2DecrementKeyAB.IsEnabled = true;
                Block2DecrementKeyAB.IsChecked = true;
                Block2DecrementKeyB.IsEnabled = false;
                Block2DecrementNever.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2WriteNever.IsChecked == true && Block2IncrementNever.IsChecked == true)
            {
                // Both decrement KeyAB and Never stay enabled, with neither checked, so the user
                // chooses; only decrement KeyB is disabled.
                Block2DecrementKeyAB.IsEnabled = true;
                Block2DecrementKeyB.IsEnabled = false;
                Block2DecrementNever.IsEnabled = true;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2WriteKeyB.IsChecked == true && Block2IncrementNever.IsChecked == true)
            {
                // Here and in the next two branches, a write KeyB or write Never choice paired
                // with increment Never forces decrement to Never.
                Block2DecrementNever.IsEnabled = true;
                Block2DecrementNever.IsChecked = true;
                Block2DecrementKeyB.IsEnabled = false;
                Block2DecrementKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2WriteKeyB.IsChecked == true && Block2IncrementKeyB.IsChecked == true)
            {
                Block2DecrementKeyAB.IsEnabled = true;
                Block2DecrementKeyAB.IsChecked = true;
                Block2DecrementNever.IsEnabled = false;
                Block2DecrementKeyB.IsEnabled = false;
            }
            else if (Block2ReadKeyB.IsChecked == true && Block2WriteKeyB.IsChecked == true && Block2IncrementNever.IsChecked == true)
            {
                Block2DecrementNever.IsEnabled = true;
                Block2DecrementNever.IsChecked = true;
                Block2DecrementKeyB.IsEnabled = false;
                Block2DecrementKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyB.IsChecked == true && Block2WriteNever.IsChecked == true && Block2IncrementNever.IsChecked == true)
            {
                Block2DecrementNever.IsEnabled = true;
                Block2DecrementNever.IsChecked = true;
                Block2DecrementKeyB.IsEnabled = false;
                Block2DecrementKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2WriteKeyAB.IsChecked == true && Block2DecrementKeyAB.IsChecked == true)
            {
                // From here the write and decrement choices decide the increment group. Write
                // KeyAB with decrement KeyAB forces increment KeyAB.
                Block2IncrementKeyAB.IsEnabled = true;
                Block2IncrementKeyAB.IsChecked = true;
                Block2IncrementKeyB.IsEnabled = false;
                Block2IncrementNever.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2WriteNever.IsChecked == true && Block2DecrementNever.IsChecked == true)
            {
                Block2IncrementNever.IsEnabled = true;
                Block2IncrementNever.IsChecked = true;
                Block2IncrementKeyB.IsEnabled = false;
                Block2IncrementKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2WriteKeyB.IsChecked == true && Block2DecrementNever.IsChecked == true)
            {
                // Any decrement Never here, whatever write KeyB or Never is paired with it, forces
                // increment to Never and disables the other increment choices.
                Block2IncrementNever.IsEnabled = true;
                Block2IncrementNever.IsChecked = true;
                Block2IncrementKeyB.IsEnabled = false;
                Block2IncrementKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2WriteKeyB.IsChecked == true && Block2DecrementKeyAB.IsChecked == true)
            {
                // Example: read KeyAB, write KeyB and decrement KeyAB check increment KeyB, then
                // disable increment Never and increment KeyAB.
                Block2IncrementKeyB.IsEnabled = true;
                Block2IncrementKeyB.IsChecked = true;
                Block2IncrementNever.IsEnabled = false;
                Block2IncrementKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2WriteNever.IsChecked == true && Block2DecrementKeyAB.IsChecked == true)
            {
                Block2IncrementNever.IsEnabled = true;
                Block2IncrementNever.IsChecked = true;
                Block2IncrementKeyB.IsEnabled = false;
                Block2IncrementKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyB.IsChecked == true && Block2WriteKeyB.IsChecked == true && Block2DecrementNever.IsChecked == true)
            {
                Block2IncrementNever.IsEnabled = true;
                Block2IncrementNever.IsChecked = true;
                Block2IncrementKeyB.IsEnabled = false;
                Block2IncrementKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyB.IsChecked == true && Block2WriteNever.IsChecked == true && Block2DecrementNever.IsChecked == true)
            {
                Block2IncrementNever.IsEnabled = true;
                Block2IncrementNever.IsChecked = true;
                Block2IncrementKeyB.IsEnabled = false;
                Block2IncrementKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2IncrementKeyAB.IsChecked == true && Block2DecrementKeyAB.IsChecked == true)
            {
                // From here the increment and decrement choices decide the write group. Increment
                // KeyAB with decrement KeyAB forces write KeyAB.
                Block2WriteKeyAB.IsEnabled = true;
                Block2WriteKeyAB.IsChecked = true;
                Block2WriteKeyB.IsEnabled = false;
                Block2WriteNever.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2IncrementNever.IsChecked == true && Block2DecrementNever.IsChecked == true)
            {
                // Write KeyB and Never both remain open and unchecked; only write KeyAB is
                // disabled.
                Block2WriteNever.IsEnabled = true;
                Block2WriteKeyB.IsEnabled = true;
                Block2WriteKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2IncrementKeyB.IsChecked == true && Block2DecrementKeyAB.IsChecked == true)
            {
                // Increment KeyB with decrement KeyAB forces write KeyB and disables the other two
                // write choices.
                Block2WriteKeyB.IsEnabled = true;
                Block2WriteKeyB.IsChecked = true;
                Block2WriteKeyAB.IsEnabled = false;
                Block2WriteNever.IsEnabled = false;
            }
            else if (Block2ReadKeyAB.IsChecked == true && Block2IncrementNever.IsChecked == true && Block2DecrementKeyAB.IsChecked == true)
            {
                // Increment Never with decrement KeyAB forces write Never, unlike the decrement
                // Never case above, which leaves write open.
                Block2WriteNever.IsEnabled = true;
                Block2WriteNever.IsChecked = true;
                Block2WriteKeyB.IsEnabled = false;
                Block2WriteKeyAB.IsEnabled = false;
            }
            else if (Block2ReadKeyB.IsChecked == true && Block2IncrementNever.IsChecked == true && Block2DecrementNever.IsChecked == true)
            {
                // Same result as the read KeyAB with increment Never and decrement Never branch,
                // applied when read is KeyB.
                Block2WriteNever.IsEnabled = true;
                Block2WriteKeyB.IsEnabled = true;
                Block2WriteKeyAB.IsEnabled = false;
            }
            #endregion

            // Lowered after the chosen branch has finished, just as the two-button handler does.
            DisableEvent = false;
        }
        #endregion
    }
}
