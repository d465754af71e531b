/*
 * Code-behind for the get-DF-names document: after loading the markup, the constructor replaces
 * the whole content with the element that NavigatorModule.CreateTxtBlockWithMsg returns for the
 * title, so only that element is shown; the product name is DES EV1.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
  using Microsoft.Practices.Unity;
  using GALRENIA.Modules.Navigator;

  /// <summary>
  /// Interaction logic for EV1GetDFNames.xaml
  /// </summary>
  public partial class EV1GetDFNames : AvalonDock.DocumentContent, IDESFireCommand, IDesfireProductName
  {
    private readonly IUnityContainer m_container;

    public EV1GetDFNames(IUnityContainer container)
    {
      this.InitializeComponent();
      this.m_container = container;
      Title = "Get DF Names";
      this.Content = null;
      this.Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
    }

    public new string CommandName
    {
      get
      {
        return "Get DF Names";
      }
    }

    public System.DateTime LastActivationTime { get; set; }

    public string ProductName
    {
      get
      {
        return "DES EV1";
      }
    }
  }
}
