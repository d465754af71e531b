using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleUlc.Core;

namespace GALRENIA.Modules.ModuleUlc
{
  /// <summary>
  /// Interaction logic for EditUserConfiguration.xaml
  /// </summary>
  public partial class EditUserConfiguration : Window, IEditUserConfiguration
  {
    private readonly IUnityContainer m_container;
    private readonly UserConfigPath m_userPath;
    private Uri m_image;

    /// <summary>
    /// Binds the user path value to the view xaml
    /// </summary>
    /// <param name="container"></param>
    /// <param name="userPath"></param>
    public EditUserConfiguration(IUnityContainer container, UserConfigPath userPath)
    {
      m_userPath = userPath;
      m_container = container;
      InitializeComponent();
      // InitializeComponent must run first so the named controls exist; the settings object
      // receives this window and may reach them, so the hide/disable steps below run after it and
      // override any state it set.
      DataContext = new ULEV1Settings(m_container, m_userPath, this);
      // The configuration, memory and password groups start hidden and Read/Write start disabled;
      // nothing in this file re-enables them.
      this._groupBoxEditUserConf.Visibility = Visibility.Hidden;
      this._groupBoxMemorySegment.Visibility = Visibility.Hidden;
      this._groupBoxPassword.Visibility = Visibility.Hidden;
      this.memImage.Visibility = Visibility.Hidden;
      this.buttonRead.IsEnabled = false;
      this.buttonWrite.IsEnabled = false;
      m_image = new Uri(@"pack://application:,,,/GALRENIA.Resources;component/Images/obsaria_lite.ico", UriKind.RelativeOrAbsolute);
      this.Icon = BitmapFrame.Create(m_image);
    }

    /// <summary>
    /// Displays Edit User Configuration dialog
    /// </summary>
    public void ShowEditUserConfiguration()
    {
      DisplayDialog();
    }

    private void DisplayDialog()
    {
      // Owning by the main window lets CenterOwner in the XAML centre the dialog; ShowDialog
      // blocks until Close.
      this.Owner = Application.Current.MainWindow;
      ShowDialog();
    }

    /// <summary>
    /// Edit configuration close button event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// Icon for Edit user configuration
    /// </summary>
    public Uri Image { get; set; }
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      
    }
  }
}
