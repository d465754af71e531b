/*
 * A docked document page for the SAM command named "PKI-KeyManagement". Its constructor loads the
 * XAML layout, then replaces that content with an element that
 * NavigatorModule.CreateTxtBlockWithMsg builds from the page Title. LastActivationTime is only
 * stored, with no logic attached.
 */
using System;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for KeyManagement.xaml
    /// </summary>
    public partial class KeyManagement : DocumentContent, ISamCommand
    {
        #region Constructor
        public KeyManagement(IUnityContainer container)
        {
            this.InitializeComponent();

            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }
        #endregion

        #region ISamCommand Implementation
        public string CommandName
        {
            get { return "PKI-KeyManagement"; }
        }

        public DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion
    }
}
