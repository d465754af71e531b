/*
 * Exposes protocol parameters as selections: CID and DSI tables with selected pairs, FWI and FSCI
 * string lists, exchange data, and an index into a card list. Seven commands act on these,
 * including one that clears the list.
 */
using GALRENIA.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IISO14443_4Model
    {
        bool? ForceFreeing { get; set; }
        Dictionary<string, byte> CIDList { get; set; }
        KeyValuePair<string, byte> SelectedCID { get; set; }

        Dictionary<string, byte> DSIList { get; set; }
        KeyValuePair<string, byte> SelectedDSI { get; set; }
        /// <summary>
        /// SelectedDRI has no list of its own in this contract, unlike SelectedDSI.
        /// </summary>
        KeyValuePair<string, byte> SelectedDRI { get; set; }

        ObservableCollection<string> FWIList { get; set; }
        string SelectedFWI { get; set; }
        ObservableCollection<string> FSCIList { get; set; }
        string SelectedFSCI { get; set; }
        ObservableCollection<string> ExchangeDataList { get; set; }
        
        string SelectedExchangeData { get; set; }
        /// <summary>
        /// SelectedIdxActualPiccList is a plain int, so a negative or out-of-range value must be
        /// checked before it is used as an index.
        /// </summary>
        int SelectedIdxActualPiccList { get; set; }
        ICommand BtnClearListCommand { get; }
        ICommand Cmd_X_ISO14443_4_PresenceCheckCommand { get; }
        ICommand Cmd_X_ISO14443_4_RATS_PPSCommand { get; }
        ICommand Cmd_X_ISO14443_4_DeselectCommand { get; }
        ICommand Cmd_X_ISO14443_4_FreeCidCommand { get; }
        ICommand Cmd_X_ISO14443_4_InitCommand { get; }
        ICommand Cmd_X_ISO14443_4_ExchangeCommand { get; }
    }
}
