/*
 * Hosts the TMI and TMV command as a dockable document and keeps its key-store control in step
 * with its view model. The constructor loads the XAML, sets the title, then listens for
 * DataContext changes. When a CalculateTMVModel arrives, it subscribes to that model's
 * KeyStoreChanged event, whose handler copies changed key fields into the items already shown by
 * _KeyStoreCtrl. Finally the document content is replaced by a text block built from the title,
 * and CommandName and ProductName return fixed strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AvalonDock;

using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using GALRENIA.Log;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for CalculateTMV.xaml
    /// </summary>
    public partial class CalculateTMV : DocumentContent, IMfpCommand, IMfpProductName
    {
        readonly IUnityContainer m_container;

        /// <summary>
        /// Constructor
        /// </summary>
        public CalculateTMV(IUnityContainer container)
        {
            m_container = container;

            InitializeComponent();

            Title = "TMI and TMV";

              // The listener fires after construction whenever DataContext changes, so no
              // KeyStoreChanged subscription exists until a view model has been assigned.
              DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(CalculateTMV)).AddValueChanged(this,
                    delegate
                    {
                        // If the new DataContext is not a CalculateTMVModel, vm is null and
                        // nothing is attached; each DataContext change also adds another handler.
                        CalculateTMVModel vm = DataContext as CalculateTMVModel;
                        if (vm == null)
                            return;
                        vm.KeyStoreChanged +=
                          delegate(object sender, KeyStoreChangedEventArgs e)
                          {
                              // Both lists keep only KeyStoreSWModel items and are paired by
                              // position among those items, not by key number, so both sides must
                              // list keys in the same order.
                              List<KeyStoreSWModel> conList = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                              List<KeyStoreSWModel> modelList = e.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                              // inserting or deleting keys are not supported - possible in the future
                              if (modelList.Count != conList.Count)
                                  return;
                              // Only fields that differ are assigned. Example: three keys on each
                              // side where only key 1's Vb differs gives a single write to
                              // conList[1].Vb; with four keys in the event against three shown,
                              // the count check returns first and nothing is written.
                              for (int i = 0; i < modelList.Count; i++)
                              {
                                  if (!conList[i].KeyNrAndName.Equals(modelList[i].KeyNrAndName))
                                      conList[i].KeyNrAndName = modelList[i].KeyNrAndName;
                                  if (conList[i].Va != modelList[i].Va)
                                      conList[i].Va = modelList[i].Va;
                                  if (conList[i].Vb != modelList[i].Vb)
                                      conList[i].Vb = modelList[i].Vb;
                                  if (conList[i].Vc != modelList[i].Vc)
                                      conList[i].Vc = modelList[i].Vc;
                              }
                          };
                    }
                    );

            // The XAML-built content is swapped for a message block made from Title; the handler
            // above still edits the items of _KeyStoreCtrl through its field.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        public String CommandName
        {
            get { return "TMI and TMV"; }
        }

        public DateTime LastActivationTime { get; set; }

        public String ProductName
        {
            get { return "MFP EV1"; }
        }
    }
}
