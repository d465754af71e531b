/*
 * Registers the Help command on the application's main window. The command is always enabled, and
 * each execution opens the same modal AboutDialog that the About command uses, owned by the main
 * window and bound to this controller.
 */
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Composite.Modularity;
using GALRENIA.Modules.Menu.Core;

namespace GALRENIA.Modules.Menu
{
    public class HelpCommandController : IGeneralController
    {
        /// <summary>
        /// Run needs Application.Current.MainWindow to exist already. Calling it twice adds a
        /// second binding for the same command.
        /// </summary>
        public void Run()
        {
            CommandBinding commandBinding = new CommandBinding(GlobalCommands.HelpCommand, Command_Executed, Command_CanExecute);
            Application.Current.MainWindow.CommandBindings.Add(commandBinding);
        }
        private void Command_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void Command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AboutDialog dlg = new AboutDialog();
            dlg.Owner = Application.Current.MainWindow;
            dlg.DataContext = this;
            dlg.ShowDialog();
        }
    }

}
