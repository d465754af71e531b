/*
 * Hosts the Value File Access view. Its key-store control follows the ValueFileAccessModel's
 * KeyStoreChanged events, which copy key names and Va, Vb and Vc values onto the existing items,
 * matched by position. A LostFocus handler enables the commit button only when the reader-ID text
 * is exactly 32 characters long. Construction ends by replacing the view's content with a text
 * block built from the title.
 */
using AvalonDock;
using System;
using System.ComponentModel;
using System.Linq ;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.KeyStore;
using System.Windows.Controls;
using System.Windows;

namespace GALRENIA.Modules.ModuleDESFire
{
    public partial class ValueFileAccess : DocumentContent ,  IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public ValueFileAccess(IUnityContainer container)
            : base()
        {
            InitializeComponent();
            m_container = container;
            this.Title = "Value File Access ";

            DependencyPropertyDescriptor prop = DependencyPropertyDescriptor.FromProperty(FrameworkElement.DataContextProperty, this.GetType());
            // A handler is added on every DataContext change, and a data context that is not a
            // ValueFileAccessModel is ignored.
            prop.AddValueChanged(this, (sender, e) =>
                {
                    var viewModel = this.DataContext as ValueFileAccessModel;
                    if (viewModel == null)
                    {
                        return;
                    }
                    viewModel.KeyStoreChanged += (sender2, e2) =>
                    {
                        // The control's existing KeyStoreSWModel objects are updated in place and
                        // paired by index, not by key number.
                        var Current = this._KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                        var New = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                        // A change in item count skips the whole update. For example, 5 current
                        // and 4 new items leave every value as it was.
                        if (New.Count != Current.Count)
                        {
                            return;
                        }
                        for (int i = 0; i < New.Count; i++)
                        {
                            // Each field is written only when the current and new values differ.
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
            // The markup content is replaced by a text block made from the title.
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);

        }

    

        #region IDESFireCommand Members

        public string CommandName
        {
            // The string keeps the same trailing space as the title.
            get { return "Value File Access "; }
        }

        public DateTime LastActivationTime { get; set; }

        #endregion

        private void cboCommitReaderId_LostFocus(object sender, RoutedEventArgs e)
        {
            // The check runs only when focus leaves the box, so typing alone does not change the
            // button. Exactly 32 characters enables it, while 31 or 33 disables it.
            if (cboCommitReaderId.Text.Length == 32)
            {
                btnCommitReaderID.IsEnabled = true;
            }
            else
            {
                btnCommitReaderID.IsEnabled = false;
            }
        }



        public string ProductName { get { return "DES EV2"; } }
    }
}
