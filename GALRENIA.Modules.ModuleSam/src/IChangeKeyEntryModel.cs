using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using System.Windows;
using System.Windows.Resources;
using GALRENIA.Log;
using GALRENIA.Modules.ModuleSam.Core;
using BraviNor;

namespace GALRENIA.Modules.ModuleSam
{
/// <summary>
/// Contract for writing, reading and disabling a SAM key entry, with up to three key versions and a
/// set of configuration flags.
/// </summary>
public interface IChangeKeyEntryModel
{
    // The data source for Key Types drop list & Selected Key Type
    Dictionary<String, int> KeyTypes { get; set; }
    /// <summary>
    /// The int is the key type value; the string is what the list shows.
    /// </summary>
    KeyValuePair<String, int> SelectedKeyType { get; set; }

    // The data source for Key Numbers & Selected Key Number
    ObservableCollection<String> KeyNumbers { get; set; }
    String SelectedKeyNumber { get; set; }

    // The data source for Versions & Selected Version
    ObservableCollection<String> Versions { get; set; }
    /// <summary>
    /// One selected version per key slot, all taken from the same Versions list.
    /// </summary>
    String SelectedVersionKeyA { get; set; }
    String SelectedVersionKeyB { get; set; }
    String SelectedVersionKeyC { get; set; }

    // The data source for Key V CEK & Selected Key V CEK
    ObservableCollection<String> KeyVCEK { get; set; }
    String SelectedKeyVCEK { get; set; }

    // The data source for Key NO CEK & Selected Key NO CEK
    ObservableCollection<String> KeyNoCEK { get; set; }
    String SelectedKeyNoCEK { get; set; }

    // The data source for Reference No KUC & Selected Reference No KUC
    ObservableCollection<String> RefNoKUC { get; set; }
    String SelectedRefNoKUC { get; set; }

    // The data source for DF Key No & Selected DF Key No
    ObservableCollection<String> DFKeyNo { get; set; }
    String SelectedDFKeyNo { get; set; }

    // The data source for DF AID & Selected DF AID
    ObservableCollection<String> DFAID { get; set; }
    String SelectedDFAID { get; set; }

    // The data source for self key field
    ObservableCollection<String> KeyAList { get; set; }
    String SelectedKeyA { get; set; }
    ObservableCollection<String> KeyBList { get; set; }
    String SelectedKeyB { get; set; }
    ObservableCollection<String> KeyCList { get; set; }
    String SelectedKeyC { get; set; }
    /// <summary>
    /// Expected key length for the chosen key type; the key masks should agree with it.
    /// </summary>
    int NumberOfBytes { get; set; }
    /// <summary>
    /// Off when the chosen key type leaves no room for a third key, so Key C is neither shown nor
    /// sent.
    /// </summary>
    bool EnableDisableKeyC { get; set; }

    // Update Key A & B & C
    Nullable<bool> UpdateKeyA { get; set; }
    Nullable<bool> UpdateKeyB { get; set; }
    Nullable<bool> UpdateKeyC { get; set; }

    // Update DF Key & AID & Update DF Key & AID & Update Configuration Set & CEK number & CEK version & KUC reference number
    Nullable<bool> UpdateDFKeyAndAID { get; set; }
    Nullable<bool> UpdateCEKnumberAndVersion { get; set; }
    Nullable<bool> UpdateReferenceNumberKUC { get; set; }
    Nullable<bool> UpdateConfigurationSet { get; set; }

    //Additional entries
    Nullable<bool> SenderVersionSeparately { get; set; }
    Nullable<bool> DisableGenerateMAC { get; set; }
    Nullable<bool> DisableVerifyMAC { get; set; }
    Nullable<bool> DisableEncryption { get; set; }
    Nullable<bool> DisableDecryption { get; set; }
    Nullable<bool> DisableChangeKey { get; set; }
    Nullable<bool> EnableHostAuthentication { get; set; }
    Nullable<bool> DisableKeyEntry { get; set; }
    Nullable<bool> KeepInitVector { get; set; }
    Nullable<bool> CryptoWithSecretKey { get; set; }
    Nullable<bool> AllowDumpSession { get; set; }
    Nullable<bool> HigherCommandSecurityLevel { get; set; }
    Nullable<bool> AllowDumpSecret { get; set; }
    Nullable<bool> DiversifiedUseOnly { get; set; }
    /// <summary>
    /// Chooses a plain key update for the change command.
    /// </summary>
    Nullable<bool> PlainKeyUpdate { get; set; }
    // SAM UID field
    ObservableCollection<String> SamUidList { get; set; }
    String SelectedSamUid { get; set; }
    // Group
    Nullable<bool> Host { get; set; }
    Nullable<bool> PICC { get; set; }
    Nullable<bool> OfflineChange { get; set; }
    Nullable<bool> OfflineCypto { get; set; }

    // input Pattern mask
    MaskType KeyAMask { get; set; }
    MaskType KeyBMask { get; set; }
    MaskType KeyCMask { get; set; }
    MaskType DFAIDMask { get; set; }

    // Provides the COMMAND property for command "ChangeKey"
    ICommand Cmd_SAM_ChangeKeyEntryCommand
    {
        get;
    }

    //Provides the COMMAND property for command "GetKeyEntry"
    ICommand Cmd_SAM_GetKeyEntryCommand
    {
        get;
    }

    /// <summary>
    /// Acts on the selected key entry number.
    /// </summary>
    ICommand Cmd_SAM_DisableKeyEntryCommand
    {
        get;
    }
    
    // Provides COMMAND property used for EventHandler
    ICommand ChangeRadioButtonSelectionCommand
    {
        get;
    }

    }

}
