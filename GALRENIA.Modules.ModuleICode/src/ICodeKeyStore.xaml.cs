/*
 * A dockable AvalonDock document for the key store. Its constructor only loads the XAML. It
 * reports "KeyStore" as its command name and has a settable LastActivationTime.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleICode
{
  public partial class ICodeKeyStore : DocumentContent, IICodeCommand
  {
    #region Constructors
    public ICodeKeyStore(IUnityContainer container)
    {
      InitializeComponent();
    }
    #endregion //Constructors

    #region Public Properties

    public string CommandName
    {
      get { return "KeyStore"; }
    }

    public DateTime LastActivationTime { get; set; }

    #endregion //Public Properties
  }
}
