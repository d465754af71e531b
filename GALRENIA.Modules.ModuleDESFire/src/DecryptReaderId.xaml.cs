/*
 * Hosts a DESFire command view whose key-store control is kept in step with its view model. Once
 * the data context becomes a DecryptReaderIdModel, each KeyStoreChanged event copies changed key
 * names and Va, Vb and Vc values onto the existing KeyStoreSWModel items of _KeyStoreCtrl, matched
 * by position. At the end of construction the view's content is replaced by a text block built
 * from the title. CommandName and ProductName return fixed strings.
 */
using AvalonDock;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleDESFire
{
    public partial class DecryptReaderId : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public DecryptReaderId(IUnityContainer container)
            : base()
        {
            InitializeComponent();
            m_container = container;
            this.Title = "Decrypt Reader ID";

            DependencyPropertyDescriptor prop = DependencyPropertyDescriptor.FromProperty(FrameworkElement.DataContextProperty, this.GetType());
            // Fires on every DataContext change and adds one more handler each time. The cast uses
            // "as", so a data context of any other type is skipped here.
            prop.AddValueChanged(this, (sender, e) =>
            {
                var viewModel = this.DataContext as DecryptReaderIdModel;
                if (viewModel == null)
                {
                    return;
                }
                viewModel.KeyStoreChanged += (sender2, e2) =>
                {
                    // Items are updated in place rather than replaced, so the control keeps its
                    // own objects. Only KeyStoreSWModel entries are compared, and they are paired
                    // strictly by list order.
                    var Current = this._KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                    var New     = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                    // When the counts differ, nothing is copied at all: 3 current items and 4 new
                    // ones leave the control unchanged.
                    if (New.Count != Current.Count)
                    {
                        return;
                    }
                    for (int i = 0; i < New.Count; i++)
                    {
                        // Each property is assigned only when its value differs, so equal values
                        // are not set again.
                        if (!Current[i].KeyNrAndName.Equals(New[i].KeyNrAndName))
                        {
                            Current[i].KeyNrAndName = New[i].KeyNrAndName;
                        }
                        if (Current[i].Va != New[i].Va)
                        {
                            Current[i].Va = New[i].Va;
                        }

                        if (Current[i].Vb != New[i].Vb)
                        {
                            Current[i].Vb = New[i].Vb;
                        }

                        if (Current[i].Vc != New[i].Vc)
                        {
                            Current[i].Vc = New[i].Vc;
                        }

                    }

                };
            });

            /* Visualization of deactivated view*/
            this.Content = null;
            // The content created by InitializeComponent is discarded and replaced by a text block
            // made from the title.
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }



        #region IDESFireCommand Members

        public string CommandName
        {
           get { return "Decrypt Reader ID"; }
        }

        public DateTime LastActivationTime { get; set; }

        #endregion


        public string ProductName { get { return "DES EV2"; } }
    }
}
