using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Fasterflect;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleUlc.Core;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// The "Ultralight" page: the command tree and the document area. Choosing a tree entry opens
    /// the view whose CommandName is that entry, with the entry's model as its DataContext.
    /// </summary>
    public partial class ModuleUlcView : UserControl, IModuleUlcView
    {
        private readonly IUnityContainer m_container;
        private ModuleUlcPresenterModel m_model;

        /// <summary>
        /// The product the Provider writes into the History for a command: that of the document in
        /// front ("UL EV1", "UL NANO"; anything else is logged as "ULC").
        /// </summary>
        public string productNameInhistory;

        /// <summary>
        /// The document view of each command name; the root entry has none.
        /// </summary>
        private readonly Dictionary<string, Type> m_ulcViews = new Dictionary<string, Type>
        {
            { "Ultralight ", typeof(UltralightC) },
            { "Ultralight EV1", typeof(UltralightEV1) },
            { "Ultralight NANO", typeof(UltralightNANO) },
            { "KeyStore", typeof(UlcKeyStore) }
        };

        private readonly Dictionary<string, string> m_productNames = new Dictionary<string, string>
        {
            { "Ultralight EV1", "UL EV1" },
            { "Ultralight NANO", "UL NANO" }
        };

        public ModuleUlcView(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
        }

        public IModuleUlcPresenterModel Model
        {
            set
            {
                m_model = value as ModuleUlcPresenterModel;
                DataContext = value;
            }
        }

        private void CommandTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            UlcCommandViewModel command = e.NewValue as UlcCommandViewModel;

            if (command != null)
                CreateOrSelectDocument(command.Name);
        }

        private void DocumentPane_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IUlcCommand command = _documentPane.SelectedItem as IUlcCommand;
            string product = null;

            if (command != null)
                m_productNames.TryGetValue(command.CommandName, out product);
            productNameInhistory = product ?? "ULC";
        }

        /// <summary>
        /// Brings the open document of that name to the front, or opens it.
        /// </summary>
        private void CreateOrSelectDocument(string commandName)
        {
            DocumentContent document = _documentPane.Items.OfType<IUlcCommand>()
                .Where(item => item.CommandName == commandName)
                .FirstOrDefault() as DocumentContent;

            if (document == null)
            {
                Type viewType;
                if (!m_ulcViews.TryGetValue(commandName, out viewType))
                    return;

                document = viewType.Construct(new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                document.DataContext = m_model.GetModel(commandName);
                _documentPane.Items.Add(document);
            }

            ((IUlcCommand)document).LastActivationTime = DateTime.Now;
            _documentPane.SelectedItem = document;
        }
    }
}
