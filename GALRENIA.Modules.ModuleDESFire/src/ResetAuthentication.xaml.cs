/*
 * Defines an EV2 reset-authentication page whose content is only what
 * NavigatorModule.CreateTxtBlockWithMsg builds from its title. The constructor loads the XAML,
 * keeps the Unity container, sets Title to the EV2 reset-authentication page name, and then
 * replaces Content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Modules.Navigator;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    public partial class ResetAuthentication : IDESFireCommand, IDesfireProductName
    {

        #region Constructor and Initialization
        readonly IUnityContainer m_container;
        public ResetAuthentication(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            Title = DESFireCommandNames.DESEV2_ResetAuth_Page;
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }
        #endregion

        #region IDesfireProductName Members

        public string ProductName { get { return DESFireCommandNames.DESEV2_Header; } }

        #endregion

        #region IDESFireCommand Members

        /// <summary>
        /// Command name equals the Title set in the constructor, and ProductName reports the EV2
        /// header.
        /// </summary>
        public string CommandName { get { return DESFireCommandNames.DESEV2_ResetAuth_Page; } }
        public DateTime LastActivationTime { get; set; }

        #endregion
    }

}
