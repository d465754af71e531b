/*
 * A WPF document panel titled "Authentication" for the NTAG413DNA product that reports fixed
 * command and product names and a settable last activation time. It watches the panel's
 * DataContext, and when a model arrives it hooks that model's KeyStoreChanged event. On each
 * event, the key entries shown in the keystore control are overwritten field by field from the
 * event's container. The DataContext watch is registered in the constructor, re-registered on
 * Loaded and dropped on Unloaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Regions;
using AvalonDock;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG413DNA_Authentication : DocumentContent, INtagi2cCommand, INtagProductName
    {
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Backs LastActivationTime and stays DateTime.MinValue until a value is assigned.
        /// </summary>
        private DateTime lu;

        public NTAG413DNA_Authentication(IUnityContainer container)
        {
            // Builds the XAML-defined tree, including _KeyStoreCtrl, which the keystore handler
            // below reads from later.
            this.InitializeComponent();

            m_container = container;

            this.Title = "Authentication";
            // Runs on every DataContext change and subscribes to KeyStoreChanged of the new model.
            // A DataContext that is not an NTAG413DNAAuthenticationModel (or null) is ignored.
            var dataContextDescriptor = TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextChanged = (sender, e) =>
                     {
                         NTAG413DNAAuthenticationModel tmp =
                                 this.DataContext as NTAG413DNAAuthenticationModel;
                         if (tmp == null)
                         {
                             return;
                         }
                         // Each DataContext change that yields a model adds one more handler to
                         // that model's event.
                         tmp.KeyStoreChanged += (sender2, e2) =>
                         {
                             // OfType keeps only KeyStoreSWModel entries, so positions are counted
                             // among those entries alone; other item types in either list shift
                             // nothing.
                             List<KeyStoreSWModel> tmp_keystorecontainer_items =
                                 this._KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                             List<KeyStoreSWModel> tmp_event_keystorecontainer_items =
                                 e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();

                             // Items are matched by position and synced only when both lists have
                             // the same length. If the keystore gained or lost entries, the shown
                             // items stay as they are.
                             if (tmp_event_keystorecontainer_items.Count == tmp_keystorecontainer_items.Count)
                             {
                                 // Example: both lists hold three entries, so index 0 of the
                                 // control is synced from index 0 of the event, 1 from 1, and 2
                                 // from 2.
                                 for (int index = 0; index < tmp_event_keystorecontainer_items.Count; index++)
                                 {
                                     // Each field is copied only when it differs, so unchanged
                                     // items are never reassigned.
                                     if (!tmp_keystorecontainer_items[index].KeyNrAndName.Equals(tmp_event_keystorecontainer_items[index].KeyNrAndName))
                                     {
                                         tmp_keystorecontainer_items[index].KeyNrAndName = tmp_event_keystorecontainer_items[index].KeyNrAndName;
                                     }
                                     // Va, Vb and Vc are compared with != rather than Equals, so
                                     // the copy is skipped whenever that operator reports the two
                                     // values as equal.
                                     if (tmp_keystorecontainer_items[index].Va != tmp_event_keystorecontainer_items[index].Va)
                                     {
                                         tmp_keystorecontainer_items[index].Va = tmp_event_keystorecontainer_items[index].Va;
                                     }
                                     if (tmp_keystorecontainer_items[index].Vb != tmp_event_keystorecontainer_items[index].Vb)
                                     {
                                         tmp_keystorecontainer_items[index].Vb = tmp_event_keystorecontainer_items[index].Vb;
                                     }
                                     if (tmp_keystorecontainer_items[index].Vc != tmp_event_keystorecontainer_items[index].Vc)
                                     {
                                         tmp_keystorecontainer_items[index].Vc = tmp_event_keystorecontainer_items[index].Vc;
                                     }
                                 }
                             }
                         };
                     };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            // Removing before adding means a Loaded that follows the constructor's registration,
            // or a repeated Loaded, still leaves exactly one registration of the handler.
            Loaded += delegate
            {
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            // While unloaded, DataContext changes no longer reach the handler, so a model set then
            // is not hooked until the next Loaded.
            Unloaded += delegate { dataContextDescriptor.RemoveValueChanged(this, dataContextChanged); };

            // Replaces the content built by InitializeComponent with a message block made from
            // Title, so Title has to be set first.
            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public string CommandName
        {
            get
            {
                // The returned text ends with a space, so it does not match Title exactly.
                return "Authentication ";
            }
        }

        /// <summary>
        /// Plain pass-through to lu with no check on the assigned value.
        /// </summary>
        public DateTime LastActivationTime
        {
            get
            {
                return lu;
            }
            set
            {
                lu = value;
            }
        }

        public string ProductName
        {
            get
            {
                // Constant product name that does not depend on the bound model.
                return "NTAG413DNA";
            }
        }
    }
}
