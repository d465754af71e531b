/*
 * Declares the bindable state for Ultralight C PICC authentication: a three-state diversify
 * option, key number and version maps with their selections, and a diversification-input list with
 * its selection, its mask and one authenticate command.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IULCAuthenticatePICCModel
    {
        /// <summary>
        /// DiversifyAuth is a three-state value, so null is possible besides true and false.
        /// </summary>
        bool? DiversifyAuth { get; set; }

        Dictionary<string, byte> KeyNumbers { get; }
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }

        Dictionary<string, byte> KeyVersions { get; }
        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

        ObservableCollection<string> DivInputList { get; set; }
        string SelectedDivInput { get; set; }

        MaskType DivInputMask { get; set; }

        ICommand Cmd_ULCAuthenticatePICCCommand { get; }
    }
}
