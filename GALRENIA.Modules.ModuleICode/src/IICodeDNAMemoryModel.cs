/*
 * Contract for the DNA memory page: a settable row selection plus get-only commands for block,
 * AFI, DSFID and EAS operations, and for the system-information and block security status queries.
 */
using System.Collections.Generic;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using Microsoft.Practices.Composite.Presentation.Commands;
using Fasterflect;
using ActionService;
using GALRENIA.Log;
using System.Windows;
using System.Windows.Input;
using System.Collections;
using GALRENIA.Modules.ModuleICode.Core;

namespace GALRENIA.Modules.ModuleICode
{
	public interface IICodeDNAMemoryModel
	{
		/// <summary>
		/// This is a non-generic IList, so each selected item comes back as object and must be cast
		/// to its row type.
		/// </summary>
		IList SelectedDNAData { get; set; }
		ICommand Cmd_DNA_ReadBlockCommand { get; }
		ICommand Cmd_DNA_WriteBlockCommand { get; }
		ICommand Cmd_DNA_LockBlockCommand { get; }
		ICommand Cmd_DNA_WriteAFICommand { get; }
		ICommand Cmd_DNA_LockAFICommand { get; }
		ICommand Cmd_DNA_WriteDSFIDCommand { get; }
		ICommand Cmd_DNA_LockDSFIDCommand { get; }
		ICommand Cmd_DNA_SetEASCommand { get; }
		ICommand Cmd_DNA_ReSetEASCommand { get; }
		ICommand Cmd_DNA_LockEASCommand { get; }
		ICommand Cmd_DNA_WriteEASIDCommand { get; }
		ICommand Cmd_DNA_EASAlarmCommand { get; }
		ICommand Cmd_DNA_GetSystemInformationCommand { get; }
		ICommand Cmd_DNA_GetMultiBlockSecurityStatusCommand { get; }
	}
}
