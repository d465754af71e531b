/*
 * Collects what a key management view binds to: five get-only commands, a DESFireSecurityData
 * collection with a multi-item selection, and nullable flags for key settings, crypto choice, key
 * sets, diversification and master-key type. It also holds separate old and new key selections
 * typed from the KeyStore module.
 */
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IKeysAndKeySettingModel
  {
    ICommand Cmd_DESGetKeySettingsCommand { get; }
    ICommand Cmd_DESChangeKeySettingsCommand { get; }
    ICommand Cmd_DESGetKeyVerCommand { get; }
    ICommand Cmd_DESChangeKeyCommand { get; }
    ICommand Cmd_DESChangeKeyEV2Command { get; }

    ObservableCollection<DESFireSecurityData> DesSecurityData { get; set; }
    List<DESFireSecurityData> SelectedDesSecurityData { get; set; }

    //Key Settings
    bool? Config_Changeable { get; set; }
    bool? CreateDel_without_MKey { get; set; }
    bool? DirAccess_without_MKey { get; set; }
    bool? MKey_Changeable { get; set; }

    //Crypto Settings
    bool? Crypto3k3DesSelected { get; set; }
    /// <summary>
    /// The crypto choices are three independent nullable flags, and nothing in the interface keeps
    /// only one of them true.
    /// </summary>
    bool? Crypto2K3DesSelected { get; set; }
    bool? CryptoAesSelected { get; set; }

    string SelectedKeyAccessOption { get; set; }

    //Change Key
    List<string> ChangeKeyList { get; set; }
    string SelectedChangeKey { get; set; }

    //Change key set
    List<string> ChangeKeySetList { get; set; }
    string SelectedChangeKeySet { get; set; }
    bool? IsSecApIdChkdForKeySet { get; set; }
    bool? IsKeySetRtrvlChkd { get; set; }
    bool? IsckSecAppIdChecked { get; set; }

    #region KeyStoreModel namespace
    /// <summary>
    /// Old and new keys are separate selections, so they can differ; both use the KeyStore module's
    /// interface type.
    /// </summary>
    IKeyStoreSWModel SelectedKeyOld { get; set; }
    IKeyStoreSWModel SelectedKeyNew { get; set; }

    bool? DiversifyAuthenticationChangeKey { get; set; }
    bool? NewKeyDiversification { get; set; }

    bool? OldKeyDiversified { get; set; }

    bool? NewKeyDiversificationOneRound { get; set; }
    bool? OldKeyDiversifiedOneRound { get; set; }

    bool? DiversificationMethodMFP { get; set; }

    /// <summary>
    /// The diversification input options are an observable collection, and the choice is held as a
    /// separate string.
    /// </summary>
    ObservableCollection<string> DivInputListChangeKey { get; set; }
    string SelectedDivInputChangeKey { get; set; }

    KeyStoreSwModelContainer KeyStoreModel { get; set; }

    bool? IsMasterKeyChangeKey { get; set; }
    #endregion

    /// <summary>
    /// This flag is a separate property from IsSecApIdChkdForKeySet, so each keeps its own state.
    /// </summary>
    bool? IsSecApIdChkdForKeySetForChgKey { get; set; }

    // Master key
    bool? MasterKeyChangeDES { get; set; }
    bool? MasterKeyChange3K3DES { get; set; }
    bool? MasterKeyChangeAES { get; set; }
  }
}
