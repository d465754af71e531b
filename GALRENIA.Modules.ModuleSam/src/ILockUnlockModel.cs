/*
 * Declares the bindable state for locking or unlocking: three-state choices between Unlock and the
 * two lock forms, an ActivateAV2 option, a key-store container with its chosen item, key number
 * and version maps with their selections, and a max-chain-blocks list with its mask. Two commands
 * are exposed, one that runs the lock or unlock and one that changes the radio-button selection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public interface ILockUnlockModel
    {
        bool? Unlock { get; set; }
        bool? LockWithoutUnlockKey { get; set; }
        bool? LockWithUnlockKey { get; set; }

        bool? ActivateAV2 { get; set; }

        ObservableCollection<string> MaxChainBlocksList { get; set; }
        string SelectedMaxChainBlocks { get; set; }

        KeyStoreSwModelContainer KeyStoreModel { get; }

        IKeyStoreSWModel SelectedComboBoxItem { get; set; }

        /// <summary>
        /// Each map pairs a display string with a byte value. A selection is a KeyValuePair struct,
        /// so before anything is chosen it holds a null key and a value of 0, not null.
        /// </summary>
        Dictionary<string, byte> UnlockKeyNumbers { get; }
        KeyValuePair<string, byte> SelectedUnlockKeyNumber { get; set; }

        Dictionary<string, byte> UnlockKeyVersions { get; }
        KeyValuePair<string, byte> SelectedUnlockKeyVersion { get; set; }

        MaskType MaxChainBlockMask { get; set; }

        ICommand Cmd_SAM_LockUnlockCommand { get; }
        ICommand ChangeRadioButtonSelectionCommand { get; }
    }
}
