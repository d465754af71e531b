/*
 * Provides the dockable WPF document behind the Change File Settings command for the DES EV1
 * product. The constructor builds the XAML view, keeps the injected Unity container, then replaces
 * the built content with an element made from the title.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Fasterflect;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.Navigator;
using Microsoft.Practices.Unity;
using BraviNor;
using GALRENIA.Modules.ModuleDESFire.Core;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for ChangeFile.xaml
    /// </summary>
    public partial class ChangeFile : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        /// <summary>
        /// ChangeFile
        /// </summary>
        /// <param name="container"></param>
        public ChangeFile(IUnityContainer container)
          : base()
        {
            InitializeComponent();
            m_container = container;
            this.Title = "Change File Settings";
            // Title is set just above because it feeds this call; the XAML-built content is
            // dropped in favour of the returned element.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        /// <summary>
        /// CommandName
        /// </summary>
        public string CommandName
        {
            get
            {
                // Same literal as the constructor's Title; change both together.
                return "Change File Settings";
            }
        }

        /// <summary>
        /// Last Activation Time
        /// </summary>
        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get
            {
                return "DES EV1";
            }
        }
    }
}
