/*
 * Contract that exposes the inventory grid's selected rows as a settable, untyped IList of
 * objects.
 */
using System.Collections.Generic;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Commands;
using GALRENIA.Resources;
using System.Collections;
using GALRENIA.Modules.ModuleICode.Core;

namespace GALRENIA.Modules.ModuleICode
{
	public interface IICodeInventoryModel
	{
		IList ICodeInventorySelectedRowData { get; set; }
	}
}
