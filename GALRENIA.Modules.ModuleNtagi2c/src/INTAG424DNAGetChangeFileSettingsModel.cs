/*
 * Gathers the bindable state for changing a file's settings, all consumed by one command. A file
 * ID and a communication type are picked from lists. There are seven access-right selections, plus
 * SDM offsets and counter values held as strings. Each flag is bool?, so null is a valid third
 * state besides true and false.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG424DNAGetChangeFileSettingsModel
    {
        ObservableCollection<string> FileIDList { get; set; }
        string SelectedFileID { get; set; }
        ObservableCollection<string> CommType { get; set; }
        string SelectedCommType { get; set; }
        /// <summary>
        /// A single option list sits beside seven access selections: Read, Write, ReadWrite, Change
        /// and three SDM ones. The interface itself ties no selection to it.
        /// </summary>
        ObservableCollection<string> AccessOptions { get; set; }
        string SelectedReadAccess { get; set; }
        string SelectedWriteAccess { get; set; }
        string SelectedReadWriteAccess { get; set; }
        string SelectedChangeAccess { get; set; }
        string SelectedSDMMetaReadAccess { get; set; }
        string SelectedSDMFileReadAccess { get; set; }
        string SelectedSDMCtrRetAccess { get; set; }
        /// <summary>
        /// Offsets, counters, lengths and the MAC input are strings, so converting them to numbers
        /// and checking their ranges belongs to the implementer.
        /// </summary>
        string VCUIDOffset { get; set; }
        string PICCDataOffset { get; set; }
        string SDMReadCounter { get; set; }
        string SDMENC { get; set; }
        string SDMENCLEN { get; set; }
        string SDMReadCounterLimit { get; set; }
        string SDMMACInput { get; set; }
        string SDMMAC { get; set; }
        string SDMTTStatus { get; set; }
        bool? IsSDMMirroringChecked { get; set; }
        bool? IsVCUIDMirroringChecked { get; set; }
        bool? IsSDMReadCounterChecked { get; set; }
        bool? IsSDMReadCounterLimitChecked { get; set; }
        bool? IsSDMENCFileDataChecked { get; set; }
        bool? IsASCIIEncodingModeChecked { get; set; }
        /// <summary>
        /// These Enabled flags stand apart from the Checked flags above; the interface does not
        /// link them.
        /// </summary>
        bool? IsVCUIDOffsetEnabled { get; set; }
        bool? IsSDMReadCtrEnabled { get; set; }
        bool? IsSDMReadCtrLtEnabled { get; set; }
        bool? IsSDMENCEnabled { get; set; }
        bool? IsSDMMACEnabled { get; set; }
        bool? IsPICCDataOffsetEnabled { get; set; }
        ICommand Cmd_ChangeFileSettingsCommand { get; }
    }
}
