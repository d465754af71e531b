/*
 * Declares the bindable inputs for one command exchange: for the ISO 7816-4 APDU fields CLA, INS,
 * P1, P2, Lc and Le, a name-to-byte map with its selected pair, plus data strings with a selection
 * and mask, and one exchange command.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleRwd
{
    public interface IPCSCModel
    {
        /// <summary>
        /// Nullable, so each flag can be true, false or unset.
        /// </summary>
        bool? UseData { get; set; }

        bool? UseLe { get; set; }

        Dictionary<string, byte> CLA { get; set; }

        KeyValuePair<string, byte> SelectedCLA { get; set; }

        Dictionary<string, byte> INS { get; set; }

        KeyValuePair<string, byte> SelectedINS { get; set; }

        Dictionary<string, byte> P1 { get; set; }

        KeyValuePair<string, byte> SelectedP1 { get; set; }

        Dictionary<string, byte> P2 { get; set; }

        KeyValuePair<string, byte> SelectedP2 { get; set; }

        Dictionary<string, byte> Lc { get; set; }

        KeyValuePair<string, byte> SelectedLc { get; set; }

        ObservableCollection<string> DataList { get; set; }

        string SelectedData { get; set; }

        MaskType DataMask { get; set; }

        Dictionary<string, byte> Le { get; set; }

        KeyValuePair<string, byte> SelectedLe { get; set; }

        ICommand Cmd_PCSC_ExchangeDataCommand { get; }

    }
}
