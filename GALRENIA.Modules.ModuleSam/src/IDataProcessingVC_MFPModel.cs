/*
 * Gathers the inputs for virtual-card and proximity-check commands. These are two nullable option
 * flags, several string histories each with a selection and a mask, and get-only key number and
 * key version tables with selected entries. Four commands consume these values, and this contract
 * fixes only their shape, not the order in which they run.
 */
using GALRENIA.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IDataProcessingVC_MFPModel
    {
        bool? UsePcdCaps { get; set; }
        bool? DiversifyAuthentication { get; set; }

        ObservableCollection<string> PcdCapsList { get; set; }
        string SelectedPcdCaps { get; set; }
        MaskType PcdCapsMask { get; set; }

        ObservableCollection<string> DataList { get; set; }
        string SelectedData { get; set; }
        MaskType DataMask { get; set; }

        /// <summary>
        /// KeyNumbers and KeyVersions have no setter, so their contents come from the implementer.
        /// An unmade selection is the default pair, with a null Key and a Value of 0.
        /// </summary>
        Dictionary<string, byte> KeyNumbers { get; }
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }
        Dictionary<string, byte> KeyVersions { get; }
        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

        ObservableCollection<string> RndQList { get; set; }
        string SelectedRndQ { get; set; }
        MaskType RndQMask { get; set; }

        ObservableCollection<string> DivInputList { get; set; }
        string SelectedDivInput { get; set; }
        MaskType DivInputMask { get; set; }

        ObservableCollection<string> PpseList { get; set; }
        string SelectedPpse { get; set; }
        MaskType PpseMask { get; set; }

        ObservableCollection<string> RndRCList { get; set; }
        /// <summary>
        /// SelectedRndRc differs in letter case from RndRCList and RndRCMask, so bindings must
        /// match each name exactly.
        /// </summary>
        string SelectedRndRc { get; set; }
        MaskType RndRCMask { get; set; }

        ObservableCollection<string> MACList { get; set; }
        string SelectedMAC { get; set; }
        MaskType MACMask { get; set; }

        ICommand Cmd_SAM_VirtualCardSupportMfpCommand { get; }
        ICommand Cmd_SAM_SelectVirtualCardMfp { get; }
        ICommand VPC1_MFPCommand { get; }
        ICommand VPC2_MFPCommand { get; }
    }
}
