/*
 * A docked document page for the SAM command named "ActivateOfflineKey". Its constructor loads the
 * XAML layout, then discards whatever content that produced and shows instead an element that
 * NavigatorModule.CreateTxtBlockWithMsg builds from the page Title. LastActivationTime is a plain
 * stored value with no logic.
 */
using System;
using System.Windows.Controls;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using Microsoft.Practices.Unity;
using AvalonDock;
using GALRENIA.Modules.Navigator;
namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for ActivateOfflineKey.xaml
    /// </summary>
    public partial class ActivateOfflineKey : DocumentContent,ISamCommand
    {
        #region Constructor
        public ActivateOfflineKey(IUnityContainer container)
        {
            this.InitializeComponent();
            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }
        #endregion

        #region ISamCommand Implementation
        public string CommandName
        {
            get { return "ActivateOfflineKey"; }
        }

        public DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion

    }
}
