using System;
using System.Linq;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for SL0EV1.xaml: the MFP EV1 personalization page (WritePerso of the
    /// selected rows, CommitPerso to the chosen level).
    /// </summary>
    public partial class SL0EV1 : DocumentContent, IMfpCommand, IMfpProductName
    {
        private readonly IUnityContainer m_container;

        public SL0EV1(IUnityContainer container)
        {
            m_container = container;
            InitializeComponent();
        }

        #region IMfpCommand Members

        public string CommandName
        {
            get { return MfpCommandNames.MfpEv1_Header_SL0; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return "MFP EV1"; }
        }

        #endregion

        /// <summary>
        /// The model writes the rows selected here; the new-row placeholder is left out.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var model = DataContext as ISL0EV1Model;
            if (model != null)
            {
                model.SelectedMifareData = _DataGrid.SelectedItems.OfType<MifareData>().ToList();
            }
        }
    }
}
