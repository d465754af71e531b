/*
 * The EV2 "GetConfig & SetConfig" document view. ModuleDESFireView constructs it by reflection
 * through the IUnityContainer constructor, stamps LastActivationTime on each activation and puts
 * ProductName in the History.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for GetSetConfig.xaml
    /// </summary>
    public partial class GetSetConfig : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public GetSetConfig(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "GetConfig & SetConfig";
        }

        #region IDESFireCommand Members

        /// <summary>
        /// Must match the view table key exactly, because open documents are found again by this
        /// name.
        /// </summary>
        public string CommandName
        {
            get { return "GetConfig & SetConfig"; }
        }

        public DateTime LastActivationTime { get; set; }

        #endregion

        #region IDesfireProductName Members

        public string ProductName
        {
            get { return "DES EV2"; }
        }

        #endregion
    }
}
