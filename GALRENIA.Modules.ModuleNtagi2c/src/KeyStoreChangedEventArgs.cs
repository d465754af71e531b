/*
 * Event data that hands one key store container to handlers; the container is set at construction
 * and can only be read afterwards.
 */
using System;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public class KeyStoreChangedEventArgs : EventArgs
    {
        readonly KeyStoreSwModelContainer m_container;
        /// <summary>
        /// No null check is made, so a null container is stored and returned as it was passed.
        /// </summary>
        public KeyStoreChangedEventArgs(KeyStoreSwModelContainer container)
        {
            m_container = container;
        }
        public KeyStoreSwModelContainer KeyStoreContainer
        {
            get { return m_container; }
        }
    }
}
