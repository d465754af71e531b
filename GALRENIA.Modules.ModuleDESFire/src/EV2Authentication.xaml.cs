/*
 * Authentication view for the DES EV2 product, hosted as an AvalonDock document. When its
 * DataContext becomes an EV2AuthenticationModel, the view listens for that model's key store
 * changes. It then copies the new key entries into the items the key store control already shows,
 * so bindings on those items update in place. Finally the document content is replaced with a text
 * block built from the title.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
    public partial class EV2Authentication : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public EV2Authentication(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Authentication ";

            // The DataContext property descriptor reports each change of this element's data
            // context to the delegate below.
            var dpd = System.ComponentModel.TypeDescriptor.GetProperties(this)["DataContext"];
            dpd.AddValueChanged(this, delegate
            {
                var m = DataContext as EV2AuthenticationModel;
                if (m == null) return;
                m.KeyStoreChanged += delegate(object sender, KeyStoreChangedEventArgs e)
                {
                    var dest = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                    var src = e.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                    // Entries are matched by position, so differing counts skip the update
                    // entirely: 3 incoming entries against 4 displayed ones change nothing.
                    if (src.Count != dest.Count) return;
                    for (int i = 0; i < src.Count; i++)
                    {
                        // Each field is written only when its value differs, so fields that
                        // already match are not assigned again.
                        if (!dest[i].KeyNrAndName.Equals(src[i].KeyNrAndName)) dest[i].KeyNrAndName = src[i].KeyNrAndName;
                        if (dest[i].Va != src[i].Va) dest[i].Va = src[i].Va;
                        if (dest[i].Vb != src[i].Vb) dest[i].Vb = src[i].Vb;
                        if (dest[i].Vc != src[i].Vc) dest[i].Vc = src[i].Vc;
                    }
                };
            });
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        #region IDESFireCommand Members
        public string CommandName
        {
            get { return "Authentication "; }
        }

        public DateTime LastActivationTime { get; set; }

        #endregion

        #region IDesfireProductName Members

        public string ProductName
        {
            get { return ("DES EV2"); }
        }
        #endregion
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
