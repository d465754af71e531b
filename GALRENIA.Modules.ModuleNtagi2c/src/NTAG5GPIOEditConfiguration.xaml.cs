/*
 * Modal WPF dialog for editing NTAG5 GPIO configuration. The constructor builds the XAML content
 * and binds it to a new NTAG5GPIOEditUserSettings, which receives the Unity container and this
 * window. It also loads the window icon from a resource pack URI. Callers open the dialog through
 * ShowNTAG5EditConfiguration, which blocks until the window is closed.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using System;
using System.Windows;
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG5GPIOEditConfiguration.xaml
    /// </summary>
    public partial class NTAG5GPIOEditConfiguration : Window, INTAG5EditConfiguration
    {
        private readonly IUnityContainer m_container;
        private Uri m_image;
              
        public NTAG5GPIOEditConfiguration(IUnityContainer container)
        {
            m_container = container;
            InitializeComponent();

            DataContext = new NTAG5GPIOEditUserSettings(m_container, this);

            // Absolute pack URI into the GALRENIA.Resources assembly, so the icon needs that assembly at
            // run time.
            m_image = new Uri(@"pack://application:,,,/GALRENIA.Resources;component/Images/nxp_lite.ico", UriKind.RelativeOrAbsolute);
            Icon = System.Windows.Media.Imaging.BitmapFrame.Create(m_image);
        }


        public void ShowNTAG5EditConfiguration()
        {
            this.DisplayDialog();
        }       

        #region Private Methods

        /// <summary>
        /// Setting Owner before ShowDialog keeps the dialog above the application's main window.
        /// ShowDialog returns only after the window is closed, for example by CloseButton_Click.
        /// </summary>
        private void DisplayDialog()
        {
            this.Owner = System.Windows.Application.Current.MainWindow;
            this.ShowDialog();

        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

        }

        #endregion

        

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
          
        }

       
    }
}
