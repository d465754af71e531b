/*
 * Presents one SAM command as a dockable document that shows only its title, and reports the
 * command's fixed name and last activation time through ISamCommand.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for AuthenticateMFP.xaml
    /// </summary>
    public partial class AuthenticateMFP : DocumentContent, ISamCommand
    {
        public AuthenticateMFP(IUnityContainer container)
        {
            InitializeComponent();

            // Content built by the XAML is discarded and replaced with a text block made from
            // Title as it stands after loading.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);           
        }

        #region ISamCommand Members

        public string CommandName
        {
            get { return "AuthenticateMFP"; }
        }

        #endregion

        #region ISamCommand Members


        public DateTime LastActivationTime
        {
            get;
            set;
        }

        #endregion
    }
}
