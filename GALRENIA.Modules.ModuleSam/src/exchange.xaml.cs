/*
 * AvalonDock document page that identifies itself as the SAM command "Exchange". On construction
 * it replaces its content with a text block built from its Title. LastActivationTime is plain
 * storage for callers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using AvalonDock;
using Microsoft.Practices.Unity;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ProfileManager.Core;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for Exchange.xaml
    /// </summary>
    public partial class Exchange : AvalonDock.DocumentContent, ISamCommand
    {
        readonly IUnityContainer m_container;

        public Exchange(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            Content = null;   // workaround for AvalonDock - binding a control to Content created errors
            // The constructor does not assign Title, so the text block uses whatever Title holds
            // after InitializeComponent.
            Content = Navigator.NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        #region ISamCommand

        public string CommandName
        {
            get { return "Exchange"; }
        }

        /// <summary>
        /// No logic is attached here: the value holds whatever callers assign through ISamCommand.
        /// </summary>
        public DateTime LastActivationTime
        {
            get;
            set;
        }

        #endregion
    }
}
