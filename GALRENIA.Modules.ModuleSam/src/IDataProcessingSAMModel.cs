/*
 * Lays out the inputs for MAC generation and verification and for enciphering and deciphering,
 * both online and offline. Each input is a string history with a selected value and, for most, a
 * MaskType. Six commands act on these inputs. The implementer reads the Selected strings when a
 * command runs, so any parsing into bytes or numbers happens there.
 */
using GALRENIA.Resources;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IDataProcessingSAMModel
    {
        ObservableCollection<string> NumMACBytesList { get; set; }
        string SelectedNumMACBytes { get; set; }

        ObservableCollection<string> InitVectorList { get; set; }
        string SelectedInitVector { get; set; }

        ObservableCollection<string> PlainDataList { get; set; }
        string SelectedPlainData { get; set; }

        ObservableCollection<string> EncipherDataList { get; set; }
        string SelectedEncipherData { get; set; }

        ObservableCollection<string> DecipherDataList { get; set; }
        string SelectedDecipherData { get; set; }

        ObservableCollection<string> MACList { get; set; }
        string SelectedMAC { get; set; }

        /// <summary>
        /// UseReadLength is three-state. ReadLengthList and SelectedReadLength exist whatever its
        /// value, so the reader decides what a null or false flag means for the length.
        /// </summary>
        bool? UseReadLength { get; set; }
        ObservableCollection<string> ReadLengthList { get; set; }
        string SelectedReadLength { get; set; }

        ObservableCollection<string> OffsetList { get; set; }
        string SelectedOffset { get; set; }

        /// <summary>
        /// Each mask pairs by name with one input above. EncipherdDataMask keeps its spelling, so
        /// bindings must use that exact name.
        /// </summary>
        MaskType NumMACBytesMask { get; set; }
        MaskType InitVectorMask { get; set; }
        MaskType PlainDataMask { get; set; }
        MaskType MacMask { get; set; }
        MaskType EncipherdDataMask { get; set; }
        MaskType ReadLengthMask { get; set; }
        MaskType DecipherDataMask { get; set; }
        MaskType OffsetMask { get; set; }

        ICommand Cmd_SAM_GenerateMACCommand { get; }
        ICommand Cmd_SAM_VerifyMACCommand { get; }
        ICommand Cmd_SAM_EncipherDataCommand { get; }
        ICommand Cmd_SAM_DecipherDataCommand { get; }
        ICommand Cmd_SAM_DecipherOfflineDataCommand { get; }
        ICommand Cmd_SAM_EncipherOfflineDataCommand { get; }

        /// <summary>
        /// UseMFPTransaction is another independent nullable flag, declared after the commands that
        /// may read it.
        /// </summary>
        bool? UseMFPTransaction { get; set; }
    }
}
