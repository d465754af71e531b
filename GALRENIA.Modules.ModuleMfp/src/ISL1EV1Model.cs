/*
 * Declares what an SL1 EV1 model offers: a personalization choice, two separate block lists, key
 * number and version lookups, diversification and CAPS inputs, and two MifareData grids. It also
 * exposes value entry, a software key store and a TMI buffer string. Its commands cover EV1
 * authentication, personalization, the Mf block and value operations, access-condition editing,
 * and switching TMI collection on and off.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    public interface ISL1EV1Model
    {
        List<string> PersonalizeList { get; set; }

        string SelectedPersonalize { get; set; }

        List<string> MifareBlockList { get; set; }

        string SelectedMifareBlock { get; set; }

        /// <summary>
        /// A second block list with its own selection, independent of MifareBlockList, so two
        /// different blocks can be chosen at once.
        /// </summary>
        List<string> MifareBlockList_MFP { get; set; }

        string SelectedMifareBlock_MFP { get; set; }

        Dictionary<string, byte> KeyNumbers { get; }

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
        
        /// <summary>
        /// Named Layer4Comm here, not Layer4Authentication as in the SL0 models, so shared code
        /// cannot reach both through one member name.
        /// </summary>
        bool? Layer4Comm { get; set; }

        ObservableCollection<MifareData> MifareClassicData { get; set; }

        /// <summary>
        /// Non-generic IList, so readers have to cast each element to MifareData themselves.
        /// </summary>
        IList SelectedMifareClassicData { get; set; }

        ObservableCollection<MifareData> MifareSpecialData { get; set; }

        IList SelectedMifareSpecialData { get; set; }

        ObservableCollection<string> ValueList { get; set; }

        string SelectedValue { get; set; }

        KeyStoreSwModelContainer KeyStoreModel { get; }

        IKeyStoreSWModel SelectedKey { get; set; }

        /// <summary>
        /// Held as a plain string; turning it into bytes, if needed, is left to the implementer.
        /// </summary>
        string TMIBufferVal { get; set; }
        
        #region ICommands
        ICommand Cmd_MfpEv1FirstAuthCommand { get; }

        ICommand Cmd_MfpEv1FollowingAuthenticate { get; }

        ICommand Cmd_ResetAuthCommand { get; }

        ICommand Cmd_MfpEv1PersonalizeCommand { get; }

        ICommand Cmd_MfAuthCommand { get; }

        ICommand Cmd_MfReadCommand { get; }

        ICommand Cmd_MfWriteCommand { get; }

        ICommand Cmd_MfIncrementCommand { get; }

        ICommand Cmd_MfDecrementCommand { get; }

        ICommand Cmd_MfRestoreCommand { get; }

        ICommand Cmd_MfValueWriteCommand { get; }

        ICommand Cmd_MfTransferCommand { get; }

        ICommand Cmd_MfEditAC { get; }
        
        /// <summary>
        /// A separate command each for activating and deactivating TMI collection, rather than one
        /// toggle.
        /// </summary>
        ICommand Cmd_ActTMIColCommand { get; }

        ICommand Cmd_DeActTMIColCommand { get; }
        #endregion ICommands
    }
}
