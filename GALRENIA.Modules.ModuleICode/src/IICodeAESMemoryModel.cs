/*
 * Defines the contract for a memory view model. It has a settable selection list and a set of
 * get-only ICommand properties that a WPF view can bind to and invoke through Execute and
 * CanExecute. What each command does is left to the implementing class.
 */
using System.Collections;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleICode
{
    public interface IICodeAESMemoryModel
    {
        /// <summary>
        /// The list is a non-generic IList, so this contract does not fix the element type. Because
        /// it has a setter, the selection can be replaced from outside, such as by a binding.
        /// </summary>
        IList SelectedAESData { get; set; }

        /// <summary>
        /// These commands are get-only, so callers can invoke them but cannot replace the command
        /// instances.
        /// </summary>
        ICommand Cmd_AES_ReadBlockCommand { get; }
        ICommand Cmd_AES_WriteBlockCommand { get; }
        ICommand Cmd_AES_LockBlockCommand { get; }
        ICommand Cmd_AES_WriteAFICommand { get; }
        ICommand Cmd_AES_LockAFICommand { get; }
        ICommand Cmd_AES_WriteDSFIDCommand { get; }
        ICommand Cmd_AES_LockDSFIDCommand { get; }
        ICommand Cmd_AES_SetEASCommand { get; }
        ICommand Cmd_AES_ReSetEASCommand { get; }
        ICommand Cmd_AES_LockEASCommand { get; }
        ICommand Cmd_AES_WriteEASIDCommand { get; }
        ICommand Cmd_AES_EASAlarmCommand { get; }
        ICommand Cmd_AES_GetSystemInformationCommand { get; }
        ICommand Cmd_AES_GetMultiBlockSecurityStatusCommand { get; }
    }
}
