/*
 * Backs the NTAG 424 DNA change-key view. It holds the chosen card key slot, the source of the old
 * and new keys, their key numbers and versions, and the diversification flags. When the command
 * runs, it packs these into an Ntagi2cData argument map for the provider resolved as
 * "Ntagi2cProvider". Keys come either from the hardware key number and version lists in
 * GlobalStaticKeyNumbersViewModel or from a software key store cloned from the DESFire presenter
 * model, and an observer on that source refreshes the clone. CurrentKeyType sets the HW/SW flags
 * through KeyStore_TypeSelection, and ChangekeyDisable recomputes IsChangekeyEnable when the type,
 * the new key or the master-key flag changes. Profile close, RF reset and field-off events clear
 * the provider's app-selected state, which changes how card key 00 is encoded.
 */
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleDESFire;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Resources;
using System.Windows.Threading;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Presentation;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    internal class NTAG424DNAChangeKeyModel : BaseModel, INTAG424DNAChangeKeyModel
    {
        #region Fields
        /// <summary>
        /// Kept so the DESFire presenter model can be resolved on each KeyStoreModel read and on
        /// each key store change.
        /// </summary>
        IUnityContainer m_container;
        /// <summary>
        /// 0 selects the hardware key store and 1 the software store. Because it starts at 1, the
        /// first read of CurrentKeyType switches the HW/SW flags to software, unless SamReaderFlag
        /// is 1.
        /// </summary>
        private int m_currentKeyType = 1;
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Hardware-store selections. Only each pair's byte Value is read when the command runs.
        /// The constructor seeds all four from the first entries of the global lists.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumberOld;
        private KeyValuePair<string, byte> m_SelectedKeyVersionOld;
        private KeyValuePair<string, byte> m_SelectedKeyNumberNew;
        private KeyValuePair<string, byte> m_SelectedKeyVersionNew;
        private KeyStoreSwModelContainer m_KeyStoreModel;
        /// <summary>
        /// Software-store selections, reassigned on each getter call through
        /// KeyStoreHelpers.GetSelectedKey.
        /// </summary>
        private IKeyStoreSWModel m_SelectedKeyOld;
        private IKeyStoreSWModel m_SelectedKeyNew;
        /// <summary>
        /// Created on the first KeyStoreModel read. It watches the DESFire presenter's own store,
        /// not the clone held in m_KeyStoreModel.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        /// <summary>
        /// Card key slot choices "00" through "04", built in the constructor.
        /// </summary>
        private List<string> m_ChangeKeyNumList;
        private ObservableCollection<string> m_DivInputListChangeKey;
        private RelayCommand m_Cmd_ChangeKeyCommand;
        /// <summary>
        /// Guards add and remove on KeyStoreChanged so that concurrent subscriptions do not lose
        /// updates to the delegate field.
        /// </summary>
        private readonly object m_eventLock = new object();
        /// <summary>
        /// Starts true. ChangekeyDisable recomputes it whenever the type, the new key or the
        /// master-key flag is set.
        /// </summary>
        private bool? m_IsChangekeyEnable = true;
        #endregion//Fields

        #region Declarations

        /// <summary>
        /// Last value assigned through the matching SelectedKey setter. It is handed to
        /// GetSelectedKey, together with the current selection, on every read.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKeyNew = null;
        private IKeyStoreSWModel m_DeserializedSelectedKeyOld = null;
        
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        private string m_SelectedChangeKey = "";
        private string m_SelectedDivInputChangeKey = "";

        /// <summary>
        /// Diversification flags. Each one that is true ORs a bit into DivOption, but only when
        /// DiversifyAuthenticationChangeKey is true; otherwise they are ignored.
        /// </summary>
        private bool? m_DiversifyAuthenticationChangeKey = false;
        private bool? m_NewKeyDiversification = false;
        private bool? m_OldKeyDiversified = false;
        private bool? m_NewKeyDiversificationOneRound = false;
        private bool? m_OldKeyDiversifiedOneRound = false;
        private bool? m_DiversificationMethodMFP = false;
        /// <summary>
        /// Its only effect here is that setting it re-runs ChangekeyDisable; the command body never
        /// reads it.
        /// </summary>
        private bool? m_IsMasterKeyChangeKey = true;

        /// <summary>
        /// The initial values describe hardware mode, but KeyStore_TypeSelection overwrites all
        /// four flags whenever CurrentKeyType is read or set.
        /// </summary>
        private bool? m_HWKeyStoreOld = true;
        private bool? m_SWKeyStoreOld = false;

        private bool? m_HWKeyStoreNew = true;
        private bool? m_SWKeyStoreNew = false;
        #endregion//Declarations

        public NTAG424DNAChangeKeyModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Change Key", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Resolved by name, so a registration under "Ntagi2cProvider" must exist before this
            // model is built, or the Unity resolve fails.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");

            this.m_ChangeKeyNumList = new List<string>();
            // Formatting bytes 0 to 4 with X2 yields "00", "01", "02", "03" and "04"; the first of
            // these becomes the default slot.
            for (byte i = 0; i < 5; i++)
            {
                this.m_ChangeKeyNumList.Add(string.Format("{0:X2}", i));
            }
            m_SelectedChangeKey = m_ChangeKeyNumList.First();

            // First() needs at least one entry, so an empty global list makes the constructor
            // throw.
            m_SelectedKeyNumberOld = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersionOld = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            m_SelectedKeyNumberNew = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersionNew = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();

            // All three events route to Clear on the UI thread. Passing true keeps a strong
            // reference, so the events keep this model alive while it is subscribed.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(Clear, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(Clear, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(Clear, ThreadOption.UIThread, true);
        }

