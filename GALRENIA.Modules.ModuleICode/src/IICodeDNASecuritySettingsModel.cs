/*
 * Contract for the DNA security page: seven get-only commands covering random number, page
 * protection, password protection, OBSARIA system information, signature read and validation
 * check.
 */
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using Microsoft.Practices.Composite.Presentation.Commands;
using Fasterflect;
using ActionService;
using GALRENIA.Log;
using System.Windows;
using System.Windows.Input;
using GALRENIA.Modules.ModuleICode.Core;
namespace GALRENIA.Modules.ModuleICode
{
	public interface IICodeDNASecuritySettingsModel
	{
		ICommand Cmd_DNA_GetRandomNumberCommand { get; }
		ICommand Cmd_DNA_ProtectPageCommand { get; }
		ICommand Cmd_DNA_LockPageProtectionCommand { get; }
		ICommand Cmd_DNA_PasswordProtectCommand { get; }
		ICommand Cmd_DNA_GetOBSARIASystemInformationCommand { get; }
		ICommand Cmd_DNA_ReadSignatureCommand { get; }
		ICommand Cmd_DNA_ValidationCheckCommand { get; }
	}
}
