/*
 * Document pane for the SAM command "PowerSaving": it keeps the Unity container it was given,
 * replaces its XAML content with a Title-based message block and exposes its name and activation
 * time for ISamCommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using GALRENIA.Modules.Navigator;
using Microsoft.Practices.Unity;
using ActionService;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for PowerSaving.xaml
    /// </summary>
    public partial class PowerSaving : DocumentContent, ISamCommand
    {

        /// <summary>
        /// Container passed to the constructor, held for the lifetime of the pane.
        /// </summary>
        private readonly IUnityContainer m_container;

        public PowerSaving(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Content = null;
            // The message text comes from whatever Title holds at this point, because the
            // constructor does not set it.
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        public string CommandName
        {
            get
            {
                return "PowerSaving";
            }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
