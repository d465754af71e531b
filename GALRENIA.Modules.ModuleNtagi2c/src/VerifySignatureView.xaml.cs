/*
 * Document pane for the NTAG5 originality signature command. It builds its XAML content and sets
 * its title, then replaces that content with a NavigatorModule text block carrying the title.
 * While loaded, it keeps a handler attached to DataContext changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using AvalonDock;

using ActionService;
using Microsoft.Practices.Unity;
using System.ComponentModel;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5VerifySignature : DocumentContent, INtagi2cCommand
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container"></param>
        public NTAG5VerifySignature(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            // The descriptor's value-changed handler runs whenever DataContext changes on this
            // view.
            var dataContextDescriptor = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(UserControl));
            EventHandler dataContextChanged = delegate(object sender, EventArgs e)
            {
                VerifySignatureModel model = DataContext as VerifySignatureModel;
            };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Removing before adding keeps exactly one subscription, even when Loaded fires
                // more than once.
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            // Unsubscribing on Unloaded lets the descriptor drop its reference to this view.
            Unloaded += delegate { dataContextDescriptor.RemoveValueChanged(this, dataContextChanged); };

            Title = "NTAG5 Originality Signature";
            // Whatever InitializeComponent put in Content is discarded and replaced by the text
            // block.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        /// <summary>
        /// CommandName
        /// </summary>
        public string CommandName
        {
            get
            {
                // This is the same literal as Title; change both together.
                return "NTAG5 Originality Signature";
            }
        }

        /// <summary>
        /// LastActivationTime
        /// </summary>
        public DateTime LastActivationTime
        {
            get;
            set;
        }

        private readonly IUnityContainer m_container;
    }
}
