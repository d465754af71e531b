/*
 * A docked document view for the NTAG413DNA read-counter command. The constructor builds the XAML
 * part, keeps the Unity container and sets Title; the properties report a fixed command name, a
 * product name and a stored activation time. No code here reads the container.
 */
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG413DNA_GetFileCounters.xaml
    /// </summary>
    public partial class NTAG413DNA_GetFileCounters : DocumentContent, INtagi2cCommand, INtagProductName
  {
    private readonly IUnityContainer m_container;

    public NTAG413DNA_GetFileCounters(IUnityContainer container)
    {
      this.InitializeComponent();
      this.m_container = container;
      Title = "Read NFC Counter ";
            // Content is cleared and then replaced by the element
            // NavigatorModule.CreateTxtBlockWithMsg builds from Title, so whatever the XAML set as
            // Content is not shown; Title has to be set before this step.
            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

    public string CommandName
    {
      get
      {
        // Same text as Title, including the trailing space.
        return "Read NFC Counter ";
      }
    }
    private System.DateTime lastActivationTime;

    public System.DateTime LastActivationTime
    {
      get
      {
        return lastActivationTime;
      }

      set
      {
        lastActivationTime = value;
      }
    }

    public string ProductName
    {
      get
      {
        return "NTAG413DNA";
      }
    }

  }
}
