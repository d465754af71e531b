/*
 * A dockable document page for the ICODE authenticate command, exposing its label through the
 * IICodeCommand contract. The constructor builds the XAML view, keeps the Unity container, sets
 * the title and hooks a DataContext change listener that Loaded re-attaches and Unloaded detaches.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System.ComponentModel;
using System.Net.Cache;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.TextFormatting;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Interaction logic for ICodeDNAAuthenticate.xaml
    /// </summary>
    public partial class ICodeDNAAuthenticate : DocumentContent,IICodeCommand
    {
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Assigned from outside after construction; AssignValues returns at once while this is
        /// still null.
        /// </summary>
        public ICodeInventoryData m_IcodeInvData = null;
        public ICodeDNAAuthenticate(IUnityContainer container)
        {
            this.InitializeComponent();
            m_container = container;
            this.Title = "ICODE Authenticate ";

            PropertyDescriptor dataContextDescriptor = TypeDescriptor.GetProperties(this)["DataContext"];
            // Raised through the TypeDescriptor value-change mechanism each time DataContext
            // changes while it is attached.
            System.EventHandler dataContextChanged = (sender, e) =>
            {
                var d = this.DataContext;
            };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += (sender, e) =>
            {
                // Removing before adding leaves exactly one registration: the constructor already
                // added it, so the first Loaded would otherwise attach it twice, and after an
                // Unloaded this restores the listener.
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            // Detaching here drops the descriptor's hold on this handler while the page is out of
            // the visual tree.
            Unloaded += (sender, e) => dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
 
        }
       
        #region ICodeCommand Methods
  
        public string CommandName
        {
            get
            {
                // Matches the Title set in the constructor, trailing space included.
                return "ICODE Authenticate "; 
            }
        }
        #endregion
        public void AssignValues()
        {
            if (m_IcodeInvData == null)
                return;
           
        }
      
        
        #region Events

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion
   
    }
}
