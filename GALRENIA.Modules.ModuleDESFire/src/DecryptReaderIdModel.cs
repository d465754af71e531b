/*
 * Drives a decrypt-reader-ID request. The user picks TMAC key numbers and versions from the global
 * hardware lists, or a key from a software key store, and fills in hex fields. Running the command
 * queues work on the dispatcher, packs these values into a DesData argument map and sends
 * "EV2DecryptReaderId" through the provider. On a zero status, the returned TMRIPrev bytes are
 * shown as hex in LastTranId. The key store is a clone of the presenter model's store, refreshed
 * and re-announced through KeyStoreChanged whenever the original changes. Serialize and
 * Deserialize persist six input values in a fixed order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;
using ActionService;
using System.IO;
using System.Windows.Threading;
using System.Threading;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ProfileManager;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class DecryptReaderIdModel : BaseModel, IDecryptReaderIdModel
    {
        #region Fields

        private IUnityContainer m_container;
        private IProvider m_provider;
        /// <summary>
        /// Defaults to 0, which TypeSelection maps to the software store. The first read of
        /// TMACCurrentKeyType therefore flips the HW/SW flags below, unless
        /// ProfileModel.SamReaderFlag is 1.
        /// </summary>
        private int m_TMACCurrentKeyType;
        /// <summary>
        /// True for hardware and false for software, matching TypeSelection's case 1 and default;
        /// the two flags are always set as a pair.
        /// </summary>
        private Nullable<bool> m_TMACHWKeyStore = true;
        private Nullable<bool> m_TMACSWKeyStore = false;
        private Nullable<bool> m_IsDiversificationChecked = false;
        private KeyValuePair<string, byte> m_SelectedTMACKeyNumber;
        private KeyValuePair<string, byte> m_SelectedTMACKeyVersion;
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyNumber;
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyVersion;
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private IKeyStoreSWModel m_SelectedKey;
        /// <summary>
        /// Key read back by Deserialize; it is resolved against the current key store by
        /// KeyStoreHelpers.GetSelectedKey on the next SelectedKey read.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        private RelayCommand m_cmd_DecryptReaderId;
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        private string m_DiversificationText = "";
        private string m_TmacCounter = "";
        private string m_EncRmacReaderId = "";
        private string m_UidText = "";
        private string m_LastTranId;

        /// <summary>
        /// Guards add and remove on m_KeyStoreChanged.
        /// </summary>
        private readonly object m_eventLock = new object();

        #endregion

        #region Constructor

        public DecryptReaderIdModel(IUnityContainer container)
            : base("Decrypt Reader ID", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");

            // Each global list must be non-empty, since First throws on an empty sequence.
            m_SelectedTMACKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedTMACKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            m_SelectedTMACRamKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyNumbers.First();
            m_SelectedTMACRamKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyVersion.First();
        }

        #endregion Constructor

        #region Properties

        public ICommand cmd_DecryptReaderId
        {
            get
            {
                // Built once on first read. Its CanExecute asks the provider whether EV2 commands
                // can run.
                return m_cmd_DecryptReaderId ??
                    (m_cmd_DecryptReaderId = new RelayCommand(ExecuteDecryptReaderIdCommand, CanExecuteCommand));
            }
        }

        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter model is resolved on every read, but the clone and the observer
                // are each created only once.
                ModuleDESFirePresenterModel model = m_container.Resolve<ModuleDESFirePresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    m_KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    // The observer watches the presenter's original store, not the clone. Its
                    // changes arrive in KeyStoreItemChanged, which replaces the clone.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(model.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModel;
            }
            // No Notify here, so bindings are not told of a replaced store.
            set { m_KeyStoreModel = value; }
        }

        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                lock (m_eventLock)
                {
                    m_KeyStoreChanged += value;
                }
            }
            remove
            {
                lock (m_eventLock)
                {
                    m_KeyStoreChanged -= value;
                }
            }
        }

        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // Recomputed on every read from the current key, any deserialized key and
                // KeyStoreModel. Reading it can therefore trigger the first clone of the store.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, this.KeyStoreModel);
                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;
                Notify("SelectedKey");
            }
        }

        public KeyValuePair<string, byte> SelectedTMACKeyNumber
        {
            get
            {
                return m_SelectedTMACKeyNumber;
            }
            set
            {
                m_SelectedTMACKeyNumber = value;
                Notify("SelectedTMACKeyNumber");
            }
        }

        public KeyValuePair<string, byte> SelectedTMACKeyVersion
        {
            get
            {
                return m_SelectedTMACKeyVersion;
            }
            set
            {
                m_SelectedTMACKeyVersion = value;
                Notify("SelectedTMACKeyVersion");
            }
        }

        public KeyValuePair<string, byte> SelectedTMACRamKeyNumber
        {
            get
            {
                return m_SelectedTMACRamKeyNumber;
            }
            set
            {
                m_SelectedTMACRamKeyNumber = value;
                Notify("SelectedTMACRamKeyNumber");
            }
        }

        public KeyValuePair<string, byte> SelectedTMACRamKeyVersion
        {
            get
            {
                return m_SelectedTMACRamKeyVersion;
            }
            set
            {
                m_SelectedTMACRamKeyVersion = value;
                Notify("SelectedTMACRamKeyVersion");
            }
        }

        public Nullable<bool> IsDiversificationChecked
        {
            get
            {
                return m_IsDiversificationChecked;
            }
            set
            {
                m_IsDiversificationChecked = value;
                Notify("IsDiversificationChecked");
            }
        }

        public string DiversificationText
        {
            get
            {
                return m_DiversificationText;
            }
            set
            {
                m_DiversificationText = value;
                Notify("DiversificationText");
            }
        }

        public string TmacCounter
        {
            get
            {
                return m_TmacCounter;
            }
            set
            {
                m_TmacCounter = value;
                Notify("TmacCounter");
            }
        }

        public string EncRmacReaderId
        {
            get
            {
                return m_EncRmacReaderId;
            }
            set
            {
                m_EncRmacReaderId = value;
                Notify("EncRmacReaderId");
            }
        }

        public string UidText
        {
            get
            {
                return m_UidText;
            }
            set
            {
                m_UidText = value;
                Notify("UidText");
            }
        }

        public string LastTranId
        {
            get
            {
                return m_LastTranId;
            }
            set
            {
                m_LastTranId = value;
                Notify("LastTranId");
            }
        }

        public int TMACCurrentKeyType
        {
            get
            {
                // A SamReaderFlag of 1 forces hardware (1) until the setter clears the flag.
                if (ProfileModel.SamReaderFlag == 1)
                {
                    m_TMACCurrentKeyType = 1;
                }
                // The getter has side effects: it rewrites and notifies TMACHWKeyStore and
                // TMACSWKeyStore on each read.
                TMACKeyStore_TypeSelection(m_TMACCurrentKeyType);
                return m_TMACCurrentKeyType;
            }
            set
            {
                m_TMACCurrentKeyType = value;
                Notify("TMACCurrentKeyType");
                // Clearing the flag keeps the user's choice from being overridden on the next
                // read. Example: flag 1, user sets 0; the flag becomes 0, the getter returns 0 and
                // the software store is selected.
                ProfileModel.SamReaderFlag = 0;
                TMACKeyStore_TypeSelection(value);
            }
        }

        public Nullable<bool> TMACHWKeyStore
        {
            get
            {
                return m_TMACHWKeyStore;
            }
            set
            {
                m_TMACHWKeyStore = value;
                Notify("TMACHWKeyStore");
            }
        }

        public Nullable<bool> TMACSWKeyStore
        {
            get
            {
                return m_TMACSWKeyStore;
            }
            set
            {
                m_TMACSWKeyStore = value;
                Notify("TMACSWKeyStore");
            }
        }

        #endregion

        #region Methods

        public void TMACKeyStore_TypeSelection(int KeyType)
        {
            // 1 selects hardware, 0 selects software, and any other value falls back to hardware.
            switch (KeyType)
            {
                case 1:
                    TMACHWKeyStore = true;
                    TMACSWKeyStore = false;
                    break;
                case 0:
                    TMACHWKeyStore = false;
                    TMACSWKeyStore = true;
                    break;
                default:
                    TMACHWKeyStore = true;
                    TMACSWKeyStore = false;
                    break;
            }
        }

        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            ModuleDESFirePresenterModel model = m_container.Resolve<ModuleDESFirePresenterModel>();
            // Goes through the setter, which does not notify. The event below is how listeners
            // learn of the fresh clone.
            KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // Copying the delegate first means a handler removed between the check and the call
            // cannot leave a null to invoke.
            var eventHandler = m_KeyStoreChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        private void ExecuteDecryptReaderIdCommand(object arg)
        {
            // BeginInvoke queues the body on the dispatcher thread and returns at once. The
            // request runs later, using the property values current at that time.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                delegate()
                {
                    // Hardware selections are the defaults. In software mode, only key number,
                    // version, type and key bytes are replaced, while RAM key number and version
                    // always come from the hardware lists.
                    byte tTMACKeyNo = this.SelectedTMACKeyNumber.Value;
                    byte tTMACKeyVer = this.SelectedTMACKeyVersion.Value;
                    byte tTMACRamKeyNo = this.SelectedTMACRamKeyNumber.Value;
                    byte tTMACRamKeyVer = this.SelectedTMACRamKeyVersion.Value;
                    byte[] tSWKey = null;
                    string tKeyType = "DES";

                    // Comparing the nullable with true treats null as not selected.
                    if (this.TMACSWKeyStore == true)
                    {
                        tTMACKeyNo = SelectedKey.KeyNr;
                        // Cloning hands the provider an array separate from the one in the key
                        // store model.
                        tSWKey = SelectedKey.SelectedKey.Clone() as byte[];
                        tKeyType = SelectedKey.KeyType;
                        tTMACKeyVer = (byte)SelectedKey.SelectedKeyVersion;
                    }

                    DesData inData = new DesData();
                    // 0x01 when diversification is checked, otherwise 0x00.
                    Byte option = 0x00;

                    if (this.IsDiversificationChecked == true)
                    {
                        option = 0x01;
                    }

                    // Each entry is a two-item list of value then its declared type.
                    inData.ArgumentMap.Add("Option", new System.Collections.Generic.List<object>() { option, typeof(byte) });
                    inData.ArgumentMap.Add("TMACSWKeyStore", new System.Collections.Generic.List<object>() { this.TMACSWKeyStore, typeof(bool) });
                    inData.ArgumentMap.Add("TMACKeyNo", new System.Collections.Generic.List<object>() { tTMACKeyNo, typeof(byte) });
                    inData.ArgumentMap.Add("TMACKeyVer", new System.Collections.Generic.List<object>() { tTMACKeyVer, typeof(byte) });
                    inData.ArgumentMap.Add("TMACRamKeyNo", new System.Collections.Generic.List<object>() { tTMACRamKeyNo, typeof(byte) });
                    inData.ArgumentMap.Add("TMACRamKeyVer", new System.Collections.Generic.List<object>() { tTMACRamKeyVer, typeof(byte) });
                    inData.ArgumentMap.Add("SWKey", new System.Collections.Generic.List<object>() { tSWKey, typeof(byte[]) });
                    inData.ArgumentMap.Add("KeyType", new System.Collections.Generic.List<object>() { tKeyType, typeof(string) });
                    // The four hex text fields are converted to bytes here, at execution time.
                    inData.ArgumentMap.Add("DivInput", new List<object>() { HexStringConverter.StringToByteArray(this.DiversificationText, GALRENIA.Resources.MaskType.Hex), typeof(byte[]) });
                    inData.ArgumentMap.Add("TMC", new List<object>() { HexStringConverter.StringToByteArray(this.TmacCounter, GALRENIA.Resources.MaskType.Hex), typeof(byte[]) });
                    inData.ArgumentMap.Add("Uid", new List<object>() { HexStringConverter.StringToByteArray(this.UidText, GALRENIA.Resources.MaskType.Hex), typeof(byte[]) });
                    inData.ArgumentMap.Add("EncTMRI", new List<object>() { HexStringConverter.StringToByteArray(this.EncRmacReaderId, GALRENIA.Resources.MaskType.Hex), typeof(byte[]) });

                    DesData outData = m_provider.ExecuteDESFireCommand("EV2DecryptReaderId", inData);

                    // Only a zero status is read. Otherwise LastTranId keeps its previous value.
                    if (outData.Status == 0)
                    {
                        if (outData.ArgumentMap["TMRIPrev"][0] != null)
                        {
                            // Copied before conversion so the displayed value does not share the
                            // output map's array.
                            byte[] tLastTranId = (byte[])(outData.ArgumentMap["TMRIPrev"][0] as byte[]).Clone();
                            this.LastTranId = HexStringConverter.ByteArrayToString2(tLastTranId, GALRENIA.Resources.MaskType.Hex);
                        }
                    }
                }));
        }

        public override void Execute()
        {
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireEV2Command();
        }

        /// <summary>
        /// Only these six values are saved, in this order, which Deserialize must read back
        /// identically. Key store type and key number selections are not saved.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, IsDiversificationChecked);
                formatter.Serialize(stream, DiversificationText);
                // Serialized through the getter, so the key written is the one GetSelectedKey
                // resolves at save time.
                formatter.Serialize(stream, SelectedKey);
                formatter.Serialize(stream, TmacCounter);
                formatter.Serialize(stream, EncRmacReaderId);
                formatter.Serialize(stream, UidText);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                IsDiversificationChecked = (bool)formatter.Deserialize(stream);
                DiversificationText = (string)formatter.Deserialize(stream);
                // Stored aside rather than set through SelectedKey, so the next SelectedKey read
                // can match it against the current key store.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                TmacCounter = (string)formatter.Deserialize(stream);
                EncRmacReaderId = (string)formatter.Deserialize(stream);
                UidText = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
