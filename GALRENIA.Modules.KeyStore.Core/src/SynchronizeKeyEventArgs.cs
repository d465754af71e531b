/*
 * Carries a key as bytes and a flag to SynchronizeKeyEvent subscribers; both fields are set only
 * in a constructor and are read-only afterwards.
 */
using System;

namespace GALRENIA.Modules.KeyStore.Core
{
    public class SynchronizeKeyEventArgs : EventArgs
    {
        #region Fields

        private readonly byte[] m_selectedKey;
        private readonly bool m_synchronizeAll;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves SynchronizeAll at the bool default, false.
        /// </summary>
        public SynchronizeKeyEventArgs(byte[] selectedKey)
        {
            // Keeps the array reference as passed, so later changes to that array show through
            // SelectedKey.
            m_selectedKey = selectedKey;
        }

        public SynchronizeKeyEventArgs(byte[] selectedKey, bool synchronizeAll)
        {
            m_selectedKey = selectedKey;
            m_synchronizeAll = synchronizeAll;
        }

        #endregion

        #region Instance Properties

        public byte[] SelectedKey
        {
            get { return m_selectedKey; }
        }

        public bool SynchronizeAll
        {
            get { return m_synchronizeAll; }
        }

        #endregion
    }
}
