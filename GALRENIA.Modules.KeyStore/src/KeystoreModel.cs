using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using GALRENIA.Modules.ProfileManager.Core;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// The key store editor's model: the shared store, and the key file it is loaded from and
    /// saved to. A key file (*.key) is text, one entry a line as KeyNr;Name;KeyType;Va;KeyA;Vb;
    /// KeyB;Vc;KeyC with numbers and keys in hex; blank lines and lines starting with '#' are
    /// skipped. The key file of the profile dialog or a page menu comes in through
    /// KeyFileSelectedEvent, a page menu's save request through SaveKeyFileEvent; both carry the
    /// file's path.
    /// </summary>
    public class KeystoreModel : INotifyPropertyChanged
    {
        #region Fields

        private static KeystoreModel s_instance;

        private readonly KeyStoreSwModelContainer m_keyStore;
        private string m_keyFile;
        private string m_message;

        #endregion

        #region Constructors

        /// <summary>
        /// An empty store gets one entry per key type, with keys of zeros.
        /// </summary>
        public KeystoreModel(KeyStoreSwModelContainer keyStore, IEventAggregator eventAggregator)
        {
            m_keyStore = keyStore;
            if (m_keyStore.Count == 0)
            {
                m_keyStore.Load(KeyStoreSWModel.KeyTypes.Select((keyType, keyNr) =>
                    (IKeyStoreSWModel)new KeyStoreSWModel((byte)keyNr, keyType, keyType)).ToList());
            }
            eventAggregator.GetEvent<KeyFileSelectedEvent>().Subscribe(OnKeyFileSelected, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<SaveKeyFileEvent>().Subscribe(OnSaveKeyFile, ThreadOption.UIThread, true);
            s_instance = this;
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Class Properties

        /// <summary>
        /// The model of the running key store module, for the KeyStoreListViews that the module
        /// documents create in XAML.
        /// </summary>
        public static KeystoreModel Instance
        {
            get { return s_instance; }
        }

        #endregion

        #region Instance Properties

        public KeyStoreSwModelContainer KeyStoreSwModel
        {
            get { return m_keyStore; }
        }

        public string KeyFile
        {
            get { return m_keyFile; }
            set
            {
                m_keyFile = value;
                Notify("KeyFile");
            }
        }

        /// <summary>
        /// What the last load or save did, or why it was refused.
        /// </summary>
        public string Message
        {
            get { return m_message; }
            private set
            {
                m_message = value;
                Notify("Message");
            }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Replaces the store's entries with the file's. A malformed entry, or a file without any,
        /// refuses the whole file, and the store keeps its entries: the command pages always need
        /// an entry to select.
        /// </summary>
        private void OnKeyFileSelected(string path)
        {
            try
            {
                var entries = new List<IKeyStoreSWModel>();
                string[] lines = File.ReadAllLines(path);
                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].Trim().Length == 0 || lines[i].TrimStart().StartsWith("#"))
                    {
                        continue;
                    }
                    try
                    {
                        entries.Add(KeyStoreSWModel.FromKeyFileLine(lines[i]));
                    }
                    catch (FormatException ex)
                    {
                        throw new FormatException(string.Format("{0}, line {1}: {2}", path, i + 1, ex.Message), ex);
                    }
                }
                if (entries.Count == 0)
                {
                    throw new FormatException(path + " holds no key entry.");
                }
                m_keyStore.Load(entries);
                KeyFile = path;
                Message = string.Format("{0} keys loaded from {1}", m_keyStore.Count, path);
            }
            catch (Exception ex)
            {
                Message = "Key file not loaded: " + ex.Message;
            }
        }

        private void OnSaveKeyFile(string path)
        {
            try
            {
                var lines = new List<string> { "# KeyNr;Name;KeyType;Va;KeyA;Vb;KeyB;Vc;KeyC" };
                lines.AddRange(m_keyStore.OfType<KeyStoreSWModel>().Select(entry => entry.ToKeyFileLine()));
                File.WriteAllLines(path, lines);
                KeyFile = path;
                Message = string.Format("{0} keys saved to {1}", m_keyStore.Count, path);
            }
            catch (Exception ex)
            {
                Message = "Key file not saved: " + ex.Message;
            }
        }

        private void Notify(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
