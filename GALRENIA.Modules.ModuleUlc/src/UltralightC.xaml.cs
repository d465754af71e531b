/*
 * A docked document page for Ultralight commands that keeps its own key store control in step with
 * an UltralightCModel and passes data-grid selections to that model. The constructor watches
 * DataContext through a property descriptor. Whenever a model arrives, it subscribes to
 * KeyStoreChanged, whose handler copies four fields onto the control's items by matching
 * positions. OnApplyTemplate then hides a group box, the key store control and a button, and gives
 * another group box uniform margins. CommandName and Title are both "Ultralight " with a trailing
 * space.
 */
#region "Resources"

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using Microsoft.Practices.Composite.Events;
using AvalonDock;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;
using ulconsts = ActionService.UltralightConsts;
using ulcconsts = ActionService.UltralightCConsts;
using mfdconsts = ActionService.MifareConsts;
using mfconsts = ActionService.MifareConsts;
using dfConsts = ActionService.DesfireConsts;
using ActionService;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.ModuleMfp;
#endregion;

using System;
using System.Windows;
using AvalonDock;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ModuleISOlayers.Core;
using System.Windows.Markup;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Interaction logic for UltralightC.xaml
    /// </summary>
    public partial class UltralightC : DocumentContent, IUlcCommand
    {
        #region "members"
        private readonly IUnityContainer m_container;
        #endregion
        #region "constructor"

        public UltralightC(IUnityContainer container)
        {
            m_container = container;
            // Must run before Title is set and before the named XAML elements such as
            // _KeyStoreCtrl exist for the handlers below to use.
            InitializeComponent();
            Title = "Ultralight ";
            // The value-changed callback of the DataContext property descriptor fires on every
            // DataContext change of this instance.
            PropertyDescriptor dpd = TypeDescriptor.GetProperties(this)["DataContext"];
            dpd.AddValueChanged(this, delegate
            {
                // Each DataContext change adds another KeyStoreChanged handler, and a DataContext
                // that is not an UltralightCModel is skipped.
                UltralightCModel model = DataContext as UltralightCModel;
                if (model == null)
                    return;
                //Sets Key
                model.KeyStoreChanged += delegate(object sender, KeyStoreChangedEventArgs e)
                {
                    // Only KeyStoreSWModel items are compared, and any other item type in either
                    // collection is ignored.
                    List<KeyStoreSWModel> kstoreModel = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                    List<KeyStoreSWModel> uiModel = e.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();

                    // Items are matched by position, so lists of different lengths are left
                    // unsynchronised instead of partly updated.
                    if (uiModel.Count != kstoreModel.Count)
                        return;
                    // Index i in the event's list updates index i in the control. For example, a
                    // renamed third key in the event changes only the control's third item.
                    for (int i = 0; i < uiModel.Count; i++)
                    {
                        // Each field is assigned only when it differs, so fields that match are
                        // left untouched.
                        if (!kstoreModel[i].KeyNrAndName.Equals(uiModel[i].KeyNrAndName))
                            kstoreModel[i].KeyNrAndName = uiModel[i].KeyNrAndName;
                        if (kstoreModel[i].Va != uiModel[i].Va)
                            kstoreModel[i].Va = uiModel[i].Va;
                        if (kstoreModel[i].Vb != uiModel[i].Vb)
                            kstoreModel[i].Vb = uiModel[i].Vb;
                        if (kstoreModel[i].Vc != uiModel[i].Vc)
                            kstoreModel[i].Vc = uiModel[i].Vc;
                    }
                };
            });
        }
        #endregion

        #region "Properties"

        /// <summary>
        /// the commands name
        /// </summary>
        public string CommandName
        {
            get { return "Ultralight "; }
        }

        /// <summary>
        /// Last Activation Time property
        /// </summary>
        public DateTime LastActivationTime { get; set; }        
        #endregion

        #region Event Hanlder
        /// <summary>
        /// The model receives the grid's SelectedItems list itself rather than a copy of it.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            if (dg != null)
            {
                UltralightCModel model = DataContext as UltralightCModel;
                if (model != null )
                    model.SelectedMifareData = dg.SelectedItems;
            }
        }
        #endregion
        
        /// <summary>
        /// Runs each time the template is applied, after the base class has built the visual tree.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Collapsed elements take no layout space, which is why the remaining group box gets
            // fresh margins below.
            groupBox1.Visibility = System.Windows.Visibility.Collapsed;
            _KeyStoreCtrl.Visibility = System.Windows.Visibility.Collapsed;
            button4.Visibility = System.Windows.Visibility.Collapsed;
            // Uniform 6-unit margins on all four sides of the group box that stays visible.
            groupBox3.Margin = new Thickness(6, 6, 6, 6);
        }

    }
}
