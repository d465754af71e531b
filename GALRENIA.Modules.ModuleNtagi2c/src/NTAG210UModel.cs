/*
 * Drives a 256-row page grid for a tag, along with version, signature and lock-byte panels. Every
 * card operation goes through one provider resolved from the Unity container: the arguments are
 * packed into an Ntagi2cData ArgumentMap as [value, type] pairs, ExecuteNtagi2cCommand is called
 * with a command name, and on status 0 the reply bytes are copied into grid rows or text
 * properties, otherwise Clear runs. Get Version sets m_MemorySize and m_UseCase, and both the read
 * wrap-around and the user-config start page depend on them, so the Read command runs a version
 * query first. Profile close, RF reset, RequestA and field-off events clear cached signature,
 * version and UID data, while the idle event keeps the UID. Public methods let other windows do
 * single reads and writes and keep the grid in step.
 */
namespace GALRENIA.Modules.ModuleNtagi2c
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using System.Threading;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Modules.ModuleISOlayers;
    using GALRENIA.Resources;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Composite.Presentation.Events;
    using Microsoft.Practices.Unity;
    using GALRENIA.Modules.KeyStore.Core;
    using GALRENIA.Modules.ProfileManager.Core;
    using GALRENIA.Modules.ModuleISOlayers.Core;
    using GALRENIA.Modules.ModuleRwd.Core; 

    /// <summary>
    /// Model for the Mifare Ultralight model.
    /// </summary>
    public class NTAG210UModel : BaseModel, INTAG210UModel
    {
        /// <summary>
        /// Local member for property
        /// </summary>
        private ObservableCollection<CardData> m_MifareUltralightData;

        /// <summary>
        /// Local member for property
        /// </summary>
        private System.Collections.IList m_SelectedMifareUltralightData;

        /// <summary>
        /// Gets Version-respond
        /// </summary>
        private string m_VersionInfo;

        /// <summary>
        /// Gets Version-respond by share mode
        /// </summary>
        private string m_ShareVersionInfo;

        /// <summary>
        /// Gets SgnRead-respond
        /// </summary>
        private string m_ReadSignatureData;

        /// <summary>
        /// Gets SgnWrt-data
        /// </summary>
        private string m_WriteSignatureData;

        /// <summary>
        /// Gets VCSigned-status
        /// </summary>
        private string m_VerifySigStatus;

        /// <summary>
        /// Gets SelectedDataAccessIndex-index
        /// </summary>
        private int m_SelectedDataAccessIndex;

        /// <summary>
        /// Gets array of relative addresses for signature block
        /// </summary>
        private ObservableCollection<string> m_RelativeAddrList;

        /// <summary>
        /// Gets SelectedRltvAddr-address
        /// </summary>
        private string m_SelectedRelativeAddr;

        /// <summary>
        /// Gets array of Lock modes
        /// </summary>
        private ObservableCollection<string> m_LockModeList;

        /// <summary>
        /// Gets SelectedLockMode
        /// </summary>
        private string m_SelectedLockMode;

        /// <summary>
        /// Gets Ntag start pages
        /// </summary>
        private ObservableCollection<string> start;

        /// <summary>
        /// Gets Ntag end pages
        /// </summary>
        private ObservableCollection<string> end;

        /// <summary>
        /// Gets PublicKeys
        /// </summary>
        private ObservableCollection<string> m_PublicKeyList;

        /// <summary>
        /// Gets SelectedKeyValue
        /// </summary>
        private string m_PublicKeySelectedValue;

        /// <summary>
        /// Gets IIDList
        /// </summary>
        private ObservableCollection<string> m_IIDList;

        /// <summary>
        /// Gets SelectedIID
        /// </summary>
        private string m_SelectedIID;

        /// <summary>
        /// NTAGReadCommand member
        /// </summary>
        private RelayCommand m_Cmd_NTAGReadCommand;

        /// <summary>
        /// NTAGWriteCommand member
        /// </summary>
        private RelayCommand m_Cmd_NTAGWriteCommand;

        /// <summary>
        /// NTAGGetVersion member
        /// </summary>
        private RelayCommand m_Cmd_NTAG_GetVersion;

        /// <summary>
        /// NTAGReadSignatureCommand member
        /// </summary>
        private RelayCommand m_Cmd_NTAGReadSignatureCommand;

        /// <summary>
        /// NTAGWriteSignatureCommand member
        /// </summary>
        private RelayCommand m_Cmd_NTAGWriteSignatureCommand;

        /// <summary>
        /// NTAGLockSignatureCommand member
        /// </summary>
        private RelayCommand m_Cmd_NTAGLockSignatureCommand;

        /// <summary>
        /// NTAGVerifySignatureCommand member
        /// </summary>
        private RelayCommand m_Cmd_NTAGVerifySignatureCommand;

        /// <summary>
        /// NTAGLockBytes member
        /// </summary>
        private RelayCommand m_Cmd_NTAGLockBytes;

        /// <summary>
        /// Actual signature
        /// </summary>
        private byte[] m_Signature;

        /// <summary>
        /// Entry for EV1LOCKBYTE for NTAG210 Usecase 6 1Kbytes
        /// </summary>
        [NonSerialized]
        public EV1LockBytesDataProviderMS1 ev1LockBytes_MS1;

        /// <summary>
        /// Entry for EV1LOCKBYTE for NTAG210 Usecase 6 2Kbytes
        /// </summary>
        [NonSerialized]
        public EV1LockBytesDataProviderMS2 ev1LockBytes_MS2;

        /// <summary>
        /// Entry for EV1LOCKBYTE for NTAG210 Usecase 6 4Kbytes
        /// </summary>
        [NonSerialized]
        public EV1LockBytesDataProviderMS3 ev1LockBytes_MS3;

        /// <summary>
        /// Entry for dynamic lock bytes for NTAG210
        /// </summary>
        [NonSerialized]
        public EV1LockBytesDataProviderMS4 ev1LockBytes_MS4;

        /// <summary>
        /// Entry for dynamic lock bytes for NTAG210
        /// </summary>
        [NonSerialized]
        public EV1LockBytesDataProviderMS5 ev1LockBytes_MS5;

        /// <summary>
        /// Entry for have atleast one valid data
        /// </summary>
        [NonSerialized]
        public LockByte02DataProvider lockBpage02_data;

        /// <summary>
        /// Entry for have atleast one valid data
        /// </summary>
        [NonSerialized]
        public LockByte40DataProvider lockBpage40_data;

        /// <summary>
        /// Entry for device memory size
        /// </summary>
        public MemorySize m_MemorySize;

        /// <summary>
        /// Entry for device use case
        /// </summary>
        public UseCase m_UseCase;

        /// <summary>
        /// Entry for device AUTH0 data
        /// </summary>
        public byte m_ULEV1_AUTH_DATA;

        /// <summary>
        /// Entry for Device PROT value
        /// </summary>
        public string m_ULEV1_ProtVal;

        /// <summary>
        /// Stores ULEV1 PWD-AUTH status
        /// </summary>
        public bool m_PWD_AUTH;

        /// <summary>
        /// Gets a value indicating tearing event
        /// </summary>
        [NonSerialized]
        private Visibility m_TearEventVis;

        /// <summary>
        /// Gets a value indicating Signature status
        /// </summary>
        [NonSerialized]
        private Visibility m_SigStatusVis;

        /// <summary>
        /// Local member for property
        /// </summary>
        private MaskType kj;

        /// <summary>
        /// Local member for property
        /// </summary>
        private bool? m_CompatibilityWrite = false;

        /// <summary>
        /// Provider Interface.
        /// </summary>
        private readonly IProvider m_provider;

        /// <summary>
        /// Container object for UI
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Event object for client and middleware communication
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Initializes a new instance of the <see cref="NTAG210UModel" /> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        public NTAG210UModel(IUnityContainer container, IEventAggregator eventAggregator) : base("NTAG210U Product", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // The provider is looked up by the registration name "Ntagi2cProvider". Every read,
            // write, version, signature and lock command below calls this one instance, so a
            // container without that named registration makes construction itself fail rather than
            // a later command.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");

            // Subscribe Clear Event
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(this.ClearAll, ThreadOption.UIThread, true);
            // All five handlers run on the UI thread. The third argument asks the event aggregator
            // to hold a strong reference, so the model stays subscribed even though nothing here
            // unsubscribes. The idle event uses ClearULEV1Data, which unlike ClearAll leaves the
            // shared UID fields untouched.
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(this.ClearULEV1Data, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(this.ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RequestAEvent>().Subscribe(this.ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(this.ClearAll, ThreadOption.UIThread, true);

            // Both indicator panels start collapsed, and most commands collapse them again before
            // sending anything to the card.
            SetTearingEventStatus(false);
            SetSigVerifyStatus(false);

            m_MifareUltralightData = new ObservableCollection<CardData>();
            // Builds one row per page address, 00 to FF, which makes 256 rows. Each Block label is
            // the two-digit uppercase hex of the loop index, so the row index always equals the
            // page number. Later methods rely on that when they index m_MifareUltralightData
            // directly with a page byte; for example, page 0x24 is row 36.
            for (int i = 0; i <= 0xFF; i++)
            {
                string block = string.Format("{0:X2}", i);
                string data = string.Format("Data", 0);
                m_MifareUltralightData.Add(new CardData(block, "00000000", Brushes.Transparent, false));
            }

            // The selection starts as a one-element list holding row 00. That gives the Read and
            // Write commands a valid list to enumerate before the view has reported any selection
            // of its own.
            m_SelectedMifareUltralightData = new List<CardData> { m_MifareUltralightData.First() };

            // use case must be defined for NTAG210 by ICODE
            m_MemorySize = MemorySize.MS3;
            // MS3 and UC6 are only starting values, because ExecuteCmd_NTAG_GetVersion overwrites
            // both from the card's reply. With AUTH0 at 0xFF, the protected-page check in the Read
            // command can only match when the start page is FC, FD or FE, since it compares
            // start+1 to start+3 with this value.
            m_UseCase = UseCase.UC6;
            m_ULEV1_AUTH_DATA = 0xFF;

            // These are the candidate public keys for signature verification, stored as hex
            // strings. The selected one is parsed to bytes only when verification runs, and it is
            // also one of the four values Serialize saves.
            m_PublicKeyList = new ObservableCollection<string>();
            m_PublicKeyList.Add("0490933BDCD6E99B4E255E3DA55389A827564E11718E017292FAF23226A96614B8");
            m_PublicKeyList.Add("04494E1A386D3D3CFE3DC10E5DE68A499B1C202DB5B132393E89ED19FE5BE8BC61");

            // The first key is preselected, so verification always has a key string to parse even
            // if the user never picks one.
            m_PublicKeySelectedValue = m_PublicKeyList.First();

            start = new ObservableCollection<string>();
            start.Add("00");

            end = new ObservableCollection<string>();
            end.Add("E1");

            // Offsets 00 to 07 for the write-signature command. The selected string is parsed as
            // one hex byte and sent under the RelativeAddress key.
            m_RelativeAddrList = new ObservableCollection<string>();
            m_RelativeAddrList.Add("00");
            m_RelativeAddrList.Add("01");
            m_RelativeAddrList.Add("02");
            m_RelativeAddrList.Add("03");
            m_RelativeAddrList.Add("04");
            m_RelativeAddrList.Add("05");
            m_RelativeAddrList.Add("06");
            m_RelativeAddrList.Add("07");
            // The first entry is preselected, so the write-signature command never parses a null
            // address.
            m_SelectedRelativeAddr = m_RelativeAddrList.First();

            // Lock modes 00, 01 and 02 for the lock-signature command. The selected entry is
            // parsed as one hex byte and sent as LockStatus.
            m_LockModeList = new ObservableCollection<string>();
            m_LockModeList.Add("00");
            m_LockModeList.Add("01");
            m_LockModeList.Add("02");
            m_SelectedLockMode = m_LockModeList.First();

            // Two fixed IID strings, each 40 hex digits long, which is 20 bytes when parsed.
            m_IIDList = new ObservableCollection<string>();
            m_IIDList.Add("0000000000000000000000000000000000000000");
            m_IIDList.Add("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
             
            m_SelectedIID = m_IIDList.First(); // 0000000000000000000000000000000000000000

            // One lock-byte data provider per memory-size variant, created once for the model's
            // lifetime. ExecuteCmd_NTAGLockBytes passes these same instances to every EV1LockBytes
            // window it opens, so all those windows work on the same objects.
            ev1LockBytes_MS1 = new EV1LockBytesDataProviderMS1();
            ev1LockBytes_MS2 = new EV1LockBytesDataProviderMS2();
            ev1LockBytes_MS3 = new EV1LockBytesDataProviderMS3();
            ev1LockBytes_MS4 = new EV1LockBytesDataProviderMS4();
            ev1LockBytes_MS5 = new EV1LockBytesDataProviderMS5();
          
            // DataMask only controls how ExecuteCmd_NTAGLockBytes parses the text of row 2. Grid
            // rows themselves are always written in hex, whatever this value is.
            DataMask = MaskType.HEX;

            // lockBpage02_data gets bytes 2 and 3 of page 2 each time the lock-bytes window is
            // opened, while lockBpage40_data is passed to the window as it stands.
            lockBpage02_data = new LockByte02DataProvider();

            lockBpage40_data = new LockByte40DataProvider();
        }

        public ObservableCollection<CardData> MifareUltralightData
        {
            get
            {
                return m_MifareUltralightData;
            }

            // Replacing the whole collection, as Deserialize does, raises the change notice for
            // the grid. Reads and writes otherwise update existing rows in place through their
            // Data and Color members, without replacing the collection.
            set
            {
                m_MifareUltralightData = value;
                Notify("MifareUltralightData");
            }
        }

        public System.Collections.IList SelectedMifareUltralightData
        {
            get
            {
                return m_SelectedMifareUltralightData;
            }

            // The list passed in is stored as is and enumerated later by the Read and Write
            // commands, so it must not be null: Count is read right away. Items are cast to
            // CardData, so every entry must be a grid row.
            set
            {
                m_SelectedMifareUltralightData = value;
                if (m_SelectedMifareUltralightData.Count == 1)
                {
                   CardData item = (CardData)m_SelectedMifareUltralightData[0];
                }
                else if (m_SelectedMifareUltralightData.Count > 1)
                {
                    CardData first = (CardData)m_SelectedMifareUltralightData[0];
                    CardData last  = (CardData)m_SelectedMifareUltralightData[m_SelectedMifareUltralightData.Count - 1];
                }

                // The notice is raised whatever the selection size, including an empty list. With
                // an empty list, the Read and Write commands simply loop zero times.
                Notify("SelectedMifareUltralightData");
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
                // Replacing the key list does not reset PublicKeySelectedValue, which keeps its
                // previous string even if that string is no longer in the new list.
                Notify("PublicKey");
            }
        }

        public ObservableCollection<string> IIDList
        {
            get
            {
                return m_IIDList;
            }

            set
            {
                m_IIDList = value;
                Notify("IIDList");
            }
        }

        public ObservableCollection<string> RelativeAddrList
        {
            get
            {
                return m_RelativeAddrList;
            }

            set
            {
                m_RelativeAddrList = value;
                Notify("RelativeAddrList");
            }
        }

        public string SelectedRelativeAddr
        {
            get
            {
                return m_SelectedRelativeAddr;
            }

            set
            {
                // The value is kept as text and parsed only when the write-signature command runs,
                // so an unparsable value surfaces there as a message box.
                m_SelectedRelativeAddr = value;
                Notify("SelectedRelativeAddr");
            }
        }

        public ObservableCollection<string> LockModeList
        {
            get
            {
                return m_LockModeList;
            }

            set
            {
                m_LockModeList = value;
                Notify("LockModeList");
            }
        }

        public string SelectedLockMode
        {
            get
            {
                return m_SelectedLockMode;
            }

            set
            {
                // The value is likewise parsed as hex only at command time, in
                // ExecuteCmd_NTAGLockSignatureCommand.
                m_SelectedLockMode = value;
                Notify("SelectedLockMode");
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
                // This string is what Serialize saves and what verification parses. Setting it by
                // hand to something not in PublicKeyList is accepted, because nothing here checks
                // membership.
                m_PublicKeySelectedValue = value;
                Notify("PublicKeySelectedValue");
            }
        }

        public string SelectedIID
        {
            get
            {
                return m_SelectedIID;
            }

            set
            {
                m_SelectedIID = value;
                Notify("SelectedIID");
            }
        }
        
        public byte[] Signature
        {
            get
            {
                return m_Signature;
            }

            set
            {
                // Holds the raw bytes from the last successful signature read, and verification
                // sends exactly this array. Clear sets it to null, and a null signature stops the
                // verify command before it calls the provider.
                m_Signature = value;
                Notify("Signature");
            }
        }

        public Visibility TearEventVis
        {
            get
            {
                return m_TearEventVis;
            }

            // Set only through SetTearingEventStatus. Every call in this class passes false, so
            // within this model the tearing indicator only ever becomes collapsed.
            set
            {
                m_TearEventVis = value;
                Notify("TearEventVis");
            }
        }

        public Visibility SigStatusVis
        {
            get
            {
                return m_SigStatusVis;
            }

            // Only the verify command turns this visible, and only when it has a PASS or FAIL
            // result to show. Most other commands collapse it at their start.
            set
            {
                m_SigStatusVis = value;
                Notify("SigStatusVis");
            }
        }

        public ICommand Cmd_NTAGReadCommand
        {
            get
            {
                // The command is created lazily on first access and then cached. All seven
                // commands share CanExecuteCommand, so WPF enables or disables every button
                // together according to the provider's answer.
                return this.m_Cmd_NTAGReadCommand ?? (this.m_Cmd_NTAGReadCommand = new RelayCommand(this.ExecuteCmd_NTAGReadCommand, this.CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGWriteCommand
        {
            get
            {
                return this.m_Cmd_NTAGWriteCommand ?? (this.m_Cmd_NTAGWriteCommand = new RelayCommand(this.ExecuteCmd_NTAGWriteCommand, this.CanExecuteCommand));
            }
        }

        public string VersionInfo
        {
            get
            {
                return this.m_VersionInfo;
            }

            set
            {
                // Multi-line text built by ExecuteCmd_NTAG_GetVersion, one labelled line per reply
                // byte. Clear and ClearULEV1Data set it to null, not to an empty string.
                m_VersionInfo = value;
                Notify("VersionInfo");
            }
        }

        public string ShareVersionInfo
        {
            get
            {
                return this.m_ShareVersionInfo;
            }

            set
            {
                // Holds the complete Get Version reply as one string from ByteArrayToString2. The
                // use-case switch matches against the tail of this same string, and the reset
                // methods set it to an empty string.
                m_ShareVersionInfo = value;
                Notify("ShareVersionInfo");
            }
        }

        public string ReadSignatureData
        {
            get
            {
                return this.m_ReadSignatureData;
            }

            set
            {
                // Holds the two hex lines of a signature read, 16 bytes per line. Both reset
                // methods set it to an empty string.
                m_ReadSignatureData = value;
                Notify("ReadSignatureData");
            }
        }

        public string WriteSignatureData
        {
            get
            {
                return this.m_WriteSignatureData;
            }

            set
            {
                // Text typed by the user. It is parsed into bytes only when the write-signature
                // command runs, so malformed hex is reported there by the catch block.
                m_WriteSignatureData = value;
                Notify("WriteSignatureData");
            }
        }

        public string VerifySigStatus
        {
            get
            {
                return this.m_VerifySigStatus;
            }

            set
            {
                // Holds either "Result: PASS" or "Result: FAIL". The reset methods do not clear
                // it; only the panel visibility hides an old result.
                m_VerifySigStatus = value;
                Notify("VerifySigStatus");
            }
        }
        /// <summary>
        /// gets or sets data access mehtod index
        /// </summary>
        public int SelectedDataAccessIndex
        {
            get
            {
                return this.m_SelectedDataAccessIndex;
            }

            set
            {
                // Within this class the value is only stored, raised as a change notice, and saved
                // or restored by Serialize and Deserialize.
                m_SelectedDataAccessIndex = value;
                Notify("SelectedDataAccessIndex");
            }
        }

        public ICommand Cmd_NTAG_GetVersion
        {
            get
            {
                return this.m_Cmd_NTAG_GetVersion ?? (this.m_Cmd_NTAG_GetVersion = new RelayCommand(this.ExecuteCmd_NTAG_GetVersion, this.CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGReadSignatureCommand
        {
            get
            {
                return this.m_Cmd_NTAGReadSignatureCommand ?? (this.m_Cmd_NTAGReadSignatureCommand = new RelayCommand(this.ExecuteCmd_NTAGReadSignatureCommand, this.CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGWriteSignatureCommand
        {
            get
            {
                return this.m_Cmd_NTAGWriteSignatureCommand ?? (this.m_Cmd_NTAGWriteSignatureCommand = new RelayCommand(this.ExecuteCmd_NTAGWriteSignatureCommand, this.CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGLockSignatureCommand
        {
            get
            {
                return this.m_Cmd_NTAGLockSignatureCommand ?? (this.m_Cmd_NTAGLockSignatureCommand = new RelayCommand(this.ExecuteCmd_NTAGLockSignatureCommand, this.CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGVerifySignatureCommand
        {
            get
            {
                return this.m_Cmd_NTAGVerifySignatureCommand ?? (this.m_Cmd_NTAGVerifySignatureCommand = new RelayCommand(this.ExecuteCmd_NTAGVerifySignatureCommand, this.CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGLockBytes
        {
            get
            {
                return this.m_Cmd_NTAGLockBytes ?? (this.m_Cmd_NTAGLockBytes = new RelayCommand(this.ExecuteCmd_NTAGLockBytes, this.CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets or sets hex mask type for bytes or string
        /// </summary>
        public MaskType DataMask
        {
            get
            {
                return this.kj;
            }

            set
            {
                // Unlike the neighbouring properties, this setter raises no change notice, so a
                // view bound to DataMask will not see changes made in code.
                this.kj = value;
            }
        }

        /// <summary>
        /// Gets or sets WRITE_COM value
        /// </summary>
        public bool? CompatibilityWrite
        {
            get
            {
                return m_CompatibilityWrite;
            }

            set
            {
                // The write path tests == true, so both false and null produce a plain Write.
                // Serialize reads .Value, so the flag must hold a value when the model is saved.
                m_CompatibilityWrite = value;
                Notify("CompatibilityWrite");
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Serializes the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formatter">The formatter.</param>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Writes four values in a fixed order: the compatibility flag, the selected key,
                // the whole 256-row grid, and the data-access index. Deserialize must read them in
                // exactly this order, so the two methods have to change together.
                formatter.Serialize(stream, this.CompatibilityWrite.Value);
                formatter.Serialize(stream, this.PublicKeySelectedValue);
                formatter.Serialize(stream, this.MifareUltralightData);
                formatter.Serialize(stream, this.SelectedDataAccessIndex);
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, so the caller receives the original
                // exception and stack.
                throw;
            }
        }

        /// <summary>
        /// Deserializes the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formatter">The formatter.</param>
        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // The flag was written as a plain boxed bool, and unboxing it to bool? succeeds.
                // Each value is set through its property, so every restore raises change notices.
                // The grid is swapped for a newly deserialized collection of rows.
                this.CompatibilityWrite = (bool?)formatter.Deserialize(stream);
                this.PublicKeySelectedValue = (string)formatter.Deserialize(stream);
                this.MifareUltralightData = (ObservableCollection<CardData>)formatter.Deserialize(stream);
                this.SelectedDataAccessIndex = (int)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Determines whether this instance [can execute command] the specified arg.
        /// </summary>
        /// <param name="arg">The arg.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute command] the specified arg; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteCommand(object arg)
        {
            // The decision rests entirely with the provider; arg is ignored, so every command is
            // enabled or disabled at the same moment.
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// Executes the cmd_ NTA g_ read.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void ExecuteCmd_NTAGReadCommand(object arg)
        {
            // The whole batch is queued on the model's Dispatcher at Normal priority instead of
            // running inline, so the version query and all reads happen later on that thread. Any
            // exception is shown in a message box instead of reaching the caller.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {

                try
                {
                    // Runs the version query first because the wrap-around switch below depends on
                    // the detected memory size. If the query fails, it calls Clear, but the reads
                    // still go ahead using the previous m_MemorySize.
                    this.ExecuteCmd_NTAG_GetVersion(arg);

                    // Removes all earlier highlights, so only rows filled by this read end up
                    // light gray.
                    this.DataGridBackgroundColorTransparent();
                    this.SetTearingEventStatus(false);
                    this.SetSigVerifyStatus(false);

                    // Each selected row triggers its own Read of that page. The reply fills the
                    // selected row and the three rows after it, so selecting consecutive rows
                    // reads overlapping pages, and later reads overwrite earlier ones.
                    foreach (CardData item in this.SelectedMifareUltralightData)
                    {
                        // Block is the row's hex label; for example, "1A" gives page 0x1A, and
                        // that byte is sent as PageNo.
                        byte startAddress = HexStringConverter.StringToByte(item.Block, MaskType.HEX);
                        ActionService.Ntagi2cData item1 = new ActionService.Ntagi2cData();
                        ((IDictionary<string, IList<object>>)item1.ArgumentMap).Add("PageNo", new List<object>
                        {
                            startAddress,
                            typeof(byte)
                        });
                        ActionService.Ntagi2cData result = this.m_provider.ExecuteNtagi2cCommand("Read", item1);
                        if (result.Status == 0)
                        {
                            // The reply array is copied before it is sliced. The slicing below
                            // indexes bytes 0 to 15, so the reply must hold at least 16 bytes or
                            // the catch block reports the failure.
                            byte[] data = (((IDictionary<string, IList<object>>)result.ArgumentMap)["Data"][0] as byte[]).Clone() as byte[];
                            // Finds the target row again by its label, ignoring case. This row
                            // always receives the first four reply bytes.
                            CardData updateItground1 = this.m_MifareUltralightData.Where(item_to_update => item_to_update.Block.Equals(item.Block, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            // The default mapping assumes pages run straight on: start+1, start+2
                            // and start+3. The sum is int, so these indexes exist in the 256-row
                            // grid only for start pages up to FC.
                            CardData updateItem1 = this.m_MifareUltralightData[startAddress + 1];
                            CardData updateItem2 = this.m_MifareUltralightData[startAddress + 2];
                            CardData updateItem3 = this.m_MifareUltralightData[startAddress + 3];
                            // For each memory size the code treats one page as the last and sends
                            // any reply pages beyond it back to rows 00, 01 and 02. For example,
                            // with MS3 and a start of E5, rows E5 and E6 get the first two pages
                            // and rows 00 and 01 get the last two. An undefined size keeps the
                            // straight mapping.
                            switch (this.m_MemorySize)
                            {
                                // MS0 treats page 13 as the last. A start of 11 fills 11, 12 and
                                // 13, then row 00; a start of 13 fills 13, 00, 01 and 02.
                                case MemorySize.MS0:
                                    if (updateItground1.Block == "13")
                                    {
                                        updateItem1 = this.m_MifareUltralightData[0];
                                        updateItem2 = this.m_MifareUltralightData[1];
                                        updateItem3 = this.m_MifareUltralightData[2];
                                    }
                                    else if (updateItground1.Block == "12")
                                    {
                                        updateItem2 = this.m_MifareUltralightData[0];
                                        updateItem3 = this.m_MifareUltralightData[1];
                                    }
                                    else if (updateItground1.Block == "11")
                                    {
                                        updateItem3 = this.m_MifareUltralightData[0];
                                    }
                                    break;

                                // MS1 treats page 28 as the last. For example, a start of 27 fills
                                // 27 and 28, then rows 00 and 01.
                                case MemorySize.MS1:
                                    if (updateItground1.Block == "28")
                                    {
                                        updateItem1 = this.m_MifareUltralightData[0];
                                        updateItem2 = this.m_MifareUltralightData[1];
                                        updateItem3 = this.m_MifareUltralightData[2];
                                    }
                                    else if (updateItground1.Block == "27")
                                    {
                                        updateItem2 = this.m_MifareUltralightData[0];
                                        updateItem3 = this.m_MifareUltralightData[1];
                                    }
                                    else if (updateItground1.Block == "26")
                                    {
                                        updateItem3 = this.m_MifareUltralightData[0];
                                    }
                                    break;

                                // MS2 treats page 86 as the last. A start of 84 fills 84 to 86,
                                // then row 00.
                                case MemorySize.MS2:
                                    if (updateItground1.Block == "86")
                                    {
                                        updateItem1 = this.m_MifareUltralightData[0];
                                        updateItem2 = this.m_MifareUltralightData[1];
                                        updateItem3 = this.m_MifareUltralightData[2];
                                    }
                                    else if (updateItground1.Block == "85")
                                    {
                                        updateItem2 = this.m_MifareUltralightData[0];
                                        updateItem3 = this.m_MifareUltralightData[1];
                                    }
                                    else if (updateItground1.Block == "84")
                                    {
                                        updateItem3 = this.m_MifareUltralightData[0];
                                    }
                                    break;

                                // MS3 treats page E6 as the last. This is the size the constructor
                                // assumes before any version reply arrives.
                                case MemorySize.MS3:
                                    if (updateItground1.Block == "E6")
                                    {
                                        updateItem1 = this.m_MifareUltralightData[0];
                                        updateItem2 = this.m_MifareUltralightData[1];
                                        updateItem3 = this.m_MifareUltralightData[2];
                                    }
                                    else if (updateItground1.Block == "E5")
                                    {
                                        updateItem2 = this.m_MifareUltralightData[0];
                                        updateItem3 = this.m_MifareUltralightData[1];
                                    }
                                    else if (updateItground1.Block == "E4")
                                    {
                                        updateItem3 = this.m_MifareUltralightData[0];
                                    }
                                    break;

                                // MS4 treats page 2C as the last. A start of 2B fills 2B and 2C,
                                // then rows 00 and 01.
                                case MemorySize.MS4:
                                    if (updateItground1.Block == "2C")
                                    {
                                        updateItem1 = this.m_MifareUltralightData[0];
                                        updateItem2 = this.m_MifareUltralightData[1];
                                        updateItem3 = this.m_MifareUltralightData[2];
                                    }
                                    else if (updateItground1.Block == "2B")
                                    {
                                        updateItem2 = this.m_MifareUltralightData[0];
                                        updateItem3 = this.m_MifareUltralightData[1];
                                    }
                                    else if (updateItground1.Block == "2A")
                                    {
                                        updateItem3 = this.m_MifareUltralightData[0];
                                    }
                                    break;

                                // MS5 treats page 4C as the last, so a start of 4C puts reply
                                // pages two to four into rows 00 to 02.
                                case MemorySize.MS5:
                                    if (updateItground1.Block == "4C")
                                    {
                                        updateItem1 = this.m_MifareUltralightData[0];
                                        updateItem2 = this.m_MifareUltralightData[1];
                                        updateItem3 = this.m_MifareUltralightData[2];
                                    }
                                    else if (updateItground1.Block == "4B")
                                    {
                                        updateItem2 = this.m_MifareUltralightData[0];
                                        updateItem3 = this.m_MifareUltralightData[1];
                                    }
                                    else if (updateItground1.Block == "4A")
                                    {
                                        updateItem3 = this.m_MifareUltralightData[0];
                                    }
                                    break;
                            }

                            // This override applies when AUTH0 is one of the next three pages, the
                            // protection value is exactly "1 : R/W", and no password
                            // authentication has been recorded. In that case, reply pages from
                            // AUTH0 onward go to rows 00 upward instead of their own rows. For
                            // example, a start of 0x10 with AUTH0 at 0x12 fills rows 10, 11, 00
                            // and 01. This check runs after the memory-size switch, so it wins
                            // when both apply.
                            if ((startAddress + 1) == this.m_ULEV1_AUTH_DATA || (startAddress + 2) == this.m_ULEV1_AUTH_DATA || (startAddress + 3) == this.m_ULEV1_AUTH_DATA)
                            {
                                //// only display data blocks which are not protected from reading              
                                if (this.m_ULEV1_ProtVal == "1 : R/W")
                                {
                                    //// Pass word authenticated types(write yes, read No)
                                    if (this.m_PWD_AUTH == false)
                                    {
                                        if ((startAddress + 1) == this.m_ULEV1_AUTH_DATA)
                                        {
                                            updateItem1 = this.m_MifareUltralightData[0];
                                            updateItem2 = this.m_MifareUltralightData[1];
                                            updateItem3 = this.m_MifareUltralightData[2];
                                        }
                                        else if ((startAddress + 2) == this.m_ULEV1_AUTH_DATA)
                                        {
                                            updateItem2 = this.m_MifareUltralightData[0];
                                            updateItem3 = this.m_MifareUltralightData[1];
                                        }
                                        else if ((startAddress + 3) == this.m_ULEV1_AUTH_DATA)
                                        {
                                            updateItem3 = this.m_MifareUltralightData[0];
                                        }
                                    }
                                }
                            }

                            // Splits the 16 reply bytes into four 4-byte pages in order: page one
                            // goes to the selected row, and pages two to four go to the rows
                            // chosen above.
                            byte[] updateData1 = new byte[] { data[0], data[1], data[2], data[3] };
                            byte[] updateData2 = new byte[] { data[4], data[5], data[6], data[7] };
                            byte[] updateData3 = new byte[] { data[8], data[9], data[10], data[11] };
                            byte[] updateData4 = new byte[] { data[12], data[13], data[14], data[15] };

                            // Every row that receives data is highlighted light gray. The label
                            // lookup can return null, but the indexed rows cannot, since indexing
                            // either returns a row or throws.
                            if (updateItground1 != null)
                            {
                                updateItground1.Data = HexStringConverter.ByteArrayToString2(updateData1, MaskType.HEX);
                                updateItground1.Color = Brushes.LightGray;
                            }

                            if (updateItem1 != null)
                            {
                                updateItem1.Data = HexStringConverter.ByteArrayToString2(updateData2, MaskType.HEX);
                                updateItem1.Color = Brushes.LightGray;
                            }

                            if (updateItem2 != null)
                            {
                                updateItem2.Data = HexStringConverter.ByteArrayToString2(updateData3, MaskType.HEX);
                                updateItem2.Color = Brushes.LightGray;
                            }

                            if (updateItem3 != null)
                            {
                                updateItem3.Data = HexStringConverter.ByteArrayToString2(updateData4, MaskType.HEX);
                                updateItem3.Color = Brushes.LightGray;
                            }
                        }
                        else
                        {
                            // A failed read resets the signature, version text, UID and password
                            // flag. The loop then continues with the next selected row instead of
                            // stopping.
                            this.Clear();
                        }                      
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            });
            
        }

        /// <summary>
        /// Executes the cmd_ NTA g_ write.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void ExecuteCmd_NTAGWriteCommand(object arg)
        {
            // Like the Read command, the whole batch is queued on the Dispatcher, and any failure
            // is reported by message box instead of being thrown.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                try
                {
                    this.DataGridBackgroundColorTransparent();
                    this.SetTearingEventStatus(false);
                    this.SetSigVerifyStatus(false);
                    
                    // Sends each selected row's current text to its own page, one command per row,
                    // in selection order. A write never changes the grid: the row already shows
                    // the text that was sent.
                    foreach (CardData item in this.SelectedMifareUltralightData)
                    {
                        byte startAddress = HexStringConverter.StringToByte(item.Block, MaskType.HEX);
                        // In normal mode the row's hex text is sent as parsed, so the payload
                        // length is whatever the row contains.
                        byte[] data = HexStringConverter.StringToByteArray(item.Data, MaskType.HEX);

                        // Compatibility mode needs a 16-byte payload. It appends 24 zero hex
                        // digits (12 bytes) to the row text, then keeps the first 16 parsed bytes.
                        // For example, "11223344" becomes 11 22 33 44 followed by twelve 00 bytes.
                        if (this.CompatibilityWrite == true)
                        {
                            string item2 = item.Data + "000000000000000000000000";
                            byte[] array2 = HexStringConverter.StringToByteArray(item2, MaskType.HEX);
                            Array.Resize(ref data, 16);
                            Array.Copy(array2, data, 16);
                        }
                                        
                        ActionService.Ntagi2cData item1;
                        // Page 2 holds static lock bits, as the prompt says, so writing it
                        // requires a Yes. Answering No skips that row without any further message,
                        // and the loop moves on.
                        if (startAddress == 2)
                        {
                            string Message = "Do you really want to write to Page" + startAddress + "\ncontaining static lock bits?";

                            string Caption = "Lock Bits Warning";
                            MessageBoxButton Buttons = MessageBoxButton.YesNo;
                            MessageBoxImage Image = MessageBoxImage.Warning;

                            MessageBoxResult result = MessageBox.Show(Message, Caption, Buttons, Image);

                            if (result == MessageBoxResult.Yes)
                            {
                                item1 = new ActionService.Ntagi2cData();
                                ((IDictionary<string, IList<object>>)item1.ArgumentMap).Add("PageNo", new List<object>
                                {
                                    startAddress,
                                    typeof(byte)
                                });
                                ((IDictionary<string, IList<object>>)item1.ArgumentMap).Add("Data", new List<object>
                                {
                                    data,
                                    typeof(byte[])
                                });

                                ActionService.Ntagi2cData result1;

                                // The same flag that shaped the payload chooses between WriteComp
                                // and Write, so the payload length and the command name always
                                // stay paired.
                                if (this.CompatibilityWrite == true)
                                {
                                    result1 = this.m_provider.ExecuteNtagi2cCommand("WriteComp", item1);
                                }
                                else
                                {
                                    result1 = this.m_provider.ExecuteNtagi2cCommand("Write", item1);
                                }

                                // A failed write resets the cached card data, and the loop carries
                                // on with the remaining selected rows.
                                if (result1.Status != 0)
                                {
                                    this.Clear();
                                }
                            }
                        }
                        else
                        {
                            item1 = new ActionService.Ntagi2cData();
                            ((IDictionary<string, IList<object>>)item1.ArgumentMap).Add("PageNo", new List<object>
                            {
                                startAddress,
                                typeof(byte)
                            });
                            ((IDictionary<string, IList<object>>)item1.ArgumentMap).Add("Data", new List<object>
                            {
                                data,
                                typeof(byte[])
                            });

                            ActionService.Ntagi2cData result;

                            // Same command choice as in the confirmed page-2 path above, but used
                            // for every page other than 2.
                            if (this.CompatibilityWrite == true)
                            {
                                result = this.m_provider.ExecuteNtagi2cCommand("WriteComp", item1);
                            }
                            else
                            {
                                result = this.m_provider.ExecuteNtagi2cCommand("Write", item1);
                            }

                            if (result.Status != 0)
                            {
                                this.Clear();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            });
           
        }

        /// <summary>
        /// Executes the get version command.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void ExecuteCmd_NTAG_GetVersion(object arg)
        {
            // Runs synchronously on the caller's thread, with no Dispatcher. The Read command and
            // EditUserConfig_NTAG_GetVersion call it directly, so m_MemorySize is already updated
            // when it returns.
            try
            {
                this.DataGridBackgroundColorTransparent();
                this.SetTearingEventStatus(false);
                this.SetSigVerifyStatus(false);
                ActionService.Ntagi2cData args = new ActionService.Ntagi2cData();
                // Sends no arguments. Success means status 0 and a non-null first Data entry; the
                // parsing below then needs at least 8 bytes, indexes 0 to 7.
                ActionService.Ntagi2cData result = this.m_provider.ExecuteNtagi2cCommand("Get Version", args);
                if (result.Status == 0 && ((IDictionary<string, IList<object>>)result.ArgumentMap)["Data"][0] != null)
                {
                    byte[] data = (byte[])((IDictionary<string, IList<object>>)result.ArgumentMap)["Data"][0];
                    StringBuilder strBuilder = new StringBuilder();
                    // Each line pairs a label with its byte in the "0x.." form that ByteToString
                    // returns, which the string comparisons below rely on. A readable name is
                    // added for the listed values, and any other value is shown as plain hex.
                    strBuilder.AppendFormat("Product Version Information" + "\n" + "\n", new object[0]);
                    strBuilder.AppendFormat("  Fixed Value                  {0}" + "\n", HexStringConverter.ByteToString(data[0], MaskType.HEX));
                    string data1 = HexStringConverter.ByteToString(data[1], MaskType.HEX);
                    string data2;
                    string data3 = data1;
                    // data3 only mirrors data1, so that data1 can be swapped for a descriptive
                    // label while the original text is still compared.
                    if (data3 != null && data3 == "0x04")
                    {
                        data1 = "0x04: NXP Semiconductors";
                    }

                    strBuilder.AppendFormat("  Vendor ID                    {0}" + "\n", data1);
                    data1 = HexStringConverter.ByteToString(data[2], MaskType.HEX);
                    data3 = data1;
                    if (data3 != null && data3 == "0x03")
                    {
                        data1 = "0x03: MIFARE Ultralight";
                    }
                    else if (data3 != null && data3 == "0x04")
                    {
                        data1 = "0x04: NTAG";
                    }

                    strBuilder.AppendFormat("  Product Type                 {0}" + "\n", data1);
                    data1 = HexStringConverter.ByteToString(data[3], MaskType.HEX);
                    data3 = data1;
                    if (data3 != null && data3 == "0x01")
                    {
                        data1 = "0x01: 17 pF";
                    }
                    else if (data3 != null && data3 == "0x02")
                    {
                        data1 = "0x02: 50 pF";
                    }
                    else if (data3 != null && data3 == "0x03")
                    {
                        data1 = "0x03: 17 pF, MUG UID";
                    }
                    else if (data3 != null && data3 == "0x04")
                    {
                        data1 = "0x04: 50 pF, FDP";
                    }

                    strBuilder.AppendFormat("  Product subtype              {0}" + "\n", data1);
                    data1 = HexStringConverter.ByteToString(data[4], MaskType.HEX);
                    data3 = data1;
                    if (data3 != null && data3 == "0x00")
                    {
                        data1 = "0x00: 0";
                    }
                    else if (data3 != null && data3 == "0x01")
                    {
                        data1 = "0x01: 1";
                    }
                    else if (data3 != null && data3 == "0x02")
                    {
                        data1 = "0x02: 2";
                    }

                    strBuilder.AppendFormat("  Major product version        {0}" + "\n", data1);
                    data1 = HexStringConverter.ByteToString(data[5], MaskType.HEX);
                    data3 = data1;
                    if (data3 != null && data3 == "0x00")
                    {
                        data1 = "0x00: V0";
                    }
                    else if (data3 != null && data3 == "0x01")
                    {
                        data1 = "0x01: V1";
                    }
                    else if (data3 != null && data3 == "0x02")
                    {
                        data1 = "0x02: V2";
                    }
                    else
                    {
                        // The minor-version line is the only one that adds a trailing colon to an
                        // unlisted value.
                        data1 = data1 + ":";
                    }

                    strBuilder.AppendFormat("  Minor product version        {0}" + "\n", data1);
                    data1 = HexStringConverter.ByteToString(data[6], MaskType.HEX);
                    data2 = string.Empty;
                    data3 = data1;
                    // The storage byte sets m_MemorySize as follows: 0B gives MS0, 0E gives MS1,
                    // 11 gives MS2 (or MS5 when the minor-version byte is 1), 13 gives MS3, 0F
                    // gives MS4, and any other value gives undefined. That size drives the read
                    // wrap-around and the user-config start page.
                    if (data3 != null && data3 == "0x0B")
                    {
                        data2 = "0x0B: 48 Bytes of user memory";
                        this.m_MemorySize = MemorySize.MS0;
                    }
                    else if (data3 != null && data3 == "0x0E")
                    {
                        data2 = "0x0E: 128 Bytes of user memory";
                        this.m_MemorySize = MemorySize.MS1;
                    }
                    else if (data3 != null && data3 == "0x11")
                    {
                        data2 = "0x11: 504 Bytes of user memory";
                        this.m_MemorySize = MemorySize.MS2;
                        // data[5] is the byte printed above as the minor product version. Here it
                        // separates the two variants that share storage byte 0x11.
                        if (data[5] == 1)
                        {
                            data2 = "0x11: 272 Bytes of user memory";
                            this.m_MemorySize = MemorySize.MS5;
                        }
                    }
                    else if (data3 != null && data3 == "0x13")
                    {
                        data2 = "0x13: 888 Bytes of user memory";
                        this.m_MemorySize = MemorySize.MS3;
                    }
                    else if (data3 != null && data3 == "0x0F")
                    {
                        data2 = "0x0F: 144 Bytes of user memory";
                        this.m_MemorySize = MemorySize.MS4;
                    }
                    else
                    {
                        data2 = (((string)data1) + ": Unknown memory size");
                        this.m_MemorySize = MemorySize.undefined;
                    }

                    strBuilder.AppendFormat("  Storage size                 {0}" + "\n", data2);
                    // The protocol line always adds the same description, whatever the byte's
                    // value.
                    strBuilder.AppendFormat("  Communication protocol type  {0}" + "\n", ((string)HexStringConverter.ByteToString(data[7], MaskType.HEX)) + ": Support ISO/IEC 14443-3 Type A");
                    this.VersionInfo = strBuilder.ToString();
                    // This is the full reply as one hex string. Removing the first four characters
                    // drops the fixed-value byte and the vendor byte, leaving the six bytes from
                    // product type to protocol that the switch matches.
                    string data4 = HexStringConverter.ByteArrayToString2(data, MaskType.HEX);
                    this.ShareVersionInfo = data4;
                    string data5 = null;
                    // If the string is empty, data5 stays null and the switch falls through to
                    // undefined.
                    if (data4 != null && data4.Length > 0)
                    {
                        data5 = data4.Remove(0, 4);
                    }

                    string d2 = data5;
                    // Maps the six-byte tail to a use case. For example, a reply ending 04 02 01
                    // 00 13 03 gives "040201001303" and therefore UC4; a tail not listed gives
                    // undefined.
                    switch (d2)
                    {
                        case "030100000B03":
                            this.m_UseCase = UseCase.UC0;
                            break;

                        case "030101000B03":
                        case "030101000E03":
                        case "030201000E03":
                        case "030201000B03":
                            this.m_UseCase = UseCase.UC1;
                            break;

                        case "030301000B03":
                            this.m_UseCase = UseCase.UC2;
                            break;

                        case "040101000B03":
                        case "040101000E03":
                            this.m_UseCase = UseCase.UC3;
                            break;

                        case "040201000B03":
                        case "040201000F03":
                        case "040201001103":
                        case "040201001303":
                        case "040201011103":
                        case "040201000E03":
                            this.m_UseCase = UseCase.UC4;
                            break;

                        case "030101001103":
                        case "030201001103":
                            this.m_UseCase = UseCase.UC5;
                            break;

                        case "040401001303":
                        case "040401000F03":
                            this.m_UseCase = UseCase.UC6;
                            break;

                        default:
                            this.m_UseCase = UseCase.undefined;
                            break;
                    }
                }
                else
                {
                    // On failure, the cached version and signature text are cleared, but
                    // m_MemorySize and m_UseCase keep their last values.
                    this.Clear();
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as a reply shorter than 8 bytes, are turned into a message box
                // instead of being thrown to the caller.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Executes the cmd_ NTA g_ read signature.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void ExecuteCmd_NTAGReadSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                try
                {
                    this.DataGridBackgroundColorTransparent();
                    this.SetTearingEventStatus(false);
                    this.SetSigVerifyStatus(false);
                    ActionService.Ntagi2cData argss = new ActionService.Ntagi2cData();

                    ActionService.Ntagi2cData actionServiceData = this.m_provider.ExecuteNtagi2cCommand("Read Signature", argss);
                    // Success needs status 0 and a non-null Data entry. The reply must then hold
                    // at least 32 bytes, because two 16-byte blocks are copied from it.
                    if (actionServiceData.Status == 0 && ((IDictionary<string, IList<object>>)actionServiceData.ArgumentMap)["Data"][0] != null)
                    {
                        // Makes two separate copies of the reply: one is sliced for display, and
                        // the other is kept in Signature for a later verify.
                        byte[] data = (((IDictionary<string, IList<object>>)actionServiceData.ArgumentMap)["Data"][0] as byte[]).Clone() as byte[];
                        this.Signature = (((IDictionary<string, IList<object>>)actionServiceData.ArgumentMap)["Data"][0] as byte[]).Clone() as byte[];

                        byte[] block1 = new byte[16];
                        byte[] block2 = new byte[16];

                        // The first 16 bytes become line one and bytes 16 to 31 become line two;
                        // any bytes after 32 are left out of the display.
                        Array.Copy(data, block1, 16);
                        Array.Copy(data, 16, block2, 0, 16);

                        StringBuilder signature = new StringBuilder();
                        signature.AppendFormat(HexStringConverter.ByteArrayToString2(block1, MaskType.HEX) + "\n");
                        signature.AppendFormat(HexStringConverter.ByteArrayToString2(block2, MaskType.HEX));
                        this.ReadSignatureData = signature.ToString();
                    }
                    else
                    {
                        // A failed read sets Signature to null through Clear, which keeps the
                        // verify command from calling the provider.
                        this.Clear();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            });
           
        }

        /// <summary>
        /// Executes the cmd_ NTA g_ write signature.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void ExecuteCmd_NTAGWriteSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {

                try
                {
                    this.DataGridBackgroundColorTransparent();
                    this.SetTearingEventStatus(false);
                    this.SetSigVerifyStatus(false);
                    ActionService.Ntagi2cData argss = new ActionService.Ntagi2cData();
                    // The address comes from the 00 to 07 list and the signature from the
                    // free-text box, both parsed as hex. A parse failure ends in the catch block
                    // below before anything is sent.
                    byte relativeAddress = HexStringConverter.StringToByte(this.SelectedRelativeAddr, MaskType.HEX);
                    byte[] signatueData = HexStringConverter.StringToByteArray(this.WriteSignatureData, MaskType.HEX);
                    ((IDictionary<string, IList<object>>)argss.ArgumentMap).Add("SignatureData", new List<object>
                {
                    signatueData,
                    typeof(byte[])
                });
                    ((IDictionary<string, IList<object>>)argss.ArgumentMap).Add("RelativeAddress", new List<object>
                {
                    relativeAddress,
                    typeof(byte)
                });

                    // The reply is not inspected, so this write is followed by neither Clear nor a
                    // status message.
                    ActionService.Ntagi2cData actionServiceData = this.m_provider.ExecuteNtagi2cCommand("Write Signature", argss);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            });
           
        }

        /// <summary>
        /// Executes the cmd_ NTA g_ lock signature.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void ExecuteCmd_NTAGLockSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {

                try
                {
                    this.DataGridBackgroundColorTransparent();
                    this.SetTearingEventStatus(false);
                    this.SetSigVerifyStatus(false);
                    ActionService.Ntagi2cData argss = new ActionService.Ntagi2cData();
                    // The selected mode 00, 01 or 02 becomes one byte under LockStatus. As with
                    // the signature write, the reply is not inspected.
                    byte lockStatus = HexStringConverter.StringToByte(this.SelectedLockMode, MaskType.HEX);
                    ((IDictionary<string, IList<object>>)argss.ArgumentMap).Add("LockStatus", new List<object>
                {
                    lockStatus,
                    typeof(byte)
                });

                    ActionService.Ntagi2cData actionServiceData = this.m_provider.ExecuteNtagi2cCommand("Lock Signature", argss);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            });

           
        }

        /// <summary>
        /// Executes the cmd_ NTAG verify signature.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void ExecuteCmd_NTAGVerifySignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                // Only the row highlights are reset here. The status panel keeps its current
                // visibility until a new result arrives.
                this.DataGridBackgroundColorTransparent();
                ActionService.Ntagi2cData actionServiceArgs = new ActionService.Ntagi2cData();
                byte[] UID = null;

                string M6 = this.PublicKeySelectedValue;
                // The selected key string is parsed from hex and sent as PublicKey.
                byte[] byteArr_M6 = HexStringConverter.StringToByteArray(M6, MaskType.HEX);

                // The UID comes from the ISO-layer provider resolved under the name "Provider",
                // not from this module's provider.
                GALRENIA.Modules.ModuleISOlayers.IProvider providerIso = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");

                UID = providerIso.SelectedUid;

                // A null UID is still added together with its type, so the argument map always
                // holds the UID, Signature, PublicKey and CurveName keys.
                if (UID == null)
                {
                    ((IDictionary<string, IList<object>>)actionServiceArgs.ArgumentMap).Add("UID", new List<object>
                                                                                          {
                                                                                              null,
                                                                                              typeof(byte[])
                                                                                          });
                }
                else
                {
                    ((IDictionary<string, IList<object>>)actionServiceArgs.ArgumentMap).Add("UID", new List<object>
                                                                                          {
                                                                                              UID,
                                                                                              typeof(byte[])
                                                                                          });
                }

                // The same pattern is used for the signature: null is stored under its key rather
                // than the key being left out.
                if (this.Signature == null)
                {
                    ((IDictionary<string, IList<object>>)actionServiceArgs.ArgumentMap).Add("Signature", new List<object>
                {
                    null,
                    typeof(byte[])
                });
                }
                else
                {
                    ((IDictionary<string, IList<object>>)actionServiceArgs.ArgumentMap).Add("Signature", new List<object>
                {
                    this.Signature,
                    typeof(byte[])
                });
                }

                ((IDictionary<string, IList<object>>)actionServiceArgs.ArgumentMap).Add("PublicKey", new List<object>
                {
                    byteArr_M6,
                    typeof(byte[])
                });

                ((IDictionary<string, IList<object>>)actionServiceArgs.ArgumentMap).Add("CurveName", new List<object>
                {
                    "secp128r1",
                    typeof(string)
                });

            // The provider is called only when a signature has been read, the key has been parsed,
            // and a UID is known. Otherwise nothing is shown at all. The map names the curve
            // secp128r1 for the check.
            if (this.Signature != null && byteArr_M6 != null)
            {
                if (((IDictionary<string, IList<object>>)actionServiceArgs.ArgumentMap)["UID"][0] != null)
                {
                    ActionService.Ntagi2cData actionServiceData = this.m_provider.ExecuteNtagi2cCommand("Verify Signature", actionServiceArgs);
                    // A PASS or FAIL result is shown only when ErrorMessage is non-null and is not
                    // the missing-library text. In that case status 0 means PASS and any other
                    // status means FAIL. A null ErrorMessage takes the else branch, like the
                    // missing-library case.
                    if (actionServiceData.ErrorMessage != null && !actionServiceData.ErrorMessage.Equals("libeay32.dll not found"))
                    {
                        this.SetSigVerifyStatus(true);

                        if (actionServiceData.Status == 0)
                        {
                            this.VerifySigStatus = "Result: PASS";
                        }
                        else
                        {
                            this.VerifySigStatus = "Result: FAIL";
                        }
                    }
                    else
                    {
                        // Builds the expected library path beside the executing assembly. CodeBase
                        // is a URI, so its prefix is cut off using
                        // Constants.CODE_BASE_PREFIX_LENGTH before libeay32.dll is added to the
                        // path.
                        string codeBaseDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                        string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                        string libraryPath = appDirectory + "\\" + "libeay32.dll";
                        MessageBox.Show(libraryPath + " not found." + "\n" + "Please install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                    }
                }
            }
            });

        }

        /// <summary>
        /// Executes the command get version.
        /// </summary>
        /// <param name="arg">The arg.</param>
        public void EditUserConfig_NTAG_GetVersion(object arg)
        {
            // Public entry for other windows. It runs the version query at once rather than
            // through the Dispatcher, so the detected size is already set when the caller's next
            // step runs.
            this.ExecuteCmd_NTAG_GetVersion(arg);
        }

        /// <summary>
        /// Executes the cmd_ NTA g_ read.
        /// </summary>
        /// <param name="arg">arg</param>
        /// <returns>Status</returns>
        public ActionService.Ntagi2cData EditUserConfig_NTAG_Read(object arg)
        {
            this.DataGridBackgroundColorTransparent();
            this.SetTearingEventStatus(false);
            this.SetSigVerifyStatus(false);

            byte startAddress;

            // The start page for each memory size is where user-config reads and writes begin: MS0
            // 10, MS1 25, MS2 83, MS3 E3, MS4 29, MS5 49, and page 00 when the size is undefined.
            // EditUserConfig_NTAG_Write holds the same table, so the two must stay in step.
            switch (this.m_MemorySize)
            {
                case MemorySize.MS0:
                    startAddress = 0x10;
                    break;

                case MemorySize.MS1:
                    startAddress = 0x25;
                    break;

                case MemorySize.MS2:
                    startAddress = 0x83;
                    break;

                case MemorySize.MS3:
                    startAddress = 0xE3;
                    break;

                case MemorySize.MS4:
                    startAddress = 0x29;
                    break;

                case MemorySize.MS5:
                    startAddress = 0x49;
                    break;

                default:
                    startAddress = 0x00;
                    break;
            }

            ActionService.Ntagi2cData args = new ActionService.Ntagi2cData();
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("PageNo", new List<object>
                {
                    startAddress,
                    typeof(byte)
                });
            // One Read fills the start row and the next three rows in a straight line, with no
            // wrap-around. For example, MS3 fills rows E3 to E6.
            ActionService.Ntagi2cData result = this.m_provider.ExecuteNtagi2cCommand("Read", args);
            if (result.Status == 0)
            {
                // As in the other reads, the reply must hold at least 16 bytes for the four 4-byte
                // slices taken below.
                byte[] data = (((IDictionary<string, IList<object>>)result.ArgumentMap)["Data"][0] as byte[]).Clone() as byte[];
                CardData updateItground1 = this.m_MifareUltralightData[startAddress];
                CardData updateItem1 = this.m_MifareUltralightData[startAddress + 1];
                CardData updateItem2 = this.m_MifareUltralightData[startAddress + 2];
                CardData updateItem3 = this.m_MifareUltralightData[startAddress + 3];

                byte[] updateData1 = new byte[] { data[0], data[1], data[2], data[3] };
                byte[] updateData2 = new byte[] { data[4], data[5], data[6], data[7] };
                byte[] updateData3 = new byte[] { data[8], data[9], data[10], data[11] };
                byte[] updateData4 = new byte[] { data[12], data[13], data[14], data[15] };

                if (updateItground1 != null)
                {
                    updateItground1.Data = HexStringConverter.ByteArrayToString2(updateData1, MaskType.HEX);
                    updateItground1.Color = Brushes.LightGray;
                }

                if (updateItem1 != null)
                {
                    updateItem1.Data = HexStringConverter.ByteArrayToString2(updateData2, MaskType.HEX);
                    updateItem1.Color = Brushes.LightGray;
                }

                if (updateItem2 != null)
                {
                    updateItem2.Data = HexStringConverter.ByteArrayToString2(updateData3, MaskType.HEX);
                    updateItem2.Color = Brushes.LightGray;
                }

                if (updateItem3 != null)
                {
                    updateItem3.Data = HexStringConverter.ByteArrayToString2(updateData4, MaskType.HEX);
                    updateItem3.Color = Brushes.LightGray;
                }
            }
            else
            {
                this.Clear();
            }

            // The raw result is returned so the caller can check Status itself. On failure, the
            // cached card data has already been cleared.
            return result;
        }

        /// <summary>
        /// User Config write method.
        /// </summary>
        /// <param name="arg">Parameter</param>
        /// <param name="data">Data to write</param>
        /// <param name="uw">uw param</param>
        /// <returns>Returns value as ActiononService data</returns>
        public ActionService.Ntagi2cData EditUserConfig_NTAG_Write(object arg, byte[] data, UserConfigWrite uw)
        {
            byte startAddress;

            switch (this.m_MemorySize)
            {
                case MemorySize.MS0:
                    startAddress = 0x10;
                    break;

                case MemorySize.MS1:
                    startAddress = 0x25;
                    break;

                case MemorySize.MS2:
                    startAddress = 0x83;
                    break;

                case MemorySize.MS3:
                    startAddress = 0xE3;
                    break;

                case MemorySize.MS4:
                    startAddress = 0x29;
                    break;

                case MemorySize.MS5:
                    startAddress = 0x49;
                    break;

                default:
                    startAddress = 0x00;
                    break;
            }

            // One argument object is reused for every page write, so PageNo and Data are removed
            // after each call and added again on the next pass.
            ActionService.Ntagi2cData actionServiceData = new ActionService.Ntagi2cData();
            ActionService.Ntagi2cData retValue = null;
            int count = 0;
            byte[] d = null;
            // Writes up to four pages from data, with page n taking bytes 4n to 4n+3. NO_PACK_PWD
            // stops after two pages and NO_PACK after three. NO_PWD skips the third page and
            // writes the fourth, and any other value writes all four. For example, MS0 with NO_PWD
            // writes pages 10, 11 and 13.
            while (count < 4)
            {
                if (uw == UserConfigWrite.NO_PACK_PWD && count == 2)
                {
                    break;
                }

                // The skip advances both the address and the counter, so the fourth page still
                // lands at start+3 and takes bytes 12 to 15.
                if (uw == UserConfigWrite.NO_PWD && count == 2)
                {
                    startAddress++;
                    count++;
                    continue;
                }

                if (uw == UserConfigWrite.NO_PACK && count == 3)
                {
                    break;
                }

                d = new byte[4];
                // data must hold at least four bytes for each page written, otherwise Array.Copy
                // throws. The grid update below always reads bytes 0 to 7.
                Array.Copy(data, count * 4, d, 0, 4);
                ((IDictionary<string, IList<object>>)actionServiceData.ArgumentMap).Add("PageNo", new List<object>
                {
                    startAddress,
                    typeof(byte)
                });
                ((IDictionary<string, IList<object>>)actionServiceData.ArgumentMap).Add("Data", new List<object>
                {
                    d,
                    typeof(byte[])
                });
                // retValue holds only the most recent write's result, and it stays null if the
                // loop writes nothing.
                retValue = this.m_provider.ExecuteNtagi2cCommand("Write", actionServiceData);
                ((IDictionary<string, IList<object>>)actionServiceData.ArgumentMap).Remove("PageNo");
                ((IDictionary<string, IList<object>>)actionServiceData.ArgumentMap).Remove("Data");

                startAddress++;
                count++;
            }

            // Subtracting count from startAddress recovers the first page, because the two
            // advanced together. For example, a full MS1 write ends at 29 with count 4, giving
            // rows 25 and 26. Only these two rows are refreshed, with bytes 0 to 7, and no
            // highlight is applied.
            CardData updateItem1 = this.m_MifareUltralightData[startAddress - count];
            CardData updateItem2 = this.m_MifareUltralightData[startAddress - count + 1];

            byte[] updateData = new byte[] { data[0], data[1], data[2], data[3] };
            byte[] updateData2 = new byte[] { data[4], data[5], data[6], data[7] };

            if (updateItem1 != null)
            {
                updateItem1.Data = HexStringConverter.ByteArrayToString2(updateData, MaskType.HEX);
                updateItem2.Data = HexStringConverter.ByteArrayToString2(updateData2, MaskType.HEX);
            }

            return retValue;
        }

        /// <summary>
        /// Reads the page holding the given lock bytes.
        /// </summary>
        /// <param name="arg">The arg.</param>
        /// <param name="LKByte">The lock bytes page.</param>
        /// <returns>Returns operation status</returns>
        public ActionService.Ntagi2cData Ev1LockBytes_NTAG_Read(object arg, LockBytesPage LKByte)
        {
            this.DataGridBackgroundColorTransparent();
            this.SetTearingEventStatus(false);
            this.SetSigVerifyStatus(false);

            byte startAddress;

            // Maps each lock-byte page to its address: 02, 24, 82, E2, 28 and 48. In decimal these
            // are 2, 36, 130, 226, 40 and 72, which match the LockBytes_WritePage method names.
            switch (LKByte)
            {
                case LockBytesPage.PageX02:
                    startAddress = 0x02;
                    break;

                case LockBytesPage.PageX24:
                    startAddress = 0x24;
                    break;

                case LockBytesPage.PageX82:
                    startAddress = 0x82;
                    break;

                case LockBytesPage.PageXE2:
                    startAddress = 0xE2;
                    break;

                case LockBytesPage.PageX28:
                    startAddress = 0x28;
                    break;

                case LockBytesPage.PageX48:
                    startAddress = 0x48;
                    break;

                default:
                    startAddress = 0x00;
                    break;
            }

            ActionService.Ntagi2cData args = new ActionService.Ntagi2cData();
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("PageNo", new List<object>
                {
                    startAddress,
                    typeof(byte)
                });
            // Same read-and-fill as EditUserConfig_NTAG_Read: four rows from the chosen page, no
            // wrap-around, Clear on failure, and the result returned to the caller.
            ActionService.Ntagi2cData result = this.m_provider.ExecuteNtagi2cCommand("Read", args);
            if (result.Status == 0)
            {
                byte[] data = (((IDictionary<string, IList<object>>)result.ArgumentMap)["Data"][0] as byte[]).Clone() as byte[];
                CardData updateItground1 = this.m_MifareUltralightData[startAddress];
                CardData updateItem1 = this.m_MifareUltralightData[startAddress + 1];
                CardData updateItem2 = this.m_MifareUltralightData[startAddress + 2];
                CardData updateItem3 = this.m_MifareUltralightData[startAddress + 3];

                byte[] updateData1 = new byte[] { data[0], data[1], data[2], data[3] };
                byte[] updateData2 = new byte[] { data[4], data[5], data[6], data[7] };
                byte[] updateData3 = new byte[] { data[8], data[9], data[10], data[11] };
                byte[] updateData4 = new byte[] { data[12], data[13], data[14], data[15] };

                if (updateItground1 != null)
                {
                    updateItground1.Data = HexStringConverter.ByteArrayToString2(updateData1, MaskType.HEX);
                    updateItground1.Color = Brushes.LightGray;
                }

                if (updateItem1 != null)
                {
                    updateItem1.Data = HexStringConverter.ByteArrayToString2(updateData2, MaskType.HEX);
                    updateItem1.Color = Brushes.LightGray;
                }

                if (updateItem2 != null)
                {
                    updateItem2.Data = HexStringConverter.ByteArrayToString2(updateData3, MaskType.HEX);
                    updateItem2.Color = Brushes.LightGray;
                }

                if (updateItem3 != null)
                {
                    updateItem3.Data = HexStringConverter.ByteArrayToString2(updateData4, MaskType.HEX);
                    updateItem3.Color = Brushes.LightGray;
                }
            }
            else
            {
                this.Clear();
            }

            return result;
        }

        /// <summary>
        /// EV1 Lock byte
        /// </summary>
        /// <param name="arg">Parameter</param>
        private void ExecuteCmd_NTAGLockBytes(object arg)
        {
            // Runs directly rather than through the Dispatcher, and any failure, including a short
            // row, becomes a message box.
            try
            {
                // Reads page 2's current text from the grid rather than from the card, using
                // DataMask for parsing. Bytes 2 and 3 are the lock bytes handed to the window, so
                // row 2 must parse to at least four bytes, and reading page 2 first makes those
                // values current.
                byte[] lockBytes = HexStringConverter.StringToByteArray(this.m_MifareUltralightData[2].Data, this.DataMask);
                this.lockBpage02_data.val[0] = lockBytes[2];
                this.lockBpage02_data.val[1] = lockBytes[3];
                // The providers are passed as the model's own instances, so the window and this
                // model work on the same lock-byte objects.
                EV1LockBytes eV1LockBytes = new EV1LockBytes(this.m_container, this.lockBpage02_data, this.lockBpage40_data, ev1LockBytes_MS1, ev1LockBytes_MS2, ev1LockBytes_MS3, ev1LockBytes_MS4, ev1LockBytes_MS5, WindowName.Parent);
                eV1LockBytes.Owner = Application.Current.MainWindow;
                eV1LockBytes.ShowEV1LockBytes();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// EV1-LOCKBYTE(P2)write 
        /// </summary>
        /// <param name="arg">Parameter</param>
        /// <param name="lockBits">lockbits byte</param>
        /// <returns>Returns operation status</returns>
        public ActionService.Ntagi2cData LockBytes_WritePage02(object arg, byte[] lockBits)
        {
            byte startAddresss = 0x02;
            // Only bytes 2 and 3 of page 2 carry lock bits here; bytes 0 and 1 are sent as 00.
            // lockBits must hold at least two entries.
            byte[] data = new byte[] { 0x00, 0x00, lockBits[0], lockBits[1] };

            ActionService.Ntagi2cData args = new ActionService.Ntagi2cData();
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("PageNo", new List<object>
                {
                    startAddresss,
                    typeof(byte)
                });
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("Data", new List<object>
                {
                    data,
                    typeof(byte[])
                });

            // The grid row is updated with the bytes that were sent whatever the reply status, so
            // callers must check result.Status themselves.
            ActionService.Ntagi2cData result = this.m_provider.ExecuteNtagi2cCommand("Write", args);

            CardData updateItem = this.m_MifareUltralightData[startAddresss];
            byte[] updateData = new byte[] { data[0], data[1], data[2], data[3] };

            if (updateItem != null)
            {
                updateItem.Data = HexStringConverter.ByteArrayToString2(updateData, MaskType.HEX);
            }

            return result;
        }

        /// <summary>
        /// EV1-LOCKBYTE(P36)write 
        /// </summary>
        /// <param name="arg">Parameter</param>
        /// <param name="lockBits">lockbits byte</param>
        /// <returns>Returns operation status</returns>
        public ActionService.Ntagi2cData LockBytes_WritePage36(object arg, byte[] lockBits)
        {
            byte startAddresss = 0x24;
            // Sends three lock bytes followed by a fixed fourth byte 0xBD; page 0x24 is page 36 in
            // decimal. lockBits needs at least three entries.
            byte[] data = new byte[] { lockBits[0], lockBits[1], lockBits[2], 0xBD };

            ActionService.Ntagi2cData args = new ActionService.Ntagi2cData();
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("PageNo", new List<object>
                {
                    startAddresss,
                    typeof(byte)
                });
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("Data", new List<object>
                {
                    data,
                    typeof(byte[])
                });

            ActionService.Ntagi2cData result = this.m_provider.ExecuteNtagi2cCommand("Write", args);

            // As in the page-2 write, row 0x24 shows the sent bytes even if the write failed.
            CardData updateItem = this.m_MifareUltralightData[startAddresss];
            byte[] updateData = new byte[] { data[0], data[1], data[2], data[3] };

            if (updateItem != null)
            {
                updateItem.Data = HexStringConverter.ByteArrayToString2(updateData, MaskType.HEX);
            }

            return result;
        }

        /// <summary>
        /// EV1-LOCKBYTE(P130)write 
        /// </summary>
        /// <param name="arg">Parameter</param>
        /// <param name="lockBits">lockbits byte</param>
        /// <returns>Returns operation status</returns>
        public ActionService.Ntagi2cData LockBytes_WritePage130(object arg, byte[] lockBits)
        {
            byte startAddresss = 0x82;
            // Sends two lock bytes at positions 0 and 2, a zero between them, and 0xBD last; 0x82
            // is page 130 in decimal.
            byte[] data = new byte[] { lockBits[0], 0x00, lockBits[1], 0xBD };

            ActionService.Ntagi2cData args = new ActionService.Ntagi2cData();
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("PageNo", new List<object>
                {
                    startAddresss,
                    typeof(byte)
                });
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("Data", new List<object>
                {
                    data,
                    typeof(byte[])
                });

            ActionService.Ntagi2cData result = this.m_provider.ExecuteNtagi2cCommand("Write", args);

            // Row 0x82 is refreshed from the sent bytes, not from a read-back.
            CardData updateItem = this.m_MifareUltralightData[startAddresss];
            byte[] updateData = new byte[] { data[0], data[1], data[2], data[3] };

            if (updateItem != null)
            {
                updateItem.Data = HexStringConverter.ByteArrayToString2(updateData, MaskType.HEX);
            }

            return result;
        }

        /// <summary>
        /// EV1-LOCKBYTE(PE2)write 
        /// </summary>
        /// <param name="arg">Parameter</param>
        /// <param name="lockBits">lockbits byte</param>
        /// <returns>Returns operation status</returns>
        public ActionService.Ntagi2cData LockBytes_WritePage226(object arg, byte[] lockBits)
        {
            byte startAddresss = 0xE2;
            // Uses the same three-byte-plus-0xBD layout as page 36; 0xE2 is page 226 in decimal.
            byte[] data = new byte[] { lockBits[0], lockBits[1], lockBits[2], 0xBD };

            ActionService.Ntagi2cData args = new ActionService.Ntagi2cData();
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("PageNo", new List<object>
                {
                    startAddresss,
                    typeof(byte)
                });
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("Data", new List<object>
                {
                    data,
                    typeof(byte[])
                });

            ActionService.Ntagi2cData result = this.m_provider.ExecuteNtagi2cCommand("Write", args);

            // Row 0xE2 shows the sent bytes whatever the status.
            CardData updateItem = this.m_MifareUltralightData[startAddresss];
            byte[] updateData = new byte[] { data[0], data[1], data[2], data[3] };

            if (updateItem != null)
            {
                updateItem.Data = HexStringConverter.ByteArrayToString2(updateData, MaskType.HEX);
            }

            return result;
        }

        /// <summary>
        /// EV1-LOCKBYTE(P40)write 
        /// </summary>
        /// <param name="arg">Parameter</param>
        /// <param name="lockBits">lockbits byte</param>
        /// <returns>Returns operation status</returns>
        public ActionService.Ntagi2cData LockBytes_WritePage40(object arg, byte[] lockBits)
        {
            byte startAddresss = 0x28;
            // Uses the same three-byte-plus-0xBD layout; 0x28 is page 40 in decimal.
            byte[] data = new byte[] { lockBits[0], lockBits[1], lockBits[2], 0xBD };

            ActionService.Ntagi2cData args = new ActionService.Ntagi2cData();
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("PageNo", new List<object>
                {
                    startAddresss,
                    typeof(byte)
                });
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("Data", new List<object>
                {
                    data,
                    typeof(byte[])
                });

            ActionService.Ntagi2cData result = this.m_provider.ExecuteNtagi2cCommand("Write", args);

            // Row 0x28 shows the sent bytes whatever the status.
            CardData updateItem = this.m_MifareUltralightData[startAddresss];
            byte[] updateData = new byte[] { data[0], data[1], data[2], data[3] };

            if (updateItem != null)
            {
                updateItem.Data = HexStringConverter.ByteArrayToString2(updateData, MaskType.HEX);
            }

            return result;
        }

        /// <summary>
        /// EV1-LOCKBYTE(P72)write 
        /// </summary>
        /// <param name="arg">Parameter</param>
        /// <param name="lockBits">lockbits byte</param>
        /// <returns>Returns operation status</returns>
        public ActionService.Ntagi2cData LockBytes_WritePage72(object arg, byte[] lockBits)
        {
            byte startAddresss = 0x48;
            // Uses the same two-byte layout as page 130, with a zero in byte 1; 0x48 is page 72 in
            // decimal.
            byte[] data = new byte[] { lockBits[0], 0x00, lockBits[1], 0xBD };

            ActionService.Ntagi2cData args = new ActionService.Ntagi2cData();
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("PageNo", new List<object>
                {
                    startAddresss,
                    typeof(byte)
                });
            ((IDictionary<string, IList<object>>)args.ArgumentMap).Add("Data", new List<object>
                {
                    data,
                    typeof(byte[])
                });

            ActionService.Ntagi2cData result = this.m_provider.ExecuteNtagi2cCommand("Write", args);

            // Row 0x48 shows the sent bytes whatever the status.
            CardData updateItem = this.m_MifareUltralightData[startAddresss];
            byte[] updateData = new byte[] { data[0], data[1], data[2], data[3] };

            if (updateItem != null)
            {
                updateItem.Data = HexStringConverter.ByteArrayToString2(updateData, MaskType.HEX);
            }

            return result;
        }

        /// <summary>
        /// Dataframe backgorund color transparent
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            // Resets row highlights before each operation, so the light gray left by a later read
            // marks only the rows it touched.
            for (int i = 0; i < 0xFF; i++)
            {
                m_MifareUltralightData[i].Color = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Set tearing event indication
        /// </summary>
        /// <param name="status">sttaus enable or disable(true or false)</param>
        private void SetTearingEventStatus(bool status)
        {
            // Collapsed rather than Hidden, so the indicator takes up no layout space while it is
            // off.
            if (status)
                TearEventVis = Visibility.Visible;
            else
                TearEventVis = Visibility.Collapsed;
        }

        /// <summary>
        /// Set signature verify status indication
        /// </summary>
        /// <param name="status">sttaus enable or disable(true or false)</param>
        private void SetSigVerifyStatus(bool status)
        {
            // Uses the same Visible or Collapsed pair, so the result panel takes no space until
            // verification shows a result.
            if (status)
                SigStatusVis = Visibility.Visible;
            else
                SigStatusVis = Visibility.Collapsed;
        }

        /// <summary>
        /// Start page indication method(Fix Bug2011)
        /// </summary>
        /// <param name="m_SelectedStartAddr">selected start page addr</param>
        private void StartPageIndication(string m_SelectedStartAddr)
        {
            byte start_block = 0x00;
            // The label is parsed as one hex byte, such as "E3". Any byte is a valid index into
            // the 256 rows, but text that does not parse throws.
            start_block = HexStringConverter.StringToByte(m_SelectedStartAddr, MaskType.HEX);
            m_MifareUltralightData[start_block].Color = Brushes.LightGray;
        }

        /// <summary>
        /// Method for set UID as NULL
        /// </summary>
        private void SetUIDasNull()
        {
            // Resets the UID size and all three UID buffers on the shared CommObjectsISO
            // singleton, which is state held outside this model.
            CommObjectsISO.Instance.uid_size = UID_SIZE.undefined;
            CommObjectsISO.Instance.m_uidFourByte = null;
            CommObjectsISO.Instance.m_uidSevenByte = null;
            CommObjectsISO.Instance.m_uidTenByte = null;
        }

        /// <summary>
        /// Clear signature
        /// </summary>
        private void Clear()
        {
            // Resets the signature, version text, password-authentication flag and shared UID.
            // m_MemorySize, m_UseCase and the grid contents stay as they are, so later reads keep
            // using the last detected size.
            this.ReadSignatureData = string.Empty;
            this.Signature = null;
            this.SetUIDasNull();
            this.m_PWD_AUTH = false;
            this.ShareVersionInfo = "";
            this.VersionInfo = null;
        }

        /// <summary>
        /// Clear the cached sinature and other data(Fix BUG1124)
        /// </summary>
        /// <param name="arg">method parameter</param>
        private void ClearULEV1Data(object arg)
        {
            // Does the same as Clear except for the UID reset, so an idle event leaves the shared
            // UID in CommObjectsISO in place.
            this.ReadSignatureData = string.Empty;
            this.Signature = null;
            this.m_PWD_AUTH = false;
            this.ShareVersionInfo = "";
            this.VersionInfo = null;
        }

        /// <summary>
        /// Clear the cached sinature(Fix BUG1016)
        /// </summary>
        /// <param name="arg">method parameter</param>
        private void ClearAll(object arg)
        {
            // Gives Clear the object parameter that the event subscriptions need; the argument
            // itself is ignored.
            this.Clear();
        }
    }
}
