/*
 * Declares the toolbar state: AV1 and AV2 mode options, a logical-channel list with its selection,
 * a timeout list with a selection and a mask, the selected SAM commands, and commands for the
 * radio selection, activate idle, RC init and RF control.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public interface ISamToolBarModel
    {
        bool? AV1ModeChecked { get; set; }

        bool? AV2ModeChecked { get; set; }

        List<byte> LogicalChannel { get; set; }
        byte SelectedLogicalChannel { get; set; }
        /// <summary>
        /// The logical channel can be set in two ways, through the user's selection and through a
        /// separate setter meant to be fed from the library side, so both paths have to be kept in
        /// agreement.
        /// </summary>
        byte SetLogicalChannelFromLibrary { get; set; }

        ObservableCollection<string> TimeoutListTB { get; set; }
        string SelectedTimeoutTB { get; set; }

        MaskType TimeoutMaskTB { get; set; }

        ObservableCollection<SamToolBarModel.SamCommandsModel> SelectedSamCommands { get; set; }

        ICommand ChangeRadioButtonSelectionCommand { get; }

        ICommand ActivateIdleCommand { get; }
        ICommand RCInitCommand { get; }
        ICommand RCRFControlCommand { get; }
    }
}
