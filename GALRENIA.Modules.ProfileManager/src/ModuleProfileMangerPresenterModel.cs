/*
 * Drives the profile dialog and the main window's new-profile and close-profile commands. The
 * constructor hands itself to the view, which binds to the shared profile model. It then
 * subscribes to the status bar creation event and adds four command bindings to the main window.
 * Once the status bar exists, it shows an optional news dialog and then the profile dialog. The
 * new-profile command opens a fresh dialog on the same profile model. The close-profile command
 * passes the request on to the profile model's close command.
 */
using System;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Modules.Menu.Core;
using System.Windows.Input;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.Menu;
using System.Windows;

namespace GALRENIA.Modules.ProfileManager
{
    /// <summary>
    /// The UI logic for this module
    /// </summary>
    public class ModuleProfileMangerPresenterModel : IModuleProfileMangerPresenterModel
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private IModuleProfileManagerView m_view;
        private readonly IProfileModel m_profileModel;
        private readonly KeyStoreSwModelContainer m_keyStoreSwModel;

        public ModuleProfileMangerPresenterModel(IUnityContainer container,
                                                 IEventAggregator eventAggregator,
                                                 IModuleProfileManagerView view,
                                                 IProfileModel profileModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_view = view;
            m_profileModel = profileModel;
            // Must follow the assignment of m_profileModel, because the view's Model setter casts
            // this object and reads ProfileModel to set its DataContext.
            m_view.Model = this;
            
            // subscribe to status bar created event //
            m_eventAggregator.GetEvent<StatusBarCreatedEvent>().
                Subscribe(OnStatusBarCreated, ThreadOption.UIThread);

                       
            //New profile binding
            CommandBinding Ctrl_n_CommandBinding = new CommandBinding(
           GlobalCommands.NewProfileCommand,
               Command_Executed, 
               Command_CanExecute);
            // Application.Current.MainWindow must already exist when this presenter is built;
            // binding on the main window lets the commands work from anywhere in that window.
            Application.Current.MainWindow.CommandBindings.Add(Ctrl_n_CommandBinding);

            // The shortcut command shares the same handlers, so both ways of asking for a new
            // profile have the same enabling rules.
            CommandBinding n_CommandBinding = new CommandBinding(
          GlobalCommands.ShortCutKeyNewProfile,
              Command_Executed,
              Command_CanExecute);
            Application.Current.MainWindow.CommandBindings.Add(n_CommandBinding);

            //Close profile binding
            CommandBinding cn_CommandBinding = new CommandBinding(
                GlobalCommands.CloseProfileCommand,
                  CloseCommand_Executed,
                  CloseCommand_CanExecute);
            Application.Current.MainWindow.CommandBindings.Add(cn_CommandBinding);

            CommandBinding c_CommandBinding = new CommandBinding(
                GlobalCommands.ShortCutKeyCloseProfile,
                  CloseCommand_Executed,
                  CloseCommand_CanExecute);
            Application.Current.MainWindow.CommandBindings.Add(c_CommandBinding);
                        
            // Kept so that KeyStoreSwModel can expose it, for example to the news dialog, which
            // gets this presenter as its DataContext.
            var ksw = container.Resolve<KeyStoreSwModelContainer>();
            m_keyStoreSwModel = ksw;
        }

        /// <summary>
        /// Gets the KeyStoreSwModel.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreSwModel
        {
            get { return m_keyStoreSwModel; }
        }

        /// <summary>
        /// Gets the ProfileModel
        /// </summary>
        public IProfileModel ProfileModel
        {
            get { return m_profileModel; }
        }

        /// <summary>
        /// Event handler for when the statusbar is created
        /// </summary>
        /// <param name="obj">The event object.</param>
        private void OnStatusBarCreated(object obj)
        {
            try
            {
                string reader_Already_Closed = null;

                // A result of exactly "yes" shows the news dialog before the profile dialog; any
                // other value, including null, goes straight to the profile dialog.
                reader_Already_Closed = NavigatorModule.ReadUpdateXmlDocObjects("NEWS", "read");
                if (reader_Already_Closed == "yes")
                {
                   
                    NewsDialog newsdialog = new NewsDialog();
                    newsdialog.Owner = Application.Current.MainWindow;
                    newsdialog.DataContext = this;
                    newsdialog.ShowDialog();
                    
                    // ShowDialog on the news dialog is modal, so the profile dialog opens only
                    // after the news dialog has closed.
                    m_view.ShowProfileManager();
                }
                else
                {
                    m_view.ShowProfileManager();

                }
                
               
            }
            catch (Exception exception)
            {
                // Errors are only written to the console, so if the call above throws, no profile
                // dialog is shown at startup.
                Console.WriteLine("Error in creating or accessing XML file : " + exception.Message);
            }
        }

        #region ctrl n
        private void Command_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The new-profile command is enabled only when ReaderOpen, ContactlessReaderOpen and
            // PCSCReaderOpen are all true. For example, ReaderOpen true and ContactlessReaderOpen
            // false make enable_2 true, so the first branch sets CanExecute to false.
            bool enable_1 = !m_profileModel.ReaderOpen;
            bool enable_2 = !m_profileModel.ContactlessReaderOpen;
            bool enable_3 = !m_profileModel.PCSCReaderOpen;

            if (enable_1 || enable_2 || enable_3)
            {
                e.CanExecute = false;
            }
            else if (enable_1 && enable_2 != false && enable_3 != false)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
            e.Handled = true;
        }

        private void Command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A new view is built on every call because a WPF window cannot be shown again after
            // it has closed. The new view binds to the same profile model, so the reader state and
            // key file carry over.
            m_view = new ModuleProfileManagerView(m_container, m_eventAggregator);
            m_view.Model = this;
            (m_view as Window).Owner = Application.Current.MainWindow;
            m_view.ShowProfileManager();
        }

        #endregion

        #region ctrl c
        private void CloseCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // This is the reverse of the new-profile rule: close is enabled when any of the three
            // open flags is false, and disabled only when all three are true.
            bool enable_1 = !m_profileModel.ReaderOpen;
            bool enable_2 = !m_profileModel.ContactlessReaderOpen;
            bool enable_3 = !m_profileModel.PCSCReaderOpen;

            if (enable_1 || enable_2 || enable_3)
            {
                e.CanExecute = true;
            }
            else if (enable_1 && enable_2 != false && enable_3 != false)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
            e.Handled = true;
        }

        private void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Checking CanExecute first means the close request is silently ignored when the
            // profile model's command refuses it.
            if (m_profileModel.CloseInterfaceCommand.CanExecute(null))
            {
                m_profileModel.CloseInterfaceCommand.Execute(null);
            }
        }
        #endregion
    }
}
