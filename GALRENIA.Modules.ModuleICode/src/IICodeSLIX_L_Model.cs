/*
 * Binding contracts for SLIX-L tags. The memory model has thirteen commands, the SLIX set without
 * the multi-block security status query. The security model has seven: the five SLIX password
 * commands plus privacy and destroy. As in the other families, every member except the data
 * collection and the selection is a get-only command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.Navigator;
using System.Collections;
using ActionService;
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleICode
{
    public interface IICodeSLIX_L_MemoryModel
    {
        ObservableCollection<SLIX_L_CardData> ICodeSLIX_L_Data { get; set; }
        IList SelectedSLIX_L_Data { get; set; }

        ICommand Cmd_SLIX_L_ReadBlockCommand { get; }
        ICommand Cmd_SLIX_L_WriteBlockCommand { get; }
        ICommand Cmd_SLIX_L_LockBlockCommand { get; }
        ICommand Cmd_SLIX_L_WriteAFICommand { get; }
        ICommand Cmd_SLIX_L_LockAFICommand { get; }
        ICommand Cmd_SLIX_L_WriteDSFIDCommand { get; }
        ICommand Cmd_SLIX_L_LockDSFIDCommand { get; }
        ICommand Cmd_SLIX_L_SetEASCommand { get; }
        ICommand Cmd_SLIX_L_ReSetEASCommand { get; }
        ICommand Cmd_SLIX_L_LockEASCommand { get; }
        ICommand Cmd_SLIX_L_WriteEASIDCommand { get; }
        ICommand Cmd_SLIX_L_EASAlarmCommand { get; }
        /// <summary>
        /// Last memory command here; unlike the SLIX, SLIX-S and SLIX2 memory models, no
        /// GetMultiBlockSecurityStatus member follows it.
        /// </summary>
        ICommand Cmd_SLIX_L_GetSystemInformationCommand { get; }
    }

    public interface IICodeSLIX_L_SecuritySettingsModel
    {
        ICommand Cmd_SLIX_L_GetRandomNumberCommand { get; }
        ICommand Cmd_SLIX_L_SetPasswordCommand { get; }
        ICommand Cmd_SLIX_L_WritePasswordCommand { get; }
        ICommand Cmd_SLIX_L_LockPasswordCommand { get; }
        ICommand Cmd_SLIX_L_PasswordProtectCommand { get; }
        ICommand Cmd_SLIX_L_EnablePrivacyCommand { get; }
        ICommand Cmd_SLIX_L_DestroyCommand { get; }
    }
}
