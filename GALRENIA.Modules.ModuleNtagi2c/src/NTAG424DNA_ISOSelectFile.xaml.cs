/*
 * Hosts the NTAG424DNA "Select" page as a dockable document, with its markup loaded by
 * InitializeComponent and its title matching its command name. It gives its command and product
 * names through the implemented interfaces and keeps an activation time that other code sets and
 * reads.
 */
using System;

using ActionService;
using AvalonDock;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG424DNA_ISOSelectFile : DocumentContent, INtagi2cCommand, INtagProductName
    {
        #region Private Members
        private readonly IUnityContainer m_container;
        DateTime m_LastActivationTime;

        #endregion

        #region Constructor
        public NTAG424DNA_ISOSelectFile(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Select";
        }

        #endregion

        #region INtagi2cCommand implementation
        /// <summary>
        /// Same text as the Title set in the constructor.
        /// </summary>
        public string CommandName
        {
            get
            {
                return "Select";
            }
        }

        #endregion

        # region LastActivationTime
        /// <summary>
        /// Only stored here; other code sets and reads it.
        /// </summary>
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
        # region INtagProductName implementation


        public string ProductName
        {
            get
            {
                return "NTAG424DNA";
            }
        }
        #endregion
    }
}
