using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Fasterflect;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleISOlayers.Core;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// The "Protocol" page: the command tree and the document area. Choosing a tree entry opens
    /// the view whose CommandName is that entry, with the entry's model as its DataContext.
    /// </summary>
    public partial class ModuleISOlayersView : UserControl, IModuleISOlayersView
    {
        private readonly IUnityContainer m_container;
        private readonly IISOlayersMenuModel m_menuModel;
        private ModuleISOlayersPresenterModel m_model;

        /// <summary>
        /// The document view of each command name; the root entry has none.
        /// </summary>
        private readonly Dictionary<string, Type> m_isoLayersViews = new Dictionary<string, Type>
        {
            { "ISO14443A Layer 3", typeof(ISO14443AL3) },
            { "ISO14443A Layer 4", typeof(ISO14443AL4) },
            { "ISO15693", typeof(ISO15693View) },
            { "KeyStore", typeof(ISOlayersKeyStore) }
        };

        public ModuleISOlayersView(IUnityContainer container, IISOlayersMenuModel menuModel)
        {
            InitializeComponent();
            m_container = container;
            m_menuModel = menuModel;

            // The menu's Close All Documents sets NumberOfDocuments to -1; its Key Store item
            // shows and hides the key store document; Load and Save Key File ask for the file.
            ((INotifyPropertyChanged)m_menuModel).PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "NumberOfDocuments" && m_menuModel.NumberOfDocuments < 0)
                    {
                        _documentPane.Items.Clear();
                        m_menuModel.NumberOfDocuments = 0;
                    }
                    else if (e.PropertyName == "KeyStoreEnabled" && m_menuModel.KeyStoreEnabled)
                    {
                        CreateOrSelectDocument("KeyStore");
                    }
                    else if (e.PropertyName == "KeyStoreEnabled")
                    {
                        _documentPane.Items.Remove(_documentPane.Items.OfType<IISOlayersCommand>()
                            .FirstOrDefault(item => item.CommandName == "KeyStore"));
                        m_menuModel.NumberOfDocuments = _documentPane.Items.Count;
                    }
                    else if (e.PropertyName == "LoadKeyFile" || e.PropertyName == "SaveKeyFile")
                    {
                        KeyFileDialog.Ask(m_container, e.PropertyName == "SaveKeyFile");
                    }
                };
        }

        public IModuleISOlayersPresenterModel Model
        {
            set
            {
                m_model = value as ModuleISOlayersPresenterModel;
                DataContext = value;
            }
        }

        private void CommandTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ISOlayersCommandViewModel command = e.NewValue as ISOlayersCommandViewModel;

            if (command != null)
                CreateOrSelectDocument(command.Name);
        }

        /// <summary>
        /// Brings the open document of that name to the front, or opens it.
        /// </summary>
        private void CreateOrSelectDocument(string commandName)
        {
            DocumentContent document = _documentPane.Items.OfType<IISOlayersCommand>()
                .Where(item => item.CommandName == commandName)
                .FirstOrDefault() as DocumentContent;

            if (document == null)
            {
                Type viewType;
                if (!m_isoLayersViews.TryGetValue(commandName, out viewType))
                    return;

                document = viewType.Construct(new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                document.DataContext = m_model.GetModel(commandName);
                _documentPane.Items.Add(document);
                m_menuModel.NumberOfDocuments = _documentPane.Items.Count;
            }

            _documentPane.SelectedItem = document;
        }
    }
}
