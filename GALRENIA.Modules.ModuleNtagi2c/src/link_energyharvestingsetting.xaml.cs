/*
 * Hosts the Link Energy Harvesting Settings screen as a dockable document. It listens for
 * DataContext changes only while the view is loaded: the listener is attached at construction,
 * attached again on each Loaded event and removed on Unloaded.
 */
using System;
using System.ComponentModel;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for link_energyharvestingsetting.xaml
    /// </summary>
    public partial class Link_EnergyHarvestingSetting : DocumentContent, INtagi2cCommand
    {
        readonly IUnityContainer m_container;

        public Link_EnergyHarvestingSetting(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
           
            PropertyDescriptor dpd = TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextChanged = delegate(object sender, EventArgs e)
            {
                var dataContext = DataContext as NTAG5EditConfigurationModel;
              
            };
            dpd.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Removing before adding keeps a single registration. The constructor has already
                // attached the handler, so without this the first Loaded would attach it twice.
                // Later Loaded events restore the handler that Unloaded dropped.
                dpd.RemoveValueChanged(this, dataContextChanged);
                dpd.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += delegate { dpd.RemoveValueChanged(this, dataContextChanged); };

            this.Title = "Link Energy Harvesting Settings";
            
        }

        /// <summary>
        /// Same text as the Title. This class implements only INtagi2cCommand, so unlike the
        /// NTAG424DNA screens it reports no product name.
        /// </summary>
        public string CommandName
        {
            get
            {
                return "Link Energy Harvesting Settings";
            }
        }

        private DateTime m_lastActivationTime;
        public DateTime LastActivationTime
        {
            get { return m_lastActivationTime; }
            set { m_lastActivationTime = value; }
        } 
    }
}
