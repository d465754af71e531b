/*
 * Declares the bindable state for MIFARE Classic operations. It has block, key number, key
 * version, value, UID and access-condition selections, MifareData rows with a multi-item IList
 * selection, and diversification options. The commands run authentication with key A or B, read,
 * write, increment, decrement, restore and value write, the combined authenticate-and-read or
 * authenticate-and-write steps, and change key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IMifareClassicModel
    {
        /// <summary>
        /// MifareBlockList and the other lists below have setters and can be replaced as a whole,
        /// while KeyNumbers and KeyVersions are get-only. Each selection is a KeyValuePair, so with
        /// nothing chosen it holds a null key and 0.
        /// </summary>
        Dictionary<string, byte> MifareBlockList { get; set; }
        KeyValuePair<string, byte> SelectedMifareBlock { get; set; }

        Dictionary<string, byte> KeyNumbers { get; }
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }

        Dictionary<string, byte> KeyVersions { get; }
        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

        ObservableCollection<MifareData> MifareClassicData { get; set; }
        IList SelectedMifareClassicData { get; set; }

        ObservableCollection<string> ValueList { get; set; }
        string SelectedValue { get; set; }

        ObservableCollection<string> MifareUidList { get; set; }
        string SelectedMifareUid { get; set; }

        ObservableCollection<string> AccessConditionList { get; set; }
        string SelectedAccessCondition { get; set; }

        Dictionary<string, byte> KeyNrList { get; set; }
        KeyValuePair<string, byte> SelectedKeyNr { get; set; }

        /// <summary>
        /// Key A and key B take their versions from separate maps, so each can have its own version
        /// selected during a key change.
        /// </summary>
        Dictionary<string, byte> KeyVersionAList { get; set; }
        KeyValuePair<string, byte> SelectedKeyVersionA { get; set; }

        Dictionary<string, byte> KeyVersionBList { get; set; }
        KeyValuePair<string, byte> SelectedKeyVersionB { get; set; }

        Dictionary<string, byte> DivBlockList { get; set; }
        KeyValuePair<string, byte> SelectedDivBlock { get; set; }

        /// <summary>
        /// Diversify, DiversifyKeyA and DiversifyKeyB are independent three-state flags, so any
        /// combination, including null, can be set.
        /// </summary>
        bool? Diversify { get; set; }
        bool? DiversifyKeyA { get; set; }
        bool? DiversifyKeyB { get; set; }

        bool? UseUL_MFWrite { get; set; }

        ICommand Cmd_MfAuthenticateACommand { get; }
        ICommand Cmd_MfAuthenticateBCommand { get; }
        ICommand Cmd_MfReadCommand { get; }
        ICommand Cmd_MfWriteCommand { get; }
        ICommand Cmd_MfIncrementCommand { get; }
        ICommand Cmd_MfDecrementCommand { get; }
        ICommand Cmd_MfRestoreCommand { get; }
        ICommand Cmd_MfValueWriteCommand { get; }

        /// <summary>
        /// These commands cover authentication and the following read or write in one binding,
        /// alongside the separate single-step commands above.
        /// </summary>
        ICommand Cmd_MfAuthenticateAReadCommand { get; }
        ICommand Cmd_MfAuthenticateBReadCommand { get; }

        ICommand Cmd_MfAuthenticateAWriteCommand { get; }
        ICommand Cmd_MfAuthenticateBWriteCommand { get; }

        ICommand Cmd_MfChangeKeyCommand { get; }
    }
}
