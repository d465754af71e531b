/*
 * Hosts the "KeyStore" page as a dockable document: it loads its markup, reports its command name
 * and stores an activation time that other code sets. Unlike the NTAG424DNA pages, it gives no
 * product name.
 */
using System;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using AvalonDock;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for KeyStore.xaml
    /// </summary>
    public partial class NTAGKeyStore : DocumentContent, INtagi2cCommand
    {
         DateTime m_LastActivationTime;
        public NTAGKeyStore(IUnityContainer container)
        {
           InitializeComponent();
        }

        #region INtagi2cCommand implementation
        /// <summary>
        /// Reported through INtagi2cCommand.
        /// </summary>
        public string CommandName
        {
            get
            {
                return "KeyStore";
            }
        }

        #endregion
        # region LastActivationTime
        public DateTime LastActivationTime
        {
            get
            {
                return m_LastActivationTime;
            }
            set
            {
                m_LastActivationTime = value;
            }
        }

        #endregion
    }
}
