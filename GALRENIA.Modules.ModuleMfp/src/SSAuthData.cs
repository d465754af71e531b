/*
 * Gives one sector/block authentication entry its sector, block and div-input strings, plus a
 * chosen key whose bytes and type are looked up in a private copy of the shared key store. The
 * static Container must be set first, because the key-store getter and the change handler resolve
 * the presenter model through it. Reading KeyStoreModel clones the shared store once and sets up
 * an observer on it. When the shared store reports KeyStoreChanged, KeyStoreItemChanged re-clones
 * it and raises this object's own KeyStoreChanged with the new copy.
 */
using System;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Runtime.Serialization;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Only the strings and the selected key are serialized. The lock, key-store copy, observer and
    /// handlers are not, and they are rebuilt after deserialization or on the next KeyStoreModel
    /// read.
    /// </summary>
    [Serializable]
    public class SSAuthData : INotifyPropertyChanged
    {
        /// <summary>
        /// These defaults are used only by the parameterless constructor.
        /// </summary>
        private const string DEFAULT_SECTOR = "0";

        private const string DEFAULT_BLOCK = "0000";

        private const string DEFAULT_DIVINPUT = "00000000000000000000000000000000";
        /// <summary>
        /// Set-only and shared by every instance, so all entries resolve the same presenter model.
        /// </summary>
        private static IUnityContainer m_container;
        public static IUnityContainer Container
        {
            set { m_container = value; }
        }

        private string m_sector = string.Empty;
        private string m_block = string.Empty;
        private string m_DivInput = string.Empty;

        [NonSerialized] object m_eventLock = new object();

        /// <summary>
        /// Field initializers do not run when a serializable object is deserialized, so without
        /// this the event add and remove would lock on null.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            m_eventLock = new object();
        }
        /// <summary>
        /// This snapshot is replaced as a whole only by KeyStoreItemChanged, so a reference taken
        /// earlier keeps the old contents.
        /// </summary>
        [NonSerialized] KeyStoreSwModelContainer m_KeyStoreModel;

        [NonSerialized]
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private IKeyStoreSWModel m_SelectedKey;

        public SSAuthData()
        {
            m_sector = DEFAULT_SECTOR;
            m_block = DEFAULT_BLOCK;
            m_DivInput = DEFAULT_DIVINPUT;
            // SelectedKey starts non-null, so the lookups can read KeyNr and SelectedKeyVersion
            // right away.
            m_SelectedKey = new KeyStoreSWModel();
        }

        /// <summary>
        /// The strings are stored as given, with no format or length check.
        /// </summary>
        public SSAuthData(string sector, string block, string p_DivInput)
        {
            m_sector = sector;
            m_block = block;
            m_DivInput = p_DivInput;
            m_SelectedKey = new KeyStoreSWModel();
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public string Block
        {
            get { return m_block; }
            set
            {
                m_block = value;
                // This is raised on every assignment, even when the value is unchanged.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Block"));
            }
        }

        public string Sector
        {
            get { return m_sector; }
            set
            {
                m_sector = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Sector"));
            }
        }

        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The model is resolved on every read, even once the copy is cached.
                var Model = m_container.Resolve<ModuleMfpPresenterModel>();
                
                if (m_KeyStoreModel == null)
                    m_KeyStoreModel = Model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

                // The observer watches the shared store, not the clone, and is created once per
                // instance.
                if (m_observer == null)
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(Model.KeyStoreSwModel)
                    .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);

                return m_KeyStoreModel;
            }
        }

        public IKeyStoreSWModel SelectedKey
        {
            get { return m_SelectedKey; }
            set
            {
                m_SelectedKey = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SelectedKey"));
            }
        }
        public byte[] SelectedKeyValue
        {
            get
            {
                // Matches on KeyNr only, and the first match wins. A key number the store lacks,
                // such as that of the default empty key, takes the row's own key.
                var selectedKeyItem = KeyStoreModel.OfType<KeyStoreSWModel>()
                    .Where(key => SelectedKey.KeyNr == key.KeyNr).FirstOrDefault() ?? SelectedKey as KeyStoreSWModel;
                // Version 0 maps to KeyVa, 1 to KeyVb and 2 to KeyVc. Any other version falls back
                // to KeyVa. The choice is written onto the item found, in the local copy or the row.
                switch (SelectedKey.SelectedKeyVersion)
                {
                    case 0:
                        selectedKeyItem.SelectedKey = selectedKeyItem.KeyVa;
                        break;
                    case 1:
                        selectedKeyItem.SelectedKey = selectedKeyItem.KeyVb;
                        break;
                    case 2:
                        selectedKeyItem.SelectedKey = selectedKeyItem.KeyVc;
                        break;
                    default:
                        selectedKeyItem.SelectedKey = selectedKeyItem.KeyVa;
                        break;

                }
                return selectedKeyItem.SelectedKey;
            }
        }

        public string SelectedKeyType
        {
            get
            {
                // This uses the same lookup and version choice as SelectedKeyValue, so reading the
                // type also writes the chosen key bytes onto the item.
                var selectedKeyItem = KeyStoreModel.OfType<KeyStoreSWModel>()
                    .Where(key => SelectedKey.KeyNr == key.KeyNr).FirstOrDefault() ?? SelectedKey as KeyStoreSWModel;
                switch (SelectedKey.SelectedKeyVersion)
                {
                    case 0:
                        selectedKeyItem.SelectedKey = selectedKeyItem.KeyVa;
                        break;
                    case 1:
                        selectedKeyItem.SelectedKey = selectedKeyItem.KeyVb;
                        break;
                    case 2:
                        selectedKeyItem.SelectedKey = selectedKeyItem.KeyVc;
                        break;
                    default:
                        selectedKeyItem.SelectedKey = selectedKeyItem.KeyVa;
                        break;

                }
                // The type comes from the matched item, not from the version picked above.
                return selectedKeyItem.KeyType;
            }
        }

        void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var Model = m_container.Resolve<ModuleMfpPresenterModel>();
            // The event argument carries this new clone, the same object KeyStoreModel returns
            // afterwards.
            m_KeyStoreModel = Model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            if (m_KeyStoreChanged != null)
            {
                m_KeyStoreChanged(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        [NonSerialized]
        EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            // Add and remove share one lock so that concurrent subscriptions do not lose a
            // handler.
            add { lock (m_eventLock) { m_KeyStoreChanged += value; } }
            remove { lock (m_eventLock) { m_KeyStoreChanged -= value; } }
        }
    }
}
