/*
 * Exposes three nullable flags, a label-to-byte-array template table with its selection, an
 * application-data history with a mask, and commands for combined read, combined write and a
 * radio-button change.
 */
using GALRENIA.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IDataProcessingMFPModel
    {
        /// <summary>
        /// MFPCommand, MFPResponse and MFPCommandAndResponse are independent nullable flags.
        /// Nothing here forces only one of them to be true.
        /// </summary>
        bool? MFPCommand { get; set; }
        bool? MFPResponse { get; set; }
        bool? MFPCommandAndResponse { get; set; }

        Dictionary<string, byte[]> CmdTemplateList { get; set; }
        KeyValuePair<string, byte[]> SelectedCmdTemplate { get; set; }

        ObservableCollection<string> AppDataList { get; set; }
        string SelectedAppData { get; set; }
        MaskType ApplicationDataMask { get; set; }

        ICommand Cmd_SAM_CombinedReadMfpCommand { get; }
        ICommand Cmd_SAM_CombinedWriteMfpCommand { get; }
        ICommand ChangeRadioButtonSelectionCommand { get; }
    }
}
