/*
 * A modal WPF window for editing user configuration. Its constructor sets an NTAGI2CULEV1Settings
 * object as the data context, handing it the container and this window, disables the read and
 * write buttons, and sets the window icon. ShowEditUserConfiguration opens the window as a dialog
 * owned by the main window, and the close button ends it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Media.Imaging;

using Microsoft.Practices.Unity;

using GALRENIA.Resources;
using System.IO;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for EditUserConfiguration.xaml
    /// </summary>
    public partial class NTAGI2C_EditUserConfiguration : Window, GALRENIA.Modules.ModuleNtagi2c.Core.IEditUserConfiguration
    {
        private readonly IUnityContainer m_container;
        private Uri m_image;

        public NTAGI2C_EditUserConfiguration(IUnityContainer container)
        {
            m_container = container;
            InitializeComponent();
            // The window itself is passed in along with the container, so the settings object gets
            // a reference to the dialog.
            this.DataContext = new NTAGI2CULEV1Settings(m_container, this);
            //To disable Read and Write Button,Since EE updates are ongoing
            buttonRead.IsEnabled = false;
            buttonWrite.IsEnabled = false;
            // Pack URI into the GALRENIA.Resources assembly; the icon is loaded once per window
            // instance.
            m_image = new Uri("pack://application:,,,/GALRENIA.Resources;component/Images/nxp_lite.ico", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(m_image);
        }

		public void ShowEditUserConfiguration()
		{
            DisplayDialog();
        }

        private void DisplayDialog()
        {
            // Setting the main window as owner keeps the dialog above it. ShowDialog then blocks
            // the caller until the window closes.
            this.Owner = Application.Current.MainWindow;
            this.ShowDialog();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
