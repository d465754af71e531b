using System;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// The "Ultralight NANO" document: memory, signature, virtual card select and version of an
    /// Ultralight NANO, bound to UltralightNANOModel.
    /// </summary>
    public partial class UltralightNANO : DocumentContent, IUlcCommand
    {
        public UltralightNANO(IUnityContainer container)
        {
            InitializeComponent();
            Title = "Ultralight NANO";

            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
        }

        #region IUlcCommand Members

        public string CommandName
        {
            get { return "Ultralight NANO"; }
        }

        public DateTime LastActivationTime { get; set; }

        #endregion

        /// <summary>
        /// The grid's selected rows are the pages the model reads and writes.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IUltralightNANOModel model = DataContext as IUltralightNANOModel;
            if (model != null)
                model.SelectedMifareUltralightData = _DataGrid.SelectedItems;
        }
    }
}
