/*
 * Gathers the commands and bound values for ISO authentication: five get-only commands, a key
 * store container with a selected key typed from the KeyStore module, option lists paired with
 * selected strings, and several text fields. Each Selected* property is plain text, and nothing in
 * the interface ties it to the list it sits beside.
 */
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IISOAuthenticationModel
  {
    ICommand ChangeRadioButtonSelectionCommandMasterDFKey { get; }
    ICommand Cmd_DESISOGetChallengeCommand { get; }
    ICommand Cmd_DESISOAuthCommand { get; }
    ICommand Cmd_DESISOExternalAuthCommand { get; }
    ICommand Cmd_DESISOInternalAuthCommand { get; }

    #region Bindings

    KeyStoreSwModelContainer KeyStoreModelISO { get; set; }
    IKeyStoreSWModel SelectedKeyISO { get; set; }

    ObservableCollection<string> LengthRPICC1 { get; set; }
    string SelectedLengthRPICC1 { get; set; }

    string RPICC1GetChallenge { get; set; }

    bool? ISOAuthIsPICCMasterKey { get; set; }
    List<string> IsoAuthCardKeyNo { get; set; }
    string SelectedIsoAuthCardKeyNo { get; set; }
    ObservableCollection<string> CryptoAlgorithmType { get; set; }
    string SelectedCryptoAlgorithmType { get; set; }

    #region IsoInternalExtAuth

    /// <summary>
    /// The master and DF flags are independent nullable properties, and nothing here keeps them
    /// mutually exclusive.
    /// </summary>
    bool? MasterKeyISOIntExtAuth { get; set; }
    bool? DFKeyISOIntExtAuth { get; set; }

    List<string> ISOAuthIntExtCardKeyNo { get; set; }
    string SelectedISOAuthIntExtCardKeyNo { get; set; }

    string ISOAuthIntExtRPICC1 { get; set; }
    string ISOAuthIntExtRPCD12 { get; set; }

    ObservableCollection<string> RandomNoLen { get; set; }
    string SelectedRandomNoLen { get; set; }
    #endregion

    /// <summary>
    /// There are three separate extended-length flags, so the setting is held per command group
    /// rather than shared.
    /// </summary>
    bool? ExtendedLengthAPDUChkdAuth { get; set; }
    bool? ExtendedLengthAPDUChkdGetChallenge { get; set; }
    bool? ExtendedLengthAPDUChkdAuthenticate { get; set; }

    #endregion

  }
}
