/*
 * Exposes fifteen commands and no properties. They cover random number, password set, write, lock
 * and protect, page protection and its lock, 64-bit protection, privacy, destroy, random ID,
 * system information, signature and validation.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG5GPIOSecuritySettingsModel
    {
        ICommand Cmd_Plutus_GetRandomNumberCommand { get; }
        ICommand Cmd_Plutus_SetPasswordCommand { get; }
        ICommand Cmd_Plutus_WritePasswordCommand { get; }
        ICommand Cmd_Plutus_LockPasswordCommand { get; }
        ICommand Cmd_Plutus_ProtectPageCommand { get; }
        ICommand Cmd_Plutus_LockPageProtectionCommand { get; }
        ICommand Cmd_m_Plutus_64BitProtectionCommand { get; }
        ICommand Cmd_Plutus_PasswordProtectCommand { get; }
        ICommand Cmd_Plutus_EnablePrivacyCommand { get; }
        ICommand Cmd_Plutus_DestroyCommand { get; }
        ICommand Cmd_Plutus_PickRandomIDCommand { get; }
        ICommand Cmd_Plutus_GetOBSARIASystemInformationCommand { get; }
        ICommand Cmd_Plutus_ReadSignatureCommand { get; }
        ICommand Cmd_Plutus_ValidationCheckCommand { get; }
        ICommand Cmd_Plutus_ExtendedGetSystemInformationCommand { get; }
    }
}
