/*
 * Hosts the Virtual Card command as a dockable document with four key-store controls,
 * _KeyStoreCtrlMAC, _KeyStoreCtrlENC, _KeyStoreCtrlVC and _KeyStoreCtrlPROX, that all mirror one
 * key list. When a VirtualCardModel becomes the DataContext, a KeyStoreChanged handler is attached
 * that copies changed key fields from the event's container into the items of all four controls,
 * matched by position. The constructor then replaces the document content with a message text
 * block. CommandName returns a fixed string, and this class does not implement IMfpProductName.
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
using GALRENIA.Modules.KeyStore;
using GALRENIA.Log;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for VirtualCard.xaml
    /// </summary>
    public partial class VirtualCard : DocumentContent, IMfpCommand
    {
        readonly IUnityContainer m_container;

        /// <summary>
        /// Constructor
        /// </summary>
        public VirtualCard(IUnityContainer container)
        {
            m_container = container;

            InitializeComponent();

            // The handler below is attached only once a VirtualCardModel is assigned as
            // DataContext, so key edits made before that reach no control.
            DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(VirtualCard)).AddValueChanged(this,
                  delegate
                    {
                        // A DataContext other than VirtualCardModel yields null here and no
                        // subscription is made.
                        VirtualCardModel vm = DataContext as VirtualCardModel;
                        if (vm == null)
                            return;
                        vm.KeyStoreChanged +=
                          delegate(object sender, KeyStoreChangedEventArgs e)
                          {
                              // Each control's items are filtered to KeyStoreSWModel and indexed
                              // the same way, so item i in every control is treated as the same
                              // key as item i in the event.
                              List<KeyStoreSWModel> conList = _KeyStoreCtrlMAC.Items.OfType<KeyStoreSWModel>().ToList();
                              List<KeyStoreSWModel> conList2 = _KeyStoreCtrlENC.Items.OfType<KeyStoreSWModel>().ToList();
                              List<KeyStoreSWModel> conList3 = _KeyStoreCtrlVC.Items.OfType<KeyStoreSWModel>().ToList();
                              List<KeyStoreSWModel> conList4 = _KeyStoreCtrlPROX.Items.OfType<KeyStoreSWModel>().ToList();
                              List<KeyStoreSWModel> modelList = e.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                              // inserting or deleting keys are not supported - possible in the future
                              if (modelList.Count != conList.Count || modelList.Count != conList2.Count || modelList.Count != conList3.Count || modelList.Count != conList4.Count)
                                  return;
                              // The loop runs only when all four controls show exactly as many
                              // keys as the event holds. A single mismatch, such as four keys in
                              // the event against three in one control, leaves every control
                              // untouched.
                              for (int i = 0; i < modelList.Count; i++)
                              {
                                  // Only the first control's item decides whether a field changed,
                                  // and the other three are not compared. Example: for key 2, if
                                  // Va is X in the event and Y in the MAC control, all four items
                                  // at index 2 receive X; if the MAC control already holds X, none
                                  // of the four is written.
                                  if (!conList[i].KeyNrAndName.Equals(modelList[i].KeyNrAndName))
                                  {
                                      conList[i].KeyNrAndName = modelList[i].KeyNrAndName;
                                      conList2[i].KeyNrAndName = modelList[i].KeyNrAndName;
                                      conList3[i].KeyNrAndName = modelList[i].KeyNrAndName;
                                      conList4[i].KeyNrAndName = modelList[i].KeyNrAndName;
                                  }
                                  if (conList[i].Va != modelList[i].Va)
                                  {
                                      conList[i].Va = modelList[i].Va;
                                      conList2[i].Va = modelList[i].Va;
                                      conList3[i].Va = modelList[i].Va;
                                      conList4[i].Va = modelList[i].Va;
                                  }
                                  if (conList[i].Vb != modelList[i].Vb)
                                  {
                                      conList[i].Vb = modelList[i].Vb;
                                      conList2[i].Vb = modelList[i].Vb;
                                      conList3[i].Vb = modelList[i].Vb;
                                      conList4[i].Vb = modelList[i].Vb;
                                  }
                                  if (conList[i].Vc != modelList[i].Vc)
                                  {
                                      conList[i].Vc = modelList[i].Vc;
                                      conList2[i].Vc = modelList[i].Vc;
                                      conList3[i].Vc = modelList[i].Vc;
                                      conList4[i].Vc = modelList[i].Vc;
                                  }
                              }
                          };
                    });

            // Title is not assigned in this constructor, so the text block is built from whatever
            // value Title holds at this point.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        public String CommandName
        {
            get { return "Virtual Card"; }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
