/*
 * Code-behind for the change-file-settings document: after loading the markup, the constructor
 * replaces the whole content with the element that NavigatorModule.CreateTxtBlockWithMsg returns
 * for the title, so only that element is shown; the product name is DES EV2.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
  using Microsoft.Practices.Unity;
  using GALRENIA.Modules.Navigator;

  /// <summary>
  /// Interaction logic for ChangeFileSettings.xaml
  /// </summary>
  public partial class ChangeFileSettings : AvalonDock.DocumentContent, IDESFireCommand, IDesfireProductName
  {
    private readonly IUnityContainer m_container;

    public ChangeFileSettings(IUnityContainer container)
    {
      this.InitializeComponent();
      this.m_container = container;
      Title = "Change File Settings ";
      this.Content = null;
      this.Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
    }

    public new string CommandName
    {
      get
      {
        return "Change File Settings ";
      }
    }

    public System.DateTime LastActivationTime { get; set; }

    public string ProductName
    {
      get
      {
        return "DES EV2";
      }
    }
  }
}
