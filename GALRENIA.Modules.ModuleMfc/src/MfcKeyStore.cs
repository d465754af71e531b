using System;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Unity;

using AvalonDock;

using GALRENIA.Modules.KeyStore;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleMfc
{
    /// <summary>
    /// Interaction logic for MfcKeystore.xaml
    /// </summary>
    public partial class MfcKeyStore : DocumentContent, IMfcCommand
    {
        public MfcKeyStore(IUnityContainer container)
        {
            InitializeComponent();
        }

        #region IMfcCommand Members

        /// <summary>
        /// Command Name
        /// </summary>
        public string CommandName
        {
            // Fixed name under which this page is identified as a command.
            get { return "KeyStore"; }
        }

        #endregion

        #region IMfcCommand Members
        /// <summary> Time of the last activation </summary>
        public DateTime LastActivationTime
        {
            // Holds DateTime.MinValue until it is set.
            get;
            set;
        }

        #endregion

    }
}
