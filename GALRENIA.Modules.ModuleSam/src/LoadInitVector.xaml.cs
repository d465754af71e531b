/*
 * A dockable document that serves as the SAM command named LoadInitVector. The constructor
 * replaces its XAML-built content with what NavigatorModule.CreateTxtBlockWithMsg builds from the
 * Title.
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
    /// Interaction logic for LoadInitVector.xaml
    /// </summary>
    public partial class LoadInitVector : DocumentContent, ISamCommand
    {

        public LoadInitVector(IUnityContainer container)
        {
            InitializeComponent();

            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public string CommandName
        {
            get { return @"LoadInitVector"; }
        }

        /// <summary>
        /// Nothing in this class reads or sets this value; it is only stored here.
        /// </summary>
        public DateTime LastActivationTime { get; set; }
    }
}
