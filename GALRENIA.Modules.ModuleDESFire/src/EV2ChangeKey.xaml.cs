/*
 * Code-behind for a docked WPF document that hosts the DESFire "Change Key " command and reports
 * the fixed product name "DES EV2". The constructor watches for DataContext changes, and whenever
 * a ChangeKeyModel is attached it subscribes to that model's KeyStoreChanged event. On each such
 * event, the key number and name and the Va, Vb and Vc values from the event's key store are
 * copied onto the entries shown in the old-key key store control, matched by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using AvalonDock;
using GALRENIA.Log;
using System.Windows.Threading;
using GALRENIA.Resources;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ControlsAndUtilities.Controls;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for ChangeKey.xaml
    /// </summary>
    public partial class EV2ChangeKey : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;
        
        public EV2ChangeKey(IUnityContainer container)
        {
            this.InitializeComponent();
            this.m_container = container;

            this.Title = "Change Key ";

            // The descriptor callback runs on every DataContext change, and a context that is not
            // a ChangeKeyModel leaves everything untouched.
            DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(EV2ChangeKey)).AddValueChanged(this, (sender, events) =>
            {
                ChangeKeyModel  model = (DataContext as ChangeKeyModel);
                if (model == null)
                {
                    return;
                }
                model.KeyStoreChanged += (sender2, events2) =>
                {
                    List<KeyStoreSWModel> slavesLst = (this._KeyStoreCtrlOld.Items.OfType<KeyStoreSWModel>()).ToList();
                    List<KeyStoreSWModel> masterLst = (events2.KeyStoreContainer.OfType<KeyStoreSWModel>()).ToList();
                    // Entries are paired by index, so a size mismatch skips the whole update
                    // instead of copying a partial set; for example, 4 entries in the event
                    // against 3 in the control copies nothing.
                    if (masterLst.Count != slavesLst.Count)
                    {
                        return;
                    }
                    for (int i = 0; i < masterLst.Count; i++)
                    {
                        // Each property is assigned only when it differs, so entries that already
                        // match are not written again.
                        if (!slavesLst[i].KeyNrAndName.Equals(masterLst[i].KeyNrAndName))
                        {
                            slavesLst[i].KeyNrAndName = masterLst[i].KeyNrAndName;
                        }
                        if (slavesLst[i].Va != masterLst[i].Va)
                        {
                            slavesLst[i].Va = masterLst[i].Va;
                        }
                        if (slavesLst[i].Vb != masterLst[i].Vb)
                        {
                            slavesLst[i].Vb = masterLst[i].Vb;
                        }
                        if (slavesLst[i].Vc != masterLst[i].Vc)
                        {
                            slavesLst[i].Vc = masterLst[i].Vc;
                        }
                    }

                };
            });
            // The document content is replaced by a text block built from the title, which is why
            // Title is set before this point.
            this.Content = null;
            this.Content = Navigator.NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public String CommandName
        {
            get { return "Change Key "; }
        }

        public DateTime LastActivationTime { get; set; }

        #region IDesfireProductName Members

        public string ProductName
        {
            get { return "DES EV2"; }
        }

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
