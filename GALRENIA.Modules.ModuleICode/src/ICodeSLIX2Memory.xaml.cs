/*
 * A dockable document page for the ICODE SLIX2 memory command that passes the grid's selected rows
 * to its view model. The constructor builds the XAML view, subscribes to the grid's
 * SelectionChanged and sets up a DataContext listener that is attached at construction,
 * re-attached on Loaded and detached on Unloaded. Whenever the selection changes and the
 * DataContext is an IICodeSLIX2MemoryModel, that model's SelectedSLIX2Data is replaced with the
 * grid's SelectedItems.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.ComponentModel;
using System.Net.Cache;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.TextFormatting;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ControlsAndUtilities.Controls;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Interaction logic for ICodeSLIX2Memory.xaml
    /// </summary>
    public partial class ICodeSLIX2Memory : DocumentContent,IICodeCommand
    {
        private readonly IUnityContainer m_container;
        public ICodeInventoryData m_IcodeInvData = null;
        
        public ICodeSLIX2Memory(IUnityContainer container)
        {
            this.InitializeComponent();
            this.m_container = container;
            // Subscribed after InitializeComponent because that call assigns the _DataGrid field;
            // subscribing earlier would hit a null field.
            _DataGrid.SelectionChanged += new SelectionChangedEventHandler(DataGrid_SelectionChanged);
            this.Title = "ICODE SLIX2 Memory ";
            
            PropertyDescriptor dataContextDescriptor = TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextChanged = (sender, e) =>
            {
                var d = this.DataContext;   
            };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += (sender, e) =>
            {
                // Remove-then-add keeps a single registration across the constructor's add and any
                // number of Loaded events.
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += (sender, e) => dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
 
        }
        #region ICodeCommand Methods
   
        public string CommandName
        {
            get
            {
                return "ICODE SLIX2 Memory "; 
            }
        }
        #endregion
        void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
               // The as-cast yields null for any sender that is not a DataGrid, and the event is
               // then ignored.
               var dataGrid= sender as DataGrid;
            
            if(dataGrid!=null)
            {
                // This local named DataContext hides the inherited property; a view model that
                // does not implement IICodeSLIX2MemoryModel leaves the selection unrecorded.
                var DataContext = this.DataContext as IICodeSLIX2MemoryModel ;
                if (DataContext != null)
                {
                    // Reassigned on every selection change, so the model holds the grid's
                    // SelectedItems as of the latest change.
                    DataContext.SelectedSLIX2Data = dataGrid.SelectedItems;
                }
            }
        }
         
        public void AssignValues()
        {
            // Returns before doing anything until m_IcodeInvData has been assigned.
            if (m_IcodeInvData == null)
                return;
           
        }
      
        

         
    }
}
