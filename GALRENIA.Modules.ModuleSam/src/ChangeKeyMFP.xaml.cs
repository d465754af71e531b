/*
 * Docked page for the ChangeKeyMFP SAM command; after the XAML loads, its content is replaced by a
 * message block built from its Title.
 */
using System;
using System.Windows;
using Microsoft.Practices.Unity;
using AvalonDock;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for ChangeKeyMFP.xaml
    /// </summary>
    public partial class ChangeKeyMFP : AvalonDock.DocumentContent, ISamCommand
    {
        public ChangeKeyMFP(IUnityContainer container)
        {
            this.InitializeComponent();

            this.Content = null;
            // Title is not assigned in this constructor, so the message shows whatever Title holds
            // after InitializeComponent.
            this.Content = GALRENIA.Modules.Navigator.NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        #region ISamCommand Members

        public string CommandName
        {
            get { return "ChangeKeyMFP"; }
        }

        public DateTime LastActivationTime { get; set; }

        #endregion
    }
}
