/*
 * Shows a modal WPF dialog for editing user configuration. The constructor binds a ULEV1Settings
 * data context built from the container and this window, collapses the configuration,
 * memory-segment, password and image sections, disables Read and Write, and sets the window icon.
 * ShowEditUserConfiguration owns the dialog to the main window and blocks until the close button
 * ends it.
 */
using System.Windows.Media.Imaging;
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ModuleNtagi2c;
using GALRENIA.Log;
using GALRENIA.Resources;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.ModuleDESFire;
using System.Windows.Controls.Primitives;
using GALRENIA.Modules.ProfileManager.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for EditUserConfiguration.xaml
    /// </summary>
    public partial class EditUserConfiguration : Window, IEditUserConfiguration
    {
        private readonly IUnityContainer m_container;

        Uri m_image;

        /////////////////////////////////////////////////////////////////////////
        #region Constructor

        public EditUserConfiguration(IUnityContainer container)
        {
            m_container = container;
            InitializeComponent();
            // Set after InitializeComponent so the generated controls exist before bindings
            // resolve; the settings object also receives this window.
            DataContext = new ULEV1Settings(m_container, this);

            // Every section starts collapsed and Read/Write start disabled; nothing in this class
            // reveals or enables them.
            _groupBoxEditUserConf.Visibility = Visibility.Collapsed;
            _groupBoxMemorySegment.Visibility = Visibility.Collapsed;
            _groupBoxPassword.Visibility = Visibility.Collapsed;
            memImage.Visibility = Visibility.Collapsed;
            buttonRead.IsEnabled = false;
            buttonWrite.IsEnabled = false;

            // The pack URI loads the icon from the GALRENIA.Resources assembly.
            m_image = new Uri("pack://application:,,,/GALRENIA.Resources;component/Images/nxp_lite.ico", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(m_image);

        }

        #endregion Constructor

        #region Show Dialog for Commanding

        public void ShowEditUserConfiguration()
        {
            DisplayDialog();
        }

        private void DisplayDialog()
        {
            // set parent window
            Owner = Application.Current.MainWindow;

            // ShowDialog blocks the caller until the window closes; setting Owner first keeps the
            // dialog above the main window.
            ShowDialog();
        }
        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing returns control to the ShowDialog call in DisplayDialog.
            Close();
        }
    }
}
