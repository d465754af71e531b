/*
 * Declares the same kind of SL0 model contract as ISL0EV1Model, with option lists, selections,
 * nullable flags, a key store and a MifareData grid. It lacks the security and radio flags and
 * their commands, and its five commands use the non-EV1 names. Code written against one of the two
 * interfaces cannot use the other, because their command members are named differently.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    public interface ISL0Model
    {
        List<string> MifareBlockList { get; set; }

        string SelectedMifareBlock { get; set; }

        Dictionary<string, byte> KeyNumbers { get; }

        /// <summary>
        /// A KeyValuePair struct, so "nothing selected" shows up as the default pair with a null
        /// key and 0, never as null.
        /// </summary>
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }

        ObservableCollection<string> DivInputList { get; set; }

        string SelectedDivInput { get; set; }

        Dictionary<string, byte> KeyVersionContainer { get; }

        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

        ObservableCollection<string> CAPSList { get; set; }

        string SelectedCAPS { get; set; }

        /// <summary>
        /// Get-only here, so callers can read the container but not replace it; only SelectedKey
        /// can be changed.
        /// </summary>
        KeyStoreSwModelContainer KeyStoreModel { get; }

        IKeyStoreSWModel SelectedKey { get; set; }

        bool? DiversifyAuthentication { get; set; }

        bool? UseCAPS { get; set; }

        bool? HWKeyStore { get; set; }

        bool? SWKeyStore { get; set; }

        bool? Layer4Authentication { get; set; }

        ObservableCollection<MifareData> MifareData { get; set; }

        /// <summary>
        /// Generic List&lt;MifareData&gt;, so elements need no cast, unlike the IList selections in
        /// the SL1 to SL3 models.
        /// </summary>
        List<MifareData> SelectedMifareData { get; set; }

        #region ICommands
        ICommand Cmd_MfpFirstAuthCommand { get; }

        ICommand Cmd_MfpFollowingAuthenticate { get; }

        ICommand Cmd_ResetAuthCommand { get; }

        ICommand Cmd_MfpWritePersoCommand { get; }

        ICommand Cmd_MfpCommitPersoCommand { get; }
        #endregion ICommands
    }
}
