/*
 * Declares the bindable state for MIFARE Plus virtual-card work. It pairs PCD caps, data, VCIID,
 * diversification input, block count, RndRC and MAC lists with selected entries and MaskType
 * settings, and adds key number and version maps. Three commands cover virtual-card support,
 * selecting a virtual card and the proximity check.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IMFP_VCModel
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
        /// KeyNumbers and KeyVersions have getters only, so the dictionary reference cannot be
        /// swapped through this interface, though its entries can still be changed. The string
        /// lists and the Mask properties all have setters.
        /// </summary>
        Dictionary<string, byte> KeyNumbers { get; }
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }

        Dictionary<string, byte> KeyVersions { get; }
        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

        ObservableCollection<string> VciidList { get; set; }
        string SelectedVciid { get; set; }

        MaskType VciidMask { get; set; }

        ObservableCollection<string> DivInputList { get; set; }
        string SelectedDivInput { get; set; }

        MaskType DivInputMask { get; set; }

        ObservableCollection<string> BlCntList { get; set; }
        string SelectedBlCnt { get; set; }

        MaskType BlCntMask { get; set; }

        ObservableCollection<string> RndRCList { get; set; }
        string SelectedRndRc { get; set; }

        MaskType RndRCMask { get; set; }

        ObservableCollection<string> MACList { get; set; }
        string SelectedMAC { get; set; }

        MaskType MACMask { get; set; }

        ICommand Cmd_MfpVirtualCardSupportCommand { get; }
        ICommand Cmd_MfpSelectVirtualCard { get; }
        ICommand Cmd_MfpProximityCheckCommand { get; }
    }
}
