using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// The software key store: one instance is shared through the Unity container, and each command
    /// page works on its own Clone. Pages observe KeyStoreChanged on the shared instance, which
    /// changes whenever an entry is added, removed or edited (selecting a version is no edit).
    /// </summary>
    public class KeyStoreSwModelContainer : ObservableCollection<IKeyStoreSWModel>, IKeyStoreSwModelContainer, ICloneable
    {
        #region Fields

        private int m_keyStoreChanged;
        private bool m_loading;

        #endregion

        #region Instance Properties

        /// <summary>
        /// Counts the changes of the store; its change notification is what the pages observe.
        /// </summary>
        public int KeyStoreChanged
        {
            get { return m_keyStoreChanged; }
        }

        public IEnumerable<IKeyStoreSWModel> KeyData
        {
            get { return this; }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// A new container with a copy of each entry, so that a page's selections and edits stay
        /// its own.
        /// </summary>
        public object Clone()
        {
            var copy = new KeyStoreSwModelContainer();
            foreach (IKeyStoreSWModel entry in this)
            {
                var swEntry = entry as KeyStoreSWModel;
                copy.Add(swEntry != null ? swEntry.Copy() : entry);
            }
            return copy;
        }

        /// <summary>
        /// Replaces all entries, with one KeyStoreChanged for the whole load.
        /// </summary>
        internal void Load(IEnumerable<IKeyStoreSWModel> entries)
        {
            m_loading = true;
            try
            {
                Clear();
                foreach (IKeyStoreSWModel entry in entries)
                {
                    Add(entry);
                }
            }
            finally
            {
                m_loading = false;
            }
            RaiseKeyStoreChanged();
        }

        protected override void ClearItems()
        {
            foreach (INotifyPropertyChanged entry in this.OfType<INotifyPropertyChanged>())
            {
                entry.PropertyChanged -= OnEntryPropertyChanged;
            }
            base.ClearItems();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (INotifyPropertyChanged entry in e.OldItems.OfType<INotifyPropertyChanged>())
                {
                    entry.PropertyChanged -= OnEntryPropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (INotifyPropertyChanged entry in e.NewItems.OfType<INotifyPropertyChanged>())
                {
                    entry.PropertyChanged += OnEntryPropertyChanged;
                }
            }
            base.OnCollectionChanged(e);
            RaiseKeyStoreChanged();
        }

        private void OnEntryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!KeyStoreSWModel.SelectionProperties.Contains(e.PropertyName))
            {
                RaiseKeyStoreChanged();
            }
        }

        private void RaiseKeyStoreChanged()
        {
            if (!m_loading)
            {
                m_keyStoreChanged++;
                OnPropertyChanged(new PropertyChangedEventArgs("KeyStoreChanged"));
            }
        }

        #endregion
    }
}
