/*
 * The Readers page view, made up of the command tree and a document pane. Selecting a tree entry,
 * either by the user or through SelectItemInTree, calls OpenDocument. OpenDocument reuses an open
 * document with that CommandName, or builds one in CreateDocument and gives it the presenter's
 * model for that name as DataContext. The menu model is watched to close all documents, show or
 * hide the key store, and ask for key files, and NumberOfDocuments is written back after each pane
 * change. Model must be set before any document opens, because OpenDocument and SelectItemInTree
 * read m_presenter.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleRwd.Core;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// Interaction logic for ModuleRwdView.xaml: the "Readers" page, its command tree and the
    /// documents the tree opens. A document shows the model its presenter keeps under the tree
    /// entry's name.
    /// </summary>
    public partial class ModuleRwdView : UserControl, IModuleRwdView
    {
        private readonly IUnityContainer m_container;
        private readonly IRwdMenuModel m_menuModel;
        private ModuleRwdPresenterModel m_presenter;

        public ModuleRwdView(IUnityContainer container, IRwdMenuModel menuModel)
        {
            m_container = container;
            m_menuModel = menuModel;
            InitializeComponent();

            // The menu's Close All Documents sets NumberOfDocuments to -1; its Key Store item
            // shows and hides the key store document; Load and Save Key File ask for the file.
            ((INotifyPropertyChanged)m_menuModel).PropertyChanged += (sender, e) =>
                {
                    // A negative NumberOfDocuments is the close-all request; setting it back to 0
                    // after clearing reports the empty pane.
                    if (e.PropertyName == "NumberOfDocuments" && m_menuModel.NumberOfDocuments < 0)
                    {
                        documentPane.Items.Clear();
                        m_menuModel.NumberOfDocuments = 0;
                    }
                    else if (e.PropertyName == "KeyStoreEnabled" && m_menuModel.KeyStoreEnabled)
                    {
                        OpenDocument("KeyStore");
                    }
                    else if (e.PropertyName == "KeyStoreEnabled")
                    {
                        // Finds the open key store document by its CommandName; the count is
                        // written back afterwards so the menu sees the pane's new size.
                        documentPane.Items.Remove(documentPane.Items.OfType<IRwdCommand>()
                            .FirstOrDefault(d => d.CommandName == "KeyStore"));
                        m_menuModel.NumberOfDocuments = documentPane.Items.Count;
                    }
                    else if (e.PropertyName == "LoadKeyFile" || e.PropertyName == "SaveKeyFile")
                    {
                        KeyFileDialog.Ask(m_container, e.PropertyName == "SaveKeyFile");
                    }
                };
        }

        #region IModuleRwdView Members

        public IModuleRwdPresenterModel Model
        {
            set
            {
                // The as-cast leaves m_presenter null for any other presenter type, while
                // DataContext still takes the value for the tree's bindings.
                m_presenter = value as ModuleRwdPresenterModel;
                DataContext = value;
            }
        }

        #endregion

        /// <summary>
        /// Selects the tree entry of that name, which opens its document.
        /// </summary>
        public void SelectItemInTree(string commandName)
        {
            // Flatten yields each root followed by all its descendants depth-first, so a name
            // matches at any depth and the first match in that order wins.
            var entry = m_presenter.FirstCommand.SelectMany(Flatten).FirstOrDefault(c => c.Name == commandName);
            if (entry != null)
            {
                entry.IsExpanded = true;
                entry.IsSelected = true;
            }
        }

        private static System.Collections.Generic.IEnumerable<RwdCommandViewModel> Flatten(RwdCommandViewModel command)
        {
            return new[] { command }.Concat(command.Children.SelectMany(Flatten));
        }

        private void commandTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // NewValue is null or of another type when the selection clears, and then nothing
            // opens.
            var command = e.NewValue as RwdCommandViewModel;
            if (command != null)
                OpenDocument(command.Name);
        }

        /// <summary>
        /// Brings the document of that name forward, opening it first when it is not open yet.
        /// </summary>
        private void OpenDocument(string commandName)
        {
            // Matching is by CommandName, so selecting the same entry again brings the existing
            // document forward instead of opening a second one.
            var document = documentPane.Items.OfType<DocumentContent>()
                .FirstOrDefault(d => ((IRwdCommand)d).CommandName == commandName);
            if (document == null)
            {
                document = CreateDocument(commandName);
                // A name with no case in CreateDocument opens nothing and leaves the document
                // count unchanged.
                if (document == null)
                    return;

                var model = m_presenter.GetModel(commandName);
                if (model != null)
                    document.DataContext = model;
                // A title set by the document itself is kept; otherwise the tree entry's name is
                // shown.
                if (string.IsNullOrEmpty(document.Title))
                    document.Title = commandName;
                documentPane.Items.Add(document);
                m_menuModel.NumberOfDocuments = documentPane.Items.Count;
            }
            ((IRwdCommand)document).LastActivationTime = DateTime.Now;
            // Both newly created and already open documents reach this line, so either one is
            // brought forward.
            documentPane.SelectedItem = document;
        }

        private DocumentContent CreateDocument(string commandName)
        {
            switch (commandName)
            {
                case "MICORE 1, 2":
                    return new MICORE(m_container);
                case "RD701 Register Set (RC632)":
                case "RD710 Register Set (RC523)":
                    // Both register set entries share the RegisterSet document, which is told
                    // which entry it shows.
                    return new RegisterSet(commandName);
                case "PCSC":
                    return new PCSC(m_container);
                case "Show Cards":
                    return new ShowCards(m_container);
                case "KeyStore":
                    return new RwdKeyStore(m_container);
                default:
                    return null;
            }
        }
    }
}
