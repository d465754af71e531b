/*
 * Describes the bindable state and the single command for changing a key on the tag. An old key
 * and a new key are chosen from a key-store container, and a key slot is chosen from
 * ChangeKeyNumList. Nullable flags cover diversification, master-key use and hardware or software
 * store. Every old-side member has a new-side partner: key, diversified, one round, HW store, SW
 * store, number and version.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG424DNAChangeKeyModel
    {
        event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged;

        KeyStoreSwModelContainer KeyStoreModel { get; set; }
        IKeyStoreSWModel SelectedKeyOld { get; set; }
        IKeyStoreSWModel SelectedKeyNew { get; set; }
        List<string> ChangeKeyNumList { get; set; }
        string SelectedChangeKey { get; set; }
        bool? DiversifyAuthenticationChangeKey { get; set; }
        bool? NewKeyDiversification { get; set; }
        bool? OldKeyDiversified { get; set; }
        bool? NewKeyDiversificationOneRound { get; set; }
        bool? OldKeyDiversifiedOneRound { get; set; }
        bool? DiversificationMethodMFP { get; set; }
        ObservableCollection<string> DivInputListChangeKey { get; set; }
        string SelectedDivInputChangeKey { get; set; }
        bool? IsMasterKeyChangeKey { get; set; }
        bool? IsChangekeyEnable { get; set; }
        int CurrentKeyType { get; set; }
        bool? HWKeyStoreNew { get; set; }
        bool? SWKeyStoreNew { get; set; }
        bool? HWKeyStoreOld { get; set; }
        bool? SWKeyStoreOld { get; set; }
        /// <summary>
        /// Key numbers and versions are label/byte pairs. KeyValuePair is a struct, so an unset
        /// value is never null: it holds a null label and byte 0.
        /// </summary>
        KeyValuePair<string, byte> SelectedKeyNumberNew { get; set; }
        KeyValuePair<string, byte> SelectedKeyVersionNew { get; set; }
        KeyValuePair<string, byte> SelectedKeyNumberOld { get; set; }
        KeyValuePair<string, byte> SelectedKeyVersionOld { get; set; }
        ICommand Cmd_NTAG424DNAChangeKeyCommand { get; }
    }
}
