/*
 * A dockable AvalonDock document titled "ICODE ILT Memory", which also reports that text as its
 * command name. It watches DataContext changes the same way as the inventory view, dropping the
 * watch on Unloaded and restoring it on Loaded. Each change in the data grid's selection is passed
 * to the bound model's SelectedILTData.
 */
using System.ComponentModel;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleICode
{
  public partial class ICodeILTMemory : DocumentContent, IICodeCommand
  {
    #region Private Fields

    private readonly IUnityContainer m_container;

    #endregion //Private Fields

    #region Constructors
    public ICodeILTMemory(IUnityContainer container)
    {
      InitializeComponent();
      InitializeComponent();
      m_container = container;

      PropertyDescriptor dataContextDescriptor = TypeDescriptor.GetProperties(this)["DataContext"];
      System.EventHandler dataContextChanged = (sender, e) =>
      {
        var dataContext = DataContext;
      };
      dataContextDescriptor.AddValueChanged(this, dataContextChanged);
      Loaded += (sender, e) =>
      {
        // Removing first prevents duplicate handlers across repeated Loaded events.
        dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
        dataContextDescriptor.AddValueChanged(this, dataContextChanged);
      };
      Unloaded += (sender, e) => dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);

      Title = "ICODE ILT Memory";
      // The handler is attached after InitializeComponent because the named grid is created there.
      _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
    }
    #endregion //Constructors

    #region Public Properties

    public string CommandName
    {
      get { return "ICODE ILT Memory"; }
    }

    #endregion //Public Properties

    #region Event Handlers

    /// <summary>
    /// Nothing happens if the sender is not a DataGrid or DataContext is not an
    /// IICodeILTMemoryModel.
    /// </summary>
    private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var dataGrid = sender as DataGrid;
      if (dataGrid != null)
      {
        var model = DataContext as IICodeILTMemoryModel;
        if (model != null)
        {
          // The grid's SelectedItems list is assigned again after every selection change.
          model.SelectedILTData = dataGrid.SelectedItems;
        }
      }
    }

    #endregion //Event Handlers
  }
}