#pragma warning disable 0067
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add { lock (this.m_eventLock) { this.m_KeyStoreChanged += value; } }
            remove { lock (this.m_eventLock) { this.m_KeyStoreChanged -= value; } }
#pragma warning restore 0067
        }
        #region Properties
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // Resolved on every read, even when the clone and the observer already exist,
                // because both first-time branches below need it.
                ModuleDESFirePresenterModel desFireModel = m_container.Resolve<ModuleDESFirePresenterModel>();
                // Moving this next line to this get block allow us to not need to publish to the event when the keystore changes.
                // However it is relying on retrieving the instance or the KeyStoreSWModel now for everytime Key gets resolved
                // As a result, the model will always have the latest Keys in its KeyStore
                if (this.m_KeyStoreModel == null)
                {
                    // The clone gives this model its own copy of the store. After this, the copy
                    // is replaced only through the setter, which KeyStoreItemChanged uses.
                    this.m_KeyStoreModel = desFireModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }
                //Bind the available KeyStore keys to this model so that it reflects changes on load/write from the file without have to do somehting like fire an event between the core keystore, and the application keystore
                if (this.m_observer == null)
                {
                    this.m_observer = new PropertyObserver<KeyStoreSwModelContainer>(desFireModel.KeyStoreSwModel)
                                          .RegisterHandler(
                                              (n => n.KeyStoreChanged),
                                              this.KeyStoreItemChanged);
                }
                return this.m_KeyStoreModel;
            }
            set
            {
                this.m_KeyStoreModel = value;
            }
        }

        public IKeyStoreSWModel SelectedKeyOld
        {
            get
            {
                // Each read overwrites the backing field with GetSelectedKey's result, computed
                // from the current selection, the last set value and the store. Later code
                // therefore sees the getter's result, not necessarily the value that was set.
                m_SelectedKeyOld = KeyStoreHelpers.GetSelectedKey(this.m_SelectedKeyOld, this.m_DeserializedSelectedKeyOld, KeyStoreModel);
                return m_SelectedKeyOld;
            }
            set
            {
                m_SelectedKeyOld = value;
                // Recording the set value as the deserialized one makes it the second argument to
                // GetSelectedKey on later reads.
                this.m_DeserializedSelectedKeyOld = this.m_SelectedKeyOld;
                Notify("SelectedKeyOld");
            }
        }

        public IKeyStoreSWModel SelectedKeyNew
        {
            get
            {
                m_SelectedKeyNew = KeyStoreHelpers.GetSelectedKey(this.m_SelectedKeyNew, this.m_DeserializedSelectedKeyNew , KeyStoreModel);
                return m_SelectedKeyNew;
            }
            set
            {
                m_SelectedKeyNew = value;
                this.m_DeserializedSelectedKeyNew = this.m_SelectedKeyNew;
                // ChangekeyDisable runs after the notification, so IsChangekeyEnable follows the
                // KeyType of the key just chosen.
                Notify("SelectedKeyNew");
                ChangekeyDisable();
            }
        }

        public List<string> ChangeKeyNumList
        {
            get
            {
                return m_ChangeKeyNumList;
            }

            set
            {
                m_ChangeKeyNumList = value;
            }
        }

        public string SelectedChangeKey
        {
            get
            {
                return m_SelectedChangeKey;
            }

            set
            {
                m_SelectedChangeKey = value;
                Notify("SelectedChangeKey");
            }
        }

        public bool? DiversifyAuthenticationChangeKey
        {
            get
            {
                return m_DiversifyAuthenticationChangeKey;
            }

            set
            {
                m_DiversifyAuthenticationChangeKey = value;
                Notify("DiversifyAuthenticationChangeKey");
            }
        }

        public bool? NewKeyDiversification
        {
            get
            {
                return m_NewKeyDiversification;
            }

            set
            {
                m_NewKeyDiversification = value;
                Notify("NewKeyDiversification");
            }
        }

        public bool? OldKeyDiversified
        {
            get
            {
                return m_OldKeyDiversified;
            }

            set
            {
                m_OldKeyDiversified = value;
                Notify("OldKeyDiversified");
            }
        }

        public bool? NewKeyDiversificationOneRound
        {
            get
            {
                return m_NewKeyDiversificationOneRound;
            }

            set
            {
                m_NewKeyDiversificationOneRound = value;
                Notify("NewKeyDiversificationOneRound");
            }
        }

        public bool? OldKeyDiversifiedOneRound
        {
            get
            {
                return m_OldKeyDiversifiedOneRound;
            }

            set
            {
                m_OldKeyDiversifiedOneRound = value;
                Notify("OldKeyDiversifiedOneRound");
            }
        }

        public bool? DiversificationMethodMFP
        {
            get
            {
                return m_DiversificationMethodMFP;
            }

            set
            {
                m_DiversificationMethodMFP = value;
                Notify("DiversificationMethodMFP");
            }
        }

        public ObservableCollection<string> DivInputListChangeKey
        {
            get { return m_DivInputListChangeKey; }
            set
            {
                m_DivInputListChangeKey = value;
                Notify("DivInputListChangeKey");
            }
        }

        public string SelectedDivInputChangeKey
        {
            get { return m_SelectedDivInputChangeKey; }
            set
            {
                m_SelectedDivInputChangeKey = value;
                Notify("SelectedDivInputChangeKey");
            }
        }

        public bool? IsMasterKeyChangeKey
        {
            get { return m_IsMasterKeyChangeKey; }
            set
            {
                m_IsMasterKeyChangeKey = value;
                Notify("IsMasterKeyChangeKey");
                ChangekeyDisable();
            }
        }

        public bool? IsChangekeyEnable
        {
            get { return m_IsChangekeyEnable; }
            set
            {
                m_IsChangekeyEnable = value;
                Notify("IsChangekeyEnable");
            }
        }

        public int CurrentKeyType
        {
            get
            {
                // With SamReaderFlag 1, any chosen type is overridden: the field is overwritten
                // with 0, so the stored type stays hardware until it is set again.
                if (ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType = 0;//new DESFire cards support key from file, not secure messaging support so select HW as default
                }
                // Every read reapplies the HW/SW flags and raises their change notifications, so
                // reading this property has side effects on bindings.
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
               m_currentKeyType = value;
                Notify("CurrentKeyType");
                // The flags are applied from value before ChangekeyDisable reads the getter. With
                // SamReaderFlag 1, setting 1 is turned back to 0 in that read, the flags become
                // hardware and IsChangekeyEnable ends up true.
                KeyStore_TypeSelection(value);
                ChangekeyDisable();
            }
        }


        public bool? HWKeyStoreNew
        {
            get
            {
                return m_HWKeyStoreNew;
            }

            set
            {
                m_HWKeyStoreNew = value;
                Notify("HWKeyStoreNew");
            }
        }

        public bool? SWKeyStoreNew
        {
            get
            {
                return m_SWKeyStoreNew;
            }

            set
            {
                m_SWKeyStoreNew = value;
                Notify("SWKeyStoreNew");
            }
        }

        public bool? HWKeyStoreOld
        {
            get
            {
                return m_HWKeyStoreOld;
            }

            set
            {
                m_HWKeyStoreOld = value;
                Notify("HWKeyStoreOld");
            }
        }

        public bool? SWKeyStoreOld
        {
            get
            {
                return m_SWKeyStoreOld;
            }

            set
            {
                m_SWKeyStoreOld = value;
                Notify("SWKeyStoreOld");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyNumberNew
        {
            get
            {
                return m_SelectedKeyNumberNew;
            }

            set
            {
                m_SelectedKeyNumberNew = value;
                Notify("SelectedKeyNumberNew");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyVersionNew
        {
            get
            {
                return m_SelectedKeyVersionNew;
            }

            set
            {
                m_SelectedKeyVersionNew = value;
                Notify("SelectedKeyVersionNew");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyNumberOld
        {
            get
            {
                return m_SelectedKeyNumberOld;
            }

            set
            {
                m_SelectedKeyNumberOld = value;
                Notify("SelectedKeyNumberOld");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyVersionOld
        {
            get
            {
                return m_SelectedKeyVersionOld;
            }

            set
            {
                m_SelectedKeyVersionOld = value;
                Notify("SelectedKeyVersionOld");
            }
        }

        public ICommand Cmd_NTAG424DNAChangeKeyCommand
        {
            // Created on first access. Its availability comes from CanExecuteCommand, and its
            // action from ExecuteChangeKeyCommand.
            get { return this.m_Cmd_ChangeKeyCommand ?? (this.m_Cmd_ChangeKeyCommand = new RelayCommand(this.ExecuteChangeKeyCommand, this.CanExecuteCommand)); }
        }
        #endregion // Properties

        #region METHODS
        private void ExecuteChangeKeyCommand(object arg)
        {
            /* use dispatcher to fix ConfigModel problem -externalized model */
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // The body runs later as a queued delegate at Normal priority, so every property
                // below is read when the delegate runs, not when the command fired.
                Ntagi2cData data = new Ntagi2cData();
                // 0xFFFF is what gets sent when diversification is off; the diversification branch
                // replaces it with a built-up mask.
                UInt16 divoption = 0xFFFF;
               
                // SelectedChangeKey holds one of the "00" to "04" strings and is converted here to
                // the card key byte.
                byte cardkeyno = HexStringConverter.StringToByte(this.SelectedChangeKey, MaskType.LsbMask);
                // Hardware defaults from the dropdown pairs. The software branches below override
                // number and version for whichever side uses the key store.
                byte keynoold = this.SelectedKeyNumberOld.Value;
                byte keyversionold = this.SelectedKeyVersionOld.Value;
                byte keynonew = this.SelectedKeyNumberNew.Value;
                byte keyversionnew = this.SelectedKeyVersionNew.Value;
                byte[] divInput = null;

                byte[] swKeyOld = null;
                byte[] swKeyNew = null;
                // "DES" is sent for a side only when that side is not using the software store.
                String keyTypeOld = "DES";
                String keyTypeNew = "DES";

                // With no application selected, slot 00 is sent with bit 7 set: 0x00 & 0x3F is
                // 0x00, then OR with 1 << 7 gives 0x80. Other slots, or slot 00 with an app
                // selected, pass through unchanged. Clear resets IsAppSelected, so this path
                // applies again after a profile close, RF reset or field off.
                if (m_provider.IsAppSelected == false && ((byte)cardkeyno) == 0x00)
                {
                    cardkeyno = 0x00;
                    cardkeyno &= 0x3F;
                    cardkeyno |= (byte)(1 << 7);
                }

                // Comparing a bool? with true treats null as false, so a null flag keeps the
                // hardware values. The key bytes are cloned into a new array so the argument map
                // does not share the store's array. Each SelectedKeyOld access goes through the
                // getter and its GetSelectedKey call.
                if (SWKeyStoreOld == true)
                {
                    keynoold = SelectedKeyOld.KeyNr;
                    swKeyOld = SelectedKeyOld.SelectedKey.Clone() as byte[];
                    keyTypeOld = SelectedKeyOld.KeyType;
                    keyversionold = SelectedKeyOld.SelectedKeyVersion;
                }

                if (SWKeyStoreNew == true)
                {
                    keynonew = SelectedKeyNew.KeyNr;
                    swKeyNew = SelectedKeyNew.SelectedKey.Clone() as byte[];
                    keyTypeNew = SelectedKeyNew.KeyType;
                    keyversionnew = SelectedKeyNew.SelectedKeyVersion;
                }

                // Worked example: with the new key diversified and the old key diversified and
                // nothing else, the mask is 0x0000 | 0x0002 | 0x0004 = 0x0006; adding the MFP
                // method gives 0x0026.
                if (DiversifyAuthenticationChangeKey == true)
                {
                    divInput = null;
                    divoption = 0x0000;
                    if (NewKeyDiversification == true)
                        divoption |= 0x0002;
                    if (DiversificationMethodMFP == true)
                        divoption |= 0x0020;                    
                    if (NewKeyDiversificationOneRound == true)
                        divoption |= 0x0008;
                    if (OldKeyDiversified == true)
                        divoption |= 0x0004;
                    if (OldKeyDiversifiedOneRound == true)
                        divoption |= 0x0010;

                    // The diversification input text is parsed by HexStringConverter. In the other
                    // branch divInput is sent as null.
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInputChangeKey, MaskType.LsbMask); // DiversificationInput in LSB
                }
                else
                {
                    divoption = 0xFFFF;
                    divInput = null;
                }

                // Each entry maps an argument name to a two-item list holding the value and its
                // declared type. Dictionary-style Add rejects a repeated name, and a fresh
                // Ntagi2cData is built per run, so each name appears once.
                data.ArgumentMap.Add("DivOption", new List<object>() { divoption, typeof(UInt16) });

                // The bool? flags go in as they are, under a bool type tag.
                data.ArgumentMap.Add("UseSWKeyStoreOld", new List<object>() { SWKeyStoreOld, typeof(bool) });
                data.ArgumentMap.Add("UseSWKeyStoreNew", new List<object>() { SWKeyStoreNew, typeof(bool) });

                data.ArgumentMap.Add("CardKeyNo", new List<object>() { (byte)cardkeyno, typeof(byte) });
                data.ArgumentMap.Add("KeyNoOld", new List<object>() { (byte)keynoold, typeof(byte) });
                data.ArgumentMap.Add("KeyVersionOld", new List<object>() { (byte)keyversionold, typeof(byte) });
                data.ArgumentMap.Add("KeyNoNew", new List<object>() { (byte)keynonew, typeof(byte) });
                data.ArgumentMap.Add("KeyVersionNew", new List<object>() { (byte)keyversionnew, typeof(byte) });

                data.ArgumentMap.Add("SWKeyOld", new List<object>() { swKeyOld, typeof(byte[]) });
                data.ArgumentMap.Add("SWKeyNew", new List<object>() { swKeyNew, typeof(byte[]) });

                data.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(byte[]) });

                data.ArgumentMap.Add("KeyTypeNew", new List<object>() { keyTypeNew, typeof(String) });
                data.ArgumentMap.Add("KeyTypeOld", new List<object>() { keyTypeOld, typeof(String) });

                // Runs inside the queued delegate, so the provider call happens on the
                // dispatcher's thread after ExecuteChangeKeyCommand has already returned.
                Ntagi2cData provData = m_provider.ExecuteNtagi2cCommand("NTAG424DNA Change Key", data);

            }));
        }

        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            // Re-clones the DESFire presenter's store, so this model picks up the new keys while
            // still holding its own copy.
            ModuleDESFirePresenterModel desFireModel = m_container.Resolve<ModuleDESFirePresenterModel>();
            KeyStoreModel = (desFireModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer);
            // Copying the delegate to a local before the null check means a concurrent remove
            // cannot clear it between the check and the call.
            EventHandler<KeyStoreChangedEventArgs> evt = m_KeyStoreChanged;
            // Subscribers receive the fresh clone through the field rather than the getter, so no
            // resolve or observer setup happens during this notification.
            if (evt != null) evt(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
        }

        // Check for different change key num and profile combinations to enable/disable changekey
        private void ChangekeyDisable()
        {
            // This reads CurrentKeyType, so it also reapplies the store flags. Only in software
            // mode (1) is the command gated: it is enabled only when the new key's type contains
            // "AES" (case-sensitive). In hardware mode IsChangekeyEnable is always set to true. A
            // null SelectedKeyNew throws here.
            if (CurrentKeyType == 1)//SW key
            {
                if (SelectedKeyNew.KeyType.Contains("AES"))
                {
                    IsChangekeyEnable = true;
                }
                else
                {
                    IsChangekeyEnable = false;
                }
            }
            else
            {
                IsChangekeyEnable = true;
            }
        }

        private void KeyStore_TypeSelection(int KeyType)
        {
            // 0 puts both sides on hardware; 1 and every other value, such as 2 or -1, put both
            // sides on software. The old and new sides always switch together.
            switch (KeyType)
            {
                case 0:
                    HWKeyStoreOld = true;
                    SWKeyStoreOld = false;

                    HWKeyStoreNew = true;
                    SWKeyStoreNew = false;

                    break;
                case 1:
                default:
                    HWKeyStoreOld = false;
                    SWKeyStoreOld = true;

                    HWKeyStoreNew = false;
                    SWKeyStoreNew = true;

                    break;

            };
        }

        private void Clear(object arg)
        {
            // Only the app-selected flag is reset; the selections and the key store clone stay as
            // they were. With the flag false, the next change key on slot 00 is sent as 0x80.
            m_provider.IsAppSelected = false;
        }
        /// <summary>
        /// Overrides BaseModel.Execute - Empty
        /// </summary>
        public override void Execute() { }

        private bool CanExecuteCommand(object arg)
        {
            // Command availability comes entirely from the provider; IsChangekeyEnable is not
            // consulted here.
            return m_provider.CanExecuteNtagi2cCommand();
        }
        /// <summary>
        /// Overrides BaseModel.Serialize
        /// </summary>
        /// <param name="stream">Memory stream to serialize model</param>
        /// <param name="formatter">Serialization formatter</param>

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Overrides BaseModel.Deserialize
        /// </summary>
        /// <param name="stream">Memory stream to deserialize</param>
        /// <param name="formatter">Deserialization formatter</param>

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion //METHODS        

    }
}
