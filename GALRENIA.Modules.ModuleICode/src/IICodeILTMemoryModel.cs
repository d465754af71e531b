/*
 * Contract for the ILT memory page: a replaceable observable collection of ILTData rows, the
 * selected rows as an untyped IList, and the UII and user memory size, both held as strings.
 */
using System.Collections.Generic;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using Microsoft.Practices.Composite.Presentation.Commands;
using Fasterflect;
using ActionService;
using GALRENIA.Log;
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleICode
{
	public interface IICodeILTMemoryModel
	{
		ObservableCollection<ILTData> ILTData { get; set; }
		IList SelectedILTData { get; set; }
		string UII { get; set; }
		string UserMemorySize { get; set; }
	}
}
