/*
 * Presents the DESFire data processing SAM command as a dockable document that shows only its
 * title, keeps the injected Unity container, and reports its name and last activation time through
 * ISamCommand.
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
    /// Interaction logic for DESFire.xaml
    /// </summary>
    public partial class DESFire : DocumentContent, ISamCommand
    {
        /// <summary>
        /// Container passed in at construction and kept for the lifetime of this view.
        /// </summary>
        readonly IUnityContainer m_container;

        public DESFire(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        public string CommandName
        {
            get { return "X-DESFire Data Processing"; }
        }


        public DateTime LastActivationTime
        {
            get;
            set;
        }
    }
}
