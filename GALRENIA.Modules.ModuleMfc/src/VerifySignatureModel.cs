/*
 * Runs a signature check on a contactless card and shows the outcome as a PASS or FAIL status
 * line. The verify command queues one dispatcher item that resets the RF field, activates the
 * card, authenticates, reads the signature blocks and, when the hex UID's second character is 'F'
 * or '8', authenticates on block 0 to take the UID from that block. It then sends the signature,
 * the UID and the selected public key to the provider's check command. Logging and history are
 * switched off around the card traffic and restored afterwards. The key store shown here is a
 * clone of the presenter's store, refreshed and re-broadcast when that store changes.
 */
namespace GALRENIA.Modules.ModuleMfc
{
    #region USING DIRECTIVES

    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using System.Collections.ObjectModel;

    using Microsoft.Practices.Unity;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Composite.Presentation.Events;
    using ModuleMfp;
    using KeyStore;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Modules.ModuleISOlayers;
    using GALRENIA.Modules.ModuleRwd;
    using GALRENIA.Modules.Navigator;
    using GALRENIA.Modules.ProfileManager;
    using GALRENIA.Resources;
    using GALRENIA.Log;
    using System.Linq;
    using GALRENIA.History;
    
    #endregion

    public class VerifySignatureModel : ModuleMfp.BaseModel, IVerifySignatureModel
    {
        /// <summary>
        /// Used as the starting status and on every failure path; PASS_MSG is set only when the
        /// check command returns Status 0.
        /// </summary>
        private const string FAIL_MSG = "Result: FAIL";
        private const string PASS_MSG = "Result: PASS";
        private string m_VerifySigStatus = "";
        /// <summary>
        /// These two flags mirror CurrentKeyType through KeyStore_TypeSelection. The defaults match
        /// type 0, where the software store is selected.
        /// </summary>
        private bool? m_HWKeyStore = false;
        private bool? m_SWKeyStore = true;
        /// <summary>
        /// Starts collapsed, so the FAIL text set in the constructor stays hidden until an attempt
        /// finishes.
        /// </summary>
        [NonSerialized]
        private Visibility m_SigStatusVis = Visibility.Collapsed;
        #region EVENTS

        /// <summary>
        /// Adding and removing handlers is done under m_eventLock, because combining delegates is
        /// not atomic and concurrent subscribers could otherwise lose each other's handlers.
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
#endregion

        #region FIELDS

        private readonly ModuleMfp.IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Lazily cloned copy of the presenter's key store. Edits to this copy do not reach the
        /// presenter's container.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedKey;
        private Dictionary<string, byte> m_KeyNumbers;
        KeyValuePair<string, byte> m_SelectedKeyNumber;

        private Dictionary<string, byte> m_KeyVersionContainer;
        KeyValuePair<string, byte> m_SelectedKeyVersion;
        //Logging/History flags
        private Boolean IsEnableLogging;
        private Boolean IsEnableHistory;
        /// <summary>
        /// Guards only the add and remove accessors of KeyStoreChanged.
        /// </summary>
        private readonly object m_eventLock = new object();

        /// <summary>
        /// 0 selects the software store. Any other value is treated as SAM by
        /// KeyStore_TypeSelection.
        /// </summary>
        private int m_currentKeyType;

        private IKeyStoreSWModel m_DeserializedSelectedKey;

        /// <summary>
        /// Created once, on the first read of KeyStoreModel. It watches the presenter's container,
        /// not the clone held here.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer>
            m_observer;

        private ObservableCollection<string> m_PublicKeyList;
        private string m_PublicKeySelectedValue;

        // These fields manages the command to execute the commands.
        private RelayCommand m_VerifySignatureCommand;

        /// <summary>
        /// This event is fired whenever the key store is modifed, so that
        /// the other modules, i.e. ucKeyStore can be updated. 
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        #endregion
#region PROPERTIES

