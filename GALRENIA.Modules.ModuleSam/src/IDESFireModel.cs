/*
 * Declares the state and commands a DESFire-style view model must expose, and holds no behaviour
 * itself. The state is three-state flags, label-to-byte tables each paired with a selected entry,
 * and editable string histories each with an input mask. Four operation commands and five
 * radio-button commands act on that state. Each Dictionary<string, byte> is paired with a
 * KeyValuePair selection, so the display label and the byte value travel together. The implementer
 * builds the state and decides how each command reads the current selections.
 */
using GALRENIA.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IDESFireModel
    {
        /// <summary>
        /// Nullable booleans have three states. Null means neither checked nor cleared, so every
        /// reader must handle null apart from false.
        /// </summary>
        bool? ChangeMasterKey { get; set; }
        bool? SelectionByKeyEntryNumber { get; set; }
        bool? SelectionByDESFireKeyNumber { get; set; }
        bool? CMACDiv { get; set; }
        bool? CMACDivEnabled { get; set; }
        bool? DiversifyCurrentKey { get; set; }
        bool? DiversifyUsingEncryptionRoundsEnabled { get; set; }
        bool? DiversifyUsingTWOEncryptionRounds { get; set; }
        bool? DiversifyUsingONEEncryptionRounds { get; set; }
        bool? DiversifyNewKey { get; set; }
        bool? DiversifyUsingEncryptionRounds1Enabled { get; set; }
        bool? DiversifyUsingTWOEncryptionRounds1 { get; set; }
        bool? DiversifyUsingONEEncryptionRounds1 { get; set; }
        bool? Plain { get; set; }
        bool? Encrypted { get; set; }
        bool? MACed { get; set; }
        bool? Plain2 { get; set; }
        bool? MACed2 { get; set; }
        bool? Encrypted2 { get; set; }

        /// <summary>
        /// Each string list is a history the user can pick from or type into. The Selected string
        /// holds the current text, and the matching MaskType constrains what may be entered.
        /// </summary>
        ObservableCollection<string> DivInputList { get; set; }
        string SelectedDivInput { get; set; }
        MaskType DivInputMask { get; set; }

        Dictionary<string, byte> DESFireKeyNoList { get; set; }
        /// <summary>
        /// KeyValuePair is a struct, so an unset selection is the default pair with a null Key and
        /// a Value of 0. By value alone, that looks the same as a real entry mapped to 0, so check
        /// the Key.
        /// </summary>
        KeyValuePair<string, byte> SelectedDESFireKeyNo { get; set; }
        /// <summary>
        /// These four tables have no setter. The implementer fills them, and a consumer can change
        /// only the matching selection, not replace the table.
        /// </summary>
        Dictionary<string, byte> CurrentKeyNumbers { get; }
        KeyValuePair<string, byte> SelectedCurrentKeyNumber { get; set; }
        Dictionary<string, byte> CurrentKeyVersions { get; }
        KeyValuePair<string, byte> SelectedCurrentKeyVersion { get; set; }
        Dictionary<string, byte> NewKeyNumbers { get; }
        KeyValuePair<string, byte> SelectedNewKeyNumber { get; set; }
        Dictionary<string, byte> NewKeyVersions { get; }
        KeyValuePair<string, byte> SelectedNewKeyVersion { get; set; }
        Dictionary<string, byte> ISOModeList { get; set; }
        KeyValuePair<string, byte> SelectedISOMode { get; set; }

        Dictionary<string, byte> StartAtList { get; set; }
        KeyValuePair<string, byte> SelectedStartAt { get; set; }

        Dictionary<string, byte> BytesToReadList { get; set; }
        KeyValuePair<string, byte> SelectedBytesToRead { get; set; }

        /// <summary>
        /// Template tables map a label to a byte array rather than a single byte. A selection taken
        /// from the table holds the same array reference, so changing its bytes changes the table
        /// entry too.
        /// </summary>
        Dictionary<string, byte[]> ReadXTemplateList { get; set; }
        KeyValuePair<string, byte[]> SelectedReadXTemplate { get; set; }
        Dictionary<string, byte[]> WriteXTemplateList { get; set; }
        KeyValuePair<string, byte[]> SelectedWriteXTemplate { get; set; }

        ObservableCollection<string> WriteXDataList { get; set; }
        string SelectedWriteXData { get; set; }
        MaskType WriteXDataMask { get; set; }
        ObservableCollection<string> ReadXDataList { get; set; }
        string SelectedReadXData { get; set; }
        MaskType ReadXDataMask { get; set; }

        ICommand Cmd_DESFireWriteXCommand { get; }
        ICommand Cmd_DESFireChangeKeyPICCCommand { get; }
        ICommand Cmd_DESFireAuthenticatePICCCommand { get; }
        ICommand Cmd_DESFireReadXCommand { get; }

        /// <summary>
        /// The numbered radio-button commands carry no parameter type in this contract. Which
        /// option group each one switches is decided by the implementer.
        /// </summary>
        ICommand ChangeRadioButtonSelectionCommand3 { get; }
        ICommand ChangeRadioButtonSelectionCommand4 { get; }
        ICommand ChangeRadioButtonSelectionCommand5 { get; }
        ICommand ChangeRadioButtonSelectionCommand6 { get; }
        ICommand ChangeRadioButtonSelectionCommand7 { get; }
    }
}
