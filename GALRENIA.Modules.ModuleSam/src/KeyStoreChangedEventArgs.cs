/*
 * Event data that hands KeyStoreChanged subscribers the freshly cloned key-store container.
 */
using System;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleSam
{
    public class KeyStoreChangedEventArgs : EventArgs
    {
        private readonly KeyStoreSwModelContainer m_container;

        public KeyStoreChangedEventArgs(KeyStoreSwModelContainer container)
        {
            m_container = container;
        }

        /// <summary>
        /// Returns the instance given to the constructor.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreContainer { get { return m_container; } }
    }
}