        /// <summary>
        /// Every read reapplies the HW/SW flags. When ProfileModel.SamReaderFlag is 1, a read also
        /// forces the type to 1, so HWKeyStore becomes true and SWKeyStore false.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                if(ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType = 1;
                }
                    KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
                // The setter clears SamReaderFlag, so the getter stops forcing SAM after an
                // explicit choice.
                m_currentKeyType = value;
                Notify("CurrentKeyType");

                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        /// <summary>
        /// Maps 0 to the software store and any other value to the hardware store. For example, 2
        /// gives HWKeyStore true and SWKeyStore false. Both flags go through their properties, so
        /// each change raises its own notification.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            //Type Selection Changes.
            switch (KeyType)
            {
                case 1: //SAM Selected
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;
                case 0: //Main Selected
                    HWKeyStore = false;
                    SWKeyStore = true;
                    break;
                default: //SAM Selected
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;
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

        /// <summary>
        /// Gets or sets the selected key number.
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

        /// <summary>
        /// Gets or sets the selected key version.
        /// </summary>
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
        /// Gets or sets the key store model.
        /// </summary>
        /// <value>The key store model.</value>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter model is resolved on every read, even when a clone already exists,
                // because the observer must be attached to the presenter's own container.
                var model = m_container.Resolve<ModuleMfpPresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    // If Clone returns some other type, the `as` cast gives null and the next read
                    // clones again.
                    m_KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    // Calls KeyStoreItemChanged whenever the presenter container's KeyStoreChanged
                    // property changes.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(model.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModel;
            }
            set { m_KeyStoreModel = value; }
        }

        /// <summary>
        /// Gets the selected key.
        /// </summary>
        /// <value>The selected key.</value>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // Recomputed through KeyStoreHelpers on each read from the current key, the
                // deserialized key and KeyStoreModel. That read of KeyStoreModel may trigger the
                // lazy clone and observer setup. The getter raises no notification.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey,
                                                               m_DeserializedSelectedKey,
                                                               KeyStoreModel);
                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;
                Notify("SelectedKey");
            }
        }

        public ObservableCollection<string> PublicKeyList
        {
            get
            {
                return m_PublicKeyList;
            }
            set
            {
                m_PublicKeyList = value;
                Notify("PublicKey");
            }
        }

        public string PublicKeySelectedValue
        {
            get
            {
                return m_PublicKeySelectedValue;
            }
            set
            {
                m_PublicKeySelectedValue = value;
                Notify("PublicKeySelectedValue");
            }
        }

        /// <summary>
        /// Bound status text, either PASS_MSG or FAIL_MSG.
        /// </summary>
        public string VerifySigStatus
        {
            get
            {
                return m_VerifySigStatus;
            }
            set
            {
                m_VerifySigStatus = value;
                Notify("VerifySigStatus");
            }
        }

        /// <summary>
        /// Controls whether the status text is shown. SetSigVerifyStatus sets it on every outcome.
        /// </summary>
        public Visibility SigStatusVis
        {
            get
            {
                return m_SigStatusVis;
            }
            set
            {
                m_SigStatusVis = value;
                Notify("SigStatusVis");
            }
        }

        public ICommand VerifySignatureCommand
        {
            get
            {
                // Created on first access. Whether it can run is decided entirely by the
                // provider's CanExecuteMfpPCSCCommand.
                return m_VerifySignatureCommand ?? (m_VerifySignatureCommand = new RelayCommand(ExecuteVerifySignatureCommand, CanExecuteCommand));
            }
        }
