/*
 * Dockable document view that acts as a SAM command. Its constructor swaps the XAML-loaded content
 * for a text block built from the view's title.
 */
using System;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using AvalonDock;

namespace GALRENIA.Modules.ModuleSam
{
  /// <summary>
  /// Interaction logic for ChangeKeyEntry.xaml
  /// </summary>
  public partial class ChangeKeyEntry : DocumentContent, ISamCommand
  {
    public ChangeKeyEntry(IUnityContainer container)
    {
      InitializeComponent();
      m_container = container;

      this.Content = null;
      // This runs after InitializeComponent, so Title already holds its XAML value and the text
      // block replaces the loaded content rather than being overwritten by it.
      this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);

    }

    #region ISamCommand implementation

    public string CommandName
    {
      get
      {
        // This name differs from the class name, so any lookup by CommandName must use this
        // string.
        return "KeyEntryManagement";
      }
    }

    public DateTime LastActivationTime { get; set; }

    #endregion

    private IUnityContainer m_container;

  }

}
