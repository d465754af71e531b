/*
 * A dockable document that serves as the SAM command named Data Processing. It keeps the injected
 * Unity container and swaps its XAML-built content for what NavigatorModule.CreateTxtBlockWithMsg
 * builds from the Title.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for DataProcessingSAM.xaml
    /// </summary>
    public partial class DataProcessingSAM : DocumentContent, ISamCommand
    {
        private readonly IUnityContainer m_container;

        public DataProcessingSAM(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            this.Content = null;
            // Title is read after InitializeComponent, so a title set in the XAML is the one used.
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public string CommandName
        {
            get { return @"Data Processing"; }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
