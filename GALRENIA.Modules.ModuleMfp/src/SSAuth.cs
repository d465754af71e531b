/*
 * Code-behind for the Sector Switch view. When its DataContext becomes an SSAuthModel, it
 * subscribes to that model's KeyStoreChanged event. On that event it copies each key's name and
 * its Va, Vb and Vc values from the event's container into the KeyStoreSWModel items already shown
 * in _KeyStoreCtrl. Row selection changes in dataGrid1 are passed to the model as a list of
 * SSAuthData. It also supplies a fixed command name and product name through IMfpCommand and
 * IMfpProductName.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Menu;
using GALRENIA.Resources;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.PageManager;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for SSAuth.xaml
    /// </summary>
    public partial class SSAuth : IMfpCommand, IMfpProductName
    {
        private readonly IUnityContainer m_container;

        public SSAuth(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Sector Switch";
            // Watches the DataContext property through its property descriptor. The delegate runs
            // on each DataContext change and subscribes to whichever SSAuthModel is set at that
            // moment.
            TypeDescriptor.GetProperties(this)["DataContext"].AddValueChanged(this, delegate
                                                                                        {
            SSAuthModel viewModel = DataContext as SSAuthModel;
            if (viewModel == null)
                return;
            viewModel.KeyStoreChanged += ((sender, e) =>
                                              {
                                                  var storeKeys = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                                                  var tempKeys = e.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                                                  // Items are matched by position only. If the counts
                                                  // differ, for example 3 keys shown and 4 received,
                                                  // nothing is updated at all.
                                                  if (tempKeys.Count != storeKeys.Count)
                                                      return;
                                                  for (int i = 0; i < tempKeys.Count; ++i)
                                                  {
                                                      // Each property is assigned only when its value
                                                      // differs, so values that have not changed are not
                                                      // written again.
                                                      if (!storeKeys[i].KeyNrAndName.Equals(tempKeys[i].KeyNrAndName))
                                                          storeKeys[i].KeyNrAndName = tempKeys[i].KeyNrAndName;
                                                      if (storeKeys[i].Va != tempKeys[i].Va)
                                                          storeKeys[i].Va = tempKeys[i].Va;
                                                      if (storeKeys[i].Vb != tempKeys[i].Vb)
                                                          storeKeys[i].Vb = tempKeys[i].Vb;
                                                      if (storeKeys[i].Vc != tempKeys[i].Vc)
                                                          storeKeys[i].Vc = tempKeys[i].Vc;
                                                  }
                                              });
});
      
            // Selects the first row before the content set up by InitializeComponent is replaced.
            dataGrid1.SelectedIndex = 0;
            // The XAML content is cleared and replaced with a text block built from Title.
            Content = null;
            Content = GALRENIA.Modules.Navigator.NavigatorModule.CreateTxtBlockWithMsg(Title);
        }
        public string CommandName
        {
            get { return "Sector Switch"; }
        }

        /// <summary>
        /// Plain auto-property; nothing in this class sets or reads it.
        /// </summary>
        public DateTime LastActivationTime {get;set;}

        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            try
            {
                if (grid != null)
                {
                    SSAuthModel viewModel = DataContext as SSAuthModel;
                    if (viewModel != null)
                    {
                        // The model is updated only when rows were actually added or removed. It
                        // then receives the whole current selection, not just the rows that
                        // changed.
                        if (e.AddedItems.Count > 0 || e.RemovedItems.Count > 0)
                        {
                            viewModel.SelectedSSAUTHRow = grid.SelectedItems.OfType<SSAuthData>().ToList();
                        }
                    }
                }
                // Marks the routed event as handled so it stops here.
                e.Handled = true;
            }
            catch (Exception e1)
            {
                // Any exception, including one from the model's SelectedSSAUTHRow setter, is shown
                // as full text in a message box instead of propagating.
                MessageBox.Show(e1.ToString());
            }
        }
        public string ProductName
        {
            get { return "MFP EV1"; }
        }
    }
}
