using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleMfp.Core;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for ModuleMfpView.xaml: the "Plus" page, its command tree and the
    /// documents the tree opens. A document shows the model its presenter keeps under the tree
    /// entry's name; the Key Store menu shows the key store document.
    /// </summary>
    public partial class ModuleMfpView : UserControl, IModuleMfpView
    {
        private readonly IUnityContainer m_container;
        private readonly IMfpMenuModel m_menuModel;
        private ModuleMfpPresenterModel m_presenter;

        /// <summary>
        /// The product the Provider writes in the History for the commands of the active
        /// document: the document's own (IMfpProductName), else empty, which it shows as "MFP".
        /// </summary>
        public string productNameInhistory;

        public ModuleMfpView(IUnityContainer container, IMfpMenuModel menuModel)
        {
            m_container = container;
            m_menuModel = menuModel;
            InitializeComponent();

            ((INotifyPropertyChanged)m_menuModel).PropertyChanged += (sender, e) =>
                {
                    // The menu's Close All Documents sets NumberOfDocuments to -1.
                    if (e.PropertyName == "NumberOfDocuments" && m_menuModel.NumberOfDocuments < 0)
                    {
                        _documentPane.Items.Clear();
                        m_menuModel.NumberOfDocuments = 0;
                    }
                    else if (e.PropertyName == "KeyStoreEnabled")
                    {
                        if (m_menuModel.KeyStoreEnabled)
                            CreateOrSelectDocument(MfpCommandNames.Mfp_KeyStore);
                        else
                            _documentPane.Items.Remove(FindDocument(MfpCommandNames.Mfp_KeyStore));
                    }
                    else if (e.PropertyName == "LoadKeyFile" || e.PropertyName == "SaveKeyFile")
                    {
                        KeyFileDialog.Ask(m_container, e.PropertyName == "SaveKeyFile");
                    }
                };
        }

        /// <summary>
        /// An open document, as the presenter saves it at shutdown and reopens it at the next start.
        /// </summary>
        [Serializable]
        public class DocumentInfo
        {
            public string CommandName;
        }

        #region IModuleMfpView Members

        public IModuleMfpPresenterModel Model
        {
            set
            {
                m_presenter = value as ModuleMfpPresenterModel;
                DataContext = value;
            }
        }

        #endregion

        /// <summary>
        /// The documents open now, in tab order; setting the list opens them.
        /// </summary>
        public List<DocumentInfo> OpenDocuments
        {
            get
            {
                return _documentPane.Items.OfType<DocumentContent>()
                    .Select(d => new DocumentInfo { CommandName = (string)d.Tag }).ToList();
            }
            set
            {
                foreach (var info in value)
                    CreateOrSelectDocument(info.CommandName);
            }
        }

        /// <summary>
        /// Selects the tree entry of that name, which opens its document.
        /// </summary>
        public void SelectItemInTree(string commandName)
        {
            var entry = m_presenter.FirstCommand.SelectMany(Flatten).FirstOrDefault(c => c.Name == commandName);
            if (entry != null)
            {
                entry.IsExpanded = true;
                entry.IsSelected = true;
            }
        }

        private static IEnumerable<MfpCommandViewModel> Flatten(MfpCommandViewModel command)
        {
            return new[] { command }.Concat(command.Children.SelectMany(Flatten));
        }

        private void commandTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var command = e.NewValue as MfpCommandViewModel;
            if (command != null && command.Children.Count == 0)
                CreateOrSelectDocument(command.Name);
        }

        private void documentPane_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var product = _documentPane.SelectedItem as IMfpProductName;
            productNameInhistory = (product == null) ? null : product.ProductName;
        }

        private DocumentContent FindDocument(string commandName)
        {
            return _documentPane.Items.OfType<DocumentContent>().FirstOrDefault(d => (string)d.Tag == commandName);
        }

        /// <summary>
        /// Brings the document of that tree entry forward, opening it first when it is not open
        /// yet.
        /// </summary>
        private void CreateOrSelectDocument(string commandName)
        {
            var document = FindDocument(commandName);
            if (document == null)
            {
                document = CreateDocument(commandName);
                if (document == null)
                    return;

                // Entries of the MFP EV1 branch can show a view of the MFP branch, whose
                // CommandName lacks their trailing space: the tree entry is kept with the document.
                document.Tag = commandName;
                var model = m_presenter.GetModel(commandName);
                if (model != null)
                    document.DataContext = model;
                if (string.IsNullOrEmpty(document.Title))
                    document.Title = commandName;
                _documentPane.Items.Add(document);
                m_menuModel.NumberOfDocuments = _documentPane.Items.Count;
            }
            ((IMfpCommand)document).LastActivationTime = DateTime.Now;
            _documentPane.SelectedItem = document;
        }

        private DocumentContent CreateDocument(string commandName)
        {
            switch (commandName)
            {
                case MfpCommandNames.Mfp_Header_SL0:
                    return new SL0(m_container);
                case MfpCommandNames.Mfp_Header_SL1:
                    return new SL1(m_container);
                case MfpCommandNames.Mfp_Header_SL2:
                    return new SL2(m_container);
                case MfpCommandNames.Mfp_Header_SL3:
                    return new SL3(m_container);
                case MfpCommandNames.Mfp_Header_VirtualCard:
                case MfpCommandNames.MfpEV1_Header_VirtualCard:
                    return new VirtualCard(m_container);
                case MfpCommandNames.Mfp_Header_CheckSecurityLevel:
                    return new CheckSecurityLevel(m_container);
                case MfpCommandNames.MfpEv1_Header_SL0:
                    return new SL0EV1(m_container);
                case MfpCommandNames.MfpEv1_Header_SL1:
                    return new SL1EV1(m_container);
                case MfpCommandNames.MfpEv1_Header_SL3:
                    return new SL3EV1(m_container);
                case MfpCommandNames.MfpEv1_Header_SSAuth:
                    return new SSAuth(m_container);
                case MfpCommandNames.MfpEV1_Header_GetVersion:
                    return new GetVersionEV1(m_container);
                case MfpCommandNames.MfpEV1_Header_ChangeKey:
                    return new ChangeKeyEV1(m_container);
                case MfpCommandNames.MfpEV1_Header_DecryptReaderId:
                    return new DecryptReaderId(m_container);
                case MfpCommandNames.MfpEV1_Header_TMITMV:
                    return new CalculateTMV(m_container);
                case MfpCommandNames.MfpEV1_Header_CheckSecurityLevel:
                    return new EV1CheckSecurityLevel(m_container);
                case MfpCommandNames.MfpEV1_Header_SetConf:
                    return new UtilitiesSetConfig(m_container);
                case MfpCommandNames.MfpEV1_Header_Originality_Check:
                    return new VerifySignature(m_container);
                case MfpCommandNames.Mfp_KeyStore:
                    return new MfpKeyStore(m_container);
                default:
                    return null;
            }
        }
    }
}
