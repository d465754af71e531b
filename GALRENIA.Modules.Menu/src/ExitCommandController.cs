/*
 * Binds the exit command on the main window, where it can always execute. Executing it runs the
 * shutdown composite command and then ends the application.
 */
using System.Windows;
using System.Windows.Input;

using GALRENIA.Modules.Menu.Core;

namespace GALRENIA.Modules.Menu
{
    public class ExitCommandController : IGeneralController
    {
        public void Run()
        {
            // Run needs the main window to exist already, because the binding is added to
            // Application.Current.MainWindow.
            CommandBinding commandBinding = new CommandBinding(GlobalCommands.ExitCommand, Command_Executed, Command_CanExecute);
            Application.Current.MainWindow.CommandBindings.Add(commandBinding);
        }

        private void Command_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            // Marking the query handled stops it from routing further.
            e.Handled = true;
        }

        /// <summary>
        /// Each page presenter registered on ShutdownCommand writes its workspace cache before the
        /// application ends.
        /// </summary>
        private void Command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GlobalCompositeCommands.ShutdownCommand.Execute(null);
            Application.Current.Shutdown();
        }
    }
}
