/*
 * Event data carrying the KeyStoreSwModelContainer that SSAuthModel.KeyStoreChanged hands to its
 * handlers.
 */
using System;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Menu;


namespace GALRENIA.Modules.ModuleMfp
{
    public class KeyStoreChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and never changed.
        /// </summary>
        private readonly KeyStoreSwModelContainer m_container;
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
