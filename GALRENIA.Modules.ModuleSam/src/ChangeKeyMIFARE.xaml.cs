/*
 * Dockable document view that acts as a SAM command. After the XAML loads, its displayed content
 * is replaced by a text block built from the view's title.
 */
using System;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using AvalonDock;

namespace GALRENIA.Modules.ModuleSam
{
  /// <summary>
  /// Interaction logic for ChangeKeyMIFARE.xaml
  /// </summary>
  public partial class ChangeKeyMIFARE : DocumentContent, ISamCommand
  {
    public ChangeKeyMIFARE(IUnityContainer container)
    {
      InitializeComponent();

      this.Content = null;
      // This follows InitializeComponent so Title is already loaded and the XAML content is
      // replaced, not restored.
      this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
    }

    #region ISamCommand implementation

    public string CommandName
    {
      get
      {
        // CommandName here matches the class name.
        return "ChangeKeyMIFARE";
      }
    }

    public DateTime LastActivationTime { get; set; }

    #endregion
  }
}
