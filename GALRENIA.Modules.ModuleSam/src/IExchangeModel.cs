/*
 * Assembles a raw command from separately selected header bytes, optional data and an optional
 * expected length, then sends it through one command. CLA, INS, P1, P2, Lc and Le are each a
 * label-to-byte table with its own selected pair.
 */
using GALRENIA.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IExchangeModel
    {
        /// <summary>
        /// UseData and UseLe are nullable, so null must be handled apart from true and false
        /// wherever they are read.
        /// </summary>
        bool? UseData{ get; set; }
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

        ICommand Cmd_SAM_ExchangeDataCommand { get; }
    }
}
