/*
 * A dockable AvalonDock document titled "ICODE ILT Inventory", which also reports that text as its
 * command name. The constructor loads the XAML, keeps the container and watches DataContext
 * changes through a PropertyDescriptor. The watch is dropped on Unloaded and set up again on
 * Loaded.
 */
using System;
using System.ComponentModel;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleICode
{
  public partial class ICodeILTInventory : DocumentContent, IICodeCommand
  {
    #region Private Fields

    private readonly IUnityContainer m_container;

    #endregion //Private Fields

    #region Constructors
    public ICodeILTInventory(IUnityContainer container)
    {
      InitializeComponent();
      m_container = container;

      PropertyDescriptor dataContextDescriptor = TypeDescriptor.GetProperties(this)["DataContext"];
      EventHandler dataContextChanged = (sender, e) =>
      {
        var dataContext = DataContext;
      };
      dataContextDescriptor.AddValueChanged(this, dataContextChanged);
      Loaded += (sender, e) =>
      {
        // Removing the handler before adding it keeps at most one registration when Loaded fires
        // more than once.
        dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
        dataContextDescriptor.AddValueChanged(this, dataContextChanged);
      };
      // Dropping the handler lets the descriptor release its reference to this control while it is
      // unloaded.
      Unloaded += (sender, e) => dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);

      Title = "ICODE ILT Inventory";
    }
    #endregion //Constructors

    #region Public Properties

    public string CommandName
    {
      get { return "ICODE ILT Inventory"; }
    }

    #endregion //Public Properties
  }
}
