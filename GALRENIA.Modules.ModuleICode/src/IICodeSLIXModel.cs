/*
 * Binding contracts for plain SLIX tags, shaped like the SLIX2 ones. The memory model carries the
 * card row collection, the selection and the same fourteen memory, AFI, DSFID, EAS and information
 * commands. The security model offers only five commands: random number, set, write, lock and
 * password protect.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.Navigator;
using System.Collections;
using ActionService;
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleICode
{
    public interface IICodeSLIXMemoryModel
    {
        ObservableCollection<SLIXCardData> ICodeSLIXData { get; set; }
        /// <summary>
        /// Non-generic, so mixed element types are not prevented and callers cast each item.
        /// </summary>
        IList SelectedSLIXData { get; set; }

        ICommand Cmd_SLIX_ReadBlockCommand { get; }
        ICommand Cmd_SLIX_WriteBlockCommand { get; }
        ICommand Cmd_SLIX_LockBlockCommand { get; }
        ICommand Cmd_SLIX_WriteAFICommand { get; }
        ICommand Cmd_SLIX_LockAFICommand { get; }
        ICommand Cmd_SLIX_WriteDSFIDCommand { get; }
        ICommand Cmd_SLIX_LockDSFIDCommand { get; }
        ICommand Cmd_SLIX_SetEASCommand { get; }
        ICommand Cmd_SLIX_ReSetEASCommand { get; }
        ICommand Cmd_SLIX_LockEASCommand { get; }
        ICommand Cmd_SLIX_WriteEASIDCommand { get; }
        ICommand Cmd_SLIX_EASAlarmCommand { get; }
        ICommand Cmd_SLIX_GetSystemInformationCommand { get; }
        ICommand Cmd_SLIX_GetMultiBlockSecurityStatusCommand { get; }
    }

    public interface IICodeSLIXSecuritySettingsModel
    {
        ICommand Cmd_SLIX_GetRandomNumberCommand { get; }
        ICommand Cmd_SLIX_SetPasswordCommand { get; }
        ICommand Cmd_SLIX_WritePasswordCommand { get; }
        ICommand Cmd_SLIX_LockPasswordCommand { get; }
        ICommand Cmd_SLIX_PasswordProtectCommand { get; }
    }
}
