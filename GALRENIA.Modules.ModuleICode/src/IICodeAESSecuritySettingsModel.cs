/*
 * Defines a second contract that is kept separate from the memory model. It groups get-only
 * ICommand properties for the password, page protection, privacy, destroy and signature
 * operations, so a view can bind to them independently.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleICode
{
    public interface IICodeAESSecuritySettingsModel
    {
        ICommand Cmd_AES_GetRandomNumberCommand { get; }
        ICommand Cmd_AES_SetPasswordCommand { get; }
        ICommand Cmd_AES_WritePasswordCommand { get; }
        ICommand Cmd_AES_LockPasswordCommand { get; }
        ICommand Cmd_AES_ProtectPageCommand { get; }
        ICommand Cmd_AES_LockPageProtectionCommand { get; }
        /// <summary>
        /// Binding paths must use this property name exactly as spelled, including its m_ segment.
        /// </summary>
        ICommand Cmd_m_AES_64BitProtectionCommand { get; }
        ICommand Cmd_AES_PasswordProtectCommand { get; }
        ICommand Cmd_AES_EnablePrivacyCommand { get; }
        ICommand Cmd_AES_DestroyCommand { get; }
        ICommand Cmd_AES_GetNXPSystemInformationCommand { get; }
        ICommand Cmd_AES_ReadSignatureCommand { get; }
        ICommand Cmd_AES_ValidationCheckCommand { get; }
    }
}
