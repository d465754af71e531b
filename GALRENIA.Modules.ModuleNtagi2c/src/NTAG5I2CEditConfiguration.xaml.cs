/*
 * A modal configuration window: the constructor builds the XAML, binds it to an
 * NTAG5I2CEditUserSettings made from the container and this window, and loads the icon; callers
 * open it through ShowNTAG5EditConfiguration, which blocks until the close button ends it.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5I2CEditConfiguration : Window, INTAG5EditConfiguration
    {
        private readonly IUnityContainer m_container;
        private Uri m_image;

        public NTAG5I2CEditConfiguration(IUnityContainer container)
        {
            m_container = container;
            InitializeComponent();
            // Set after InitializeComponent, so the loaded XAML bindings resolve against this
            // settings object.
            DataContext = new NTAG5I2CEditUserSettings(m_container, this);

            // Pack URI into the GALRENIA.Resources assembly; BitmapFrame.Create throws if that assembly
            // or image cannot be found at runtime.
            m_image = new Uri("pack://application:,,,/GALRENIA.Resources;component/Images/nxp_lite.ico");
            Icon = BitmapFrame.Create(m_image);
        }

        public void ShowNTAG5EditConfiguration()
        {
            DisplayDialog();
        }

        private void DisplayDialog()
        {
            // Owner is set before ShowDialog, which returns only once the window closes.
            Owner = Application.Current.MainWindow;
            ShowDialog();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
