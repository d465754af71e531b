/*
 * Declares the SL1 model contract, which is close to ISL1EV1Model without the EV1 parts. It has a
 * single block list and no MifareSpecialData grid, TMI buffer or TMI commands. Its commands use
 * the non-EV1 names and include a plain personalize command. The shape of option collections
 * paired with selections, nullable flags and a software key store is the same.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    public interface ISL1Model
    {
        List<string> PersonalizeList { get; set; }

        string SelectedPersonalize { get; set; }

        List<string> MifareBlockList { get; set; }

        string SelectedMifareBlock { get; set; }

        Dictionary<string, byte> KeyNumbers { get; }

        /// <summary>
        /// A KeyValuePair struct, so an empty selection reads as the default pair with a null key
        /// and 0.
        /// </summary>
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }

        Dictionary<string, byte> KeyVersionContainer { get; }

        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

        ObservableCollection<string> DivInputList { get; set; }

        string SelectedDivInput { get; set; }

        ObservableCollection<string> CAPSList { get; set; }

        string SelectedCAPS { get; set; }

        bool? DiversifyAuthentication { get; set; }

        bool? UseCAPS { get; set; }

        bool? HWKeyStore { get; set; }

        bool? SWKeyStore { get; set; }

        bool? Layer4Comm { get; set; }

        ObservableCollection<MifareData> MifareClassicData { get; set; }

        /// <summary>
        /// Non-generic IList, so each selected element has to be cast before use.
        /// </summary>
        IList SelectedMifareClassicData { get; set; }

        ObservableCollection<string> ValueList { get; set; }

        string SelectedValue { get; set; }
        
        /// <summary>
        /// Get-only, so only the selected key, not the container itself, can be changed through
        /// this interface.
        /// </summary>
        KeyStoreSwModelContainer KeyStoreModel { get; }

        IKeyStoreSWModel SelectedKey { get; set; }

        #region ICommands
        ICommand Cmd_MfpFirstAuthCommand { get; }

        ICommand Cmd_MfpFollowingAuthenticate { get; }
        
        ICommand Cmd_ResetAuthCommand { get; }

        /// <summary>
        /// Named Cmd_MfPersonalizeCommand here, while ISL1EV1Model has
        /// Cmd_MfpEv1PersonalizeCommand.
        /// </summary>
        ICommand Cmd_MfPersonalizeCommand { get; }

        ICommand Cmd_MfAuthCommand { get; }

        ICommand Cmd_MfReadCommand { get; }

        ICommand Cmd_MfWriteCommand { get; }

        ICommand Cmd_MfIncrementCommand { get; }

        ICommand Cmd_MfDecrementCommand { get; }

        ICommand Cmd_MfRestoreCommand { get; }

        ICommand Cmd_MfValueWriteCommand { get; }

        ICommand Cmd_MfTransferCommand { get; }

        ICommand Cmd_MfEditAC { get; }
        #endregion ICommands
    }
}
