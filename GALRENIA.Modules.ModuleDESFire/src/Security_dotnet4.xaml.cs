/*
 * Code-behind for the DESFire security command view, implementing IDESFireCommand and
 * IDesfireProductName. Row selection in _DataGrid is passed to the model as a typed list. Whenever
 * DataContext is set to a SecurityModel, handlers are attached to its KeyStoreChanged and
 * KeyStoreChanged1 events. Those handlers copy key data into the items already shown by
 * _KeyStoreCtrl and keySelectorCtrl1, updating them in place.
 */
#region

using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.KeyStore;
using Microsoft.Practices.Unity;

#endregion

namespace GALRENIA.Modules.ModuleDESFire
{
    public partial class Security : IDESFireCommand,IDesfireProductName
    {
         private readonly IUnityContainer m_container;

        public Security(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;

            // DataContext has no change event on the control itself, so the property descriptor's
            // value-changed callback is used. It runs on every assignment, and values that are not
            // SecurityModel are ignored.
            TypeDescriptor.GetProperties(this)["DataContext"].AddValueChanged(this, (sender, e) =>
            {
                var model = this.DataContext as SecurityModel;
                if (model != null)
                {
                    model.KeyStoreChanged += (sender2, e2) =>
                        {
                            var list1 = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                            var list2 = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                            // Items are matched by position and none are added or removed. If the
                            // control shows 4 items and the event carries 5, nothing is updated.
                            if (list2.Count != list1.Count) return;

                            for (int i = 0; i < list2.Count; i++)
                            {
                                // Each field is written only when it differs, so the existing item
                                // objects stay in the control and keep any unchanged values
                                // untouched.
                                if (!list1[i].KeyNrAndName.Equals(list2[i].KeyNrAndName))
                                    list1[i].KeyNrAndName = list2[i].KeyNrAndName;
                                if (list1[i].Va != list2[i].Va)
                                    list1[i].Va = list2[i].Va;
                                if (list1[i].Vb != list2[i].Vb)
                                    list1[i].Vb = list2[i].Vb;
                                if (list1[i].Vc != list2[i].Vc)
                                    list1[i].Vc = list2[i].Vc;
                            }
                        };
                    model.KeyStoreChanged1 += (sender2, e2) =>
                        {
                            // Same in-place sync as above, but for keySelectorCtrl1, driven by the
                            // model's second key-store event.
                            var list1 = keySelectorCtrl1.Items.OfType<KeyStoreSWModel>().ToList();
                            var list2 = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                            if (list2.Count != list1.Count) return;

                            for (int i = 0; i < list2.Count; i++)
                            {
                                if (!list1[i].KeyNrAndName.Equals(list2[i].KeyNrAndName))
                                    list1[i].KeyNrAndName = list2[i].KeyNrAndName;
                                if (list1[i].Va != list2[i].Va)
                                    list1[i].Va = list2[i].Va;
                                if (list1[i].Vb != list2[i].Vb)
                                    list1[i].Vb = list2[i].Vb;
                                if (list1[i].Vc != list2[i].Vc)
                                    list1[i].Vc = list2[i].Vc;
                            }
                        };
                }
            }
            );
        }

        #region IDESFireCommand
        public DateTime LastActivationTime { get; set; }

        public string CommandName
        {
            get { return "Security Commands"; }
        }
        #endregion

        public string ProductName
        {
            get { return "DES"; }
        }

        // to receive data_security.selecteditems
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                // The interface cast lets any ISecurityModel implementation receive the selection,
                // not only SecurityModel.
                var model = this.DataContext as ISecurityModel;
                if (model != null)
                {
                    // A new list is built on each change. Selected rows of other types are
                    // dropped, and an empty selection yields an empty list.
                    model.SelectedDesSecurityData = dataGrid.SelectedItems.OfType<DESFireSecurityData>().ToList();
                }
            }
        }
    }
}
