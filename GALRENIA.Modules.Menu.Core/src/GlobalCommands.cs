/*
 * Defines one shared set of WPF routed commands that views bind to and handlers recognise by
 * instance. The static constructor builds each command once, before any of them is first read. The
 * shortcut-key commands carry key gestures, so pressing that key raises the command through the
 * focused element's routing. The plain commands have no gestures and only fire when a control
 * invokes them.
 */
namespace GALRENIA.Modules.Menu.Core
{
	using System.Windows.Input;

	public static class GlobalCommands
	{
		/// <summary>
		/// Setters are private, so each instance is fixed after the static constructor runs and
		/// every binding shares the same object.
		/// </summary>
		public static RoutedUICommand ExitCommand { get; private set; }
		public static RoutedUICommand HelpCommand { get; private set; }
		public static RoutedUICommand AboutCommand { get; private set; }
		public static RoutedUICommand HideNavigatorCommand { get; private set; }
		public static RoutedUICommand NewProfileCommand { get; private set; }
		public static RoutedUICommand CloseProfileCommand { get; private set; }
		public static RoutedUICommand SaveHistoryCommand { get; private set; }
		public static RoutedUICommand ClearHistoryCommand { get; private set; }
		public static RoutedUICommand DisableHistoryCommand { get; private set; }
		public static RoutedUICommand SaveLogCommand { get; private set; }
		public static RoutedUICommand ClearLogCommand { get; private set; }
		public static RoutedUICommand DisableLogCommand { get; private set; }
		public static RoutedUICommand ResetLayoutCommand { get; private set; }
		public static RoutedUICommand ResetSettingsCommand { get; private set; }
		/// <summary>
		/// These ShortCutKey commands are separate objects from the like-named commands above, so a
		/// handler bound to NewProfileCommand does not receive Ctrl+N, which raises
		/// ShortCutKeyNewProfile.
		/// </summary>
		public static RoutedUICommand ShortCutKeyNewProfile { get; private set; }
		public static RoutedUICommand ShortCutKeyCloseProfile { get; private set; }
		public static RoutedUICommand ShortCutKeySaveHistory { get; private set; }
		public static RoutedUICommand ShortCutKeyClearHistory { get; private set; }
		public static RoutedUICommand ShortCutKeySaveLog { get; private set; }
		public static RoutedUICommand ShortCutKeyClearLog { get; private set; }

		static GlobalCommands()
		{
			// The parameterless constructor leaves the text and name empty and adds no gesture, so
			// these commands have no keyboard shortcut.
			ExitCommand = new RoutedUICommand();
			AboutCommand = new RoutedUICommand();
			HideNavigatorCommand = new RoutedUICommand();
			NewProfileCommand = new RoutedUICommand();
			CloseProfileCommand = new RoutedUICommand();
			SaveHistoryCommand = new RoutedUICommand();
			ClearHistoryCommand = new RoutedUICommand();
			DisableHistoryCommand = new RoutedUICommand();
			SaveLogCommand = new RoutedUICommand();
			ClearLogCommand = new RoutedUICommand();
			DisableLogCommand = new RoutedUICommand();
			ResetLayoutCommand = new RoutedUICommand();
			ResetSettingsCommand = new RoutedUICommand();

			var helpCollection = new InputGestureCollection();
			// Function keys may use ModifierKeys.None in a KeyGesture, and the last argument is
			// the display string that menus show beside the item.
			helpCollection.Add(new KeyGesture(Key.F1, ModifierKeys.None, "F1"));
			// The first argument is the UI text and the second the command name, and the owner
			// type ties the command to this class.
			HelpCommand = new RoutedUICommand("About Program", "Help", typeof(GlobalCommands), helpCollection);

			var newProfileCollection = new InputGestureCollection();
			// Letter keys need a modifier such as Control or Alt here, unlike the F-keys.
			newProfileCollection.Add(new KeyGesture(Key.N, ModifierKeys.Control));
			ShortCutKeyNewProfile = new RoutedUICommand("New Profile", "Main Menu", typeof(GlobalCommands), newProfileCollection);

			var closeProfileCollection = new InputGestureCollection();
			closeProfileCollection.Add(new KeyGesture(Key.P, ModifierKeys.Control));
			ShortCutKeyCloseProfile = new RoutedUICommand("Close Profile", "Main Menu", typeof(GlobalCommands), closeProfileCollection);

			var saveHistoryCollection = new InputGestureCollection();
			saveHistoryCollection.Add(new KeyGesture(Key.H, ModifierKeys.Alt));
			ShortCutKeySaveHistory = new RoutedUICommand("Save History", "Main Menu", typeof(GlobalCommands), saveHistoryCollection);

			var clearHistoryCollection = new InputGestureCollection();
			clearHistoryCollection.Add(new KeyGesture(Key.F10, ModifierKeys.None, "F10"));
			ShortCutKeyClearHistory = new RoutedUICommand("Clear History", "Main Menu", typeof(GlobalCommands), clearHistoryCollection);

			var saveLogCollection = new InputGestureCollection();
			saveLogCollection.Add(new KeyGesture(Key.L, ModifierKeys.Alt));
			ShortCutKeySaveLog = new RoutedUICommand("Save Log", "Main Menu", typeof(GlobalCommands), saveLogCollection);

			var clearLogCollection = new InputGestureCollection();
			clearLogCollection.Add(new KeyGesture(Key.F11, ModifierKeys.None, "F11"));
			ShortCutKeyClearLog = new RoutedUICommand("Clear Log", "Main Menu", typeof(GlobalCommands), clearLogCollection);
		}
	}
}
