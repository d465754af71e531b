/*
 * Hosts the Change Key command as a dockable document whose key-store control mirrors the key list
 * of a ChangeKeyEV1Model. After InitializeComponent and the title are set, a DataContext listener
 * attaches a KeyStoreChanged handler once a ChangeKeyEV1Model is assigned. That handler edits the
 * control's existing items in place from the event's container and never adds or removes items.
 * The constructor ends by replacing the content with a message text block, and CommandName and
 * ProductName are fixed strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;

using Microsoft.Practices.Unity;

using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Log;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for ChangeKeyEV1.xaml
    /// </summary>
    public partial class ChangeKeyEV1 : DocumentContent, IMfpCommand, IMfpProductName
    {
        readonly IUnityContainer m_container;

        /// <summary>
        /// Constructor
        /// </summary>
        public ChangeKeyEV1(IUnityContainer container)
        {
            m_container = container;

            InitializeComponent();

            Title = "Change Key";

              DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(ChangeKeyEV1)).AddValueChanged(this,
                    delegate
                    {
                        // A DataContext that is not a ChangeKeyEV1Model gives null here and no
                        // subscription is made.
                        ChangeKeyEV1Model vm = DataContext as ChangeKeyEV1Model;
                        if (vm == null)
                            return;
                        vm.KeyStoreChanged +=
                          delegate(object sender, KeyStoreChangedEventArgs e)
                          {
                              // The items of _KeyStoreCtrl are the objects edited in place; the
                              // event's container is only read, and anything that is not a
                              // KeyStoreSWModel is dropped from both sides before pairing.
                              List<KeyStoreSWModel> conList = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                              List<KeyStoreSWModel> modelList = e.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                              // inserting or deleting keys are not supported - possible in the future
                              if (modelList.Count != conList.Count)
                                  return;
                              // Index i on both sides is taken as the same key, and a field is
                              // written only when its values differ. Example: if item 0 shows a
                              // different KeyNrAndName from the event's item 0, only that name is
                              // copied, while Va, Vb and Vc are left alone when they already
                              // match.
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

            // The document content becomes a text block from NavigatorModule.CreateTxtBlockWithMsg
            // carrying the "Change Key" title set above.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        public String CommandName
        {
          get { return "Change Key"; }
        }

        public DateTime LastActivationTime { get; set; }

        public String ProductName
        {
            get { return "MFP EV1"; }
        }
    }
}
