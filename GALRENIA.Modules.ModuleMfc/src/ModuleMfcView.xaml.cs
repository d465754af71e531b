using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleMfc.Core;
using GALRENIA.Modules.ModuleMfp;

namespace GALRENIA.Modules.ModuleMfc
{
    /// <summary>
    /// Interaction logic for ModuleMfcView.xaml: the "Classic" page, its command tree and the
    /// documents the tree opens. A document shows the model its presenter keeps under the tree
    /// entry's name; "Data Processing" is the Plus module's SL1 view, which shows the Classic
    /// commands on this page.
    /// </summary>
    public partial class ModuleMfcView : UserControl, IModuleMfcView
    {
        private const string KEY_STORE = "KeyStore";

        private readonly IUnityContainer m_container;
        private readonly IMfcMenuModel m_menuModel;
        private ModuleMfcPresenterModel m_presenter;

        public ModuleMfcView(IUnityContainer container, IMfcMenuModel menuModel)
        {
            m_container = container;
            m_menuModel = menuModel;
            InitializeComponent();

            // The menu's Close All Documents sets NumberOfDocuments to -1; its Key Store item
            // shows and hides the key store document; Load and Save Key File ask for the file.
            ((INotifyPropertyChanged)m_menuModel).PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "NumberOfDocuments" && m_menuModel.NumberOfDocuments < 0)
                    {
                        documentPane.Items.Clear();
                        m_menuModel.NumberOfDocuments = 0;
                    }
                    else if (e.PropertyName == "KeyStoreEnabled" && m_menuModel.KeyStoreEnabled)
                    {
                        OpenDocument(KEY_STORE);
                    }
                    else if (e.PropertyName == "KeyStoreEnabled" && FindDocument(KEY_STORE) != null)
                    {
                        documentPane.Items.Remove(FindDocument(KEY_STORE));
                        m_menuModel.NumberOfDocuments = documentPane.Items.Count;
                    }
                    else if (e.PropertyName == "LoadKeyFile" || e.PropertyName == "SaveKeyFile")
                    {
                        KeyFileDialog.Ask(m_container, e.PropertyName == "SaveKeyFile");
                    }
                };
        }

        #region IModuleMfcView Members

        public IModuleMfcPresenterModel Model
        {
            set
            {
                m_presenter = value as ModuleMfcPresenterModel;
                DataContext = value;
            }
        }

        #endregion

        private void commandTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var command = e.NewValue as MfcCommandViewModel;
            if (command != null)
                OpenDocument(command.Name);
        }

        /// <summary>
        /// The open document of that CommandName, or null.
        /// </summary>
        private DocumentContent FindDocument(string commandName)
        {
            return documentPane.Items.OfType<DocumentContent>().FirstOrDefault(d =>
                (d is IMfcCommand && ((IMfcCommand)d).CommandName == commandName)
                || (d is IMfpCommand && ((IMfpCommand)d).CommandName == commandName));
        }

        /// <summary>
        /// Brings the document of that name forward, opening it first when it is not open yet.
        /// </summary>
        private void OpenDocument(string commandName)
        {
            var document = FindDocument(commandName);
            if (document == null)
            {
                document = CreateDocument(commandName);
                if (document == null)
                    return;

                var model = m_presenter.GetModel(commandName);
                if (model != null)
                    document.DataContext = model;
                if (string.IsNullOrEmpty(document.Title))
                    document.Title = commandName;
                documentPane.Items.Add(document);
                m_menuModel.NumberOfDocuments = documentPane.Items.Count;
            }
            if (document is IMfcCommand)
                ((IMfcCommand)document).LastActivationTime = DateTime.Now;
            else
                ((IMfpCommand)document).LastActivationTime = DateTime.Now;
            documentPane.SelectedItem = document;
        }

        private DocumentContent CreateDocument(string commandName)
        {
            switch (commandName)
            {
                case "Data Processing":
                    return new SL1(m_container);
                case "Originality Check ( MFC1C14_x )":
                    return new MfcVerifySignature(m_container);
                case KEY_STORE:
                    return new MfcKeyStore(m_container);
                default:
                    return null;
            }
        }
    }
}
