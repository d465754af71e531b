/*
 * Docked document for the DESFire "Free Mem & Format" command. It reports its command and product
 * names through the two interfaces. Once constructed, it shows a message element built from its
 * title in place of its XAML content.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for FreeMemory.xaml
    /// </summary>
    public partial class FreeMemory : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;
        public FreeMemory(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Free Mem & Format";
            Content = null;
            // Swaps out the content that InitializeComponent loaded for the element built from the
            // title.
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
       }


        #region IDESFireCommand Members

        public string CommandName
        {
            get { return "Free Mem & Format"; }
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
