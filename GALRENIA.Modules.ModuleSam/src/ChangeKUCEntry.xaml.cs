/*
 * A dockable document that serves as the SAM command named KUCEntryManagement. Once the XAML is
 * loaded, its content is replaced with whatever NavigatorModule.CreateTxtBlockWithMsg builds from
 * the document's Title.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for ChangeKUCEntry.xaml
    /// </summary>
    public partial class ChangeKUCEntry : DocumentContent, ISamCommand
    {
        public ChangeKUCEntry(IUnityContainer container)
        {
            InitializeComponent();

            this.Content = null;
            // Title is read after InitializeComponent, so any title set in the XAML is the one
            // passed on.
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public string CommandName
        {
            get { return @"KUCEntryManagement"; }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
