/*
 * Backs a WPF page that reads and writes a tag's 256 four-byte pages, and also handles its version
 * data, signature, sector selection and password authentication. Each tag operation puts named
 * arguments into an Ntagi2cData ArgumentMap and passes it, with a command name such as "Read" or
 * "Fast Read", to the provider resolved in the constructor. On status 0, the returned bytes are
 * copied into the NtagI2cV2Data rows, whose index equals the page number, and the touched rows are
 * colored light gray; most failures call Clear. Get Version sets m_MemorySize, and the public
 * helpers later use it to choose page addresses. Profile, field and reader events reset the
 * selections and rebuild the grid.
 */
using ActionService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.ProfileManager;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using System.Reflection;
using GALRENIA.Resources;
using System.Windows.Threading;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Defines the model for the NTAG I2C plus page, which is used to interface with the business logic in
    /// order to send and receive data.
    /// </summary>
    public class NTAGI2CV2Model : BaseModel, INTAGI2CV2Model
    {
        private ObservableCollection<String> m_DivInputList;
        /// <summary>
        /// Holds the diversification input text. Password authentication parses it with
        /// DivInputMask, but only while DiversifyAuth is true.
        /// </summary>
        private String m_SelectedDivInput;

        #region Commands Declarations

        /// <summary>
        /// Lazily created by ChangeRadioButtonSelectionCommand. It switches between the hardware
        /// and software key store flags.
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionCommand;
        /* *********** Add Key Options *********** */
        private Dictionary<String, byte> m_KeyNumbers;
        /// <summary>
        /// The selected entry of m_KeyNumbers. The constructor sets it to the first entry, "00"
        /// mapped to 0. Its Value is sent as KeyNo when the hardware key store is used.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        /// <summary>
        /// Maps the two-digit hex strings "00" to "FF" to byte values 0 to 255. The selected Value
        /// is sent as KeyVersion on the hardware key store path.
        /// </summary>
        private Dictionary<String, byte> m_KeyVersion;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;

        /*************mifare ultralight****************/
        private ObservableCollection<CardData> m_NtagI2cV2Data;
        
        /// <summary>
        /// The rows currently selected in the grid. Read, Write and Fast Write act on this list, so
        /// it decides which pages are sent to the tag. Serialize does not write it, so it is not
        /// restored with the grid.
        /// </summary>
        [NonSerialized]
        private IList m_SelectedNtagI2cV2Data;
        /// <summary>
        /// Multi-line text built by ExecuteCmd_NTAG_GetVersion from the version bytes. Clear and
        /// ClearULEV1Data set it to null.
        /// </summary>
        private string m_VersionInfo;

        /// <summary>
        /// The version bytes as one hex string with no spaces, next to the formatted text in
        /// m_VersionInfo. The clear handlers reset it to an empty string.
        /// </summary>
        [NonSerialized]
        private string m_ShareVersionInfo;
        /// <summary>
        /// The software password rows. The constructor fills five rows labelled "1" to "5". In
        /// password authentication, only the first selected row is used.
        /// </summary>
        private ObservableCollection<CardPassword> m_MifareUltralightPasswd;
        [NonSerialized]
        private IList m_SelectedMifareUltralightPasswd;
        /// <summary>
        /// Hex text of the PACK bytes returned by a successful password authentication. No clear
        /// handler resets it.
        /// </summary>
        private string m_NTAG_Pack;
        /// <summary>
        /// The signature shown as two hex lines of 16 bytes each, built by
        /// ExecuteCmd_NTAGReadSignatureCommand.
        /// </summary>
        private string m_ReadSignatureData;
        [NonSerialized]
        private string m_VerifySigStatus;
        [NonSerialized]
        private ObservableCollection<string> m_StartAddrList;
        [NonSerialized]
        private string m_SelectedStartAddr;
        /// <summary>
        /// Address choices for the end of a Fast Read range. After the first SelectedEndAddr
        /// assignment, the setter replaces it with the end collection.
        /// </summary>
        private ObservableCollection<string> m_EndAddrList;
        [NonSerialized]
        private string m_SelectedEndAddr;
        /// <summary>
        /// Backing lists that the address setters check against. A value not already present is
        /// appended, and the list is then reassigned to StartAddrList or EndAddrList.
        /// </summary>
        private ObservableCollection<string> start, end;
        /// <summary>
        /// The four sector choices "00" to "03". Sector Select parses the selection as a hex byte.
        /// </summary>
        private ObservableCollection<string> m_SectorList;
        [NonSerialized]
        private string m_SelectedSector;
        /// <summary>
        /// The sector last confirmed by Sector Select. It becomes "-" when that command fails and
        /// "00" whenever Clear runs.
        /// </summary>
        [NonSerialized]
        private string m_valSelectedSector;

        [NonSerialized]
        private RelayCommand m_Cmd_NTAGReadCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGWriteCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGFastWriteCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGPasswdAuthCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAG_GetVersion;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGFastReadCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGReadSignatureCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGVerifySignatureCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_EditUserConfiguration;
        [NonSerialized]
        private RelayCommand m_Cmd_EditUserSession;
        [NonSerialized]
        private RelayCommand m_Cmd_EV1LockBytes;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGSectorSelect;
        /// <summary>
        /// Full clone of the bytes returned by Read Signature. Verify Signature sends it, and skips
        /// the provider call while it is null.
        /// </summary>
        [NonSerialized]
        private byte[] m_Signature;

        #endregion

        #region Members
        /// <summary>
        /// Backing field for DivInputMask. This is the mask used to parse SelectedDivInput during
        /// password authentication.
        /// </summary>
        private MaskType oe;
        public MaskType DivInputMask
        {
            get => oe;
            set => oe = value;
        }
        /// <summary>
        /// Resolved from the container under the name "Ntagi2cProvider". Every tag command and the
        /// CanExecute check go through this instance.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Controls whether the verify result text is shown. Read Signature and password
        /// authentication collapse it, and a completed verification makes it visible.
        /// </summary>
        private Visibility m_SigStatusVis;

        /// <summary>
        /// Set to true after a password authentication that returns status 0 and a PACK. Within
        /// this class it is only ever set to true.
        /// </summary>
        public bool m_PWD_AUTH = false;

        /// <summary>
        /// Holds a single hex public key string. Verify Signature parses the selected entry into
        /// bytes.
        /// </summary>
        private ObservableCollection<string> m_PublicKeyList;
        [NonSerialized]
        private string m_PublicKeySelectedValue;
        #endregion

        #region user configuration / user data memory  size
        /// <summary>
        /// Set by Get Version from the storage-size byte and given no change notification.
        /// Session_NTAG_Read, EditUserConfig_NTAG_Read and EditUserConfig_NTAG_Write choose their
        /// pages from it. Until Get Version runs, it keeps the constructor's MS5.
        /// </summary>
        [NonSerialized]
        public MemorySize m_MemorySize;
        #endregion

        #region user configuration / user data memory  size
        [NonSerialized]
        public UseCase m_UseCase;
        #endregion

        #region user configuration / lock bits
        /// <summary>
        /// Before the lock-byte window opens, ExecuteCmd_EV1LockBytes copies bytes 2 and 3 of grid
        /// row 0x02 into val[0] and val[1] of the static provider. That window receives both
        /// providers.
        /// </summary>
        [NonSerialized]
        public LockByteStaticDataProvider lockBpage_static_data;
        [NonSerialized]
        public LockByteDynamicDataProvider lockBpage_dynamic_data;
        #endregion

        /// <summary>
        /// Backing value for CurrentKeyType. Its getter forces it to 1 while
        /// ProfileModel.SamReaderFlag equals 1.
        /// </summary>
        private int m_currentKeyType = 0;

        /// <summary>
        /// Backing field for DataMask. The constructor sets it to HEX_STR_WITH_NO_SPACE, and it is
        /// used to parse grid row 0x02 for the lock-byte window.
        /// </summary>
        private MaskType of;
        public MaskType DataMask { 
            get => of; 
            set => of = value; 
        }
        /// <summary>
        /// Defaults: diversification off, hardware key store off and software key store on. With
        /// these, password authentication uses the selected password row.
        /// </summary>
        private Nullable<bool> m_DiversifyAuth = false;
        private Nullable<bool> m_HWKeyStore = false;
        private Nullable<bool> m_SWKeyStore = true;

        private Nullable<bool> m_CompatibilityWrite = false;
        
        /// <summary>
        /// Wires the events to the clear handlers, then fills every lookup list and the 256-row
        /// grid. The index arithmetic in the command handlers relies on the grid's layout.
        /// </summary>
        public NTAGI2CV2Model(IUnityContainer container, IEventAggregator eventAggregator)
            : base("NTAGI2C Plus Product", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // The named registration picks the provider for this page. All reads, writes and
            // checks go to this one instance.
            m_provider = m_container.Resolve<IProvider>(@"Ntagi2cProvider");
            // Close profile, RF reset, Request A and field off all call ClearAll, and idle
            // activation calls ClearULEV1Data. ThreadOption.UIThread delivers these on the UI
            // thread. The true argument keeps a strong reference to the handler, so the
            // subscription lives as long as the aggregator.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(ClearULEV1Data, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RequestAEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            
            #region *************** Add Key Options ***************
            m_KeyNumbers = new Dictionary<string, byte>();
            // Key numbers run from 0 to 127 inclusive, giving 128 entries keyed "00" to "7F".
            for (int idx = 0; idx <= 127; idx++)
                m_KeyNumbers.Add(String.Format("{0:X2}", idx), (byte)idx);
            m_SelectedKeyNumber = m_KeyNumbers.First();
            
            m_KeyVersion = new Dictionary<string, byte>();
            for (int idx = 0x00; idx <= 0xFF; idx++)
                m_KeyVersion.Add(String.Format("{0:X2}", idx), (byte)idx);
            m_SelectedKeyVersion = m_KeyVersion.First();
            #endregion

            // Initialize
            m_NtagI2cV2Data = new ObservableCollection<CardData>();
            #region data grid region
            // Creates rows "00" to "FF" with data "00000000". Row index therefore equals page
            // number; for example, m_NtagI2cV2Data[0xE8] is page "E8". Every handler that indexes
            // by page depends on this, and ClearNTagI2cV2Grid rebuilds the same layout.
            for (int idx = 0; idx <= 255; idx++)
            {
                string block = string.Format("{0:X2}", idx);
                m_NtagI2cV2Data.Add(new CardData(block, "00000000",Brushes.Transparent,false));
            }
            // Starts with the first row selected, so a Read or Write before any user selection
            // acts on page "00".
            m_SelectedNtagI2cV2Data = new List<CardData>() { m_NtagI2cV2Data.First() };
            #endregion
            #region user configuration / user data memory size
            m_MemorySize = MemorySize.MS5;
            #endregion

            #region user configuration / range of addresses that are diversified writable (routing access)
            m_UseCase = UseCase.UC6;
            #endregion

            #region NTAG_FAST_READ
            start = new ObservableCollection<string>();
            end = new ObservableCollection<string>();
            // Fills start and end with the same 256 strings, "00" to "FF".
            for (int idx = 0; idx <= 255; idx++)
            {
                string data = string.Format("{0:X2}", idx);
                start.Add(data);
                end.Add(data);
            }
            // Copies the items into a new collection. Until a setter reassigns it, the bound list
            // is separate from start.
            m_StartAddrList = new ObservableCollection<string>(start);
            m_SelectedStartAddr = m_StartAddrList.First();
            m_EndAddrList = new ObservableCollection<string>(end);
            // The end address defaults to the last entry, so an unchanged Fast Read asks for pages
            // 0x00 to 0xFF, which is 256 pages, or 1024 bytes.
            m_SelectedEndAddr = m_EndAddrList.Last();
            #endregion

            #region NTAG_SECTOR_SELECT
            // m_SelectedSector is not set here. It stays null until Clear, ClearULEV1Data or the
            // view assigns it.
            m_SectorList = new ObservableCollection<String>() {
                @"00","01","02","03"
            };
            #endregion

            DataMask = MaskType.HEX_STR_WITH_NO_SPACE;

            #region user configuration / lock bits
            lockBpage_static_data = new LockByteStaticDataProvider();
            lockBpage_dynamic_data = new LockByteDynamicDataProvider();
            #endregion

            m_MifareUltralightPasswd = new ObservableCollection<CardPassword>();

            // Builds five password rows labelled "1" to "5". Each has password "00000000" and
            // description "Description".
            for (int idx = 1; idx <= 5; idx++)
            {
                string data = string.Format("{0}", new object[] { idx });
                string desc = string.Format("Description");
                m_MifareUltralightPasswd.Add(new CardPassword(data, "00000000",desc));
            }
            m_SelectedMifareUltralightPasswd = new List<CardPassword>() { m_MifareUltralightPasswd.First() };
            #region PublicKey
            // The public key list has one entry, which is selected by default.
            m_PublicKeyList = new ObservableCollection<string>()
            {
                @"04494E1A386D3D3CFE3DC10E5DE68A499B1C202DB5B132393E89ED19FE5BE8BC61"
            };
            m_PublicKeySelectedValue = m_PublicKeyList.First();
            #endregion
        }

        #region properties

        public Nullable<bool> HWKeyStore
        {
            get { return m_HWKeyStore; }
            set
            {
                m_HWKeyStore = value;
                Notify(@"HWKeyStore");
            }
        }

        public Nullable<bool> SWKeyStore
        {
            get { return m_SWKeyStore; }
            set
            {
                m_SWKeyStore = value;
                Notify(@"SWKeyStore");
            }
        }

        public Dictionary<String, byte> KeyNumbers { get { return m_KeyNumbers; } }
        public KeyValuePair<String, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify(@"SelectedKeyNumber");
            }
        }

        public Dictionary<String, byte> KeyVersion { get { return m_KeyVersion; } }
        public KeyValuePair<String, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify(@"SelectedKeyVersion");
            }
        }

        public Nullable<bool> DiversifyAuth
        {
            get { return m_DiversifyAuth; }
            set
            {
                m_DiversifyAuth = value;
                Notify(@"DiversifyAuth");
            }
        }

        /// <summary>
        /// The text that password authentication parses with DivInputMask when DiversifyAuth is
        /// true.
        /// </summary>
        public String SelectedDivInput
        {
            get { return m_SelectedDivInput; }
            set
            {
                m_SelectedDivInput = value;
                Notify(@"SelectedDivInput");
            }
        }

        /*****mifare ultralight passwords*****/

        public ObservableCollection<CardPassword> MifareUltralightPasswd
        {
            get { return m_MifareUltralightPasswd; }
            set
            {
                m_MifareUltralightPasswd = value;
                Notify(@"MifareUltralightPasswd");
            }
        }

        public IList SelectedMifareUltralightPasswd
        {
            get { return m_SelectedMifareUltralightPasswd; }
            set
            {
                m_SelectedMifareUltralightPasswd = value;
                Notify(@"SelectedMifareUltralightPasswd");
            }
        }
        /*****mifare ultralight block data*****/
        public ObservableCollection<CardData> NtagI2cV2Data
        {
            get { return m_NtagI2cV2Data; }
            set
            {
                m_NtagI2cV2Data = value;
                Notify(@"NtagI2cV2Data");
            }
        }

        /// <summary>
        /// Besides storing the selection, the setter copies the first and last selected rows' Block
        /// into the start and end addresses. For example, rows "10", "11" and "12" give start "10"
        /// and end "12". The order is the list's order, not the lowest and highest pages. An empty
        /// list leaves the addresses unchanged, and the value must not be null because Count is
        /// read.
        /// </summary>
        public IList SelectedNtagI2cV2Data
        {
            get { return m_SelectedNtagI2cV2Data; }
            set
            {
                m_SelectedNtagI2cV2Data = value;
                if (m_SelectedNtagI2cV2Data.Count == 1)
                {
                    CardData item = (CardData)m_SelectedNtagI2cV2Data[0];
                    
                    SelectedStartAddr = item.Block;
                    SelectedEndAddr = item.Block;
                    
                }
                else if (m_SelectedNtagI2cV2Data.Count > 1)
                {
                    CardData firstItem = (CardData)m_SelectedNtagI2cV2Data[0];
                    CardData LastItem = (CardData)m_SelectedNtagI2cV2Data[m_SelectedNtagI2cV2Data.Count - 1];
                    SelectedStartAddr = firstItem.Block;
                    SelectedEndAddr = LastItem.Block;
                    
                }
                Notify(@"SelectedNtagI2cV2Data");
            }
        }
        /*****NTAG_I2C_VERIFY_SIGNATURE*****/
        public ObservableCollection<String> PublicKeyList
        {
            get { return m_PublicKeyList; }
            set
            {
                m_PublicKeyList = value;
                Notify("PublicKey");
            }
        }
        public String PublicKeySelectedValue
        {
            get { return m_PublicKeySelectedValue; }
            set
            {
                m_PublicKeySelectedValue = value;
                Notify("PublicKeySelectedValue");
            }
        }
        public ObservableCollection<string> StartAddrList
        {
            get { return m_StartAddrList; }
            set
            {
                m_StartAddrList = value;
                Notify(@"StartAddrList");
            }
        }

        /// <summary>
        /// Each assignment searches start for the new value. If the value is found, StartAddrList
        /// is reassigned to start. If not, for example a deserialized value outside "00" to "FF",
        /// it is appended first. Either way a StartAddrList change notification is raised before
        /// SelectedStartAddr.
        /// </summary>
        public string SelectedStartAddr
        {
            get { return m_SelectedStartAddr; }
            set
            {
                m_SelectedStartAddr = value;
                String itemToAdd = SelectedStartAddr;
                bool dup = false;
                for (int i = 0; i < start.Count; i++)
                {
                    if (String.Equals(itemToAdd, start[i]))
                    {
                        StartAddrList = start;
                        dup = true;
                        break;
                    }
                }
                if (!dup)
                {
                    start.Add(itemToAdd);
                    StartAddrList = start;
                }
                Notify(@"SelectedStartAddr");
            }
        }

        public ObservableCollection<string> EndAddrList
        {
            get { return m_EndAddrList; }
            set
            {
                m_EndAddrList = value;
                Notify(@"EndAddrList");
            }
        }

        /// <summary>
        /// Mirrors SelectedStartAddr for the end list. A value missing from end is appended, so
        /// EndAddrList.Last() may then no longer be "FF".
        /// </summary>
        public string SelectedEndAddr
        {
            get { return m_SelectedEndAddr; }
            set
            {
                m_SelectedEndAddr = value;
                String itemToAdd = SelectedEndAddr;
                bool dup = false;
                for (int i = 0; i < end.Count; i++)
                {
                    if (String.Equals(itemToAdd, end[i]))
                    {
                        EndAddrList = end;
                        dup = true;
                        break;
                    }
                }
                if (!dup)
                {
                    end.Add(itemToAdd);
                    EndAddrList = end;
                }
                Notify(@"SelectedEndAddr");
            }
        }

        /*****NTAG SECTOR SELECT*****/
        public ObservableCollection<string> SectorList
        {
            get
            {
                return m_SectorList;
            }
        }

        /// <summary>
        /// Sector Select parses this as hex with no spaces. For example, "02" sends sector byte
        /// 0x02.
        /// </summary>
        public string SelectedSector
        {
            get { return m_SelectedSector; }
            set
            {
                m_SelectedSector = value;
                Notify(@"SelectedSector");
            }
        }
        
        public Visibility SigStatusVis
        {
            get { return m_SigStatusVis; }
            set
            {
                m_SigStatusVis = value;
                Notify(@"SigStatusVis");
            }
        }

        /* NTAG SECTOR SELECT (indication of current sector) */

        public string valSelectedSector
        {
            get { return m_valSelectedSector; }
            set
            {
                m_valSelectedSector = value;
                Notify(@"valSelectedSector");
            }
        }
        
        public byte[] Signature
        {
            get { return m_Signature; }
            set
            {
                m_Signature = value;
                Notify(@"Signature");
            }
        }
        
        #endregion

        #region relaycommands

        /// <summary>
        /// Each tag command is created on first access and cached in its field. Its CanExecute asks
        /// m_provider.CanExecuteNtagi2cCommand, so availability depends on the provider.
        /// </summary>
        public ICommand Cmd_NTAGReadCommand
        {
            get
            {
                if (m_Cmd_NTAGReadCommand == null)
                {
                    m_Cmd_NTAGReadCommand = new RelayCommand(ExecuteCmd_NTAGReadCommand, CanExecuteCommand);
                }
                return m_Cmd_NTAGReadCommand;
            }
        }

        public ICommand Cmd_NTAGWriteCommand
        {
            get
            {
                if (m_Cmd_NTAGWriteCommand == null)
                {
                    m_Cmd_NTAGWriteCommand = new RelayCommand(ExecuteCmd_NTAGWriteCommand, CanExecuteCommand);
                }
                return m_Cmd_NTAGWriteCommand;
            }
        }

        public ICommand Cmd_NTAGFastWriteCommand
        {
            get
            {
                if (m_Cmd_NTAGFastWriteCommand == null)
                {
                    m_Cmd_NTAGFastWriteCommand = new RelayCommand(ExecuteCmd_NTAGFastWriteCommand, CanExecuteCommand);
                }
                return m_Cmd_NTAGFastWriteCommand;
            }
        }

        public ICommand Cmd_NTAGPasswdAuthCommand
        {
            get
            {
                if (m_Cmd_NTAGPasswdAuthCommand == null)
                {
                    m_Cmd_NTAGPasswdAuthCommand = new RelayCommand(ExecuteCmd_NTAGPasswdAuthCommand, CanExecuteCommand);
                }
                return m_Cmd_NTAGPasswdAuthCommand;
            }
        }

        public string NTAG_Pack
        {
            get
            {
                return m_NTAG_Pack;
            }
            set
            {
                m_NTAG_Pack = value;
                Notify("NTAG_Pack");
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
                Notify(@"ReadSignatureData");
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
                Notify(@"VerifySigStatus");
            }
        }

        public ICommand Cmd_NTAG_GetVersion
        {
            get
            {
                if (m_Cmd_NTAG_GetVersion == null)
                {
                    m_Cmd_NTAG_GetVersion = new RelayCommand(ExecuteCmd_NTAG_GetVersion, CanExecuteCommand);
                }
                return m_Cmd_NTAG_GetVersion;
            }
        }

        public ICommand Cmd_NTAGSectorSelect
        {
            get
            {
                if (m_Cmd_NTAGSectorSelect == null)
                {
                    m_Cmd_NTAGSectorSelect = new RelayCommand(ExecuteCmd_NTAGSectorSelect, CanExecuteCommand);
                }
                return m_Cmd_NTAGSectorSelect;
            }
        }
        
        public ICommand Cmd_NTAGFastReadCommand
        {
            get
            {
                if (m_Cmd_NTAGFastReadCommand == null)
                {
                    m_Cmd_NTAGFastReadCommand = new RelayCommand(ExecuteCmd_NTAGFastReadCommand, CanExecuteCommand);
                }
                return m_Cmd_NTAGFastReadCommand;
            }
        }

        public ICommand Cmd_NTAGReadSignatureCommand
        {
            get
            {
                if (m_Cmd_NTAGReadSignatureCommand == null)
                {
                    m_Cmd_NTAGReadSignatureCommand = new RelayCommand(ExecuteCmd_NTAGReadSignatureCommand, CanExecuteCommand);
                }
                return m_Cmd_NTAGReadSignatureCommand;
            }
        }

        public ICommand Cmd_NTAGVerifySignatureCommand
        {
            get
            {
                if (m_Cmd_NTAGVerifySignatureCommand == null)
                {
                    m_Cmd_NTAGVerifySignatureCommand = new RelayCommand(ExecuteCmd_NTAGVerifySignatureCommand, CanExecuteCommand);
                }
                return m_Cmd_NTAGVerifySignatureCommand;
            }
        }

        public ICommand Cmd_EditUserConfiguration
        {
            get
            {
                if (m_Cmd_EditUserConfiguration == null)
                {
                    m_Cmd_EditUserConfiguration = new RelayCommand(ExecuteCmd_EditUserConfiguration, CanExecuteCommand);
                }
                return m_Cmd_EditUserConfiguration;
            }
        }

        /// <summary>
        /// Backed by the field m_Cmd_EditUserSession. It opens the session register window.
        /// </summary>
        public ICommand Cmd_ReadSessionRegister
        {
            get
            {
                if (m_Cmd_EditUserSession == null)
                {
                    m_Cmd_EditUserSession = new RelayCommand(ExecuteCmd_ReadSessionRegister, CanExecuteCommand);
                }
                return m_Cmd_EditUserSession;
            }
        }

        /// <summary>
        /// Backed by m_Cmd_EV1LockBytes. It opens the lock-byte window after copying page 2 bytes
        /// from the grid.
        /// </summary>
        public ICommand Cmd_NTAGLockBytes
        {
            get
            {
                if (m_Cmd_EV1LockBytes == null)
                {
                    m_Cmd_EV1LockBytes = new RelayCommand(ExecuteCmd_EV1LockBytes, CanExecuteCommand);
                }
                return m_Cmd_EV1LockBytes;
            }
        }

        public Nullable<bool> CompatibilityWrite
        {
            get { return m_CompatibilityWrite; }
            set
            {
                m_CompatibilityWrite = value;
                Notify(@"CompatibilityWrite");
            }
        }

        /// <summary>
        /// Reading has side effects: while ProfileModel.SamReaderFlag is 1, the getter stores 1 in
        /// m_currentKeyType, so later reads return 1 as well. Setting stores the value, notifies,
        /// and resets SamReaderFlag to 0. After a set, reads return the set value until the flag
        /// becomes 1 again.
        /// </summary>
        public int CurrentKeyType {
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
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        public void KeyStore_TypeSelection(int KeyType)
        {

        }

        /// <summary>
        /// Created without a CanExecute delegate, unlike the tag commands. It only changes the two
        /// key store flags and never calls the provider.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                if (m_ChangeRadioButtonSelectionCommand == null)
                {
                    m_ChangeRadioButtonSelectionCommand = new RelayCommand(ExecuteRadioButtonCommand);
                }
                return m_ChangeRadioButtonSelectionCommand;
            }
        }
        #endregion

        #region methods

        //
        // Summary:
        //     Provides the code of the model that is run when the module is initialized.
        public override void Execute()
        {
        }

        /// <summary>
        /// Writes the start address, the end address and then the grid collection. Deserialize
        /// reads them back in the same order, so the two methods must change together. Exceptions
        /// are rethrown unchanged.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedStartAddr);
                formatter.Serialize(stream, SelectedEndAddr);
                formatter.Serialize(stream, NtagI2cV2Data);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Assigns through the properties, so the address setters append values missing from the
        /// lists and notifications are raised. Replacing NtagI2cV2Data swaps the whole collection,
        /// and every handler then indexes into the restored rows.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                SelectedStartAddr = (String)formatter.Deserialize(stream);
                SelectedEndAddr = (String)formatter.Deserialize(stream);
                NtagI2cV2Data = (ObservableCollection<CardData>)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Shared CanExecute for all tag commands. The argument is ignored.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// BeginInvoke queues the work on the UI Dispatcher and returns immediately. For each
        /// selected row, one page number is sent to "Read", and 16 returned bytes fill that row and
        /// the next three. Pages past "FF" wrap to "00": a read of "FE" fills FE, FF, 00 and 01.
        /// With several rows selected, overlapping rows take the bytes of the later read.
        /// </summary>
        private void ExecuteCmd_NTAGReadCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                DataGridBackgroundColorTransparent();
                foreach (CardData item in SelectedNtagI2cV2Data)
                {
                    Ntagi2cData parameters = new Ntagi2cData();
                    byte selectedStartAddress = (byte)HexStringConverter.StringToByte(item.Block, MaskType.HEX_STR_WITH_NO_SPACE);
                    parameters.ArgumentMap.Add(@"PageNo", new List<Object>() { selectedStartAddress, typeof(byte) });
                    Ntagi2cData result = new Ntagi2cData();
                    result = m_provider.ExecuteNtagi2cCommand(@"Read", parameters);
                    if (result.Status == 0)
                    {
                        // Clones the returned buffer so the grid text is built from a private
                        // copy.
                        byte[] reslutdata = (byte[])(result.ArgumentMap["Data"][0] as byte[]).Clone();
                        // Finds the row by Block, ignoring case. The exact comparisons against
                        // "FF", "FE" and "FD" below still match, because the rows are created as
                        // uppercase "X2" strings.
                        CardData fItem = m_NtagI2cV2Data.Where(item_to_update => item_to_update.Block.Equals(item.Block, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                        CardData sItem = m_NtagI2cV2Data[0];
                        CardData tItem = m_NtagI2cV2Data[0];
                        CardData fourItem = m_NtagI2cV2Data[0];

                        // Chooses the three following rows with wrap-around. For example,
                        // selectedStartAddress 0xFD gives rows 0xFE and 0xFF and then row 0.
                        // Without this, selectedStartAddress + 3 would pass index 255.
                        if (fItem.Block == "FF")
                        {
                            sItem = m_NtagI2cV2Data[0];
                            tItem = m_NtagI2cV2Data[1];
                            fourItem = m_NtagI2cV2Data[2];
                        }
                        else if (fItem.Block == "FE")
                        {
                            sItem = m_NtagI2cV2Data[selectedStartAddress + 1];
                            tItem = m_NtagI2cV2Data[0];
                            fourItem = m_NtagI2cV2Data[1];
                        }
                        else if (fItem.Block == "FD")
                        {
                            sItem = m_NtagI2cV2Data[selectedStartAddress + 1];
                            tItem = m_NtagI2cV2Data[selectedStartAddress + 2];
                            fourItem = m_NtagI2cV2Data[0];
                        }
                        else  // default
                        {
                            sItem = m_NtagI2cV2Data[selectedStartAddress + 1];
                            tItem = m_NtagI2cV2Data[selectedStartAddress + 2];
                            fourItem = m_NtagI2cV2Data[selectedStartAddress + 3];
                        }
                        // Splits the 16-byte response into four 4-byte pages in order. The
                        // response must hold at least 16 bytes.
                        byte[] arrOne = new byte[] { (byte)reslutdata[0], (byte)reslutdata[1], (byte)reslutdata[2], (byte)reslutdata[3] };
                        byte[] arrsec = new byte[] { (byte)reslutdata[4], (byte)reslutdata[5], (byte)reslutdata[6], (byte)reslutdata[7] };
                        byte[] arrtrd = new byte[] { (byte)reslutdata[8], (byte)reslutdata[9], (byte)reslutdata[10], (byte)reslutdata[11] };
                        byte[] arrfor = new byte[] { (byte)reslutdata[12], (byte)reslutdata[13], (byte)reslutdata[14], (byte)reslutdata[15] };
                        if (fItem != null)
                        {
                            fItem.Data = HexStringConverter.ByteArrayToString2(arrOne, MaskType.HEX_STR_WITH_NO_SPACE);
                            fItem.Color = Brushes.LightGray;
                        }
                        if (sItem != null)
                        {
                            sItem.Data = HexStringConverter.ByteArrayToString2(arrsec, MaskType.HEX_STR_WITH_NO_SPACE);
                            sItem.Color = Brushes.LightGray;
                        }
                        if (tItem != null)
                        {
                            tItem.Data = HexStringConverter.ByteArrayToString2(arrtrd, MaskType.HEX_STR_WITH_NO_SPACE);
                            tItem.Color = Brushes.LightGray;
                        }
                        if(fourItem != null)
                        {
                            fourItem.Data = HexStringConverter.ByteArrayToString2(arrfor, MaskType.HEX_STR_WITH_NO_SPACE);
                            fourItem.Color = Brushes.LightGray;
                        }
                    }
                    else
                    {
                        // A failed read resets the UID, version text, signature text and sectors
                        // through Clear. The grid keeps its data.
                        Clear();
                    }
                }
            }));
        }

        /// <summary>
        /// Writes each selected row as a separate "Write" of its own Data, parsed as hex with no
        /// spaces. For example, row "05" holding "01020304" sends page 0x05 with bytes 01 02 03 04.
        /// A failed write calls Clear but the loop goes on to the next row.
        /// </summary>
        private void ExecuteCmd_NTAGWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                DataGridBackgroundColorTransparent();
                foreach (CardData item in SelectedNtagI2cV2Data)
                {
                    Ntagi2cData parameters = new Ntagi2cData();
                    byte selectedStartAddress = (byte)HexStringConverter.StringToByte(item.Block, MaskType.HEX_STR_WITH_NO_SPACE);
                    byte[] data = HexStringConverter.StringToByteArray(item.Data, MaskType.HEX_STR_WITH_NO_SPACE);
                    // Page 0x02 needs confirmation in a Yes/No box first. Answering No skips only
                    // that row, and the remaining selected rows are still written.
                    if(selectedStartAddress == 0x02)
                    {
                        string message;
                        if (selectedStartAddress == 0x02)// lock byte page
                            message = "Do you really want to write to Page" + selectedStartAddress + "\ncontaining static lock bits?";
                        else
                            message = "Do you really want to write to Page" + selectedStartAddress + "\ncontaining dynamic lock bits)?";
                        string caption = "Lock Bits Warning";
                        MessageBoxButton buttons = MessageBoxButton.YesNo;
                        MessageBoxImage icons = MessageBoxImage.Exclamation;
                        MessageBoxResult result = MessageBox.Show(message, caption, buttons, icons);
                        if (result == MessageBoxResult.Yes)
                        {
                            parameters.ArgumentMap.Add(@"PageNo", new List<Object>() { selectedStartAddress, typeof(byte) });
                            parameters.ArgumentMap.Add(@"Data", new List<Object>() { data, typeof(byte[]) });
                            Ntagi2cData result1 = new Ntagi2cData();
                            result1 = m_provider.ExecuteNtagi2cCommand(@"Write", parameters);
                            if (result1.Status != 0)
                            {
                                    this.Clear();
                            }
                        }
                    }
                    else
                    {
                        parameters.ArgumentMap.Add(@"PageNo", new List<Object>() { selectedStartAddress, typeof(byte) });
                        parameters.ArgumentMap.Add(@"Data", new List<Object>() { data, typeof(byte[]) });
                        Ntagi2cData result1 = new Ntagi2cData();
                        result1 = m_provider.ExecuteNtagi2cCommand(@"Write", parameters);
                        if (result1.Status != 0)
                        {
                                this.Clear();
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Joins the Data of the selected rows, in selection order, into one array and sends it to
        /// "Fast Write" with no page argument. Only exactly 64 bytes are accepted. For example, 16
        /// rows of 4 bytes pass, while 15 rows give 60 bytes and show the message. An empty
        /// selection leaves final_data null and shows the same message.
        /// </summary>
        private void ExecuteCmd_NTAGFastWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                DataGridBackgroundColorTransparent();
                Ntagi2cData parameters = new Ntagi2cData();
                byte[] final_data = null;
                
                foreach (CardData item in SelectedNtagI2cV2Data)
                {
                    if (final_data == null)
                    {
                        final_data = HexStringConverter.StringToByteArray(item.Data, MaskType.HEX_STR_WITH_NO_SPACE);
                    }
                    else
                    {                     
                        final_data = final_data.Concat(HexStringConverter.StringToByteArray(item.Data, MaskType.HEX_STR_WITH_NO_SPACE)).ToArray(); 
                    }                    
                }
                
                if (final_data != null)
                {
                    if (final_data.Count() == 64)
                    {
                        parameters.ArgumentMap.Add(@"Data", new List<Object>() { final_data, typeof(byte[]) });
                        Ntagi2cData result = new Ntagi2cData();
                        result = m_provider.ExecuteNtagi2cCommand(@"Fast Write", parameters);
                        if (result.Status != 0)
                        {
                            this.Clear();
                        }
                    }
                    else
                    {
                        MessageBox.Show(@"Select 64 bytes of data (16 pages) to perform FAST WRITE COMMAND", @"NTAG I2C PLUS Fast Write", MessageBoxButton.OK);
                    }
                }
                else
                {
                    MessageBox.Show(@"Select 64 bytes of data (16 pages) to perform FAST WRITE COMMAND", @"NTAG I2C PLUS Fast Write", MessageBoxButton.OK);
                }                       
            }));
        }

        /// <summary>
        /// Sends "Password Authentication" with Option 0 on the software path. The hardware path
        /// uses Option 1, or Option 2 when diversification is on, and sends the selected key number
        /// and version. The hidden signature status and the grid colors are reset first. Success
        /// needs status 0 and a non-null PACK, which is shown as hex and sets m_PWD_AUTH.
        /// </summary>
        private void ExecuteCmd_NTAGPasswdAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
           {
               Ntagi2cData result = new Ntagi2cData();
               DataGridBackgroundColorTransparent();
               SetSigVerifyStatus(false);
               Ntagi2cData parameters = new Ntagi2cData();
               // Parsed only when DiversifyAuth is true, and it is used only on the hardware path
               // with Option 2.
               byte[] divinput = DiversifyAuth == true ? HexStringConverter.StringToByteArray(SelectedDivInput, DivInputMask) : null;
               byte[] pack = new byte[4];
               byte keyno = 0;
               byte keyver = 0;
               byte option = 0;
               // A HWKeyStore of null or false both take the software path, because only true is
               // tested.
               if (HWKeyStore == true)
               {
                   keyno = SelectedKeyNumber.Value;
                   keyver = SelectedKeyVersion.Value;
                   if (DiversifyAuth == true)
                   {
                       option = 2;
                       parameters.ArgumentMap.Add("DivInput", new List<Object>() { divinput, typeof(byte[]) });
                   }
                   else
                   {
                       option = 1;
                       parameters.ArgumentMap.Add("DivInput", new List<Object>() { null, typeof(byte[]) });
                   }
               }
               else
               {
                   // The software path sends the first selected password row parsed as hex with no
                   // spaces, so "00000000" gives four zero bytes. Option, key number and key
                   // version stay 0 on this path.
                   foreach (CardPassword x in SelectedMifareUltralightPasswd)
                   {
                       byte[] passwd = HexStringConverter.StringToByteArray(x.Passwd, MaskType.HEX_STR_WITH_NO_SPACE);
                       parameters.ArgumentMap.Add("Passwd", new List<Object>() { passwd, typeof(byte[]) });
                       break;
                   }
               }
               // These four entries are added on both paths. On the software path KeyNo and
               // KeyVersion stay 0, and UseHWKeystore carries the nullable flag as it stands.
               parameters.ArgumentMap.Add("UseHWKeystore", new List<Object>() { HWKeyStore, typeof(bool) });
               parameters.ArgumentMap.Add("Option", new List<Object>() { option, typeof(byte) });
               parameters.ArgumentMap.Add("KeyNo", new List<Object>() { keyno, typeof(byte) });
               parameters.ArgumentMap.Add("KeyVersion", new List<Object>() { keyver, typeof(byte) });
               result = m_provider.ExecuteNtagi2cCommand("Password Authentication", parameters);
               if (result.Status == 0 && result.ArgumentMap["PACK"][0] != null)
               {
                   byte[] packData = (byte[])(result.ArgumentMap["PACK"][0] as byte[]).Clone();
                   NTAG_Pack = HexStringConverter.ByteArrayToString2(packData, MaskType.HEX_STR_WITH_NO_SPACE);
                   m_PWD_AUTH = true;
               }
               else
               {
                   Clear();
               }
           }));
        }

        /// <summary>
        /// Runs directly on the calling thread, not through the Dispatcher. The selected sector is
        /// parsed as a hex byte and sent as "Sector Select". On success valSelectedSector copies
        /// the selection. On failure Clear first resets it to "00", and the next line then
        /// overwrites it with "-", so this order decides what is shown.
        /// </summary>
        private void ExecuteCmd_NTAGSectorSelect(object arg)
        {
            byte sector_sel = (byte)HexStringConverter.StringToByte(SelectedSector, MaskType.HEX_STR_WITH_NO_SPACE);
            Ntagi2cData param = new Ntagi2cData();
            param.ArgumentMap.Add(@"Sector", new List<Object>() { sector_sel, typeof(byte) });
            Ntagi2cData result = new Ntagi2cData();
            result = m_provider.ExecuteNtagi2cCommand(@"Sector Select", param);
            if (result.Status != 0)
            {
                Clear();
                valSelectedSector = "-";
            }
            else
            {
                valSelectedSector = m_SelectedSector;
            }
        }

        /// <summary>
        /// Runs synchronously. It formats the first eight returned bytes into VersionInfo, one
        /// labelled line each. Bytes 2 to 6 are matched against the "0x"-prefixed strings that
        /// ByteToString returns for known values, and other values are shown as raw text. The
        /// storage-size byte also sets m_MemorySize, which the user-configuration and session
        /// helpers read later.
        /// </summary>
        private void ExecuteCmd_NTAG_GetVersion(object arg)
        {
            DataGridBackgroundColorTransparent();
            Ntagi2cData parameters = new Ntagi2cData();
            Ntagi2cData result = new Ntagi2cData();
            result = m_provider.ExecuteNtagi2cCommand(@"Get Version", parameters);
            if (result.Status == 0 && result.ArgumentMap[@"Data"][0] != null)
            {
                #region GetVersion_AddtoUI
                byte[] vendordata = (byte[])(result.ArgumentMap[@"Data"][0] as byte[]);
                StringBuilder versionstring = new StringBuilder();
                versionstring.AppendFormat("Product Version Information\n\n");
                versionstring.AppendFormat("  Fixed Value                  {0}\n", HexStringConverter.ByteToString(vendordata[0], MaskType.HEX_STR_WITH_NO_SPACE));
                string vendorid = HexStringConverter.ByteToString(vendordata[1], MaskType.HEX_STR_WITH_NO_SPACE);
                // A recognised vendor byte gets a name appended to its hex text, and any other
                // value is shown as the bare hex.
                if (vendorid == "0x04")
                {
                    vendorid = "0x04: NXP Semiconductors";
                }
                versionstring.AppendFormat("  Vendor ID                    {0}\n", vendorid);
                string producttype = HexStringConverter.ByteToString(vendordata[2], MaskType.HEX_STR_WITH_NO_SPACE);
                switch (producttype)
                {
                    case "0x03":
                        producttype = "0x03: MIFARE Ultralight";
                        break;
                    case "0x04":
                        producttype = "0x04: NTAG";
                        break;
                    default:
                        break;
                }
                versionstring.AppendFormat("  Product Type                 {0}\n", producttype);
                string productsubtype = HexStringConverter.ByteToString(vendordata[3], MaskType.HEX_STR_WITH_NO_SPACE);
                switch (productsubtype)
                {
                    case "0x01":
                        productsubtype = "0x01: 17 pF";
                        break;
                    case "0x02":
                        productsubtype = "0x02: 50 pF";
                        break;
                    case "0x03":
                        productsubtype = "0x03: 17 pF, MUG UID";
                        break;
                    case "0x04":
                        productsubtype = "0x04: 50 pF, FDP";
                        break;
                    case "0x05":
                        productsubtype = "0x05: 50 pF, Field Detect, I²C";
                        break;
                    default:
                        productsubtype = productsubtype + ":";
                        break;
                }
                versionstring.AppendFormat("  Product subtype              {0}\n", productsubtype);
                string majorproductversion = HexStringConverter.ByteToString(vendordata[4], MaskType.HEX_STR_WITH_NO_SPACE);
                switch (majorproductversion)
                {
                    case "0x00":
                        majorproductversion = "0x00: EV0";
                        break;
                    case "0x01":
                        majorproductversion = "0x01: EV1";
                        break;
                    case "0x02":
                        majorproductversion = "0x02: 2";
                        break;
                    default:
                        majorproductversion = majorproductversion + ":";
                        break;
                }
                versionstring.AppendFormat("  Major product version        {0}\n", majorproductversion);
                string minorproductversion = HexStringConverter.ByteToString(vendordata[5], MaskType.HEX_STR_WITH_NO_SPACE);
                switch (minorproductversion)
                {
                    case "0x00":
                        minorproductversion = "0x00: V0";
                        break;
                    case "0x01":
                        minorproductversion = "0x01: V1";
                        break;
                    case "0x02":
                        minorproductversion = "0x02: V2";
                        break;
                    default:
                        minorproductversion = minorproductversion + ":";
                        break;
                }
                versionstring.AppendFormat("  Minor product version        {0}\n", minorproductversion);
                string storagesize = HexStringConverter.ByteToString(vendordata[6], MaskType.HEX_STR_WITH_NO_SPACE);
                string storagestr = "";
                // Maps the storage byte to a memory size: 0x0B gives MS0, 0x0E gives MS1, 0x13
                // gives MS4 and 0x15 gives MS5. 0x11 gives MS2, or MS3 when byte 5 equals 0x01.
                // For example, storage 0x11 with byte 5 = 0x01 selects MS3, so
                // EditUserConfig_NTAG_Write later starts at page 0xE3.
                switch (storagesize)
                {
                    case "0x0B":
                        storagestr = "0x0B: 48 Bytes of user memory";
                        m_MemorySize = MemorySize.MS0;
                        break;
                    case "0x0E":
                        storagestr = "0x0E: 128 Bytes of user memory";
                        m_MemorySize = MemorySize.MS1;
                        break;
                    case "0x11":
                        storagestr = "0x11: 504 Bytes of user memory";
                        m_MemorySize = MemorySize.MS2;
                        if (vendordata[5] == 0x01)
                        {
                            storagestr = "0x11: 272 Bytes of user memory";
                            m_MemorySize = MemorySize.MS3;
                        }                        
                        break;
                    case "0x13":
                        storagestr = "0x13: 888 Bytes of user memory";
                        m_MemorySize = MemorySize.MS4;
                        break;
                    case "0x15":
                        storagestr = "0x15: 1912 Bytes of user memory";
                        m_MemorySize = MemorySize.MS5;
                        break;
                    default:
                        storagestr = storagesize + ": Unknown memory size";
                        // An unknown size leaves m_MemorySize undefined. Then the
                        // user-configuration and session helpers fall back to page 0x00.
                        m_MemorySize = MemorySize.undefined;
                        break;
                }
                versionstring.AppendFormat("  Storage size                 {0}\n", storagestr);
                versionstring.AppendFormat("  Communication protocol type  {0}\n", HexStringConverter.ByteToString(vendordata[7], MaskType.HEX_STR_WITH_NO_SPACE) + ": Support ISO/IEC 14443-3 Type A");
                VersionInfo = versionstring.ToString();
                string version_str = HexStringConverter.ByteArrayToString2(vendordata, MaskType.HEX_STR_WITH_NO_SPACE);
                ShareVersionInfo = version_str;
                #endregion
            }
            else
            { 
                Clear(); 
            }
        }
        /// <summary>
        /// Sends the start and end addresses to "Fast Read" and expects 4 bytes per page. For
        /// example, start 0x10 and end 0x13 give a count of 4, so 16 bytes fill rows 0x10 to 0x13.
        /// If the end is below the start, or the length differs, nothing is written to the grid and
        /// no message is shown.
        /// </summary>
        private void ExecuteCmd_NTAGFastReadCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
           {
               DataGridBackgroundColorTransparent();
               byte selectedStartAddress = (byte)HexStringConverter.StringToByte(SelectedStartAddr, MaskType.HEX_STR_WITH_NO_SPACE);
               byte selectedEndAddress = (byte)HexStringConverter.StringToByte(SelectedEndAddr, MaskType.HEX_STR_WITH_NO_SPACE);
               int count = (selectedEndAddress - selectedStartAddress + 1);
               Ntagi2cData parameters = new Ntagi2cData();
               parameters.ArgumentMap.Add(@"StartAddr", new List<Object>() { selectedStartAddress, typeof(byte) });
               parameters.ArgumentMap.Add(@"EndAddr", new List<Object>() { selectedEndAddress, typeof(byte) });

               Ntagi2cData result = new Ntagi2cData();
               result = m_provider.ExecuteNtagi2cCommand(@"Fast Read", parameters);
               if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
               {
                   byte[] resultdata = (byte[])(result.ArgumentMap["Data"][0] as byte[]).Clone();
                   // Checking the length against count * 4 keeps selectedStartAddress + idx within
                   // the 256 rows, because each index then lies between the start and end
                   // addresses.
                   if (count >= 0 && (resultdata.Length == (count * 4)))
                   {
                       for (int idx = 0; idx < count; idx++)
                       {
                           int i = (idx * 4);
                           CardData sItem = m_NtagI2cV2Data[selectedStartAddress + idx];
                           byte[] arrOne = new byte[] { (byte)resultdata[i], (byte)resultdata[i + 1], (byte)resultdata[i + 2], (byte)resultdata[i + 3] };
                           sItem.Data = HexStringConverter.ByteArrayToString2(arrOne, MaskType.HEX_STR_WITH_NO_SPACE);
                           sItem.Color = Brushes.LightGray;
                       }
                   }
               }
               else
               {
                   Clear();
               }
           }));
        }

        /// <summary>
        /// Sends "Read Signature" and keeps a full clone of the response in Signature for later
        /// verification. The first 16 and the next 16 bytes are shown as two hex lines, so the
        /// response must hold at least 32 bytes. The verify status is hidden first, so an earlier
        /// result is not shown next to a new signature.
        /// </summary>
        private void ExecuteCmd_NTAGReadSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
             {
                 DataGridBackgroundColorTransparent();
                 SetSigVerifyStatus(false);
                 Ntagi2cData parameters = new Ntagi2cData();
                 Ntagi2cData result = new Ntagi2cData();
                 result = m_provider.ExecuteNtagi2cCommand(@"Read Signature", parameters);
                 if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                 {
                     byte[] resultdata = (byte[])(result.ArgumentMap[@"Data"][0] as byte[]).Clone();
                     Signature = (byte[])(result.ArgumentMap[@"Data"][0] as byte[]).Clone();
                     byte[] sig_r = new byte[16];
                     byte[] sig_s = new byte[16];
                     Array.Copy(resultdata, sig_r, 16);
                     Array.Copy(resultdata, 16, sig_s, 0, 16);
                     StringBuilder readsignaturestring = new StringBuilder();
                     readsignaturestring.AppendFormat(HexStringConverter.ByteArrayToString2(sig_r, MaskType.HEX_STR_WITH_NO_SPACE) + "\n");
                     readsignaturestring.AppendFormat(HexStringConverter.ByteArrayToString2(sig_s, MaskType.HEX_STR_WITH_NO_SPACE));
                     ReadSignatureData = readsignaturestring.ToString();
                 }
                 else
                 {
                     Clear();
                 }
             }));
        }

        /// <summary>
        /// Takes the UID from the provider registered as "Provider" in the ISO layers module. It
        /// sends the UID, the stored Signature, the selected public key and the curve name
        /// "secp128r1" to "Verify Signature". When the signature, key or UID is null, no call is
        /// made and no message appears, so Read Signature must run first.
        /// </summary>
        private void ExecuteCmd_NTAGVerifySignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                DataGridBackgroundColorTransparent();
                Ntagi2cData parameters = new Ntagi2cData();
                byte[] uid = null;
                byte[] key_to_send = HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.HEX_STR_WITH_NO_SPACE);
                GALRENIA.Modules.ModuleISOlayers.IProvider provider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>(@"Provider");
                uid = provider.SelectedUid;
                if (uid == null)
                {
                    parameters.ArgumentMap.Add(@"UID", new List<Object>() { null, typeof(byte[]) });
                }
                else
                {
                    parameters.ArgumentMap.Add(@"UID", new List<Object>() { uid, typeof(byte[]) });
                }
                if (Signature == null)
                {
                    parameters.ArgumentMap.Add(@"Signature", new List<Object>() { null, typeof(byte[]) });
                }
                else
                {
                    parameters.ArgumentMap.Add(@"Signature", new List<Object>() { Signature, typeof(byte[]) });
                }
                parameters.ArgumentMap.Add(@"PublicKey", new List<Object>() { key_to_send, typeof(byte[]) });
                parameters.ArgumentMap.Add(@"CurveName", new List<Object>() { "secp128r1", typeof(string) });
                if (Signature != null && key_to_send != null && parameters.ArgumentMap["UID"][0] != null)
                {
                    Ntagi2cData result = new Ntagi2cData();
                    result = m_provider.ExecuteNtagi2cCommand(@"Verify Signature", parameters);
                    // A non-null error message, other than the missing-library text, means
                    // verification ran. The status is then shown and Status 0 gives PASS. A null
                    // message or the missing-library text instead shows the expected library path.
                    if ((result.ErrorMessage != null) && (!result.ErrorMessage.Equals(@"libeay32.dll not found")))
                    {
                        SetSigVerifyStatus(true);
                        if (result.Status == 0)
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
                        string codeBaseDirectory = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                        // Builds the application folder from the assembly CodeBase by removing
                        // Constants.CODE_BASE_PREFIX_LENGTH leading characters, then appends the
                        // library file name.
                        string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                        string libraryPath = appDirectory + @"\libeay32.dll";
                        MessageBox.Show(libraryPath + " not found." + "\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                    }
                }
            }));
        }

        /// <summary>
        /// Opens the user configuration window owned by the main window and passes the container to
        /// it.
        /// </summary>
        private void ExecuteCmd_EditUserConfiguration(object arg)
        {
            NTAGI2C_EditUserConfiguration page = new NTAGI2C_EditUserConfiguration(m_container) { Owner = Application.Current.MainWindow };
            page.ShowEditUserConfiguration();
        }

        /// <summary>
        /// Opens the session register window owned by the main window, in the same way.
        /// </summary>
        private void ExecuteCmd_ReadSessionRegister(object arg)
        {
            ReadSessionRegister page = new ReadSessionRegister(m_container) { Owner = Application.Current.MainWindow };
            page.ShowReadSessionRegister();
        }

        /// <summary>
        /// The command argument must be a string. "SW_KEY" selects the software key store, while
        /// "HW_KEY" and any other string select the hardware store. The two flags are always set as
        /// opposites, and the change is queued on the Dispatcher.
        /// </summary>
        private void ExecuteRadioButtonCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
             {
                 string str = (string)arg;
                 switch (str)
                 {
                     case @"HW_KEY":
                         HWKeyStore = true; SWKeyStore = false; break;
                     case @"SW_KEY":
                         HWKeyStore = false; SWKeyStore = true; break;
                     default:
                         HWKeyStore = true; SWKeyStore = false; break;
                 }
             }));
        }

        /// <summary>
        /// Reads the session register page.
        /// </summary>
        public Ntagi2cData Session_NTAG_Read(Object arg)
        {
            // Reads page 0xEC for MS4 and MS5 and page 0x00 for any other size, so Get Version
            // should run first to set m_MemorySize. The result goes back to the caller unchanged.
            // The grid is not updated and Clear is not called on failure.
            byte selectedStartAddress = 0x00;
            if ((m_MemorySize == MemorySize.MS4)
                || (m_MemorySize == MemorySize.MS5))
            {
                selectedStartAddress = 0xEC;
            }
            Ntagi2cData parameters = new Ntagi2cData();
            parameters.ArgumentMap.Add(@"PageNo", new List<Object>() { selectedStartAddress, typeof(byte) });
            Ntagi2cData result = new Ntagi2cData();
            result = m_provider.ExecuteNtagi2cCommand(@"Read", parameters);
            if (result.Status == 0)
            {
                byte[] resultdata = (byte[])(result.ArgumentMap["Data"][0] as byte[]).Clone();
                byte[] arrOne = new byte[] { (byte)resultdata[0], (byte)resultdata[1], (byte)resultdata[2], (byte)resultdata[3] };
                byte[] arrsec = new byte[] { (byte)resultdata[4], (byte)resultdata[5], (byte)resultdata[6], (byte)resultdata[7] };
            }
            return result;
        }

        /// <summary>
        /// Runs Get Version synchronously, so m_MemorySize is up to date before the
        /// user-configuration read or write picks its page.
        /// </summary>
        public void EditUserConfig_NTAG_GetVersion(Object arg)
        {
            ExecuteCmd_NTAG_GetVersion(arg);
        }

        /// <summary>
        /// Reads page 0xE8 for MS4 and MS5, otherwise page 0x00, and copies the 16 returned bytes
        /// into that row and the next three. For example, MS5 fills rows E8 to EB. Grid colors are
        /// reset first, a failure calls Clear, and the raw result is returned.
        /// </summary>
        public Ntagi2cData EditUserConfig_NTAG_Read(Object arg)
        {
            DataGridBackgroundColorTransparent();
            byte selectedStartAddress = 0x00;
            switch (m_MemorySize)
            {
                case MemorySize.MS4:
                case MemorySize.MS5:
                    selectedStartAddress = 0xE8;
                    break;
            }
            Ntagi2cData parameters = new Ntagi2cData();
            parameters.ArgumentMap.Add(@"PageNo", new List<Object>() { selectedStartAddress, typeof(byte) });
            Ntagi2cData result = new Ntagi2cData();
            result = m_provider.ExecuteNtagi2cCommand(@"Read", parameters);
            if (result.Status == 0)
            {
                byte[] resultdata = (byte[])(result.ArgumentMap["Data"][0] as byte[]).Clone();
                CardData fItem = m_NtagI2cV2Data[selectedStartAddress + 0];
                CardData sItem = m_NtagI2cV2Data[selectedStartAddress + 1];
                CardData tItem = m_NtagI2cV2Data[selectedStartAddress + 2];
                CardData fourItem = m_NtagI2cV2Data[selectedStartAddress + 3];
                byte[] arrOne = new byte[] { (byte)resultdata[0], (byte)resultdata[1], (byte)resultdata[2], (byte)resultdata[3] };
                byte[] arrsec = new byte[] { (byte)resultdata[4], (byte)resultdata[5], (byte)resultdata[6], (byte)resultdata[7] };
                byte[] arrtrd = new byte[] { (byte)resultdata[8], (byte)resultdata[9], (byte)resultdata[10], (byte)resultdata[11] };
                byte[] arrfor = new byte[] { (byte)resultdata[12], (byte)resultdata[13], (byte)resultdata[14], (byte)resultdata[15] };
                if (fItem != null)
                {
                    fItem.Data = HexStringConverter.ByteArrayToString2(arrOne, MaskType.HEX_STR_WITH_NO_SPACE);
                    fItem.Color = Brushes.LightGray;
                }
                if (sItem != null)
                {
                    sItem.Data = HexStringConverter.ByteArrayToString2(arrsec, MaskType.HEX_STR_WITH_NO_SPACE);
                    sItem.Color = Brushes.LightGray;
                }

                if (tItem != null)
                {
                    tItem.Data = HexStringConverter.ByteArrayToString2(arrtrd, MaskType.HEX_STR_WITH_NO_SPACE);
                    tItem.Color = Brushes.LightGray;
                }

                if (fourItem != null)
                {
                    fourItem.Data = HexStringConverter.ByteArrayToString2(arrfor, MaskType.HEX_STR_WITH_NO_SPACE);
                    fourItem.Color = Brushes.LightGray;
                }
            }
            else
            {
                Clear();
            }
            return result;
        }

        /// <summary>
        /// Writes the first 8 bytes of data as two consecutive pages, starting at a page chosen
        /// from m_MemorySize. For example, MS2 writes pages 0x83 and 0x84. data must hold at least
        /// 8 bytes, and an undefined size starts at page 0x00.
        /// </summary>
        public Ntagi2cData EditUserConfig_NTAG_Write(Object arg, byte[] data)
        {
            byte selectedStartAddress = 0x00;
            switch (m_MemorySize)
            {
                case MemorySize.MS0:
                    selectedStartAddress = 0x10;
                    break;
                case MemorySize.MS1:
                    selectedStartAddress = 0x25;
                    break;
                case MemorySize.MS2:
                    selectedStartAddress = 0x83;
                    break;
                case MemorySize.MS3:
                    selectedStartAddress = 0xE3;
                    break;
                case MemorySize.MS4:
                case MemorySize.MS5:
                    selectedStartAddress = 0xE8;
                    break;
            }

            Ntagi2cData parameters = new Ntagi2cData();
            Ntagi2cData result = null;
            // One parameter object is reused for both writes. The keys are removed after each call
            // so the next iteration can add them again. result holds only the second write's
            // outcome.
            for (int i = 0; i < 2; i++)
            {
                byte[] data_to_write = new byte[4];
                Array.Copy(data, i * 4, data_to_write, 0, 4);
                parameters.ArgumentMap.Add(@"PageNo", new List<Object>() { selectedStartAddress, typeof(byte) });
                parameters.ArgumentMap.Add(@"Data", new List<Object>() { data_to_write, typeof(byte[]) });
                result = m_provider.ExecuteNtagi2cCommand(@"Write", parameters);
                parameters.ArgumentMap.Remove(@"PageNo");
                parameters.ArgumentMap.Remove(@"Data");
                selectedStartAddress++;
            }

            // After the loop, selectedStartAddress is one past the second page, so the offsets -2
            // and -1 select the two written rows. These rows are updated whatever status the
            // writes returned.
            CardData fItem = m_NtagI2cV2Data[selectedStartAddress - 2];
            CardData sItem = m_NtagI2cV2Data[selectedStartAddress - 1];
            byte[] arrOne = new byte[] { (byte)data[0], (byte)data[1], (byte)data[2], (byte)data[3] };
            byte[] arrsec = new byte[] { (byte)data[4], (byte)data[5], (byte)data[6], (byte)data[7] };
            if (fItem != null)
            {
                fItem.Data = HexStringConverter.ByteArrayToString2(arrOne, MaskType.HEX_STR_WITH_NO_SPACE);
                sItem.Data = HexStringConverter.ByteArrayToString2(arrsec, MaskType.HEX_STR_WITH_NO_SPACE);
            }

            return result;
        }

        /// <summary>
        /// Reads the page named by LKByte (0x02, 0xE0 or 0xE2) and fills that row and the next
        /// three from the 16 returned bytes. For example, PageXE2 fills rows E2 to E5. An unmatched
        /// value reads page 0x00. Failure calls Clear, and the result is returned.
        /// </summary>
        public Ntagi2cData Ev1LockBytes_NTAG_Read(Object arg, LockBytesPage LKByte)
        {
            DataGridBackgroundColorTransparent();
            byte selectedStartAddress = 0x00;
            switch (LKByte)
            {
                case LockBytesPage.PageX02:
                    selectedStartAddress = 0x02;
                    break;
                case LockBytesPage.PageXE2:
                    selectedStartAddress = 0xE2;
                    break;
                case LockBytesPage.PageXE0:
                    selectedStartAddress = 0xE0;
                    break;
            }
            Ntagi2cData parameters = new Ntagi2cData();
            parameters.ArgumentMap.Add(@"PageNo", new List<Object>() { selectedStartAddress, typeof(byte) });
            Ntagi2cData result = new Ntagi2cData();
            result = m_provider.ExecuteNtagi2cCommand(@"Read", parameters);
            if (result.Status == 0)
            {
                byte[] resultdata = (byte[])(result.ArgumentMap["Data"][0] as byte[]).Clone();
                CardData fItem = m_NtagI2cV2Data[selectedStartAddress + 0];
                CardData sItem = m_NtagI2cV2Data[selectedStartAddress + 1];
                CardData tItem = m_NtagI2cV2Data[selectedStartAddress + 2];
                CardData fourItem = m_NtagI2cV2Data[selectedStartAddress + 3];
                byte[] arrOne = new byte[] { (byte)resultdata[0], (byte)resultdata[1], (byte)resultdata[2], (byte)resultdata[3] };
                byte[] arrsec = new byte[] { (byte)resultdata[4], (byte)resultdata[5], (byte)resultdata[6], (byte)resultdata[7] };
                byte[] arrtrd = new byte[] { (byte)resultdata[8], (byte)resultdata[9], (byte)resultdata[10], (byte)resultdata[11] };
                byte[] arrfor = new byte[] { (byte)resultdata[12], (byte)resultdata[13], (byte)resultdata[14], (byte)resultdata[15] };
                if (fItem != null)
                {
                    fItem.Data = HexStringConverter.ByteArrayToString2(arrOne, MaskType.HEX_STR_WITH_NO_SPACE);
                    fItem.Color = Brushes.LightGray;
                }
                if (sItem != null)
                {
                    sItem.Data = HexStringConverter.ByteArrayToString2(arrsec, MaskType.HEX_STR_WITH_NO_SPACE);
                    sItem.Color = Brushes.LightGray;
                }

                if (tItem != null)
                {
                    tItem.Data = HexStringConverter.ByteArrayToString2(arrtrd, MaskType.HEX_STR_WITH_NO_SPACE);
                    tItem.Color = Brushes.LightGray;
                }

                if (fourItem != null)
                {
                    fourItem.Data = HexStringConverter.ByteArrayToString2(arrfor, MaskType.HEX_STR_WITH_NO_SPACE);
                    fourItem.Color = Brushes.LightGray;
                }
            }
            else
            {
                Clear();
            }
            return result;
        }

        /// <summary>
        /// Takes the static lock values from grid row 0x02 as currently shown, not from the tag.
        /// The row text, parsed with DataMask, must give at least 4 bytes, so a read of page 2
        /// first shows current values. The window gets the container, both lock providers and the
        /// NTAG21xPage name.
        /// </summary>
        private void ExecuteCmd_EV1LockBytes(object arg)
        {
            byte[] val_curr_page_02 = HexStringConverter.StringToByteArray(m_NtagI2cV2Data[0x02].Data, DataMask);
            this.lockBpage_static_data.val[0] = val_curr_page_02[2];
            this.lockBpage_static_data.val[1] = val_curr_page_02[3];
            NTAGI2C_EV1LockBytes lockbytewindow = new NTAGI2C_EV1LockBytes(m_container, this.lockBpage_static_data, this.lockBpage_dynamic_data, WindowName.NTAG21xPage) { Owner = Application.Current.MainWindow };
            lockbytewindow.ShowEV1LockBytes();
        }

        /// <summary>
        /// Writes page 0x02 as 00, 00, lockBits[0], lockBits[1], so lockBits must hold at least two
        /// bytes. Only on status 0 does grid row 0x02 show those four bytes. The provider result is
        /// returned either way.
        /// </summary>
        public Ntagi2cData LockBytes_WritePage02(Object arg, byte[] lockBits)
        {
            byte sector = 0x02;
            byte[] data = new byte[] { 0x00, 0x00, lockBits[0], lockBits[1] };
            Ntagi2cData param = new Ntagi2cData();
            param.ArgumentMap.Add(@"PageNo", new List<Object>() { sector, typeof(byte) });
            param.ArgumentMap.Add(@"Data", new List<Object>() { data, typeof(byte[]) });
            Ntagi2cData write_result = new Ntagi2cData();
            write_result = m_provider.ExecuteNtagi2cCommand(@"Write", param);
            if (write_result.Status == 0)
            {
                CardData sItem = m_NtagI2cV2Data[sector];
                byte[] orgData = new byte[] { data[0], data[1], data[2], data[3] };
                if (sItem != null)
                {
                    sItem.Data = HexStringConverter.ByteArrayToString2(orgData, MaskType.HEX_STR_WITH_NO_SPACE);
                }
            }
            return write_result;
        }

        /// <summary>
        /// Writes page 0xE2 as lockBits[0], 00, lockBits[1], 00. Only on status 0 does row 0xE2
        /// show the same four bytes.
        /// </summary>
        public Ntagi2cData LockBytes_WritePage_E2_1K(Object arg, byte[] lockBits)
        {
            byte sector = 0xE2;
            byte[] data = new byte[] { lockBits[0], 0x00, lockBits[1], 0x00 };
            Ntagi2cData param = new Ntagi2cData();
            param.ArgumentMap.Add(@"PageNo", new List<Object>() { sector, typeof(byte) });
            param.ArgumentMap.Add(@"Data", new List<Object>() { data, typeof(byte[]) });
            Ntagi2cData write_result = new Ntagi2cData();
            write_result = m_provider.ExecuteNtagi2cCommand(@"Write", param);
            if (write_result.Status == 0)
            {
                CardData sItem = m_NtagI2cV2Data[sector];
                byte[] orgData = new byte[] { data[0], data[1], data[2], data[3] };
                if (sItem != null)
                {
                    sItem.Data = HexStringConverter.ByteArrayToString2(orgData, MaskType.HEX_STR_WITH_NO_SPACE);
                }
            }
            return write_result;
        }

        /// <summary>
        /// Writes the caller's page as lockBits[0], lockBits[1], lockBits[2] and a zero byte, so
        /// lockBits needs three bytes. On status 0 the row for PageNr shows them.
        /// </summary>
        public Ntagi2cData LockBytes_WritePage_2K(Object arg, byte[] lockBits, byte PageNr)
        {
            byte[] data = new byte[] { lockBits[0], lockBits[1], lockBits[2], 0x00 };

            Ntagi2cData param = new Ntagi2cData();
            param.ArgumentMap.Add(@"PageNo", new List<Object>() { PageNr, typeof(byte) });
            param.ArgumentMap.Add(@"Data", new List<Object>() { data, typeof(byte[]) });
            Ntagi2cData write_result = new Ntagi2cData();
            write_result = m_provider.ExecuteNtagi2cCommand(@"Write", param);
            if (write_result.Status == 0)
            {
                CardData sItem = m_NtagI2cV2Data[PageNr];
                byte[] orgData = new byte[] { data[0], data[1], data[2], data[3] };
                if (sItem != null)
                {
                    sItem.Data = HexStringConverter.ByteArrayToString2(orgData, MaskType.HEX_STR_WITH_NO_SPACE);
                }
            }
            return write_result;
        }


        #endregion
        /// <summary>
        /// Resets every row to transparent. Most handlers call this first, so only the rows touched
        /// by the latest command stay light gray.
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            for (int idx = 0; idx < m_NtagI2cV2Data.Count; idx++)
            {
                m_NtagI2cV2Data[idx].Color = Brushes.Transparent;
            }
        }

        /// <summary>
        /// true makes the verify result visible and false collapses it.
        /// </summary>
        private void SetSigVerifyStatus(bool status)
        {
            if (status == true)
                SigStatusVis = Visibility.Visible;
            else
                SigStatusVis = Visibility.Collapsed;
        }

        /// <summary>
        /// Colors the row of the given hex address light gray. The parameter hides the field of the
        /// same name, so the argument's value is used.
        /// </summary>
        private void StartPageIndication(string m_SelectedStartAddr)
        {
            byte selectedStartAddress = 0x00;
            selectedStartAddress = (byte)HexStringConverter.StringToByte(m_SelectedStartAddr, MaskType.HEX_STR_WITH_NO_SPACE);
            m_NtagI2cV2Data[selectedStartAddress].Color = Brushes.LightGray;
        }

        /// <summary>
        /// Resets the UID state of the shared CommObjectsISO instance to four-byte size with all
        /// three UID arrays null. Other users of that singleton see the reset.
        /// </summary>
        private void SetUIDasNull()
        {
            CommObjectsISO.Instance.uid_size = UID_SIZE.Four_Byte;
            CommObjectsISO.Instance.m_uidFourByte = null;
            CommObjectsISO.Instance.m_uidSevenByte = null;
            CommObjectsISO.Instance.m_uidTenByte = null;
        }

        #region clear
        /// <summary>
        /// Called after failed commands and by ClearAll. It clears the shared UID, the version and
        /// signature texts, and resets both sector values to "00". The grid, the addresses,
        /// NTAG_Pack and Signature are left as they are.
        /// </summary>
        private void Clear()
        {
            SetUIDasNull();
            ShareVersionInfo = string.Empty;
            VersionInfo = null;
            ReadSignatureData = string.Empty;
            SelectedSector = m_SectorList.First();
            valSelectedSector = m_SectorList.First();
        }

        /// <summary>
        /// Rebuilds the 256 default rows inside the same collection instance, so bound views get
        /// change notifications instead of a new collection. If the grid is null or already empty,
        /// it is left untouched.
        /// </summary>
        private void ClearNTagI2cV2Grid()
        {
            if (m_NtagI2cV2Data != null && m_NtagI2cV2Data.Count > 0)
            {
                m_NtagI2cV2Data.Clear();
                for (int idx = 0; idx <= 255; idx++)
                {
                    string block = string.Format("{0:X2}", idx);
                    m_NtagI2cV2Data.Add(new CardData(block, "00000000", Brushes.Transparent, false));
                }
            }
        }

        /// <summary>
        /// Handles idle activation. It resets the version, sector, address and signature display
        /// and rebuilds the grid, but unlike Clear it leaves the shared UID untouched.
        /// </summary>
        private void ClearULEV1Data(Object arg)
        {
            ShareVersionInfo = string.Empty;
            VersionInfo = null;
            SelectedSector = m_SectorList.First();
            valSelectedSector = m_SectorList.First();
            SelectedStartAddr = StartAddrList.First();
            SelectedEndAddr = EndAddrList.Last();
            ReadSignatureData = string.Empty;
            ClearNTagI2cV2Grid();
        }

        /// <summary>
        /// Runs Clear, then resets the address range and rebuilds the grid. EndAddrList.Last() is
        /// "FF" unless a setter has appended an unlisted value, which would then be selected
        /// instead.
        /// </summary>
        private void ClearAll(Object arg)
        {
            Clear();
            SelectedStartAddr = StartAddrList.First();
            SelectedEndAddr = EndAddrList.Last();
            ClearNTagI2cV2Grid();
        }
        #endregion
    }
}
