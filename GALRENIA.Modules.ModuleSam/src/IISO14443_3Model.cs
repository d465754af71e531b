/*
 * Holds the inputs for low-level card activation. These are request/wakeup and cascade tag tables,
 * ATQ, SAK and time filters, UID, an incomplete-bit count, and transparent exchange data. Each
 * table maps a label to a byte or a byte array and has a selected pair, and each string list has a
 * selected value. Six commands read these values. The three filter flags are nullable and stand
 * apart from the mask, value and SAK lists beside them.
 */
using GALRENIA.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IISO14443_3Model
    {
        bool? ApplyATQFilter { get; set; }
        bool? ApplySAKFilter { get; set; }
        bool? ApplyTimeFilter { get; set; }
        bool? UseIncompleteBytes { get; set; }

        Dictionary<string, byte> RequestWakeupTags { get; set; }
        KeyValuePair<string, byte> SelectedRequestWakeupTag { get; set; }
        /// <summary>
        /// CascadeTags maps labels to byte arrays. A selection taken from the table shares the same
        /// array, so its contents must not be changed in place.
        /// </summary>
        Dictionary<string, byte[]> CascadeTags { get; set; }
        KeyValuePair<string, byte[]> SelectedCascadeTag { get; set; }

        ObservableCollection<string> NumberOfCardsList { get; set; }
        string SelectedNumberOfCards { get; set; }

        ObservableCollection<string> TimeFilterList { get; set; }
        string SelectedTimeFilter { get; set; }

        /// <summary>
        /// Masks, values and SAK entries come in two numbered sets. Set 1 and set 2 are tied to
        /// each other only by their names.
        /// </summary>
        ObservableCollection<string> MaskList1 { get; set; }
        string SelectedMask1 { get; set; }
        ObservableCollection<string> MaskList2 { get; set; }
        string SelectedMask2 { get; set; }

        ObservableCollection<string> ValueList1 { get; set; }
        string SelectedValue1 { get; set; }
        ObservableCollection<string> ValueList2 { get; set; }
        string SelectedValue2 { get; set; }

        ObservableCollection<string> SAKList1 { get; set; }
        string SelectedSAK1 { get; set; }
        ObservableCollection<string> SAKList2 { get; set; }
        string SelectedSAK2 { get; set; }

        ObservableCollection<string> UIDList { get; set; }
        string SelectedUID { get; set; }

        /// <summary>
        /// IncompleteBitsList is a string list, so any range check on the bit count falls to the
        /// implementer.
        /// </summary>
        ObservableCollection<string> IncompleteBitsList { get; set; }
        string SelectedIncompleteBits { get; set; }

        ObservableCollection<string> ExchangeDataList { get; set; }
        string SelectedExchangeData { get; set; }

        ICommand Cmd_X_ISO14443_3_RequestA_WakeupCommand { get; }
        ICommand Cmd_X_ISO14443_3_AnticollisionSelectCommand { get; }
        ICommand Cmd_X_ISO14443_3_ActivateIdleCommand { get; }
        ICommand Cmd_X_ISO14443_3_ActivateWakeUpCommand { get; }
        ICommand Cmd_X_ISO14443_3_HaltACommand { get; }
        ICommand Cmd_X_ISO14443_3_TransparentExchangeCommand { get; }
    }
}
