/*
 * A modal WPF dialog for DNA edit settings. The constructor loads the XAML, binds a
 * DNAEditUserSettings built from the container and this window, and sets the window icon from a
 * pack resource. ShowDNAEditConfiguration makes the application's main window the owner and shows
 * the dialog modally; the close button ends it.
 */
using System.Windows.Media.Imaging;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleICode.Core;

namespace GALRENIA.Modules.ModuleICode
{
  using System;
  using System.Windows;

  public partial class DNAEditConfiguration : Window, IDNAEditConfiguration
  {
    private readonly IUnityContainer m_container;

    private Uri m_image;
    public DNAEditConfiguration(IUnityContainer container)
    {
      // Injected Objects
      m_container = container;
      InitializeComponent();
      // The settings object is given this window so it can act on the dialog that hosts it.
      this.DataContext = new DNAEditUserSettings(m_container, this);
      m_image = new Uri("pack://application:,,,/GALRENIA.Resources;component/Images/nxp_lite.ico", UriKind.RelativeOrAbsolute);
      Icon = BitmapFrame.Create(m_image);
    }

    public void ShowDNAEditConfiguration()
    {
      DisplayDialog();
    }
    #region Private Methods

    private void DisplayDialog()
    {
      // The owner must be set before ShowDialog. WPF cannot reopen a closed window, so each
      // instance can be shown only once.
      Owner = Application.Current.MainWindow;
      ShowDialog();
    }

    #endregion //Private Methods

    #region Event Handlers

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    #endregion //Event Handlers

    #region OnApplyTemplate

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

    }

    #endregion OnApplyTemplate
  }

}
