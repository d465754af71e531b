/*
 * Hosts the EV1 Authentication page as an AvalonDock document whose title and CommandName are both
 * "Authentication". ProductName "DES EV1" tells it apart from same-named pages of other products.
 * LastActivationTime is only stored here, for callers to set and read.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for EV1Authentication.xaml
    /// </summary>
    public partial class EV1Authentication : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public EV1Authentication(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Authentication";
        }

        #region IDESFireCommand Members

        public string CommandName
        {
            get { return "Authentication"; }
        }

        public DateTime LastActivationTime { get; set; }

        #endregion

        #region IDesfireProductName Members

        public string ProductName
        {
            get { return "DES EV1"; }
        }

        #endregion
    }
}
