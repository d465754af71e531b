/*
 * Code-behind for a docked document that shows items in a data grid and passes the current
 * selection to its view model. The constructor hides some buttons, tooltips and a label and moves
 * others into the freed places. Each grid selection change then sets the model's enable flags and
 * its selected-item list, but only when DataContext implements IAppGetSelDelModel.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using Microsoft.Practices.Unity;

  /// <summary>
  /// Interaction logic for AppGetSelDel.xaml
  /// </summary>
  public partial class AppGetSelDel : AvalonDock.DocumentContent, IDESFireCommand, IDesfireProductName
  {
    private readonly IUnityContainer m_container;

    public AppGetSelDel(IUnityContainer container)
    {
      this.InitializeComponent();
      this.m_container = container;
      Title = "App [Get, Select & Delete] ";
      _DataGrid1.SelectionChanged += new SelectionChangedEventHandler(DataGrid1_SelectionChanged);

      // button3 takes button4's margin before button4 is hidden, so it fills that slot; the select
      // tooltip is moved onto the delete tooltip's place the same way.
      button3.Margin = button4.Margin;
      button4.Visibility = Visibility.Hidden;
      button2.Visibility = Visibility.Hidden;
      this.SelAppToolTip.Margin = this.DelAppToolTip.Margin;
      this.DelAppToolTip.Visibility = Visibility.Hidden;
      this.GetAppIDToolTip.Visibility = Visibility.Hidden;
      this.label2.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Declared with new, so it hides the base member of the same name; code that holds the object
    /// as the base document type gets the base member instead.
    /// </summary>
    public new string CommandName
    {
      get
      {
        return "App [Get, Select & Delete] ";
      }
    }

    public DateTime LastActivationTime { get; set; }

    public string ProductName
    {
      get
      {
        return "DES EV2";
      }
    }

    private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var grid = sender as DataGrid;
      try
      {
        if (grid != null)
        {
          var model = this.DataContext as IAppGetSelDelModel;
          if (model != null)
          {
            //Disable Get & Delete buttons while multiple rows are selected 
            if (grid.SelectedItems.Count > 1)
            {
              model.IsDeleteEnabled = false;
            }
            else
            {
              model.IsDeleteEnabled = true;
            }
            //Disable Select button if more than two rows are selected 
            if (grid.SelectedItems.Count <= 2)
            {
              model.IsSelectEnabled = true;
            }
            else
            {
              model.IsSelectEnabled = false;
            }
            // The model receives a new list holding only the selected items of type
            // DESFirePICCData.
            if (e.AddedItems.Count > 0 || e.RemovedItems.Count > 0)
            {
              model.SelectedDesPICCData = new List<DESFirePICCData>(grid.SelectedItems.OfType<DESFirePICCData>());
            }
          }
        }
        // Marks the routed event as handled so it does not bubble further up the element tree.
        e.Handled = true;
      }
      catch (System.Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
    }
  }
}
