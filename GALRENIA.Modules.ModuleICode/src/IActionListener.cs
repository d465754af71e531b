/*
 * Declares the listener contract: an implementer receives Update calls with the sender and event
 * arguments, in the usual .NET event-handler shape.
 */
using System;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using Microsoft.Practices.Composite.Presentation.Commands;
using Fasterflect;
using ActionService;
using GALRENIA.Log;
using System.Windows;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleICode
{
	public interface IActionListener
	{
		void Update(object sender, EventArgs e);
	}
}
