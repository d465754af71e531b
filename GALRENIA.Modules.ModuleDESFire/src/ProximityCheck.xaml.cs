/*
 * Sets up the DES EV2 proximity-check command page and keeps a key-store list control in step with
 * its view model. Whenever DataContext changes to a ProximityCheckModel, a handler is attached to
 * that model's KeyStoreChanged event. On that event, each KeyStoreSWModel already shown in
 * _KeyStoreCtrlPROX is updated in place from the entry at the same position in the event's
 * container. The XAML content is then replaced by a text block built from the title.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

using Microsoft.Win32;
using BraviNor;
using AvalonDock;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Unity;
using GALRENIA.Log;
using GALRENIA.Modules.PageManager;
using GALRENIA.Modules.PageManager.Core;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for ProximityCheck.xaml
    /// </summary>
    public partial class ProximityCheck : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        /// <summary>
        /// Container received at construction and kept for the page's lifetime.
        /// </summary>
        private readonly IUnityContainer m_container;

        #region IDESFireCommand Members
        public string CommandName
        {
            get
            {
                return "Proximity Check Commands";
            }
        }

        public DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion
        #region IDesfireProductName Members

        public string ProductName
        {
            get { return "DES EV2"; }
        }

        #endregion

        public ProximityCheck(IUnityContainer container)
        {
            this.m_container = container;
            InitializeComponent();
           
            // Watches the DataContext dependency property through its property descriptor, so the
            // handler runs on every later assignment, not just the first.
            TypeDescriptor.GetProperties(this)["DataContext"].AddValueChanged(this, (sender, e) =>
            {
                // The cast gives null for any other DataContext type, and nothing is then
                // subscribed.
                var model = DataContext as ProximityCheckModel;
                if (model == null)
                {
                    return;
                }

                // Updates existing list items rather than replacing the collection, so the control
                // keeps its items and changes arrive through their properties.
                model.KeyStoreChanged +=
                    (sender2, e2) =>
                    {
                        var modelView = _KeyStoreCtrlPROX.Items.OfType<KeyStoreSWModel>().ToList();
                        var model1 = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();

                        // A count mismatch means the positions cannot be paired, so the update is
                        // skipped entirely and the list is left unchanged.
                        if (model1.Count != modelView.Count)
                        {
                            return;
                        }

                        // Items are paired by index, so both lists must be in the same order; each
                        // property is assigned only when its value differs.
                        for (int i = 0; i < model1.Count; i++)
                        {
                            if (!modelView[i].KeyNrAndName.Equals(model1[i].KeyNrAndName))
                            {
                                modelView[i].KeyNrAndName = model1[i].KeyNrAndName;
                            }
                            if (modelView[i].Va != model1[i].Va)
                            {
                                modelView[i].Va = model1[i].Va;
                            }
                            if (modelView[i].Vb != model1[i].Vb)
                            {
                                modelView[i].Vb = model1[i].Vb;
                            }
                            if (modelView[i].Vc != model1[i].Vc)
                            {
                                modelView[i].Vc = model1[i].Vc;
                            }
                        }
                    };
            });

            this.Title = "Proximity Check Commands";
            // The content created by InitializeComponent is cleared, then replaced by a text block
            // built from the title.
            this.Content = null;
            this.Content = Navigator.NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

    }
}
