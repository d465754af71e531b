/*
 * Serves as the view model for an Ultralight EV1 tag page. It keeps a 256-row grid of four-byte
 * pages along with password rows, counter choices, key-store settings and address choices. Each
 * bound command becomes a named request in an UlcData argument map, which is passed to the
 * provider resolved as "UlcProvider". Most commands queue their work on the dispatcher and first
 * clear the row highlights and status indicators. They then copy the returned bytes into grid rows
 * painted light gray, or call Clear when the status is not ERROR_OK. Get Version sets the shared
 * memory-size and use-case fields that the page read and the user-configuration helpers use to
 * pick pages, while password authentication sets the flag the page read checks for protected
 * pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleMfp.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Notify and Dispatcher are not declared in this class, so they come from BaseModel. The base
    /// constructor receives the display name "Ultralight EV1" and the container. Serialize,
    /// Deserialize and Execute override members of that base.
    /// </summary>
    public class UltralightEV1Model : BaseModel, IUltralightEV1Model
    {
      
        #region Fields

        /// <summary>
        /// Backing value for CurrentKeyType. It starts at 0, and the getter forces it to 1 whenever
        /// the profile's SamReaderFlag is 1.
        /// </summary>
        int m_currentKeyType = 0;
        /// <summary>
        /// These nullable flags are always tested with "== true", so null behaves like false
        /// everywhere in this class. The software key store is on by default and the hardware store
        /// is off.
        /// </summary>
        private bool? m_DiversifyAuth = false;
        private bool? m_HWKeyStore = false;
        private bool? m_SWKeyStore = true;
        private bool? m_CompatibilityWrite = false;
        /// <summary>
        /// Holds the diversification inputs offered. Only the selected entry is used, and only
        /// while DiversifyAuth is true.
        /// </summary>
        private ObservableCollection<String> m_DivInputList;
        private String m_SelectedDivInput;

        /// <summary>
        /// Mask used to parse SelectedDivInput into bytes during password authentication; the
        /// constructor sets it to hexadecimal.
        /// </summary>
        public MaskType DivInputMask { get; set; }

        /// <summary>
        /// One row per page address, 00 to FF. Each row's list position equals its page number, and
        /// every reader and writer below relies on that when it indexes this collection with a page
        /// byte.
        /// </summary>
        private ObservableCollection<MF0EV1Data> m_MifareUltralightData;
        /// <summary>
        /// Rows currently selected in the grid. Read and Write loop over this list, and its setter
        /// copies the first and last block into the read-range addresses.
        /// </summary>
        private IList m_SelectedMifareUltralightData;

        /// <summary>
        /// Five stored password rows. Authentication with the software key store sends only the
        /// first selected row.
        /// </summary>
        private ObservableCollection<MF0EV1Passwd> m_MifareUltralightPasswd;
        private IList m_SelectedMifareUltralightPasswd;

        /// <summary>
        /// Counter choices 00, 01 and 02, each mapped to the byte sent as the Counter argument.
        /// </summary>
        private Dictionary<String, Byte> m_Counter;
        private KeyValuePair<String, Byte> m_SelectedCounter;

        /// <summary>
        /// Built on first access by ChangeRadioButtonSelectionCommand. Unlike the tag commands, it
        /// is created without a can-execute check.
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionCommand;

        /// <summary>
        /// Maps two-character hex labels to hardware key numbers 0x00 to 0x7F.
        /// </summary>
        private Dictionary<String, Byte> m_KeyNumbers = null;
        private KeyValuePair<String, Byte> m_SelectedKeyNumber;

        /// <summary>
        /// Maps two-character hex labels to key versions 0x00 to 0xFF.
        /// </summary>
        private Dictionary<String, Byte> m_KeyVersion = null;
        private KeyValuePair<String, Byte> m_SelectedKeyVersion;

        /// <summary>
        /// Shared backing lists for the start and end address choices. The address setters append
        /// any value not already present and never remove one, so these lists only grow during a
        /// session.
        /// </summary>
        private ObservableCollection<string> start;
        private ObservableCollection<string> end;

        /// <summary>
        /// Each command field stays null until its property is first read. From then on the same
        /// RelayCommand instance is returned.
        /// </summary>
        private RelayCommand m_Cmd_ULEV1ReadCommand;
        private RelayCommand m_Cmd_ULEV1WriteCommand;
        private RelayCommand m_Cmd_ULEV1PasswdAuthCommand;
        private RelayCommand m_Cmd_ULEV1_IncrementCntrCommand;
        private RelayCommand m_Cmd_ULEV1_ReadCntrCommand;
        private RelayCommand m_Cmd_ULEV1_CheckTearingEvent;
        private RelayCommand m_Cmd_ULEV1_GetVersion;
        private RelayCommand m_Cmd_ULEV1FastReadCommand;
        private RelayCommand m_Cmd_ULEV1ReadSignatureCommand;
        private RelayCommand m_Cmd_ULEV1VerifySignatureCommand;
        private RelayCommand m_Cmd_EditUserConfiguration;
        private RelayCommand m_Cmd_EV1LockBytes;

        /// <summary>
        /// Tag-command provider resolved by name in the constructor. Every tag operation and every
        /// can-execute check in this class goes through it.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        
        #endregion

        #region Constructor

        /// <summary>
        /// Resolves the provider and subscribes to the reset events first. It then builds every
        /// lookup list and gives each one a selected first entry, so every choice starts with a
        /// selection before any binding reads it.
        /// </summary>
        public UltralightEV1Model(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Ultralight EV1", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Resolved by the name "UlcProvider". The ISO-layer provider that supplies the UID is
            // resolved separately, inside Verify Signature.
            m_provider = m_container.Resolve<IProvider>("UlcProvider");
            
            // The third argument keeps a strong subscription, and delivery happens on the UI
            // thread. Profile close, RF reset, request A and field off all run ClearAll, while
            // idle activation runs ClearULEV1Data. Both act only when the navigator's current
            // module name contains ULTRALIGHT.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(ClearULEV1Data, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RequestAEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);

            // Hide the tearing and signature result indicators until a command explicitly shows
            // them.
            SetTearingEventStatus(false);
            SetSigVerifyStatus(false);

            //KeyNumber
            m_KeyNumbers = new Dictionary<String, Byte>();

            // Covers 0x00 to 0x7F inclusive, which gives 128 entries labelled "00" to "7F".
            for (int i = 0; i <= 0x7F; i++)
            {
                m_KeyNumbers.Add(string.Format("{0:X2}", i), (Byte)i);
            }
            // Selects the entry added first, "00". The field is assigned directly, so no change
            // notification is raised during construction.
            m_SelectedKeyNumber = m_KeyNumbers.First();

            //KeyVersion
            m_KeyVersion = new Dictionary<String, Byte>();

            // Covers 0x00 to 0xFF inclusive, which gives 256 entries labelled "00" to "FF".
            for (int i = 0; i <= 0xFF; i++)
            {
                m_KeyVersion.Add(string.Format("{0:X2}", i), (Byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersion.First();

            //Mifare Ultralight data
            m_MifareUltralightData = new ObservableCollection<MF0EV1Data>();

            // Builds 256 rows with blocks "00" to "FF", data "00000000" and a transparent
            // background. Because rows are added in order, row i has block i, and that is what
            // makes indexing by page byte work.
            for (int i = 0; i <= 0xFF; i++)
            {
                String blockid = String.Format("{0:X2}", i);
                m_MifareUltralightData.Add(new MF0EV1Data(blockid, "00000000", Brushes.Transparent, false));
            }

            // Assigned to the field rather than through the setter. The setter would update the
            // start and end lists, and those lists do not exist yet at this point in the
            // constructor.
            m_SelectedMifareUltralightData = new List<MF0EV1Data>() { m_MifareUltralightData.First() };

            //Mifare Ultralight passwd
            m_MifareUltralightPasswd = new ObservableCollection<MF0EV1Passwd>();

            // Five password rows with ids "1" to "5" and placeholder password and description
            // text.
            for (int i = 1; i <= 5; i++)
            {
                String blockid = i.ToString();
                String passwd = String.Format("00000000");
                String discript = String.Format("Description");
                m_MifareUltralightPasswd.Add(new MF0EV1Passwd(blockid, passwd, discript));
            }

            m_SelectedMifareUltralightPasswd = new List<MF0EV1Passwd>() { m_MifareUltralightPasswd.First() };

            //Counter
            m_Counter = new Dictionary<string, byte>();

            // Three counter entries, 00 to 02.
            for (int i = 0; i <= 0x02; i++)
            {
                m_Counter.Add(string.Format("{0:X2}", i), (Byte)i);
            }
            m_SelectedCounter = m_Counter.First();

            // These defaults hold until Get Version reports the actual tag. MS3 decides which rows
            // wrap in Read and which page the user-configuration helpers start from.
            m_MemorySize = MemorySize.MS3;
            m_UseCase = UseCase.UC6;

            // Page at which protection is taken to start. Read redirects rows only when page+1,
            // page+2 or page+3 equals this value; with 0xFF that can happen only for reads
            // starting at FC, FD or FE.
            m_ULEV1_AUTH_DATA = 0xFF;

            //Increment Value
            m_IncrValueList = new ObservableCollection<string>() { "1" };
            m_IncrSelectedValue = m_IncrValueList.First();

            //Public Keys
            m_PublicKeyList = new ObservableCollection<string>() { "0490933BDCD6E99B4E255E3DA55389A827564E11718E017292FAF23226A96614B8" };
            m_PublicKeySelectedValue = m_PublicKeyList.First();

            //Read
            start = new ObservableCollection<string>() { "00" };
            end = new ObservableCollection<string>() { "E1" };

            // m_StartAddrList starts as a separate copy of start. The first assignment through
            // SelectedStartAddr replaces it with the start instance, and both stay the same object
            // from then on.
            m_StartAddrList =new ObservableCollection<string>(start);
            // Assigned to the field, so the setter's list bookkeeping does not run for the initial
            // value.
            m_SelectedStartAddr = m_StartAddrList.First();

            m_EndAddrList = new ObservableCollection<string>(end);
            m_SelectedEndAddr = m_EndAddrList.First();

            // One lock-byte holder per memory size, plus one for page 02. ExecuteCmd_EV1LockBytes
            // refills them from the grid text each time before it opens the lock-byte dialog.
            ev1LockBytes_MS1 = new EV1LockBytesDataProviderMS1();
            ev1LockBytes_MS2 = new EV1LockBytesDataProviderMS2();
            ev1LockBytes_MS3 = new EV1LockBytesDataProviderMS3();
            ev1LockBytes_MS4 = new EV1LockBytesDataProviderMS4();
            ev1LockBytes_MS5 = new EV1LockBytesDataProviderMS5();
            // Mask used when the lock-byte command parses grid row text back into bytes.
            DataMask = MaskType.Hexadecimal;

            lockBpage02_data = new LockByte02DataProvider();

            DivInputMask = MaskType.Hexadecimal;
            // Default diversification input, parsed with DivInputMask when diversification is
            // switched on.
            m_DivInputList = new ObservableCollection<string>() { "0x00000000000000000000000000000000000000000000000000000000000000" };
            m_SelectedDivInput = m_DivInputList.First();
        }

        #endregion

        #region Public Properties

        //NTAG HW Key Store
        public bool? HWKeyStore
        {
            // Read by password authentication. True sends key number, key version and option 1 or
            // 2; false or null sends the first selected password row instead. The radio-button
            // command keeps this flag opposite to SWKeyStore.
            get { return m_HWKeyStore; }
            set
            {
                m_HWKeyStore = value;
                Notify("HWKeyStore");
            }
        }

        // NTAG SW Key Store
        public bool? SWKeyStore
        {
            // Changed here and by the radio-button command only. The authentication path decides
            // by HWKeyStore alone and never reads this flag.
            get { return m_SWKeyStore; }
            set
            {
                m_SWKeyStore = value;
                Notify("SWKeyStore");
            }
        }

        // KeyNumber
        public Dictionary<String, Byte> KeyNumbers
        {
            get
            {
                return m_KeyNumbers;
            }
        }

        public KeyValuePair<String, Byte> SelectedKeyNumber
        {
            // Its byte is sent as KeyNo only on the hardware key-store path; the software path
            // sends KeyNo as 0.
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        // KeyVersion
        public Dictionary<String, Byte> KeyVersion
        {
            get
            {
                return m_KeyVersion;
            }
        }

        public KeyValuePair<String, Byte> SelectedKeyVersion
        {
            // Its byte is sent as KeyVersion only on the hardware key-store path; the software
            // path sends 0.
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        public bool? DiversifyAuth
        {
            // When true, SelectedDivInput is parsed before authentication. With the hardware store
            // the parsed bytes are sent as DivInput with option 2; with the software store they
            // are parsed but never added to the request.
            get { return m_DiversifyAuth; }
            set
            {
                m_DiversifyAuth = value;
                Notify("DiversifyAuth");
            }
        }

        public String SelectedDivInput
        {
            // Parsed with DivInputMask, not with a fixed hexadecimal mask.
            get
            {
                return m_SelectedDivInput;
            }
            set
            {
                m_SelectedDivInput = value;
                Notify("SelectedDivInput");
            }
        }

        public ObservableCollection<MF0EV1Data> MifareUltralightData
        {
            // Deserialize replaces this collection wholesale. Code below indexes it by page
            // number, so any replacement must keep one row per page in page order.
            get { return m_MifareUltralightData; }
            set
            {
                m_MifareUltralightData = value;
                Notify("MifareUltralightData");
            }
        }

        public IList SelectedMifareUltralightData
        {
            get { return m_SelectedMifareUltralightData; }
            set
            {
                m_SelectedMifareUltralightData = value;

                // Keeps the read range in step with the grid selection. A single row sets both
                // addresses to its block. Several rows take the first and last items in selection
                // order, which need not be the lowest and highest pages. An empty list leaves both
                // addresses unchanged.
                if (m_SelectedMifareUltralightData.Count == 1)
                {
                    // Example: selecting only row 1A sets both addresses to "1A", and each address
                    // setter appends "1A" to its list if it is missing.
                    var temp = (MF0EV1Data)m_SelectedMifareUltralightData[0];
                    SelectedStartAddr = temp.Block;
                    SelectedEndAddr = temp.Block;
                }
                else if (m_SelectedMifareUltralightData.Count > 1)
                {
                    var temp1 = (MF0EV1Data)m_SelectedMifareUltralightData[0];
                    // Uses the last item in the list. Selecting 04 and then 07 gives start 04 and
                    // end 07, which Fast Read turns into four pages.
                    var temp2 = (MF0EV1Data)m_SelectedMifareUltralightData[m_SelectedMifareUltralightData.Count - 1];
                    SelectedStartAddr = temp1.Block;
                    SelectedEndAddr = temp2.Block;
                }

                Notify("SelectedMifareUltralightData");
            }
        }

        public ObservableCollection<MF0EV1Passwd> MifareUltralightPasswd
        {
            get { return m_MifareUltralightPasswd; }
            set
            {
                m_MifareUltralightPasswd = value;
                Notify("MifareUltralightPasswd");
            }
        }

        public IList SelectedMifareUltralightPasswd
        {
            get { return m_SelectedMifareUltralightPasswd; }
            set
            {
                // Authentication reads only the first item of this list.
                m_SelectedMifareUltralightPasswd = value;
                Notify("SelectedMifareUltralightPasswd");
            }
        }

        //counter
        public Dictionary<String, Byte> Counter
        {
            get
            {
                return m_Counter;
            }
        }

        public KeyValuePair<String, Byte> SelectedCounter
        {
            get { return m_SelectedCounter; }
            set
            {
                // The same counter choice drives Increment Counter, Read Counter and Check Tearing
                // Event.
                m_SelectedCounter = value;
                Notify("SelectedCounter");
            }
        }


        //Increment Value
        private ObservableCollection<string> m_IncrValueList;
        public ObservableCollection<string> IncrValueList
        {
            get
            {
                return m_IncrValueList;
            }
            set
            {
                m_IncrValueList = value;
                Notify("IncrValueList");
            }
        }

        private String m_IncrSelectedValue;
        public String IncrSelectedValue
        {
            // Parsed as a decimal number (MaskType.Number) and sent as four little-endian bytes by
            // Increment Counter.
            get
            {
                return m_IncrSelectedValue;
            }
            set
            {
                m_IncrSelectedValue = value;
                Notify("IncrSelectedValue");
            }
        }

        //Public Keys
        private ObservableCollection<string> m_PublicKeyList = null;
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
        private String m_PublicKeySelectedValue;
        public String PublicKeySelectedValue
        {
            // Parsed as hexadecimal into the PublicKey argument when Verify Signature runs.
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

        //Read Start Address
        private ObservableCollection<string> m_StartAddrList;
        public ObservableCollection<string> StartAddrList
        {
            get
            {
                return m_StartAddrList;
            }
            set
            {
                m_StartAddrList = value;
                Notify("StartAddrList");
            }
        }

        private String m_SelectedStartAddr;
        public String SelectedStartAddr
        {
            get
            {
                return m_SelectedStartAddr;
            }
            set
            {
                // The value is stored first, because the lookup below reads it back through the
                // getter.
                m_SelectedStartAddr = value;

                string addr = SelectedStartAddr;
                bool flag = false;
                // Linear, case-sensitive search. String.Equals compares ordinally, so "e1" and
                // "E1" count as different values and both end up listed.
                for (int i = 0; i < start.Count; i++)
                {
                    if (String.Equals(addr, start[i]))
                    {
                        // Reassigning the same collection still raises StartAddrList. On the first
                        // call it also replaces the copy made in the constructor with the shared
                        // start list.
                        StartAddrList = start;
                        flag = true;
                        break;
                    }

                }
                if (!flag)
                {
                    // An unknown address is appended; for example, selecting row 1A adds "1A"
                    // after "00". Entries are never removed, so the list keeps every address ever
                    // chosen.
                    start.Add(addr);
                    StartAddrList = start;
                }

                Notify("SelectedStartAddr");
            }
        }

        //Read End Address
        private ObservableCollection<string> m_EndAddrList;
        public ObservableCollection<string> EndAddrList
        {
            get
            {
                return m_EndAddrList;
            }
            set
            {
                m_EndAddrList = value;
                Notify("EndAddrList");
            }
        }

        private String m_SelectedEndAddr;
        public String SelectedEndAddr
        {
            get
            {
                return m_SelectedEndAddr;
            }
            set
            {
                m_SelectedEndAddr = value;
                // Same bookkeeping as SelectedStartAddr, applied to the shared end list. An
                // unmatched value such as "07" is appended after "E1".
                string addr = SelectedEndAddr;
                bool flag = false;
                for (int i = 0; i < end.Count; i++)
                {
                    if (String.Equals(addr, end[i]))
                    {
                        EndAddrList = end;
                        flag = true;
                        break;
                    }

                }
                if (!flag)
                {
                    end.Add(addr);
                    EndAddrList = end;
                }
                Notify("SelectedEndAddr");
            }
        }

        private byte[] m_Signature;
        public byte[] Signature
        {
            // Set only by Read Signature and cleared by Clear. Verify Signature skips the provider
            // call while this is null, so a signature has to be read again after any clear or
            // reset event.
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

        [NonSerialized]
        private Visibility m_TearEventVis;
        /// <summary>
        /// Shown only after Check Tearing Event receives text other than "BD". Every other tag
        /// command collapses it at its start.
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

        [NonSerialized]
        private Visibility m_SigStatusVis;
        /// <summary>
        /// Made visible only when Verify Signature gets back an error message other than the
        /// missing-library text.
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

        public string ULEV1_Pack
        {
            // Hex text of the PACK bytes returned by a successful password authentication; Clear
            // empties it.
            get
            {
                return m_ULEV1_Pack;
            }
            set
            {
                m_ULEV1_Pack = value;
                Notify("ULEV1_Pack");
            }
        }

        public string ULEV1_ReadCntr
        {
            // Decimal text from Read Counter. It is saved and restored with the profile, written
            // as "" when null or empty.
            get
            {
                return m_ULEV1_ReadCntr;
            }
            set
            {
                m_ULEV1_ReadCntr = value;
                Notify("ULEV1_ReadCntr");
            }
        }

        public string ULEV1_TearingData
        {
            // Hex text of the tearing reply, which decides whether the tearing indicator is shown.
            get
            {
                return m_ULEV1_TearingData;
            }
            set
            {
                m_ULEV1_TearingData = value;
                Notify("ULEV1_TearingData");
            }
        }

        public string VersionInfo
        {
            // Multi-line report built by Get Version; Clear sets it to null.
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
            // Full version reply as hex text. Clear sets it to an empty string rather than null.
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
            // Signature as two lines of 16 bytes each, built by Read Signature.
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

        public string VerifySigStatus
        {
            // Receives "Result: PASS" or "Result: FAIL" from Verify Signature.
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

        public int SelectedAuthIndex
        {
            // Not read by any command in this class; it is only saved and restored by Serialize
            // and Deserialize.
            get
            {
                return m_SelectedAuthIndex;
            }
            set
            {
                m_SelectedAuthIndex = value;
                Notify("SelectedAuthIndex");
            }
        }

        public int SelectedDataAccessIndex
        {
            // Same as SelectedAuthIndex: it is only persisted with the profile.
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

        public MaskType DataMask { get; set; }

        public bool? CompatibilityWrite
        {
            // When true, Write pads each row to 16 bytes and sends WriteComp instead of Write.
            // Serialize reads .Value, so this has to hold true or false when a profile is saved.
            get { return m_CompatibilityWrite; }
            set
            {
                m_CompatibilityWrite = value;
                Notify("CompatibilityWrite");
            }
        }

        public int CurrentKeyType
        {
            // Reading has a side effect: a SamReaderFlag of 1 switches the stored key type to 1,
            // and that value stays after the flag changes.
            get
            {
                if (ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType = 1;
                }
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
                // Setting stores the value, notifies, and resets SamReaderFlag to 0, so later
                // reads keep the chosen type instead of forcing 1.
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        public void KeyStore_TypeSelection(int KeyType)
        {
        }
        #endregion

        #region ICommand Members
        //ULEV1 Read
        public ICommand Cmd_ULEV1ReadCommand
        {
            get
            {
                // Built once and then reused. CanExecuteCommand asks the provider, so all tag
                // commands become enabled or disabled together.
                return m_Cmd_ULEV1ReadCommand ?? (m_Cmd_ULEV1ReadCommand = new RelayCommand(ExecuteCmd_ULEV1ReadCommand, CanExecuteCommand));
            }
        }

        //ULEV1 Write
        public ICommand Cmd_ULEV1WriteCommand
        {
            get
            {
                return m_Cmd_ULEV1WriteCommand ?? (m_Cmd_ULEV1WriteCommand = new RelayCommand(ExecuteCmd_ULEV1WriteCommand, CanExecuteCommand));
            }
        }

        //ULEV1 Password Authentication
        public ICommand Cmd_ULEV1PasswdAuthCommand
        {
            get
            {
                return m_Cmd_ULEV1PasswdAuthCommand ?? (m_Cmd_ULEV1PasswdAuthCommand = new RelayCommand(ExecuteCmd_ULEV1PasswdAuthCommand, CanExecuteCommand));
            }
        }

        //ULEV1 Increment Counter
        public ICommand Cmd_ULEV1_IncrementCntrCommand
        {
            get
            {
                return m_Cmd_ULEV1_IncrementCntrCommand ?? (m_Cmd_ULEV1_IncrementCntrCommand = new RelayCommand(ExecuteCmd_ULEV1_IncrementCntrCommand, CanExecuteCommand));
            }
        }

        //ULEV1 Read Counter
        public ICommand Cmd_ULEV1_ReadCntrCommand
        {
            get
            {
                return m_Cmd_ULEV1_ReadCntrCommand ?? (m_Cmd_ULEV1_ReadCntrCommand = new RelayCommand(ExecuteCmd_ULEV1_ReadCntrCommand, CanExecuteCommand));
            }
        }

        //ULEV1 Check Tearing Event
        public ICommand Cmd_ULEV1_CheckTearingEvent
        {
            get
            {
                return m_Cmd_ULEV1_CheckTearingEvent ?? (m_Cmd_ULEV1_CheckTearingEvent = new RelayCommand(ExecuteCmd_ULEV1_CheckTearingEvent, CanExecuteCommand));
            }
        }

        //ULEV1 Get Version
        public ICommand Cmd_ULEV1_GetVersion
        {
            get
            {
                return m_Cmd_ULEV1_GetVersion ?? (m_Cmd_ULEV1_GetVersion = new RelayCommand(ExecuteCmd_ULEV1_GetVersion, CanExecuteCommand));
            }
        }

        //ULEV1 Fast Read
        public ICommand Cmd_ULEV1FastReadCommand
        {
            get
            {
                return m_Cmd_ULEV1FastReadCommand ?? (m_Cmd_ULEV1FastReadCommand = new RelayCommand(ExecuteCmd_ULEV1FastReadCommand, CanExecuteCommand));
            }
        }

        //ULEV1 Read Signature
        public ICommand Cmd_ULEV1ReadSignatureCommand
        {
            get
            {
                return m_Cmd_ULEV1ReadSignatureCommand ?? (m_Cmd_ULEV1ReadSignatureCommand = new RelayCommand(ExecuteCmd_ULEV1ReadSignatureCommand, CanExecuteCommand));
            }
        }

        //ULEV1 Verify Signature
        public ICommand Cmd_ULEV1VerifySignatureCommand
        {
            get
            {
                return m_Cmd_ULEV1VerifySignatureCommand ?? (m_Cmd_ULEV1VerifySignatureCommand = new RelayCommand(ExecuteCmd_ULEV1VerifySignatureCommand, CanExecuteCommand));
            }
        }

        //Edit User Configuration
        public ICommand Cmd_EditUserConfiguration
        {
            get
            {
                return m_Cmd_EditUserConfiguration ?? (m_Cmd_EditUserConfiguration = new RelayCommand(ExecuteCmd_EditUserConfiguration, CanExecuteCommand));
            }
        }

        //EV1 Lock Bytes
        public ICommand Cmd_EV1LockBytes
        {
            get
            {
                return m_Cmd_EV1LockBytes ?? (m_Cmd_EV1LockBytes = new RelayCommand(ExecuteCmd_EV1LockBytes, CanExecuteCommand));
            }
        }

        //Key store radio buttons
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                // Passes only an execute delegate, so key-store switching does not depend on the
                // provider's state.
                return m_ChangeRadioButtonSelectionCommand ?? (m_ChangeRadioButtonSelectionCommand = new RelayCommand(ExecuteRadioButtonCommand));
            }
        }

        #endregion

        /// <summary>
        /// Public field written by Get Version from the storage-size byte. Read uses it to choose
        /// wrap rows, and the user-configuration helpers use it to choose their first page. It
        /// stays MS3 until Get Version succeeds, and an unknown size sets it to undefined.
        /// </summary>
        public MemorySize m_MemorySize;

        /// <summary>
        /// Set by Get Version from the version text after its first four characters; UC6 until
        /// then.
        /// </summary>
        public UseCase m_UseCase;

        /// <summary>
        /// m_ULEV1_AUTH_DATA is the page at which protection is taken to start, and m_ULEV1_ProtVal
        /// is the protection text compared with "1 : R/W". Read consults both, and this class
        /// assigns neither after the constructor's 0xFF.
        /// </summary>
        public byte m_ULEV1_AUTH_DATA;
        public string m_ULEV1_ProtVal;

        private string m_ULEV1_Pack;
        private string m_ULEV1_ReadCntr;
        private string m_ULEV1_TearingData;
        private string m_VersionInfo;
        private string m_ShareVersionInfo;
        private string m_ReadSignatureData;
        private string m_VerifySigStatus;
        /// <summary>
        /// True after a successful password authentication and reset by Clear. While it is false
        /// and the protection text is "1 : R/W", Read redirects rows at and after the protected
        /// page.
        /// </summary>
        public Boolean m_PWD_AUTH;
        private int m_SelectedAuthIndex;
        private int m_SelectedDataAccessIndex;

        #region Events Handlers

        /// <summary>
        /// Delegates entirely to the provider, so tag commands follow its state rather than
        /// anything held in this model.
        /// </summary>
        private bool CanExecuteCommand(object arg) { return m_provider.CanExecuteUlcCommand(); }

        /// <summary>
        /// Queues the page read on the dispatcher. For each selected row it sends one Read for that
        /// page and spreads the 16 returned bytes over that row and the next three.
        /// </summary>
        private void ExecuteCmd_ULEV1ReadCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
             new ThreadStart(() =>
             {
                 // Get Version runs first and synchronously, so m_MemorySize matches the present
                 // tag before the switch below picks wrap rows. If Get Version fails it calls
                 // Clear, but the page reads still go ahead.
                 ExecuteCmd_ULEV1_GetVersion(arg);
                 DataGridBackgroundColorTransparent();
                 SetTearingEventStatus(false);
                 SetSigVerifyStatus(false);
                 // Each selected row triggers its own four-page read. Selecting 04 and 05 reads 04
                 // to 07 and then 05 to 08, and the second read overwrites rows 05 to 07.
                 foreach (MF0EV1Data item in SelectedMifareUltralightData)
                 {
                     UlcData Input = new UlcData();
                     Byte page = HexStringConverter.StringToByte(item.Block, MaskType.Hexadecimal);
                     // Each argument is a two-item list holding the value and its type.
                     Input.ArgumentMap.Add("PageNo", new List<Object>() { page, typeof(byte) });

                     UlcData Output = m_provider.ExecuteUlcCommand("Read", Input);
                     if (Output.Status == Error.ERROR_OK)
                     {
                         // The code works on a copy of the returned array before splitting it into
                         // rows.
                         byte[] datas = ((byte[])Output.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                         ObservableCollection<MF0EV1Data> m = m_MifareUltralightData;
                         // The predicate is always null at this point, so it is always built. It
                         // matches the row whose block text equals the selected block, ignoring
                         // case.
                         Func<MF0EV1Data, bool> predicate = null;
                         if (predicate == null)
                        {
                            predicate = delegate(MF0EV1Data item_to_update)
                            {
                                return item_to_update.Block.Equals(item.Block, StringComparison.InvariantCultureIgnoreCase);
                            };
                        }
                        // The first row is found by block text, while the next three are taken by
                        // list position, page+1 to page+3.
                        MF0EV1Data data = m.Where<MF0EV1Data>(predicate).FirstOrDefault();
                         MF0EV1Data data1 = m_MifareUltralightData[page + 1];
                         MF0EV1Data data2 = m_MifareUltralightData[page + 2];
                         MF0EV1Data data3 = m_MifareUltralightData[page + 3];
                         // For each memory size, a read starting on one of the last three listed
                         // blocks sends the rows beyond that block to rows 00, 01 and 02 instead.
                         // With MS3 and block E5, data is E5, data1 stays E6, data2 becomes row 00
                         // and data3 becomes row 01. An undefined size matches no case and keeps
                         // page+1 to page+3.
                         switch (m_MemorySize)
                         {
                             case MemorySize.MS0:
                                 // Block text is compared exactly, in the upper-case form the
                                 // constructor produced.
                                 if (data.Block == "13")
                                 {
                                     data1 = m_MifareUltralightData[0];
                                     data2 = m_MifareUltralightData[1];
                                     data3 = m_MifareUltralightData[2];
                                 }
                                 else if (data.Block == "12")
                                 {
                                     data2 = m_MifareUltralightData[0];
                                     data3 = m_MifareUltralightData[1];
                                 }

                                 else if (data.Block == "11")
                                 {
                                     data3 = m_MifareUltralightData[0];
                                 }
                                 break;

                             case MemorySize.MS1:
                                 if (data.Block == "28")
                                 {
                                     data1 = m_MifareUltralightData[0];
                                     data2 = m_MifareUltralightData[1];
                                     data3 = m_MifareUltralightData[2];
                                 }
                                 else if (data.Block == "27")
                                 {
                                     data2 = m_MifareUltralightData[0];
                                     data3 = m_MifareUltralightData[1];
                                 }

                                 else if (data.Block == "26")
                                 {
                                     data3 = m_MifareUltralightData[0];
                                 }
                                 break;

                             case MemorySize.MS2:
                                 if (data.Block == "86")
                                 {
                                     data1 = m_MifareUltralightData[0];
                                     data2 = m_MifareUltralightData[1];
                                     data3 = m_MifareUltralightData[2];
                                 }
                                 else if (data.Block == "85")
                                 {
                                     data2 = m_MifareUltralightData[0];
                                     data3 = m_MifareUltralightData[1];
                                 }

                                 else if (data.Block == "84")
                                 {
                                     data3 = m_MifareUltralightData[0];
                                 }
                                 break;


                             case MemorySize.MS3:
                                 if (data.Block == "E6")
                                 {
                                     data1 = m_MifareUltralightData[0];
                                     data2 = m_MifareUltralightData[1];
                                     data3 = m_MifareUltralightData[2];
                                 }
                                 else if (data.Block == "E5")
                                 {
                                     data2 = m_MifareUltralightData[0];
                                     data3 = m_MifareUltralightData[1];
                                 }

                                 else if (data.Block == "E4")
                                 {
                                     data3 = m_MifareUltralightData[0];
                                 }
                                 break;
                             case MemorySize.MS4:
                                 if (data.Block == "2C")
                                 {
                                     data1 = m_MifareUltralightData[0];
                                     data2 = m_MifareUltralightData[1];
                                     data3 = m_MifareUltralightData[2];
                                 }
                                 else if (data.Block == "2B")
                                 {
                                     data2 = m_MifareUltralightData[0];
                                     data3 = m_MifareUltralightData[1];
                                 }

                                 else if (data.Block == "2A")
                                 {
                                     data3 = m_MifareUltralightData[0];
                                 }
                                 break;
                             case MemorySize.MS5:
                                 if (data.Block == "4C")
                                 {
                                     data1 = m_MifareUltralightData[0];
                                     data2 = m_MifareUltralightData[1];
                                     data3 = m_MifareUltralightData[2];
                                 }
                                 else if (data.Block == "4B")
                                 {
                                     data2 = m_MifareUltralightData[0];
                                     data3 = m_MifareUltralightData[1];
                                 }

                                 else if (data.Block == "4A")
                                 {
                                     data3 = m_MifareUltralightData[0];
                                 }
                                 break;
                         }

                         // A second redirect handles protected memory. When a later page of this
                         // read equals m_ULEV1_AUTH_DATA, the protection text is "1 : R/W" and no
                         // password has been authenticated, the rows from that page on are
                         // replaced by rows 00, 01 and 02 in turn. With the auth page at 10 and a
                         // read starting at 0E, data2 and data3 become rows 00 and 01.
                         if (page + 1 == m_ULEV1_AUTH_DATA || page + 2 == m_ULEV1_AUTH_DATA || page + 3 == m_ULEV1_AUTH_DATA)
                         {
                             if (m_ULEV1_ProtVal == "1 : R/W" && m_PWD_AUTH == false)
                             {
                                 if (page + 1 == m_ULEV1_AUTH_DATA)
                                 {
                                     data1 = m_MifareUltralightData[0];
                                     data2 = m_MifareUltralightData[1];
                                     data3 = m_MifareUltralightData[2];
                                 }
                                 else if (page + 2 == m_ULEV1_AUTH_DATA)
                                 {
                                     data2 = m_MifareUltralightData[0];
                                     data3 = m_MifareUltralightData[1];
                                 }
                                 else if (page + 3 == m_ULEV1_AUTH_DATA)
                                 {
                                     data3 = m_MifareUltralightData[0];
                                 }
                             }
                         }
                         // The reply is taken as 16 bytes, four per page in page order: bytes 0 to
                         // 3 go to the read page and 12 to 15 to the third page after it.
                         byte[] data_byte = new byte[]{datas[0],
                                                        datas[1],
                                                        datas[2],
                                                        datas[3]};

                         byte[] data_byte1 = new byte[]{datas[4],
                                                         datas[5],
                                                         datas[6],
                                                         datas[7]};

                         byte[] data_byte2 = new byte[]{datas[8],
                                                         datas[9],
                                                         datas[10],
                                                         datas[11]};

                         byte[] data_byte3 = new byte[]{datas[12],
                                                         datas[13],
                                                         datas[14],
                                                         datas[15]};
                         // data is null when no row matches the block text. Each filled row gets
                         // eight hex characters and a light-gray highlight that marks it as read
                         // by this command.
                         if (data != null)
                         {
                             data.Data = HexStringConverter.ByteArrayToString2(data_byte, MaskType.Hexadecimal);
                             data.Color = Brushes.LightGray;
                         }
                         if (data1 != null)
                         {
                             data1.Data = HexStringConverter.ByteArrayToString2(data_byte1, MaskType.Hexadecimal);
                             data1.Color = Brushes.LightGray;
                         }
                         if (data2 != null)
                         {
                             data2.Data = HexStringConverter.ByteArrayToString2(data_byte2, MaskType.Hexadecimal);
                             data2.Color = Brushes.LightGray;
                         }
                         if (data3 != null)
                         {
                             data3.Data = HexStringConverter.ByteArrayToString2(data_byte3, MaskType.Hexadecimal);
                             data3.Color = Brushes.LightGray;
                         }

                     }

                     else
                     {
                         // A failed read clears the PACK, signature, authentication flag and
                         // version texts, then the loop moves on to the next selected row.
                         Clear();
                     }
                    
                         
                 }
             }));
        }

        /// <summary>
        /// Queues one write per selected row, using each row's own data text. Unlike Read, it does
        /// not refresh the version or memory size and does not re-read the tag afterwards.
        /// </summary>
        private void ExecuteCmd_ULEV1WriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
             new ThreadStart(() =>
             {
                 DataGridBackgroundColorTransparent();
                 SetTearingEventStatus(false);
                 SetSigVerifyStatus(false);
                 foreach (MF0EV1Data item in SelectedMifareUltralightData)
                 {
                     UlcData Input = new UlcData();
                     UlcData Output;
                     byte page = HexStringConverter.StringToByte(item.Block, MaskType.Hexadecimal);
                     // The row text is parsed as hex; an eight-character row gives four bytes.
                     byte[] data = HexStringConverter.StringToByteArray(item.Data, MaskType.Hexadecimal);

                     // Write EV1 Compatability
                     if (CompatibilityWrite == true && CompatibilityWrite != null)
                     {
                         // Compatibility mode appends 24 zero characters, so "11223344" becomes 11
                         // 22 33 44 followed by 12 zero bytes. The resize and copy then keep
                         // exactly the first 16 bytes.
                         String input = item.Data + "000000000000000000000000";
                         byte[] Inbytes = HexStringConverter.StringToByteArray(input, MaskType.Hexadecimal);
                         Array.Resize(ref data, 16);
                         Array.Copy(Inbytes, data, 16);
                     }

                     // Lock Bits Warning
                     if (page == 0x02)
                     {

                         String message1;
                         if (page == 2)
                         {
                             message1 = "Do you really want to write to Page" + page + "\ncontaining static lock bits?";
                         }
                         else
                         {
                             message1 = "Do you really want to write to Page" + page + "\ncontaining dynamic lock bits)?";
                         }
                         String caption1 = "Lock Bits Warning";
                         MessageBoxButton buttons1 = MessageBoxButton.YesNo;
                         MessageBoxImage icon1 = MessageBoxImage.Warning;
                         // The confirmation box blocks inside the dispatcher callback until
                         // answered. Answering No skips only this row, and the loop continues with
                         // the next one.
                         MessageBoxResult result1 = MessageBox.Show(message1, caption1, buttons1, icon1);

                         if (result1 == MessageBoxResult.Yes)
                         {
                             // Same arguments and the same choice between WriteComp and Write as
                             // the unprompted path below.
                             Input.ArgumentMap.Add("PageNo", new List<Object>() { page, typeof(byte) });
                             Input.ArgumentMap.Add("Data", new List<Object>() { data, typeof(byte[]) });

                             if (CompatibilityWrite == true && CompatibilityWrite != null)
                             {
                                 Output = m_provider.ExecuteUlcCommand("WriteComp", Input);
                             }
                             else
                             {
                                 Output = m_provider.ExecuteUlcCommand("Write", Input);
                             }

                             // A failed write clears the version, PACK, signature and
                             // authentication state but leaves the grid text as the user typed it.
                             if (Output.Status != Error.ERROR_OK)
                             {
                                 Clear();
                             }
                         }
                     }
                     else
                     {
                         // Every page other than 02 is written without asking.
                         Input.ArgumentMap.Add("PageNo", new List<Object>() { page, typeof(byte) });
                         Input.ArgumentMap.Add("Data", new List<Object>() { data, typeof(byte[]) });
                         if (CompatibilityWrite == true && CompatibilityWrite != null)
                         {
                             Output = m_provider.ExecuteUlcCommand("WriteComp", Input);
                         }
                         else
                         {
                             Output = m_provider.ExecuteUlcCommand("Write", Input);
                         }

                         if (Output.Status != Error.ERROR_OK)
                         {
                             Clear();
                         }
                     }
                 }

             }));
        }

        /// <summary>
        /// Queues one Password Authentication request built from either the hardware key store or
        /// the first selected password row, and shows the returned PACK on success.
        /// </summary>
        private void ExecuteCmd_ULEV1PasswdAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
             new ThreadStart(() =>
             {
                 UlcData Output = new UlcData();
                 DataGridBackgroundColorTransparent();
                 SetTearingEventStatus(false);
                 SetSigVerifyStatus(false);
                 UlcData Input = new UlcData();
                 // Diversification input is parsed only when DiversifyAuth is true; otherwise it
                 // stays null.
                 byte[] DivInput = (DiversifyAuth!=null && DiversifyAuth==true)? HexStringConverter.StringToByteArray(SelectedDivInput, DivInputMask):null;
                 // All three stay 0 on the software path, so KeyNo, KeyVersion and Option are sent
                 // as zeros there.
                 byte index_or_keyno = 0, keyver = 0, option = 0;

                 if (HWKeyStore != null && HWKeyStore == true)
                 {
                     index_or_keyno = SelectedKeyNumber.Value;
                     keyver = SelectedKeyVersion.Value;
                     // The hardware path sends option 2 with the parsed DivInput when
                     // diversification is on, and option 1 with a null DivInput otherwise.
                     if (DiversifyAuth != null && DiversifyAuth == true)
                     {
                         //diversify + hw keystore
                         option = 2;
                         Input.ArgumentMap.Add("DivInput", new List<Object>() { DivInput, typeof(byte[]) });
                     }
                     else
                     {
                         option = 1;
                         Input.ArgumentMap.Add("DivInput", new List<Object>() { null, typeof(byte[]) });
                     }
                 }
                 else
                 {
                     // Only the first selected row is used. An empty selection adds no Passwd
                     // argument at all.
                     foreach (MF0EV1Passwd item in SelectedMifareUltralightPasswd)
                     {
                         byte[] passwd = HexStringConverter.StringToByteArray(item.Passwd, MaskType.Hexadecimal);
                         Input.ArgumentMap.Add("Passwd", new List<Object>() { passwd, typeof(byte[]) });
                         break;
                     }
                 }

                 // HWKeyStore is passed as the nullable value itself, so a null flag is sent as
                 // null rather than false.
                 Input.ArgumentMap.Add("UseHWKeystore", new List<Object>() { HWKeyStore, typeof(Boolean) });
                 Input.ArgumentMap.Add("Option", new List<Object>() { option, typeof(byte) });
                 Input.ArgumentMap.Add("KeyNo", new List<Object>() { index_or_keyno, typeof(byte) });
                 Input.ArgumentMap.Add("KeyVersion", new List<Object>() { keyver, typeof(byte) });

                 Output = m_provider.ExecuteUlcCommand("Password Authentication", Input);

                 // Success needs both an OK status and a non-null PACK array. Setting m_PWD_AUTH
                 // then stops Read from redirecting rows past the protected page.
                 if (Output.Status == Error.ERROR_OK && ((byte[])Output.ArgumentMap["PACK"][0]) != null)
                 {
                     byte[] datas = ((byte[])Output.ArgumentMap["PACK"][0] as byte[]).Clone() as byte[];
                     ULEV1_Pack = HexStringConverter.ByteArrayToString2(datas, MaskType.Hexadecimal);
                     m_PWD_AUTH = true;
                 }
                 else
                 {
                     // Clear also resets m_PWD_AUTH, so a failed attempt cancels any earlier
                     // successful authentication.
                     Clear();
                 }
             }));
        }

        /// <summary>
        /// Queues one Increment Counter request for the selected counter. It shows nothing on
        /// success, so Read Counter is needed to see the new value.
        /// </summary>
        private void ExecuteCmd_ULEV1_IncrementCntrCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
               new ThreadStart(() =>
               {
                   DataGridBackgroundColorTransparent();
                   SetTearingEventStatus(false);
                   SetSigVerifyStatus(false);

                   UlcData Input = new UlcData();

                   // Parses the selected text as decimal, for example "300".
                   int data = HexStringConverter.StringToInt(IncrSelectedValue, MaskType.Number);
                   byte[] bytevalue=new byte[4];
                   byte counter = SelectedCounter.Value;
                   // The value is packed little-endian: 300 (0x12C) becomes 2C 01 00 00. Negative
                   // input is sent as the low four bytes of its two's-complement form.
                   bytevalue[0] = (byte)(data);
                   bytevalue[1] = (byte)(data >> 8);
                   bytevalue[2] = (byte)(data >> 16);
                   bytevalue[3] = (byte)(data >> 24);
                   Input.ArgumentMap.Add("Counter", new List<Object>() { counter, typeof(byte) });
                   Input.ArgumentMap.Add("Data", new List<Object>() { bytevalue, typeof(byte[]) });

                   UlcData Output = m_provider.ExecuteUlcCommand("Increment Counter", Input);

                   if (Output.Status != Error.ERROR_OK)
                   {
                       Clear();
                   }
               }));
        }

        /// <summary>
        /// Queues one Read Counter request for the selected counter and shows the reply as decimal
        /// text.
        /// </summary>
        private void ExecuteCmd_ULEV1_ReadCntrCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                   new ThreadStart(() =>
                   {
                       DataGridBackgroundColorTransparent();
                       SetTearingEventStatus(false);
                       SetSigVerifyStatus(false);


                       UlcData Input = new UlcData();

                       byte counter = SelectedCounter.Value;
                       Input.ArgumentMap.Add("Counter", new List<Object>() { counter, typeof(byte) });

                       UlcData Output = m_provider.ExecuteUlcCommand("Read Counter", Input);
                       if (Output.Status == Error.ERROR_OK && ((byte[])Output.ArgumentMap["Data"][0]) != null)
                       {
                           byte[] datas = ((byte[])Output.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                           // The reply is reversed before conversion. For example, 2C 01 00
                           // becomes 00 01 2C, which is shown as 300 when the converter treats the
                           // first byte as most significant.
                           Array.Reverse(datas);
                           ULEV1_ReadCntr = HexStringConverter.ByteArrayToString2(datas, MaskType.Decimal);
                       }
                       else
                       {
                           Clear();
                       }
                   }));
        }

        /// <summary>
        /// Queues one Check Tearing Event request for the selected counter and shows the reply as
        /// hex text.
        /// </summary>
        private void ExecuteCmd_ULEV1_CheckTearingEvent(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                   new ThreadStart(() =>
                   {
                       DataGridBackgroundColorTransparent();
                       SetTearingEventStatus(false);
                       SetSigVerifyStatus(false);

                       UlcData Input = new UlcData();

                       byte counter = SelectedCounter.Value;
                       Input.ArgumentMap.Add("Counter", new List<Object>() { counter, typeof(byte) });

                       UlcData Output = m_provider.ExecuteUlcCommand("Check Tearing Event", Input);
                       if (Output.Status == Error.ERROR_OK && ((byte[])Output.ArgumentMap["Data"][0]) != null)
                       {
                           byte[] datas = ((byte[])Output.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                           ULEV1_TearingData = HexStringConverter.ByteArrayToString2(datas, MaskType.Hexadecimal);
                           // Any tearing text other than "BD" shows the indicator. For "BD" the
                           // indicator stays collapsed, as set at the start of the command.
                           if (!ULEV1_TearingData.Equals("BD"))
                               SetTearingEventStatus(true);
                       }
                       else
                       {
                           Clear();
                       }
                   }));
        }

        /// <summary>
        /// Runs synchronously, without a dispatcher hop, so a caller sees m_MemorySize and
        /// m_UseCase updated as soon as it returns. It turns the eight reply bytes into a text
        /// report and then matches them to a memory size and use case.
        /// </summary>
        private void ExecuteCmd_ULEV1_GetVersion(object arg)
        {
            UlcData Input = new UlcData();

            DataGridBackgroundColorTransparent();
            SetTearingEventStatus(false);
            SetSigVerifyStatus(false);
            UlcData Output = m_provider.ExecuteUlcCommand("Get Version", Input);
            if (Output.Status == ActionService.Error.ERROR_OK && ((byte[])Output.ArgumentMap["Data"][0]) != null)
            {

                byte[] datas = ((byte[])Output.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                StringBuilder HexDumpResult = new StringBuilder();

                HexDumpResult.AppendFormat("Product Version Information\n\n");
                // ByteToString produces "0x"-prefixed text, which is why the case labels below
                // include the prefix.
                HexDumpResult.AppendFormat("  Fixed Value                  {0}\n", HexStringConverter.ByteToString(datas[0], MaskType.Hexadecimal));

                String sTemp = HexStringConverter.ByteToString(datas[1], MaskType.Hexadecimal);
                // Vendor, type and subtype values not listed pass through as bare hex text.
                switch (sTemp)
                {
                    case "0x04":
                        sTemp = "0x04: OBSARIA Semiconductors";
                        break;
                }
                HexDumpResult.AppendFormat("  Vendor ID                    {0}\n", sTemp);

                sTemp = HexStringConverter.ByteToString(datas[2], MaskType.Hexadecimal);
                switch (sTemp)
                {
                    case "0x03":
                        sTemp = "0x03: MIFARE Ultralight";
                        break;
                    case "0x04":
                        sTemp = "0x04: NTAG";
                        break;
                }
                HexDumpResult.AppendFormat("  Product Type                 {0}\n", sTemp);

                sTemp = HexStringConverter.ByteToString(datas[3], MaskType.Hexadecimal);

                switch (sTemp)
                {
                    case "0x01":
                        sTemp = "0x01: 17 pF";
                        break;
                    case "0x02":
                        sTemp = "0x02: 50 pF";
                        break;
                    case "0x03":
                        sTemp = "0x03: 17 pF, MUG UID";
                        break;
                    case "0x04":
                        sTemp = "0x04: 50 pF, FDP";
                        break;
                }

                HexDumpResult.AppendFormat("  Product subtype              {0}\n", sTemp);

                sTemp = HexStringConverter.ByteToString(datas[4], MaskType.Hexadecimal);
                switch (sTemp)
                {
                    case "0x00":
                        sTemp = "0x00: EV0";
                        break;
                    case "0x01":
                        sTemp = "0x01: EV1";
                        break;
                    case "0x02":
                        sTemp = "0x02: EV2";
                        break;
                }

                HexDumpResult.AppendFormat("  Major product version        {0}\n", sTemp);

                sTemp = HexStringConverter.ByteToString(datas[5], MaskType.Hexadecimal);

                switch (sTemp)
                {
                    case "0x00":
                        sTemp = "0x00: V0";
                        break;
                    case "0x01":
                        sTemp = "0x01: V1";
                        break;
                    case "0x02":
                        sTemp = "0x02: V2";
                        break;
                    default:
                        // An unlisted minor version gets a trailing colon, matching the layout of
                        // the named cases.
                        sTemp = sTemp + ":";
                        break;
                }

                HexDumpResult.AppendFormat("  Minor product version        {0}\n", sTemp);

                sTemp = HexStringConverter.ByteToString(datas[6], MaskType.Hexadecimal);

                string strValue = "";
                // The storage byte selects the memory size: 0B gives MS0, 0E gives MS1, 0F gives
                // MS4 and 13 gives MS3. For 11 the size is MS2, unless the minor version byte
                // (byte 5) is 1, which gives MS5. Any other value sets the size to undefined, so
                // Read applies no wrap rows and the user-configuration helpers use page 0.
                switch (sTemp)
                {
                    case "0x0B":
                        strValue = "0x0B: 48 Bytes of user memory";
                        m_MemorySize = MemorySize.MS0;
                        break;
                    case "0x0E":
                        strValue = "0x0E: 128 Bytes of user memory";
                        m_MemorySize = MemorySize.MS1;
                        break;
                    case "0x11":
                        strValue = "0x11: 504 Bytes of user memory";

                        m_MemorySize = MemorySize.MS2;
                        if (datas[5] == 1)
                        {
                            strValue = "0x11: 272 Bytes of user memory";
                            m_MemorySize = MemorySize.MS5;
                        }
                        break;
                    case "0x13":
                        strValue = "0x13: 888 Bytes of user memory";
                        m_MemorySize = MemorySize.MS3;
                        break;
                    case "0x0F":
                        strValue = "0x0F: 144 Bytes of user memory";
                        m_MemorySize = MemorySize.MS4;
                        break;
                    default:
                        strValue = sTemp + ": Unknown memory size";
                        m_MemorySize = MemorySize.undefined;
                        break;
                }

                HexDumpResult.AppendFormat("  Storage size                 {0}\n", strValue);
                // The protocol line always appends the same support text, whatever byte 7 holds.
                HexDumpResult.AppendFormat("  Communication protocol type  {0}\n", HexStringConverter.ByteToString(datas[7], MaskType.Hexadecimal) + ": Support ISO/IEC 14443-3 Type A");

                VersionInfo = HexDumpResult.ToString();

                // The whole reply as hex text, kept for display and reused for the use-case match
                // below.
                string ShareVersion = HexStringConverter.ByteArrayToString2(datas, MaskType.Hexadecimal);
                ShareVersionInfo = ShareVersion;
                string BlankCardsUseCases = null;
                // Remove(0, 4) drops the first four characters. The case labels are twelve
                // characters long, for example "030101000B03", which lines up with bytes 2 to 7
                // when each byte is written as two characters with no separators. A null or empty
                // string leaves the key null, which falls to the undefined case.
                if (ShareVersion != null && ShareVersion.Length > 0)
                    BlankCardsUseCases = ShareVersion.Remove(0, 4);

                switch (BlankCardsUseCases)
                {

                    // Several version combinations share one use case, and any combination not
                    // listed gives UseCase.undefined.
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
                // A failed Get Version clears the texts and flags but leaves m_MemorySize and
                // m_UseCase from the last success.
                Clear();
            }
        }

        /// <summary>
        /// Queues one Fast Read over the selected start and end addresses and fills those rows in
        /// order.
        /// </summary>
        private void ExecuteCmd_ULEV1FastReadCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
             new ThreadStart(() =>
             {
                 DataGridBackgroundColorTransparent();
                 SetTearingEventStatus(false);
                 SetSigVerifyStatus(false);
                 byte startaddr = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.Hexadecimal);
                 byte endaddr = HexStringConverter.StringToByte(SelectedEndAddr, MaskType.Hexadecimal);
                 // The range is inclusive: 04 to 07 gives a count of 4 and expects 16 bytes. An
                 // end below the start makes the count negative, and the grid is left unchanged.
                 int count = (endaddr - startaddr) + 1;
                 UlcData Input = new UlcData();
                 Input.ArgumentMap.Add("StartAddr", new List<Object>() { startaddr, typeof(byte) });
                 Input.ArgumentMap.Add("EndAddr", new List<Object>() { endaddr, typeof(byte) });
                 UlcData Output = m_provider.ExecuteUlcCommand("Fast Read", Input);
                 if (Output.Status == Error.ERROR_OK && ((byte[])Output.ArgumentMap["Data"][0]) != null)
                 {
                     byte[] datas = ((byte[])Output.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                     // Rows are filled only when the reply holds exactly four bytes per page. Any
                     // other length leaves the grid as it was, without calling Clear.
                     if (count >= 0 && datas.Length == count * 4)
                     {
                         for (int j = 0; j < count; j++)
                         {
                             int no = j * 4;
                             // The row index is simply startaddr + j, so Fast Read applies none of
                             // the wrap or protection redirects that Read uses.
                             MF0EV1Data data = m_MifareUltralightData[startaddr + j];
                             byte[] data_byte = new byte[]{datas[no],
                                                         datas[no + 1],
                                                         datas[no + 2],
                                                         datas[no + 3]};

                             data.Data = HexStringConverter.ByteArrayToString2(data_byte, MaskType.Hexadecimal);
                             data.Color = Brushes.LightGray;
                         }
                     }
                 }
                 else
                     Clear();
             }));
        }

        /// <summary>
        /// Queues one Read Signature request and keeps the returned bytes for a later Verify
        /// Signature.
        /// </summary>
        private void ExecuteCmd_ULEV1ReadSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                  new ThreadStart(() =>
                  {
                      DataGridBackgroundColorTransparent();
                      SetTearingEventStatus(false);
                      SetSigVerifyStatus(false);
                      UlcData Input = new UlcData();

                      UlcData Output = m_provider.ExecuteUlcCommand("Read Signature", Input);
                      if (Output.Status == Error.ERROR_OK && ((byte[])Output.ArgumentMap["Data"][0]) != null)
                      {
                          byte[] datas = ((byte[])Output.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                          // Stored separately from datas for use by Verify Signature; each is its
                          // own copy of the reply.
                          Signature = ((byte[])Output.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                          byte[] sig1 = new byte[16];
                          byte[] sig2 = new byte[16];

                          // Shown as two lines of 16 bytes, so the reply has to hold at least 32
                          // bytes.
                          Array.Copy(datas, sig1, 16);
                          Array.Copy(datas, 16, sig2, 0, 16);
                          StringBuilder HexDumpResult = new StringBuilder();
                          HexDumpResult.AppendFormat(HexStringConverter.ByteArrayToString2(sig1, MaskType.Hexadecimal) + "\n");
                          HexDumpResult.AppendFormat(HexStringConverter.ByteArrayToString2(sig2, MaskType.Hexadecimal));
                          ReadSignatureData = HexDumpResult.ToString();
                      }
                      else
                      {
                          Clear();
                      }
                  }));
        }

        /// <summary>
        /// Queues a signature check that combines the stored signature, the selected public key and
        /// the card UID. Unlike the other commands, it does not collapse the signature indicator
        /// before running.
        /// </summary>
        private void ExecuteCmd_ULEV1VerifySignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                  new ThreadStart(() =>
                  {
                      DataGridBackgroundColorTransparent();
                      SetTearingEventStatus(false);

                      UlcData Input = new UlcData();
                      byte[] UID = null;
                      byte[] PublicKey = HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.Hexadecimal);
                      // The UID is taken from SelectedUid of the ISO-layer provider resolved by
                      // the name "Provider".
                      GALRENIA.Modules.ModuleISOlayers.IProvider Provider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
                      UID = Provider.SelectedUid;

                      // A null UID or signature is still placed in the map, but the check below
                      // then skips the provider call, leaving every indicator and status text
                      // untouched.
                      if (UID == null)
                      {
                          Input.ArgumentMap.Add("UID", new List<Object>() { null, typeof(byte[]) });
                      }
                      else
                      {
                          Input.ArgumentMap.Add("UID", new List<Object>() { UID, typeof(byte[]) });
                      }
                      if (Signature == null)
                      {
                          Input.ArgumentMap.Add("Signature", new List<Object>() { null, typeof(byte[]) });
                      }
                      else
                      {
                          Input.ArgumentMap.Add("Signature", new List<Object>() { Signature, typeof(byte[]) });
                      }
                      Input.ArgumentMap.Add("PublicKey", new List<Object>() { PublicKey, typeof(byte[]) });

                      // All three inputs must be present. Because Clear and the reset events set
                      // Signature to null, Read Signature has to run after any of them.
                      if (Signature != null && PublicKey != null && ((byte[])Input.ArgumentMap["UID"][0]) != null)
                      {
                          UlcData Output = m_provider.ExecuteUlcCommand("Verify Signature", Input);
                          // A non-null error message other than the missing-library text means the
                          // check ran, and then an OK status shows PASS and anything else FAIL. A
                          // null message or the missing-library text goes to the else branch
                          // instead.
                          if (Output.ErrorMessage != null && !Output.ErrorMessage.Equals("libeay32.dll not found"))
                          {
                              SetSigVerifyStatus(true);

                              if (Output.Status == Error.ERROR_OK)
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
                              // Builds the expected library path from the assembly code base,
                              // dropping CODE_BASE_PREFIX_LENGTH characters from its start, and
                              // tells the user where libeay32.dll was expected.
                              string codeBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                              string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                              string libraryPath = appDirectory + "\\libeay32.dll";
                              MessageBox.Show(libraryPath + " not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                          }
                      }
                  }));
        }
        #endregion

        #region hwstatus

        /// <summary>
        /// Opens the user-configuration dialog with the main window as owner. It runs directly
        /// rather than through the dispatcher, and it sends no tag command itself.
        /// </summary>
        private void ExecuteCmd_EditUserConfiguration(object arg)
        {
            EditUserConfiguration EUC = new EditUserConfiguration(m_container, UserConfigPath.AFC);
            EUC.Owner = Application.Current.MainWindow;

            SetTearingEventStatus(false);
            SetSigVerifyStatus(false);
            EUC.ShowEditUserConfiguration();

        }
        /// <summary>
        /// Public entry to Get Version. Because the configuration read and write choose their page
        /// from m_MemorySize, calling this first makes that choice match the present tag.
        /// </summary>
        public void EditUserConfig_ULEV1_GetVersion(object arg)
        {
            ExecuteCmd_ULEV1_GetVersion(arg);


        }

        /// <summary>
        /// Reads four pages from the configuration start page for the current memory size and fills
        /// the matching rows. The provider result is returned so the caller can check its status
        /// and data.
        /// </summary>
        public UlcData EditUserConfig_ULEV1_Read(Object arg)
        {
            DataGridBackgroundColorTransparent();
            SetTearingEventStatus(false);
            SetSigVerifyStatus(false);
            byte startaddr;
            // Example: MS3 gives page 227 (0xE3), so rows E3 to E6 are filled; MS0 gives 16, which
            // fills rows 10 to 13. An undefined size reads from page 0.
            switch (m_MemorySize)
            {
                case MemorySize.MS0:
                    startaddr = 16;
                    break;
                case MemorySize.MS1:
                    startaddr = 37;
                    break;
                case MemorySize.MS2:
                    startaddr = 131;
                    break;
                case MemorySize.MS3:
                    startaddr = 227;
                    break;
                case MemorySize.MS4:
                    startaddr = 41;
                    break;
                case MemorySize.MS5:
                    startaddr = 73;
                    break;

                default:
                    startaddr = 0;
                    break;
            }

            UlcData Input = new UlcData();
            Input.ArgumentMap.Add("PageNo", new List<Object>() { startaddr, typeof(byte) });

            UlcData Output = m_provider.ExecuteUlcCommand("Read", Input);
            if (Output.Status == Error.ERROR_OK)
            {
                // The reply is taken as 16 bytes, four per row, with no wrap handling.
                byte[] datas = ((byte[])Output.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                MF0EV1Data data = m_MifareUltralightData[startaddr];
                MF0EV1Data data1 = m_MifareUltralightData[startaddr + 1];
                MF0EV1Data data2 = m_MifareUltralightData[startaddr + 2];
                MF0EV1Data data3 = m_MifareUltralightData[startaddr + 3];

                byte[] data_byte = new byte[]{datas[0],
                                                        datas[1],
                                                        datas[2],
                                                        datas[3]};

                byte[] data_byte1 = new byte[]{datas[4],
                                                         datas[5],
                                                         datas[6],
                                                         datas[7]};

                byte[] data_byte2 = new byte[]{datas[8],
                                                         datas[9],
                                                         datas[10],
                                                         datas[11]};

                byte[] data_byte3 = new byte[]{datas[12],
                                                         datas[13],
                                                         datas[14],
                                                         datas[15]};
                if (data != null)
                {
                    data.Data = HexStringConverter.ByteArrayToString2(data_byte, MaskType.Hexadecimal);
                    data.Color = Brushes.LightGray;
                }
                if (data1 != null)
                {
                    data1.Data = HexStringConverter.ByteArrayToString2(data_byte1, MaskType.Hexadecimal);
                    data1.Color = Brushes.LightGray;
                }
                if (data2 != null)
                {
                    data2.Data = HexStringConverter.ByteArrayToString2(data_byte2, MaskType.Hexadecimal);
                    data2.Color = Brushes.LightGray;
                }
                if (data3 != null)
                {
                    data3.Data = HexStringConverter.ByteArrayToString2(data_byte3, MaskType.Hexadecimal);
                    data3.Color = Brushes.LightGray;
                }
            }
            else
                Clear();

            return Output;

        }

        /// <summary>
        /// Writes up to four pages from data, starting at the same per-size page as the
        /// configuration read, and then refreshes the first two rows.
        /// </summary>
        public UlcData EditUserConfig_ULEV1_Write(Object arg, byte[] data, UserConfigWrite uw)
        {
            byte startaddr;
            switch (m_MemorySize)
            {
                case MemorySize.MS0:
                    startaddr = 16;
                    break;
                case MemorySize.MS1:
                    startaddr = 37;
                    break;
                case MemorySize.MS2:
                    startaddr = 131;
                    break;
                case MemorySize.MS3:
                    startaddr = 227;
                    break;
                case MemorySize.MS4:
                    startaddr = 41;
                    break;
                case MemorySize.MS5:
                    startaddr = 73;
                    break;

                default:
                    startaddr = 0;
                    break;
            }

            UlcData Input = new UlcData();
            UlcData Output = null;
            // firstaddr keeps the starting page, because startaddr advances in the loop.
            byte firstaddr = startaddr;
            //write page 
            for (int i = 0; i < 4; i++)
            {
                // NO_PACK_PWD stops before the third page, so only two pages are written. NO_PWD
                // skips the third page but still advances the address, and NO_PACK stops before
                // the fourth page. With MS3 and NO_PWD, pages E3, E4 and E6 are written from data
                // bytes 0-3, 4-7 and 12-15.
                if (uw == UserConfigWrite.NO_PACK_PWD && i == 2)
                    break;

                if (uw == UserConfigWrite.NO_PWD && i == 2)
                {
                    startaddr++;
                    continue;
                }

                if (uw == UserConfigWrite.NO_PACK && i == 3)
                    break;


                byte[] nextpagedata = new byte[4];
                // data needs four bytes for every page written, up to 16 in total.
                Array.Copy(data, i * 4, nextpagedata, 0, 4);
                Input.ArgumentMap.Add("PageNo", new List<Object>() { startaddr, typeof(byte) });
                Input.ArgumentMap.Add("Data", new List<Object>() { nextpagedata, typeof(byte[]) });
                // Output is overwritten on each pass, so the caller receives only the last write's
                // result.
                Output = m_provider.ExecuteUlcCommand("Write", Input);
                // Removing both keys lets the same Input object carry the next page's arguments.
                Input.ArgumentMap.Remove("PageNo");
                Input.ArgumentMap.Remove("Data");
                startaddr++;
            }

            // Only the first two rows are refreshed, taken from data whatever the write results
            // were, and their highlight is left unchanged.
            MF0EV1Data data4 = m_MifareUltralightData[firstaddr];
            MF0EV1Data data5 = m_MifareUltralightData[firstaddr + 1];

            byte[] data_byte4 = new byte[]{data[0],
                                           data[1],
                                           data[2],
                                           data[3]};

            byte[] data_byte5 = new byte[]{data[4],
                                         data[5],
                                         data[6],
                                         data[7]};
            if (data4 != null)
            {
                data4.Data = HexStringConverter.ByteArrayToString2(data_byte4, MaskType.Hexadecimal);

                data5.Data = HexStringConverter.ByteArrayToString2(data_byte5, MaskType.Hexadecimal);
            }
            return Output;

        }


        /// <summary>
        /// Reads four pages starting at the lock-byte page chosen by LKByte and fills those rows.
        /// An unmatched LKByte value reads from page 0.
        /// </summary>
        public UlcData Ev1LockBytes_ULEV1_Read(object arg, LockBytesPage LKByte)
        {
            DataGridBackgroundColorTransparent();
            SetTearingEventStatus(false);
            SetSigVerifyStatus(false);
            byte startaddr;

            // Example: PageX24 fills rows 24 to 27 and PageXE2 fills rows E2 to E5.
            switch (LKByte)
            {
                case LockBytesPage.PageX02:
                    startaddr = 0x02;
                    break;
                case LockBytesPage.PageX24:
                    startaddr = 0x24;
                    break;
                case LockBytesPage.PageX82:
                    startaddr = 0x82;
                    break;
                case LockBytesPage.PageXE2:
                    startaddr = 0xE2;
                    break;
                case LockBytesPage.PageX28:
                    startaddr = 0x28;
                    break;
                case LockBytesPage.PageX48:
                    startaddr = 0x48;
                    break;

                default:
                    startaddr = 0x00;
                    break;
            }

            UlcData Input = new UlcData();
            Input.ArgumentMap.Add("PageNo", new List<Object>() { startaddr, typeof(byte) });
            UlcData Output = m_provider.ExecuteUlcCommand("Read", Input);
            if (Output.Status == Error.ERROR_OK)
            {
                byte[] datas = ((byte[])Output.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                MF0EV1Data data = m_MifareUltralightData[startaddr];
                MF0EV1Data data1 = m_MifareUltralightData[startaddr + 1];
                MF0EV1Data data2 = m_MifareUltralightData[startaddr + 2];
                MF0EV1Data data3 = m_MifareUltralightData[startaddr + 3];

                byte[] data_byte = new byte[]{datas[0],
                                                        datas[1],
                                                        datas[2],
                                                        datas[3]};

                byte[] data_byte1 = new byte[]{datas[4],
                                                         datas[5],
                                                         datas[6],
                                                         datas[7]};

                byte[] data_byte2 = new byte[]{datas[8],
                                                         datas[9],
                                                         datas[10],
                                                         datas[11]};

                byte[] data_byte3 = new byte[]{datas[12],
                                                         datas[13],
                                                         datas[14],
                                                         datas[15]};
                if (data != null)
                {
                    data.Data = HexStringConverter.ByteArrayToString2(data_byte, MaskType.Hexadecimal);
                    data.Color = Brushes.LightGray;
                }
                if (data1 != null)
                {
                    data1.Data = HexStringConverter.ByteArrayToString2(data_byte1, MaskType.Hexadecimal);
                    data1.Color = Brushes.LightGray;
                }
                if (data2 != null)
                {
                    data2.Data = HexStringConverter.ByteArrayToString2(data_byte2, MaskType.Hexadecimal);
                    data2.Color = Brushes.LightGray;
                }
                if (data3 != null)
                {
                    data3.Data = HexStringConverter.ByteArrayToString2(data_byte3, MaskType.Hexadecimal);
                    data3.Color = Brushes.LightGray;
                }
            }
            else
                Clear();
            return Output;

        }
        #endregion

        #region EV1 Lock Bytes Events Handlers

        /// <summary>
        /// Holders handed to the lock-byte dialog. They are refreshed from grid text each time the
        /// dialog opens.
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
        [NonSerialized]
        public LockByte02DataProvider lockBpage02_data;

        /// <summary>
        /// Takes lock bytes from the grid text rather than reading the tag, so rows 02, 24, 82, E2,
        /// 28 and 48 show whatever was last read or written there. It then opens the dialog with
        /// all six holders, whatever the memory size.
        /// </summary>
        private void ExecuteCmd_EV1LockBytes(object arg)
        {
            SetTearingEventStatus(false);
            SetSigVerifyStatus(false);

            // Page 02 contributes bytes 2 and 3. Each row's text has to parse under DataMask to at
            // least the bytes indexed here.
            byte[] tempArr_02 = HexStringConverter.StringToByteArray(m_MifareUltralightData[0x02].Data, DataMask);
            lockBpage02_data.val[0] = tempArr_02[2];
            lockBpage02_data.val[1] = tempArr_02[3];


            byte[] tempArr_24 = HexStringConverter.StringToByteArray(m_MifareUltralightData[0x24].Data, DataMask);
            // Pages 24, E2 and 28 contribute bytes 0 to 2, while pages 82 and 48 contribute bytes
            // 0 and 2, matching the positions their write helpers fill.
            ev1LockBytes_MS1.val[0] = tempArr_24[0];
            ev1LockBytes_MS1.val[1] = tempArr_24[1];
            ev1LockBytes_MS1.val[2] = tempArr_24[2];


            byte[] tempArr_82 = HexStringConverter.StringToByteArray(m_MifareUltralightData[0x82].Data, DataMask);
            ev1LockBytes_MS2.val[0] = tempArr_82[0];
            ev1LockBytes_MS2.val[1] = tempArr_82[2];

            byte[] tempArr_E2 = HexStringConverter.StringToByteArray(m_MifareUltralightData[0xE2].Data, DataMask);
            ev1LockBytes_MS3.val[0] = tempArr_E2[0];
            ev1LockBytes_MS3.val[1] = tempArr_E2[1];
            ev1LockBytes_MS3.val[2] = tempArr_E2[2];

            byte[] tempArr_28 = HexStringConverter.StringToByteArray(m_MifareUltralightData[0x28].Data, DataMask);
            ev1LockBytes_MS4.val[0] = tempArr_28[0];
            ev1LockBytes_MS4.val[1] = tempArr_28[1];
            ev1LockBytes_MS4.val[2] = tempArr_28[2];

            byte[] tempArr_48 = HexStringConverter.StringToByteArray(m_MifareUltralightData[0x48].Data, DataMask);
            ev1LockBytes_MS5.val[0] = tempArr_48[0];
            ev1LockBytes_MS5.val[1] = tempArr_48[2];


            EV1LockBytes LockByte = new EV1LockBytes(m_container, lockBpage02_data, ev1LockBytes_MS1, ev1LockBytes_MS2, ev1LockBytes_MS3, ev1LockBytes_MS4, ev1LockBytes_MS5, WindowName.ULEV1Page);
            LockByte.Owner = Application.Current.MainWindow;
            LockByte.ShowEV1LockBytes();
        }

        /// <summary>
        /// Writes 00 00 followed by the two lock bytes to page 02. The same four bytes are then
        /// copied into row 02 whether or not the write succeeded.
        /// </summary>
        public UlcData LockBytes_WritePage02(Object arg, byte[] lockBits)
        {
            byte pageNo = 0x02;

            // lockBits must hold at least two bytes.
            byte[] writeBytes = { 0x00, 0x00, (byte)lockBits[0], (byte)lockBits[1] };

            UlcData Input = new UlcData();
            Input.ArgumentMap.Add("PageNo", new List<Object>() { pageNo, typeof(byte) });
            Input.ArgumentMap.Add("Data", new List<Object>() { writeBytes, typeof(byte[]) });

            UlcData Output = m_provider.ExecuteUlcCommand("Write", Input);

            MF0EV1Data data = m_MifareUltralightData[pageNo];
            byte[] data_byte = new byte[]{writeBytes[0],
                                                        writeBytes[1],
                                                        writeBytes[2],
                                                        writeBytes[3]};

            if (data != null)
            {
                data.Data = HexStringConverter.ByteArrayToString2(data_byte, MaskType.Hexadecimal);
            }

            return Output;
        }

        /// <summary>
        /// The method name counts pages in decimal, where 36 is 0x24. It writes three lock bytes
        /// followed by 0xBD, and row 24 is updated regardless of the result.
        /// </summary>
        public UlcData LockBytes_WritePage36(Object arg, byte[] lockBits)
        {
            byte pageNo = 0x24;

            byte[] writeBytes = { (byte)lockBits[0], (byte)lockBits[1], (byte)lockBits[2], 0xBD };

            UlcData Input = new UlcData();
            Input.ArgumentMap.Add("PageNo", new List<Object>() { pageNo, typeof(byte) });
            Input.ArgumentMap.Add("Data", new List<Object>() { writeBytes, typeof(byte[]) });

            UlcData Output = m_provider.ExecuteUlcCommand("Write", Input);

            MF0EV1Data data = m_MifareUltralightData[pageNo];
            byte[] data_byte = new byte[]{writeBytes[0],
                                                        writeBytes[1],
                                                        writeBytes[2],
                                                        writeBytes[3]};

            if (data != null)
            {
                data.Data = HexStringConverter.ByteArrayToString2(data_byte, MaskType.Hexadecimal);
            }

            return Output;
        }

        public UlcData LockBytes_WritePage130(Object arg, byte[] lockBits)
        {
            // The page is 130 decimal. lockBits[1] goes to byte 2 and byte 1 is 0x00, the same
            // positions ExecuteCmd_EV1LockBytes reads back.
            byte pageNo = 0x82;
            byte[] writeBytes = { (byte)lockBits[0], 0X00, (byte)lockBits[1], 0xBD }; //byte 82[2] is written as 0x00, section 4.3.3, NT2H1311_NT2H1611_NT2H1311F0DT_NT2H1611F0DT.pdf

            UlcData Input = new UlcData();
            Input.ArgumentMap.Add("PageNo", new List<Object>() { pageNo, typeof(byte) });
            Input.ArgumentMap.Add("Data", new List<Object>() { writeBytes, typeof(byte[]) });

            UlcData Output = m_provider.ExecuteUlcCommand("Write", Input);
            MF0EV1Data data = m_MifareUltralightData[pageNo];
            byte[] data_byte = new byte[]{writeBytes[0],
                                                        writeBytes[1],
                                                        writeBytes[2],
                                                        writeBytes[3]};

            if (data != null)
            {
                data.Data = HexStringConverter.ByteArrayToString2(data_byte, MaskType.Hexadecimal);
            }

            return Output;
        }

        public UlcData LockBytes_WritePage226(Object arg, byte[] lockBits)
        {
            // The page is 226 decimal. The layout matches page 24: three lock bytes, then 0xBD.
            byte pageNo = 0xE2;

            byte[] writeBytes = { (byte)lockBits[0], (byte)lockBits[1], (byte)lockBits[2], 0xBD };

            UlcData Input = new UlcData();
            Input.ArgumentMap.Add("PageNo", new List<Object>() { pageNo, typeof(byte) });
            Input.ArgumentMap.Add("Data", new List<Object>() { writeBytes, typeof(byte[]) });

            UlcData Output = m_provider.ExecuteUlcCommand("Write", Input);

            MF0EV1Data data = m_MifareUltralightData[pageNo];
            byte[] data_byte = new byte[]{writeBytes[0],
                                                        writeBytes[1],
                                                        writeBytes[2],
                                                        writeBytes[3]};

            if (data != null)
            {
                data.Data = HexStringConverter.ByteArrayToString2(data_byte, MaskType.Hexadecimal);
            }

            return Output;
        }

        public UlcData LockBytes_WritePage40(Object arg, byte[] lockBits)
        {
            // The page is 40 decimal. The layout matches page 24: three lock bytes, then 0xBD.
            byte pageNo = 0x28;

            byte[] writeBytes = { (byte)lockBits[0], (byte)lockBits[1], (byte)lockBits[2], 0xBD };

            UlcData Input = new UlcData();
            Input.ArgumentMap.Add("PageNo", new List<Object>() { pageNo, typeof(byte) });
            Input.ArgumentMap.Add("Data", new List<Object>() { writeBytes, typeof(byte[]) });

            UlcData Output = m_provider.ExecuteUlcCommand("Write", Input);
            MF0EV1Data data = m_MifareUltralightData[pageNo];
            byte[] data_byte = new byte[]{writeBytes[0],
                                                        writeBytes[1],
                                                        writeBytes[2],
                                                        writeBytes[3]};

            if (data != null)
            {
                data.Data = HexStringConverter.ByteArrayToString2(data_byte, MaskType.Hexadecimal);
            }

            return Output;
        }

        public UlcData LockBytes_WritePage72(Object arg, byte[] lockBits)
        {
            // The page is 72 decimal. The layout matches page 0x82: byte 1 is written as 0x00 and
            // lockBits[1] goes to byte 2.
            byte pageNo = 0x48;

            byte[] writeBytes = { (byte)lockBits[0], 0x00, (byte)lockBits[1], 0xBD };

            UlcData Input = new UlcData();
            Input.ArgumentMap.Add("PageNo", new List<Object>() { pageNo, typeof(byte) });
            Input.ArgumentMap.Add("Data", new List<Object>() { writeBytes, typeof(byte[]) });

            UlcData Output = m_provider.ExecuteUlcCommand("Write", Input);
            MF0EV1Data data = m_MifareUltralightData[pageNo];

            byte[] data_byte = new byte[]{writeBytes[0],
                                                        writeBytes[1],
                                                        writeBytes[2],
                                                        writeBytes[3]};

            if (data != null)
            {
                data.Data = HexStringConverter.ByteArrayToString2(data_byte, MaskType.Hexadecimal);
            }

            return Output;
        }
        #endregion

        #region Data Grid Data Handling

        /// <summary>
        /// Resets row highlights at the start of each command, so only rows filled by that command
        /// end up light gray.
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            for (int i = 0; i < 0xFF; i++)
            {
                m_MifareUltralightData[i].Color = System.Windows.Media.Brushes.Transparent;
            }
        }

        private void SetTearingEventStatus(Boolean status)
        {
            if (status)
                TearEventVis = Visibility.Visible;
            else
                TearEventVis = Visibility.Collapsed;

        }

        private void SetSigVerifyStatus(Boolean status)
        {
            if (status)
                SigStatusVis = Visibility.Visible;
            else
                SigStatusVis = Visibility.Collapsed;

        }

        /// <summary>
        /// Highlights the row for a hex start address; the index relies on page number equalling
        /// row position.
        /// </summary>
        private void StartPageIndication(String m_SelectedStartAddr)
        {
            byte startaddr = 0;
            startaddr = HexStringConverter.StringToByte(m_SelectedStartAddr, MaskType.Hexadecimal);
            m_MifareUltralightData[startaddr].Color = System.Windows.Media.Brushes.LightGray;
        }

        #endregion

        #region Utility
        /// <summary>
        /// Resets per-card results: PACK text, signature text and bytes, the authentication flag
        /// and both version texts. Grid data, memory size and use case are kept.
        /// </summary>
        private void Clear()
        {
            ULEV1_Pack = String.Empty;
            ReadSignatureData = String.Empty;
            Signature = null;
            m_PWD_AUTH = false;
            ShareVersionInfo="";
            VersionInfo = null;
        }

        /// <summary>
        /// Performs the same reset as Clear, but only when the navigator's current module name
        /// contains ULTRALIGHT, ignoring case.
        /// </summary>
        private void ClearULEV1Data(Object arg)
        {
            if (GALRENIA.Modules.Navigator.NavigatorModule.moduleName != null && GALRENIA.Modules.Navigator.NavigatorModule.moduleName.ToUpper().Contains("ULTRALIGHT"))
            {
                ULEV1_Pack = String.Empty;
                ReadSignatureData = String.Empty;
                Signature = null;
                m_PWD_AUTH = false;
                ShareVersionInfo = "";
                VersionInfo = null;
            }
        }

        /// <summary>
        /// Forwards to Clear under the same module-name check, so reset events raised while another
        /// module is active leave this model alone.
        /// </summary>
        private void ClearAll(Object arg)
        {
            if (GALRENIA.Modules.Navigator.NavigatorModule.moduleName != null && GALRENIA.Modules.Navigator.NavigatorModule.moduleName.ToUpper().Contains("ULTRALIGHT"))
            {
                Clear();
            }
        }

        #endregion

        #region radiobuttondesign change

        private void ExecuteRadioButtonCommand(object arg)
        {

            // Queued on the dispatcher. Any parameter other than "SW_KEY", including "HW_KEY",
            // selects the hardware store, and the two flags always end up opposite.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
             new ThreadStart(() =>
             {
                 String parameter = (String)arg;
         
                 switch (parameter)

                 {
                     case "HW_KEY":
                         HWKeyStore = true;
                         SWKeyStore = false;
                         break;
                     case "SW_KEY":
                         HWKeyStore = false;
                         SWKeyStore = true;
                         break;
                     default:
                         HWKeyStore = true;
                         SWKeyStore = false;
                         break;
                 }
             }));

        }
        #endregion

        public override void Execute()
        {
        }

        /// <summary>
        /// Writes ten values in a fixed order that Deserialize reads back in exactly the same
        /// order. Adding, removing or reordering one value breaks streams written before the
        /// change.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // .Value requires CompatibilityWrite to be non-null at save time.
                formatter.Serialize(stream, CompatibilityWrite.Value);
                formatter.Serialize(stream, SelectedCounter);
                formatter.Serialize(stream, String.IsNullOrEmpty(ULEV1_ReadCntr)?"":ULEV1_ReadCntr);
                formatter.Serialize(stream, SelectedStartAddr);
                formatter.Serialize(stream, SelectedEndAddr);
                formatter.Serialize(stream, PublicKeySelectedValue);
                // The password and grid collections are written whole, so their item types have to
                // be serializable by the formatter.
                formatter.Serialize(stream, MifareUltralightPasswd);
                formatter.Serialize(stream, MifareUltralightData);
                formatter.Serialize(stream, SelectedAuthIndex);
                formatter.Serialize(stream, SelectedDataAccessIndex);
            }
            catch (Exception)
            {
                // "throw;" rethrows the exception with its original stack trace.
                throw;
            }
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Values are assigned through the public setters, so notifications fire and the
                // address setters add restored addresses to their lists.
                CompatibilityWrite = (bool?)formatter.Deserialize(stream);
                SelectedCounter = (KeyValuePair<String, Byte>)formatter.Deserialize(stream);
                ULEV1_ReadCntr = (string)formatter.Deserialize(stream);
                SelectedStartAddr = (string)formatter.Deserialize(stream);
                SelectedEndAddr = (string)formatter.Deserialize(stream);
                PublicKeySelectedValue = (String)formatter.Deserialize(stream);
                MifareUltralightPasswd = (ObservableCollection<MF0EV1Passwd>)formatter.Deserialize(stream);
                // The restored grid replaces the collection, and later reads and writes index into
                // the new rows by page number.
                MifareUltralightData = (ObservableCollection<MF0EV1Data>)formatter.Deserialize(stream);
                SelectedAuthIndex = (int)formatter.Deserialize(stream);
                SelectedDataAccessIndex = (int)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }

        }


    }
}
