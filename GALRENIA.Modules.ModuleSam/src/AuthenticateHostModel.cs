/*
 * A view model that gathers the options for a SAM host authentication, packs them into a named
 * argument map, sends that map to the SAM provider, and on success marks the key version it used
 * in the shared key store. The boolean properties back radio-button groups. Three relay commands
 * switch each group so that exactly one option in it is true, and the authenticate command reads
 * those flags, the selected key-store entry and the SAM key number and version at the moment it
 * runs. The selected key comes from a lazily cloned copy of the presenter model's key store. Once
 * KeyStoreModel has been read, that copy is re-cloned whenever the original reports a change, and
 * KeyStoreChanged subscribers receive the new copy. Serialize and Deserialize write and read the
 * settings in one fixed order, and the restored key is held aside until the selected-key getter
 * resolves it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using BraviNor.KeyStore;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using KeyType = BraviNor.KeyStore.KeyType;
using GALRENIA.Resources;
using System.Windows.Threading;
using ActionService;

namespace GALRENIA.Modules.ModuleSam
{
    public class AuthenticateHostModel : BaseModel,IAuthenticateHostModel
    {
        /// <summary>
        /// Resolved by the name "SAMProvider" in the constructor; both the can-execute check and
        /// the authenticate call go through it.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept so the presenter model and the key-store container can be resolved later, when they
        /// are needed, rather than at construction.
        /// </summary>
        private readonly IUnityContainer m_container;

        public AuthenticateHostModel(IUnityContainer container) :
            base("AuthenticateHost",container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("SAMProvider");

            // The mask tells HexStringConverter to read SelectedDivInp as hex text; the list
            // starts with a single default entry, which is also selected so SelectedDivInp has a
            // value from the start.
            DivInputMask = MaskType.Hexadecimal;
            m_DivInpList = new ObservableCollection<string> { "0x00000000000000000000000000000000000000000000000000000000000000" };
            m_SelectedDivInp = m_DivInpList.First();

            // First() throws if either global list is empty. These two selections are not
            // serialized, so after Deserialize they keep whatever value they already had.
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
        }

        /// <summary>
        /// Add and remove both lock m_eventLock so subscriptions from different threads don't race
        /// on the delegate field; the event itself is raised from KeyStoreItemChanged.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs>  KeyStoreChanged
        {
            add
            {
                lock(m_eventLock)
                    m_KeyStoreChanged += value;
            }
            remove
            {
                lock(m_eventLock)
                    m_KeyStoreChanged -= value;
            }
        }

        /// <summary>
        /// The first read clones the presenter's KeyStoreSwModel and registers an observer on the
        /// original, so nothing is watched until this getter has run once. After that, the copy is
        /// replaced only by KeyStoreItemChanged or by the setter.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // Resolved on every read, although it is used only while one of the two fields is
                // still null.
                var samModel = m_container.Resolve<ModuleSamPresenterModel>();

                if (m_KeyStoreModel == null)
                {
                    m_KeyStoreModel = samModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    // The handler fires when the original container's KeyStoreChanged property
                    // changes; because the observer is kept in a field, it is registered only
                    // once.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(
                        samModel.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            set
            {
                m_KeyStoreModel = value;
            }
        }

        /// <summary>
        /// Replaces the local copy with a fresh clone of the presenter's store, then passes that
        /// new copy to KeyStoreChanged subscribers.
        /// </summary>
        void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var samModel = m_container.Resolve<ModuleSamPresenterModel>();
            KeyStoreModel = samModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // Copying the delegate first means the null check and the call use the same handler
            // list, even if another thread unsubscribes in between.
            var handler = m_KeyStoreChanged;
            if (null != handler)
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
        }

        /// <summary>
        /// Each read recomputes the selection from the current choice, the key restored by
        /// Deserialize and KeyStoreModel, and stores the result. The setter only stores and
        /// notifies. The authenticate command reads this property many times, and each of those
        /// reads repeats the lookup.
        /// </summary>
        public IKeyStoreSWModel SelectedComboBoxItem
        {
            get
            {
                m_selectedComboBoxItem = KeyStoreHelpers.GetSelectedKey(m_selectedComboBoxItem, m_DeserializedSelectedKey, KeyStoreModel);
                return m_selectedComboBoxItem;
            }
            set
            {
                m_selectedComboBoxItem = value;
                Notify("SelectedComboBoxItem");
            }
        }

        /// <summary>
        /// When not true, the authenticate command forces both diversification sub-options off and
        /// sends a null diversification input.
        /// </summary>
        public bool? DiversifyKey
        {
            get
            {
                return m_DiversifyKey;
            }
            set
            {
                m_DiversifyKey = value;
                Notify("DiversifyKey");
            }
        }

        /// <summary>
        /// Paired with UseSecretKey by ChangeRadioButtonSelectionCommand; the authenticate command
        /// reads only UseSecretKey.
        /// </summary>
        public bool? GenerateSessionKey
        {
            get
            {
                return m_GenerateSessionKey;
            }
            set
            {
                m_GenerateSessionKey = value;
                Notify("GenerateSessionKey");
            }
        }

        public bool? UseSecretKey
        {
            get
            {
                return m_UseSecretKey;
            }
            set
            {
                m_UseSecretKey = value;
                Notify("UseSecretKey");
            }
        }
        /// <summary>
        /// Not read by the authenticate command, which sends diversifyDESWithOneEncRound as false
        /// whenever DiversifyOneRound is not true.
        /// </summary>
        public bool? DiversifyTwoRound
        {
            get
            {
                return m_DiversifyTwoRound;
            }
            set
            {
                m_DiversifyTwoRound = value;
                Notify("DiversifyTwoRound");
            }
        }
        public bool? DiversifyOneRound
        {
            get
            {
                return m_DiversifyOneRound;
            }
            set
            {
                m_DiversifyOneRound = value;
                Notify("DiversifyOneRound");
            }
        }
        public bool? UseCMACDiversification
        {
            get
            {
                return m_UseCMACDiversification;
            }
            set
            {
                m_UseCMACDiversification = value;
                Notify("UseCMACDiversification");
            }
        }
        public bool? LogicalChannelForCMAC
        {
            get
            {
                return m_LogicalChannelForCMAC;
            }
            set
            {
                m_LogicalChannelForCMAC = value;
                Notify("LogicalChannelForCMAC");
            }
        }
        /// <summary>
        /// The three AV2ComMode flags form one radio group switched by
        /// ChangeRadioButtonSelectionCommand2; the authenticate command maps them to PLAIN, MAC or
        /// FULL.
        /// </summary>
        public bool? AV2ComModePlain
        {
            get
            {
                return m_AV2ComModePlain;
            }
            set
            {
                m_AV2ComModePlain = value;
                Notify("AV2ComModePlain");
            }
        }
        public bool? AV2ComModeMac
        {
            get
            {
                return m_AV2ComModeMac;
            }
            set
            {
                m_AV2ComModeMac = value;
                Notify("AV2ComModeMac");
            }
        }
        public bool? AV2ComModeEnc
        {
            get
            {
                return m_AV2ComModeEnc;
            }
            set
            {
                m_AV2ComModeEnc = value;
                Notify("AV2ComModeEnc");
            }
        }
        /// <summary>
        /// The whole list is serialized, but only SelectedDivInp is converted and sent.
        /// </summary>
        public ObservableCollection<string> DivInpList
        {
            get
            {
                return m_DivInpList;
            }
            set
            {
                m_DivInpList = value;
                Notify("DivInpList");
            }
        }
        public string SelectedDivInp
        {
            get
            {
                return m_SelectedDivInp;
            }
            set
            {
                m_SelectedDivInp = value;
                Notify("SelectedDivInp");
            }
        }
        /// <summary>
        /// The byte values of these two pairs become SamKeyRefNum and SamKeyRefVer; the string
        /// parts are not sent.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get
            {
                return m_SelectedKeyNumber;
            }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get
            {
                return m_SelectedKeyVersion;
            }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        /// <summary>
        /// As a plain auto-property it raises no change notification.
        /// </summary>
        public MaskType DivInputMask
        {
            get;
            set;
        }
        /// <summary>
        /// Each command is created on first read and then cached, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand ?? (m_ChangeRadioButtonSelectionCommand = new RelayCommand(ExecuteRadioButtonCommand));
            }
        }
        public ICommand ChangeRadioButtonSelectionCommand1
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand1 ?? (m_ChangeRadioButtonSelectionCommand1 = new RelayCommand(ExecuteRadionButtonCommand1));
            }
        }
        public ICommand ChangeRadioButtonSelectionCommand2
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand2 ?? (m_ChangeRadioButtonSelectionCommand2 = new RelayCommand(ExecuteRadionButtonCommand2));
            }
        }
        /// <summary>
        /// Can-execute is asked of the provider on every query, so the enabled state follows
        /// whatever the provider reports.
        /// </summary>
        public ICommand Cmd_SAM_AuthenticateHostCommand
        {
            get
            {
                return m_Cmd_SAM_AuthenticateHostCommand ??
                       (m_Cmd_SAM_AuthenticateHostCommand = new RelayCommand(ExecuteCmd_SAM_AuthenticateHostCommand,
                                                                             CanExecuteCmd_SAM_AuthenticateHostCommand));
            }
        }
        /// <summary>
        /// Has no body; authentication runs only through Cmd_SAM_AuthenticateHostCommand.
        /// </summary>
        public override void Execute()
        {
            
        }
        /// <summary>
        /// Values are read in exactly the order Serialize writes them. Changing one list without
        /// the other misaligns every later value and makes the casts fail. The setters raise change
        /// notifications for all restored values except the key.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // The key goes into a field rather than the property; SelectedComboBoxItem's
                // getter combines it with the key store on its next read.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                DiversifyKey = (bool?)formatter.Deserialize(stream);
                GenerateSessionKey = (bool?)formatter.Deserialize(stream);
                UseSecretKey = (bool?)formatter.Deserialize(stream);
                DiversifyTwoRound = (bool?)formatter.Deserialize(stream);
                DiversifyOneRound = (bool?)formatter.Deserialize(stream);
                // LogicalChannelForCMAC comes before UseCMACDiversification here and in Serialize,
                // which is not the order the properties are declared in.
                LogicalChannelForCMAC = (bool?)formatter.Deserialize(stream);
                UseCMACDiversification = (bool?)formatter.Deserialize(stream);
                AV2ComModePlain = (bool?)formatter.Deserialize(stream);
                AV2ComModeMac = (bool?)formatter.Deserialize(stream);
                AV2ComModeEnc = (bool?)formatter.Deserialize(stream);
                DivInpList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInp = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Reading the property rather than the field resolves the current selection before
                // it is written.
                formatter.Serialize(stream, SelectedComboBoxItem);
                formatter.Serialize(stream, DiversifyKey);
                formatter.Serialize(stream, GenerateSessionKey);
                formatter.Serialize(stream, UseSecretKey);
                formatter.Serialize(stream, DiversifyTwoRound);
                formatter.Serialize(stream, DiversifyOneRound);
                formatter.Serialize(stream, LogicalChannelForCMAC);
                formatter.Serialize(stream, UseCMACDiversification);
                formatter.Serialize(stream, AV2ComModePlain);
                formatter.Serialize(stream, AV2ComModeMac);
                formatter.Serialize(stream, AV2ComModeEnc);
                formatter.Serialize(stream, DivInpList);
                formatter.Serialize(stream, SelectedDivInp);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private bool CanExecuteCmd_SAM_AuthenticateHostCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }
		/// <summary>
		/// Queues the work on the model's Dispatcher at Normal priority, so the command returns at
		/// once and the SAM call runs later on that dispatcher's thread. The body builds the
		/// argument map, sends it as "SAM_AuthenticateHost", and on status 0 colors the used key
		/// slot in the shared key store.
		/// </summary>
		private void ExecuteCmd_SAM_AuthenticateHostCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                AuthenticateHost_AuthMode foo = new AuthenticateHost_AuthMode();
                // Comparing a bool? with true treats null as false, here and for every flag below.
                foo.useKeyDiversification = (DiversifyKey == true);
                // Without diversification, both sub-options are sent as false whatever their radio
                // state is.
                if (foo.useKeyDiversification)
                {
                    foo.diversifyDESWithOneEncRound = (DiversifyOneRound == true);
                    foo.useNewDiversification = (UseCMACDiversification == true);
                }
                else
                {
                    foo.diversifyDESWithOneEncRound = false;
                    foo.useNewDiversification = false;
                }
                foo.useLCForCMAC = (LogicalChannelForCMAC == true);
                foo.useSecretKey = (UseSecretKey == true);

                // Starts at PLAIN. Enc is checked after Mac, so if both flags were true, FULL
                // wins. AV2ComModePlain itself is never read: plain is what remains when neither
                // of the other two flags is true.
                AuthenticateHost_HostMode hostMode =
                    AuthenticateHost_HostMode.PLAIN;
                hostMode = AuthenticateHost_HostMode.PLAIN;
                if (AV2ComModeMac == true)
                {
                    hostMode = AuthenticateHost_HostMode.MAC;
                }
                if (AV2ComModeEnc == true)
                {
                    hostMode = AuthenticateHost_HostMode.FULL;
                }

                // The reader-side key reference comes from the selected key-store entry; the
                // SAM-side reference comes from the two key combo selections.
                Byte rdKeyRefNum = SelectedComboBoxItem.KeyNr;
                Byte rdKeyRefVer = SelectedComboBoxItem.SelectedKeyVersion;
                Byte samKeyRefNum = SelectedKeyNumber.Value;
                Byte samKeyRefVer = SelectedKeyVersion.Value;

                // Stays null when diversification is off, so the DivInp argument is still added
                // but carries no bytes.
                Byte[] diversificationInput = null;
                if (DiversifyKey == true)
                {
                    diversificationInput = HexStringConverter.StringToByteArray(SelectedDivInp, DivInputMask);
                }

                SamData samData = new SamData();
                // Each argument is stored under a fixed name as its value together with its Type.
                samData.ArgumentMap.Add("AuthMode", new List<Object> { foo, typeof(AuthenticateHost_AuthMode) });
                samData.ArgumentMap.Add("HostMode", new List<Object> { hostMode, typeof(AuthenticateHost_HostMode) });
                samData.ArgumentMap.Add("RdKeyRefNum", new List<Object> { rdKeyRefNum, typeof(Byte) });
                samData.ArgumentMap.Add("RdKeyRefVer", new List<Object> { rdKeyRefVer, typeof(Byte) });
                samData.ArgumentMap.Add("SamKeyRefNum", new List<Object> { samKeyRefNum, typeof(Byte) });
                samData.ArgumentMap.Add("SamKeyRefVer", new List<Object> { samKeyRefVer, typeof(Byte) });
                samData.ArgumentMap.Add("DivInp", new List<Object> { diversificationInput, typeof(Byte[]) });

                // Keeps this cast value when the entry's key type text matches none of the cases
                // below; three different TDEA texts all map to KeyType.TDEA.
                KeyType keyType = (KeyType)0xFFFF;
                switch (SelectedComboBoxItem.KeyType)
                {
                    case "MIFARE":
                        keyType = KeyType.MIFare;
                        break;
                    case "TDEA - DESFire":
                        keyType = KeyType.TDEA;
                        break;
                    case "TDEA - ISO 10116(CRC16)":
                        keyType = KeyType.TDEA;
                        break;
                    case "3 Key TDEA - ISO 10116":
                        keyType = KeyType.Key3TDEA;
                        break;
                    case "AES 128":
                        keyType = KeyType.AES128;
                        break;
                    case "AES 192":
                        keyType = KeyType.AES192;
                        break;
                    case "TDEA ISO 10116(CRC32)":
                        keyType = KeyType.TDEA;
                        break;
                }

                // Works out which of the entry's three version slots holds the chosen version: C
                // gives 2, B gives 1, A gives 0. The checks run C, B, A, so A wins ties. For
                // example, with Va = Vb = 5 and keyVer = 5, keyPos ends as 0. A version matching
                // no slot also leaves 0.
                Byte keyNr = SelectedComboBoxItem.KeyNr;
                Byte keyVer = SelectedComboBoxItem.SelectedKeyVersion;
                Byte keyPos = 0;
                if (keyVer == SelectedComboBoxItem.Vc)
                {
                    keyPos = 2;
                }
                if (keyVer == SelectedComboBoxItem.Vb)
                {
                    keyPos = 1;
                }
                if (keyVer == SelectedComboBoxItem.Va)
                {
                    keyPos = 0;
                }

                Byte[] keyValue = SelectedComboBoxItem.SelectedKey;

                samData.ArgumentMap.Add("KeyStore_KeyType", new List<Object> { keyType, typeof(KeyType) });
                samData.ArgumentMap.Add("KeyStore_KeyNo", new List<Object> { keyNr, typeof(Byte) });
                samData.ArgumentMap.Add("KeyStore_KeyVersion", new List<Object> { keyVer, typeof(Byte) });
                samData.ArgumentMap.Add("KeyStore_KeyPos", new List<Object> { keyPos, typeof(Byte) });
                samData.ArgumentMap.Add("KeyStore_Key", new List<Object> { keyValue, typeof(Byte[]) });

                // Runs synchronously inside the dispatched callback; only Status is checked
                // afterwards.
                SamData output = m_provider.ExecuteSamCommand("SAM_AuthenticateHost", samData);

                // On success, the entry is looked up in the key store resolved from the container,
                // not in this model's clone, and has its status colors reset before one slot is
                // marked.
                if (output.Status == (UInt16)0)
                {
                    var keyStoreData = m_container.Resolve<IKeyStoreSwModelContainer>();

                    // Matches by key number only; FirstOrDefault gives null when no entry has that
                    // number, which skips the coloring.
                    var selectedKeyItem = keyStoreData.KeyData.Where(key =>key.KeyNr.Equals(SelectedComboBoxItem.KeyNr)).FirstOrDefault();

                    if (selectedKeyItem != default(IKeyStoreSWModel))
                    {
                        selectedKeyItem.KeyStatusBackgroundColorVA = Brushes.Transparent;
                        selectedKeyItem.KeyStatusBackgroundColorVB = Brushes.Transparent;
                        selectedKeyItem.KeyStatusBackgroundColorVC = Brushes.Transparent;

                        // The slot whose selected-color brush on the chosen entry is not
                        // Transparent gets LightGreen, trying A and then B; if neither is set, C
                        // is marked.
                        if (SelectedComboBoxItem.KeyVersionASelectedColor != Brushes.Transparent)
                            selectedKeyItem.KeyStatusBackgroundColorVA = Brushes.LightGreen;
                        else if (SelectedComboBoxItem.KeyVersionBSelectedColor != Brushes.Transparent)
                            selectedKeyItem.KeyStatusBackgroundColorVB = Brushes.LightGreen;
                        else
                            selectedKeyItem.KeyStatusBackgroundColorVC = Brushes.LightGreen;
                    }
                }
            }));
            
        }
        /// <summary>
        /// Makes GenerateSessionKey and UseSecretKey mutually exclusive based on the radio button's
        /// parameter string; any other string, including null, falls back to session-key
        /// generation. It writes the backing fields on the dispatcher later, so no change
        /// notification is raised.
        /// </summary>
        private void ExecuteRadioButtonCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                switch ((string)arg)
                {
                    case "GenerateSessionKey":
                        {
                            m_GenerateSessionKey = true;
                            m_UseSecretKey = false;
                            break;
                        }
                    case "UseSecretKey":
                        {
                            m_GenerateSessionKey = false;
                            m_UseSecretKey = true;
                            break;
                        }
                    default:
                        m_GenerateSessionKey = true;
                        m_UseSecretKey = false;
                        break;
                }
            }));
        }
        /// <summary>
        /// Same pattern for the three diversification methods. An unknown parameter selects two
        /// rounds, whereas the field defaults select one round.
        /// </summary>
        private void ExecuteRadionButtonCommand1(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                switch ((string)arg)
                {
                    case "DiversifyTwoRound":
                        {
                            m_DiversifyTwoRound = true;
                            m_DiversifyOneRound = false;
                            m_UseCMACDiversification = false;
                            break;
                        }
                    case "DiversifyOneRound":
                        {
                            m_DiversifyTwoRound = false;
                            m_DiversifyOneRound = true;
                            m_UseCMACDiversification = false;
                            break;
                        }
                    case "UseCMACDiversification":
                        {
                            m_DiversifyTwoRound = false;
                            m_DiversifyOneRound = false;
                            m_UseCMACDiversification = true;
                            break;
                        }
                    default:
                        m_DiversifyTwoRound = true;
                        m_DiversifyOneRound = false;
                        m_UseCMACDiversification = false;
                        break;
                }
            }));
        }
        /// <summary>
        /// Same pattern for the communication mode; an unknown parameter selects plain.
        /// </summary>
        private void ExecuteRadionButtonCommand2(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                switch ((string)arg)
                {
                    case "AV2ComModePlain":
                        {
                            m_AV2ComModePlain = true;
                            m_AV2ComModeMac = false;
                            m_AV2ComModeEnc = false;
                            break;
                        }
                    case "AV2ComModeMac":
                        {
                            m_AV2ComModePlain = false;
                            m_AV2ComModeMac = true;
                            m_AV2ComModeEnc = false;
                            break;
                        }
                    case "AV2ComModeEnc":
                        {
                            m_AV2ComModePlain = false;
                            m_AV2ComModeMac = false;
                            m_AV2ComModeEnc = true;
                            break;
                        }
                    default:
                        m_AV2ComModePlain = true;
                        m_AV2ComModeMac = false;
                        m_AV2ComModeEnc = false;
                        break;
                }
            }));
        }

        private RelayCommand m_Cmd_SAM_AuthenticateHostCommand;
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_selectedComboBoxItem;
        private ObservableCollection<string> m_DivInpList;
        private string m_SelectedDivInp;
        private RelayCommand m_ChangeRadioButtonSelectionCommand;
        private RelayCommand m_ChangeRadioButtonSelectionCommand1;
        private RelayCommand m_ChangeRadioButtonSelectionCommand2;
        /// <summary>
        /// Defaults are no diversification, session-key generation, one-round diversification, no
        /// logical channel for CMAC, and plain communication mode.
        /// </summary>
        private bool? m_DiversifyKey = false;
        private bool? m_GenerateSessionKey = true;
        private bool? m_UseSecretKey = false;
        private bool? m_DiversifyTwoRound = false;
        private bool? m_DiversifyOneRound = true;
        private bool? m_UseCMACDiversification = false;
        private bool? m_LogicalChannelForCMAC = false;
        private bool? m_AV2ComModePlain = true;
        private bool? m_AV2ComModeMac = false;
        private bool? m_AV2ComModeEnc = false;

        /// <summary>
        /// Set only by Deserialize and read by the SelectedComboBoxItem getter.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        /// <summary>
        /// Guards only the add and remove of m_KeyStoreChanged.
        /// </summary>
        private readonly object m_eventLock = new object ();
        /// <summary>
        /// Non-null once the KeyStoreModel getter has registered the handler, which also prevents a
        /// second registration.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
    }
}
