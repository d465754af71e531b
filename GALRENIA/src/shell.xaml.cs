/*
 * Defines the main window, a presenter that receives it by constructor injection, and the
 * interface the bootstrapper uses to show it.
 */
using System;
using System.Windows;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Menu.Core;


namespace GALRENIA
{
    /// <summary>
    /// Holds the view Unity injects; the bootstrapper reads View from it to show the window.
    /// </summary>
    public class ShellPresenter
    {
        public IShellView View { get; private set; }

        public ShellPresenter(IShellView view)
        {
            View = view;
        }
    }

    /// <summary>
    /// Interaction logic for shell.xaml
    /// </summary>
    public partial class Shell : IShellView
    {
        private Uri m_image;
          
        
        public Shell()
        {
            InitializeComponent();
            Title = "RFIDDiscoverLite";
            // Relative component URI of an icon in the GALRENIA.Resources assembly, read and
            // replaced through Image.
            m_image = new Uri("/GALRENIA.Resources;component/Images/nxp_lite.ico", UriKind.Relative);

            // Making the window its own DataContext lets XAML bindings reach properties such as
            // Image.
            this.DataContext = this; 

            // The navigator's host is part of the shell, so the shell answers the hide-navigator
            // command; running it again shows the navigator.
            GlobalCompositeCommands.HideNavigatorCommand.RegisterCommand(new RelayCommand(p =>
            {
                NavigatorHost.Visibility = NavigatorHost.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        public void ShowView()
        {
            Show();
        }

        public Uri Image
        { 
            get { return m_image; }
            set { m_image = value; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
              
        }
    }
        
      
    public interface IShellView
    {
        void ShowView();
    }
}
