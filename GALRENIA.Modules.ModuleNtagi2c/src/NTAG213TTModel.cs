/*
 * Turns user actions on a tag page into named commands on the provider resolved as
 * "Ntagi2cProvider", and shows the replies in a page grid, text properties and small dialogs. Each
 * command handler fills an Ntagi2cData ArgumentMap, calls ExecuteNtagi2cCommand, and on success
 * copies the returned bytes into CardData rows or bound strings. Rows hold four bytes each and a
 * row's index equals its page number; most failed replies call Clear. Get Version sets
 * m_MemorySize, which later decides how a four-page read wraps and where the configuration pages
 * start, so Read runs it first. Other shared state is the password flag set by authentication, the
 * Signature bytes kept for verification and the UID fields in CommObjectsISO. Profile and RF
 * events reset the model on the UI thread, and Serialize and Deserialize keep six values in a
 * fixed order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.History;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;
using ActionService;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Properties raise change notices through Notify and most handlers queue their work on
    /// Dispatcher; the grid size comes from the constructor's page count, so the same logic serves
    /// any page length a caller passes in.
    /// </summary>
    public class NTAG213TTModel : BaseModel, INTAG213TTModel
    {
        #region ==================================================== vars ====================================================

        /// <summary>
        /// Grid rows, one CardData per page. Deserialize, ClearAll and ClearULEV1Data swap in a
        /// whole new collection through the property, so anything holding the old reference stops
        /// seeing updates.
        /// </summary>
        private ObservableCollection<CardData> m_MifareUltralightData;
        [NonSerialized]
        private System.Collections.IList m_SelectedMifareUltralightData;
        /// <summary>
        /// Five password rows labelled 1 to 5, each defaulting to eight zero characters; in
        /// software key store mode authentication sends only the first selected row.
        /// </summary>
        private ObservableCollection<CardPassword> m_MifareUltralightPasswd;
        [NonSerialized]
        private System.Collections.IList m_SelectedMifareUltralightPasswd;
        /// <summary>
        /// Relative addresses 00 to 07 offered for Write Signature; the chosen text is parsed as
        /// one hex byte.
        /// </summary>
        private ObservableCollection<string> m_RelativeAddrList;
        private string m_SelectedRelativeAddr;
        /// <summary>
        /// Lock modes 00 to 02 offered for Lock Signature, parsed as one hex byte when the command
        /// runs.
        /// </summary>
        private ObservableCollection<string> m_LockModeList;
        private string m_SelectedLockMode;
        [NonSerialized]
        public MemorySize m_MemorySize;
        [NonSerialized]
        public UseCase m_UseCase;

        /// <summary>
        /// Hex text of the PACK returned by the last accepted password; emptied by Clear and
        /// ClearULEV1Data.
        /// </summary>
        private string m_NTAG_Pack;
        private string m_NTAG_ReadCntr;
        [NonSerialized]
        private string m_NTAG_TearingData;
        /// <summary>
        /// Formatted multi-line text built from the eight Get Version bytes; set to null on
        /// failure.
        /// </summary>
        private string m_VersionInfo;
        [NonSerialized]
        private string m_ShareVersionInfo;
        /// <summary>
        /// Two-line hex text of the signature, first 16 bytes then next 16.
        /// </summary>
        private string m_ReadSignatureData;
        private string m_ReadTTStatusData;
        private string m_WriteSignatureData;
        [NonSerialized]
        private string m_VerifySigStatus;

        /// <summary>
        /// Backing field for the list shown in the Fast Read start picker; after the first
        /// selection it refers to the same collection as start.
        /// </summary>
        private ObservableCollection<string> m_StartAddrList;
        [NonSerialized]
        private string m_SelectedStartAddr;
        /// <summary>
        /// Page number that Read compares with the three pages after the requested one. With
        /// m_NTAG_ProtVal and m_PWD_AUTH it decides whether the trailing bytes of a read are placed
        /// in rows 00, 01 and 02 instead.
        /// </summary>
        public byte m_NTAG_AUTH_DATA;
        /// <summary>
        /// Read compares this with the exact text "1 : R/W"; any other text leaves the page mapping
        /// unchanged.
        /// </summary>
        public string m_NTAG_ProtVal;

        private ObservableCollection<string> m_EndAddrList;
        [NonSerialized]
        private string m_SelectedEndAddr;

        /// <summary>
        /// Backing lists for StartAddrList and EndAddrList. The address setters append any value
        /// not yet in them, so they can grow past the initial entries and are never trimmed.
        /// </summary>
        private ObservableCollection<string> start;
        private ObservableCollection<string> end;

        //Verify Signature
        private ObservableCollection<string> m_PublicKeyList;
        /// <summary>
        /// Hex text parsed into the public key when Verify Signature runs; preset to the first
        /// entry of m_PublicKeyList.
        /// </summary>
        [NonSerialized]
        private string m_PublicKeySelectedValue;

        //for Diversified key and auth
        private ObservableCollection<string> m_DivInputList;

        /// <summary>
        /// Mask used to parse SelectedDivInput when diversified authentication is switched on.
        /// </summary>
        public MaskType DivInputMask
        {
            get;
            set;
        }

        private string m_SelectedDivInput;


        /// <summary>
        /// True after a Password Authentication that returned a PACK; the clear methods set it back
        /// to false. Read fills rows after the page in m_NTAG_AUTH_DATA with returned bytes only
        /// while this is true or the protection text differs.
        /// </summary>
        public bool m_PWD_AUTH;
        private RelayCommand m_ChangeRadioButtonSelectionCommand;

        /// <summary>
        /// Key type value returned by CurrentKeyType; starts at 0.
        /// </summary>
        private int m_currentKeyType = 0x00;

        /// <summary>
        /// Reading returns 1 and stores it whenever ProfileModel.SamReaderFlag is 1. Writing stores
        /// the new value, raises the notice and resets the flag to 0, so later reads return the
        /// stored value. Both paths pass the current type to KeyStore_TypeSelection.
        /// </summary>
        public int CurrentKeyType
        {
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
        /// Key number choices 00 to 7F keyed by two-digit hex text; only sent when HWKeyStore is
        /// true.
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        /// <summary>
        /// Key version choices 00 to FF keyed by two-digit hex text; like the key number it is sent
        /// only in hardware key store mode.
        /// </summary>
        private Dictionary<string, byte> m_KeyVersion;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        /// <summary>
        /// Start state: software key store selected and no diversification, matching the SW_KEY
        /// radio choice.
        /// </summary>
        private bool? m_DiversifyAuth = false;
        private bool? m_HWKeyStore = false;
        private bool? m_SWKeyStore = true;

        /// <summary>
        /// Each command is created the first time its property is read and then reused; all tag
        /// commands share CanExecuteCommand.
        /// </summary>
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGReadCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGWriteCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGPasswdAuthCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAG_ReadCntrCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAG_GetVersion;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGFastReadCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGReadSignatureCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGReadTTStatusCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGVerifySignatureCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGWriteSignatureCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGLockSignatureCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_EditUserConfiguration;
        [NonSerialized]
        private RelayCommand m_Cmd_EV1LockBytes;

        /// <summary>
        /// Copy of the last Read Signature answer, kept for Verify Signature; Clear and
        /// ClearULEV1Data set it to null, which blocks verification until the next read.
        /// </summary>
        [NonSerialized]
        private byte[] m_Signature;

        /// <summary>
        /// Provider that runs every tag command by its string name; the name strings must match the
        /// provider's command names exactly.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Number of grid rows. It fixes the grid length, the initial Fast Read address lists, the
        /// colour reset loop and the modulo wrap in Read.
        /// </summary>
        private readonly int m_PageCount;

        /// <summary>
        /// Used later to resolve the ISO layer provider for the UID and to build the two dialogs.
        /// </summary>
        readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        #endregion

        #region ==================================================== ctor ====================================================

        /// <summary>
        /// Default page: 46 pages under the command name "NTAG213 Tag Tamper".
        /// </summary>
        public NTAG213TTModel(IUnityContainer container, IEventAggregator eventAggregator)
            : this("NTAG213 Tag Tamper", 46, container, eventAggregator)
        {
        }

        /// <summary>
        /// The NTAG21x page runs the same commands under its own name, with a grid of pageCount
        /// pages.
        /// </summary>
        protected NTAG213TTModel(string commandName, int pageCount, IUnityContainer container, IEventAggregator eventAggregator)
            : base(commandName, container)
        {
            m_PageCount = pageCount;
            m_container = container;
            m_eventAggregator = eventAggregator;

            // Looked up by registration name, so the provider must be registered under
            // "Ntagi2cProvider" before this model is built.
            m_provider = container.Resolve(typeof (IProvider), "Ntagi2cProvider") as IProvider;


            // All five subscriptions run on the UI thread and pass true as the third argument,
            // which keeps a strong reference to this model for as long as the aggregator lives.
            // Only ActivateIdleEvent uses ClearULEV1Data, which leaves the shared UID fields
            // untouched; the others reset everything.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(ClearULEV1Data, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RequestAEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);

            m_KeyNumbers = new Dictionary<string, byte>();
            // 128 entries, keys "00" to "7F"; the first, 00, is preselected.
            for (int i = 0; i <= 127; i++)
            {
                m_KeyNumbers.Add(String.Format("{0:X2}", i), (byte) i);
            }

            m_SelectedKeyNumber = m_KeyNumbers.First();


            m_KeyVersion = new Dictionary<string, byte>();
            // 256 entries, keys "00" to "FF"; version 00 is preselected.
            for (int i = 0; i <= 255; i++)
            {
                m_KeyVersion.Add(String.Format("{0:X2}", i), (byte) i);
            }

            m_SelectedKeyVersion = m_KeyVersion.First();

            //Read write command
            m_MifareUltralightData = new ObservableCollection<CardData>();

            // The grid holds one row per page (46 on the NTAG213, blocks "00" to "2D"). Row index
            // equals page number, and the read and write methods depend on that.
            for (int i = 0; i < m_PageCount; i++)
            {
                var block = String.Format("{0:X2}", i);
                var data = String.Format("Data");
                m_MifareUltralightData.Add(new CardData(block, "00000000", Brushes.Transparent, false));
            }

            // The field is set directly, not through the property, so the setter's address sync
            // does not run and the start and end addresses keep the first and last page set below
            // instead of both becoming 00.
            m_SelectedMifareUltralightData = new List<CardData>() {m_MifareUltralightData.First()};

            //Authentication command
            m_MifareUltralightPasswd = new ObservableCollection<CardPassword>();

            // Rows "1" to "5"; the CardPassword holds the row label, the hex password text and a
            // description.
            for (int i = 1; i <= 5; i++)
            {
                var passwd = i.ToString();
                var desc = String.Format("Description");
                m_MifareUltralightPasswd.Add(new CardPassword(passwd, "00000000", desc));
            }

            m_SelectedMifareUltralightPasswd = new List<CardPassword>() {m_MifareUltralightPasswd.First()};

            // Defaults used until Get Version reports the real memory class and use case.
            m_MemorySize = MemorySize.MS3;
            m_UseCase = UseCase.UC6;

            // Verify Signature

            m_PublicKeyList = new ObservableCollection<string>()
                                  {
                                      "04494E1A386D3D3CFE3DC10E5DE68A499B1C202DB5B132393E89ED19FE5BE8BC61"
                                      // Public Key
                                  };
            // Preselects the single built-in key; its text is only parsed when Verify Signature
            // runs.
            m_PublicKeySelectedValue = m_PublicKeyList.First();

            // Created before the address loop, which fills both with the same hex page names.
            start = new ObservableCollection<string>();
            end = new ObservableCollection<string>();

            // Write Signature
            m_RelativeAddrList = new ObservableCollection<string>();
            // Eight fixed choices, 00 to 07, for the signature write; 00 is preselected.
            m_RelativeAddrList.Add("00");
            m_RelativeAddrList.Add("01");
            m_RelativeAddrList.Add("02");
            m_RelativeAddrList.Add("03");
            m_RelativeAddrList.Add("04");
            m_RelativeAddrList.Add("05");
            m_RelativeAddrList.Add("06");
            m_RelativeAddrList.Add("07");
            m_SelectedRelativeAddr = m_RelativeAddrList.First();

            // Lock Signature
            m_LockModeList = new ObservableCollection<string>();
            // Three fixed choices, 00 to 02, for the signature lock; 00 is preselected.
            m_LockModeList.Add("00");
            m_LockModeList.Add("01");
            m_LockModeList.Add("02");
            m_SelectedLockMode = m_LockModeList.First();

            // Fast Read
            for (int i = 0; i < m_PageCount; i++)
            {
                var address = String.Format("{0:X2}", i);

                start.Add(address);
                end.Add(address);
            }
            // The displayed lists start as copies of start and end, but the first setter call on
            // SelectedStartAddr or SelectedEndAddr replaces them with start and end themselves.
            m_StartAddrList = new ObservableCollection<string>(start);
            m_SelectedStartAddr = m_StartAddrList.First();

            m_EndAddrList = new ObservableCollection<string>(end);
            // End defaults to the last page so a Fast Read covers the whole grid; with 46 pages
            // that is "00" to "2D".
            m_SelectedEndAddr = m_EndAddrList.Last();

            //read and Write EV1 Lock Byte
            ev1LockBytes_MS1 = new EV1LockBytesDataProviderMS1();
            ev1LockBytes_MS2 = new EV1LockBytesDataProviderMS2();
            ev1LockBytes_MS3 = new EV1LockBytesDataProviderMS3();
            ev1LockBytes_MS4 = new EV1LockBytesDataProviderMS4();
            ev1LockBytes_MS5 = new EV1LockBytesDataProviderMS5();

            // Mask that ExecuteCmd_EV1LockBytes uses to turn grid text back into bytes.
            DataMask = MaskType.BYTE;
            lockBpage02_data = new LockByte02DataProvider();

            // Hides the signature result and shows the NFC counter at start-up.
            SetSigVerifyStatus(false);
            m_NFCCounterIsVisible = Visibility.Visible;
        }

        #endregion

        #region ==================================================== properties ====================================================

        /// <summary>
        /// HWKeyStore and SWKeyStore are kept opposite only by ExecuteRadioButtonCommand; Password
        /// Authentication reads HWKeyStore alone, so SWKeyStore is for the view.
        /// </summary>
        public bool? HWKeyStore
        {
            get { return m_HWKeyStore; }
            set
            {
                m_HWKeyStore = value;
                Notify("HWKeyStore");
            }
        }

        public bool? SWKeyStore
        {
            get { return m_SWKeyStore; }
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

        /// <summary>
        /// Key number sent as KeyNo when the hardware key store is used.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        public Dictionary<string, byte> KeyVersion
        {
            get { return m_KeyVersion; }
        }

        /// <summary>
        /// Key version sent as KeyVersion when the hardware key store is used.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        /// <summary>
        /// When true together with HWKeyStore, authentication sends Option 2 and the parsed
        /// SelectedDivInput; with the software store it has no effect on what is sent.
        /// </summary>
        public bool? DiversifyAuth
        {
            get { return m_DiversifyAuth; }
            set
            {
                m_DiversifyAuth = value;
                Notify("DiversifyAuth");
            }
        }


        /// <summary>
        /// Hex text of the diversification input, parsed with DivInputMask only when DiversifyAuth
        /// is true.
        /// </summary>
        public string SelectedDivInput
        {
            get { return m_SelectedDivInput; }
            set
            {
                m_SelectedDivInput = value;
                Notify("SelectedDivInput");
            }
        }

        /// <summary>
        /// Command bound to the key store radio buttons; its parameter text picks the mode.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand ??
                       (m_ChangeRadioButtonSelectionCommand = new RelayCommand(ExecuteRadioButtonCommand));
            }
        }

        /// <summary>
        /// Replacing the collection raises the notice so the grid rebinds to the new rows.
        /// </summary>
        public ObservableCollection<CardData> MifareUltralightData
        {
            get { return m_MifareUltralightData; }
            set
            {
                m_MifareUltralightData = value;
                Notify("MifareUltralightData");
            }
        }

        public ObservableCollection<string> RelativeAddrList
        {
            get { return m_RelativeAddrList; }
            set
            {
                m_RelativeAddrList = value;
                Notify("RelativeAddrList");
            }
        }

        public string SelectedRelativeAddr
        {
            get { return m_SelectedRelativeAddr; }
            set
            {
                m_SelectedRelativeAddr = value;
                Notify("SelectedRelativeAddr");
            }
        }

        public ObservableCollection<string> LockModeList
        {
            get { return m_LockModeList; }
            set
            {
                m_LockModeList = value;
                Notify("LockModeList");
            }
        }

        public string SelectedLockMode
        {
            get { return m_SelectedLockMode; }
            set
            {
                m_SelectedLockMode = value;
                Notify("SelectedLockMode");
            }
        }

        /// <summary>
        /// Keeps the Fast Read range in step with the grid selection. One row sets both ends to its
        /// block; several rows use the first and last items in the list's own order, so picking
        /// rows 05, 06 and 07 gives start 05 and end 07. An empty list leaves the range unchanged.
        /// </summary>
        public System.Collections.IList SelectedMifareUltralightData
        {
            get { return m_SelectedMifareUltralightData; }
            set
            {
                m_SelectedMifareUltralightData = value;

                if (m_SelectedMifareUltralightData.Count == 1)
                {
                    CardData item = (CardData) m_SelectedMifareUltralightData[0];

                    SelectedStartAddr = item.Block;
                    SelectedEndAddr = item.Block;
                }
                else if (m_SelectedMifareUltralightData.Count > 1)
                {
                    CardData item_first = (CardData) m_SelectedMifareUltralightData[0];
                    CardData item_last = (CardData) m_SelectedMifareUltralightData[m_SelectedMifareUltralightData.Count - 1];

                    SelectedStartAddr = item_first.Block;
                    SelectedEndAddr = item_last.Block;
                }
                Notify("SelectedMifareUltralightData");
            }
        }

        public ObservableCollection<CardPassword> MifareUltralightPasswd
        {
            get { return m_MifareUltralightPasswd; }
            set
            {
                m_MifareUltralightPasswd = value;
                Notify("MifareUltralightPasswd");
            }
        }

        /// <summary>
        /// Password rows selected in the grid; authentication reads only the first one.
        /// </summary>
        public System.Collections.IList SelectedMifareUltralightPasswd
        {
            get { return m_SelectedMifareUltralightPasswd; }
            set
            {
                m_SelectedMifareUltralightPasswd = value;
                Notify("SelectedMifareUltralightPasswd");
            }
        }

        public ObservableCollection<string> PublicKeyList
        {
            get { return m_PublicKeyList; }
            set
            {
                m_PublicKeyList = value;
                Notify("PublicKey");
            }
        }

        /// <summary>
        /// Text parsed into the public key by Verify Signature and written by Serialize.
        /// </summary>
        public string PublicKeySelectedValue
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
                Notify("StartAddrList");
            }
        }

        /// <summary>
        /// Any text can arrive here, from the picker, from Deserialize or from the grid selection.
        /// If it is not already in start it is appended so the picker can show it. String.Equals is
        /// ordinal and case-sensitive, so "0a" would be added beside "0A". Reassigning
        /// StartAddrList to the same collection raises its notice.
        /// </summary>
        public string SelectedStartAddr
        {
            get { return m_SelectedStartAddr; }
            set
            {
                m_SelectedStartAddr = value;

                string selectedAddr = SelectedStartAddr;
                bool bAddrExisted = false;

                //Check inserted address existing
                for (int pos = 0; pos < start.Count; pos++)
                {
                    if (String.Equals(selectedAddr, start[pos]))
                    {
                        StartAddrList = start;
                        bAddrExisted = true;
                        break;
                    }
                }
                if (!bAddrExisted)
                {
                    start.Add(selectedAddr);
                    StartAddrList = start;
                }

                Notify("SelectedStartAddr");
            }
        }

        public ObservableCollection<string> EndAddrList
        {
            get { return m_EndAddrList; }
            set
            {
                m_EndAddrList = value;
                Notify("EndAddrList");
            }
        }

        /// <summary>
        /// Same rule as SelectedStartAddr, applied to the end list: missing values are appended and
        /// EndAddrList is reassigned to raise its notice.
        /// </summary>
        public string SelectedEndAddr
        {
            get { return m_SelectedEndAddr; }
            set
            {
                m_SelectedEndAddr = value;

                string selectedAddr = SelectedEndAddr;
                bool bAddrExisted = false;

                //Check inserted address existing
                for (int pos = 0; pos < end.Count; pos++)
                {
                    if (String.Equals(selectedAddr, end[pos]))
                    {
                        EndAddrList = end;
                        bAddrExisted = true;
                        break;
                    }
                }

                if (!bAddrExisted)
                {
                    end.Add(selectedAddr);
                    EndAddrList = end;
                }


                Notify("SelectedEndAddr");
            }
        }

        /// <summary>
        /// Full signature bytes from Read Signature; Verify Signature sends them unchanged.
        /// </summary>
        public byte[] Signature
        {
            get { return m_Signature; }
            set
            {
                m_Signature = value;
                Notify("Signature");
            }
        }

        /// <summary>
        /// Each tag command below is enabled only while the provider's CanExecuteNtagi2cCommand
        /// returns true.
        /// </summary>
        public ICommand Cmd_NTAGReadCommand
        {
            get
            {
                return m_Cmd_NTAGReadCommand ??

                       (m_Cmd_NTAGReadCommand = new RelayCommand(ExecuteCmd_NTAGReadCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGWriteCommand
        {
            get
            {
                return m_Cmd_NTAGWriteCommand ??
                       (m_Cmd_NTAGWriteCommand = new RelayCommand(ExecuteCmd_NTAGWriteCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGPasswdAuthCommand

        {
            get
            {
                return m_Cmd_NTAGPasswdAuthCommand ??
                       (m_Cmd_NTAGPasswdAuthCommand = new RelayCommand(ExecuteCmd_NTAGPasswdAuthCommand,
                                                                       CanExecuteCommand));
            }
        }

        /// <summary>
        /// PACK text shown after authentication; cleared on any failure that calls Clear.
        /// </summary>
        public string NTAG_Pack
        {
            get { return m_NTAG_Pack; }
            set
            {
                m_NTAG_Pack = value;
                Notify("NTAG_Pack");
            }
        }

        /// <summary>
        /// Counter text; Serialize stores an empty string in place of null.
        /// </summary>
        public string NTAG_ReadCntr
        {
            get { return m_NTAG_ReadCntr; }
            set
            {
                m_NTAG_ReadCntr = value;
                Notify("NTAG_ReadCntr");
            }
        }

        public string NTAG_TearingData
        {
            get { return m_NTAG_TearingData; }
            set
            {
                m_NTAG_TearingData = value;
                Notify("NTAG_TearingData");
            }
        }

        /// <summary>
        /// Bound multi-line version text, rebuilt on each successful Get Version.
        /// </summary>
        public string VersionInfo
        {
            get { return m_VersionInfo; }
            set
            {
                m_VersionInfo = value;
                Notify("VersionInfo");
            }
        }

        public string ShareVersionInfo
        {
            get { return m_ShareVersionInfo; }
            set
            {
                m_ShareVersionInfo = value;
                Notify("ShareVersionInfo");
            }
        }

        public string WriteSignatureData
        {
            get { return m_WriteSignatureData; }
            set
            {
                m_WriteSignatureData = value;
                Notify("WriteSignatureData");
            }
        }

        public string ReadSignatureData
        {
            get { return m_ReadSignatureData; }
            set
            {
                m_ReadSignatureData = value;
                Notify("ReadSignatureData");
            }
        }

        public string ReadTTStatusData
        {
            get { return m_ReadTTStatusData; }
            set
            {
                m_ReadTTStatusData = value;
                Notify("ReadTTStatusData");
            }
        }

        /// <summary>
        /// "Result: PASS" or "Result: FAIL" text, shown only while SigStatusVis is Visible.
        /// </summary>
        public string VerifySigStatus
        {
            get { return m_VerifySigStatus; }
            set
            {
                m_VerifySigStatus = value;
                Notify("VerifySigStatus");
            }
        }

        public ICommand Cmd_NTAG_ReadCntrCommand
        {
            get
            {
                return m_Cmd_NTAG_ReadCntrCommand ??

                       (m_Cmd_NTAG_ReadCntrCommand = new RelayCommand(ExecuteCmd_NTAG_ReadCntrCommand, CanExecuteCommand)
                       );
            }
        }

        public ICommand Cmd_NTAG_GetVersion
        {
            get
            {
                return m_Cmd_NTAG_GetVersion ??
                       (m_Cmd_NTAG_GetVersion = new RelayCommand(ExecuteCmd_NTAG_GetVersion, CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGFastReadCommand
        {
            get
            {
                return m_Cmd_NTAGFastReadCommand ??

                       (m_Cmd_NTAGFastReadCommand = new RelayCommand(ExecuteCmd_NTAGFastReadCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGReadSignatureCommand
        {
            get
            {
                return m_Cmd_NTAGReadSignatureCommand ??

                       (m_Cmd_NTAGReadSignatureCommand = new RelayCommand(ExecuteCmd_NTAGReadSignatureCommand,
                                                                          CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGReadTTStatusCommand
        {
            get
            {
                return m_Cmd_NTAGReadTTStatusCommand ??

                       (m_Cmd_NTAGReadTTStatusCommand = new RelayCommand(ExecuteCmd_NTAGReadTTStatusCommand,
                                                                         CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGWriteSignatureCommand
        {
            get
            {
                return m_Cmd_NTAGWriteSignatureCommand ??

                       (m_Cmd_NTAGWriteSignatureCommand = new RelayCommand(ExecuteCmd_NTAGWriteSignatureCommand,
                                                                           CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGLockSignatureCommand
        {
            get
            {
                return m_Cmd_NTAGLockSignatureCommand ??

                       (m_Cmd_NTAGLockSignatureCommand = new RelayCommand(ExecuteCmd_NTAGLockSignatureCommand,
                                                                          CanExecuteCommand));
            }
        }

        public ICommand Cmd_NTAGVerifySignatureCommand
        {
            get
            {
                return m_Cmd_NTAGVerifySignatureCommand ??

                       (m_Cmd_NTAGVerifySignatureCommand = new RelayCommand(ExecuteCmd_NTAGVerifySignatureCommand,
                                                                            CanExecuteCommand));
            }
        }

        public ICommand Cmd_EditUserConfiguration
        {
            get
            {
                return m_Cmd_EditUserConfiguration ??
                       (m_Cmd_EditUserConfiguration = new RelayCommand(ExecuteCmd_EditUserConfiguration,
                                                                       CanExecuteCommand));
            }
        }

        /// <summary>
        /// Opens the lock-bytes dialog; the property name differs from its backing field,
        /// m_Cmd_EV1LockBytes.
        /// </summary>
        public ICommand Cmd_NTAGLockBytes
        {
            get
            {
                return m_Cmd_EV1LockBytes ??
                       (m_Cmd_EV1LockBytes = new RelayCommand(ExecuteCmd_EV1LockBytes, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Mask set to BYTE in the constructor and used when the lock-bytes dialog reads grid text.
        /// </summary>
        public MaskType DataMask
        {
            get;
            set;
        }

         public bool? CompatibilityWrite
        {
            get { return m_CompatibilityWrite; }
            set
            {
                m_CompatibilityWrite = value;
                Notify("CompatibilityWrite");
            }
        }

        /// <summary>
        /// Collapsed by the signature write and lock commands before they run.
        /// </summary>
        public Visibility TearEventVis
        {
            get { return m_TearEventVis; }
            set
            {
                m_TearEventVis = value;
                Notify("TearEventVis");
            }
        }

        /// <summary>
        /// Visible only after Verify Signature gets a reply it can show; most commands collapse it
        /// first so a stale result is not left on screen.
        /// </summary>
        public Visibility SigStatusVis
        {
            get { return m_SigStatusVis; }
            set
            {
                m_SigStatusVis = value;
                Notify("SigStatusVis");
            }
        }

        /// <summary>
        /// Set to Visible in the constructor; nothing else in this class changes it.
        /// </summary>
        public Visibility NFCCounterIsVisible
        {
            get { return m_NFCCounterIsVisible; }
            set
            {
                m_NFCCounterIsVisible = value;
                Notify("NFCCounterIsVisible");
            }
        }
        #endregion

        #region Fields

        private bool? m_CompatibilityWrite = false;

        private Visibility m_SigStatusVis;

        [NonSerialized]
        private Visibility m_TearEventVis;

        [NonSerialized]
        private Visibility m_NFCCounterIsVisible;
        #endregion

        /// <summary>
        /// Data providers handed to the lock-bytes dialog; ExecuteCmd_EV1LockBytes refills their
        /// val arrays before each opening.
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
        /// Holds the two lock bytes taken from grid row 02 for the dialog.
        /// </summary>
        [NonSerialized]
        public LockByte02DataProvider lockBpage02_data; 

        #region ==================================================== IPersistentData Members ====================================================

        /// <summary>
        /// Overrides the base member with an empty body; the page does its work through its
        /// commands.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Writes six objects in a fixed order: counter text, start address, end address, selected
        /// public key, password rows, grid rows. Deserialize reads them back in the same order with
        /// matching casts, so both lists must change together or saved streams stop reading
        /// correctly.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, NTAG_ReadCntr == null ? "" : NTAG_ReadCntr);
                formatter.Serialize(stream, SelectedStartAddr);
                formatter.Serialize(stream, SelectedEndAddr);
                formatter.Serialize(stream, PublicKeySelectedValue);


                formatter.Serialize(stream, MifareUltralightPasswd);
                formatter.Serialize(stream, MifareUltralightData);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Assigns through the properties, so a restored address missing from the lists is appended
        /// and the password and grid collections are replaced with notices. The restored grid keeps
        /// the row count that was saved, not m_PageCount.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                NTAG_ReadCntr = (string)formatter.Deserialize(stream);
                SelectedStartAddr = (string)formatter.Deserialize(stream);
                SelectedEndAddr = (string)formatter.Deserialize(stream);
                PublicKeySelectedValue = (string)formatter.Deserialize(stream);

                MifareUltralightPasswd = (ObservableCollection<CardPassword>)formatter.Deserialize(stream);
                MifareUltralightData = (ObservableCollection<CardData>)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region ==================================================== private ====================================================

        /// <summary>
        /// Shared enable check for every tag command; it asks the provider each time WPF requeries.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// Queued on the dispatcher at Normal priority, so the click returns at once. It first runs
        /// Get Version synchronously to refresh m_MemorySize, then sends one Read per selected row;
        /// each reply carries four pages, 16 bytes, which are spread over four rows and shaded
        /// light gray.
        /// </summary>
        private void ExecuteCmd_NTAGReadCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
           {
               ExecuteCmd_NTAG_GetVersion(arg);
               DataGridBackgroundColorTransparent();
               SetSigVerifyStatus(false);

               foreach (CardData item in SelectedMifareUltralightData)
               {
                   Ntagi2cData argument = new Ntagi2cData();
                   // Row block text such as "0E" is parsed as one hex byte to give the page
                   // number.
                   byte pageNo = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(item.Block, MaskType.BYTE);
                   argument.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object>() { pageNo, typeof(byte) });

                   Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Read", argument);

                   if (rslt.Status == StatusCode.SUCCESS)
                   {
                       // Cloned so the grid text is built from a private copy of the provider's
                       // array.
                       byte[] data4Blks = (rslt.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                       // Looks the row up by its block text, ignoring case; for the normal grid
                       // this is row pageNo.
                       CardData toolUpdate = (from item_to_update in m_MifareUltralightData
                                              where (item_to_update.Block).Equals(item.Block, StringComparison.InvariantCultureIgnoreCase)
                                              select item_to_update).FirstOrDefault();
                       // Default wrap: pages past the grid's last row come from rows 0, 1 and 2.
                       // With 46 rows, reading page 2C (44) fills 2C, 2D, then rows 00 and 01.
                       CardData toolUpdate1 = m_MifareUltralightData[(pageNo + 1) % m_PageCount];
                       CardData toolUpdate2 = m_MifareUltralightData[(pageNo + 2) % m_PageCount];
                       CardData toolUpdate3 = m_MifareUltralightData[(pageNo + 3) % m_PageCount];

                       // if read after Mem0 Counter then counter block must not shown
                       switch (m_MemorySize)
                       {
                           // For each memory class the three checks are its last page and the two
                           // before it, and the pages after the last one go to rows 00, 01, 02.
                           // For MS0, reading 12 fills 12, 13, 00 and 01; reading 13 fills 13, 00,
                           // 01 and 02.
                           case MemorySize.MS0:
                               if (toolUpdate.Block == "13")
                               {
                                   toolUpdate1 = m_MifareUltralightData[0];
                                   toolUpdate2 = m_MifareUltralightData[1];
                                   toolUpdate3 = m_MifareUltralightData[2];
                               }
                               else if (toolUpdate.Block == "12")
                               {
                                   toolUpdate2 = m_MifareUltralightData[0];
                                   toolUpdate3 = m_MifareUltralightData[1];
                               }
                               else if (toolUpdate.Block == "11")
                               {

                                   toolUpdate3 = m_MifareUltralightData[0];
                               }
                               break;
                           // Same rule with last page 28: reading 26 fills 26, 27, 28 and 00.
                           case MemorySize.MS1:
                               if (toolUpdate.Block == "28")
                               {
                                   toolUpdate1 = m_MifareUltralightData[0];
                                   toolUpdate2 = m_MifareUltralightData[1];
                                   toolUpdate3 = m_MifareUltralightData[2];
                               }
                               else if (toolUpdate.Block == "27")
                               {
                                   toolUpdate2 = m_MifareUltralightData[0];
                                   toolUpdate3 = m_MifareUltralightData[1];
                               }
                               else if (toolUpdate.Block == "26")
                               {

                                   toolUpdate3 = m_MifareUltralightData[0];
                               }
                               break;
                           // Same rule with last page 86.
                           case MemorySize.MS2:
                               if (toolUpdate.Block == "86")
                               {
                                   toolUpdate1 = m_MifareUltralightData[0];
                                   toolUpdate2 = m_MifareUltralightData[1];
                                   toolUpdate3 = m_MifareUltralightData[2];
                               }
                               else if (toolUpdate.Block == "85")
                               {
                                   toolUpdate2 = m_MifareUltralightData[0];
                                   toolUpdate3 = m_MifareUltralightData[1];
                               }
                               else if (toolUpdate.Block == "84")
                               {

                                   toolUpdate3 = m_MifareUltralightData[0];
                               }
                               break;
                           // Same rule with last page E6, the class the constructor starts with.
                           case MemorySize.MS3:
                               if (toolUpdate.Block == "E6")
                               {
                                   toolUpdate1 = m_MifareUltralightData[0];
                                   toolUpdate2 = m_MifareUltralightData[1];
                                   toolUpdate3 = m_MifareUltralightData[2];
                               }
                               else if (toolUpdate.Block == "E5")
                               {
                                   toolUpdate2 = m_MifareUltralightData[0];
                                   toolUpdate3 = m_MifareUltralightData[1];
                               }
                               else if (toolUpdate.Block == "E4")
                               {

                                   toolUpdate3 = m_MifareUltralightData[0];
                               }
                               break;
                           // Same rule with last page 2D; on a 46-row grid this gives the same
                           // rows as the modulo above.
                           case MemorySize.MS4:
                               if (toolUpdate.Block == "2D")
                               {
                                   toolUpdate1 = m_MifareUltralightData[0];
                                   toolUpdate2 = m_MifareUltralightData[1];
                                   toolUpdate3 = m_MifareUltralightData[2];
                               }
                               else if (toolUpdate.Block == "2C")
                               {
                                   toolUpdate2 = m_MifareUltralightData[0];
                                   toolUpdate3 = m_MifareUltralightData[1];
                               }
                               else if (toolUpdate.Block == "2B")
                               {

                                   toolUpdate3 = m_MifareUltralightData[0];
                               }
                               break;
                           // Same rule with last page 4C.
                           case MemorySize.MS5:
                               if (toolUpdate.Block == "4C")
                               {
                                   toolUpdate1 = m_MifareUltralightData[0];
                                   toolUpdate2 = m_MifareUltralightData[1];
                                   toolUpdate3 = m_MifareUltralightData[2];
                               }
                               else if (toolUpdate.Block == "4B")
                               {
                                   toolUpdate2 = m_MifareUltralightData[0];
                                   toolUpdate3 = m_MifareUltralightData[1];
                               }
                               else if (toolUpdate.Block == "4A")
                               {

                                   toolUpdate3 = m_MifareUltralightData[0];
                               }
                               break;
                       }

                       // Runs after the memory-class switch and overrides it. When one of the next
                       // three pages is the page in m_NTAG_AUTH_DATA, protection is "1 : R/W" and
                       // no password was accepted, that page and those after it are mapped to rows
                       // 00, 01, 02. Example: m_NTAG_AUTH_DATA 0x10 and reading 0x0E fills 0E, 0F,
                       // 00 and 01.
                       if (pageNo + 1 == m_NTAG_AUTH_DATA || pageNo + 2 == m_NTAG_AUTH_DATA || pageNo + 3 == m_NTAG_AUTH_DATA)
                       {

                           if (m_NTAG_ProtVal == "1 : R/W")
                           {
                               if (!m_PWD_AUTH)
                               {
                                   if (pageNo + 1 == m_NTAG_AUTH_DATA)
                                   {
                                       toolUpdate1 = m_MifareUltralightData[0];
                                       toolUpdate2 = m_MifareUltralightData[1];
                                       toolUpdate3 = m_MifareUltralightData[2];
                                   }
                                   else if (pageNo + 2 == m_NTAG_AUTH_DATA)
                                   {
                                       toolUpdate2 = m_MifareUltralightData[0];
                                       toolUpdate3 = m_MifareUltralightData[1];
                                   }
                                   else if (pageNo + 3 == m_NTAG_AUTH_DATA)
                                   {

                                       toolUpdate3 = m_MifareUltralightData[0];
                                   }
                               }
                           }
                       }

                       // Splits the reply into four 4-byte pages; the reply must be at least 16
                       // bytes long.
                       byte[] data0 = new byte[] { data4Blks[0], data4Blks[1], data4Blks[2], data4Blks[3] };
                       byte[] data1 = new byte[] { data4Blks[4], data4Blks[5], data4Blks[6], data4Blks[7] };
                       byte[] data2 = new byte[] { data4Blks[8], data4Blks[9], data4Blks[10], data4Blks[11] };
                       byte[] data3 = new byte[] { data4Blks[12], data4Blks[13], data4Blks[14], data4Blks[15] };

                       // Rows found by the lookup can be null when no row carries that block text;
                       // a null row is skipped.
                       if (toolUpdate != null)
                       {
                           toolUpdate.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data0, MaskType.BYTE);

                           toolUpdate.Color = Brushes.LightGray;
                       }
                       if (toolUpdate1 != null)
                       {
                           toolUpdate1.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data1, MaskType.BYTE);

                           toolUpdate1.Color = Brushes.LightGray;
                       }
                       if (toolUpdate2 != null)
                       {
                           toolUpdate2.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data2, MaskType.BYTE);

                           toolUpdate2.Color = Brushes.LightGray;
                       }
                       if (toolUpdate3 != null)
                       {
                           toolUpdate3.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data3, MaskType.BYTE);

                           toolUpdate3.Color = Brushes.LightGray;
                       }
                   }
                   else
                   {
                       // A failed read clears PACK, signature, version text, shared UID and the
                       // password flag, then the loop moves on to the next selected row.
                       Clear();
                   }
               }

           }));
        }

        /// <summary>
        /// Writes each selected row's Data text as one four-byte page, in the list's order. The
        /// text is parsed at the time of the click, so edited cells are what get sent.
        /// </summary>
        private void ExecuteCmd_NTAGWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();
                SetSigVerifyStatus(false);

                foreach (CardData item in SelectedMifareUltralightData)
                {
                    Ntagi2cData argument = new Ntagi2cData();
                    byte pageNo = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(item.Block, MaskType.BYTE);
                    // The row text is parsed with the byte mask; for a page it should hold four
                    // bytes.
                    byte[] blockData = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(item.Data, MaskType.BYTE);

                    // added for user awareness
                    if (pageNo == 2)
                    {
                        // Page 2 is written only after a Yes in the warning box; No skips that
                        // page and the loop continues with the next row.
                        string message;
                        if (pageNo == 2)
                            message = "Do you really want to write to Page" + pageNo + "\ncontaining static lock bits?";
                        else
                            message = "Do you really want to write to Page" + pageNo + "\ncontaining dynamic lock bits)?";
                        string caption = "Lock Bits Warning";
                        MessageBoxButton buttons = MessageBoxButton.YesNo;
                        MessageBoxImage icon = MessageBoxImage.Warning;

                        MessageBoxResult result = MessageBox.Show(message, caption, buttons, icon);
                        if (result == MessageBoxResult.Yes)
                        {
                            argument.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object>() { pageNo, typeof(byte) });
                            argument.ArgumentMap.Add("Data", new System.Collections.Generic.List<object>() { blockData, typeof(byte[]) });
                            Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Write", argument);

                            // A rejected write clears the authentication and version state but
                            // does not stop the remaining writes.
                            if (rslt.Status != StatusCode.SUCCESS)
                            {
                                Clear();
                            }
                        }
                    }

                    else
                    {
                        // Every page other than 2 is written without a prompt.
                        argument.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object>() { pageNo, typeof(byte) });
                        argument.ArgumentMap.Add("Data", new System.Collections.Generic.List<object>() { blockData, typeof(byte[]) });
                        Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Write", argument);

                        if (rslt.Status != StatusCode.SUCCESS)
                        {
                            Clear();
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Builds one Password Authentication request from the key store settings and, on a reply
        /// with PACK, shows it and marks the session as authenticated for Read.
        /// </summary>
        private void ExecuteCmd_NTAGPasswdAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Ntagi2cData err = new Ntagi2cData();
                DataGridBackgroundColorTransparent();
                SetSigVerifyStatus(false);

                Ntagi2cData argument = new Ntagi2cData();

                // Parsed only when DiversifyAuth is true; otherwise the input is null and no
                // parsing happens.
                byte[] divInputData = DiversifyAuth == true ? GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(SelectedDivInput, DivInputMask) : null;
                byte[] ret = { 0x00, 0x00, 0x00, 0x00 };
                byte keyNo = 0x00;
                byte keyVer = 0x00;
                byte opt = 0x00;
                //hwkeystore
                if (HWKeyStore == true)
                {
                    // Hardware key store: key number and version come from the pickers, and Option
                    // is 2 with diversification input or 1 without, in which case DivInput is sent
                    // as null.
                    keyNo = SelectedKeyNumber.Value;
                    keyVer = SelectedKeyVersion.Value;
                    if (DiversifyAuth == true)
                    {
                        opt = 2;
                        argument.ArgumentMap.Add("DivInput",
                                        new System.Collections.Generic.List<object>() { divInputData, typeof(byte[]) });
                    }
                    else
                    {
                        opt = 1;
                        argument.ArgumentMap.Add("DivInput",
                                            new System.Collections.Generic.List<object>() { null, typeof(byte[]) });
                    }
                }
                else //swkeystore
                {
                    // Software key store: the password of the first selected row is added under
                    // "Passwd". KeyNo, KeyVersion and Option then stay 0x00.
                    foreach (CardPassword item in SelectedMifareUltralightPasswd)
                    {
                        byte[] passwd = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(item.Passwd, MaskType.BYTE);                        
                        argument.ArgumentMap.Add("Passwd", new System.Collections.Generic.List<object>() { passwd, typeof(byte[]) });
                        break;
                    }
                }

                // These four entries are sent on both paths, so in software mode KeyNo, KeyVersion
                // and Option are all 0x00 and UseHWKeystore carries the value of HWKeyStore.
                argument.ArgumentMap.Add("UseHWKeystore", new System.Collections.Generic.List<object>() { HWKeyStore, typeof(bool) });
                argument.ArgumentMap.Add("Option", new System.Collections.Generic.List<object>() { opt, typeof(byte) });

                argument.ArgumentMap.Add("KeyNo", new System.Collections.Generic.List<object>() { keyNo, typeof(byte) });
                argument.ArgumentMap.Add("KeyVersion", new System.Collections.Generic.List<object>() { keyVer, typeof(byte) });


                // The reply is expected to carry a "PACK" entry.
                err = m_provider.ExecuteNtagi2cCommand("Password Authentication", argument);

                // Success here means a zero status and a non-null PACK. Anything else runs Clear,
                // which also drops a previous successful authentication.
                if (err.Status == 0 && err.ArgumentMap["PACK"][0] != null)
                {
                    byte[] pack = (err.ArgumentMap["PACK"][0] as byte[]).Clone() as byte[];
                    NTAG_Pack = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(pack, MaskType.BYTE);
                    m_PWD_AUTH = true;
                }
                else
                {
                    Clear();
                }
            }));
        }

        /// <summary>
        /// Sends Read Counter with no arguments and shows the returned counter bytes as text.
        /// </summary>
        private void ExecuteCmd_NTAG_ReadCntrCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();
                SetSigVerifyStatus(false);

                Ntagi2cData argument = new Ntagi2cData();

                // The command name is matched as written, trailing space included.
                Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Read Counter ", argument);

                if (rslt.Status == StatusCode.SUCCESS && rslt.ArgumentMap["Data"][0] != null)
                {
                    byte[] cntr = (rslt.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                    // Byte order is reversed before formatting, so received bytes 05 00 00 are
                    // formatted as 00 00 05.
                    System.Array.Reverse(cntr);

                    NTAG_ReadCntr = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(cntr, MaskType.WORD);
                }
                else
                {
                    Clear();
                }
            }));
        }

        /// <summary>
        /// Runs on the caller's thread, unlike the other handlers; Read calls it inside its queued
        /// work and EditUserConfig_NTAG_GetVersion calls it directly. It turns the eight answer
        /// bytes into VersionInfo, sets m_MemorySize from byte 6 and m_UseCase from the answer's
        /// hex text.
        /// </summary>
        private void ExecuteCmd_NTAG_GetVersion(object arg)
        {
            DataGridBackgroundColorTransparent();
            SetSigVerifyStatus(false);

            Ntagi2cData argument = new Ntagi2cData();

            Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Get Version", argument);

            if (rslt.Status == StatusCode.SUCCESS && rslt.ArgumentMap["Data"][0] != null)
            {
                // Indices 0 to 7 are read below, so the answer must hold at least eight bytes.
                byte[] resp_bytes = (byte[])rslt.ArgumentMap["Data"][0];
                StringBuilder builder = new StringBuilder();

                builder.AppendFormat("Product Version Information\n\n");
                builder.AppendFormat("  Fixed Value                  {0}\n", GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteToString(resp_bytes[0], MaskType.BYTE));

                //// IC Manufacturer
                string byteData = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteToString(resp_bytes[1], MaskType.BYTE);
                // Known values get a label; any other value stays as its plain hex text.
                switch (byteData)
                {
                    case "0x04":
                        byteData = "0x04: NXP Semiconductors";
                        break;
                }
                builder.AppendFormat("  Vendor ID                    {0}\n", byteData);

                //// Product Type
                byteData = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteToString(resp_bytes[2], MaskType.BYTE);
                switch (byteData)
                {
                    case "0x03":
                        byteData = "0x03: MIFARE Ultralight";
                        break;
                    case "0x04":
                        byteData = "0x04: NTAG";
                        break;
                }
                builder.AppendFormat("  Product Type                 {0}\n", byteData);

                //// Product Sub Type
                byteData = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteToString(resp_bytes[3], MaskType.BYTE);
                // Byte 3 is labelled by its listed values; others are shown as hex only.
                switch (byteData)
                {
                    case "0x01":
                        byteData = "0x01: 17 pF";
                        break;
                    case "0x02":
                        byteData = "0x02: 50 pF";
                        break;
                    case "0x03":
                        byteData = "0x03: 17 pF, MUG UID";
                        break;
                    case "0x04":
                        byteData = "0x04: 50 pF, FDP";
                        break;
                }
                builder.AppendFormat("  Product subtype              {0}\n", byteData);

                //// Major Product Version
                byteData = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteToString(resp_bytes[4], MaskType.BYTE);
                switch (byteData)
                {
                    case "0x00":
                        byteData = "0x00: 0";
                        break;
                    case "0x01":
                        byteData = "0x01: 1";
                        break;
                    case "0x02":
                        byteData = "0x02: 2";
                        break;
                    case "0x03":
                        byteData = "0x03: 3";
                        break;
                }
                builder.AppendFormat("  Major product version        {0}\n", byteData);

                //// Minor Product Version
                byteData = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteToString(resp_bytes[5], MaskType.BYTE);
                // Unlike the other fields, an unlisted minor version gets a trailing colon.
                switch (byteData)
                {
                    case "0x00":
                        byteData = "0x00: V0";
                        break;
                    case "0x01":
                        byteData = "0x01: V1";
                        break;
                    case "0x02":
                        byteData = "0x02: V2";
                        break;
                    default:
                        byteData = byteData + ":";
                        break;
                }
                builder.AppendFormat("  Minor product version        {0}\n", byteData);

                //// Memory size
                byteData = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteToString(resp_bytes[6], MaskType.BYTE);
                var memSizeStr = "";
                // Byte 6 drives m_MemorySize. Value 0x11 also checks byte 5: minor version 01
                // gives MS5, anything else MS2. An unknown value sets undefined, which makes the
                // configuration methods use page 00 and Read skip its size-specific wrap cases.
                switch (byteData)
                {
                    case "0x0B":
                        memSizeStr = "0x0B: 48 Bytes of user memory";
                        m_MemorySize = MemorySize.MS0;
                        break;
                    case "0x0E":
                        memSizeStr = "0x0E: 128 Bytes of user memory";
                        m_MemorySize = MemorySize.MS1;
                        break;
                    case "0x11":
                        memSizeStr = "0x11: 504 Bytes of user memory";
                        m_MemorySize = MemorySize.MS2;
                        if (resp_bytes[5] == 0x01)
                        {
                            memSizeStr = "0x11: 272 Bytes of user memory";
                            m_MemorySize = MemorySize.MS5;
                        }
                        break;
                    case "0x13":
                        memSizeStr = "0x13: 888 Bytes of user memory";
                        m_MemorySize = MemorySize.MS3;
                        break;
                    case "0x0F":
                        memSizeStr = "0x0F: 144 Bytes of user memory";
                        m_MemorySize = MemorySize.MS4;
                        break;
                    default:
                        memSizeStr = byteData + ": Unknown memory size";
                        m_MemorySize = MemorySize.undefined;
                        break;
                }
                builder.AppendFormat("  Storage size                 {0}\n", memSizeStr);

                // Byte 7 is shown as hex with a fixed protocol label.
                builder.AppendFormat("  Communication protocol type  {0}\n", GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteToString(resp_bytes[7], MaskType.BYTE) + ": Support ISO/IEC 14443-3 Type A");

                VersionInfo = builder.ToString();

                var ver_info = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(resp_bytes, MaskType.BYTE);
                ShareVersionInfo = ver_info;
                string use_case_byte = null;
                if (ver_info != null)
                {
                    if (ver_info.Length > 0)
                    {
                        // Removing the first four characters drops the text for the first two
                        // bytes; what remains is matched against the case strings below. A null or
                        // unlisted text falls to the default, undefined.
                        use_case_byte = ver_info.Remove(0, 4);
                    }
                }
                switch (use_case_byte)
                {
                    case "030100000B03":
                        m_UseCase = UseCase.UC0;
                        break;
                    case "030101000B03":
                    case "030101000E03":
                    case "030201000E03":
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
                // A failed Get Version runs Clear; because Read calls this first, a failed version
                // check also resets the state before the page reads.
                Clear();
            }
        }

        /// <summary>
        /// Reads an inclusive page range in one command and writes the reply back row by row from
        /// the start page.
        /// </summary>
        private void ExecuteCmd_NTAGFastReadCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();
                SetSigVerifyStatus(false);

                byte startAddr = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(SelectedStartAddr, MaskType.BYTE);
                byte endAddr = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(SelectedEndAddr, MaskType.BYTE);
                // Despite its name this counts pages: start 04 and end 07 give 4, and the reply
                // must then be exactly 16 bytes.
                int readBytes = endAddr - startAddr + 1;

                Ntagi2cData argument = new Ntagi2cData();
                argument.ArgumentMap.Add("StartAddr", new System.Collections.Generic.List<object>() { startAddr, typeof(byte) });
                argument.ArgumentMap.Add("EndAddr", new System.Collections.Generic.List<object>() { endAddr, typeof(byte) });

                Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Fast Read", argument);

                if (rslt.Status == StatusCode.SUCCESS && rslt.ArgumentMap["Data"][0] != null)
                {
                    byte[] testdata = (rslt.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                    // If end lies before start or the length does not match, the grid is left
                    // unchanged and Clear is not called.
                    if ((readBytes >= 0) && testdata.Length == (readBytes * 4))
                    {
                        for (int i = 0; i < readBytes; i++)
                        {
                            int pos = i * 4;
                            // Row index equals page number, so start plus i picks the row for page
                            // start+i.
                            CardData toolUpdate = m_MifareUltralightData[startAddr + i];

                            byte[] data = new byte[] { testdata[pos], testdata[pos + 1], testdata[pos + 2], testdata[pos + 3] };
                            toolUpdate.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data, MaskType.BYTE);
                            toolUpdate.Color = Brushes.LightGray;
                        }
                    }
                }
                else
                {
                    // A failed Fast Read clears the shared state but keeps the grid as it was.
                    Clear();
                }
            }));
        }

        /// <summary>
        /// Sends the typed hex signature part with the chosen relative address 00 to 07. The reply
        /// is not checked and nothing is cleared; parse or provider exceptions are shown in a
        /// message box.
        /// </summary>
        private void ExecuteCmd_NTAGWriteSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    SetTearingEventStatus(false);
                    SetSigVerifyStatus(false);

                    Ntagi2cData argument = new Ntagi2cData();

                    byte relativeAddr = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(SelectedRelativeAddr, MaskType.BYTE);
                    byte[] signatureData = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(WriteSignatureData, MaskType.BYTE);

                    argument.ArgumentMap.Add("SignatureData", new System.Collections.Generic.List<object>() { signatureData, typeof(byte[]) });
                    argument.ArgumentMap.Add("RelativeAddress", new System.Collections.Generic.List<object>() { relativeAddr, typeof(byte) });

                    Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Write Signature", argument);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
        }

        /// <summary>
        /// Sends the chosen lock mode, 00 to 02, as LockStatus; as with the signature write, only
        /// exceptions are reported, in a message box.
        /// </summary>
        private void ExecuteCmd_NTAGLockSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    SetTearingEventStatus(false);
                    SetSigVerifyStatus(false);

                    Ntagi2cData argument = new Ntagi2cData();

                    byte lockSigStatus = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(SelectedLockMode, MaskType.BYTE);

                    argument.ArgumentMap.Add("LockStatus", new System.Collections.Generic.List<object>() { lockSigStatus, typeof(byte) });

                    Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Lock Signature", argument);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
        }

        /// <summary>
        /// On success keeps the full answer in Signature for Verify Signature and shows the first
        /// 32 bytes as two 16-byte hex lines; the answer must hold at least 32 bytes.
        /// </summary>
        private void ExecuteCmd_NTAGReadSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();
                SetSigVerifyStatus(false);

                Ntagi2cData argument = new Ntagi2cData();

                Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Read Signature", argument);

                if (rslt.Status == StatusCode.SUCCESS && rslt.ArgumentMap["Data"][0] != null)
                {
                    byte[] signatureData = (rslt.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                    // A second clone, so Signature and the display copy do not share one array.
                    Signature = (rslt.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                    // Caclulate Seperated signature
                    byte[] newSigData = new byte[16];
                    byte[] newSigData1 = new byte[16];
                    System.Array.Copy(signatureData, newSigData, 16);
                    System.Array.Copy(signatureData, 16, newSigData1, 0, 16);

                    StringBuilder builder = new StringBuilder();
                    builder.AppendFormat(GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(newSigData, MaskType.BYTE) + "\n");
                    builder.AppendFormat(GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(newSigData1, MaskType.BYTE));

                    ReadSignatureData = builder.ToString();
                }
                else
                {
                    
                    Clear();
                }
            }));
        }

        /// <summary>
        /// Shows the returned status bytes as hex. Unlike most handlers it leaves the signature
        /// result as it is.
        /// </summary>
        private void ExecuteCmd_NTAGReadTTStatusCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();

                Ntagi2cData argument = new Ntagi2cData();

                Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Read TT Status", argument);

                if (rslt.Status == StatusCode.SUCCESS && rslt.ArgumentMap["Data"][0] != null)
                {
                    byte[] ttStatusData = (rslt.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                    ReadTTStatusData = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(ttStatusData, MaskType.BYTE);
                }
                else
                {
                    
                    Clear();
                }
            }));
        }

        /// <summary>
        /// Needs a prior Read Signature and a UID: with no Signature or no UID nothing is sent and
        /// the signature result keeps its previous state.
        /// </summary>
        private void ExecuteCmd_NTAGVerifySignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();

                Ntagi2cData argument = new Ntagi2cData();
                byte[] uid = null;

                byte[] publicKey = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.BYTE);
                // The UID of the selected card comes from the ISO layer provider registered as
                // "Provider".
                GALRENIA.Modules.ModuleISOlayers.IProvider uidProvider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
                uid = uidProvider.SelectedUid;

                if (uid == null)
                {
                    argument.ArgumentMap.Add("UID",
                                             new System.Collections.Generic.List<object>() { null, typeof(byte[]) });
                }
                else
                {
                    argument.ArgumentMap.Add("UID",
                                             new System.Collections.Generic.List<object>() { uid, typeof(byte[]) });
                }

                if (Signature == null)
                {
                    argument.ArgumentMap.Add("Signature",
                                             new System.Collections.Generic.List<object>() { null, typeof(byte[]) });
                }
                else
                {
                    argument.ArgumentMap.Add("Signature",
                                             new System.Collections.Generic.List<object>() { Signature, typeof(byte[]) });
                }
                argument.ArgumentMap.Add("PublicKey", new System.Collections.Generic.List<object>() { publicKey, typeof(byte[]) });
                // The curve name is sent as fixed text with the key, UID and signature.
                argument.ArgumentMap.Add("CurveName", new System.Collections.Generic.List<object>() { "secp128r1", typeof(string) });

                // publicKey is the parse of the selected key text; the command runs only when all
                // three inputs are present.
                if (Signature != null && publicKey != null && argument.ArgumentMap["UID"][0] != null)
                {

                    Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Verify Signature", argument);

                    // PASS or FAIL is shown only when the reply carries a non-null ErrorMessage
                    // other than the library-not-found text; Status then picks the wording. A null
                    // ErrorMessage or the not-found text leads to the message box below instead.
                    if (rslt.ErrorMessage != null && !rslt.ErrorMessage.Equals("libeay32.dll not found"))
                    {
                        //only for pop-up error handling
                        SetSigVerifyStatus(true);

                        if (rslt.Status == StatusCode.SUCCESS)
                        {
                            VerifySigStatus = "Result: PASS";//OK              
                        }
                        else
                        {
                            VerifySigStatus = "Result: FAIL";//NOK
                        }
                    }
                    else
                    {
                        // CodeBase is a URI, so its directory begins with a scheme prefix;
                        // CODE_BASE_PREFIX_LENGTH characters are removed to get a file path for
                        // the message.
                        string codeBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                        string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                        string libraryPath = appDirectory + "\\libeay32.dll";
                        MessageBox.Show(libraryPath + " not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                    }

                }
            }));
        }

        /// <summary>
        /// Hides the signature result and opens the configuration window, owned by the main window
        /// and given the container.
        /// </summary>
        private void ExecuteCmd_EditUserConfiguration(object arg)
        {
            NTAG213TT_EditUserConfiguration UserConfigWindow = new NTAG213TT_EditUserConfiguration(m_container);
            UserConfigWindow.Owner = Application.Current.MainWindow;
            SetSigVerifyStatus(false);
            UserConfigWindow.ShowEditUserConfiguration();
        }

        /// <summary>
        /// Public entry that refreshes m_MemorySize and the version text on the caller's thread, so
        /// the configuration page numbers below match the card.
        /// </summary>
        public void EditUserConfig_NTAG_GetVersion(object arg)
        {
            ExecuteCmd_NTAG_GetVersion(arg);
        }

        /// <summary>
        /// Picks the first configuration page from m_MemorySize, reads four pages from it into the
        /// rows with the same numbers and returns the raw result. Example: MS4 gives 0x29 and fills
        /// rows 29 to 2C; an undefined class reads page 00.
        /// </summary>
        public Ntagi2cData EditUserConfig_NTAG_Read(object arg)
        {
            DataGridBackgroundColorTransparent();

            byte pageNo = 0xFF;
            switch (m_MemorySize)
            {
                case MemorySize.MS0:
                    pageNo = 0x10;
                    break;

                case MemorySize.MS1:
                    pageNo = 0x25;
                    break;

                case MemorySize.MS2:
                    pageNo = 0x83;
                    break;

                case MemorySize.MS3:
                    pageNo = 0xE3;
                    break;
                case MemorySize.MS4:
                    pageNo = 0x29;
                    break;
                case MemorySize.MS5:
                    pageNo = 0x49;
                    break;
                default:
                    pageNo = 0x00;
                    break;
            }

            Ntagi2cData argument = new Ntagi2cData();
            argument.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object>() { pageNo, typeof(byte) });

            Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Read", argument);

            if (rslt.Status == StatusCode.SUCCESS)
            {
                byte[] data4Blks = (rslt.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                // Rows are indexed directly by page number, so the grid must hold at least
                // pageNo+4 rows.
                CardData toolUpdate = m_MifareUltralightData[pageNo];
                CardData toolUpdate1 = m_MifareUltralightData[pageNo + 1];
                CardData toolUpdate2 = m_MifareUltralightData[pageNo + 2];
                CardData toolUpdate3 = m_MifareUltralightData[pageNo + 3];

                byte[] data0 = new byte[] { data4Blks[0], data4Blks[1], data4Blks[2], data4Blks[3] };
                byte[] data1 = new byte[] { data4Blks[4], data4Blks[5], data4Blks[6], data4Blks[7] };
                byte[] data2 = new byte[] { data4Blks[8], data4Blks[9], data4Blks[10], data4Blks[11] };
                byte[] data3 = new byte[] { data4Blks[12], data4Blks[13], data4Blks[14], data4Blks[15] };

                if (toolUpdate != null)
                {
                    toolUpdate.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data0, MaskType.BYTE);
                    toolUpdate.Color = Brushes.LightGray;
                }
                if (toolUpdate1 != null)
                {
                    toolUpdate1.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data1, MaskType.BYTE);
                    toolUpdate1.Color = Brushes.LightGray;
                }
                if (toolUpdate2 != null)
                {
                    toolUpdate2.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data2, MaskType.BYTE);
                    toolUpdate2.Color = Brushes.LightGray;
                }
                if (toolUpdate3 != null)
                {
                    toolUpdate3.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data3, MaskType.BYTE);
                    toolUpdate3.Color = Brushes.LightGray;
                }
            }
            else
            {
                Clear();
            }
            return rslt;
        }

        /// <summary>
        /// Writes up to five pages from data, four bytes each, starting at the memory class's first
        /// configuration page; page i takes bytes i*4 to i*4+3, so data needs 20 bytes. uw chooses
        /// pages to skip or where to stop. Only the last write's result is returned, and a failed
        /// write does not stop the loop.
        /// </summary>
        public Ntagi2cData EditUserConfig_NTAG_Write(object arg, byte[] data, UserConfigWrite uw)
        {
            byte pageNo = 0xFF;
            switch (m_MemorySize)
            {
                case MemorySize.MS0:
                    pageNo = 0x10;
                    break;

                case MemorySize.MS1:
                    pageNo = 0x25;
                    break;

                case MemorySize.MS2:
                    pageNo = 0x83;
                    break;

                case MemorySize.MS3:
                    pageNo = 0xE3;
                    break;
                case MemorySize.MS4:
                    pageNo = 0x29;
                    break;
                case MemorySize.MS5:
                    pageNo = 0x49;
                    break;
                default:
                    pageNo = 0x00;
                    break;
            }

            Ntagi2cData argument = new Ntagi2cData();
            Ntagi2cData rslt = null;
            for (var i = 0; i < 5; i++)
            {
                // NO_TT_PWD_PACK writes the first two pages and stops.
                if (uw == UserConfigWrite.NO_TT_PWD_PACK && i == 2)
                    break;
                // NO_PACK_PWD skips the third and fourth pages: pageNo jumps by two and i by one
                // extra, so bytes 16 to 19 are written to start+4.
                if (uw == UserConfigWrite.NO_PACK_PWD && i == 2)
                {
                    pageNo = (byte) (pageNo + 2);
                    i++;
                    continue;
                }
                // NO_TT_PWD and NO_PWD skip start+2 only; the rest keep their slices, so bytes 12
                // to 15 still go to start+3.
                if ((uw == UserConfigWrite.NO_TT_PWD || uw == UserConfigWrite.NO_PWD) && i == 2)
                {
                    pageNo++;
                    continue;
                }
                // NO_TT_PACK writes three pages and stops.
                if (uw == UserConfigWrite.NO_TT_PACK && i == 3)
                    break;
                // NO_PACK skips start+3 and still writes bytes 16 to 19 to start+4.
                if (uw == UserConfigWrite.NO_PACK && i == 3)
                {
                    pageNo++;
                    continue;
                }
                // NO_TT and NO_TT_PWD stop before the fifth page; any uw value not handled above
                // writes all five.
                if ((uw == UserConfigWrite.NO_TT || uw == UserConfigWrite.NO_TT_PWD) && i == 4)
                    break;
                byte[] tmp = new byte[4];
                Array.Copy(data, i*4, tmp, 0, 4);
                // One argument object is reused, so both keys are removed after each write; adding
                // them again without removal would throw on the duplicate key.
                argument.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object>() {pageNo, typeof (byte)});
                argument.ArgumentMap.Add("Data",
                                         new System.Collections.Generic.List<object>() {tmp, typeof (byte[])});
                rslt = m_provider.ExecuteNtagi2cCommand("Write", argument);
                argument.ArgumentMap.Remove("PageNo");
                argument.ArgumentMap.Remove("Data");
                pageNo++;
            }
            return rslt;
        }

        /// <summary>
        /// Maps the lock page choice to 02, 24, 82, E2, 28 or 48 (00 for anything else), reads four
        /// pages from there and shows them in the rows with those numbers.
        /// </summary>
        public Ntagi2cData Ev1LockBytes_NTAG_Read(object arg, LockBytesPage LKByte)
        {
            DataGridBackgroundColorTransparent();
            SetSigVerifyStatus(false);
            byte pageNo = 0xFF;
            switch (LKByte)
            {
                case LockBytesPage.PageX02:
                    pageNo = 0x02;
                    break;

                case LockBytesPage.PageX24:
                    pageNo = 0x24;
                    break;

                case LockBytesPage.PageX82:
                    pageNo = 0x82;
                    break;

                case LockBytesPage.PageXE2:
                    pageNo = 0xE2;
                    break;

                case LockBytesPage.PageX28:
                    pageNo = 0x28;
                    break;

                case LockBytesPage.PageX48:
                    pageNo = 0x48;
                    break;

                default:
                    pageNo = 0x00;
                    break;
            }


            Ntagi2cData argument = new Ntagi2cData();
            argument.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object>() { pageNo, typeof(byte) });

            Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Read", argument);

            if (rslt.Status == StatusCode.SUCCESS)
            {
                byte[] data4Blks = (rslt.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                CardData toolUpdate = m_MifareUltralightData[pageNo];
                CardData toolUpdate1 = m_MifareUltralightData[pageNo + 1];
                CardData toolUpdate2 = m_MifareUltralightData[pageNo + 2];
                CardData toolUpdate3 = m_MifareUltralightData[pageNo + 3];

                byte[] data0 = new byte[] { data4Blks[0], data4Blks[1], data4Blks[2], data4Blks[3] };
                byte[] data1 = new byte[] { data4Blks[4], data4Blks[5], data4Blks[6], data4Blks[7] };
                byte[] data2 = new byte[] { data4Blks[8], data4Blks[9], data4Blks[10], data4Blks[11] };
                byte[] data3 = new byte[] { data4Blks[12], data4Blks[13], data4Blks[14], data4Blks[15] };

                if (toolUpdate != null)
                {
                    toolUpdate.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data0, MaskType.BYTE);
                    toolUpdate.Color = Brushes.LightGray;
                }
                if (toolUpdate1 != null)
                {
                    toolUpdate1.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data1, MaskType.BYTE);
                    toolUpdate1.Color = Brushes.LightGray;
                }
                if (toolUpdate2 != null)
                {
                    toolUpdate2.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data2, MaskType.BYTE);
                    toolUpdate2.Color = Brushes.LightGray;
                }
                if (toolUpdate3 != null)
                {
                    toolUpdate3.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data3, MaskType.BYTE);
                    toolUpdate3.Color = Brushes.LightGray;
                }
            }
            else
            {
                Clear();
            }
            return rslt;
        }

        /// <summary>
        /// Gathers the lock bytes for the dialog. Bytes 2 and 3 of row 02 and bytes 0 to 2 of row
        /// 40 (0x28) come from the grid text, so reading those pages first shows card values; the
        /// other providers receive zero bytes from new arrays.
        /// </summary>
        private void ExecuteCmd_EV1LockBytes(object arg)
        {
            SetSigVerifyStatus(false);

            // page 02 data
            byte[] data_page02 = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(m_MifareUltralightData[2].Data, DataMask);

            lockBpage02_data.val[0] = data_page02[2];
            lockBpage02_data.val[1] = data_page02[3];

            // page 36 ------------------------------------------------------------------
            byte[] data_page36 = new byte[4];
            ev1LockBytes_MS1.val[0] = data_page36[0];
            ev1LockBytes_MS1.val[1] = data_page36[1];
            ev1LockBytes_MS1.val[2] = data_page36[2];

            // page 130 ------------------------------------------------------------------
            byte[] data_page130 = new byte[4];
            // For this provider and the MS5 one, bytes 0 and 2 of the page are taken and byte 1 is
            // not used.
            ev1LockBytes_MS2.val[0] = data_page130[0];
            ev1LockBytes_MS2.val[1] = data_page130[2];

            // page 226 ------------------------------------------------------------------
            byte[] data_page226 = new byte[4];
            ev1LockBytes_MS3.val[0] = data_page226[0];
            ev1LockBytes_MS3.val[1] = data_page226[1];
            ev1LockBytes_MS3.val[2] = data_page226[2];

            // page 40 ------------------------------------------------------------------
            byte[] data_page40 = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(m_MifareUltralightData[40].Data, DataMask);
            ev1LockBytes_MS4.val[0] = data_page40[0];
            ev1LockBytes_MS4.val[1] = data_page40[1];
            ev1LockBytes_MS4.val[2] = data_page40[2];

            // page 72 ------------------------------------------------------------------
            byte[] data_page72 = new byte[4];
            ev1LockBytes_MS5.val[0] = data_page72[0];
            ev1LockBytes_MS5.val[1] = data_page72[2];

            // The dialog gets the page-02 provider, a null third argument, the five size providers
            // and the page name, and is owned by the main window.
            new EV1LockBytes(m_container, lockBpage02_data, null, ev1LockBytes_MS1, ev1LockBytes_MS2, ev1LockBytes_MS3, ev1LockBytes_MS4, ev1LockBytes_MS5, WindowName.NTAG21xPage) { Owner = Application.Current.MainWindow }.ShowEV1LockBytes();
        }

        /// <summary>
        /// Writes 00 00 followed by the two lock bytes to page 02 and, on success, shows the same
        /// four bytes in row 02 without recolouring it.
        /// </summary>
        public Ntagi2cData LockBytes_WritePage02(object arg, byte[] lockBits)
        {
            // write the static lock bits
            byte pageNo = 0x02;

            // set bits of page
            byte[] lockBitStat = new byte[] { 0x00, 0x00, lockBits[0], lockBits[1] };

            Ntagi2cData argument = new Ntagi2cData();
            argument.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object>() { pageNo, typeof(byte) });
            argument.ArgumentMap.Add("Data",
                                     new System.Collections.Generic.List<object>() { lockBitStat, typeof(byte[]) });
            Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Write", argument);

            if (rslt.Status == StatusCode.SUCCESS)
            {
                CardData toolUpdate = m_MifareUltralightData[pageNo];

                // for toolUpdate the data in the datagrid
                byte[] data0 = new byte[] { lockBitStat[0], lockBitStat[1], lockBitStat[2], lockBitStat[3] };

                if (toolUpdate != null)
                {
                    toolUpdate.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data0, MaskType.BYTE);
                };
            }
            return rslt;
        }

        /// <summary>
        /// Writes the three given bytes plus a fixed last byte 0xBD to page 24 (36); on success row
        /// 24 shows the same four bytes.
        /// </summary>
        public Ntagi2cData LockBytes_WritePage36(object arg, byte[] lockBits)
        {
            byte pageNo = 0x24;

            // set bits of page
            byte[] lockBitAuthData = new byte[] { lockBits[0], lockBits[1], lockBits[2], 0xBD };

            Ntagi2cData argument = new Ntagi2cData();
            argument.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object>() { pageNo, typeof(byte) });
            argument.ArgumentMap.Add("Data",
                                     new System.Collections.Generic.List<object>() { lockBitAuthData, typeof(byte[]) });
            Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Write", argument);

            if (rslt.Status == StatusCode.SUCCESS)
            {
                CardData toolUpdate = m_MifareUltralightData[pageNo];

                // for toolUpdate the data in the datagrid
                byte[] data0 = new byte[] { lockBitAuthData[0], lockBitAuthData[1], lockBitAuthData[2], lockBitAuthData[3] };

                if (toolUpdate != null)
                {
                    toolUpdate.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data0, MaskType.BYTE);
                };
            }
            return rslt;
        }

        /// <summary>
        /// Writes byte 0, then 00, then byte 1 and the fixed 0xBD to page 82 (130); row 82 is
        /// updated only on success.
        /// </summary>
        public Ntagi2cData LockBytes_WritePage130(object arg, byte[] lockBits)
        {
            byte pageNo = 0x82;

            // set bits of page
            byte[] lockBitAccess = new byte[] {lockBits[0],0x00,lockBits[1],0xBD };

            Ntagi2cData argument = new Ntagi2cData();
            argument.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object>() { pageNo, typeof(byte) });
            argument.ArgumentMap.Add("Data",
                                     new System.Collections.Generic.List<object>() { lockBitAccess, typeof(byte[]) });
            Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Write", argument);

            if (rslt.Status == StatusCode.SUCCESS)
            {
                CardData toolUpdate = m_MifareUltralightData[pageNo];

                // for toolUpdate the data in the datagrid
                byte[] data0 = new byte[] { lockBitAccess[0], lockBitAccess[1], lockBitAccess[2], lockBitAccess[3] };

                if (toolUpdate != null)
                {
                    toolUpdate.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data0, MaskType.BYTE);
                };
            }
            return rslt;
        }

        /// <summary>
        /// Same layout as page 24, for page E2 (226); the grid row is updated whatever the write
        /// status.
        /// </summary>
        public Ntagi2cData LockBytes_WritePage226(object arg, byte[] lockBits)
        {
            byte pageNo = 0xE2;

            // set bits of page
            byte[] lockBitPageProt = new byte[] {lockBits[0], lockBits[1], lockBits[2],0xBD };

            Ntagi2cData argument = new Ntagi2cData();
            argument.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object>() { pageNo, typeof(byte) });
            argument.ArgumentMap.Add("Data",
                                     new System.Collections.Generic.List<object>() { lockBitPageProt, typeof(byte[]) });
            Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Write", argument);

            {
                CardData toolUpdate = m_MifareUltralightData[pageNo];

                // for toolUpdate the data in the datagrid
                byte[] data0 = new byte[] { lockBitPageProt[0], lockBitPageProt[1], lockBitPageProt[2], lockBitPageProt[3] };

                if (toolUpdate != null)
                {
                    toolUpdate.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data0, MaskType.BYTE);
                };
            }
            return rslt;
        }

        /// <summary>
        /// Same layout as page 24, for page 28 (40); the grid row is updated whatever the write
        /// status.
        /// </summary>
        public Ntagi2cData LockBytes_WritePage40(object arg, byte[] lockBits)
        {
            byte pageNo = 0x28;

            // set bits of page
            byte[] lockBitAuthData = new byte[] { lockBits[0], lockBits[1], lockBits[2],0xBD };

            Ntagi2cData argument = new Ntagi2cData();
            argument.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object>() { pageNo, typeof(byte) });
            argument.ArgumentMap.Add("Data",
                                     new System.Collections.Generic.List<object>() { lockBitAuthData, typeof(byte[]) });
            Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Write", argument);

            {
                CardData toolUpdate = m_MifareUltralightData[pageNo];

                // for toolUpdate the data in the datagrid
                byte[] data0 = new byte[] { lockBitAuthData[0], lockBitAuthData[1], lockBitAuthData[2], lockBitAuthData[3] };

                if (toolUpdate != null)
                {
                    toolUpdate.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data0, MaskType.BYTE);
                };
            }
            return rslt;
        }

        /// <summary>
        /// Same layout as page 82, for page 48 (72); the grid row is updated whatever the write
        /// status.
        /// </summary>
        public Ntagi2cData LockBytes_WritePage72(object arg, byte[] lockBits)
        {
            byte pageNo = 0x48;

            // set bits of page
            byte[] lockBitAccess = new byte[] { lockBits[0],0x00,lockBits[1],0xBD };

            Ntagi2cData argument = new Ntagi2cData();
            argument.ArgumentMap.Add("PageNo", new System.Collections.Generic.List<object>() { pageNo, typeof(byte) });
            argument.ArgumentMap.Add("Data",
                                     new System.Collections.Generic.List<object>() { lockBitAccess, typeof(byte[]) });
            Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Write", argument);

            
            CardData toolUpdate = m_MifareUltralightData[pageNo];

            // for toolUpdate the data in the datagrid
            byte[] data0 = new byte[] { lockBitAccess[0], lockBitAccess[1], lockBitAccess[2], lockBitAccess[3] };

            if (toolUpdate != null)
            {
                toolUpdate.Data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(data0, MaskType.BYTE);
            };
            
            return rslt;
        }

        /// <summary>
        /// Parameter "HW_KEY" or "SW_KEY" sets the two key store flags opposite each other; any
        /// other text changes nothing.
        /// </summary>
        private void ExecuteRadioButtonCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                string rbs = (string)arg;
                switch (rbs)
                {
                    case "HW_KEY":
                        {
                            HWKeyStore = true;
                            SWKeyStore = false;
                        }
                        break;
                    case "SW_KEY":
                        {
                            HWKeyStore = false;
                            SWKeyStore = true;
                        }
                        break;
                }
            }));
        }

        #endregion
        #region ==================================================== Helper Methods ====================================================

        /// <summary>
        /// Clears every row's shading so only rows touched by the latest command show light gray;
        /// it indexes rows 0 to m_PageCount-1, so the grid must hold that many.
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            for (int i = 0; i < m_PageCount; i++)
            {
                m_MifareUltralightData[i].Color = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Shows or collapses the tearing-event area by the flag.
        /// </summary>
        private void SetTearingEventStatus(bool status)
        {
            if (status) TearEventVis = Visibility.Visible;
            else TearEventVis = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows or collapses the signature result area by the flag.
        /// </summary>
        private void SetSigVerifyStatus(bool status)
        {
            if (status) SigStatusVis = Visibility.Visible;
            else SigStatusVis = Visibility.Collapsed;
        }

        /// <summary>
        /// Parses the hex address and shades that row; the parsed page number must be a valid row
        /// index.
        /// </summary>
        private void StartPageIndication(string m_SelectedStartAddr)
        {
            byte selectedPageIndication = 0;
            selectedPageIndication = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(m_SelectedStartAddr, MaskType.BYTE);
            m_MifareUltralightData[selectedPageIndication].Color = Brushes.LightGray;
        }

        /// <summary>
        /// Resets the shared CommObjectsISO object to a seven-byte UID size and drops all three
        /// stored UIDs, so other users of that object also lose the card's UID.
        /// </summary>
        private void SetUIDasNull()
        {
            CommObjectsISO.Instance.uid_size = UID_SIZE.Seven_Byte;// Change to default setting
            CommObjectsISO.Instance.m_uidFourByte = null;
            CommObjectsISO.Instance.m_uidSevenByte = null;
            CommObjectsISO.Instance.m_uidTenByte = null;
        }
        #endregion

        #region ==================================================== ClearAll For Reset when Profile Failure ====================================================
        /// <summary>
        /// Used after failed commands: drops the password flag, PACK, signature, version text and
        /// the shared UID, but keeps the grid, the counter text and the address range.
        /// </summary>
        private void Clear()
        {
            NTAG_Pack = string.Empty;
            ReadSignatureData = string.Empty;
            Signature = null;
            SetUIDasNull();
            m_PWD_AUTH = false;
            
            ShareVersionInfo = "";
            VersionInfo = null;
           
        }
        /// <summary>
        /// Runs on ActivateIdleEvent: the same resets as Clear except the shared UID, plus the
        /// counter text, a fresh grid and a reset selection.
        /// </summary>
        private void ClearULEV1Data(object arg)
        {
            NTAG_Pack = string.Empty;
            ReadSignatureData = string.Empty;
            Signature = null;
            m_PWD_AUTH = false;

            ShareVersionInfo = "";
            VersionInfo = null;

            NTAG_ReadCntr = "";

            // Setting SelectedMifareUltralightData at the end moves both addresses to the single
            // selected row, so after this method start and end are both 00.
            SelectedStartAddr = StartAddrList.First();
            SelectedEndAddr = EndAddrList.Last();

            // A new collection replaces the grid and the property notice rebinds the view; rows
            // are rebuilt with zero data and no shading.
            MifareUltralightData = new ObservableCollection<CardData>();
            for (int i = 0; i < m_PageCount; i++)
            {
                var block = String.Format("{0:X2}", i);
                var data = String.Format("Data");
                MifareUltralightData.Add(new CardData(block, "00000000", Brushes.Transparent, false));
            }

            // Going through the property runs the address sync, so start and end both become 00.
            SelectedMifareUltralightData = new List<CardData>() { MifareUltralightData.First() };
        }
        /// <summary>
        /// Clear function for close profile
        /// </summary>
        private void ClearAll(object arg)
        {
            // Runs the failure reset first, including the shared UID, then the same counter, grid
            // and range reset as ClearULEV1Data.
            Clear();

            NTAG_ReadCntr = "";

            // As in ClearULEV1Data, the selection set at the end overrides these and leaves start
            // and end at 00.
            SelectedStartAddr = StartAddrList.First();
            SelectedEndAddr = EndAddrList.Last();

            // Rebuilds m_PageCount empty rows, dropping any grid loaded by Deserialize.
            MifareUltralightData = new ObservableCollection<CardData>();
            for (int i = 0; i < m_PageCount; i++)
            {
                var block = String.Format("{0:X2}", i);
                var data = String.Format("Data");
                MifareUltralightData.Add(new CardData(block, "00000000", Brushes.Transparent, false));
            }

            SelectedMifareUltralightData = new List<CardData>() { MifareUltralightData.First() };
        }
        #endregion
    }
}
