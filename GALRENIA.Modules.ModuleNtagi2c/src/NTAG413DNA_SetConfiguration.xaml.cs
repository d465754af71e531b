/*
 * Shows the NTAG413DNA Set Configuration command as a dockable document with fixed command and
 * product names. The configuration group box is enabled only while SMCrdBtn is checked: the
 * constructor copies the starting state, and the Checked and Unchecked handlers keep it in step
 * afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;


using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG413DNA_SetConfiguration.xaml
    /// </summary>
    public partial class NTAG413DNA_SetConfiguration : DocumentContent, INtagi2cCommand, INtagProductName
    {
        private readonly IUnityContainer m_container;

        public NTAG413DNA_SetConfiguration(IUnityContainer container)
        {
            this.InitializeComponent();

            m_container = container;

            this.Title = "Set Configuration ";
            // Clears Content and replaces the loaded view with the element CreateTxtBlockWithMsg
            // builds from the title.
            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
            // Checked and Unchecked fire only on changes, so the initial state must be copied
            // here. IsChecked is a nullable bool, and .Value throws InvalidOperationException if
            // it is null.
            if (SMCrdBtn.IsChecked.Value)
                grpBoxSetConfg.IsEnabled = true;
            else
                grpBoxSetConfg.IsEnabled = false;

        }

        #region INtagi2CCommand Members
        public string CommandName
        {
            get { return "Set Configuration "; }
        }

        private DateTime lastActivationTime;
        public DateTime LastActivationTime
        {
            get { return lastActivationTime; }
            set { lastActivationTime = value; }
        }
        #endregion

        #region INtagProductName Members

        public string ProductName { get { return "NTAG413DNA"; } }
        #endregion

        /// <summary>
        /// Turns the group box on when SMCrdBtn becomes checked.
        /// </summary>
        private void SMCrdBtn_Checked(object sender, RoutedEventArgs e)
        {
            grpBoxSetConfg.IsEnabled = true;
        }

        /// <summary>
        /// Turns the group box off again when SMCrdBtn is cleared.
        /// </summary>
        private void SMCrdBtn_Unchecked(object sender, RoutedEventArgs e)
        {
            grpBoxSetConfg.IsEnabled = false;
        }
    }
}
