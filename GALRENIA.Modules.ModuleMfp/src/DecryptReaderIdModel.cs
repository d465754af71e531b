/*
 * A view model for decrypting an encrypted reader ID. It gathers key choices and hex input fields,
 * packs them into an argument map and runs the provider's "Decrypt ReaderID" command, then shows
 * the "TMRIPrev" value that comes back. UID and encrypted-value fields are refilled from the ISO
 * layer each time a Commitreader event fires. The key comes either from hardware number and
 * version picks or from a working clone of the presenter's software key store, which is recloned
 * when that store changes. Serialize and Deserialize write and read six values in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleMfp.Core;
using GALRENIA.Modules.ProfileManager;
using HexStringConverter = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Binds to the decrypt view. HWKeyStore and SWKeyStore are kept as opposites by
    /// KeyStore_TypeSelection, and every command run reads the current property values.
    /// </summary>
    public class DecryptReaderIdModel : BaseModel, IDecryptReaderIdModel
    {
        #region members
        private IUnityContainer m_container;
        private IProvider m_provider;
        private readonly Microsoft.Practices.Composite.Events.IEventAggregator m_eventAggregator;
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private IKeyStoreSWModel m_SelectedKey;
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        private int m_currentKeyType;
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyNumber;
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyVersion;
        private Dictionary<string, byte> m_KeyVersionContainer;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;

        /// <summary>
        /// These defaults match key type 0 (software selected), which is m_currentKeyType's initial
        /// value.
        /// </summary>
        private bool? m_HWKeyStore = false;
        private bool? m_SWKeyStore = true;
        private bool? m_IsDiversificationChecked = false;
        private string m_DiversificationText = "";
        private string m_TmacCounter = "";
        private string m_EncRmacReaderId = "";
        private string m_UidText = "";
        /// <summary>
        /// Stays null until a decrypt returns status 0 with a non-null "TMRIPrev".
        /// </summary>
        private string m_LastTranId = null;

        private RelayCommand m_cmd_DecryptReaderId;

        #endregion

        #region constructors

        public DecryptReaderIdModel(IUnityContainer container, Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator)
            : base("Decrypt ReaderID", container)
        {
            m_container = container;
            // Registered under "Mfp Provider". UpdateUID resolves a separate "Provider"
            // registration from the ISO layer.
            m_provider = m_container.Resolve<IProvider>("Mfp Provider");
            m_eventAggregator = eventAggregator;
            // Handled on the UI thread. The last argument asks Prism to hold a strong reference,
            // so this model stays subscribed for as long as the aggregator lives.
            m_eventAggregator.GetEvent<Commitreader>().Subscribe(UpdateUID, ThreadOption.UIThread, true);

            #region Key Store
            /* Key Store */
            m_KeyNumbers = new Dictionary<string, byte>();

            // Builds 128 entries with two-digit uppercase hex keys, from "00"→0 to "7F"→127.
            for (int c = 0; c <= 127; c++)
            {
                m_KeyNumbers.Add(String.Format("{0:X2}", c), Convert.ToByte(c));
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            m_KeyVersionContainer = new Dictionary<string, byte>();
            // Key versions cover the full byte range, 256 entries: "00"→0 through "FF"→255.
            for (int c = 0; c <= 255; c++)
            {
                m_KeyVersionContainer.Add(String.Format("{0:X2}", c), Convert.ToByte(c));
            }
            m_SelectedKeyVersion = m_KeyVersionContainer.First();

            // RAM key defaults come from the shared singleton's lists, not from the local
            // dictionaries.
            m_SelectedTMACRamKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyNumbers.First();
            m_SelectedTMACRamKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyVersion.First();
            #endregion
        }

        #endregion

        #region properties

        public ICommand cmd_DecryptReaderId
        {
            get
            {
                if (m_cmd_DecryptReaderId == null)
                {
                    // Created on first read and reused afterwards. The button's enabled state
                    // follows CanExecuteCommand.
                    m_cmd_DecryptReaderId = new RelayCommand(ExecuteDecryptReaderIdCommand, CanExecuteCommand);
                }
                return m_cmd_DecryptReaderId;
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

        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter is resolved on every read, even when both fields below are already
                // set.
                ModuleMfpPresenterModel presenter = m_container.Resolve<ModuleMfpPresenterModel>();

                if (m_KeyStoreModel == null)
                {
                    // Works on a clone so edits here do not touch the presenter's store. If the
                    // clone is not a KeyStoreSwModelContainer, the field stays null and the next
                    // read tries again.
                    m_KeyStoreModel = presenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    // Observes the presenter's original store, not the clone, and registers only
                    // once. Each KeyStoreChanged change runs KeyStoreItemChanged.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(presenter.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            set
            {
                m_KeyStoreModel = value;
            }
        }

        private readonly object m_eventLock = new Object();
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        /// <summary>
        /// Explicit accessors take m_eventLock, so handlers added or removed from different threads
        /// do not lose updates to the delegate field.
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

        public int CurrentKeyType
        {
            get
            {
                // Reading has side effects. While SamReaderFlag is 1 the type is forced to 1
                // (hardware), and every read reapplies the HW/SW flags.
                if (ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType = 1;
                }
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                // Clearing the flag keeps the next get from overriding the value the user just
                // chose.
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        /// <summary>
        /// 0 selects software. 1 and any other value select hardware; for example, 2 falls to
        /// default and sets HWKeyStore true.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {
                case 1: // KeyStore selected
                    {
                        HWKeyStore = true;
                        SWKeyStore = false;
                        break;
                    }
                case 0: //Software selected
                    {
                        HWKeyStore = false;
                        SWKeyStore = true;
                        break;
                    }
                default:
                    {
                        HWKeyStore = true;
                        SWKeyStore = false;
                        break;
                    }
            }
        }

        public bool? HWKeyStore
        {
            get
            {
                return m_HWKeyStore;
            }
            set
            {
                m_HWKeyStore = value;
                Notify("HWKeyStore");
            }
        }

        public bool? SWKeyStore
        {
            get
            {
                return m_SWKeyStore;
            }
            set
            {
                m_SWKeyStore = value;
                Notify("SWKeyStore");
            }
        }

        public Dictionary<string, byte> KeyNumbers
        {
            get { return m_KeyNumbers; }
        }

        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        public Dictionary<string, byte> KeyVersionContainer
        {
            get
            {
                return m_KeyVersionContainer;
            }
        }

        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // Recomputed on every read from the current selection, the key restored by
                // Deserialize and the working key store, so it can change without the setter being
                // called.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, KeyStoreModel);
                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;
                Notify("SelectedKey");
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

        #endregion

        #region methods

        void UpdateUID(object arg)
        {
            // Reads the UID currently selected at the ISO layer and shows it as a hex string.
            var iProvider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
            byte[] uid = iProvider.SelectedUid;
            UidText = HexStringConverter.ByteArrayToString2(uid);

            // Taken from the shared ISO comm object each time the reader is committed, replacing
            // whatever the user typed.
            EncRmacReaderId = CommObjectsISO.Instance.encTMRI;

        }


        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            ModuleMfpPresenterModel presenter = m_container.Resolve<ModuleMfpPresenterModel>();
            // Re-clones so the working copy follows the presenter's store. The setter raises no
            // Notify, so listeners learn of the change through KeyStoreChanged instead.
            KeyStoreModel = presenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invoke.
            EventHandler<KeyStoreChangedEventArgs> handler = m_KeyStoreChanged;
            if (null != handler)
            {
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        private void ExecuteDecryptReaderIdCommand(object arg)
        {

            // Queued on the dispatcher at Normal priority, so the command returns before the
            // decrypt runs. All reads and the provider call happen on that dispatcher's thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Hardware selections are read first as defaults. The two RAM key values are used
                // in both modes.
                byte kno = SelectedKeyNumber.Value;
                byte kver = SelectedKeyVersion.Value;
                byte tmackNr = SelectedTMACRamKeyNumber.Value;
                byte tmackVer = SelectedTMACRamKeyVersion.Value;
                byte[] swKey = null;
                string swKeyType = "TDEA - DESFire";

                // In software mode the key number, version, raw bytes and type come from
                // SelectedKey and replace the hardware picks. The key bytes are cloned so the map
                // never holds the store's own array.
                if (SWKeyStore == true)
                {
                    kno = SelectedKey.KeyNr;
                    swKey = SelectedKey.SelectedKey.Clone() as byte[];
                    swKeyType = SelectedKey.KeyType;
                    kver = SelectedKey.SelectedKeyVersion;

                }

                ActionService.MfpData actionData = new ActionService.MfpData();

                byte diversification = 0;
                // A null checkbox state counts as unchecked, giving Option 0.
                if (IsDiversificationChecked == true)
                {
                    diversification = 1;
                }

                byte[] UIDbytes = UidText.StringToByteArray();


                // Each entry is a two-item list holding the value and its declared type.
                actionData.ArgumentMap.Add("Option", new List<Object>() { diversification, typeof(byte) });
                actionData.ArgumentMap.Add("UseSWKeyStore", new List<Object>() { SWKeyStore, typeof(bool) });
                // In hardware mode this is SelectedKeyNumber.Value; in software mode it is
                // SelectedKey.KeyNr.
                actionData.ArgumentMap.Add("TMACKeyNo", new List<Object>() { kno, typeof(byte) });
                actionData.ArgumentMap.Add("TMACKeyVer", new List<Object>() { kver, typeof(byte) });
                actionData.ArgumentMap.Add("SWKey", new List<Object>() { swKey, typeof(byte[]) });
                actionData.ArgumentMap.Add("KeyType", new List<Object>() { swKeyType, typeof(string) });
                actionData.ArgumentMap.Add("TMACRamKeyNo", new List<Object>() { tmackNr, typeof(byte) });
                actionData.ArgumentMap.Add("TMACRamKeyVer", new List<Object>() { tmackVer, typeof(byte) });
                // Diversification input, TMAC counter, UID and encrypted reader ID are all entered
                // as hex text and converted to bytes here.
                actionData.ArgumentMap.Add("DivInput", new List<Object>() { DiversificationText.StringToByteArray(), typeof(byte[]) });
                actionData.ArgumentMap.Add("TMC", new List<Object>() { TmacCounter.StringToByteArray(), typeof(byte[]) });
                actionData.ArgumentMap.Add("UID", new List<Object>() { UIDbytes, typeof(byte[]) });
                actionData.ArgumentMap.Add("EncTMRI", new List<Object>() { EncRmacReaderId.StringToByteArray(), typeof(byte[]) });

                // Blocking call that runs inside the dispatcher callback; the UI thread waits
                // until it returns.
                ActionService.MfpData data = m_provider.ExecuteMfpCommand("Decrypt ReaderID", actionData);

                // Status is checked first, so "TMRIPrev" is only read after a successful run.
                if (data.Status == 0 && data.ArgumentMap["TMRIPrev"][0] != null)
                {
                    // A copy of the returned bytes is shown as hex in LastTranId.
                    byte[] LastTmri = (byte[])(data.ArgumentMap["TMRIPrev"][0] as byte[]).Clone();
                    LastTranId = LastTmri.ByteArrayToString2();
                }
            }));


        }

        /// <summary>
        /// Does nothing; the decrypt runs only through cmd_DecryptReaderId.
        /// </summary>
        public override void Execute()
        {
        }

        private bool CanExecuteCommand(object arg)
        {
            // Enabled whenever the Mfp provider reports that a PC/SC command can run.
            return m_provider.CanExecuteMfpPCSCCommand();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// The order of these six writes must match Deserialize exactly. SelectedKey goes through
        /// its getter, so the reconciled key is the one written.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, IsDiversificationChecked);
                formatter.Serialize(stream, DiversificationText);
                formatter.Serialize(stream, SelectedKey);
                formatter.Serialize(stream, TmacCounter);
                formatter.Serialize(stream, EncRmacReaderId);
                formatter.Serialize(stream, UidText);

            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace intact.
                throw;
            }
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Values are assigned through the setters, so each one raises its change
                // notification.
                IsDiversificationChecked = (bool)formatter.Deserialize(stream);
                DiversificationText = (string)formatter.Deserialize(stream);
                // Stored in m_DeserializedSelectedKey rather than SelectedKey, so the next
                // SelectedKey read passes it to KeyStoreHelpers.GetSelectedKey together with the
                // current store.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                TmacCounter = (string)formatter.Deserialize(stream);
                EncRmacReaderId = (string)formatter.Deserialize(stream);
                UidText = (string)formatter.Deserialize(stream);


            }
            catch (Exception)
            {
                // Rethrows unchanged. Fields read before the failure keep their new values.
                throw;
            }

        }

        #endregion
    }
}
