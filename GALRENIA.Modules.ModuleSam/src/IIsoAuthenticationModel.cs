/*
 * Feeds challenge, external authentication and internal authentication commands from three
 * get-only tables, for key numbers, key versions and the random byte count, plus four single
 * masked strings.
 */
using GALRENIA.Resources;
using System.Collections.Generic;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IIsoAuthenticationModel
    {
        ICommand Cmd_SAM_GetChallengeCommand { get; }
        ICommand Cmd_SAM_IsoExternalAuthenticateCommand { get; }
        ICommand Cmd_SAM_IsoInternalAuthenticateCommand { get; }
        /// <summary>
        /// An unset selection is the default pair, with a null Key and a Value of 0. A command
        /// reading it should check the Key before trusting a 0 count.
        /// </summary>
        KeyValuePair<string, byte> SelectedNoOfRndBytes { get; set; }
        Dictionary<string, byte> NoOfRndBytes { get; }
        Dictionary<string, byte> KeyNumbers { get; }
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }
        Dictionary<string, byte> KeyVersions { get; }
        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }
        /// <summary>
        /// ekNo1, ekNo2, Rnd_PICC1 and Rnd_PCD2 are single strings, not histories, each with its
        /// own mask. RndPICC1Mask and RndPCD2Mask drop the underscore, so bindings must use those
        /// exact names.
        /// </summary>
        string ekNo1 { get; set; }
        string ekNo2 { get; set; }
        string Rnd_PICC1 { get; set; }
        string Rnd_PCD2 { get; set; }
        MaskType RndPICC1Mask { get; set; }
        MaskType RndPCD2Mask { get; set; }
        MaskType ekNo1Mask { get; set; }
        MaskType ekNo2Mask { get; set; }
    }
}
