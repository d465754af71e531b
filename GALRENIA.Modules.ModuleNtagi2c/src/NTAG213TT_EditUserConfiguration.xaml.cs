using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG213TT_EditUserConfiguration.xaml: the NTAG213 Tag Tamper user
    /// configuration dialog. ULEV1SettingsTT shows the edit groups and enables Read and Write once
    /// the version and the configuration pages were read.
    /// </summary>
    public partial class NTAG213TT_EditUserConfiguration : Window, GALRENIA.Modules.ModuleNtagi2c.Core.IEditUserConfiguration
    {
        private readonly IUnityContainer m_container;
        private Uri m_image;

        public NTAG213TT_EditUserConfiguration(IUnityContainer container)
        {
            m_container = container;
            InitializeComponent();
            this.DataContext = new ULEV1SettingsTT(m_container, this);
            m_image = new Uri("pack://application:,,,/GALRENIA.Resources;component/Images/nxp_lite.ico", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(m_image);
        }

        public void ShowEditUserConfiguration()
        {
            this.ShowDialog();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
