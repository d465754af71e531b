/*
 * Presents the MIFARE authentication SAM command as a dockable document that shows only its title,
 * and reports a fixed command name and a last activation time through ISamCommand; it also
 * declares handlers for the two send-part buttons.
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
    /// Interaction logic for AuthenticateMifare.xaml
    /// </summary>
    public partial class AuthenticateMifare : DocumentContent, ISamCommand
    {
        public AuthenticateMifare(IUnityContainer container)
        {
            InitializeComponent();

            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        #region ISamCommand Members

        public string CommandName
        {
            get { return "AuthenticateMIFARE"; }
        }

        #endregion

        #region ISamCommand Members


        /// <summary>
        /// Auto-property that stays at DateTime.MinValue until a caller assigns it, since nothing
        /// in this class sets it.
        /// </summary>
        public DateTime LastActivationTime
        {
            get;
            set;
        }

        #endregion

        private void btnSendPart1_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSendPart2_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
