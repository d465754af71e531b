/*
 * Backs a view for decrypting a reader ID. It holds the user's key choices, hex text inputs and
 * key-store choice, and on command packs them into an argument map sent to the provider as the
 * "DESLightDecryptReaderId" operation. The returned previous transaction reader ID is shown as hex
 * in LastTranId. Key data come either from the hardware key number and version lists or from a key
 * picked in a private clone of the presenter's software key store. That clone is rebuilt and
 * announced through KeyStoreChanged whenever the presenter's store reports a change, and Serialize
 * and Deserialize save and restore six inputs in one fixed order.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.Windows.Input;
    using Microsoft.Practices.Unity;

    using GALRENIA.Modules.KeyStore;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Modules.ProfileManager;
    using GALRENIA.Resources;
    using System.Runtime.Serialization;

    public class LightDecryptReaderIdModel : BaseModel, ILightDecryptReaderIdModel
    {
        #region Fields
        private IUnityContainer m_container;
        private IProvider m_provider;
        private int m_TMACCurrentKeyType;
        private KeyValuePair<string, byte> m_SelectedTMACKeyNumber;
        private KeyValuePair<string, byte> m_SelectedTMACKeyVersion;
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyNumber;
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyVersion;
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private IKeyStoreSWModel m_SelectedKey;
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        private string m_LastTranId;
        private RelayCommand m_cmd_DecryptReaderId;
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        /// <summary>
        /// The two key-store flags start as software on and hardware off, so by default the decrypt
        /// command takes its key from SelectedKey.
        /// </summary>
        private bool? m_TMACHWKeyStore = false;
        private bool? m_TMACSWKeyStore = true;
        /// <summary>
        /// The hex text inputs start empty and are only converted to bytes when the command runs.
        /// </summary>
        private bool? m_IsDiversificationChecked = false;
        private string m_DiversificationText = "";
        private string m_TmacCounter = "";
        private string m_EncRmacReaderId = "";
        private string m_UidText = "";
        #endregion Fields

        #region C'Tor
        /// <summary>
        /// The provider is resolved under the name "Provider" and is used both to run the command
        /// and to decide whether it can run.
        /// </summary>
        public LightDecryptReaderIdModel(IUnityContainer container)
            : base(" Decrypt Reader ID ", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");

            // First throws if any of these static lists is empty, so each one needs at least one
            // entry before a model is built.
            this.m_SelectedTMACKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            this.m_SelectedTMACKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            this.m_SelectedTMACRamKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyNumbers.First();
            this.m_SelectedTMACRamKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyVersion.First();
        }
        #endregion C'Tor

        #region ICommand
        public ICommand cmd_DecryptReaderId
        {
            get
            {
                // The relay command is created on first read and reused afterwards, with
                // CanExecuteCommand as its guard.
                return m_cmd_DecryptReaderId ?? (m_cmd_DecryptReaderId = new RelayCommand(ExecuteDecryptReaderIdCommand, CanExecuteCommand));
            }
        }
        #endregion ICommand

        #region Properties

        public KeyStoreSwModelContainer KeyStoreModel
        {
            // On first read this clones the presenter's software key store and observes the
            // presenter's original, not the clone. Later reads return the same clone until
            // KeyStoreItemChanged replaces it.
            get
            {
                var model = m_container.Resolve<ModuleDESFirePresenterModel>();

                if (m_KeyStoreModel == null) m_KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                if (m_observer == null)
                {
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(model.KeyStoreSwModel)
                .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            // The setter raises no change notification; KeyStoreItemChanged raises KeyStoreChanged
            // itself after assigning.
            set { m_KeyStoreModel = value; }
        }

        private readonly object m_eventLock = new Object();
        /// <summary>
        /// Adding and removing handlers under a lock keeps concurrent subscriptions from losing
        /// each other's delegates.
        /// </summary>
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
                // Each read passes the current key, the key restored by Deserialize and the key
                // store clone to the helper and keeps its result. Reading this property also
                // forces the key store clone to exist.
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
            get { return m_SelectedTMACKeyNumber; }
            set
            {
                m_SelectedTMACKeyNumber = value;
                Notify("SelectedTMACKeyNumber");
            }
        }

        public KeyValuePair<string, byte> SelectedTMACKeyVersion
        {
            get { return m_SelectedTMACKeyVersion; }
            set
            {
                m_SelectedTMACKeyVersion = value;
                Notify("SelectedTMACKeyVersion");
            }
        }

        public KeyValuePair<string, byte> SelectedTMACRamKeyNumber
        {
            get { return m_SelectedTMACRamKeyNumber; }
            set
            {
                m_SelectedTMACRamKeyNumber = value;
                Notify("SelectedTMACRamKeyNumber");
            }
        }

        public KeyValuePair<string, byte> SelectedTMACRamKeyVersion
        {
            get { return m_SelectedTMACRamKeyVersion; }
            set
            {
                m_SelectedTMACRamKeyVersion = value;
                Notify("SelectedTMACRamKeyVersion");
            }
        }

        public bool? IsDiversificationChecked
        {
            get { return m_IsDiversificationChecked; }
            set
            {
                m_IsDiversificationChecked = value;
                Notify("IsDiversificationChecked");
            }
        }

        public string DiversificationText
        {
            get { return m_DiversificationText; }
            set
            {
                m_DiversificationText = value;
                Notify("DiversificationText");
            }
        }

        public string TmacCounter
        {
            get { return m_TmacCounter; }
            set
            {
                m_TmacCounter = value;
                Notify("TmacCounter");
            }
        }

        public string EncRmacReaderId
        {
            get { return m_EncRmacReaderId; }
            set
            {
                m_EncRmacReaderId = value;
                Notify("EncRmacReaderId");
            }
        }

        public string UidText
        {
            get { return m_UidText; }
            set
            {
                m_UidText = value;
                Notify("UidText");
            }

        }

        public string LastTranId
        {
            get { return m_LastTranId; }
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
                // A SamReaderFlag of 1 forces the key type to 1 on every read, and the read writes
                // that back into the field. The setter resets the flag to 0, so after a user
                // choice later reads return the stored value.
                if(ProfileModel.SamReaderFlag == 1)
                {
                    m_TMACCurrentKeyType = 1;
                }

                TMACKeyStore_TypeSelection(m_TMACCurrentKeyType);

                return m_TMACCurrentKeyType;
            }
            set
            {
                m_TMACCurrentKeyType = value;
                Notify("TMACCurrentKeyType");
                //Sam Reader
                ProfileModel.SamReaderFlag = 0;
                TMACKeyStore_TypeSelection(value);
            }
        }

        public void TMACKeyStore_TypeSelection(int KeyType)
        {
        }

        public bool? TMACHWKeyStore
        {
            get { return m_TMACHWKeyStore; }
            set
            {
                m_TMACHWKeyStore = value;
                Notify("TMACHWKeyStore");
            }
        }

        public bool? TMACSWKeyStore
        {
            get { return m_TMACSWKeyStore; }
            set
            {
                m_TMACSWKeyStore = value;
                Notify("TMACSWKeyStore");

            }
        }
        #endregion Properties

        #region Methods
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            // The change is handled by cloning the presenter's store again rather than using the
            // container argument, so subscribers get a fresh copy they can change without touching
            // the presenter's store.
            var model = m_container.Resolve<ModuleDESFirePresenterModel>();

            KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null call.
            var handler = m_KeyStoreChanged;
            if (null != handler)
            {
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        void ExecuteDecryptReaderIdCommand(object arg)
        {
            // All inputs are read inside the delegate, so they reflect the values at the moment
            // the dispatcher runs it, not when the command fired.
            var invoker = new Action(
                delegate
                {
                    // The hardware list selections are the defaults, with no key bytes and "DES"
                    // as the key type.
                    byte selectedKeyNr = this.SelectedTMACKeyNumber.Value;
                    byte selectedKeyVer = this.SelectedTMACKeyVersion.Value;
                    byte selectedRamKeyNr = this.SelectedTMACRamKeyNumber.Value;
                    byte selectedRamKeyVer = this.SelectedTMACRamKeyVersion.Value;
                    byte[] newkey = null;
                    string keyType = "DES";

                    // With the software store selected, the key number, a copy of the key bytes,
                    // the key type and the version come from SelectedKey. The RAM key number and
                    // version still come from the hardware lists.
                    if (this.TMACSWKeyStore == true && null != this.TMACSWKeyStore)
                    {
                        selectedKeyNr = this.SelectedKey.KeyNr;
                        newkey = this.SelectedKey.SelectedKey.Clone() as byte[];
                        keyType = this.SelectedKey.KeyType;
                        selectedKeyVer = this.SelectedKey.SelectedKeyVersion;
                    }

                    var param = new ActionService.DesData();
                    byte dataDiv = 0;
                    // A checked box gives option byte 0x01. An unchecked or null (indeterminate)
                    // box leaves it 0.
                    if (this.IsDiversificationChecked == true && null != this.IsDiversificationChecked)
                    {
                        dataDiv = 0x01;
                    }

                    // Each map entry is a two-element list holding the value followed by its
                    // expected type.
                    param.ArgumentMap.Add("Option", new List<object> { dataDiv, typeof(byte) });
                    param.ArgumentMap.Add("TMACSWKeyStore", new List<object> { this.TMACSWKeyStore, typeof(bool) });
                    param.ArgumentMap.Add("TMACKeyNo", new List<object> { selectedKeyNr, typeof(byte) });
                    param.ArgumentMap.Add("TMACKeyVer", new List<object> { selectedKeyVer, typeof(byte) });
                    param.ArgumentMap.Add("TMACRamKeyNo", new List<object> { selectedRamKeyNr, typeof(byte) });
                    param.ArgumentMap.Add("TMACRamKeyVer", new List<object> { selectedRamKeyVer, typeof(byte) });
                    param.ArgumentMap.Add("SWKey", new List<object> { newkey, typeof(byte[]) });
                    param.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(string) });
                    // The four hex text inputs are turned into byte arrays with the same mask type
                    // that is later used to format the result.
                    param.ArgumentMap.Add("DivInput", new List<object> { HexStringConverter.StringToByteArray(this.DiversificationText, MaskType.DESFireApplication), typeof(byte[]) });
                    param.ArgumentMap.Add("TMC", new List<object> { HexStringConverter.StringToByteArray(this.TmacCounter, MaskType.DESFireApplication), typeof(byte[]) });
                    param.ArgumentMap.Add("Uid", new List<object> { HexStringConverter.StringToByteArray(this.UidText, MaskType.DESFireApplication), typeof(byte[]) });
                    param.ArgumentMap.Add("EncTMRI", new List<object> { HexStringConverter.StringToByteArray(this.EncRmacReaderId, MaskType.DESFireApplication), typeof(byte[]) });

                    var ret = m_provider.ExecuteDESFireCommand("DESLightDecryptReaderId", param);
                    // LastTranId changes only when the status is OK and "TMRIPrev" holds a value.
                    // On any other result it keeps the text from the previous run.
                    if (ret.Status == CommandStatus.OK)
                    {
                        if (ret.ArgumentMap["TMRIPrev"][0] != null)
                        {
                            // The returned bytes are copied before formatting so the shown text
                            // does not depend on the provider's buffer.
                            var temp = (ret.ArgumentMap["TMRIPrev"][0] as byte[]).Clone() as byte[];
                            this.LastTranId = HexStringConverter.ByteArrayToString2(temp, MaskType.DESFireApplication);
                        }
                    }
                }
            );
            // BeginInvoke queues the work at Normal priority and returns at once, so the command
            // handler itself never waits for the provider call.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, invoker);
        }

        public override void Execute()
        {
            //nothing to do here
        }

        bool CanExecuteCommand(object arg)
        {
            // Whether the command is enabled depends entirely on the provider's answer.
            return m_provider.CanExecuteDESFireEV2Command();
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // These six writes must stay in the same order and count as the reads in
                // Deserialize, because the formatter reads values back one after another by
                // position.
                formatter.Serialize(stream, IsDiversificationChecked);
                formatter.Serialize(stream, DiversificationText);
                // This goes through the SelectedKey getter, so it stores the key the helper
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

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                IsDiversificationChecked = (bool)formatter.Deserialize(stream);
                DiversificationText = (string)formatter.Deserialize(stream);
                // The restored key goes into its own field rather than through the SelectedKey
                // setter. The SelectedKey getter passes it to the helper on its next read.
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

        #endregion Methods
    }
}
