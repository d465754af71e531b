/*
 * Supplies a logical channel, key number and version selections, and optional diversification
 * input to two dump commands. Encrypt and DiversifyKey are three-state flags that the implementer
 * reads when a command runs.
 */
using GALRENIA.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IDumpSessionKeyModel
    {
        bool? Encrypt { get; set; }
        ObservableCollection<string> LogicalChannelList { get; set; }
        string SelectedLogicalChannel { get; set; }

        Dictionary<string, byte> KeyNumbers { get; }
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }
        Dictionary<string, byte> KeyVersions { get; }
        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

        bool? DiversifyKey { get; set; }
        /// <summary>
        /// DivInpList and SelectedDivInp pair with DivInputMask despite their shorter names.
        /// </summary>
        ObservableCollection<string> DivInpList { get; set; }
        string SelectedDivInp { get; set; }
        MaskType DivInputMask { get; set; }

        ICommand Cmd_SAM_DumpSessionKeyCommand { get; }
        ICommand Cmd_SAM_DumpSecretKeyCommand { get; }
    }
}
