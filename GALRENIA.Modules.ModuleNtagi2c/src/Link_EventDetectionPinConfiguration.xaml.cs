#region File / .Net Framework Header

//-----------------------------------------------------------------------------
// Link_EventDetectionPinConfiguration.xaml.cs
// 
// Class file for the Link_EventDetectionPinConfiguration view. 
//-----------------------------------------------------------------------------
#endregion

#region Using Directives

using System;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
#endregion

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for Link_EventDetectionPinConfiguration.xaml
    /// </summary>
    public partial class Link_EventDetectionPinConfiguration : DocumentContent,INtagi2cCommand
    {
        #region Fields

        /// <summary>
        /// Presents a dockable document for the link event detection pin configuration, holding the
        /// Unity container it was constructed with in m_container. The constructor ties a
        /// DataContext change handler to the view's lifetime. It is added once at construction,
        /// removed and re-added on Loaded, and removed on Unloaded, so at most one copy is attached
        /// at a time.
        /// </summary>
        private readonly IUnityContainer m_container;
        #endregion

        #region Constructor

        public Link_EventDetectionPinConfiguration(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            // The descriptor is looked up for FrameworkElement.DataContextProperty, which this
            // view inherits through DocumentContent.
            DependencyPropertyDescriptor DependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(FrameworkElement));

            EventHandler dataContextChanged = delegate {

                // The as cast gives null rather than throwing when DataContext holds another type
                // or nothing.
                var config = DataContext as NTAG5EditConfigurationModel;
            };
            DependencyPropertyDescriptor.AddValueChanged(this, dataContextChanged);
            // The remove-then-add pair avoids a second subscription on first load and restores the
            // one dropped by an earlier Unloaded.
            Loaded += delegate
            {
                DependencyPropertyDescriptor.RemoveValueChanged(this, dataContextChanged);
                DependencyPropertyDescriptor.AddValueChanged(this, dataContextChanged);
            };
            // Without this removal the descriptor's strong reference would keep an unloaded view
            // alive.
            Unloaded += delegate { DependencyPropertyDescriptor.RemoveValueChanged(this, dataContextChanged); };

            Title = "Link Event Detection Pin Configuration Settings";
        }

        #endregion

        #region INtagi2cCommand Members

        /// <summary>
        /// The text is the same as Title.
        /// </summary>
        public string CommandName => "Link Event Detection Pin Configuration Settings";
        public DateTime LastActivationTime { get; set; }
        #endregion
    }
}