#endregion

        #region CONSTRUCTORS

        /// <summary>
        /// The name passed to the base class is the same text later sent to the provider as the
        /// check command name.
        /// </summary>
        public VerifySignatureModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Originality Check ( MFC1C14_x )", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;

            // Needs a named registration "Mfp Provider" in the container, otherwise Unity's
            // Resolve throws and construction fails.
            m_provider = m_container.Resolve<ModuleMfp.IProvider>("Mfp Provider");

            // Two fixed public keys offered for the check, as hex strings. The first is
            // preselected.
            m_PublicKeyList = new ObservableCollection<string>();

            m_PublicKeyList.Add("044F6D3F294DEA5737F0F46FFEE88A356EED95695DD7E0C27A591E6F6F65962BAF");
            m_PublicKeyList.Add("046F70AC557F5461CE5052C8E4A7838C11C7A236797E8A0730A101837C004039C2");
            m_PublicKeySelectedValue = m_PublicKeyList.First(); 

            // Set through the property so bindings get the notification. Visibility stays
            // collapsed, so the text is not yet visible.
            VerifySigStatus = FAIL_MSG;
            // Snapshot of the global logging and history flags. EnableDisableHistoryLog overwrites
            // it before each attempt.
            IsEnableLogging = SingletonLogger.Instance.EnableLoging;
            IsEnableHistory = SingletonHistory.Instance.EnableHistory;

            // Each subscription runs on the UI thread and keeps a strong reference to this model.
            // ClearClassicSignature therefore stays reachable for as long as the aggregator holds
            // the event.
            m_eventAggregator.GetEvent<ProfileManager.Core.CloseProfileEvent>().Subscribe(ClearClassicSignature, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<ModuleISOlayers.Core.ActivateIdleEvent>().Subscribe(ClearClassicSignature, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<ModuleISOlayers.Core.RfResetEvent>().Subscribe(ClearClassicSignature, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<ModuleISOlayers.Core.RequestAEvent>().Subscribe(ClearClassicSignature, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<ModuleRwd.Core.FieldOffEvent>().Subscribe(ClearClassicSignature, ThreadOption.UIThread, true);
        }

        #endregion

        #region METHODS

        /// <summary>
        /// No work here. Verification runs only through VerifySignatureCommand.
        /// </summary>
        public override void Execute()
        {
            //Do nothing...
        }

        /// <summary>
        /// The container argument is not read. The presenter is resolved again and its store cloned
        /// afresh. The clone goes through the KeyStoreModel setter, which raises no notification,
        /// and is then passed to KeyStoreChanged subscribers.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            //Refresh this model's ITEM SOURCE...
            var model = m_container.Resolve<ModuleMfpPresenterModel>();
            KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            if (m_KeyStoreChanged != null)
            {
                //do this so other modules can modify the keystore.
                m_KeyStoreChanged(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        /// <summary>
        /// Serialization is a no-op, so nothing about this model survives a save.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // Do nothing... not using this feature.
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            // Do nothing... not using this feature.
        }

        /// <summary>
        /// Delegates entirely to the provider, so the command is enabled only while the provider
        /// can execute its PC/SC commands.
        /// </summary>
        private Boolean CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteMfpPCSCCommand();
        }

        private void ExecuteVerifySignatureCommand(object arg)
        {
            // Execute returns at once. The whole card sequence runs later as a single item on this
            // object's dispatcher.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.MfpData data = new ActionService.MfpData();
                ActionService.IsoLayersData isoData = new ActionService.IsoLayersData();

                byte sak;
                bool result = true;
                // Saves the current logging and history flags, then turns both off, so the card
                // traffic below is not recorded.
                EnableDisableHistoryLog(true);

                // CallRfReset must succeed before anything else. Each step that fails from here on
                // shows FAIL and skips the steps after it.
                if (CallRfReset()) 
                {
                    var isoProvider =
                             m_container.Resolve<global::GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
                    ActionService.IsoLayersData idledata =
                        isoProvider.ExecuteISOlayersCommand("ActivateIdle", isoData);

                    // Activation counts as successful only with a non-null result and Status 0.
                    // SAK and UID are taken from its argument map.
                    if (idledata != null && idledata.Status == 0)
                    {
                        byte blockno;
                        byte keytypeby = 0x0B;
                        ushort keynum = 0x00;
                        ushort keyversion = 0x00;
                        byte[] authkey = null;
                        string keytype = "MIFARE";
                        string signature = "";

                        // Determine SAK and the keytype to use by default.
                        sak = (byte)idledata.ArgumentMap["SAK"][0];
                        if (sak == 0x01)
                        {
                            authkey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                        }
                        else
                        {
                            authkey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                        }

                        // Picks the block the first authentication targets; the two blocks just
                        // below it are read as the signature. SAK 0x09, 0x08, 0x18 or 0x01 give
                        // 0x47, and any other SAK keeps 0x8F.
                        blockno = 0x8F;
                        if (sak == 0x09 || sak == 0x08 || sak == 0x18 || sak == 0x01)
                        {
                            blockno = 0x47;
                        }

                        // Cloned so later reassignment or edits do not touch the activation
                        // result.
                        byte[] uid = ((idledata.ArgumentMap["UID"][0] as byte[]).Clone() as byte[]);

                        //Add Authentication Arguments
                        data.ArgumentMap.Add("UseSWKeyStore", new List<object> { true, typeof(Boolean) });
                        // Each argument is a name mapped to a list holding the value and its type.
                        // UseSWKeyStore is sent as true here whatever SWKeyStore holds.
                        data.ArgumentMap.Add("BlockNo", new List<object> { blockno, typeof(byte) });
                        data.ArgumentMap.Add("KeyTypeAorB", new List<object> { keytypeby, typeof(byte) });
                        data.ArgumentMap.Add("KeyNumber", new List<object> { keynum, typeof(ushort) });
                        data.ArgumentMap.Add("KeyVersion", new List<object> { keyversion, typeof(ushort) });
                        data.ArgumentMap.Add("UID", new List<object> { uid, typeof(byte[]) });
                        data.ArgumentMap.Add("KeyType", new List<object> { keytype, typeof(string) });
                        data.ArgumentMap.Add("SWKey", new List<object> { authkey, typeof(byte[]) });

                        // A failed or null result skips the reads and shows FAIL.
                        ActionService.MfpData authdata =
                            m_provider.ExecuteMfpCommand("MFC Authenticate", data);
                        if (authdata != null && authdata.Status == 0)
                        {
                            // Reads blocks blockno-2 and blockno-1. For example, 0x47 gives reads
                            // of 0x45 and 0x46, and 0x8F gives 0x8D and 0x8E.
                            byte bloc = (byte)(blockno - 2);
                            //Read the signature blocks
                            for (byte bno = bloc; bno < blockno; bno++)
                            {
                                // Clearing the map drops the authentication arguments, so each
                                // read sends only BlockNo.
                                data.ArgumentMap.Clear();
                                data.ArgumentMap.Add("BlockNo", new List<object> { bno, typeof(byte) });

                                authdata = m_provider.ExecuteMfpCommand("MFC Read", data);
                                // A block whose read fails adds nothing, so the signature string
                                // is shorter than two blocks.
                                if (authdata.Status == 0)
                                {
                                    byte[] data16 = (authdata.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                                    if (data16 != null)
                                    {
                                        // Blocks are appended in ascending order as hex text and
                                        // converted back to bytes for the check.
                                        signature += HexStringConverter.ByteArrayToString2(data16, MaskType.TYPE_HEXSTRING);
                                    }
                                }
                            }

                            string NUID = HexStringConverter.ByteArrayToString2(uid, MaskType.TYPE_HEXSTRING);
                            // The second character of the UID's hex string decides whether to do a
                            // second authentication on block 0.
                            if (NUID.ElementAt(1) == 'F' || NUID.ElementAt(1) == '8') //Variant IDs, Authentication on 0x00 block only.
                            {
                                // After the read loop the map still holds BlockNo, and
                                // Dictionary.Add throws on a duplicate key, so it is removed
                                // before being added again.
                                data.ArgumentMap.Remove("BlockNo");
                                blockno = 0x00;
                                keytypeby = 0x0A;
                                //Override HWKeys with selected SW Key
                                if (SWKeyStore == true)
                                {
                                    keynum = SelectedKey.KeyNr;
                                    authkey = (SelectedKey.SelectedKey as byte[]).Clone() as byte[];
                                    keytype = SelectedKey.KeyType;
                                    keyversion = SelectedKey.SelectedKeyVersion;
                                }

                                //Add Authentication Arguments
                                data.ArgumentMap.Add("BlockNo", new List<object> { blockno, typeof(byte) });
                                data.ArgumentMap.Add("UseSWKeyStore", new List<object> { true, typeof(Boolean) });
                                data.ArgumentMap.Add("KeyTypeAorB", new List<object> { keytypeby, typeof(byte) });
                                data.ArgumentMap.Add("KeyNumber", new List<object> { keynum, typeof(ushort) });
                                data.ArgumentMap.Add("KeyVersion", new List<object> { keyversion, typeof(ushort) });
                                data.ArgumentMap.Add("UID", new List<object> { uid, typeof(byte[]) });
                                data.ArgumentMap.Add("KeyType", new List<object> { keytype, typeof(string) });
                                // The key bytes are sent only when present. In the hardware case
                                // they are the bytes used in the first authentication.
                                if (authkey != null)
                                {
                                    data.ArgumentMap.Add("SWKey", new List<object> { authkey, typeof(byte[]) });
                                }

                                authdata =
                                    m_provider.ExecuteMfpCommand("MFC Authenticate", data);

                                if (authdata != null && authdata.Status == 0)
                                {
                                    // Re-asserted here, since only this branch can set result to
                                    // false.
                                    result = true;
                                    //Get Private Manuf Byte 0x00
                                    data.ArgumentMap.Clear();
                                    blockno = 0x00;
                                    data.ArgumentMap.Add("BlockNo", new List<object> { blockno, typeof(byte) });

                                    authdata = m_provider.ExecuteMfpCommand("MFC Read", data);
                                    if (authdata.Status == 0)
                                    {
                                        var new_uid =
                                            (authdata.ArgumentMap["Data"][0] as byte[]).Clone()
                                            as byte[];

                                        // The first seven bytes of block 0 replace the activation
                                        // UID sent with the check. Array.Copy throws if the block
                                        // holds fewer than seven bytes.
                                        byte[] data7 = new byte[7];
                                        Array.Copy(new_uid, data7, 7);

                                        uid = data7;
                                    }
                                    else
                                    {
                                        // Either failure sets result to false, so the check is
                                        // skipped and FAIL stays shown.
                                        SetSigVerifyStatus(true);
                                        VerifySigStatus = FAIL_MSG;
                                        result = false;
                                    }
                                }
                                else
                                {
                                    SetSigVerifyStatus(true);
                                    VerifySigStatus = FAIL_MSG;
                                    result = false;
                                }
                            }

                            if (result)
                            {
                                //There is no need to acquire a session for this operation... since we are performing everything with one command
                                data.ArgumentMap.Clear();
                                // The hex text built from the read blocks goes back to bytes, and
                                // so does the selected public key.
                                data.ArgumentMap.Add("Signature", new List<object> { HexStringConverter.StringToByteArray(signature, MaskType.TYPE_HEXSTRING), typeof(byte[]) });
                                data.ArgumentMap.Add("UID", new List<object> { uid, typeof(byte[]) });
                                data.ArgumentMap.Add("PublicKey", new List<object> { HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.TYPE_HEXSTRING), typeof(byte[]) });

                                // Logging and history are restored before the check, so this
                                // command is recorded. The closing call restores the same saved
                                // values again.
                                RevertHistoryLogStatus();
                                authdata = m_provider.ExecuteMfpCommand("Originality Check ( MFC1C14_x )", data);
                                // With a non-null ErrorMessage other than the missing-library
                                // text, Status 0 gives PASS and any other status gives FAIL. All
                                // other outcomes hide the status and report the expected library
                                // path.
                                if (authdata.ErrorMessage != null && !authdata.ErrorMessage.Equals("libeay32.dll not found"))
                                {
                                    SetSigVerifyStatus(true);
                                    if (authdata.Status == 0)
                                    {
                                        VerifySigStatus = PASS_MSG;
                                    }
                                    else
                                    {
                                        VerifySigStatus = FAIL_MSG;
                                    }
                                }
                                else
                                {
                                    SetSigVerifyStatus(false);
                                    // The path is built by dropping the first
                                    // Constants.CODE_BASE_PREFIX_LENGTH characters from the
                                    // assembly's code-base directory and appending the library
                                    // file name.
                                    string codeBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                                    string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                                    string libraryPath = appDirectory + "\\" + "libeay32.dll";
                                    MessageBox.Show(libraryPath + " not found." + "\n" + "Please install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                                }
                            }
                        }
                        else
                        {
                            SetSigVerifyStatus(true);
                            VerifySigStatus = FAIL_MSG;
                        }
                    }
                    else
                    {
                        SetSigVerifyStatus(true);
                        VerifySigStatus = FAIL_MSG;
                    }
                }
                else
                {
                    // When the reset fails, the status is shown as FAIL.
                    SetSigVerifyStatus(true);
                    VerifySigStatus = FAIL_MSG;
                }

                RevertHistoryLogStatus();
            }));
        }

        /// <summary>
        /// Runs for the subscribed events. It acts only when the navigator's module name contains
        /// "CLASSIC" in any letter case, and then hides the status and resets it to FAIL.
        /// </summary>
        private void ClearClassicSignature(object obj)
        {
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("CLASSIC"))
            {
                SetSigVerifyStatus(false);
                VerifySigStatus = FAIL_MSG;
            }
        }

        /// <summary>
        /// Writes back the flags saved by EnableDisableHistoryLog or the constructor. Calling it
        /// twice restores the same values.
        /// </summary>
        private void RevertHistoryLogStatus()
        {
            SingletonLogger.Instance.EnableLoging = IsEnableLogging;
            SingletonHistory.Instance.EnableHistory = IsEnableHistory;
        }

        /// <summary>
        /// Must be paired with RevertHistoryLogStatus. Otherwise logging and history stay off
        /// globally for the rest of the application.
        /// </summary>
        private void EnableDisableHistoryLog(bool p)
        {
            IsEnableLogging = SingletonLogger.Instance.EnableLoging;
            IsEnableHistory = SingletonHistory.Instance.EnableHistory;
            SingletonLogger.Instance.EnableLoging = false;
            SingletonHistory.Instance.EnableHistory = false;
        }

        /// <summary>
        /// Returns true only when the reset command can execute and the reader's Reset returns a
        /// non-null result with Status 0. Otherwise nothing is cleared or sent.
        /// </summary>
        private Boolean CallRfReset()
        {
            var MIModel = m_container.Resolve<IMICOREModel>();
            if (MIModel.Cmd_RfResetCommand.CanExecute(null))
            {
                //Post DESFire Event to indicate that Active Field Has Switched (Or will be switched) to Off.
                m_eventAggregator.GetEvent<ModuleDESFire.Core.ClearDESProductNameEvent>().Publish(new object());
                //Clear ISO Data Container
                ClearISODataContainer();
                var layer4module = m_container.Resolve<global::GALRENIA.Modules.ModuleISOlayers.ISO14443AL4Model>("ISO14443A Layer 4");
                layer4module.CurrentL3UID = null;
                layer4module.ClearISODataContainer();

                // Clears the cached 4-, 7- and 10-byte UIDs so values from the previous card are
                // not reused.
                CommObjectsISO.Instance.m_uidFourByte = null;
                CommObjectsISO.Instance.m_uidSevenByte = null;
                CommObjectsISO.Instance.m_uidTenByte = null;

                // This model subscribes to RfResetEvent itself, so in the classic module the
                // previous status is hidden and set to FAIL before the new attempt.
                m_eventAggregator.GetEvent<ModuleISOlayers.Core.RfResetEvent>().Publish(new object());

                var mireader_provider = m_container.Resolve<global::GALRENIA.Modules.ModuleRwd.IProvider>("RwdProvider");
                // The reader reset is sent only after the cached state is cleared and the events
                // are published.
                ActionService.RwdData data = mireader_provider.ExecuteRwdCommand("Reset", new ActionService.RwdData());
                if (data != null && data.Status == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Called from CallRfReset, but it does nothing.
        /// </summary>
        private void ClearISODataContainer()
        {
            //Do nothing here.
        }

        /// <summary>
        /// true shows the status text and false collapses it.
        /// </summary>
        private void SetSigVerifyStatus(bool status)
        {
            if (status)
                SigStatusVis = Visibility.Visible;
            else
                SigStatusVis = Visibility.Collapsed;
        }
        #endregion
    }
}
