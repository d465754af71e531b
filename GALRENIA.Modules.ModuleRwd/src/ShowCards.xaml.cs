/*
 * Document pane exposed under the fixed command name "Show Cards", whose constructor stores the
 * Unity container and loads the XAML, and whose LastActivationTime is a plain auto-property that
 * this class never sets itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using System.Windows.Media.Animation;

using GALRENIA.Modules.ControlsAndUtilities;
using AvalonDock;
using GALRENIA.History;
using ActionService;
using GALRENIA.Log;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// Interaction logic for ShowCards.xaml
    /// </summary>
    public partial class ShowCards : DocumentContent, IRwdCommand
    {
        private readonly IUnityContainer m_container;

        public ShowCards(IUnityContainer container)
        {
            m_container = container;
            // The container is stored before InitializeComponent, so it is already available to
            // any handler that runs while the XAML loads.
            InitializeComponent();
        }

        #region IRwdCommand Members
        public string CommandName
        {
            get { return "Show Cards"; }
        }

        public System.DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion
    }
}
