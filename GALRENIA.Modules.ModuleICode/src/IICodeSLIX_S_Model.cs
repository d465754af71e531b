/*
 * Binding contracts for SLIX-S tags. The memory model matches the SLIX one with fourteen commands.
 * The security model has nine, adding page protection, its lock, privacy and destroy to the five
 * password commands. That sits between SLIX-L's seven and SLIX2's thirteen, lacking the
 * 64BitProtection, GetOBSARIASystemInformation, ReadSignature and ValidationCheck members.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.Navigator;
using System.Collections;
using ActionService;
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleICode
{
    public interface IICodeSLIX_S_MemoryModel
    {
        ObservableCollection<SLIX_S_CardData> ICodeSLIX_S_Data { get; set; }
        IList SelectedSLIX_S_Data { get; set; }

        ICommand Cmd_SLIX_S_ReadBlockCommand { get; }
        ICommand Cmd_SLIX_S_WriteBlockCommand { get; }
        ICommand Cmd_SLIX_S_LockBlockCommand { get; }
        ICommand Cmd_SLIX_S_WriteAFICommand { get; }
        ICommand Cmd_SLIX_S_LockAFICommand { get; }
        ICommand Cmd_SLIX_S_WriteDSFIDCommand { get; }
        ICommand Cmd_SLIX_S_LockDSFIDCommand { get; }
        ICommand Cmd_SLIX_S_SetEASCommand { get; }
        ICommand Cmd_SLIX_S_ReSetEASCommand { get; }
        ICommand Cmd_SLIX_S_LockEASCommand { get; }
        ICommand Cmd_SLIX_S_WriteEASIDCommand { get; }
        ICommand Cmd_SLIX_S_EASAlarmCommand { get; }
        ICommand Cmd_SLIX_S_GetSystemInformationCommand { get; }
        ICommand Cmd_SLIX_S_GetMultiBlockSecurityStatusCommand { get; }

    }

    public interface IICodeSLIX_S_SecuritySettingsModel
    {
        ICommand Cmd_SLIX_S_GetRandomNumberCommand { get; }
        ICommand Cmd_SLIX_S_SetPasswordCommand { get; }
        ICommand Cmd_SLIX_S_WritePasswordCommand { get; }
        ICommand Cmd_SLIX_S_LockPasswordCommand { get; }
        /// <summary>
        /// Page protection and its lock appear only here and in the SLIX2 security model.
        /// </summary>
        ICommand Cmd_SLIX_S_ProtectPageCommand { get; }
        ICommand Cmd_SLIX_S_LockPageProtectionCommand { get; }
        ICommand Cmd_SLIX_S_PasswordProtectCommand { get; }
        ICommand Cmd_SLIX_S_EnablePrivacyCommand { get; }
        ICommand Cmd_SLIX_S_DestroyCommand { get; }
    }
}
