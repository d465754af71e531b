/*
 * A docked document view for the NTAG5 link security settings command. The constructor builds the
 * XAML part, keeps the Unity container and sets Title to the same text that CommandName returns.
 * LastActivationTime only stores what is assigned to it, and the class implements INtagi2cCommand
 * alone, with no product name.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.Windows.Controls;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleNtagi2c
{
  /// <summary>
  /// Interaction logic for NTAG5I2CSecuritySettings.xaml
  /// </summary>
  public partial class NTAG5I2CSecuritySettings : DocumentContent, INtagi2cCommand
  {
    private readonly IUnityContainer m_container;

    public NTAG5I2CSecuritySettings(IUnityContainer container)
    {
      this.InitializeComponent();
      this.m_container = container;
      Title = "NTAG5 Link Security Settings";
    }

    public string CommandName
    {
      get { return "NTAG5 Link Security Settings"; }
    }
    /// <summary>
    /// Backing store for LastActivationTime; it stays at DateTime.MinValue until something sets it.
    /// </summary>
    private DateTime lastActivationTime;

    public DateTime LastActivationTime
    {
      get { return lastActivationTime; }
      set { lastActivationTime = value; }
    }
  }
}
