/*
 * Presents the virtual card and proximity check SAM command as a dockable document that shows only
 * its title, stores the injected Unity container, and reports its name and last activation time
 * through ISamCommand.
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
    /// Interaction logic for MFP_VC.xaml
    /// </summary>
    public partial class MFP_VC : DocumentContent, ISamCommand
    {
        readonly IUnityContainer m_container;

        public MFP_VC(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }
        #region ISamCommand Members

        /// <summary>
        /// Returned unchanged on every call, so each instance reports the same name.
        /// </summary>
        public string CommandName
        {
            get { return "X-Mode VirtualCard, ProximityCheck"; }
        }

        #endregion

        #region ISamCommand Members


        public DateTime LastActivationTime
        {
            get;
            set;
        }

        #endregion

      }
  }
