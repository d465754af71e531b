/*
 * Provides an AvalonDock document tab for decrypting a ReaderID, with fixed command and product
 * names. Each time its DataContext is set to a DecryptReaderIdModel, it subscribes to that model's
 * KeyStoreChanged event. The handler copies each key entry's name and its Va, Vb and Vc values
 * from the event's container into the items already shown in the key store control. The tab's
 * content starts as a text block built from the title.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using System.Linq;
using System.ComponentModel;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    public partial class DecryptReaderId : DocumentContent, GALRENIA.Modules.ModuleMfp.IMfpCommand, GALRENIA.Modules.ModuleMfp.IMfpProductName
    {
        private readonly IUnityContainer m_container;
        public DecryptReaderId(IUnityContainer container)
        {
            this.InitializeComponent();
            this.m_container = container;
            this.Title = "Decrypt ReaderID";
            PropertyDescriptor dataContextDescriptor = TypeDescriptor.GetProperties(this)["DataContext"];

            // The callback runs on every DataContext assignment. Each new model gets its own
            // handler, and handlers attached to earlier models are never removed.
            dataContextDescriptor.AddValueChanged(this, (sender, e) =>
            {
                // A DataContext of another type gives null here and no handler is added.
                var viewModel = this.DataContext as DecryptReaderIdModel;
                if (viewModel == null)
                {
                    return;
                }
                viewModel.KeyStoreChanged += (sender2, e2) =>
                {
                    List<KeyStoreSWModel> innerItems = this._KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                    List<KeyStoreSWModel> outerItems = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();

                    // Items are synced only when both lists have the same length. For example, 3
                    // shown and 3 received are synced, but 3 shown and 4 received change nothing.
                    if (outerItems.Count != innerItems.Count)
                    {
                        return;
                    }
                    for (int i = 0; i < outerItems.Count; i++)
                    {

                        // Entries are paired by position, not by key. Each property is written
                        // only when its value differs from the incoming one.
                        if (!innerItems[i].KeyNrAndName.Equals(outerItems[i].KeyNrAndName))
                        {
                            innerItems[i].KeyNrAndName = outerItems[i].KeyNrAndName;
                        }

                        if (innerItems[i].Va != outerItems[i].Va)
                        {
                            innerItems[i].Va = outerItems[i].Va;
                        }

                        if (innerItems[i].Vb != outerItems[i].Vb)
                        {
                            innerItems[i].Vb = outerItems[i].Vb;
                        }

                        if (innerItems[i].Vc != outerItems[i].Vc)
                        {
                            innerItems[i].Vc = outerItems[i].Vc;
                        }
                    }
                    return;
                };
            });

            this.Content = null;
            // The placeholder replaces whatever InitializeComponent put in Content.
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }
        
        public string CommandName
        {
            get
            {
                return "Decrypt ReaderID";
            }
        }
        public DateTime LastActivationTime { get; set; }
        public string ProductName
        {
            get
            {
                return "MFP EV1";
            }
        }
    }
}
