/*
 * Provides the dockable WPF document for the Free Mem command of the DES EV1 product. The
 * constructor builds the XAML view, stores the injected Unity container and swaps the content for
 * an element created from the title.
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
    /// Interaction logic for EV1FreeMemory.xaml
    /// </summary>
    public partial class EV1FreeMemory : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        /// <summary>
        /// EV1FreeMemory
        /// </summary>
        /// <param name="container"></param>
        public EV1FreeMemory(IUnityContainer container)
          : base()
        {
            InitializeComponent();
            m_container = container;
            this.Title = "Free Mem";
            // Clears the XAML-built content, then installs the element that
            // NavigatorModule.CreateTxtBlockWithMsg builds from the title set just above.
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
                // Matches the Title literal; keep the two in step.
                return "Free Mem";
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
