/*
 * Contract for an ICODE command object: an implementer exposes a read-only CommandName, the text
 * that identifies the command.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using Microsoft.Practices.Composite.Presentation.Commands;
using Fasterflect;
using ActionService;
using GALRENIA.Log;
using System.Windows;
using GALRENIA.Modules.ModuleICode.Core;

namespace GALRENIA.Modules.ModuleICode
{
	public interface IICodeCommand
	{
		string CommandName { get; }
	}
}
