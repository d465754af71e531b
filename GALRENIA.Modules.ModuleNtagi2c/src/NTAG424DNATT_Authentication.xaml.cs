/*
 * Serves as the Authentication document view for the tag-tamper variant. The constructor builds
 * the XAML and registers a DataContext-change handler. When the context is an
 * NTAG424DNAAuthenticationModel, that handler subscribes to the model's KeyStoreChanged event and
 * copies changed key entries into the items already shown in _KeyStoreCtrl. The handler is
 * attached at construction, reattached on Loaded and detached on Unloaded. The constructor then
 * collapses the LRP, reference-key and keystore-switch controls and repositions the rest.
 */
using System;
using System.ComponentModel;
using System.Linq;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNATT_Authentication.xaml
    /// </summary>
    public partial class NTAG424DNATT_Authentication : DocumentContent, INtagi2cCommand,INtagProductName
    {
        readonly IUnityContainer m_container;
        public NTAG424DNATT_Authentication(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            this.Title = "Authentication  ";
            PropertyDescriptor dpd = TypeDescriptor.GetProperties(this)["DataContext"];
          
            // Each run with a model in the DataContext adds another KeyStoreChanged subscription
            // to that model.
            EventHandler dataContextChanged = delegate(object sender, EventArgs e)
            {
                var dataContext = DataContext as NTAG424DNAAuthenticationModel;
                if (dataContext == null)
                    return;
                dataContext.KeyStoreChanged +=
               delegate(object sender2, KeyStoreChangedEventArgs e2)
               {
                   var currentKeyStore = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                   var updatedKeyStore = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                   // Entries are paired by index and synced only when both lists have the same
                   // length. With 5 shown and 6 incoming, nothing is updated. Existing item
                   // objects are edited in place, not replaced.
                   if(updatedKeyStore.Count == currentKeyStore.Count)
                    for (int i = 0; i < updatedKeyStore.Count; i++)
                    {
                        // Each property is assigned only when it differs, so unchanged values are
                        // not written again.
                        if (!currentKeyStore[i].KeyNrAndName.Equals(updatedKeyStore[i].KeyNrAndName))
                            currentKeyStore[i].KeyNrAndName = updatedKeyStore[i].KeyNrAndName;

                        if (currentKeyStore[i].Va != updatedKeyStore[i].Va)
                            currentKeyStore[i].Va = updatedKeyStore[i].Va;

                        if (currentKeyStore[i].Vb != updatedKeyStore[i].Vb)
                            currentKeyStore[i].Vb = updatedKeyStore[i].Vb;

                       if (currentKeyStore[i].Vc != updatedKeyStore[i].Vc)
                            currentKeyStore[i].Vc = updatedKeyStore[i].Vc;

                   }
               };
            };
            dpd.AddValueChanged(this, dataContextChanged);
            // Removing before adding keeps one registration, both on the first load (the
            // constructor already added it) and on a reload after Unloaded removed it.
            Loaded += delegate
            {
                dpd.RemoveValueChanged(this, dataContextChanged);
                dpd.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += delegate { dpd.RemoveValueChanged(this, dataContextChanged); }; 
            this.authLRPFirst.Visibility = System.Windows.Visibility.Collapsed;           
            this.authLRPNonFirst.Visibility = System.Windows.Visibility.Collapsed; 
            this.authLRPNonFirstTooltip.Visibility=System.Windows.Visibility.Collapsed;
            this.authLRPFirstTooltip.Visibility=System.Windows.Visibility.Collapsed;
            this.lblRefKeyNo.Visibility = System.Windows.Visibility.Collapsed;
            this.lblRefKeyVersion.Visibility = System.Windows.Visibility.Collapsed;
            this.cboRefKeyNo.Visibility = System.Windows.Visibility.Collapsed;
            this.cboRefKeyVersion.Visibility = System.Windows.Visibility.Collapsed;
            this.keystoreSlider.Visibility = System.Windows.Visibility.Collapsed;
            this.lblSWKeystore.Visibility = System.Windows.Visibility.Collapsed;
            this.lblHWKeystore.Visibility = System.Windows.Visibility.Collapsed;
            // With the switch and reference-key controls collapsed, these margins stack the
            // keystore label, keystore selector and card key number at the left. They place the
            // diversification and PCD capability groups at x offsets 192 and 513.
            this.lblSwKeystore.Margin = new System.Windows.Thickness(4, 9, 0, 0);
            this._KeyStoreCtrl.Margin = new System.Windows.Thickness(8, 30, 0, 0);
            this.lblCardKeyNo.Margin = new System.Windows.Thickness(8, 60, 0, 0);
            this.cboCardKeyNo.Margin = new System.Windows.Thickness(8, 76, 0, 0);

            this.chkDiversification.Margin = new System.Windows.Thickness(192, 15, 0, 0);
            this.grpDiversification.Margin = new System.Windows.Thickness(192, 28, 0, 0);
            this.chkPcdCaps.Margin = new System.Windows.Thickness(513, 15, 0, 0);
            this.grpPcdCaps.Margin = new System.Windows.Thickness(513, 28, 0, 0);
            
        }

        /// <summary>
        /// Same text as the Title set in the constructor, trailing spaces included.
        /// </summary>
        public string CommandName
        {
            get
            {
                return "Authentication  ";
            }
        }

        private DateTime m_lastActivationTime;
        /// <summary>
        /// Only stored here; no code in this class assigns it.
        /// </summary>
        public DateTime LastActivationTime
        {
            get { return m_lastActivationTime; }
            set { m_lastActivationTime = value; }
        } 

        public string ProductName
        {
            get { return "NTAG424DNA TagTamper"; }
        }
    }
}
