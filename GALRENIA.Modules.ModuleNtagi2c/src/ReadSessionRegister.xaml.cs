/*
 * Shows a modal window that reads session register values through a ReadSessionSettings view
 * model. The constructor builds that model from the container and this window, then sets it as
 * DataContext before InitializeComponent so bindings find it when the markup loads.
 * ShowReadSessionRegister opens the window with the main window as its owner, and the loading of
 * its grid runs the read command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleNtagi2c;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using System.Windows.Media.Imaging;
using GALRENIA.Resources;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for ReadSessionRegister.xaml
    /// </summary>
    public partial class ReadSessionRegister : Window, IReadSessionRegister
    {
        #region Private Instance Variable
        private readonly IUnityContainer m_container;
        private ReadSessionSettings objReadSessionSettings;
        Uri m_image;
        #endregion

        #region  Constructor
        public ReadSessionRegister(IUnityContainer container)
        {
            m_container = container;
            objReadSessionSettings = new ReadSessionSettings(m_container,this);
            this.DataContext = objReadSessionSettings;

            this.InitializeComponent();

            // The pack URI points into the GALRENIA.Resources assembly, and BitmapFrame.Create
            // loads that image as the window icon.
            m_image = new Uri("pack://application:,,,/GALRENIA.Resources;component/Images/nxp_lite.ico", UriKind.RelativeOrAbsolute);
            Icon = BitmapFrame.Create(m_image);
        }
        #endregion

        #region Public Instance Method

        public void ShowReadSessionRegister()
        {
            DisplayDialog();
        }

        /// <summary>
        /// ShowDialog blocks the caller until the window closes, for example through
        /// CloseButton_Click, and the owner keeps the dialog above the main window.
        /// </summary>
        private void DisplayDialog()
        {
            // Set the owner to current main window
            Owner = Application.Current.MainWindow;
            //show it as modal dialog
            this.ShowDialog();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs the read whenever the grid loads, with the grid itself passed as the command
            // parameter.
            objReadSessionSettings.ReadSessionCommand.Execute(sender);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
