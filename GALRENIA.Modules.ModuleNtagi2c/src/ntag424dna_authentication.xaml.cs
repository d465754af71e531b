/*
 * Builds the authentication pane, keeps its shown key store entries in step with the model, and
 * hides the controls for LRP and for reference keys. The constructor registers a callback for
 * changes to DataContext. When the new DataContext is an NTAG424DNAAuthenticationModel, the
 * callback subscribes to that model's KeyStoreChanged event. The event handler then copies changed
 * fields into the entries already in _KeyStoreCtrl. The Loaded and Unloaded handlers add and
 * remove the DataContext callback, and CommandName and ProductName return fixed strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Log;
using AvalonDock;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNA_Authentication.xaml
    /// </summary>
    public partial class NTAG424DNA_Authentication : DocumentContent, INtagi2cCommand, INtagProductName
    {
        private readonly IUnityContainer m_container;
        public NTAG424DNA_Authentication(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Authentication";

            // FrameworkElement has no public DataContext-changed hook used here, so the property
            // descriptor for DataContext is used to get a value-change callback on this instance.
            PropertyDescriptor prop = TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextChanged = delegate(object sender /*NTAG424DNA_Authentication*/, EventArgs e)
                                        {
                                            // The cast yields null for any other DataContext type,
                                            // and such a DataContext is skipped.
                                            NTAG424DNAAuthenticationModel AuthModel = DataContext as NTAG424DNAAuthenticationModel;
                                            if (AuthModel == null) return;
                                            // The handler changes the existing item objects in
                                            // place and never replaces the control's item list. An
                                            // entry keeps its identity, and only the fields that
                                            // differ are written.
                                            AuthModel.KeyStoreChanged += delegate(object sender2, KeyStoreChangedEventArgs e2)
                                            {
                                                // Entries are matched by position, so the control's
                                                // items and the event's container must list the keys
                                                // in the same order.
                                                List<KeyStoreSWModel> KeyStore       = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                                                List<KeyStoreSWModel> KeyStoreLatest = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                                                // If the counts differ, nothing is updated. For
                                                // example, 3 shown entries against 4 incoming
                                                // entries leave all 3 shown entries unchanged.
                                                if (KeyStoreLatest.Count != KeyStore.Count) return;
                                                for (int i = 0; i < KeyStoreLatest.Count; i++)
                                                {
                                                    // Each field is written only when its value differs,
                                                    // so an entry whose four fields all match gets no
                                                    // setter calls.
                                                    if (!KeyStore[i].KeyNrAndName.Equals(KeyStoreLatest[i].KeyNrAndName))
                                                        KeyStore   [i].KeyNrAndName = KeyStoreLatest[i].KeyNrAndName;
                                                    if (KeyStore[i].Va != KeyStoreLatest[i].Va)
                                                        KeyStore   [i].Va = KeyStoreLatest[i].Va;
                                                    if (KeyStore[i].Vb != KeyStoreLatest[i].Vb)
                                                        KeyStore   [i].Vb = KeyStoreLatest[i].Vb;
                                                    if (KeyStore[i].Vc != KeyStoreLatest[i].Vc)
                                                        KeyStore   [i].Vc = KeyStoreLatest[i].Vc;
                                                }
                                            };
                                        };
            prop.AddValueChanged(this, dataContextChanged);
            // The callback is removed before it is added again, so repeated Loaded events leave
            // exactly one registration and never stack duplicates.
            Loaded += delegate
            {
                prop.RemoveValueChanged(this, dataContextChanged);
                prop.AddValueChanged(this, dataContextChanged);
            };
            // Removing the callback on Unloaded stops DataContext changes from being handled while
            // the pane is unloaded, and Loaded restores it.
            Unloaded += delegate { prop.RemoveValueChanged(this, dataContextChanged); };

            // The LRP authentication options and their tooltips are hidden and never shown again
            // in this constructor.
            authLRPFirst.Visibility                       = Visibility.Hidden;
            authLRPNonFirst.Visibility                    = Visibility.Hidden;
            authLRPNonFirstTooltip.Visibility             = Visibility.Hidden;
            authLRPFirstTooltip.Visibility                = Visibility.Hidden;
            // Hide KeyStore UI Elements
            lblRefKeyNo.Visibility                        = Visibility.Hidden;
            lblRefKeyVersion.Visibility                   = Visibility.Hidden;
            cboRefKeyNo.Visibility                        = Visibility.Hidden;
            cboRefKeyVersion.Visibility                   = Visibility.Hidden;
            keystoreSlider.Visibility                     = Visibility.Hidden;
            lblSWKeystore.Visibility                      = Visibility.Hidden;
            lblHWKeystore.Visibility                      = Visibility.Hidden;
            // These margins move the software key store controls and the card key picker up into
            // the space the hidden controls leave, and shift the diversification and PCD
            // capability groups to fixed offsets.
            lblSwKeystore.Margin                          = new Thickness(4, 9, 0, 0);
            _KeyStoreCtrl.Margin                          = new Thickness(8, 30, 0, 0);
            lblCardKeyNo.Margin                           = new Thickness(8, 60, 0, 0);
            cboCardKeyNo.Margin                           = new Thickness(8, 76, 0, 0);
            chkDiversification.Margin                     = new Thickness(192,15, 0, 0);
            grpDiversification.Margin                     = new Thickness(192,28, 0, 0);
            chkPcdCaps.Margin                             = new Thickness(513, 15, 0, 0);
            grpPcdCaps.Margin                             = new Thickness(513,28,0,0);

            return;
        }
        public string CommandName
        {
            get { return "Authentication"; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return "NTAG424DNA"; }
        }
    }
}
