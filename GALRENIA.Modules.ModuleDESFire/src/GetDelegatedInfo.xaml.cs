/*
 * The EV2 "Get Delegated Info" document of the DESFire page. ModuleDESFireView builds it by
 * reflection through its IUnityContainer constructor, finds it again by CommandName and writes
 * ProductName to the History.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for GetDelegatedInfo.xaml
    /// </summary>
    public partial class GetDelegatedInfo : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public GetDelegatedInfo(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Get Delegated Info";
        }

        #region IDESFireCommand Members

        /// <summary>
        /// Must equal this view's key in ModuleDESFireView's view table, because open documents are
        /// looked up by this name.
        /// </summary>
        public string CommandName
        {
            get { return "Get Delegated Info"; }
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
