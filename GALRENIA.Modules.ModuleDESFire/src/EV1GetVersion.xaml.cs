/*
 * Hosts the EV1 GetVersion page as an AvalonDock document whose title and CommandName are both
 * "GetVersion". ProductName "DES EV1" sets it apart from other products' pages. LastActivationTime
 * is a plain stored value that callers set and read.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for EV1GetVersion.xaml
    /// </summary>
    public partial class EV1GetVersion : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public EV1GetVersion(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "GetVersion";
        }

        #region IDESFireCommand Members

        public string CommandName
        {
            get { return "GetVersion"; }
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
