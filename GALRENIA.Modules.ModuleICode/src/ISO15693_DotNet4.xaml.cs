/*
 * Document pane for ISO15693 that watches its own DataContext through a property descriptor and
 * ties that subscription to whether the pane is loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Xml.Schema;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ProfileManager.Core;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Interaction logic for ISO15693_DotNet4.xaml
    /// </summary>
    public partial class ISO15693_DotNet4 : DocumentContent, IICodeCommand
    {
        #region Fields

        private readonly IUnityContainer m_container;

        #endregion

        #region Constructor
        public ISO15693_DotNet4(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            this.Title = "ISO15693";
            // The descriptor for DataContext lets a plain EventHandler hear value changes on this
            // one instance.
            DependencyPropertyDescriptor d = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(ISO15693_DotNet4));
            System.EventHandler dataContextChanged = delegate
            {
                var model = this.DataContext;
            };
            d.AddValueChanged(this, dataContextChanged);
            Loaded += (sender, e) =>
            {
                // Removing before adding keeps a single registration, since the constructor has
                // already added the handler and Loaded can fire more than once.
                d.RemoveValueChanged(this, dataContextChanged);
                d.AddValueChanged(this, dataContextChanged);
            };
            // AddValueChanged holds a strong reference to the control, so removing the handler on
            // Unloaded lets an unloaded pane be collected; a later Loaded adds it back.
            Unloaded += (sender, e) => d.RemoveValueChanged(this, dataContextChanged);
        }
        #endregion  
        #region IICodeCommand Members
        public string CommandName
        {
            get { return "ISO15693"; }
        }
        #endregion

        private void Help1_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
        }
    }
}
