/*
 * Holds the page grid and command handlers for a tag tool page that reads, writes and locks tag
 * pages, and reads, writes, locks and verifies the tag's signature through an Ulc provider. Each
 * command packs its inputs into an UlcData argument map, passes it with a command name to
 * IProvider.ExecuteUlcCommand, and copies the returned bytes back into a 256-row grid of four-byte
 * pages. A get-version call decodes the version bytes and sets the memory size and use case
 * fields, and the page read relies on that memory size to decide where a 16-byte read wraps back
 * to page 0. The signature bytes stored by the signature read are later handed to the verify
 * command together with the UID and a chosen public key. Events for profile close, RF reset,
 * request, field off and idle reset the version and signature state, and Serialize and Deserialize
 * persist four settings in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ModuleUlc.Core;
using GALRENIA.Modules.Navigator;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Collections;
using System.Reflection;
using System.IO;
using GALRENIA.Resources;
using System.Runtime.Serialization;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.ControlsAndUtilities;
namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Exposes its state as properties whose setters call Notify from BaseModel so bound views
    /// refresh, and exposes its actions as lazily built RelayCommand instances whose availability
    /// comes from the provider.
    /// </summary>
    public class UltralightNANOModel : BaseModel, IUltralightNANOModel
    {
        #region Member Variables

        /// <summary>
        /// One MFNANOData row per page address 00 to FF, built in the constructor; rows are found
        /// by their position, which equals the page number, so code that indexes by page depends on
        /// the collection keeping all 256 rows in order.
        /// </summary>
        private ObservableCollection<MFNANOData> m_MifareUltralightData;

        /// <summary>
        /// The rows currently selected in the grid; the read and write commands walk this list and
        /// issue one card command per entry, in the list's order.
        /// </summary>
        private IList m_SelectedMifareUltralightData;

        /// <summary>
        /// Candidate public keys for signature verification, as hex strings; the constructor fills
        /// it with two entries and selects the first.
        /// </summary>
        private ObservableCollection<string> m_PublicKeyList;

        /// <summary>
        /// Hex IID strings offered to the virtual card select command; the selected one is
        /// converted to bytes and sent under the "IID" key.
        /// </summary>
        private ObservableCollection<string> m_IIDList;

        /// <summary>
        /// Multi-line readable text built by the get-version command from the eight version bytes;
        /// Clear sets it to null.
        /// </summary>
        private string m_VersionInfo;

        /// <summary>
        /// The version bytes as one hex string, also used to pick m_UseCase; Clear resets it to an
        /// empty string.
        /// </summary>
        private string m_ShareVersionInfo;

        /// <summary>
        /// The 32-byte signature shown as two hex lines of 16 bytes each.
        /// </summary>
        private string m_ReadSignatureData;

        /// <summary>
        /// Hex text entered by the user and converted to bytes by the write signature command.
        /// </summary>
        private string m_WriteSignatureData;

        /// <summary>
        /// Set to "Result: PASS" or "Result: FAIL" after a verify call that returned an error
        /// message other than the missing-library one.
        /// </summary>
        private string m_VerifySigStatus;

        /// <summary>
        /// Saved and restored by Serialize and Deserialize as the last of the four persisted
        /// values.
        /// </summary>
        private int m_SelectedDataAccessIndex;

        /// <summary>
        /// Relative addresses "00" to "07" offered to the write signature command.
        /// </summary>
        private ObservableCollection<string> m_RelativeAddrList;

        private string m_SelectedRelativeAddr;

        /// <summary>
        /// Lock mode choices "00" to "02"; the selected one is sent as one byte under "LockStatus".
        /// </summary>
        private ObservableCollection<string> m_LockModeList;

        private string m_SelectedLockMode;

        private string m_PublicKeySelectedValue;

        private string m_SelectedIID;

        private ObservableCollection<string> start;

        private ObservableCollection<string> end;

        /// <summary>
        /// Command backing fields stay null until their property getter first runs; after that the
        /// same RelayCommand instance is reused.
        /// </summary>
        private RelayCommand m_Cmd_ULNANOReadCommand;

        private RelayCommand m_Cmd_ULNANOWriteCommand;

        private RelayCommand m_Cmd_ULNANO_GetVersion;

        private RelayCommand m_Cmd_ULNANOReadSignatureCommand;

        private RelayCommand m_Cmd_ULNANOWriteSignatureCommand;

        private RelayCommand m_Cmd_ULNANOLockSignatureCommand;

        private RelayCommand m_Cmd_ULNANOVerifySignatureCommand;

        private RelayCommand m_Cmd_NANOLockBytes;

        private RelayCommand m_Cmd_ULNANOVirtualCardSelectCommand;

        /// <summary>
        /// Raw signature bytes from the last successful signature read; the verify command sends
        /// them and skips the provider call while this is null.
        /// </summary>
        private byte[] m_Signature;

        /// <summary>
        /// Only the value true switches the write paths to the compatibility commands and 16-byte
        /// payloads.
        /// </summary>
        private bool? m_CompatibilityWrite = false;

        /// <summary>
        /// The Ulc provider resolved by the name "UlcProvider"; every card command in this class
        /// except the UID lookup goes through it, and it also decides whether commands can execute.
        /// </summary>
        private readonly IProvider m_provider;

        /// <summary>
        /// Used to resolve both providers and passed on to the lock bytes dialog.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Supplies the events whose subscriptions clear version and signature state.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Lock byte holders for each memory size variant; they are loaded from grid rows just
        /// before the lock bytes dialog opens and handed to it.
        /// </summary>
        [NonSerialized]
        public EV1LockBytesDataProviderMS1 ev1LockBytes_MS1;

        [NonSerialized]
        public EV1LockBytesDataProviderMS2 ev1LockBytes_MS2;

        [NonSerialized]
        public EV1LockBytesDataProviderMS3 ev1LockBytes_MS3;

        [NonSerialized]
        public EV1LockBytesDataProviderMS4 ev1LockBytes_MS4;

        [NonSerialized]
        public EV1LockBytesDataProviderMS5 ev1LockBytes_MS5;

        /// <summary>
        /// The two lock bytes of page 2 (bytes 2 and 3 of that page), passed to the lock bytes
        /// dialog.
        /// </summary>
        [NonSerialized]
        public LockByte02DataProvider lockBpage02_data;

        /// <summary>
        /// Memory size variant decoded from version byte 6; it selects the wrap page in the page
        /// read and the configuration start page in the user config read and write. Stays MS3 until
        /// a get-version call succeeds.
        /// </summary>
        public MemorySize m_MemorySize;

        /// <summary>
        /// Set from the last six version bytes by the get-version command; starts as UC6.
        /// </summary>
        public UseCase m_UseCase;

        /// <summary>
        /// A page number compared against the three pages following the read start page; with its
        /// default 0xFF the page test matches only when a read starts at page FC, FD or FE.
        /// </summary>
        public byte m_ULEV1_AUTH_DATA = 0xff;

        /// <summary>
        /// Compared with the text "1 : R/W"; only that value, together with m_PWD_AUTH being false,
        /// makes the page read wrap at m_ULEV1_AUTH_DATA.
        /// </summary>
        public string m_ULEV1_ProtVal;

        /// <summary>
        /// While false, the wrap at m_ULEV1_AUTH_DATA applies; Clear sets it back to false.
        /// </summary>
        public bool m_PWD_AUTH = false;

        /// <summary>
        /// Visibility of the tearing event indicator; collapsed by the constructor and at the start
        /// of most commands.
        /// </summary>
        [NonSerialized]
        private Visibility m_TearEventVis;

        /// <summary>
        /// Visibility of the signature verify result; made visible only after a verify call that
        /// returned a usable error message.
        /// </summary>
        [NonSerialized]
        private Visibility m_SigStatusVis;

        #endregion

        #region Public Properties

        /// <summary>
        /// Replacing the whole collection, as Deserialize does, notifies bindings; the page-indexed
        /// lookups below then work on the new collection, so it needs the same 256-row layout.
        /// </summary>
        public ObservableCollection<MFNANOData> MifareUltralightData
        {
            get
            {
                return m_MifareUltralightData;
            }
            set
            {
                m_MifareUltralightData = value;

                //  update listeners 
                Notify("MifareUltralightData");
            }
        }
        
        /// <summary>
        /// Set from the grid's multi-selection; the constructor seeds it with the first row so a
        /// command run before any selection still has a page to work on.
        /// </summary>
        public IList SelectedMifareUltralightData
        {
            get
            {
                return m_SelectedMifareUltralightData;
            }
            set
            {
                m_SelectedMifareUltralightData = value;

                if (m_SelectedMifareUltralightData.Count == 1)
                {
                    MFNANOData mufp = (MFNANOData)m_SelectedMifareUltralightData[0];

                }
                else if (m_SelectedMifareUltralightData.Count > 1)
                {
                    MFNANOData mufpStart = (MFNANOData)m_SelectedMifareUltralightData[0];
                    MFNANOData mufpEnd = (MFNANOData)m_SelectedMifareUltralightData[m_SelectedMifareUltralightData.Count - 1];
                }

                // Notify Class that this method is fired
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

        /// <summary>
        /// Kept as raw bytes so verification does not have to parse ReadSignatureData back from
        /// text.
        /// </summary>
        public byte[] Signature
        {
            get
            {
                return m_Signature;
            }
            set
            {
                m_Signature = value;
                Notify("Signature");
            }
        }

        /// <summary>
        /// Driven through SetTearingEventStatus, which maps true to Visible and false to Collapsed.
        /// </summary>
        public Visibility TearEventVis
        {
            get
            {
                return m_TearEventVis;
            }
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
            set
            {
                m_SigStatusVis = value;
                Notify("SigStatusVis");
            }
        }

        /// <summary>
        /// Built on first access and cached; CanExecuteCommand asks the provider, so all commands
        /// here are enabled or disabled together.
        /// </summary>
        public ICommand Cmd_ULNANOReadCommand
        {
            get
            {
                return m_Cmd_ULNANOReadCommand ?? (m_Cmd_ULNANOReadCommand = new RelayCommand(ExecuteCmd_ULNANOReadCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Same lazy pattern; executes the page write for each selected row.
        /// </summary>
        public ICommand Cmd_ULNANOWriteCommand
        {
            get
            {
                return m_Cmd_ULNANOWriteCommand ?? (m_Cmd_ULNANOWriteCommand = new RelayCommand(ExecuteCmd_ULNANOWriteCommand, CanExecuteCommand));
            }
        }

        public string VersionInfo
        {
            get
            {
                return m_VersionInfo;
            }
            set
            {
                m_VersionInfo = value;
                Notify("VersionInfo");
            }
        }

        public string ShareVersionInfo
        {
            get
            {
                return m_ShareVersionInfo;
            }
            set
            {
                m_ShareVersionInfo = value;
                Notify("ShareVersionInfo");
            }
        }

        public string ReadSignatureData
        {
            get
            {
                return m_ReadSignatureData;
            }
            set
            {
                m_ReadSignatureData = value;
                Notify("ReadSignatureData");
            }
        }

        public string WriteSignatureData
        {
            get
            {
                return m_WriteSignatureData;
            }
            set
            {
                m_WriteSignatureData = value;
                Notify("WriteSignatureData");
            }
        }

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

        public int SelectedDataAccessIndex
        {
            get
            {
                return m_SelectedDataAccessIndex;
            }
            set
            {
                m_SelectedDataAccessIndex = value;
                Notify("SelectedDataAccessIndex");
            }
        }

        /// <summary>
        /// Runs the get-version decode directly on the calling thread, not through the dispatcher.
        /// </summary>
        public ICommand Cmd_ULNANO_GetVersion
        {
            get
            {
                return m_Cmd_ULNANO_GetVersion ?? (m_Cmd_ULNANO_GetVersion = new RelayCommand(ExecuteCmd_ULNANO_GetVersion, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Queues the signature read that fills Signature and ReadSignatureData.
        /// </summary>
        public ICommand Cmd_ULNANOReadSignatureCommand
        {
            get
            {
                return m_Cmd_ULNANOReadSignatureCommand ?? (m_Cmd_ULNANOReadSignatureCommand = new RelayCommand(ExecuteCmd_ULNANOReadSignatureCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Queues the signature write with the selected relative address.
        /// </summary>
        public ICommand Cmd_ULNANOWriteSignatureCommand
        {
            get
            {
                return m_Cmd_ULNANOWriteSignatureCommand ?? (m_Cmd_ULNANOWriteSignatureCommand = new RelayCommand(ExecuteCmd_ULNANOWriteSignatureCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Queues the signature lock with the selected lock mode.
        /// </summary>
        public ICommand Cmd_ULNANOLockSignatureCommand
        {
            get
            {
                return m_Cmd_ULNANOLockSignatureCommand ?? (m_Cmd_ULNANOLockSignatureCommand = new RelayCommand(ExecuteCmd_ULNANOLockSignatureCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Queues verification of the stored signature against the UID and the selected public key.
        /// </summary>
        public ICommand Cmd_ULNANOVerifySignatureCommand
        {
            get
            {
                return m_Cmd_ULNANOVerifySignatureCommand ?? (m_Cmd_ULNANOVerifySignatureCommand = new RelayCommand(ExecuteCmd_ULNANOVerifySignatureCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Queues the virtual card select with the selected IID.
        /// </summary>
        public ICommand Cmd_ULNANOVirtualCardSelectCommand
        {
            get
            {
                return m_Cmd_ULNANOVirtualCardSelectCommand ?? (m_Cmd_ULNANOVirtualCardSelectCommand = new RelayCommand(ExecuteCmd_ULNANOVirtualCardSelectCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Opens the lock bytes dialog synchronously with values taken from the grid.
        /// </summary>
        public ICommand Cmd_NANOLockBytes
        {
            get
            {
                return m_Cmd_NANOLockBytes ?? (m_Cmd_NANOLockBytes = new RelayCommand(ExecuteCmd_NANOLockBytes, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Format used to parse grid data in the lock bytes command; the constructor sets HEX.
        /// </summary>
        public MaskType DataMask
        {
            get;
            set;
        }

        /// <summary>
        /// Persisted first by Serialize; true makes the page write pad each page to 16 bytes and
        /// use the compatibility write commands.
        /// </summary>
        public bool? CompatibilityWrite
        {
            get
            {
                return m_CompatibilityWrite;
            }
            set
            {
                m_CompatibilityWrite = value;
                Notify("CompatibilityWrite");
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor for the model. Will create the parameter list for UltralightNANO module.
        /// </summary>
        public UltralightNANOModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Ultralight NANO", container)
        {
            // Private Variables
            m_container = container;
            // Dependencies come from the container; the provider must be registered under
            // "UlcProvider", otherwise Resolve throws here and the model is not built.
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>("UlcProvider");
            // Each subscription runs on the UI thread and keeps a strong reference to this model.
            // Idle uses ClearULEV1Data and the others use ClearAll; both act only while the
            // navigator's module name contains "ULTRALIGHT".
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(this.ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(this.ClearULEV1Data, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(this.ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RequestAEvent>().Subscribe(this.ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(this.ClearAll, ThreadOption.UIThread, true);
            // Both indicators start collapsed.
            this.SetTearingEventStatus(false);
            this.SetSigVerifyStatus(false);

            // Create MF Data
            m_MifareUltralightData = new ObservableCollection<MFNANOData>();

            // Builds the 256 grid rows so that row i has page address i; for example i = 10
            // becomes the two-digit hex text "0A" with data "00000000" and a transparent
            // background.
            for (int i = 0; i <= 255; i++)
            {
                string c = String.Format("{0:X2}", i);
                m_MifareUltralightData.Add(
                    new MFNANOData(c, "00000000", Brushes.Transparent, false));

            }
            // Set Default Data, otherwise there will be no PageAddress and User Data
            m_SelectedMifareUltralightData = new List<MFNANOData>() { m_MifareUltralightData.First() };
            // Defaults used until a get-version call decodes the real values; with MS3 a read of
            // page E6 wraps to pages 0 to 2.
            m_MemorySize = MemorySize.MS3;
            m_UseCase = UseCase.UC6;
            m_ULEV1_AUTH_DATA = 0xff;

            //public Key
            m_PublicKeyList = new ObservableCollection<string>();
            // Two fixed public keys in hex; PublicKeySelectedValue starts as the first and is
            // converted to bytes only when verifying.
            m_PublicKeyList.Add("0490933BDCD6E99B4E255E3DA55389A827564E11718E017292FAF23226A96614B8");
            m_PublicKeyList.Add("04494E1A386D3D3CFE3DC10E5DE68A499B1C202DB5B132393E89ED19FE5BE8BC61");
            m_PublicKeySelectedValue = m_PublicKeyList.First();

            //Relative Address
            start = new ObservableCollection<string>() { "00" };
            end = new ObservableCollection<string>() { "E1" };

            // Eight relative addresses from "00" to "07"; the first is selected.
            m_RelativeAddrList = new ObservableCollection<string>();
            m_RelativeAddrList.Add("00");
            m_RelativeAddrList.Add("01");
            m_RelativeAddrList.Add("02");
            m_RelativeAddrList.Add("03");
            m_RelativeAddrList.Add("04");
            m_RelativeAddrList.Add("05");
            m_RelativeAddrList.Add("06");
            m_RelativeAddrList.Add("07");
            m_SelectedRelativeAddr = m_RelativeAddrList.First();

            //Lock Mode List
            m_LockModeList = new ObservableCollection<string>();
            // Three lock modes; the first is selected.
            m_LockModeList.Add("00");
            m_LockModeList.Add("01");
            m_LockModeList.Add("02");
            m_SelectedLockMode = m_LockModeList.First();

            //IID List
            m_IIDList = new ObservableCollection<string>();
            // Two fixed IID strings of 40 hex digits, that is 20 bytes each; the first is
            // selected.
            m_IIDList.Add("0000000000000000000000000000000000000000");
            m_IIDList.Add("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
            m_SelectedIID = m_IIDList.First();

            //EV1 NANO LockBytes
            ev1LockBytes_MS1 = new EV1LockBytesDataProviderMS1();
            // The five memory size lock byte holders are created once and reused every time the
            // lock bytes dialog opens.
            ev1LockBytes_MS2 = new EV1LockBytesDataProviderMS2();
            ev1LockBytes_MS3 = new EV1LockBytesDataProviderMS3();
            ev1LockBytes_MS4 = new EV1LockBytesDataProviderMS4();
            ev1LockBytes_MS5 = new EV1LockBytesDataProviderMS5();

            //NANO Lock Bits
            DataMask = MaskType.HEX;
            // Holder for the page 2 lock bytes, reused like the holders above.
            lockBpage02_data = new LockByte02DataProvider();
        }

        /// <summary>
        /// Implementation of the base class' Execute method.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Serializes the data into the stream via the provided formatter.
        /// </summary>
        /// <param name="stream">The stream to which the data is serialized.</param>
        /// <param name="formatter">The formatter specifying the serialization approach.</param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // The four values are written in this order and Deserialize reads them back in the
            // same order, so adding or moving a value needs the same change in both methods;
            // exceptions are rethrown unchanged to the caller.
            try
            {
                // CompatibilityWrite.Value unwraps the nullable, so a plain bool is stored.
                formatter.Serialize(stream, CompatibilityWrite.Value);
                formatter.Serialize(stream, PublicKeySelectedValue);
                formatter.Serialize(stream, MifareUltralightData);
                formatter.Serialize(stream, SelectedDataAccessIndex);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Deserializes the data from the stream via the provided formatter.
        /// </summary>
        /// <param name="stream">The stream from which the data is deserialized.</param>
        /// <param name="formatter">The formatter specifying the deserialization approach.</param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Each read casts the next object in the stream; the assignments go through the
                // property setters, so bindings are notified and the grid collection is replaced
                // by the stored one.
                CompatibilityWrite = (bool?)formatter.Deserialize(stream);
                PublicKeySelectedValue = (string)formatter.Deserialize(stream);
                MifareUltralightData = (ObservableCollection<MFNANOData>)formatter.Deserialize(stream);
                SelectedDataAccessIndex = (int)formatter.Deserialize(stream);
            }
            catch (Exception)
            {

                throw;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Shared CanExecute for every command; the result comes from the provider alone and
        /// ignores the command argument.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteUlcCommand();
        }

        /// <summary>
        /// Reads every selected page: each read returns 16 bytes that fill the selected row and the
        /// next three, with wrap handling so pages past the last page for the current memory size
        /// map back to page 0. The work is queued on the dispatcher and exceptions are shown in a
        /// message box.
        /// </summary>
        private void ExecuteCmd_ULNANOReadCommand(object arg)
        {
            // Execute Asynchonously with DispatcherPriority.Normal causes to many thread errors (must be a thread issue...)
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate()
            {
                try
                {
                    // Called synchronously first so m_MemorySize matches the present card before
                    // the wrap rules below use it; a failing version read also clears version and
                    // signature state.
                    this.ExecuteCmd_ULNANO_GetVersion(arg);


                    UlcData result;
                    byte byte_addr;
                    UlcData argument;
                    // Grid highlights and both indicators are reset before the reads, so only rows
                    // filled by this run end up gray.
                    this.DataGridBackgroundColorTransparent();
                    this.SetTearingEventStatus(false);
                    this.SetSigVerifyStatus(false);
                    // Loop over the selected Rows
                    foreach (MFNANOData selected in SelectedMifareUltralightData)
                    {
                        // Read
                        result = new UlcData();
                        // Block text is hex, for example "E4" gives page 228.
                        byte_addr = HexStringConverter.StringToByte(selected.Block, (MaskType.HEX));
                        // Each read gets a fresh UlcData holding just the page number.
                        result.ArgumentMap.Add("PageNo", new List<object>() { byte_addr, typeof(byte) });

                        argument = m_provider.ExecuteUlcCommand("ULNANO Read", result);
                        if (argument.Status == 0)
                        {
                            // Clone gives this method its own copy of the returned buffer before
                            // it is split into pages.
                            byte[] array = ((byte[])argument.ArgumentMap["Data"][0]).Clone() as byte[];

                            // The first row is looked up by its Block text ignoring case, while
                            // the next three are taken by position byte_addr + 1 to + 3, which
                            // equals their page number.
                            MFNANOData mufpToUpdate = MifareUltralightData.Where(item_to_update => item_to_update.Block.Equals(selected.Block, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            MFNANOData mufpToUpdate2 = MifareUltralightData[byte_addr + 1];
                            MFNANOData mufpToUpdate3 = MifareUltralightData[byte_addr + 2];
                            MFNANOData mufpToUpdate4 = MifareUltralightData[byte_addr + 3];
                            // Per memory size the last page is fixed (13, 28, 86, E6, 2C or 4C in
                            // hex); when the read starts at one of the last three pages, the rows
                            // past that last page are redirected to rows 0, 1 and 2. Example with
                            // MS3: a read of E5 fills E5, E6, then 00 and 01. For an undefined
                            // memory size no row is redirected.
                            switch (m_MemorySize)
                            {
                                case MemorySize.MS0:
                                    if (mufpToUpdate.Block == "13")
                                    {
                                        mufpToUpdate2 = MifareUltralightData[0];
                                        mufpToUpdate3 = MifareUltralightData[1];
                                        mufpToUpdate4 = MifareUltralightData[2];
                                    }
                                    else if (mufpToUpdate.Block == "12")
                                    {
                                        mufpToUpdate3 = MifareUltralightData[0];
                                        mufpToUpdate4 = MifareUltralightData[1];
                                    }
                                    else if (mufpToUpdate.Block == "11")
                                    {
                                        mufpToUpdate4 = MifareUltralightData[0];
                                    }
                                    break;
                                case MemorySize.MS1:
                                    if (mufpToUpdate.Block == "28")
                                    {

                                        mufpToUpdate2 = MifareUltralightData[0];
                                        mufpToUpdate3 = MifareUltralightData[1];
                                        mufpToUpdate4 = MifareUltralightData[2];
                                    }
                                    else if (mufpToUpdate.Block == "27")
                                    {

                                        mufpToUpdate3 = MifareUltralightData[0];
                                        mufpToUpdate4 = MifareUltralightData[1];
                                    }
                                    else if (mufpToUpdate.Block == "26")
                                    {

                                        mufpToUpdate4 = MifareUltralightData[0];
                                    }
                                    break;
                                case MemorySize.MS2:
                                    if (mufpToUpdate.Block == "86")
                                    {

                                        mufpToUpdate2 = MifareUltralightData[0];
                                        mufpToUpdate3 = MifareUltralightData[1];
                                        mufpToUpdate4 = MifareUltralightData[2];
                                    }
                                    else if (mufpToUpdate.Block == "85")
                                    {

                                        mufpToUpdate3 = MifareUltralightData[0];
                                        mufpToUpdate4 = MifareUltralightData[1];
                                    }
                                    else if (mufpToUpdate.Block == "84")
                                    {

                                        mufpToUpdate4 = MifareUltralightData[0];
                                    }
                                    break;
                                case MemorySize.MS3:
                                    if (mufpToUpdate.Block == "E6")
                                    {

                                        mufpToUpdate2 = MifareUltralightData[0];
                                        mufpToUpdate3 = MifareUltralightData[1];
                                        mufpToUpdate4 = MifareUltralightData[2];
                                    }
                                    else if (mufpToUpdate.Block == "E5")
                                    {

                                        mufpToUpdate3 = MifareUltralightData[0];
                                        mufpToUpdate4 = MifareUltralightData[1];
                                    }
                                    else if (mufpToUpdate.Block == "E4")
                                    {

                                        mufpToUpdate4 = MifareUltralightData[0];
                                    }
                                    break;
                                // For MS4, page 2C (hex) is treated as the last page.
                                case MemorySize.MS4:
                                    if (mufpToUpdate.Block == "2C")
                                    {

                                        mufpToUpdate2 = MifareUltralightData[0];
                                        mufpToUpdate3 = MifareUltralightData[1];
                                        mufpToUpdate4 = MifareUltralightData[2];
                                    }
                                    else if (mufpToUpdate.Block == "2B")
                                    {

                                        mufpToUpdate3 = MifareUltralightData[0];
                                        mufpToUpdate4 = MifareUltralightData[1];
                                    }
                                    else if (mufpToUpdate.Block == "2A")
                                    {

                                        mufpToUpdate4 = MifareUltralightData[0];
                                    }
                                    break;
                                // For MS5, page 4C (hex) is treated as the last page.
                                case MemorySize.MS5:
                                    if (mufpToUpdate.Block == "4C")
                                    {

                                        mufpToUpdate2 = MifareUltralightData[0];
                                        mufpToUpdate3 = MifareUltralightData[1];
                                        mufpToUpdate4 = MifareUltralightData[2];
                                    }
                                    else if (mufpToUpdate.Block == "4B")
                                    {

                                        mufpToUpdate3 = MifareUltralightData[0];
                                        mufpToUpdate4 = MifareUltralightData[1];
                                    }
                                    else if (mufpToUpdate.Block == "4A")
                                    {

                                        mufpToUpdate4 = MifareUltralightData[0];
                                    }
                                    break;
                            }

                            // A second wrap at page m_ULEV1_AUTH_DATA, checked after the size
                            // switch and able to override it: when that page lies within the next
                            // three pages, the "1 : R/W" setting is active and m_PWD_AUTH is
                            // false, the rows from that page on are redirected to rows 0, 1 and 2.
                            // Example with the value 0x10: a read of page 0E fills 0E and 0F, then
                            // rows 00 and 01.
                            if (((byte_addr + 1) == m_ULEV1_AUTH_DATA) || ((byte_addr + 2) == m_ULEV1_AUTH_DATA) || ((byte_addr + 3) == m_ULEV1_AUTH_DATA))
                            {
                                if (m_ULEV1_ProtVal == "1 : R/W" && !m_PWD_AUTH)
                                {
                                    if ((byte_addr + 1) == m_ULEV1_AUTH_DATA)
                                    {
                                        mufpToUpdate2 = MifareUltralightData[0];
                                        mufpToUpdate3 = MifareUltralightData[1];
                                        mufpToUpdate4 = MifareUltralightData[2];
                                    }
                                    else if ((byte_addr + 2) == m_ULEV1_AUTH_DATA)
                                    {
                                        mufpToUpdate3 = MifareUltralightData[0];
                                        mufpToUpdate4 = MifareUltralightData[1];
                                    }
                                    else if ((byte_addr + 3) == m_ULEV1_AUTH_DATA)
                                    {
                                        mufpToUpdate4 = MifareUltralightData[0];
                                    }
                                }
                            }
                            // Splits the 16-byte response into four pages of four bytes; the
                            // response must hold at least 16 bytes.
                            byte[] byteMufpData1 = new byte[] { array[0], array[1], array[2], array[3] };
                            byte[] byteMufpData2 = new byte[] { array[4], array[5], array[6], array[7] };
                            byte[] byteMufpData3 = new byte[] { array[8], array[9], array[10], array[11] };
                            byte[] byteMufpData4 = new byte[] { array[12], array[13], array[14], array[15] };

                            // Each target row gets its hex text and a gray background marking it
                            // as just read.
                            if (mufpToUpdate != null)
                            {
                                mufpToUpdate.Data = HexStringConverter.ByteArrayToString2(byteMufpData1, MaskType.HEX);
                                mufpToUpdate.Color = Brushes.LightGray;
                            }
                            if (mufpToUpdate2 != null)
                            {
                                mufpToUpdate2.Data = HexStringConverter.ByteArrayToString2(byteMufpData2, MaskType.HEX);
                                mufpToUpdate2.Color = Brushes.LightGray;
                            }
                            if (mufpToUpdate3 != null)
                            {
                                mufpToUpdate3.Data = HexStringConverter.ByteArrayToString2(byteMufpData3, MaskType.HEX);
                                mufpToUpdate3.Color = Brushes.LightGray;
                            }
                            if (mufpToUpdate4 != null)
                            {
                                mufpToUpdate4.Data = HexStringConverter.ByteArrayToString2(byteMufpData4, MaskType.HEX);
                                mufpToUpdate4.Color = Brushes.LightGray;
                            }
                        }
                        else
                        {
                            // A failed read clears version and signature state but leaves grid
                            // data unchanged, and the loop goes on with the next selected row.
                            Clear();
                        }


                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }));
        }

        /// <summary>
        /// Writes each selected row's Data text to its page, asking for confirmation first when the
        /// page is 2. Runs queued on the dispatcher; exceptions show a message box.
        /// </summary>
        private void ExecuteCmd_ULNANOWriteCommand(object arg)
        {
            // Execute Asynchonously with DispatcherPriority.Normal causes to many thread errors (must be a thread issue...)
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate()
            {
                try
                {
                    UlcData result;
                    this.DataGridBackgroundColorTransparent();
                    this.SetTearingEventStatus(false);
                    this.SetSigVerifyStatus(false);
                    // Loop over the selected Rows
                    foreach (MFNANOData selected in SelectedMifareUltralightData)
                    {
                        result = new UlcData();
                        byte byte_addr = HexStringConverter.StringToByte(selected.Block, (MaskType.HEX));
                        // The row text is hex, normally eight digits for one four-byte page.
                        byte[] array = HexStringConverter.StringToByteArray(selected.Data, (MaskType.HEX));

                        // With compatibility on, the page's four bytes are followed by twelve zero
                        // bytes: "11223344" plus 24 zeros gives 32 hex digits, which are copied
                        // into a 16-byte payload.
                        if ((this.CompatibilityWrite == true) && (this.CompatibilityWrite.HasValue == true))
                        {
                            string str = selected.Data + "000000000000000000000000";
                            byte[] temp_arr = HexStringConverter.StringToByteArray(str, (MaskType.HEX));
                            Array.Resize(ref array, 16);
                            Array.Copy(temp_arr, array, 16);
                        }
                        // Page 2 needs the user's Yes before anything is sent; answering No skips
                        // the page without a provider call.
                        if (byte_addr == 2)
                        {
                            // Write
                            string messageBoxText;
                            if (byte_addr == 2)
                            {
                                messageBoxText = "Do you really want to write to Page" + byte_addr + "\ncontaining static lock bits?";
                            }
                            else
                            {
                                messageBoxText = "Do you really want to write to Page" + byte_addr + "\ncontaining dynamic lock bits)?";
                            }

                            string caption = "Lock Bits Warning";
                            MessageBoxButton button = MessageBoxButton.YesNo;
                            MessageBoxImage icon = MessageBoxImage.Warning;

                            // Display message box
                            MessageBoxResult messageBoxResult = MessageBox.Show(messageBoxText, caption, button, icon);
                            if (messageBoxResult == MessageBoxResult.Yes)
                            {
                                result.ArgumentMap.Add("PageNo", new List<object>() { byte_addr, typeof(byte) });
                                result.ArgumentMap.Add("Data", new List<object>() { array, typeof(byte[]) });
                                UlcData ULNANO_wr;
                                // On page 2 the compatibility path uses the "ULNANO WriteComp"
                                // command, while other pages use "WriteComp"; without
                                // compatibility both use "Write".
                                if ((this.CompatibilityWrite == true) && (this.CompatibilityWrite.HasValue == true))
                                {
                                    ULNANO_wr = m_provider.ExecuteUlcCommand("ULNANO WriteComp", result);
                                }
                                else
                                {
                                    ULNANO_wr = m_provider.ExecuteUlcCommand("Write", result);
                                }

                                // A non-zero status clears version and signature state; the
                                // remaining selected rows are still written.
                                if (ULNANO_wr.Status != 0)
                                    Clear();
                            }
                        }
                        else
                        {
                            result.ArgumentMap.Add("PageNo", new List<object>() { byte_addr, typeof(byte) });
                            result.ArgumentMap.Add("Data", new List<object>() { array, typeof(byte[]) });
                            UlcData ULNANO_wr;
                            if ((this.CompatibilityWrite == true) && (this.CompatibilityWrite.HasValue == true))
                            {
                                ULNANO_wr = m_provider.ExecuteUlcCommand("WriteComp", result);
                            }
                            else
                            {
                                ULNANO_wr = m_provider.ExecuteUlcCommand("Write", result);
                            }

                            if (ULNANO_wr.Status != 0)
                                Clear();
                        }

                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
        }

        /// <summary>
        /// Sends the version command, formats the eight returned bytes into VersionInfo and derives
        /// m_MemorySize and m_UseCase from them. It runs on the caller's thread and is also called
        /// at the start of the page read and through EditUserConfig_ULEV1_GetVersion; on failure it
        /// calls Clear and leaves m_MemorySize unchanged.
        /// </summary>
        private void ExecuteCmd_ULNANO_GetVersion(object arg)
        {
            try
            {
                this.DataGridBackgroundColorTransparent();
                this.SetTearingEventStatus(false);
                this.SetSigVerifyStatus(false);
                UlcData result = new UlcData();

                UlcData argument = m_provider.ExecuteUlcCommand("ULNANO Get Version", result);
                // Status must be zero and a data object present; the code then reads param[0] to
                // param[7], so the response is expected to hold eight bytes.
                if (argument.Status == 0 && argument.ArgumentMap["Data"][0] != null)
                {
                    byte[] param = argument.ArgumentMap["Data"][0] as byte[];

                    StringBuilder sb = new StringBuilder();

                    sb.AppendFormat("Product Version Information\n\n");
                    // Byte 0 is shown as hex without a label.
                    sb.AppendFormat("  Fixed Value                  {0}\n", HexStringConverter.ByteToString(param[0], (MaskType.HEX)));

                    string tmpStr = HexStringConverter.ByteToString(param[1], (MaskType.HEX));
                    // Bytes 1 to 5 are shown as hex text with a label attached when the value
                    // matches a known case; unknown values stay plain hex. The converter's text is
                    // compared with strings such as "0x04", so these cases depend on ByteToString
                    // producing that prefixed format.
                    switch (tmpStr)
                    {
                        case "0x04":
                            tmpStr = "0x04: NXP Semiconductors";
                            break;
                        default:
                            break;
                    }
                    sb.AppendFormat("  Vendor ID                    {0}\n", tmpStr);


                    tmpStr = HexStringConverter.ByteToString(param[2], (MaskType.HEX));
                    switch (tmpStr)
                    {
                        case "0x03":
                            tmpStr = "0x03: MIFARE Ultralight";
                            break;
                        case "0x04":
                            tmpStr = "0x04: NTAG";
                            break;
                        default:
                            break;
                    }
                    sb.AppendFormat("  Product Type                 {0}\n", tmpStr);

                    tmpStr = HexStringConverter.ByteToString(param[3], (MaskType.HEX));
                    switch (tmpStr)
                    {
                        case "0x01":
                            tmpStr = "0x01: 17 pF";
                            break;
                        case "0x02":
                            tmpStr = "0x02: 50 pF";
                            break;
                        case "0x03":
                            tmpStr = "0x03: 17 pF, MUG UID";
                            break;
                        case "0x04":
                            tmpStr = "0x04: 50 pF, FDP";
                            break;
                        default:
                            break;
                    }
                    sb.AppendFormat("  Product subtype              {0}\n", tmpStr);

                    tmpStr = HexStringConverter.ByteToString(param[4], (MaskType.HEX));
                    switch (tmpStr)
                    {
                        case "0x00":
                            tmpStr = "0x00: EV0";
                            break;
                        case "0x01":
                            tmpStr = "0x01: EV1";
                            break;
                        case "0x02":
                            tmpStr = "0x02: Nano";
                            break;
                        default:
                            break;
                    }
                    sb.AppendFormat("  Major product version        {0}\n", tmpStr);


                    tmpStr = HexStringConverter.ByteToString(param[5], (MaskType.HEX));
                    switch (tmpStr)
                    {
                        case "0x00":
                            tmpStr = "0x00: V0";
                            break;
                        case "0x01":
                            tmpStr = "0x01: V1";
                            break;
                        case "0x02":
                            tmpStr = "0x02: V2";
                            break;
                        default:
                            // Unlike the other bytes, an unknown minor version gets a trailing
                            // colon.
                            tmpStr = tmpStr + ":";
                            break;
                    }
                    sb.AppendFormat("  Minor product version        {0}\n", tmpStr);

                    // Byte 6 both labels the storage size and sets m_MemorySize, which the page
                    // read and the user config methods depend on.
                    string m_MemSize;
                    tmpStr = HexStringConverter.ByteToString(param[6], (MaskType.HEX));
                    m_MemSize = "";
                    switch (tmpStr)
                    {
                        case "0x0B":
                            m_MemSize = "0x0B: 40 Bytes of user memory";
                            m_MemorySize = MemorySize.MS0;
                            break;
                        case "0x0E":
                            m_MemSize = "0x0E: 128 Bytes of user memory";
                            m_MemorySize = MemorySize.MS1;
                            break;
                        case "0x11":
                            m_MemSize = "0x11: 504 Bytes of user memory";
                            m_MemorySize = MemorySize.MS2;
                            // The same size byte 0x11 means MS5 when minor version byte 5 is 0x01,
                            // and MS2 otherwise.
                            if (param[5] == 0x01)
                            {
                                m_MemSize = "0x11: 272 Bytes of user memory";
                                m_MemorySize = MemorySize.MS5;
                            }

                            break;
                        case "0x13":
                            m_MemSize = "0x13: 888 Bytes of user memory";
                            m_MemorySize = MemorySize.MS3;
                            break;
                        case "0x0F":
                            m_MemSize = "0x0F: 144 Bytes of user memory";
                            m_MemorySize = MemorySize.MS4;
                            break;
                        // Any other size byte sets MemorySize.undefined, under which the page read
                        // applies no size-based wrap and the user config methods use page 0.
                        default:
                            m_MemSize = tmpStr + ": Unknown memory size";
                            m_MemorySize = MemorySize.undefined;
                            break;
                    }
                    sb.AppendFormat("  Storage size                 {0}\n", m_MemSize);

                    // Byte 7 is printed with a fixed label whatever its value.
                    sb.AppendFormat("  Communication protocol type  {0}\n", HexStringConverter.ByteToString(param[7], (MaskType.HEX)) + ": Support ISO/IEC 14443-3 Type A");

                    VersionInfo = sb.ToString();


                    string ShareVersion;
                    // The eight bytes as one hex string, kept in ShareVersionInfo and used for the
                    // use case match below.
                    ShareVersion = HexStringConverter.ByteArrayToString2(param, (MaskType.HEX));
                    ShareVersionInfo = ShareVersion;

                    string shortVERSION = null;
                    if (ShareVersion != null)
                    {
                        // Dropping the first four characters leaves twelve hex digits for bytes 2
                        // to 7 when the converter writes two digits per byte; for bytes 00 04 04
                        // 02 01 00 13 03 the remainder is "040201001303", which selects UC4. An
                        // empty string leaves shortVERSION null, and the default case applies.
                        if (ShareVersion.Length > 0)
                            shortVERSION = ShareVersion.Remove(0, 4);
                    }

                    // Strings that match no key, including text of any other length, set
                    // UseCase.undefined.
                    switch (shortVERSION)
                    {
                        case "030100000B03":
                            m_UseCase = UseCase.UC0;
                            break;
                        case "030101000B03":
                        case "030101000E03":
                        case "030201000E03":
                        case "030201000B03":
                            m_UseCase = UseCase.UC1;
                            break;
                        case "030301000B03":
                            m_UseCase = UseCase.UC2;
                            break;
                        case "040101000B03":
                        case "040101000E03":
                            m_UseCase = UseCase.UC3;
                            break;
                        case "040201000B03":
                        case "040201000F03":
                        case "040201001103":
                        case "040201001303":
                        case "040201011103":
                        case "040201000E03":
                            m_UseCase = UseCase.UC4;
                            break;
                        case "030101001103":
                        case "030201001103":
                            m_UseCase = UseCase.UC5;
                            break;
                        case "040401001303":
                        case "040401000F03":
                            m_UseCase = UseCase.UC6;
                            break;
                        default:
                            m_UseCase = UseCase.undefined;
                            break;
                    }
                }
                else
                {
                    // A failed version read clears version and signature text; m_MemorySize and
                    // m_UseCase keep their previous values.
                    Clear();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reads the tag signature, keeps the raw bytes in Signature for later verification and
        /// shows them as two hex lines. Runs queued on the dispatcher.
        /// </summary>
        private void ExecuteCmd_ULNANOReadSignatureCommand(object arg)
        {
            // Execute Asynchonously with DispatcherPriority.Normal causes to many thread errors (must be a thread issue...)
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate()
            {
                try
                {
                    this.DataGridBackgroundColorTransparent();
                    this.SetTearingEventStatus(false);
                    this.SetSigVerifyStatus(false);
                    UlcData result = new UlcData();

                    UlcData argument = m_provider.ExecuteUlcCommand("ULNANO Read Signature", result);
                    if (argument.Status == 0 && argument.ArgumentMap["Data"][0] != null)
                    {
                        // Two separate clones: one is split for display, the other is stored in
                        // Signature.
                        byte[] array = (argument.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                        Signature = (argument.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                        // Convert to String
                        byte[] byteSignatureData1 = new byte[16];
                        byte[] byteSignatureData2 = new byte[16];

                        // The first 16 bytes go to line one and bytes 16 to 31 to line two, so the
                        // response must hold at least 32 bytes; bytes beyond that are not shown.
                        Array.Copy(array, byteSignatureData1, 16);
                        Array.Copy(array, 16, byteSignatureData2, 0, 16);

                        StringBuilder strSignD = new StringBuilder();

                        strSignD.AppendFormat(HexStringConverter.ByteArrayToString2(byteSignatureData1, MaskType.HEX) + "\n");
                        strSignD.AppendFormat(HexStringConverter.ByteArrayToString2(byteSignatureData2, MaskType.HEX));

                        ReadSignatureData = strSignD.ToString();
                    }
                    else
                    {
                        // On failure Clear sets Signature to null, so a following verify call does
                        // nothing until a new read succeeds.
                        Clear();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
        }

        /// <summary>
        /// Sends the user's hex signature data and the selected relative address to the provider;
        /// the returned status is not inspected and neither the grid nor the signature state
        /// changes.
        /// </summary>
        private void ExecuteCmd_ULNANOWriteSignatureCommand(object arg)
        {
            // Execute Asynchonously with DispatcherPriority.Normal causes to many thread errors (must be a thread issue...)
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate()
            {
                try
                {
                    this.DataGridBackgroundColorTransparent();
                    this.SetTearingEventStatus(false);
                    this.SetSigVerifyStatus(false);
                    UlcData result = new UlcData();

                    // SelectedRelativeAddr is one of "00" to "07", parsed as a hex byte, so it
                    // ranges from 0 to 7.
                    byte relativeAddr = HexStringConverter.StringToByte(SelectedRelativeAddr, (MaskType.HEX));
                    // Converted from hex text; no length is enforced here.
                    byte[] writeSignatureData = HexStringConverter.StringToByteArray(WriteSignatureData, (MaskType.HEX));

                    result.ArgumentMap.Add("SignatureData", new List<object>() { writeSignatureData, typeof(byte[]) });
                    result.ArgumentMap.Add("RelativeAddress", new List<object>() { relativeAddr, typeof(byte) });

                    m_provider.ExecuteUlcCommand("ULNANO Write Signature", result);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
        }

        /// <summary>
        /// Sends the selected lock mode byte (0, 1 or 2) under "LockStatus"; the status of the call
        /// is not inspected.
        /// </summary>
        private void ExecuteCmd_ULNANOLockSignatureCommand(object arg)
        {
            // Execute Asynchonously with DispatcherPriority.Normal causes to many thread errors (must be a thread issue...)
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate()
            {
                try
                {
                    this.DataGridBackgroundColorTransparent();
                    this.SetTearingEventStatus(false);
                    this.SetSigVerifyStatus(false);
                    UlcData result = new UlcData();

                    byte byteSelectedLockMode = HexStringConverter.StringToByte(SelectedLockMode, (MaskType.HEX));

                    result.ArgumentMap.Add("LockStatus", new List<object>() { byteSelectedLockMode, typeof(byte) });

                    m_provider.ExecuteUlcCommand("ULNANO Lock Signature", result);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
        }

        /// <summary>
        /// Verifies the stored signature: gathers the UID from the ISO layer provider, the
        /// signature from the last read and the selected public key, and calls the provider only
        /// when all three are present.
        /// </summary>
        private void ExecuteCmd_ULNANOVerifySignatureCommand(object arg)
        {
            // Execute Asynchonously with DispatcherPriority.Normal causes to many thread errors (must be a thread issue...)
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate()
            {
                try
                {
                    this.DataGridBackgroundColorTransparent();
                    this.SetTearingEventStatus(false);
                    // Unlike the other commands, the signature status indicator is not collapsed
                    // here, so a previous result stays visible until this call sets a new one.
                    UlcData result = new UlcData();
                    byte[] _uid = null;
                    // The selected key's hex text is converted to bytes.
                    byte[] tagPk = HexStringConverter.StringToByteArray(PublicKeySelectedValue, (MaskType.HEX));

                    // The UID comes from a second provider, resolved by the name "Provider" from
                    // the ISO layers module anew on each call.
                    GALRENIA.Modules.ModuleISOlayers.IProvider m_Isoprovider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");

                    _uid = m_Isoprovider.SelectedUid;

                    // A null UID or signature is still added to the map with its type, so the keys
                    // exist for the check below.
                    if (_uid == null)
                    {
                        result.ArgumentMap.Add("UID", new List<object>() { null, typeof(byte[]) });
                    }
                    else
                    {
                        result.ArgumentMap.Add("UID", new List<object>() { _uid, typeof(byte[]) });
                    }
                    if (Signature == null)
                    {
                        result.ArgumentMap.Add("Signature", new List<object>() { null, typeof(byte[]) });
                    }
                    else
                    {
                        result.ArgumentMap.Add("Signature", new List<object>() { Signature, typeof(byte[]) });
                    }
                    result.ArgumentMap.Add("PublicKey", new List<object>() { tagPk, typeof(byte[]) });
                    // If any of the three values is missing, nothing is sent and no message is
                    // shown.
                    if ((Signature != null) && (tagPk != null) && (result.ArgumentMap["UID"][0] != null))
                    {
                        UlcData verifyStatus = m_provider.ExecuteUlcCommand("Verify Signature", result);
                        // A result is shown only when the provider returns an error message other
                        // than "libeay32.dll not found"; a zero status then reads as PASS and
                        // anything else as FAIL. A null error message or that exact text leads to
                        // the else branch.
                        if (verifyStatus.ErrorMessage != null && !verifyStatus.ErrorMessage.Equals("libeay32.dll not found"))
                        {
                            SetSigVerifyStatus(true);
                            if (verifyStatus.Status == 0)
                            {
                                VerifySigStatus = "Result: PASS";
                            }
                            else
                            {
                                VerifySigStatus = "Result: FAIL";
                            }
                        }
                        else
                        {
                            // Builds the expected library path from the executing assembly's code
                            // base by removing a prefix of Constants.CODE_BASE_PREFIX_LENGTH
                            // characters, then tells the user where the file should be.
                            string codeBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                            string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                            string libraryPath = appDirectory + "\\libeay32.dll";
                            MessageBox.Show(libraryPath + " not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
        }

        /// <summary>
        /// Public wrapper around the synchronous version read; calling it before the user config
        /// methods updates m_MemorySize, which picks their start page.
        /// </summary>
        public void EditUserConfig_ULEV1_GetVersion(object arg)
        {
            ExecuteCmd_ULNANO_GetVersion(arg);
        }

        /// <summary>
        /// Reads the four pages starting at the configuration start page for the current memory
        /// size and copies them into the grid. Unlike the page read command it runs on the caller's
        /// thread, uses the plain "Read" command and does no wrap handling; the provider result is
        /// returned for the caller to inspect.
        /// </summary>
        public UlcData EditUserConfig_ULEV1_Read(object arg)
        {
            DataGridBackgroundColorTransparent();
            this.SetTearingEventStatus(false);
            this.SetSigVerifyStatus(false);
            // Read
            byte byte_addr;
            // Start page per memory size in decimal: MS0 16, MS1 37, MS2 131, MS3 227, MS4 41, MS5
            // 73; undefined falls back to page 0. With MS3 the rows 227 to 230 (E3 to E6) are
            // filled.
            switch (m_MemorySize)
            {
                case MemorySize.MS0:
                    byte_addr = 16;
                    break;
                case MemorySize.MS1:
                    byte_addr = 37;
                    break;
                case MemorySize.MS2:
                    byte_addr = 131;
                    break;
                case MemorySize.MS3:
                    byte_addr = 227;
                    break;
                case MemorySize.MS4:
                    byte_addr = 41;
                    break;
                case MemorySize.MS5:
                    byte_addr = 73;
                    break;
                default:
                    byte_addr = 0x00;
                    break;
            }
            UlcData result = new UlcData();
            result.ArgumentMap.Add("PageNo", new List<object>() { byte_addr, typeof(byte) });

            UlcData argument = m_provider.ExecuteUlcCommand("Read", result);
            if (argument.Status == 0)
            {
                // Assumes at least 16 bytes of data when the status is zero.
                byte[] array = (argument.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                MFNANOData mufpToUpdate = MifareUltralightData[byte_addr];
                MFNANOData mufpToUpdate2 = MifareUltralightData[byte_addr + 1];
                MFNANOData mufpToUpdate3 = MifareUltralightData[byte_addr + 2];
                MFNANOData mufpToUpdate4 = MifareUltralightData[byte_addr + 3];

                byte[] byteMufpData1 = new byte[] { array[0], array[1], array[2], array[3] };
                byte[] byteMufpData2 = new byte[] { array[4], array[5], array[6], array[7] };
                byte[] byteMufpData3 = new byte[] { array[8], array[9], array[10], array[11] };
                byte[] byteMufpData4 = new byte[] { array[12], array[13], array[14], array[15] };

                if (mufpToUpdate != null)
                {
                    mufpToUpdate.Data = HexStringConverter.ByteArrayToString2(byteMufpData1, MaskType.HEX);
                    mufpToUpdate.Color = Brushes.LightGray;
                }
                if (mufpToUpdate2 != null)
                {
                    mufpToUpdate2.Data = HexStringConverter.ByteArrayToString2(byteMufpData2, MaskType.HEX);
                    mufpToUpdate2.Color = Brushes.LightGray;
                }
                if (mufpToUpdate3 != null)
                {
                    mufpToUpdate3.Data = HexStringConverter.ByteArrayToString2(byteMufpData3, MaskType.HEX);
                    mufpToUpdate3.Color = Brushes.LightGray;
                }
                if (mufpToUpdate4 != null)
                {
                    mufpToUpdate4.Data = HexStringConverter.ByteArrayToString2(byteMufpData4, MaskType.HEX);
                    mufpToUpdate4.Color = Brushes.LightGray;
                }
            }
            else
            {
                // On failure only version and signature state is cleared; the returned UlcData
                // still carries the failing status.
                Clear();
            }
            return argument;
        }
        /// <summary>
        /// Writes up to four consecutive configuration pages from data, starting at the same start
        /// page as EditUserConfig_ULEV1_Read, then refreshes the first two rows in the grid. uw
        /// decides which pages are left out, and the result of the last write sent is returned.
        /// </summary>
        public UlcData EditUserConfig_ULEV1_Write(object arg, byte[] data, UserConfigWrite uw)
        {
            byte byte_addr;
            switch (m_MemorySize)
            {
                case MemorySize.MS0:
                    byte_addr = 16;
                    break;
                case MemorySize.MS1:
                    byte_addr = 37;
                    break;
                case MemorySize.MS2:
                    byte_addr = 131;
                    break;
                case MemorySize.MS3:
                    byte_addr = 227;
                    break;
                case MemorySize.MS4:
                    byte_addr = 41;
                    break;
                case MemorySize.MS5:
                    byte_addr = 73;
                    break;
                default:
                    byte_addr = 0x00;
                    break;
            }
            // start_addr keeps the first page for the grid update, since byte_addr moves forward
            // in the loop.
            byte start_addr = byte_addr;
            // A single UlcData is reused for all writes; its keys are removed after each call so
            // the next Add does not find them already present.
            UlcData result = new UlcData();
            UlcData argument =null;
            // Page i takes data bytes i*4 to i*4+3, so data needs 16 bytes when all four pages are
            // written. Example with MS1 (start 37) and NO_PWD: pages 37 and 38 get bytes 0 to 7,
            // page 39 is skipped, and page 40 gets bytes 12 to 15.
            for (int i = 0; i < 4; i++)
            {
                // NO_PACK_PWD stops after the first two pages.
                if (uw == UserConfigWrite.NO_PACK_PWD)
                {
                    if (i == 2)
                        break;
                }
                // NO_PWD skips the third page but still advances the address, so the fourth write
                // lands on its own page.
                if (uw == UserConfigWrite.NO_PWD)
                {
                    if (i == 2)
                    {
                        byte_addr = (byte)(byte_addr + 1);
                        continue;
                    }
                }
                // NO_PACK writes the first three pages and stops before the fourth.
                if (uw == UserConfigWrite.NO_PACK)
                {
                    if (i == 3)
                        break;
                }

                byte[] b = new byte[4];
                Array.Copy(data, i * 4, b, 0, 4);
                result.ArgumentMap.Add("PageNo", new List<object>() { byte_addr, typeof(byte) });
                result.ArgumentMap.Add("Data", new List<object>() { b, typeof(byte[]) });
                // Each write's result replaces the previous one; statuses of earlier writes are
                // not kept, and a failing write does not stop the loop.
                argument = m_provider.ExecuteUlcCommand("Write", result);

                result.ArgumentMap.Remove("PageNo");
                result.ArgumentMap.Remove("Data");
                byte_addr = (byte)(byte_addr + 1);
            }

                // Only the first two pages are copied back into the grid, from data rather than
                // from the card and without a gray highlight; data needs at least eight bytes for
                // this step.
                MFNANOData mufpToUpdate = MifareUltralightData[start_addr];
                MFNANOData mufpToUpdate2 = MifareUltralightData[start_addr + 1];

                byte[] byteMufpData1 = new byte[] { data[0], data[1], data[2], data[3] };
                byte[] byteMufpData2 = new byte[] { data[4], data[5], data[6], data[7] };

                if (mufpToUpdate != null)
                {
                    mufpToUpdate.Data = HexStringConverter.ByteArrayToString2(byteMufpData1, MaskType.HEX);
                    mufpToUpdate2.Data = HexStringConverter.ByteArrayToString2(byteMufpData2, MaskType.HEX);
                }

            // The first loop pass sends a write in every mode, so the returned value is the last
            // write's result.
            return argument;
        }

        /// <summary>
        /// Reads the four pages starting at the chosen lock bytes page and copies them into the
        /// grid with a gray highlight; returns the provider result.
        /// </summary>
        public UlcData Ev1LockBytes_ULEV1_Read(object arg, LockBytesPage LKByte)
        {
            DataGridBackgroundColorTransparent();
            this.SetTearingEventStatus(false);
            this.SetSigVerifyStatus(false);
            //Read
            byte byte_addr;
            // Page numbers in decimal: PageX02 2, PageX24 36, PageX82 130, PageXE2 226, PageX28
            // 40, PageX48 72; any other value reads page 0.
            switch (LKByte)
            {
                case LockBytesPage.PageX02:
                    byte_addr = 2;
                    break;
                case LockBytesPage.PageX24:
                    byte_addr = 36;
                    break;
                case LockBytesPage.PageX82:
                    byte_addr = 130;
                    break;
                case LockBytesPage.PageXE2:
                    byte_addr = 226;
                    break;
                case LockBytesPage.PageX28:
                    byte_addr = 40;
                    break;
                case LockBytesPage.PageX48:
                    byte_addr = 72;
                    break;
                default:
                    byte_addr = 0x00;
                    break;
            }

            UlcData result = new UlcData();
            result.ArgumentMap.Add("PageNo", new List<object>() { byte_addr, typeof(byte) });

            // Same 16-byte layout and failure handling as EditUserConfig_ULEV1_Read.
            UlcData argument = m_provider.ExecuteUlcCommand("Read", result);
            if (argument.Status == 0)
            {
                byte[] array = (argument.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                MFNANOData mufpToUpdate = MifareUltralightData[byte_addr];
                MFNANOData mufpToUpdate2 = MifareUltralightData[byte_addr + 1];
                MFNANOData mufpToUpdate3 = MifareUltralightData[byte_addr + 2];
                MFNANOData mufpToUpdate4 = MifareUltralightData[byte_addr + 3];

                byte[] byteMufpData1 = new byte[] { array[0], array[1], array[2], array[3] };
                byte[] byteMufpData2 = new byte[] { array[4], array[5], array[6], array[7] };
                byte[] byteMufpData3 = new byte[] { array[8], array[9], array[10], array[11] };
                byte[] byteMufpData4 = new byte[] { array[12], array[13], array[14], array[15] };

                if (mufpToUpdate != null)
                {
                    mufpToUpdate.Data = HexStringConverter.ByteArrayToString2(byteMufpData1, MaskType.HEX);
                    mufpToUpdate.Color = Brushes.LightGray;
                }
                if (mufpToUpdate2 != null)
                {
                    mufpToUpdate2.Data = HexStringConverter.ByteArrayToString2(byteMufpData2, MaskType.HEX);
                    mufpToUpdate2.Color = Brushes.LightGray;
                }
                if (mufpToUpdate3 != null)
                {
                    mufpToUpdate3.Data = HexStringConverter.ByteArrayToString2(byteMufpData3, MaskType.HEX);
                    mufpToUpdate3.Color = Brushes.LightGray;
                }
                if (mufpToUpdate4 != null)
                {
                    mufpToUpdate4.Data = HexStringConverter.ByteArrayToString2(byteMufpData4, MaskType.HEX);
                    mufpToUpdate4.Color = Brushes.LightGray;
                }
            }
            else
            {
                Clear();
            }
            return argument;
        }

        /// <summary>
        /// Fills the lock byte holders from the grid's current text for pages 2, 36, 130, 226, 40
        /// and 72 and opens the lock bytes dialog with them. The values come from the grid, not
        /// from the card, so they reflect the last read or edit of those rows. It runs on the
        /// caller's thread.
        /// </summary>
        private void ExecuteCmd_NANOLockBytes(object arg)
        {
            try
            {
                this.SetTearingEventStatus(false);
                this.SetSigVerifyStatus(false);
                //Page02
                byte[] b1 = HexStringConverter.StringToByteArray(m_MifareUltralightData[2].Data, DataMask);
                //page02 was just simplified to show only relevant for the user bytes
                lockBpage02_data.val[0] = b1[2];
                // Only bytes 2 and 3 of page 2 are kept, and LockBytes_WritePage02 puts them back
                // at the same positions.
                lockBpage02_data.val[1] = b1[3];

                //MS1 Page 36
                byte[] b36 = HexStringConverter.StringToByteArray(m_MifareUltralightData[36].Data, DataMask);
                // Three bytes from page 36, matching the three lockBits that LockBytes_WritePage36
                // writes at bytes 0 to 2.
                ev1LockBytes_MS1.val[0] = b36[0];
                ev1LockBytes_MS1.val[1] = b36[1];
                ev1LockBytes_MS1.val[2] = b36[2];

                //MS2 Page 130
                byte[] b130 = HexStringConverter.StringToByteArray(m_MifareUltralightData[130].Data, DataMask);
                // Page 130 contributes bytes 0 and 2; byte 1 is skipped, mirroring
                // LockBytes_WritePage130, which writes 0x00 there.
                ev1LockBytes_MS2.val[0] = b130[0];
                ev1LockBytes_MS2.val[1] = b130[2];

                //MS3 Page 226
                byte[] b227 = HexStringConverter.StringToByteArray(m_MifareUltralightData[226].Data, DataMask);
                // Bytes 0 to 2 of row 226, written back at the same positions by
                // LockBytes_WritePage226.
                ev1LockBytes_MS3.val[0] = b227[0];
                ev1LockBytes_MS3.val[1] = b227[1];
                ev1LockBytes_MS3.val[2] = b227[2];

                //MS4 Page 40
                byte[] b40 = HexStringConverter.StringToByteArray(m_MifareUltralightData[40].Data, DataMask);
                // Page 40 bytes 0 to 2, mirrored by LockBytes_WritePage40.
                ev1LockBytes_MS4.val[0] = b40[0];
                ev1LockBytes_MS4.val[1] = b40[1];
                ev1LockBytes_MS4.val[2] = b40[2];

                //MS5 Page 72
                byte[] b72 = HexStringConverter.StringToByteArray(m_MifareUltralightData[72].Data, DataMask);
                // Page 72 bytes 0 and 2, mirrored by LockBytes_WritePage72, which puts 0x00 in
                // byte 1.
                ev1LockBytes_MS5.val[0] = b72[0];
                ev1LockBytes_MS5.val[1] = b72[2];

                // The dialog gets the same holder instances this model keeps in its fields, plus
                // the container and a window name.
                EV1LockBytes evLb = new EV1LockBytes(m_container, lockBpage02_data, ev1LockBytes_MS1, ev1LockBytes_MS2, ev1LockBytes_MS3, ev1LockBytes_MS4, ev1LockBytes_MS5, WindowName.ULEV1Page);
                // Owning the dialog by the main window keeps it above that window.
                evLb.Owner = Application.Current.MainWindow;

                // If a row holds fewer bytes than indexed above, the resulting exception is caught
                // and its message shown.
                evLb.ShowEV1LockBytes();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sends the selected IID as bytes under "IID"; the provider result is not inspected.
        /// </summary>
        private void ExecuteCmd_ULNANOVirtualCardSelectCommand(object arg)
        {
            // Execute Asynchonously with DispatcherPriority.Normal causes to many thread errors (must be a thread issue...)
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate()
            {
                try
                {
                    this.DataGridBackgroundColorTransparent();
                    this.SetTearingEventStatus(false);
                    this.SetSigVerifyStatus(false);
                    UlcData result = new UlcData();

                    // The preset entries are 40 hex digits, giving 20 bytes.
                    byte[] _IID = HexStringConverter.StringToByteArray(SelectedIID, (MaskType.HEX));


                    result.ArgumentMap.Add("IID", new List<object>() { _IID, typeof(byte[]) });


                    m_provider.ExecuteUlcCommand("ULNANO Virtual Card Select", result);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
        }

        /// <summary>
        /// Writes the two lock bits into bytes 2 and 3 of page 2 with zeros in bytes 0 and 1, then
        /// copies the sent bytes into grid row 2 whether or not the write succeeded; the provider
        /// result is returned to the caller. lockBits needs at least two bytes.
        /// </summary>
        public UlcData LockBytes_WritePage02(object arg, byte[] lockBits) //PageAddress 2
        {
            byte byte_addr = 2;
            // Example: lockBits {0x12, 0x34} gives the page bytes 00 00 12 34.
            byte[] b = new byte[]{ 0x00, 0x00, lockBits[0], lockBits[1]};
            
            UlcData result = new UlcData();
            result.ArgumentMap.Add("PageNo", new List<object>() { byte_addr, typeof(byte) });
            result.ArgumentMap.Add("Data", new List<object>() { b, typeof(byte[]) });
            UlcData argument = m_provider.ExecuteUlcCommand("Write", result);

            // Row 2 is updated from the bytes sent, not read back, and its highlight is left as it
            // is.
            MFNANOData mufpToUpdate = MifareUltralightData[byte_addr];
            byte[] byteMufpData = new byte[] { b[0], b[1], b[2], b[3] };

            if (mufpToUpdate != null)
            {
                mufpToUpdate.Data = HexStringConverter.ByteArrayToString2(byteMufpData, MaskType.HEX);
            }
            return argument;
        }

        /// <summary>
        /// Writes three lock bytes plus a fixed fourth byte 0xBD to page 36 and mirrors the sent
        /// bytes in grid row 36 regardless of status. Example: {01, 02, 03} gives 01 02 03 BD.
        /// </summary>
        public UlcData LockBytes_WritePage36(object arg, byte[] lockBits) //PageAddress 36
        {
            byte byte_addr = 36;
            byte[] b = new byte[] { lockBits[0], lockBits[1], lockBits[2], 0xBD };
            
            UlcData result = new UlcData();
            result.ArgumentMap.Add("PageNo", new List<object>() { byte_addr, typeof(byte) });
            result.ArgumentMap.Add("Data", new List<object>() { b, typeof(byte[]) });
            UlcData argument = m_provider.ExecuteUlcCommand("Write", result);

            MFNANOData mufpToUpdate = MifareUltralightData[byte_addr];
            byte[] byteMufpData = new byte[] { b[0], b[1], b[2], b[3] };

            if (mufpToUpdate != null)
            {
                mufpToUpdate.Data = HexStringConverter.ByteArrayToString2(byteMufpData, MaskType.HEX);
            }
            return argument;
        }

        /// <summary>
        /// Page 130 takes lockBits[0] in byte 0 and lockBits[1] in byte 2, with 0x00 in byte 1 and
        /// 0xBD in byte 3; the grid row is updated from these bytes whatever the status.
        /// </summary>
        public UlcData LockBytes_WritePage130(object arg, byte[] lockBits) //PageAddress 130
        {
            byte byte_addr = 130;
            byte[] b = new byte[] { lockBits[0], 0x00, lockBits[1], 0xBD };
            
            UlcData result = new UlcData();
            result.ArgumentMap.Add("PageNo", new List<object>() { byte_addr, typeof(byte) });
            result.ArgumentMap.Add("Data", new List<object>() { b, typeof(byte[]) });
            UlcData argument = m_provider.ExecuteUlcCommand("Write", result);

            MFNANOData mufpToUpdate = MifareUltralightData[byte_addr];
            byte[] byteMufpData = new byte[] { b[0], b[1], b[2], b[3] };

            if (mufpToUpdate != null)
            {
                mufpToUpdate.Data = HexStringConverter.ByteArrayToString2(byteMufpData, MaskType.HEX);
            }
            return argument;
        }

        /// <summary>
        /// Same layout as page 36, three lock bytes plus 0xBD, written to page 226 and mirrored in
        /// row 226.
        /// </summary>
        public UlcData LockBytes_WritePage226(object arg, byte[] lockBits) //PageAddress 226
        {
            byte byte_addr = 226;
            byte[] b = new byte[] { lockBits[0], lockBits[1], lockBits[2], 0xBD };
            
            UlcData result = new UlcData();
            result.ArgumentMap.Add("PageNo", new List<object>() { byte_addr, typeof(byte) });
            result.ArgumentMap.Add("Data", new List<object>() { b, typeof(byte[]) });
            UlcData argument = m_provider.ExecuteUlcCommand("Write", result);

            MFNANOData mufpToUpdate = MifareUltralightData[byte_addr];
            byte[] byteMufpData = new byte[] { b[0], b[1], b[2], b[3] };

            if (mufpToUpdate != null)
            {
                mufpToUpdate.Data = HexStringConverter.ByteArrayToString2(byteMufpData, MaskType.HEX);
            }
            return argument;
        }

        /// <summary>
        /// Same three-byte layout for page 40, mirrored in row 40.
        /// </summary>
        public UlcData LockBytes_WritePage40(object arg, byte[] lockBits) //PageAddress 40
        {
            byte byte_addr = 40;
            byte[] b = new byte[] { lockBits[0], lockBits[1], lockBits[2], 0xBD };
            
            UlcData result = new UlcData();
            result.ArgumentMap.Add("PageNo", new List<object>() { byte_addr, typeof(byte) });
            result.ArgumentMap.Add("Data", new List<object>() { b, typeof(byte[]) });
            UlcData argument = m_provider.ExecuteUlcCommand("Write", result);

            MFNANOData mufpToUpdate = MifareUltralightData[byte_addr];
            byte[] byteMufpData = new byte[] { b[0], b[1], b[2], b[3] };

            if (mufpToUpdate != null)
            {
                mufpToUpdate.Data = HexStringConverter.ByteArrayToString2(byteMufpData, MaskType.HEX);
            }
            return argument;
        }

        /// <summary>
        /// Same two-byte layout as page 130, used for page 72: bytes 0 and 2 come from lockBits,
        /// with 0x00 and 0xBD in the other two.
        /// </summary>
        public UlcData LockBytes_WritePage72(object arg, byte[] lockBits) //PageAddress 72
        {
            byte byte_addr = 72;
            byte[] b = new byte[] { lockBits[0], 0x00, lockBits[1], 0xBD };
            
            UlcData result = new UlcData();
            result.ArgumentMap.Add("PageNo", new List<object>() { byte_addr, typeof(byte) });
            result.ArgumentMap.Add("Data", new List<object>() { b, typeof(byte[]) });
            UlcData argument = m_provider.ExecuteUlcCommand("Write", result);

            MFNANOData mufpToUpdate = MifareUltralightData[byte_addr];
            byte[] byteMufpData = new byte[] { b[0], b[1], b[2], b[3] };

            if (mufpToUpdate != null)
            {
                mufpToUpdate.Data = HexStringConverter.ByteArrayToString2(byteMufpData, MaskType.HEX);
            }
            return argument;
        }

        /// <summary>
        /// Clears every row's highlight; commands call this before reading so only the rows they
        /// fill turn gray.
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            for (int i = 0; i < m_MifareUltralightData.Count; i++)
            {
                m_MifareUltralightData[i].Color = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Maps true to Visible and false to Collapsed for the tearing indicator.
        /// </summary>
        private void SetTearingEventStatus(bool status)
        {
            if (status)
            {
                TearEventVis = Visibility.Visible;
            }
            else
            {
                TearEventVis = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same mapping for the signature result indicator; the verify command is the only caller
        /// here that passes true.
        /// </summary>
        private void SetSigVerifyStatus(bool status)
        {
            if (status)
            {
                SigStatusVis = Visibility.Visible;
            }
            else
            {
                SigStatusVis = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Marks one page row gray from its hex address text, for example "1A" highlights row 26;
        /// the row index equals the page number.
        /// </summary>
        void StartPageIndication(string m_SelectedStartAddr)
        {
            byte byte_addr = 0;

            byte_addr = HexStringConverter.StringToByte(m_SelectedStartAddr, (MaskType.HEX));

            m_MifareUltralightData[byte_addr].Color = Brushes.LightGray;
        }

        /// <summary>
        /// Resets version, signature and password state but leaves grid data, memory size and use
        /// case as they are.
        /// </summary>
        private void Clear()
        {
            ReadSignatureData = string.Empty;
            Signature = null;
            m_PWD_AUTH = false;
            ShareVersionInfo = "";
            VersionInfo = null;
        }

        /// <summary>
        /// Handler for the idle event; makes the same resets as Clear, applied only while the
        /// navigator's module name contains "ULTRALIGHT" in any letter case.
        /// </summary>
        private void ClearULEV1Data(object arg)
        {
            if (NavigatorModule.moduleName != null)
            {
                if (NavigatorModule.moduleName.ToUpper().Contains("ULTRALIGHT"))
                {
                    ReadSignatureData = string.Empty;
                    Signature = null;
                    m_PWD_AUTH = false;
                    ShareVersionInfo = "";
                    VersionInfo = null;
                }
            }
        }

        /// <summary>
        /// Handler for the close, reset, request and field off events; calls Clear under the same
        /// module name check, so events raised while other modules are active leave this state
        /// untouched.
        /// </summary>
        private void ClearAll(object arg)
        {
            if (NavigatorModule.moduleName != null)
            {
                if (NavigatorModule.moduleName.ToUpper().Contains("ULTRALIGHT"))
                {
                    this.Clear();
                }
            }
        }
        #endregion
    }
}
