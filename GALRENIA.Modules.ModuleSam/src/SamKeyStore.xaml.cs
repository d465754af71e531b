/*
 * Dockable document view that acts as a SAM command named "KeyStore". Unlike the other SAM views,
 * it keeps its XAML-loaded content and does not replace it with a title text block.
 */
using System;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.Navigator;
using AvalonDock;

namespace GALRENIA.Modules.ModuleSam
{
  /// <summary>
  /// Interaction logic for SamKeyStore.xaml
  /// </summary>
  public partial class SamKeyStore : DocumentContent, ISamCommand
  {

    public SamKeyStore(IUnityContainer container)
    {
      // Only the XAML is loaded here, and the container argument is not stored.
      InitializeComponent();
    }

    public string CommandName
    {
      get { return "KeyStore"; }
    }

    public DateTime LastActivationTime
    {
      get;
      set;
    }
  }
}
