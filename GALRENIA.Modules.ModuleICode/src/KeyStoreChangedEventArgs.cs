using System;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// The key store a model has just taken over, for the views that show its keys.
    /// </summary>
    public class KeyStoreChangedEventArgs : EventArgs
    {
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
