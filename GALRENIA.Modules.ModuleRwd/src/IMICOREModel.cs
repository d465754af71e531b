/*
 * Declares the bindable state of a register and key view: collections paired with a selected
 * value, a time-mode string, and seven commands.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleRwd
{
    public interface IMICOREModel
    {
        ObservableCollection<RegisterData> ReadWriteRegisterData { get; set; }

        /// <summary>
        /// Typed as non-generic IList, the same type as a multi-selection list such as
        /// ListBox.SelectedItems.
        /// </summary>
        IList SelectedReadWriteRegisterData { get; set; }

        /// <summary>
        /// Get-only here, so this interface cannot replace the map; a choice from it goes through
        /// SelectedKeyNumber.
        /// </summary>
        Dictionary<string, byte> KeyNumbers { get; }

        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }

        ObservableCollection<string> KeyAList { get; set; }

        string SelectedKeyA { get; set; }

        ObservableCollection<string> KeyBList { get; set; }

        string SelectedKeyB { get; set; }

        string ModeOfTime { get; set; }

        ICommand Cmd_RfResetCommand { get; }

        ICommand Cmd_FieldOffCommand { get; }

        ICommand Cmd_FieldOnCommand { get; }

        ICommand Cmd_ReadRegisterCommand { get; }

        ICommand Cmd_WriteRegisterCommand { get; }

        ICommand Cmd_WriteKeyCommand { get; }

        ICommand Cmd_WriteAllKeyCommand { get; }

    }
}
