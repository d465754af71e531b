/*
 * Hosts the Lock/Unlock SAM command page and keeps its key selector combo box in step with the key
 * store. When DataContext becomes a LockUnlockModel, the view subscribes to that model's
 * KeyStoreChanged event. From then on it copies changed fields from the new key store onto the
 * combo box items it already shows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleSam
{
    public partial class LockUnlock : DocumentContent, ISamCommand
    {
        public LockUnlock(IUnityContainer container)
        {
            InitializeComponent();
            // The property descriptor reports each DataContext change. A context that is not a
            // LockUnlockModel is ignored.
            PropertyDescriptor change = TypeDescriptor.GetProperties(this)["DataContext"];
            change.AddValueChanged(this, (sender, e) =>
            {



                LockUnlockModel vm = DataContext as LockUnlockModel;
                if (vm == null)
                    return;
                vm.KeyStoreChanged += (sender2, e2) =>
                {
                    List<KeyStoreSWModel> currentKeyStore = cmbxKeySelector.Items.OfType<KeyStoreSWModel>().ToList();
                    List<KeyStoreSWModel> newKeyStore = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();

                    // Items are matched by position, so a key store with a different count is not
                    // merged at all; for example, 4 shown items against 5 new ones leaves the list
                    // untouched.
                    if (newKeyStore.Count != currentKeyStore.Count)
                        return;

                    // The existing item objects are updated in place instead of replaced, so the
                    // combo box keeps the same objects, and only fields that differ are assigned.
                    for (int i = 0; i < newKeyStore.Count; i++)
                    {
                        if (!currentKeyStore[i].KeyNrAndName.Equals(newKeyStore[i].KeyNrAndName))
                        {
                            currentKeyStore[i].KeyNrAndName = newKeyStore[i].KeyNrAndName;
                        }

                        if (currentKeyStore[i].Va != newKeyStore[i].Va)
                        {
                            currentKeyStore[i].Va = newKeyStore[i].Va;
                        }

                        if (currentKeyStore[i].Vb != newKeyStore[i].Vb)
                        {
                            currentKeyStore[i].Vb = newKeyStore[i].Vb;
                        }

                        if (currentKeyStore[i].Vc != newKeyStore[i].Vc)
                        {
                            currentKeyStore[i].Vc = newKeyStore[i].Vc;
                        }
                    }
                };
            });

            // The content is replaced by a text block built from Title.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);

        }

        #region Properties

        public String CommandName
        {
            get { return "Lock/Unlock"; }
        }


        public DateTime LastActivationTime { get; set; }


        #endregion
    }
}
