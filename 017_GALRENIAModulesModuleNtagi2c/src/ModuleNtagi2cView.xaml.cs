using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for ModuleNtagi2cView.xaml: the "NTAG" page, its command tree and the
    /// documents the tree opens. A document shows the model its presenter keeps under the tree
    /// entry's name.
    /// </summary>
    public partial class ModuleNtagi2cView : UserControl, IModuleNtagi2cView
    {
        private readonly IUnityContainer m_container;
        private readonly INtagi2cMenuModel m_menuModel;
        private ModuleNtagi2cPresenterModel m_presenter;

        public ModuleNtagi2cView(IUnityContainer container, INtagi2cMenuModel menuModel)
        {
            m_container = container;
            m_menuModel = menuModel;
            InitializeComponent();

            // The menu's Close All Documents sets NumberOfDocuments to -1; its Key Store entry
            // opens the key store document.
            ((INotifyPropertyChanged)m_menuModel).PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "NumberOfDocuments" && m_menuModel.NumberOfDocuments < 0)
                    {
                        documentPane.Items.Clear();
                        m_menuModel.NumberOfDocuments = 0;
                    }
                    else if (e.PropertyName == "KeyStoreEnabled")
                    {
                        OpenDocument("KeyStore");
                    }
                };
        }

        #region IModuleNtagi2cView Members

        public IModuleNtagi2cPresenterModel Model
        {
            set
            {
                m_presenter = value as ModuleNtagi2cPresenterModel;
                DataContext = value;
            }
        }

        #endregion

        #region Open documents

        /// <summary>
        /// What the presenter saves of an open document at shutdown and reopens at the next start.
        /// </summary>
        [Serializable]
        public class DocumentInfo
        {
            public string CommandName { get; set; }
            public DateTime LastActivationTime { get; set; }
        }

        /// <summary>
        /// The open documents, the last activated last; setting it opens them in that order.
        /// </summary>
        public IList<DocumentInfo> OpenDocuments
        {
            get
            {
                return documentPane.Items.OfType<INtagi2cCommand>()
                    .OrderBy(d => d.LastActivationTime)
                    .Select(d => new DocumentInfo { CommandName = d.CommandName, LastActivationTime = d.LastActivationTime })
                    .ToList();
            }
            set
            {
                foreach (DocumentInfo document in value)
                    OpenDocument(document.CommandName);
            }
        }

        #endregion

        /// <summary>
        /// Selects the tree entry of that name, which opens its document.
        /// </summary>
        public void SelectItemInTree(string commandName)
        {
            var entry = m_presenter.FirstCommand.SelectMany(Flatten).FirstOrDefault(c => c.Name == commandName);
            if (entry != null)
            {
                if (entry.Parent != null)
                    entry.Parent.IsExpanded = true;
                entry.IsSelected = true;
            }
        }

        private static IEnumerable<Ntagi2cCommandViewModel> Flatten(Ntagi2cCommandViewModel command)
        {
            return new[] { command }.Concat(command.Children.SelectMany(Flatten));
        }

        private void commandTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var command = e.NewValue as Ntagi2cCommandViewModel;
            if (command != null)
                OpenDocument(command.Name);
        }

        /// <summary>
        /// Brings the document of that name forward, opening it first when it is not open yet.
        /// Group entries of the tree have no document.
        /// </summary>
        private void OpenDocument(string commandName)
        {
            var document = documentPane.Items.OfType<DocumentContent>()
                .FirstOrDefault(d => ((INtagi2cCommand)d).CommandName == commandName);
            if (document == null)
            {
                object model;
                document = CreateDocument(commandName, out model);
                if (document == null)
                    return;

                if (model != null)
                    document.DataContext = model;
                if (string.IsNullOrEmpty(document.Title))
                    document.Title = commandName;
                documentPane.Items.Add(document);
                m_menuModel.NumberOfDocuments = documentPane.Items.Count;
            }
            ((INtagi2cCommand)document).LastActivationTime = DateTime.Now;
            documentPane.SelectedItem = document;
        }

        /// <summary>
        /// The view whose CommandName is the entry, and the model the presenter keeps under it.
        /// </summary>
        private DocumentContent CreateDocument(string commandName, out object model)
        {
            model = null;
            switch (commandName)
            {
                case "NTAG203 Product":
                    model = m_presenter.NTAG203Model;
                    return new NTAG203(m_container);
                case "NTAG21x Product":
                    model = m_presenter.NTAG21xModel;
                    return new NTAG21x(m_container);
                case "NTAG210U Product":
                    model = m_presenter.NTAG210UModel;
                    return new NTAG210U(m_container);
                case "NTAG213 Tag Tamper":
                    model = m_presenter.NTAG213TTModel;
                    return new NTAG213TT(m_container);
                case "NTAGI2C Product":
                    model = m_presenter.NTAGI2CModel;
                    return new NTAGI2C(m_container);
                case "NTAGI2C Plus Product":
                    model = m_presenter.NTAGI2CV2Model;
                    return new NTAGI2CPlus(m_container);
                case "NTAG NDEF Message R/W":
                    model = m_presenter.NTAGI2CMessageModel;
                    return new NTAGI2CMessage(m_container);
                case "ISO14443A Layer 3":
                    model = m_container.Resolve<ISO14443AL3Model>("ISO14443A Layer 3");
                    return new ISO14443AL3(m_container);
                case "ISO14443A Layer 4":
                    model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                    return new ISO14443AL4(m_container);
                case "KeyStore":
                    return new NTAGKeyStore(m_container);
                // The NTAG 413 DNA, 424 DNA and 424 DNA TagTamper entries open their pages here
                // once issue 17 part B brings those views into the build.
                default:
                    return null;
            }
        }
    }
}
