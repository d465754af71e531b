using System;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// The "Ultralight EV1" document: password authentication, counters, memory, signature and
    /// version of an Ultralight EV1, bound to UltralightEV1Model.
    /// </summary>
    public partial class UltralightEV1 : DocumentContent, IUlcCommand
    {
        public UltralightEV1(IUnityContainer container)
        {
            InitializeComponent();
            Title = "Ultralight EV1";

            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            _PassWdAuthDataGrid.SelectionChanged += PasswdGrid_SelectionChanged;
        }

        #region IUlcCommand Members

        public string CommandName
        {
            get { return "Ultralight EV1"; }
        }

        public DateTime LastActivationTime { get; set; }

        #endregion

        /// <summary>
        /// The grid's selected rows are the pages the model reads and writes.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IUltralightEV1Model model = DataContext as IUltralightEV1Model;
            if (model != null)
                model.SelectedMifareUltralightData = _DataGrid.SelectedItems;
        }

        private void PasswdGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IUltralightEV1Model model = DataContext as IUltralightEV1Model;
            if (model != null)
                model.SelectedMifareUltralightPasswd = _PassWdAuthDataGrid.SelectedItems;
        }
    }
}
