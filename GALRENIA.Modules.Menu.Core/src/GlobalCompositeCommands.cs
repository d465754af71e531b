/*
 * Holds shared Prism composite commands: modules register their own commands into each, and
 * executing one runs every registered child.
 */
namespace GALRENIA.Modules.Menu.Core
{
#region Using Directives

using Microsoft.Practices.Composite.Presentation.Commands;

#endregion

	public class GlobalCompositeCommands
	{
		public static CompositeCommand MainWindowLoadedCommand = new CompositeCommand();
		public static CompositeCommand ShutdownCommand = new CompositeCommand();
		public static CompositeCommand HideNavigatorCommand = new CompositeCommand();
	}
}
