/*
 * Contract for the DNA authenticate page: five get-only commands to bind to, covering
 * authenticate, challenge, buffer read, and config read and write.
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
	public interface IICodeDNAAuthenticateModel
	{
		ICommand Cmd_DNA_Authenticate { get; }
		ICommand Cmd_DNA_Challenge { get; }
		ICommand Cmd_DNA_ReadBuffer { get; }
		ICommand Cmd_DNA_ReadConfig { get; }
		ICommand Cmd_DNA_WriteConfig { get; }
	}
}
