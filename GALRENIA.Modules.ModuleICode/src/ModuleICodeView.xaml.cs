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
using GALRENIA.Modules.ModuleICode.Core;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// The "ICODE" page: the command tree and the document area. A tree entry opens the view whose
    /// CommandName is that entry, with the model the module registered under that name as its
    /// DataContext; the inventory opens a selected tag's pages through the same map.
    /// </summary>
    public partial class ModuleICodeView : UserControl, IModuleICodeView
    {
        /// <summary>
        /// A page the view can open: its view type (built with the container), and its model, an
        /// ICODE one (T2) or a protocol-layer one (T2_MPF).
        /// </summary>
        public class ICodeCommandInfo
        {
            public Type T1 { get; set; }
            public BaseModel T2 { get; set; }
            public GALRENIA.Modules.ModuleISOlayers.BaseModel T2_MPF { get; set; }
        }

        /// <summary>
        /// An open document, saved at shutdown and opened again at the next start.
        /// </summary>
        [Serializable]
        public class DocumentInfo
        {
            public string CommandName { get; set; }
        }

        private readonly IUnityContainer m_container;
        private readonly IICodeMenuModel m_menuModel;
        private ModuleICodePresenterModel m_presenter;

        /// <summary>
        /// The pages by command name, filled when the presenter is set.
        /// </summary>
        public IEnumerable<KeyValuePair<string, ICodeCommandInfo>> m_ICodeCommandsMap = new Dictionary<string, ICodeCommandInfo>();

        /// <summary>
        /// The mode the Provider writes in each History line.
        /// </summary>
        public string productNameInhistory = "ICODE";

        public ModuleICodeView(IUnityContainer container, IICodeMenuModel menuModel)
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
                    _documentPane.Items.Remove(_documentPane.Items.OfType<IICodeCommand>()
                        .FirstOrDefault(item => item.CommandName == "KeyStore"));
                    m_menuModel.NumberOfDocuments = _documentPane.Items.Count;
                }
                else if (e.PropertyName == "LoadKeyFile" || e.PropertyName == "SaveKeyFile")
                {
                    KeyFileDialog.Ask(m_container, e.PropertyName == "SaveKeyFile");
                }
            };
        }

        #region IModuleICodeView Members

        public IModuleICodePresenterModel Model
        {
            set
            {
                m_presenter = value as ModuleICodePresenterModel;
                DataContext = value;
                m_ICodeCommandsMap = new Dictionary<string, ICodeCommandInfo>
                {
                    { "Inventory", Page(typeof(ICodeInventory), m_presenter.ICodeInventoryModel) },
                    { "ICODE SLI(X) Memory ", Page(typeof(ICodeSLIXMemory), m_presenter.ICodeSlixMemoryModel) },
                    { "ICODE SLIX Security Settings", Page(typeof(ICodeSLIXSecuritySettings), m_presenter.ICodeSlixSecuritySettingsModel) },
                    { "ICODE SLI(X)-L memory", Page(typeof(ICodeSLIX_L_Memory), m_presenter.ICodeSlix_L_MemoryModel) },
                    { "ICODE SLI(X)-L Security Settings", Page(typeof(ICodeSLIX_L_SecuritySettings), m_presenter.ICodeSlix_L_SecuritySettingsModel) },
                    { "ICODE SLI(X)-S Memory ", Page(typeof(ICodeSLIX_S_Memory), m_presenter.ICodeSlix_S_MemoryModel) },
                    { "ICODE SLI(X)-S Security Settings", Page(typeof(ICodeSLIX_S_SecuritySettings), m_presenter.ICodeSlix_S_SecuritySettingsModel) },
                    { "ICODE SLIX2 Memory ", Page(typeof(ICodeSLIX2Memory), m_presenter.ICodeSlix2MemoryModel) },
                    { "ICODE SLIX2 Security Settings", Page(typeof(ICodeSLIX2SecuritySettings), m_presenter.ICodeSlix2SecuritySettingsModel) },
                    { "ICODE DNA Memory ", Page(typeof(ICodeDNAMemory), m_presenter.ICodeDNAMemoryModel) },
                    // Opened by the inventory when a DNA tag is selected.
                    { "ICODE Authenticate ", Page(typeof(ICodeDNAAuthenticate), m_presenter.ICodeDNAAuthenticateModel) },
                    // The key store the menu opens; its list takes the key store model itself.
                    { "KeyStore", Page(typeof(ICodeKeyStore), null) }
                };
            }
        }

        #endregion

        /// <summary>
        /// The documents open now; setting the list opens its documents.
        /// </summary>
        public List<DocumentInfo> OpenDocuments
        {
            get
            {
                return _documentPane.Items.OfType<IICodeCommand>()
                    .Select(document => new DocumentInfo { CommandName = document.CommandName }).ToList();
            }
            set
            {
                foreach (DocumentInfo document in value)
                    CreateOrSelectDocument(document.CommandName);
            }
        }

        /// <summary>
        /// Selects the tree entry of that name, which opens its document.
        /// </summary>
        public void SelectItemInTree(string commandName)
        {
            ICodeCommandViewModel entry = m_presenter.FirstCommand.SelectMany(Flatten).FirstOrDefault(command => command.Name == commandName);
            if (entry != null)
            {
                entry.IsExpanded = true;
                entry.IsSelected = true;
            }
        }

        private static ICodeCommandInfo Page(Type view, object model)
        {
            return new ICodeCommandInfo { T1 = view, T2 = model as BaseModel };
        }

        private static IEnumerable<ICodeCommandViewModel> Flatten(ICodeCommandViewModel command)
        {
            return new[] { command }.Concat(command.Children.SelectMany(Flatten));
        }

        private void CommandTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ICodeCommandViewModel command = e.NewValue as ICodeCommandViewModel;
            if (command != null)
                CreateOrSelectDocument(command.Name);
        }

        /// <summary>
        /// Brings the open document of that name to the front, or opens it.
        /// </summary>
        private void CreateOrSelectDocument(string commandName)
        {
            DocumentContent document = _documentPane.Items.OfType<IICodeCommand>()
                .FirstOrDefault(item => item.CommandName == commandName) as DocumentContent;

            if (document == null)
            {
                ICodeCommandInfo page = m_ICodeCommandsMap.Where(entry => entry.Key == commandName).Select(entry => entry.Value).FirstOrDefault();
                if (page == null)
                    return;

                document = page.T1.Construct(new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                document.DataContext = (object)page.T2 ?? page.T2_MPF;
                _documentPane.Items.Add(document);
                m_menuModel.NumberOfDocuments = _documentPane.Items.Count;
            }

            _documentPane.SelectedItem = document;
        }
    }
}
