/*
 * Declares the bindable state for MIFARE Plus data access. It has three-state KDF choices, MAC,
 * diversification and CAPS options, and key number and version maps with their selections. It also
 * holds block, CAPS, diversification-input and command-string lists, each with a selected entry
 * and, for most of them, a MaskType. Separate commands cover the first and following
 * authentication, change key, write perso, and combined read and write.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Windows.Input;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IMFP_DataAccessModel
    {
        /// <summary>
        /// NO_KDF, SL2_KDF and SL3_KDF are separate bool? properties, so null is a legal value for
        /// each of them besides true and false.
        /// </summary>
        bool? NO_KDF { get; set; }
        bool? SL2_KDF { get; set; }
        bool? SL3_KDF { get; set; }

        bool? WithMAC { get; set; }

        bool? DiversifyAuthentication { get; set; }

        bool? UseCAPS { get; set; }

        Dictionary<string, byte> KeyNumbers { get; }
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }

        Dictionary<string, byte> KeyVersions { get; }
        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

        List<string> BlockList { get; set; }
        string SelectedMifareBlock { get; set; }

        ObservableCollection<string> CAPSList { get; set; }
        string SelectedCAPS { get; set; }

        MaskType CAPSMask { get; set; }

        ObservableCollection<string> DivInputList { get; set; }
        string SelectedDivInput { get; set; }

        MaskType DivInputMask { get; set; }

        /// <summary>
        /// The selection is a non-generic IList rather than a single MifareData item, so several
        /// rows can be held as selected at once, and each item must be cast back when read.
        /// </summary>
        ObservableCollection<MifareData> MifareData { get; set; }
        IList SelectedMifareData { get; set; }

        /// <summary>
        /// Maps a template name to its byte array. A default selection holds a null key and a null
        /// array, so code that reads the Value must expect null.
        /// </summary>
        Dictionary<string, byte[]> CmdTemplateList { get; set; }
        KeyValuePair<string, byte[]> SelectedCmdTemplate { get; set; }

        ObservableCollection<string> CommandStringList { get; set; }
        string SelectedCommandString { get; set; }

        MaskType CommandStringMask { get; set; }

        ICommand FirstAuthCommand { get; }
        ICommand FollowingAuthCommand { get; }

        ICommand Cmd_MfpChangeKeyCommand { get; }
        ICommand Cmd_MfpWritePersoCommand { get; }

        ICommand Cmd_MfpCombinedReadCommand { get; }
        ICommand Cmd_MfpCombinedWriteCommand { get; }
    }
}
