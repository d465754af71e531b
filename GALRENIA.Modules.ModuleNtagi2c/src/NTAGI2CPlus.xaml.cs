using System;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAGI2CPlus.xaml: the NTAG I2C plus page, bound to NTAGI2CV2Model.
    /// </summary>
    public partial class NTAGI2CPlus : DocumentContent, INtagi2cCommand
    {
        readonly IUnityContainer m_container;
        private DateTime m_lastActivationTime;

        public NTAGI2CPlus(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            _PassWdAuthDataGrid.SelectionChanged += PasswdGrid_SelectionChanged;
            Title = CommandName;
        }

        #region INtagi2cCommand Members

        public string CommandName
        {
            get { return "NTAGI2C Plus Product"; }
        }

        public DateTime LastActivationTime { get { return m_lastActivationTime; } set { m_lastActivationTime = value; } }

        #endregion

        /// <summary>
        /// The grid's live selection goes to the model; the read, write and fast read commands
        /// act on it.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var model = DataContext as INTAGI2CV2Model;
            if (model != null)
                model.SelectedNtagI2cV2Data = _DataGrid.SelectedItems;
        }

        private void PasswdGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var model = DataContext as INTAGI2CV2Model;
            if (model != null)
                model.SelectedMifareUltralightPasswd = _PassWdAuthDataGrid.SelectedItems;
        }
    }
}
