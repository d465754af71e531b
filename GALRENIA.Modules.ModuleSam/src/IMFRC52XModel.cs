/*
 * Declares the bindable state for working with RC52X registers. It holds register and timeout
 * lists with selected entries, and two RegisterData collections, one for reading or writing
 * registers and one for loading a value set. There are commands for read, write, init, RF control
 * and loading a register value set.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IMFRC52XModel
    {
        ObservableCollection<string> RCRegisterList { get; set; }
        string SelectedRCRegister { get; set; }

        ObservableCollection<string> TimeoutList { get; set; }
        string SelectedTimeout { get; set; }

        /// <summary>
        /// Each RegisterData collection carries its own IList selection, so choosing rows in one
        /// grid leaves the other grid's selection as it was.
        /// </summary>
        ObservableCollection<RegisterData> ReadWriteRegisterData { get; set; }
        IList SelectedReadWriteRegisterData { get; set; }

        ObservableCollection<RegisterData> LoadRegisterData { get; set; }
        IList SelectedRegisterLoadData { get; set; }

        MaskType LoadRegisterMask { get; set; }

        MaskType TimeoutMask { get; set; }

        ICommand Cmd_RC_ReadRegisterCommand { get; }
        ICommand Cmd_RC_WriteRegisterCommand { get; }
        ICommand Cmd_RC_InitCommand { get; }
        ICommand Cmd_RC_RFControlCommand { get; }
        ICommand Cmd_RC_LoadRegisterValueSetCommand { get; }
    }
}
