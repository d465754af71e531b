/*
 * Docked document for the DESFire "Get Card UID" command. It exposes its command and product names
 * and, after construction, displays a title-based message element instead of the layout loaded
 * from XAML.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for GetCardUID.xaml
    /// </summary>
    public partial class GetCardUid : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public GetCardUid(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // Title and CommandName carry the same text, trailing space included; keep the two
            // identical if either changes.
            Title = "Get Card UID " ;
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
       }

        #region IDESFireCommand Members

        public string CommandName
        {
            get { return "Get Card UID " ; }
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
