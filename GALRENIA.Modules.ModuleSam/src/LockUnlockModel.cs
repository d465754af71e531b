/*
 * Backs a SAM Lock/Unlock screen. It holds the mode as four nullable flags, an unlock key number
 * and version picked from fixed hex lists, a max-chain-blocks string, and a key taken from a
 * cloned key store. The lock/unlock command runs on the dispatcher: it packs these values into a
 * named argument map and sends it to the provider resolved as "SAMProvider". On status 0 it clears
 * the key status colours and may announce a loaded SAM. Serialize and Deserialize write and read
 * the settings in one fixed order, and the key store clone is rebuilt whenever the presenter's key
 * store raises KeyStoreChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using BraviNor.KeyStore;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using KeyType = BraviNor.KeyStore.KeyType;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public class LockUnlockModel : BaseModel, ILockUnlockModel
    {
        /// <summary>
        /// Resolved by the name "SAMProvider"; it decides whether the command may run and executes
        /// it.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Private clone of the presenter's key store, made on the first KeyStoreModel read and
        /// replaced on each change notification.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_selectedComboBoxItem;

        private ObservableCollection<string> m_MaxChainBlocksList;
        private string m_SelectedMaxChainBlocks;

        private RelayCommand m_Cmd_SAM_LockUnlockCommand;
        private RelayCommand m_ChangeRadioButtonSelectionCommand;

        /// <summary>
        /// Key read back by Deserialize; it is passed to KeyStoreHelpers.GetSelectedKey on each
        /// SelectedComboBoxItem read rather than being assigned as the selection.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;

        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                // Add and remove share one lock so subscriptions made from different threads don't
                // overwrite one another.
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

        /// <summary>
        /// Created on the first KeyStoreModel read; it watches the presenter's own key store, not
        /// the clone.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;

        /// <summary>
        /// Mode flags; the constructor chooses Unlock, and ExecuteRadioButtonCommand always leaves
        /// exactly one of the four true.
        /// </summary>
        private bool? m_Unlock = false;
        private bool? m_LockWithoutUnlockKey = false;
        private bool? m_LockWithUnlockKey = false;
        private bool? m_ActivateAV2 = false;

        /// <summary>
        /// Display text to byte maps for the unlock key pickers, e.g. "0x7F" maps to 127; both
        /// selected pairs start at the first entry, "0x00".
        /// </summary>
        private Dictionary<string, byte> m_UnlockKeyNumbers;
        private KeyValuePair<string, byte> m_SelectedUnlockKeyNumber;
        private Dictionary<string, byte> m_UnlockKeyVersions;
        private KeyValuePair<string, byte> m_SelectedUnlockKeyVersion;

        private readonly object m_eventLock = new object();
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        public LockUnlockModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Lock/Unlock", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("SAMProvider");
            m_eventAggregator = eventAggregator;

            // Set through the properties so Notify fires and a bound view starts with Unlock
            // chosen.
            Unlock = true;
            LockWithoutUnlockKey = false;
            LockWithUnlockKey = false;
            ActivateAV2 = false;

            MaxChainBlockMask = MaskType.SAM;
            m_MaxChainBlocksList = new ObservableCollection<string>
            {
                "0x000000"
            };
            // The list has a single entry, so the selection starts at "0x000000".
            SelectedMaxChainBlocks = m_MaxChainBlocksList.First();

            m_UnlockKeyNumbers = new Dictionary<string, byte>();
            // Key numbers run from 0x00 to 0x7F, 128 entries; a byte counter works here because
            // 0x7F + 1 still fits in a byte and ends the loop.
            for (byte i = 0x00; i <= 0x7F; i++)
            {
                m_UnlockKeyNumbers.Add(string.Format("0x{0:X2}", i), i);
            }
            m_SelectedUnlockKeyNumber = m_UnlockKeyNumbers.First();

            m_UnlockKeyVersions = new Dictionary<string, byte>();
            // Versions cover all 256 byte values, so the counter is an int: a byte would wrap from
            // 0xFF back to 0x00 and the loop would never end. Each value is cast back to byte.
            for (var i = 0x00; i <= 0xFF; i++)
            {
                m_UnlockKeyVersions.Add(string.Format("0x{0:X2}", i), (byte)i);
            }
            m_SelectedUnlockKeyVersion = m_UnlockKeyVersions.First();
        }

        // ##### Properties #####

        public bool? Unlock
        {
            get
            {
                return m_Unlock;
            }
            set
            {
                m_Unlock = value;
                Notify("Unlock");
            }
        }

        public bool? LockWithoutUnlockKey
        {
            get
            {
                return m_LockWithoutUnlockKey;
            }
            set
            {
                m_LockWithoutUnlockKey = value;
                Notify("LockWithoutUnlockKey");
            }
        }

        public bool? LockWithUnlockKey
        {
            get
            {
                return m_LockWithUnlockKey;
            }
            set
            {
                m_LockWithUnlockKey = value;
                Notify("LockWithUnlockKey");
            }
        }

        public bool? ActivateAV2
        {
            get
            {
                return m_ActivateAV2;
            }
            set
            {
                m_ActivateAV2 = value;
                Notify("ActivateAV2");
            }
        }

        public ObservableCollection<string> MaxChainBlocksList
        {
            get
            {
                return m_MaxChainBlocksList;
            }
            set
            {
                m_MaxChainBlocksList = value;
                Notify("MaxChainBlocksList");
            }
        }

        public string SelectedMaxChainBlocks
        {
            get
            {
                return m_SelectedMaxChainBlocks;
            }
            set
            {
                m_SelectedMaxChainBlocks = value;
                Notify("SelectedMaxChainBlocks");
            }
        }

        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter model is resolved on every read, even after the clone and the
                // observer exist.
                var objAsIModuleSamPresenterModel = m_container.Resolve<ModuleSamPresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    // Cloned so that changes here leave the presenter's key store untouched; only
                    // the first read makes the clone.
                    m_KeyStoreModel =
                        objAsIModuleSamPresenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    // Registered once; from then on KeyStoreItemChanged re-clones on every
                    // KeyStoreChanged notification from the presenter's container.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(objAsIModuleSamPresenterModel.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }

            set
            {
                m_KeyStoreModel = value;
            }
        }

        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var objAsIModuleSamPresenterModel = m_container.Resolve<ModuleSamPresenterModel>();
            // The setter raises no Notify; subscribers learn of the new clone through the
            // KeyStoreChanged event raised below.
            KeyStoreModel = objAsIModuleSamPresenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null handler to invoke.
            var handler = m_KeyStoreChanged;
            if (handler != null)
            {
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        public IKeyStoreSWModel SelectedComboBoxItem
        {
            get
            {
                // Each read resolves the selection again from the current field, the key restored
                // by Deserialize and the key store (which may build the clone), and stores the
                // result back in the field.
                m_selectedComboBoxItem = KeyStoreHelpers.GetSelectedKey(m_selectedComboBoxItem, m_DeserializedSelectedKey,
                    KeyStoreModel);
                return m_selectedComboBoxItem;
            }
            set
            {
                m_selectedComboBoxItem = value;
                Notify("SelectedComboBoxItem");
            }
        }

        public MaskType MaxChainBlockMask { get; set; }

        public Dictionary<string, byte> UnlockKeyNumbers
        {
            get
            {
                return m_UnlockKeyNumbers;
            }
        }

        public KeyValuePair<string, byte> SelectedUnlockKeyNumber
        {
            get
            {
                return m_SelectedUnlockKeyNumber;
            }
            set
            {
                m_SelectedUnlockKeyNumber = value;
                Notify("SelectedUnlockKeyNumber");
            }
        }

        public Dictionary<string, byte> UnlockKeyVersions
        {
            get
            {
                return m_UnlockKeyVersions;
            }
        }

        public KeyValuePair<string, byte> SelectedUnlockKeyVersion
        {
            get
            {
                return m_SelectedUnlockKeyVersion;
            }
            set
            {
                m_SelectedUnlockKeyVersion = value;
                Notify("SelectedUnlockKeyVersion");
            }
        }

        // ##### Command Properties #####

        public ICommand Cmd_SAM_LockUnlockCommand
        {
            get
            {
                // Built on first access and cached; CanExecuteCommand asks the provider whether
                // SAM AV1/AV2 commands can run.
                return m_Cmd_SAM_LockUnlockCommand ?? (m_Cmd_SAM_LockUnlockCommand =
                    new RelayCommand(ExecuteCmd_SAM_LockUnlockCommand, CanExecuteCommand));
            }
        }

        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand ?? (m_ChangeRadioButtonSelectionCommand =
                    new RelayCommand(ExecuteRadioButtonCommand));
            }
        }

        // ##### Methods #####

        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // The write order must match Deserialize exactly, because values are read back by
                // position with no names.
                formatter.Serialize(stream, Unlock);
                formatter.Serialize(stream, LockWithoutUnlockKey);
                formatter.Serialize(stream, LockWithUnlockKey);
                formatter.Serialize(stream, ActivateAV2);

                // The getter runs here, so the key written is the one resolved through
                // KeyStoreHelpers.
                formatter.Serialize(stream, SelectedComboBoxItem);
                formatter.Serialize(stream, SelectedUnlockKeyNumber);
                formatter.Serialize(stream, SelectedUnlockKeyVersion);

                formatter.Serialize(stream, MaxChainBlocksList);
                formatter.Serialize(stream, SelectedMaxChainBlocks);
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
                Unlock = (bool?)formatter.Deserialize(stream);
                LockWithoutUnlockKey = (bool?)formatter.Deserialize(stream);
                LockWithUnlockKey = (bool?)formatter.Deserialize(stream);
                ActivateAV2 = (bool?)formatter.Deserialize(stream);

                // Kept aside instead of assigned, so the next SelectedComboBoxItem read can match
                // it against the current key store.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);

                SelectedUnlockKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedUnlockKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                MaxChainBlocksList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedMaxChainBlocks = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        // ##### Private Methods #####

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        private void ExecuteCmd_SAM_LockUnlockCommand(object arg)
        {
            // Queued on the dispatcher at Normal priority, so the command returns before the SAM
            // call is built or sent.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new ThreadStart(
                    () =>
                    {
                        // When several flags are true, LockWithoutUnlockKey wins, then
                        // LockWithUnlockKey, then ActivateAV2; with none true the mode stays
                        // Unlock.
                        LockUnlock_Mode lockUnlockMode = LockUnlock_Mode.Unlock;
                        if (LockWithoutUnlockKey == true && LockWithoutUnlockKey != null)
                        {
                            lockUnlockMode = LockUnlock_Mode.LockWithoutUnlockKey;
                        }
                        else if (LockWithUnlockKey == true && LockWithUnlockKey != null)
                        {
                            lockUnlockMode = LockUnlock_Mode.LockWithUnlockKey;
                        }
                        else if (ActivateAV2 == true && ActivateAV2 != null)
                        {
                            lockUnlockMode = LockUnlock_Mode.Activate_AV2;
                        }
                        // The selected key supplies both the reader key reference and the key
                        // number and version.
                        var rdKeyRefNo = SelectedComboBoxItem.KeyNr;
                        var rdKeyRefVer = SelectedComboBoxItem.SelectedKeyVersion;
                        var keyNo = SelectedComboBoxItem.KeyNr;
                        var keyVer = SelectedComboBoxItem.SelectedKeyVersion;
                        var unlockKeyNo = SelectedUnlockKeyNumber.Value;
                        var unlockKeyVer = SelectedUnlockKeyVersion.Value;
                        // Converted using MaxChainBlockMask, which the constructor sets to
                        // MaskType.SAM, and sent as a long.
                        long maxChain = HexStringConverter.StringToUInt(
                            SelectedMaxChainBlocks, MaxChainBlockMask);

                        // Each argument is a name mapped to a two-item list: the value, then its
                        // type.
                        var data = new ActionService.SamData();
                        data.ArgumentMap.Add("Mode",
                            new List<object> { lockUnlockMode, typeof(LockUnlock_Mode) });
                        data.ArgumentMap.Add("RdKeyRefNo",
                            new List<object> { rdKeyRefNo, typeof(byte) });
                        data.ArgumentMap.Add("RdKeyRefVer",
                            new List<object> { rdKeyRefVer, typeof(byte) });
                        data.ArgumentMap.Add("KeyNo",
                            new List<object> { keyNo, typeof(byte) });
                        data.ArgumentMap.Add("KeyVer",
                            new List<object> { keyVer, typeof(byte) });
                        data.ArgumentMap.Add("UnlockKeyNo",
                            new List<object> { unlockKeyNo, typeof(byte) });
                        data.ArgumentMap.Add("UnlockKeyVer",
                            new List<object> { unlockKeyVer, typeof(byte) });
                        data.ArgumentMap.Add("MaxChainBlocks",
                            new List<object> { maxChain, typeof(long) });

                        // Key type names not listed leave the type INVALID; the three DES-based
                        // TDEA names all map to KeyType.DES.
                        KeyType keyType = KeyType.INVALID;
                        switch (SelectedComboBoxItem.KeyType)
                        {
                            case "MIFARE":
                                keyType = KeyType.MIFARECRYPTO1;
                                break;
                            case "TDEA - DESFire":
                                keyType = KeyType.DES;
                                break;
                            case "TDEA - ISO 10116(CRC16)":
                                keyType = KeyType.DES;
                                break;
                            case "3 Key TDEA - ISO 10116":
                                keyType = KeyType.TDES;
                                break;
                            case "AES 128":
                                keyType = KeyType.KeyAES128;
                                break;
                            case "AES 192":
                                keyType = KeyType.KeyAES192;
                                break;
                            case "TDEA ISO 10116(CRC32)":
                                keyType = KeyType.DES;
                                break;
                            default:
                                break;
                        }
                        // The position is 0, 1 or 2 for Va, Vb or Vc. Va is checked last, so it
                        // wins when versions are equal: with Va and Vc both 5 and rdKeyRefVer 5,
                        // the result is 0. A version matching none of them also leaves 0.
                        var srcRdKeyRefPosition = (byte)0;
                        if (rdKeyRefVer == SelectedComboBoxItem.Vc)
                        {
                            srcRdKeyRefPosition = 2;
                        }
                        if (rdKeyRefVer == SelectedComboBoxItem.Vb)
                        {
                            srcRdKeyRefPosition = 1;
                        }
                        if (rdKeyRefVer == SelectedComboBoxItem.Va)
                        {
                            srcRdKeyRefPosition = 0;
                        }
                        var srcRdKeyRefKeyValue = SelectedComboBoxItem.SelectedKey;
                        data.ArgumentMap.Add("RdKeyRefType",
                            new List<object> { keyType, typeof(KeyType) });
                        data.ArgumentMap.Add("RdKeyRefPos",
                            new List<object> { srcRdKeyRefPosition, typeof(byte) });
                        data.ArgumentMap.Add("RdKeyRefKey",
                            new List<object> { srcRdKeyRefKeyValue, typeof(byte[]) });

                        // Only status 0 counts as success; any other status changes nothing here.
                        SamData result = m_provider.ExecuteSamCommand("SAM_LockUnlock", data);
                        if (result.Status == 0)
                        {
                            // Works on the container resolved from Unity, not on this model's
                            // clone.
                            var keyStore = m_container.Resolve<IKeyStoreSwModelContainer>();
                            keyStore.KeyData.ToList().ForEach(item =>
                            {
                                item.KeyStatusBackgroundColorVA = System.Windows.Media.Brushes.Transparent;
                                item.KeyStatusBackgroundColorVB = System.Windows.Media.Brushes.Transparent;
                                item.KeyStatusBackgroundColorVC = System.Windows.Media.Brushes.Transparent;
                            });
                            // Only AV2 activation publishes SamLoadedEvent, with an empty object
                            // as the payload.
                            if (ActivateAV2 == true && ActivateAV2 != null)
                            {
                                m_eventAggregator.GetEvent<SamLoadedEvent>().Publish(new object());
                            }
                        }
                    }));
        }

        private void ExecuteRadioButtonCommand(object arg)
        {
            // Writes the backing fields directly, so no Notify fires for the mode flags; a null or
            // unrecognised parameter falls back to Unlock.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new ThreadStart(
                    () =>
                    {
                        var commandParamter = (string)arg;
                        if (commandParamter != null)
                            switch (commandParamter)
                            {
                                case "Unlock":
                                    m_Unlock = true;
                                    m_LockWithoutUnlockKey = false;
                                    m_LockWithUnlockKey = false;
                                    m_ActivateAV2 = false;
                                    break;
                                case "LockWithoutUnlockKey":
                                    m_Unlock = false;
                                    m_LockWithoutUnlockKey = true;
                                    m_LockWithUnlockKey = false;
                                    m_ActivateAV2 = false;
                                    break;
                                case "LockWithUnlockKey":
                                    m_Unlock = false;
                                    m_LockWithoutUnlockKey = false;
                                    m_LockWithUnlockKey = true;
                                    m_ActivateAV2 = false;
                                    break;
                                case "ActivateAV2":
                                    m_Unlock = false;
                                    m_LockWithoutUnlockKey = false;
                                    m_LockWithUnlockKey = false;
                                    m_ActivateAV2 = true;
                                    break;
                                default:
                                    m_Unlock = true;
                                    m_LockWithoutUnlockKey = false;
                                    m_LockWithUnlockKey = false;
                                    m_ActivateAV2 = false;
                                    break;
                            }
                        else
                        {
                            m_Unlock = true;
                            m_LockWithoutUnlockKey = false;
                            m_LockWithUnlockKey = false;
                            m_ActivateAV2 = false;
                        }
                    }));
        }
    }
}
