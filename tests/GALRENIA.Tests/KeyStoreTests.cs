using System;
using System.IO;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ProfileManager.Core;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The software key store as the key store module sets it up: one shared store with its
    /// editor model, and the command pages' copies of it.
    /// </summary>
    public class KeyStoreTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own file name, so tests never share a key file. Dispose can
        /// delete it even if it was never written, because File.Delete ignores a missing file.
        /// </summary>
        private readonly string m_keyFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".key");
        private readonly EventAggregator m_eventAggregator = new EventAggregator();
        private readonly KeyStoreSwModelContainer m_keyStore = new KeyStoreSwModelContainer();
        private readonly KeystoreModel m_keystoreModel;

        public KeyStoreTests()
        {
            // The tests rely on the model working on m_keyStore itself, so edits made through the
            // model reach the store the observer watches.
            m_keystoreModel = new KeystoreModel(m_keyStore, m_eventAggregator);
        }

        public void Dispose()
        {
            File.Delete(m_keyFile);
        }

        private KeyStoreSWModel Entry(KeyStoreSwModelContainer keyStore, string keyType)
        {
            return keyStore.OfType<KeyStoreSWModel>().First(key => key.KeyType == keyType);
        }

        private static string[] Describe(KeyStoreSwModelContainer keyStore)
        {
            return keyStore.OfType<KeyStoreSWModel>()
                .Select(key => string.Join("|", key.KeyNr, key.KeyName, key.KeyType, key.Va, key.KeyVersionA,
                                           key.Vb, key.KeyVersionB, key.Vc, key.KeyVersionC))
                .ToArray();
        }

        [Fact]
        public void KeyEditedInTheKeyStoreIsTheKeyACommandPageHandsOn()
        {
            // A command page's copy of the store, taken again whenever the store changes, as the
            // models' KeyStoreModel and KeyStoreItemChanged do.
            var pageCopy = (KeyStoreSwModelContainer)m_keyStore.Clone();
            var observer = new PropertyObserver<KeyStoreSwModelContainer>(m_keyStore)
                .RegisterHandler(n => n.KeyStoreChanged, store => pageCopy = (KeyStoreSwModelContainer)store.Clone());
            var selected = Entry(pageCopy, "AES 128");
            // Version index 1 is B, and it is chosen before the key is edited.
            selected.SelectKeyVersionCommand.Execute(1);

            Entry(m_keystoreModel.KeyStoreSwModel, "AES 128").KeyVersionB = "00112233445566778899AABBCCDDEEFF";

            IKeyStoreSWModel key = KeyStoreHelpers.GetSelectedKey(selected, null, pageCopy);
            Assert.Contains(key, pageCopy);
            Assert.Equal(Convert.FromHexString("00112233445566778899AABBCCDDEEFF"), (byte[])key.SelectedKey.Clone());
            Assert.Equal((byte)1, key.SelectedKeyVersion);
            Assert.Equal(selected.KeyNr, key.KeyNr);
            Assert.Equal("AES 128", key.KeyType);
            // The observer is otherwise unused after registration; this keeps it reachable until
            // the asserts are done.
            GC.KeepAlive(observer);
        }

        [Fact]
        public void SelectionReadBackFromTheWorkspaceIsFoundInTheCurrentStore()
        {
            var saved = Entry(m_keyStore, "AES 192");
            saved.SelectedKeyVersion = saved.Vc;
            var pageCopy = (KeyStoreSwModelContainer)m_keyStore.Clone();
            // Emptying the shared store shows that the lookup uses only the copy it is given.
            m_keyStore.Clear();

            IKeyStoreSWModel key = KeyStoreHelpers.GetSelectedKey(null, saved, pageCopy);

            Assert.Contains(key, pageCopy);
            Assert.Equal(saved.KeyNr, key.KeyNr);
            Assert.Equal(saved.Vc, key.SelectedKeyVersion);
            // With neither a selection nor a saved key, the first entry is returned.
            Assert.Same(pageCopy.First(), KeyStoreHelpers.GetSelectedKey(null, null, pageCopy));
        }

        [Fact]
        public void KeyFileSavedAndSelectedAgainGivesTheSameKeys()
        {
            var entry = Entry(m_keyStore, "3 Key TDEA - ISO 10116");
            entry.KeyName = "Card master key";
            entry.Vb = 0x21;
            // 48 hex digits make 24 bytes, the length of a three-key TDEA key.
            entry.KeyVersionB = "000102030405060708090A0B0C0D0E0F1011121314151617";
            m_eventAggregator.GetEvent<SaveKeyFileEvent>().Publish(m_keyFile);

            var otherAggregator = new EventAggregator();
            var otherStore = new KeyStoreSwModelContainer();
            var otherModel = new KeystoreModel(otherStore, otherAggregator);
            // This entry is edited first so the assertion shows that loading replaces entries
            // rather than merging them.
            Entry(otherStore, "MIFARE").KeyVersionA = "FFFFFFFFFFFF";
            otherAggregator.GetEvent<KeyFileSelectedEvent>().Publish(m_keyFile);

            Assert.Equal(Describe(m_keyStore), Describe(otherStore));
            Assert.Equal(m_keyFile, otherModel.KeyFile);
        }

        [Fact]
        public void MalformedKeyFileOrKeyIsRefused()
        {
            string[] before = Describe(m_keyStore);
            File.WriteAllLines(m_keyFile, new[]
            {
                "00;Good;AES 128;00;00112233445566778899AABBCCDDEEFF;01;00112233445566778899AABBCCDDEEFF;02;00112233445566778899AABBCCDDEEFF",
                "01;Short;AES 128;00;00112233445566778899AABBCCDDEE;01;00112233445566778899AABBCCDDEEFF;02;00112233445566778899AABBCCDDEEFF"
            });

            m_eventAggregator.GetEvent<KeyFileSelectedEvent>().Publish(m_keyFile);

            Assert.Equal(before, Describe(m_keyStore));
            Assert.Contains("line 2", m_keystoreModel.Message);

            // A file without entries would leave the command pages nothing to select.
            File.WriteAllLines(m_keyFile, new[] { "# KeyNr;Name;KeyType;Va;KeyA;Vb;KeyB;Vc;KeyC" });
            m_eventAggregator.GetEvent<KeyFileSelectedEvent>().Publish(m_keyFile);
            Assert.Equal(before, Describe(m_keyStore));
            Assert.Contains("no key entry", m_keystoreModel.Message);
            // The setter itself rejects text that is not hex.
            Assert.Throws<FormatException>(() => Entry(m_keyStore, "AES 256").KeyVersionA = "not hex");
        }
    }
}
