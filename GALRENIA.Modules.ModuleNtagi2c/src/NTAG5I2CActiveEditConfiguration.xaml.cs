/*
 * A modal WPF editor window for NTAG5 I2C active configuration: the constructor keeps the Unity
 * container, sets as data context a settings object built from that container and this window, and
 * loads the window icon from a pack URI. ShowNTAG5EditConfiguration then opens the window as a
 * dialog owned by the application's main window.
 */
namespace GALRENIA.Modules.ModuleNtagi2c {
    using GALRENIA.Modules.ModuleNtagi2c.Core;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using Microsoft.Practices.Unity;
    using System.Diagnostics.CodeAnalysis;


    public partial class NTAG5I2CActiveEditConfiguration : Window, INTAG5EditConfiguration {
        
        private readonly IUnityContainer m_container;
        System.Uri m_image;

        public NTAG5I2CActiveEditConfiguration(IUnityContainer container) {
            this.m_container = container;
			this.InitializeComponent();

            // The settings object is given this window as well as the container.
            this.DataContext = new NTAG5I2CActiveEditUserSettings(m_container, this);

            //Set an icon for the editor window
            m_image = new Uri("pack://application:,,,/GALRENIA.Resources;component/Images/nxp_lite.ico", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(m_image);
        }
        public void ShowNTAG5EditConfiguration() {
            this.DisplayDialog();
        }

        private void DisplayDialog() {
            // The owner is assigned before ShowDialog, which blocks the caller until the window
            // closes.
            this.Owner = Application.Current.MainWindow;
            this.ShowDialog();
        }
        /// <summary>
        /// Closing the window here returns control from the ShowDialog call in DisplayDialog.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate ();
        }
    }
}
