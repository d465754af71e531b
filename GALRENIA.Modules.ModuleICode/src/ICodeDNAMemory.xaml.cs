/*
 * A docked document that shows a data grid and passes the selected rows to its DataContext when
 * the context is an IICodeSLIX2MemoryModel. The constructor wires the grid's selection event. It
 * also adds a DataContext change listener that is re-attached on load and removed on unload. It
 * reports a fixed command name.
 */
namespace GALRENIA.Modules.ModuleICode
{
	/// <summary>
	/// Interaction logic for ICodeDNAMemory.xaml
	/// </summary>
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using AvalonDock;
	using Microsoft.Practices.Unity;

	#endregion Using Directives

	public partial class ICodeDNAMemory : DocumentContent, IICodeCommand
	{  
		#region Fields
		   
		private readonly IUnityContainer m_container;

		public ICodeInventoryData m_IcodeInvData;
        #endregion Fields

		#region Constructors

		public ICodeDNAMemory(IUnityContainer container)
		{
			InitializeComponent();

			m_container = container;
			// This subscription comes after InitializeComponent because _DataGrid is created
			// there.
			_DataGrid.SelectionChanged += DataGrid_SelectionChanged;
			Title = "ICODE DNA Memory ";
			// The TypeDescriptor descriptor lets a handler observe DataContext changes without a
			// dependency-property callback.
			PropertyDescriptor dataContextProperty = TypeDescriptor.GetProperties(this)["DataContext"];
			EventHandler dataContextChanged = (sender, e) =>
			{
				var originallityContext = DataContext;
			};
			dataContextProperty.AddValueChanged(this, dataContextChanged);
			Loaded += (sender, e) =>
			{
				// Removing before adding keeps a single subscription when Loaded fires again after
				// an unload.
				dataContextProperty.RemoveValueChanged(this, dataContextChanged);
				dataContextProperty.AddValueChanged(this, dataContextChanged);
			};
			// Detaching on unload stops the descriptor from calling into this control while it is
			// not shown.
			Unloaded += (sender, e) => dataContextProperty.RemoveValueChanged(this, dataContextChanged);

		}


		#endregion Constructors    
        public string CommandName
        {
            // This matches the Title set in the constructor, trailing space included.
            get { return "ICODE DNA Memory "; }
        }
		#region Event Handling

		/// <summary>
		///   Selection changed event handler
		/// </summary>
		private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var dataGrid = sender as DataGrid;

			if (dataGrid == null)
				return;

			// When DataContext is null or of another type, the selection is silently not passed
			// on.
			var args = DataContext as IICodeSLIX2MemoryModel;

			if (args == null)
				return;

			// All selected rows are passed, not only the current one, so multi-row selection
			// reaches the model.
			args.SelectedSLIX2Data = dataGrid.SelectedItems;
		}

		#endregion Event Handling

		#region Methods

		public void AssignValues()
		{
			var result = m_IcodeInvData;
		}
		
		#endregion Methods 
	}
}
