/*
 * AvalonDock document page that identifies itself as the SAM command "OfflineChangeDisableKey".
 * Its constructor sets the title to that same name and then replaces the content with a text block
 * built from it. LastActivationTime is plain storage for callers.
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
    /// Interaction logic for OfflineChangeDisableKey.xaml
    /// </summary>
    public partial class OfflineChangeDisableKey : AvalonDock.DocumentContent, ISamCommand
    {
        readonly IUnityContainer m_container;

        public OfflineChangeDisableKey(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            // Title is assigned before the content is built, because CreateTxtBlockWithMsg
            // receives it as the message.
            Title = "OfflineChangeDisableKey";
            Content = null;   // workaround for AvalonDock - binding a control to Content created errors
            Content = Navigator.NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        #region ISamCommand

        public string CommandName
        {
            // Same string as the Title set in the constructor.
            get { return "OfflineChangeDisableKey"; }
        }

        public DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion
    }
}
