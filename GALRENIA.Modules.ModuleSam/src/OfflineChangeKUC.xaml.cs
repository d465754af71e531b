/*
 * Docked page for the OfflineChangeKUC SAM command. The constructor loads the XAML, keeps the
 * Unity container, sets the Title, and then replaces the content with a message block built from
 * that Title.
 */
using System;
using Microsoft.Practices.Unity;
using System.Windows;

namespace GALRENIA.Modules.ModuleSam
{
    //
    // Interaction logic for OfflineChangeKUC.xaml
    //
    public partial class OfflineChangeKUC : AvalonDock.DocumentContent, ISamCommand
    {
        private readonly IUnityContainer m_container;

        public OfflineChangeKUC(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            // Title is set before the content lines because the message block's text is read from
            // it.
            Title = "OfflineChangeKUC";

            Content = null;
            Content = GALRENIA.Modules.Navigator.NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        #region ISamCommand Members

        public string CommandName
        {
            get { return "OfflineChangeKUC"; }
        }

        public DateTime LastActivationTime { get; set; }

        #endregion
    }
}
