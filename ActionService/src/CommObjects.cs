/*
 * Keeps one shared set of reader, SAM, protocol-layer and card-application objects, and turns
 * incoming log entries into text lines. Most objects sit in 15-slot arrays indexed by CID.
 * SwitchCID copies one slot of each array into the matching "current" field, so later calls work
 * on that connection. The private constructor runs InitLog, which maps CL_READER values to one of
 * three filtering loggers. LogCallback then hands each batch of entries to the handler for
 * cl_reader, or formats the batch itself when the reader is unmapped. The filters read
 * transaction-state fields on the singleton and share prev_log to drop repeated lines, and every
 * line that is written goes to SingletonLogger.Info.
 */
using System;
using BraviNor;
using static BraviNor.Log;
using BraviNor.Hal;
using System.Text.RegularExpressions;
using System.Text;
using System.Collections.Generic;
using GALRENIA.Resources;
using GALRENIA.Log;
using System.Reflection;
using palI14443p3a = BraviNor.palI14443p3a;
using palSli15693 = BraviNor.palSli15693;
using palEpcUid = BraviNor.palEpcUid;
using palI14443p4 = BraviNor.palI14443p4;
using palI18000p3m3 = BraviNor.palI18000p3m3;
using palI14443p4a = BraviNor.palI14443p4a;
using palMifare = BraviNor.palMifare;
using alMful = BraviNor.alMful;
using alMfc = BraviNor.alMfc;
using alMfp = BraviNor.alMfp;
using alVca = BraviNor.alVca;
using alICode = BraviNor.alICode;
using alI18000p3m3 = BraviNor.alI18000p3m3;
using alMfpEv1 = BraviNor.alMfpEv1;
using alMfdf = BraviNor.alMfdf;
using alMfdfEv2 = BraviNor.alMfdfEv2;
using alMfdfLight = BraviNor.alMfdfLight;
using alMfNtag42XDna = BraviNor.alMfNtag42XDna;
using alMifarePrimeNtag = BraviNor.alMifarePrimeNtag;


namespace ActionService
{
    /// <summary>
    /// Sealed, with only a private constructor, so the static Instance is the one object of this
    /// type; every field below is effectively process-wide state shared by all callers.
    /// </summary>
    public sealed class CommObjects
    {
        /// <summary>
        /// Signature shared by LogModeN, LogModeNX and LogModex so that any of them can be stored
        /// in reader_mode; LogCallback always passes 0 for bLayer.
        /// </summary>
        public delegate void ModeDelegate(eLogOption bOption, byte bLayer, LogEntry_t[] pLogEntries);

        #region Variables
        public static CommObjects Instance
        {
            get
            {
                return s_instance;
            }
        }
        /// <summary>
        /// The static readonly initializer runs the private constructor exactly once, and that
        /// constructor calls InitLog, so reader_mode is already filled before any caller can reach
        /// Instance.
        /// </summary>
        private static readonly CommObjects s_instance = new CommObjects();

        private SamX m_SamX;
        public SamX SamX
        {
            // Created lazily on first read; the internal setter lets code in this assembly replace
            // the object, and setting it to null makes the next read build a fresh SamX.
            get { return m_SamX ?? (m_SamX = new SamX()); }
            internal set { m_SamX = value; }
        }

        private NoSam m_NoSam;
        public NoSam NoSam
        {
            get { return m_NoSam ?? (m_NoSam = new NoSam()); }
            internal set { m_NoSam = value; }
        }

        private SamNoX m_SamNoX;
        public SamNoX SamNoX
        {
            // Unlike its neighbours this property has no setter, so once the first read creates
            // it, the same SamNoX object is returned for the life of the singleton.
            get { return m_SamNoX ?? (m_SamNoX = new SamNoX()); }
        }

        private ContactReader m_ContactReader;
        public ContactReader ContactReader
        {
            get { return m_ContactReader ?? (m_ContactReader = new ContactReader()); }
            internal set { m_ContactReader = value; }
        }


        private ContactAndContactlessReaderStack m_ContactAndContactlessReader;
        public ContactAndContactlessReaderStack ContactAndContactLessReader
        {
            get { return m_ContactAndContactlessReader ?? (m_ContactAndContactlessReader = new ContactAndContactlessReaderStack()); }
            internal set { m_ContactAndContactlessReader = value; }
        }

        //BAL object part
        internal BraviNor.Bal.Generic m_Bal;
        internal BraviNor.Bal.PcscWin m_PCSCWin;
        internal BraviNor.Bal.Rd710Sam m_RD710Sam;
        internal BraviNor.Bal.Generic m_Generic;

        //Currently selected HAL objects
        internal Generic m_hal;
        /// <summary>
        /// m_hal just above is the HAL that SwitchCID selects from m_hals; m_hal_Hw is not touched
        /// by SwitchCID and keeps whatever was last assigned to it.
        /// </summary>
        internal Generic m_hal_Hw;
        internal Generic m_sam;
        public string m_SelectedSamReader;
        internal int m_SelectedSamAVMode;
        internal int m_SelectedSamLogicalChannel;

        //HAL object part
        internal Generic[] m_hals = new Generic[15];//Blank card simulation must have 15 connections, one for each type of connection
        /// <summary>
        /// Parallel to m_hals with the same 15 slots, but SwitchCID never reads this array, so
        /// switching CID does not change the hardware-interface HAL.
        /// </summary>
        internal Generic[] m_hals_Hw = new Generic[15];//Blank card simulation must have 15 connections, one for each type of connection, this is for Hardware interface(not using Modified Exchange functions) which are used for the H/W and for crypto operations
        /// <summary>
        /// These per-reader HAL arrays all use 15 slots, matching m_hals, so a slot index taken
        /// from one can be used for the others.
        /// </summary>
        internal Rd70x[] m_halRd70x = new Rd70x[15];//We need more than one for mixing implementations
        /// <summary>
        /// Only 4 slots here, not 15, so indexes into this array must stay in the range 0 to 3.
        /// </summary>
        internal SamAV2[] m_halSamLC = new SamAV2[4];//4 for SL0/1,2,3,4
        /// <summary>
        /// Created eagerly with the singleton, unlike the lazily created SAM wrappers above.
        /// </summary>
        internal SamAV2 m_halSam = new SamAV2();
        internal Rd710[] m_halRd71x = new Rd710[15];
        internal Rc523[] m_halRc523 = new Rc523[15];
        internal Rc663[] m_halRc663 = new Rc663[15];
        internal DUT[] m_halPn7462AU = new DUT[15];
        internal RdCardSim[] m_halSim = new RdCardSim[15];
        internal MfcCrypto[] m_MfcCrypto = new MfcCrypto[15];
        internal PCSC[] m_halPCSC = new PCSC[15];
        /// <summary>
        /// Starts as the text "Not Used" rather than null, so code comparing against that string
        /// sees no PCSC reader selected until one is assigned.
        /// </summary>
        public string m_SelectedPCSCReader = "Not Used";

        //Currently selected protocol and application objects
        internal palI14443p3a.Generic m_iso3;
        /// <summary>
        /// The ISO 15693, EPC UID, ISO 18000, ICode and NTAG DNA "current" fields in this block are
        /// not updated by SwitchCID; they keep their last assigned value when the CID changes.
        /// </summary>
        internal palSli15693.Generic m_iso3_ISO15693;
        internal palEpcUid.Generic m_iso3_EPCUID;
        internal palI14443p4.Generic m_iso4;
        internal palI18000p3m3.Generic m_iso18000;
        internal palI14443p4a.Generic m_iso4a;
        internal palMifare.Generic m_mifare;
        internal alMful.Generic m_mful;
        internal alMful.Generic m_mful_nano;
        internal alMfc.Generic m_mfc;
        internal alMfp.Generic m_mfp;
        internal TMIUtils m_TMIUtilmfp;
        internal alMful.Generic m_ntagi2c;
        internal alVca.Generic m_vcammfp;
        internal palSli15693.Generic m_icode;
        internal alICode.Generic m_alICode;
        internal alI18000p3m3.Generic m_alICodeILT;
        internal alMfpEv1.Generic m_mfpEv1;
        internal TMIUtils m_TMIUtilmfpev1;
        internal alVca.Generic m_vcamfpev1;
        internal alMfdf.Generic m_mfdf;
        internal alMfdfEv2.Generic m_mfdfev2;
        internal alMfdfEv2.Generic m_mfdfev2_Hw;
        internal TMIUtils m_TMIUtilEv2;
        internal TMIUtils m_TMIUtilMfp;
        internal alMfdfLight.Generic m_mfdfLight;
        internal alMfdfLight.Generic m_mfdfLight_Hw;
        internal TMIUtils m_TMIUtildfLight;
        internal alMfNtag42XDna.Generic m_mfntag424DNA;
        internal TMIUtils m_TMIUtilntag424DNA;
        internal alMifarePrimeNtag.Generic m_mfntag413DNA;
        internal TMIUtils m_TMIUtilntag413DNA;
        internal alVca.Generic m_vcaev2;

        //ISO layer 3 part
        internal palI14443p3a.Generic[] m_iso3s = new palI14443p3a.Generic[15];//We need more than one Module instance for card emulation.
        /// <summary>
        /// Each of these arrays is indexed by CID. SwitchCID reads the generic arrays (m_iso3s,
        /// m_iso4s, m_mifares, m_mfcs and so on), while the implementation-specific arrays such as
        /// Rd70x or Sw are only storage and are never switched here.
        /// </summary>
        internal palI14443p3a.Rd70x[] m_iso3Rd70x = new palI14443p3a.Rd70x[15];//We need more than one Module instance for mixing implementations.
        internal palI14443p3a.Sw[] m_iso3Sw = new palI14443p3a.Sw[15];//We need more than one Module instance for mixing implementations.
        internal palI14443p3a.SamAV2_X[] m_iso3SamAV2_X = new palI14443p3a.SamAV2_X[15];
        internal palI14443p3a.Rd710[] m_iso3Rd71x = new palI14443p3a.Rd710[15];//This is for RD71x Z9xx,F7Bus and A7sa class connections
        internal palI14443p3a.PCSC[] m_iso3PCSC = new palI14443p3a.PCSC[15];
        //ISO 15693 Layer 3 objects
        internal palSli15693.Generic[] m_iso3s_ISO15693 = new palSli15693.Generic[15];
        internal palSli15693.Sw[] m_iso3Sw_ISO15693 = new palSli15693.Sw[15];
        internal palSli15693.Rd71x[] m_iso3Rd71x_ISO15693 = new palSli15693.Rd71x[15];

        internal palEpcUid.Generic[] m_iso3s_EPCUID = new palEpcUid.Generic[15];
        internal palEpcUid.Sw[] m_iso3Sw_EPCUID = new palEpcUid.Sw[15];

        internal palI14443p4.Generic[] m_iso4s = new palI14443p4.Generic[15];
        internal palI14443p4.Sw[] m_iso4Sw = new palI14443p4.Sw[15];//We need more than one Module instance for mixing implementations.
        internal palI14443p4.SamAV2_X[] m_iso4SamAV2_X = new palI14443p4.SamAV2_X[15];
        internal palI14443p4.Rd710[] m_iso4Rd71x = new palI14443p4.Rd710[15];//This is for RD71x Z9xx,F7Bus and A7sa class connections
        internal palI14443p4.PCSC[] m_iso4PCSC = new palI14443p4.PCSC[15];

        internal palI18000p3m3.Generic[] m_iso18000s = new palI18000p3m3.Generic[15];
        internal palI18000p3m3.Sw[] m_iso18000Sw = new palI18000p3m3.Sw[15];//We need more than one Module instance for mixing implementations.

        internal palI14443p4a.Generic[] m_iso4as = new palI14443p4a.Generic[15];
        internal palI14443p4a.Sw[] m_iso4aSw = new palI14443p4a.Sw[15];//We need more than one Module instance for mixing implementations.
        internal palI14443p4a.SamAV2_X[] m_iso4aSamAV2_X = new palI14443p4a.SamAV2_X[15];
        internal palI14443p4a.Rd710[] m_iso4aRd71x = new palI14443p4a.Rd710[15];//This is for RD71x Z9xx,F7Bus and A7sa class connections
        internal palI14443p4a.PCSC[] m_iso4aPCSC = new palI14443p4a.PCSC[15];

        internal palMifare.Generic[] m_mifares = new palMifare.Generic[15];
        internal palMifare.Sw[] m_mifareSw = new palMifare.Sw[15];
        internal palMifare.Sw[] m_mifareSw_mfp = new palMifare.Sw[15];
        internal palMifare.SamAV2_X[] m_mifareSamAV2_X = new palMifare.SamAV2_X[15];
        internal palMifare.Rd710[] m_mifareRd71x = new palMifare.Rd710[15];//This is for RD71x Z9xx,F7Bus and A7sa class connections
        internal palMifare.PCSC[] m_mifarePCSC = new palMifare.PCSC[15];

        internal alMful.Generic[] m_mfuls = new alMful.Generic[15];
        internal alMful.Sw[] m_mfulSw = new alMful.Sw[15];
        internal alMful.SamAV2[] m_mfulSamAV2 = new alMful.SamAV2[15];
        internal alMful.SamAV2_X[] m_mfulSamAV2_X = new alMful.SamAV2_X[15];

        internal alMful.Generic[] m_mfuls_nano = new alMful.Generic[15];
        internal alMful.Sw[] m_mfulSw_nano = new alMful.Sw[15];
        internal alMful.SamAV2[] m_mfulSamAV2_nano = new alMful.SamAV2[15];
        internal alMful.SamAV2_X[] m_mfulSamAV2_X_nano = new alMful.SamAV2_X[15];

        internal alMfc.Generic[] m_mfcs = new alMfc.Generic[15];
        internal alMfc.Sw[] m_mfcSw = new alMfc.Sw[15];
        internal alMfc.SamAV2_X[] m_mfcASamAV2_X = new alMfc.SamAV2_X[15];

        internal alMfp.Generic[] m_mfps = new alMfp.Generic[15];
        internal TMIUtils[] m_TMIUtilmfps = new TMIUtils[15];
        /// <summary>
        /// 65535 bytes is 0xFFFF, the largest count a 16-bit unsigned length can express. Six such
        /// buffers are allocated eagerly with the singleton, so together they take about 384 KB
        /// whether or not they are used.
        /// </summary>
        internal byte[] TMIBuffermfp = new byte[65535];
        internal alMfp.Sw[] m_mfpSw = new alMfp.Sw[15];
        internal alMfp.SamAV2[] m_mfpSamAV2 = new alMfp.SamAV2[15];
        internal alMfp.SamAV2_X[] m_mfpSamAV2_X = new alMfp.SamAV2_X[15];

        internal alMful.Generic[] m_ntagi2cs = new alMful.Generic[15];
        internal alMful.Sw[] m_ntagi2cSw = new alMful.Sw[15];
        internal alMful.SamAV2[] m_ntagi2cSamAV2 = new alMful.SamAV2[15];
        internal alMful.SamAV2_X[] m_ntagi2cSamAV2_X = new alMful.SamAV2_X[15];

        internal alVca.Generic[] m_vcasmfp = new alVca.Generic[15];//To support not confirm usage.
        internal alVca.Sw[] m_vcaSwmfp = new alVca.Sw[15];//To support not confirm usage.
        internal alVca.SamAV2[] m_vcaSamAV2mfp = new alVca.SamAV2[15];//To support not confirm usage.
        internal alVca.SamAV2_X[] m_vcaSamAV2_Xmfp = new alVca.SamAV2_X[15];//To support not confirm usage.

        internal palSli15693.Generic[] m_icodes = new palSli15693.Generic[15];
        internal palSli15693.Sw[] m_icodeSw = new palSli15693.Sw[15];
        internal alICode.Generic[] m_alICodes = new alICode.Generic[15];
        internal alICode.Sw[] m_alICodeSw = new alICode.Sw[15];

        internal alI18000p3m3.Generic[] m_alICodeILTs = new alI18000p3m3.Generic[15];
        internal alI18000p3m3.Sw[] m_alICodeILTSw = new alI18000p3m3.Sw[15];

        internal TMIUtils[] m_TMIUtilmfpev1s = new TMIUtils[15];
        internal byte[] TMIBufferEv1 = new byte[65535];
        internal alMfpEv1.Generic[] m_mfpEv1s = new alMfpEv1.Generic[15];
        internal alMfpEv1.Sw[] m_mfpEv1Sw = new alMfpEv1.Sw[15];
        internal alVca.Generic[] m_vcamfpev1s = new alVca.Generic[15];//To support not confirm usage.
        internal alVca.Sw[] m_vcaSwmfpev1 = new alVca.Sw[15];//To support not confirm usage.
        internal alVca.SamAV2[] m_vcaSamAV2mfpev1 = new alVca.SamAV2[15];//To support not confirm usage.
        internal alVca.SamAV2_X[] m_vcaSamAV2_Xmfpev1 = new alVca.SamAV2_X[15];//To support not confirm usage.

        internal alMfdf.Generic[] m_mfdfs = new alMfdf.Generic[15];
        internal alMfdf.Sw[] m_mfdfSw = new alMfdf.Sw[15];
        internal alMfdf.SamAV2[] m_mfdfSamAV2 = new alMfdf.SamAV2[15];
        internal alMfdf.SamAV2_X[] m_mfdfSamAV2_X = new alMfdf.SamAV2_X[15];

        internal TMIUtils[] m_TMIUtilEv2s = new TMIUtils[15];
        internal TMIUtils[] m_TMIUtilMfps = new TMIUtils[15];
        internal alMfdfEv2.Generic[] m_mfdfsev2 = new alMfdfEv2.Generic[15];
        internal alMfdfEv2.Generic[] m_mfdfsev2_Hw = new alMfdfEv2.Generic[15];
        internal alMfdfEv2.Sw[] m_mfdfSwev2 = new alMfdfEv2.Sw[15];
        internal alMfdfEv2.Sw[] m_mfdfSwev2_Hw = new alMfdfEv2.Sw[15];
        internal byte[] TMIBufferEv2 = new byte[65535];

        internal TMIUtils[] m_TMIUtildfLightS = new TMIUtils[15];
        internal alMfdfLight.Generic[] m_mfsdfLight = new alMfdfLight.Generic[15];
        internal alMfdfLight.Generic[] m_mfsdfLight_Hw = new alMfdfLight.Generic[15];
        internal alMfdfLight.Sw[] m_mfSwdfLight = new alMfdfLight.Sw[15];
        internal alMfdfLight.Sw[] m_mfSwdfLight_Hw = new alMfdfLight.Sw[15];
        internal byte[] TMIBufferdfLight = new byte[65535];

        internal TMIUtils[] m_TMIUtilntag424DNAS = new TMIUtils[15];
        internal alMfNtag42XDna.Generic[] m_mfsntag424DNA = new alMfNtag42XDna.Generic[15];
        internal alMfNtag42XDna.Sw[] m_mfSwntag424DNA = new alMfNtag42XDna.Sw[15];
        internal byte[] TMIBufferntag424DNA = new byte[65535];

        internal TMIUtils[] m_TMIUtilntag413DNAS = new TMIUtils[15];
        internal alMifarePrimeNtag.Generic[] m_mfsntag413DNA = new alMifarePrimeNtag.Generic[15];
        internal alMifarePrimeNtag.Sw[] m_mfSwntag413DNA = new alMifarePrimeNtag.Sw[15];
        internal byte[] TMIBufferntag413DNA = new byte[65535];


        internal alVca.Generic[] m_vcasev2 = new alVca.Generic[15];//To support not confirm usage.
        internal alVca.Sw[] m_vcaSwev2 = new alVca.Sw[15];//To support not confirm usage.
        internal alVca.Sw[] m_vcaSwev2_Hw = new alVca.Sw[15];//To support not confirm usage.
        internal alVca.SamAV2[] m_vcaSamAV2ev2 = new alVca.SamAV2[15];//To support not confirm usage.
        internal alVca.SamAV2_X[] m_vcaSamAV2_Xev2 = new alVca.SamAV2_X[15];//To support not confirm usage.


        //CryptoSym and KeyStore part
        internal BraviNor.CryptoSym.Generic m_cryptPPMac = new BraviNor.CryptoSym.Sw();
        /// <summary>
        /// Together with m_cryptPPMac above, this is a separate software CryptoSym instance created
        /// at construction, so the MAC and encryption objects never share state.
        /// </summary>
        internal BraviNor.CryptoSym.Generic m_cryptPPEnc = new BraviNor.CryptoSym.Sw();
        internal BraviNor.KeyStore.Generic m_keystore;
        internal BraviNor.KeyStore.Generic m_keystore_Hw;
        internal BraviNor.KeyStore.Sw m_keystoreSw;//It seems too strict to define as Generic for Keystore storage since there are no different storage class intances
        internal BraviNor.KeyStore.Rc632 m_keystoreRd70x;//To support not confirm usage.
        internal BraviNor.KeyStore.Rd710 m_keystoreRd71x;//To support not confirm usage.
        internal BraviNor.KeyStore.Sw m_keystoreDNASw;
        //CID part
        internal BraviNor.CidManager.Rd710 m_cidManagerRd71x = new BraviNor.CidManager.Rd710();//We need a Generic object but currently code is implemented as concrete.

        //these are stored to overwrite them when needed and then restore them once they have been used
        internal bool m_samX_Pegoda2 = false; // set this to enable writing secuence for NEW APIs without GUI control

        /// <summary>
        /// LogCallback tests this flag before anything else; while it is true, every batch of log
        /// entries is dropped without formatting.
        /// </summary>
        internal bool m_disableLoging = false; // disable loging temporarily

        internal bool m_EnableTimingLog = false; // flag for timing measurement log

        public bool SAMMode_AV2 = false; // set this to enable writing secuence for old APIs without GUI control
        public bool Reader_IC663 = false;
        internal string SamNonPegoda = null; // SAM-No-X to handle seconday SAM in mixed mode
        internal string Pegoda1ReaderPort = null;
        internal string RC523ReaderPort = null;
        internal string RC663ReaderPort = null;
        internal string PN7462AUReaderPort = null;

        /// <summary>
        /// Like m_SelectedPCSCReader, this starts as "Not Used" rather than null.
        /// </summary>
        internal string m_SelectedReader = "Not Used";

        /// <summary>
        /// Selects the log handler in LogCallback. The default No_reader is not a key in
        /// reader_mode, so until this is changed, LogCallback uses its own generic formatter.
        /// </summary>
        public CL_READER cl_reader = CL_READER.No_reader;

        internal string SAM_functionName = null; //used for SAMAV3 and ActionTime FDT GetConfig.
        //they are called and the functions in NxpBridgeFrm.cs
        internal byte loadregbyte;

        //Firmware version
        internal string Firmware_version = null;

        //Log String
        internal string prev_log = "";

        // Reader/SAM Category Mode
        public SAM_MODE samMode;
        public PCSC_MODE pcscMode;
        // mode = 0 SAM=No-X CL_Reader=X SAMAV2
        // mode = 1 SAM=X CL_Reader=X ,IC663driver, SAMAV3

        public TIMING_MODE m_timing_mode = TIMING_MODE.NONE;

        /// <summary>
        /// Filled by InitLog with 12 reader-to-handler pairs; LogCallback looks up cl_reader here
        /// on every batch.
        /// </summary>
        internal  Dictionary<CL_READER, ModeDelegate> reader_mode;

        // log subfunction for MFP SL3
        internal MFP_CURRENT_TRANSACTION mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;

        /// <summary>
        /// Each step group starts with step1 true and the later steps false, giving a set of flags
        /// that can be advanced one step at a time; the same pattern repeats for the DES, identity,
        /// NTAG 413 DNA and Ultralight C groups below.
        /// </summary>
        internal byte log_mfp_sl3_encryptedData = 0;
        internal bool log_MFP_SL3_CryptoSym_step1 = true;
        internal bool log_MFP_SL3_CryptoSym_step2 = false;
        internal bool log_MFP_SL3_CryptoSym_step3 = false;
        internal bool log_MFP_SL3_CryptoSym_step4 = false;
        internal bool log_MFP_SL2_CryptoSym_Decrypt_step2 = false;
        internal bool log_MFP_SL2_CryptoSym_Decrypt_step3 = false;
        internal bool log_MFP_SL2_CryptoSym_Decrypt_step4 = false;
        internal bool log_MFP_SL3_CryptoSym_Decrypt_step2 = false;
        internal bool log_MFP_SL3_CryptoSym_Decrypt_step3 = false;
        internal bool log_MFP_SL3_CryptoSym_Decrypt_step4 = false;
        internal bool log_MFP_SL2_CryptoSym_Decrypt_step1 = true;
        internal bool log_MFP_SL3_CryptoSym_Decrypt_step1 = true;
        internal bool log_MFP_SL1_CryptoSym_step1 = true;
        internal bool log_MFP_SL1_CryptoSym_step2 = false;
        internal bool log_MFP_SL1_CryptoSym_step3 = false;
        internal bool log_MFP_SL1_CryptoSym_step4 = false;
        internal bool log_MFP_SL1_SessionKey_step1 = true;
        internal bool log_MFP_SL1_SessionKey_step2 = false;
        internal bool log_MFP_SL1_SessionKey_step3 = false;
        internal bool log_MFP_SL1_SessionKey_step4 = false;
        internal bool log_MFP_SL2_CryptoSym_step1 = true;
        internal bool log_MFP_SL2_CryptoSym_step2 = false;
        internal bool log_MFP_SL2_CryptoSym_step3 = false;
        internal bool log_MFP_SL2_CryptoSym_step4 = false;
        internal bool log_MFP_SL2_SessionKey_step1 = true;
        internal bool log_MFP_SL2_SessionKey_step2 = false;
        internal bool log_MFP_SL2_SessionKey_step3 = false;
        internal bool log_MFP_SL2_SessionKey_step4 = false;
        internal bool log_MFP_SL3_SessionKey_step1 = true;
        internal bool log_MFP_SL3_SessionKey_step2 = false;
        internal bool log_MFP_SL3_SessionKey_step3 = false;
        internal bool log_MFP_SL3_SessionKey_step4 = false;
        internal bool log_MFP_SL3_LoadIV_step1 = true;
        internal bool log_MFP_SL3_LoadIV_step2 = false;
        internal bool log_MFP_SL3_LoadIV_step3 = false;
        internal byte log_MFP_Layer4 = 0;
        internal bool log_MFP_DivInput = false;
        internal bool log_MFP_SL3_Read_CryptoSym_LoadIv_step1 = true;
        internal bool log_MFP_SL3_Read_CryptoSym_LoadIv_step2 = false;
        internal bool log_MFP_SL3_Write_CryptoSym_LoadIv_step1 = true;
        internal bool log_MFP_SL3_Write_CryptoSym_LoadIv_step2 = false;
        internal bool log_MFP_SL3_Write_CryptoSym_LoadIv_step3 = false;

        //for des after DES authentication recording
        internal DES_CURRENT_TRANSACTION des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
        /// <summary>
        /// Same start state as the MFP flags: step1 true, the following steps false.
        /// des_current_transaction just above is also read by the log filters, where SETCONFIG
        /// keeps phalMfdfLight_SetConfiguration lines.
        /// </summary>
        internal bool log_DES_AUTH_CryptoSym_Decrypt_step1 = true;
        internal bool log_DES_AUTH_CryptoSym_Decrypt_step2 = false;
        internal bool log_DES_AUTH_CryptoSym_Decrypt_step3 = false;
        internal bool log_DES_AUTH_CryptoSym_Decrypt_step4 = false;
        internal bool log_DES_AUTH_SessionKey_step1 = true;
        internal bool log_DES_AUTH_SessionKey_step2 = false;
        internal bool log_DES_After_Auth_LoadKeyDirect_step1 = true;
        internal bool log_DES_After_Auth_LoadKeyDirect_step2 = false;
        internal bool log_DES_After_Auth_LoadKeyDirect_step3 = false;
        internal bool log_DES_After_Auth_LoadKeyDirect_step3_ENC = false;
        internal bool log_DES_After_Auth_LoadKeyDirect_step4 = false;


        //for identity after DES authentication recording
        internal Identity_CURRENT_TRANSACTION Identity_current_transaction = Identity_CURRENT_TRANSACTION.UNKNOWN;
        internal bool log_Identity_AUTH_CryptoSym_Decrypt_step1 = true;
        internal bool log_Identity_AUTH_CryptoSym_Decrypt_step2 = false;
        internal bool log_Identity_AUTH_CryptoSym_Decrypt_step3 = false;
        internal bool log_Identity_AUTH_CryptoSym_Decrypt_step4 = false;
        internal bool log_Identity_AUTH_SessionKey_step1 = true;
        internal bool log_Identity_AUTH_SessionKey_step2 = false;
        internal bool log_Identity_After_Auth_LoadKeyDirect_step1 = true;
        internal bool log_Identity_After_Auth_LoadKeyDirect_step2 = false;
        internal bool log_Identity_After_Auth_LoadKeyDirect_step3 = false;
        internal bool log_Identity_After_Auth_LoadKeyDirect_step3_ENC = false;
        internal bool log_Identity_After_Auth_LoadKeyDirect_step4 = false;


        //for ntag413dna after DES authentication recording
        internal bool log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step1 = true;
        internal bool log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step2 = false;
        internal bool log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step3 = false;
        internal bool log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step4 = false;
        internal bool log_NTAG413DNA_AUTH_SessionKey_step1 = true;
        internal bool log_NTAG413DNA_AUTH_SessionKey_step2 = false;
        internal bool log_NTAG413DNA_After_Auth_LoadKeyDirect_step1 = true;
        internal bool log_NTAG413DNA_After_Auth_LoadKeyDirect_step2 = false;
        internal bool log_NTAG413DNA_After_Auth_LoadKeyDirect_step3 = false;
        internal bool log_NTAG413DNA_After_Auth_LoadKeyDirect_step3_ENC = false;
        internal bool log_NTAG413DNA_After_Auth_LoadKeyDirect_step4 = false;

        //for ultra light c recording
        internal ULC_CURRENT_TRANSACTION ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
        internal bool log_ULC_AUTH_CryptoSym_Decrypt_step1 = true;
        internal bool log_ULC_AUTH_CryptoSym_Decrypt_step2 = false;
        internal bool log_ULC_AUTH_CryptoSym_Decrypt_step3 = false;
        internal bool log_ULC_AUTH_CryptoSym_Decrypt_step4 = false;
        internal bool log_ULC_AUTH_CryptoSym_Encrypt_step1 = true;
        internal bool log_ULC_AUTH_CryptoSym_Encrypt_step2 = false;
        internal bool log_ULC_AUTH_CryptoSym_Encrypt_step3 = false;
        internal bool log_ULC_AUTH_CryptoSym_Encrypt_step4 = false;

        /// <summary>
        /// Starts false, unlike the step1 flags, which start true.
        /// </summary>
        internal bool log_SAM_GetConfig_FdtOt = false;

        // for mifare ntag413dna ntag424dna
        internal NTAG_CURRENT_TRANSACTION ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

        // for iso layer4 command/getversion
        internal ISOLAYER_CURRENT_TRANSACTION ISOLayers_current_transaction = ISOLAYER_CURRENT_TRANSACTION.UNKNOWN;

        //for get config FDT/OT
        private Log.LogEntry_t[] Enter_pLogEntries = new Log.LogEntry_t[3];
        /// <summary>
        /// Enter_pLogEntries above and this array hold 3 entries each; Smode_bOption and
        /// Smode_bLayer below hold 2 each.
        /// </summary>
        private Log.LogEntry_t[] Leave_pLogEntries = new Log.LogEntry_t[3];
        private Log.eLogOption[] Smode_bOption = new Log.eLogOption[2];
        private byte[] Smode_bLayer = new byte[2];

        public bool FDT_ENABLED = true;
        public bool OT_ENABLED = true;
        public bool FDT_CHECKED = true;
        public bool OT_CHECKED = true;
        public bool SAMMode_AV3 = true;
        public bool Reader_IC523 = true;
        /// <summary>
        /// A separate Log instance created with the singleton; the handlers in this class write
        /// through SingletonLogger and SingletonLog instead.
        /// </summary>
        internal Log m_log = new Log();

        /// <summary>
        /// Empty lists at start; nothing shown here adds to them.
        /// </summary>
        internal List<String> m_readerListRd71x = new List<String>();
        internal List<String> m_readerListPCSC = new List<String>();

        internal string m_timeMode = "ProcessingTime";

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once from the static initializer; registering the log handlers here means no caller
        /// can see Instance with an empty reader_mode.
        /// </summary>
        private CommObjects()
        {
            InitLog();
        }
        #endregion





        /// <summary>
        /// Makes connection cid current by copying slot cid of each per-CID array into its
        /// "current" field. A slot that is null leaves the matching current field null.
        /// </summary>
        public void SwitchCID(byte cid)
        {
            // m_hals has 15 slots, so a cid of 15 or more falls back to slot 0 here. For example,
            // cid = 20 selects m_hals[0].
            m_hal = m_hals.Length > cid ? m_hals[cid] : m_hals[0];

            // These lookups index directly without that fallback, so cid must be below 15. With
            // cid = 20, m_iso3s[20] throws IndexOutOfRangeException after m_hal has already been
            // changed.
            m_iso3 = m_iso3s[cid];
            m_iso4 = m_iso4s[cid];
            m_iso4a = m_iso4as[cid];

            m_mifare = m_mifares[cid];

            m_mfc = m_mfcs[cid];
            m_mful = m_mfuls[cid];
            m_mful_nano = m_mfuls_nano[cid];
            m_mfp = m_mfps[cid];
            m_vcaev2 = m_vcasev2[cid];
            m_vcammfp = m_vcasmfp[cid];
            m_vcamfpev1 = m_vcamfpev1s[cid];
            m_mfdf = m_mfdfs[cid];
            m_icode = m_icodes[cid];
            m_ntagi2c = m_ntagi2cs[cid];

            // The EV2, EV1 and Light application objects switch together with their TMIUtils slot,
            // so the current application and its TMI helper always come from the same CID.
            m_mfdfev2 = m_mfdfsev2[cid];
            m_TMIUtilEv2 = m_TMIUtilEv2s[cid];
            m_mfpEv1 = m_mfpEv1s[cid];
            m_TMIUtilmfpev1 = m_TMIUtilmfpev1s[cid];
            m_mfdfLight = m_mfsdfLight[cid];
            m_TMIUtildfLight = m_TMIUtildfLightS[cid];
        }

        /// <summary>
        /// Builds a new dictionary on each call, so calling it again replaces the mapping rather
        /// than adding to it. Dictionary.Add would throw on a duplicate key, so each CL_READER
        /// value may appear only once in this list.
        /// </summary>
        public void InitLog()
        {
            reader_mode = new Dictionary<CL_READER, ModeDelegate>();
            // Five readers use LogModeN, four use LogModeNX and two use LogModex; together with
            // Simulator this gives the 12 entries.
            reader_mode.Add(CL_READER.Pegoda2_N_Mode, new ModeDelegate(LogModeN));
            reader_mode.Add(CL_READER.Pegoda_RD701, new ModeDelegate(LogModeN));
            reader_mode.Add(CL_READER.RC_523, new ModeDelegate(LogModeN));
            reader_mode.Add(CL_READER.RC_663, new ModeDelegate(LogModeN));
            reader_mode.Add(CL_READER.PN_7462AU, new ModeDelegate(LogModeN));
            reader_mode.Add(CL_READER.Pegoda_RD701_NonX, new ModeDelegate(LogModeNX));
            reader_mode.Add(CL_READER.Pegoda2_N_NonX, new ModeDelegate(LogModeNX));
            reader_mode.Add(CL_READER.RC_523_NonX, new ModeDelegate(LogModeNX));
            reader_mode.Add(CL_READER.Pegoda2_S_Mode, new ModeDelegate(LogModeNX));
            reader_mode.Add(CL_READER.Pegoda2_X_Mode, new ModeDelegate(LogModex));
            reader_mode.Add(CL_READER.X_Mode_Reader, new ModeDelegate(LogModex));
            // Simulator shares the LogModeN filter with the N-mode readers.
            reader_mode.Add(CL_READER.Simulator, new ModeDelegate(LogModeN));
        }

        //Function to log the fifo return = pLogEntries, it has all the log lines inside.
        public void LogCallback(IntPtr pDataParams, eLogOption bOption, LogEntry_t[] pLogEntries)
        {
            // Entry point for a batch of log entries, such as the enter or leave record of one
            // function. It either hands the batch to the handler registered for cl_reader or
            // formats the batch itself into one line.
            int i;
            // Never changed before the handler call, so registered handlers always receive bLayer
            // 0.
            byte bLayer = 0;

            // The three early returns run in order: the local disable flag, the logger's global
            // switch, then an empty batch. Any one of them drops the batch silently.
            if (CommObjects.Instance.m_disableLoging)
                return ;
            if (!GALRENIA.Log.SingletonLogger.Instance.EnableLoging)
                return;
            // Returning on an empty array also protects the handlers, which read pLogEntries[0]
            // without checking the length.
            if (pLogEntries.Length == 0) return;


            // first marks the header entry that receives the ENTRY/GEN/LEAVE tag; firstToken
            // suppresses the separator before the first parameter.
            StringBuilder buf = new StringBuilder();
            bool first = true, firstToken = true;
            int val;

            // A registered reader takes over completely, and the return skips the generic
            // formatter below.
            if (reader_mode.ContainsKey(cl_reader))
            {
                reader_mode[cl_reader](bOption, bLayer, pLogEntries);
                return;
            }

            // Generic path for readers with no handler, including the default No_reader. For
            // example, an Enter batch of a header "Fn" plus pUid {0x04,0xA1} gives "Fn [ENTRY]
            // (pUid(2) = 04 A1)".
            foreach (LogEntry_t entry in pLogEntries)
            {
                // A string entry with no data is treated as the function-name header, and its text
                // is appended as is.
                if ((entry.bLogType == eLogType.bLogTypeString) && (entry.pData.Length == 0))
                {
                    //if String Type has 0 length.
                    buf.Append(entry.pString);

                    // Only the first header gets a tag and the opening parenthesis; later headers
                    // append their text alone. An eLogOption outside the three cases adds no tag.
                    if (first)
                    {
                        switch (bOption)
                        {
                            case eLogOption.bLogOptionEnter:
                                buf.Append(" [ENTRY] (");
                                break;

                            case eLogOption.bLogOptionGeneral:
                                buf.Append(" [GEN] (");
                                break;

                            case eLogOption.bLogOptionLeave:
                                buf.Append(" [LEAVE] (");
                                break;
                        }
                        first = false;
                    }
                }
                else
                {
                    // Separators go between parameters only. Header entries never reach this
                    // branch, the first parameter sets firstToken instead, and status or empty
                    // entries get no comma.
                    if (!firstToken)
                    {
                        if (entry.pString != "status")
                            if (entry.pData.Length > 0)
                                buf.Append(", ");
                    }
                    else
                    {
                        firstToken = false;
                    }
                }

                // wOption is decoded only when it is exactly 2 bytes; any other length falls
                // through to the hex dump below.
                if ((entry.pString == "wOption") && (entry.pData.Length == 2))
                {
                    // Big-endian: {0x80, 0x01} gives val = 0x8001.
                    val = ((entry.pData[0] << 8) | entry.pData[1]);

                    buf.Append("wOption = ");

                    // The low nibble picks the mode. For 0x8001 the nibble is 1, giving
                    // TXCHAINING; values 4 to 15 print nothing after "wOption = ".
                    switch (val & 0x0F)
                    {
                        case 0:
                            buf.Append("DEFAULT");
                            break;
                        case 1:
                            buf.Append("TXCHAINING");
                            break;
                        case 2:
                            buf.Append("RXCHAINING");
                            break;
                        case 3:
                            buf.Append("RXCHAINING_BUFSIZE");
                            break;
                    }
                    // The flag bits are checked independently, so 0x8001 prints "wOption =
                    // TXCHAINING | BUFFERED_BIT", and 0xC000 prints "DEFAULT | BUFFERED_BIT |
                    // LEAVE_BUFFER_BIT".
                    if (((val) & 0x8000) != 0) buf.Append(" | BUFFERED_BIT");
                    if (((val) & 0x4000) != 0) buf.Append(" | LEAVE_BUFFER_BIT");
                }
                else
                {
                    // A 2-byte status closes the parameter list opened by the header with ") = "
                    // and then appends the decoded status text.
                    if ((entry.pString == "status") && (entry.pData.Length == 2))
                    {
                        buf.Append(") = ");
                        val = ((entry.pData[0] << 8) | entry.pData[1]);
                        // The two bytes are combined big-endian, the same way as wOption, before
                        // being passed to Status_t.
                        buf.Append(new BraviNor.Status_t(val).ToString());
                    }
                    else
                    {
                        // Entries with no data that are neither wOption nor status add nothing
                        // here, which is how the header entry passes through this branch.
                        if (entry.pData.Length > 0)
                        {
                            buf.Append(entry.pString + "(" + entry.pData.Length + ") = ");
                            {
                                // Bytes are printed as two-digit uppercase hex separated by single
                                // spaces, with no trailing space; for example {0x04, 0xA1} gives
                                // "04 A1".
                                for (i = 0; i < entry.pData.Length; i++)
                                {
                                    buf.Append(String.Format("{0:X2}", entry.pData[i]));
                                    if ((i + 1) < entry.pData.Length)
                                        buf.Append(" ");
                                }
                            }
                        }
                    }
                }
            } //foreach

            // A Leave line ends with a newline because its status already closed the parenthesis;
            // Enter and General lines are closed with ")".
            if (bOption == eLogOption.bLogOptionLeave) buf.Append("\n");
            else buf.Append(")");
            GALRENIA.Log.SingletonLogger.Instance.Info(buf.ToString());
        }



        /// <summary>
        /// Plain pass-through to LogModex; it is not one of the handlers registered in InitLog.
        /// </summary>
        public void Log_Pegoda2_X_mode(eLogOption bOption, byte bLayer, LogEntry_t[] pLogEntries)
        {
            LogModex(bOption, bLayer, pLogEntries);
        }

        /// <summary>
        /// X-mode filter. It drops batches from low-level, configuration and crypto functions,
        /// keeps single-APDU exchanges, renders the rest with SingletonLog.Log_Data, and skips a
        /// line identical to the previous one.
        /// </summary>
        public void LogModex(eLogOption bOption, byte bLayer, LogEntry_t[] pLogEntries)
        {     
            bool if_single_apdu_remove = false;
            // Filtering looks only at the first entry's name; the caller has already ensured the
            // array is not empty.
            string f_name = pLogEntries[0].pString;
            StringBuilder buf = new StringBuilder();
           
            // Each pattern is a .NET regular expression searched anywhere in the name, ignoring
            // case. A trailing * repeats only the character before it, so "phbal*" matches any
            // name containing "phba".
            List<string> f_removeIt = new List<string>();
            f_removeIt.Add("phhalHw_S*");
            f_removeIt.Add("phhalHw_G*");
            f_removeIt.Add("phhalHw_Ap*");
            f_removeIt.Add("phbal*");
            f_removeIt.Add("_GetConfig*");
            f_removeIt.Add("_SetConfig*");
            f_removeIt.Add("_GetProto*");
            f_removeIt.Add("_SetProto*");
            f_removeIt.Add("phCryptoSym_*");     
            f_removeIt.Add("phKeyStore_GetKey");
            f_removeIt.Add("phKeyStore_SetKeyAtPos");


            // Names on this list are always kept, even when they would also match a removal
            // pattern. For example, "phalMfdfEv2_SetConfiguration" contains "_SetConfig" but is
            // logged.
            List<string> f_removeIt_single_apdu = new List<string>();
            f_removeIt_single_apdu.Add("phhalHw_Exchange");//remove LAyer4 & HAL Exchange, some functions calling _Exchange directly
            f_removeIt_single_apdu.Add("phhalHw_FieldReset");
            f_removeIt_single_apdu.Add("phhalHw_FieldOff");
            f_removeIt_single_apdu.Add("phhalHw_FieldOn");
            f_removeIt_single_apdu.Add("phalMfdf_SetConfiguration");
            f_removeIt_single_apdu.Add("phalMfdfEv2_SetConfiguration");
            f_removeIt_single_apdu.Add("phalMfmatch_SetConfiguration");
            f_removeIt_single_apdu.Add("phbalReg_Exchange");
            // These three additions depend on transaction-state fields of the singleton, so the
            // same function name can be kept or dropped depending on which transaction was last
            // set.
            if (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL1_SETCONFIG)
            {
                f_removeIt_single_apdu.Add("PhalMfpEv1_SetConfigSL1");
            }
            if (CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.SETCONFIG)
            {
                f_removeIt_single_apdu.Add("phalMfprimeNtag_SetConfiguration");
            }
            if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.SETCONFIG)
            {
                f_removeIt_single_apdu.Add("phalMfdfLight_SetConfiguration");
            }

            // This check runs first and only sets a flag; the first match is enough.
            foreach (string to_remove in f_removeIt_single_apdu)
            {
                Match match = Regex.Match(f_name, to_remove, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    if_single_apdu_remove = true;
                    break;
                }
            }
            // When the keep flag is set, the removal list is skipped entirely. Otherwise the first
            // matching removal pattern drops the whole batch.
            foreach (string to_remove in f_removeIt)
            {
                if (if_single_apdu_remove == true)
                    break;
                Match match = Regex.Match(f_name, to_remove, RegexOptions.IgnoreCase);
                if (match.Success)
                    return;
            }
            
            // From here on f_name holds the rendered line rather than the function name.
            f_name = SingletonLog.Instance.Log_Data(pLogEntries);
            // Only an exact repeat of the immediately previous line is suppressed. prev_log is
            // shared by all three filters, so the comparison spans reader modes.
            if (f_name == prev_log)
            {
                f_name = "";//skip a repeated log line
            }
            // An empty result leaves prev_log unchanged, so a suppressed repeat still counts as
            // "previous" for the next batch.
            if (f_name != "")
            {
                prev_log = f_name;
            }
            // A single space, a lone newline and the marker "NO LOG" are treated as empty and are
            // not written, although they were still stored in prev_log.
            if (f_name != "" && f_name != " " && f_name != "\n" && f_name != "NO LOG")
            {
                buf.Append(f_name);
                GALRENIA.Log.SingletonLogger.Instance.Info(buf.ToString());
            }
        }

        /// <summary>
        /// N-mode filter, with the same flow as LogModex. It does not drop phCryptoSym_ calls, but
        /// it does drop phKeyStore_FormatKeyEntry.
        /// </summary>
        private void LogModeN(eLogOption bOption, byte bLayer, LogEntry_t[] pLogEntries)
        {
            bool if_single_apdu_remove = false;
            string f_name = pLogEntries[0].pString;
            StringBuilder buf = new StringBuilder();
            
            List<string> f_removeIt = new List<string>();
            f_removeIt.Add("phhalHw_S*");
            f_removeIt.Add("phhalHw_G*");
            f_removeIt.Add("phhalHw_Ap*");
            f_removeIt.Add("phbal*");
            f_removeIt.Add("_GetConfig*");
            f_removeIt.Add("_SetConfig*");
            f_removeIt.Add("_GetProto*");
            f_removeIt.Add("_SetProto*");
            f_removeIt.Add("phKeyStore_FormatKeyEntry");//remove keystor format key
            f_removeIt.Add("phKeyStore_GetKey");
            f_removeIt.Add("phKeyStore_SetKeyAtPos");

            // "phbalReg_Exchange" is not on this keep list, so in this mode "phbal*" drops it,
            // unlike in LogModex and LogModeNX.
            List<string> f_removeIt_single_apdu = new List<string>();
            f_removeIt_single_apdu.Add("phhalHw_Exchange");//remove LAyer4 & HAL Exchange, some functions calling _Exchange directly
            f_removeIt_single_apdu.Add("phhalHw_FieldReset");
            f_removeIt_single_apdu.Add("phhalHw_FieldOff");
            f_removeIt_single_apdu.Add("phhalHw_FieldOn");
            f_removeIt_single_apdu.Add("phalMfdf_SetConfiguration");
            f_removeIt_single_apdu.Add("phalMfdfEv2_SetConfiguration");
            f_removeIt_single_apdu.Add("phalMfdfLight_SetConfiguration");
            if (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL1_SETCONFIG)
            {
                f_removeIt_single_apdu.Add("PhalMfpEv1_SetConfigSL1");
            }
            if (CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.SETCONFIG)
            {
                f_removeIt_single_apdu.Add("phalMfprimeNtag_SetConfiguration");
            }
            if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.SETCONFIG)
            {
                // phalMfdfLight_SetConfiguration is already kept unconditionally above, so this
                // adds a duplicate; the loop stops at the first match, so the duplicate changes
                // nothing.
                f_removeIt_single_apdu.Add("phalMfdfLight_SetConfiguration");
            }

            foreach (string to_remove in f_removeIt_single_apdu)
            {
                Match match = Regex.Match(f_name, to_remove, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    if_single_apdu_remove = true;
                    break;
                }
            }
            foreach (string to_remove in f_removeIt)
            {
                if (if_single_apdu_remove == true)
                    break;
                Match match = Regex.Match(f_name, to_remove, RegexOptions.IgnoreCase);
                if (match.Success)
                    return;
            }
            
            // The rendering, repeat suppression and output rules from here on are the same as in
            // LogModex.
            f_name = SingletonLog.Instance.Log_Data(pLogEntries);
            if (f_name == prev_log)
            {
                f_name = "";//skip a repeated log line
            }
            if (f_name != "")
            {
                prev_log = f_name;
            }
            if (f_name != "" && f_name != " " && f_name != "\n" && f_name != "NO LOG")
            {
                buf.Append(f_name);
                GALRENIA.Log.SingletonLogger.Instance.Info(buf.ToString());
            }
        }

        /// <summary>
        /// Non-X filter. Its removal list is the same as LogModex, but it always keeps
        /// phalMfdfLight_SetConfiguration and does not list phalMfmatch_SetConfiguration.
        /// </summary>
        private void LogModeNX(eLogOption bOption, byte bLayer, LogEntry_t[] pLogEntries)
        {
            bool if_single_apdu_remove = false;
            string f_name = pLogEntries[0].pString;
            StringBuilder buf = new StringBuilder();
        
            List<string> f_removeIt = new List<string>();
            f_removeIt.Add("phhalHw_S*");
            f_removeIt.Add("phhalHw_G*");
            f_removeIt.Add("phhalHw_Ap*");
            f_removeIt.Add("phbal*");
            f_removeIt.Add("_GetConfig*");
            f_removeIt.Add("_SetConfig*");
            f_removeIt.Add("_GetProto*");
            f_removeIt.Add("_SetProto*");
            // Crypto primitive calls are dropped in this mode, as in LogModex.
            f_removeIt.Add("phCryptoSym_*");     
            f_removeIt.Add("phKeyStore_GetKey");
            f_removeIt.Add("phKeyStore_SetKeyAtPos");

            List<string> f_removeIt_single_apdu = new List<string>();
            f_removeIt_single_apdu.Add("phhalHw_Exchange");//remove LAyer4 & HAL Exchange, some functions calling _Exchange directly
            f_removeIt_single_apdu.Add("phhalHw_FieldReset");
            f_removeIt_single_apdu.Add("phhalHw_FieldOff");
            f_removeIt_single_apdu.Add("phhalHw_FieldOn");
            f_removeIt_single_apdu.Add("phalMfdf_SetConfiguration");
            f_removeIt_single_apdu.Add("phalMfdfEv2_SetConfiguration");
            f_removeIt_single_apdu.Add("phalMfdfLight_SetConfiguration");
            // Keeping SAM exchanges here means the bytes sent to the SAM appear in the log for
            // this mode.
            f_removeIt_single_apdu.Add("phbalReg_Exchange");
            if (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL1_SETCONFIG)
            {
                f_removeIt_single_apdu.Add("PhalMfpEv1_SetConfigSL1");
            }
            if (CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.SETCONFIG)
            {
                f_removeIt_single_apdu.Add("phalMfprimeNtag_SetConfiguration");
            }
            if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.SETCONFIG)
            {
                f_removeIt_single_apdu.Add("phalMfdfLight_SetConfiguration");
            }

            foreach (string to_remove in f_removeIt_single_apdu)
            {
                Match match = Regex.Match(f_name, to_remove, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    if_single_apdu_remove = true;
                    break;
                }
            }
            foreach (string to_remove in f_removeIt)
            {
                if (if_single_apdu_remove == true)
                    break;
                Match match = Regex.Match(f_name, to_remove, RegexOptions.IgnoreCase);
                if (match.Success)
                    return;
            }
            
            f_name = SingletonLog.Instance.Log_Data(pLogEntries);
            if (f_name == prev_log)
            {
                f_name = "";//skip a repeated log line
            }
            if (f_name != "")
            {
                prev_log = f_name;
            }
            if (f_name != "" && f_name != " " && f_name != "\n" && f_name != "NO LOG")
            {
                buf.Append(f_name);
                GALRENIA.Log.SingletonLogger.Instance.Info(buf.ToString());
            }
        }


        /// <summary>
        /// Builds one condensed line per batch for exchange-style logging. SAM and card exchanges
        /// get "Send To"/"Recv From" labels, buffers are printed as unspaced hex, and the status is
        /// held back and attached at the end of the line.
        /// </summary>
        private void Pegoda2S_log(eLogOption bOption, byte bLayer, LogEntry_t[] pLogEntries)
        {
            int i;
           
            StringBuilder buf = new StringBuilder();
            bool first = true, firstToken = true;
            int val;
            // The status text is saved here rather than appended when it is seen, so it can be
            // placed after the data and formatted according to the function type.
            string statusDesc = null;
            //assuming only 1 function is in need for logging; this log is called only for non -X reader


            foreach (LogEntry_t entry in pLogEntries)
            {
                if ((entry.bLogType == eLogType.bLogTypeString) && (entry.pData.Length == 0))
                {
                    //if String Type has 0 length.
                    if (!entry.pString.Contains("phbalReg_Exchange") && !entry.pString.Contains("phhalHw_Exchange"))
                    {
                        // Exchange function names are left out of the line; their direction label
                        // below stands in for them.
                        buf.Append(entry.pString);
                    }
                    if (first)
                    {
                        // For a Leave of phhalHw_Exchange the buffer starts as "Recv From Card =
                        // ".
                        switch (bOption)
                        {
                            case eLogOption.bLogOptionEnter:
                                if (entry.pString.Contains("phbalReg_Exchange"))
                                    buf.Append("Send To SAM = ");
                                else if (entry.pString.Contains("phhalHw_Exchange"))
                                    buf.Append("Send To Card = ");
                                else
                                    buf.Append(" --------ENTRY--------");
                                break;

                            case eLogOption.bLogOptionGeneral:
                                buf.Append(" [GEN] (");
                                break;

                            case eLogOption.bLogOptionLeave:
                                if (entry.pString.Contains("phbalReg_Exchange"))
                                    buf.Append("Recv From SAM = ");
                                else if (entry.pString.Contains("phhalHw_Exchange"))
                                    buf.Append("Recv From Card = ");
                                else
                                    buf.Append(" --------LEAVE--------");
                                break;
                        }
                        first = false;
                    }
                }
                else
                {
                    // Commas are left out before wRxBufSize and pTxBuffer, and there is no
                    // separator before status, so exchange data reads as one block.
                    if (!firstToken)
                    {
                        if (entry.pString != "status")
                            if (entry.pData.Length > 0)
                                if (!entry.pString.Contains("wRxBufSize") && !entry.pString.Contains("pTxBuffer")) //only for phhalHw_Exchange
                                    buf.Append(",");
                    }
                    else
                    {
                        firstToken = false;
                    }
                }

                // wOption is decoded into val but is not appended, so it never appears in this
                // format.
                if ((entry.pString == "wOption") && (entry.pData.Length == 2))
                {
                    val = ((entry.pData[0] << 8) | entry.pData[1]);
                }
                else
                {
                    // A 2-byte status is only recorded here; the Leave handling below decides
                    // where its text goes.
                    if ((entry.pString == "status") && (entry.pData.Length == 2))
                    {
                        val = ((entry.pData[0] << 8) | entry.pData[1]);
                        statusDesc = new BraviNor.Status_t(val).ToString();
                    }
                    else
                    {
                        if (entry.pData.Length > 0)
                        {
                            // Buffer names are left out so only their hex shows, while other
                            // parameters are printed as " name=".
                            if (!entry.pString.Contains("pTxBuffer") && !entry.pString.Contains("wRxBufSize") && !entry.pString.Contains("pRxBuffer"))
                                buf.Append(" " + entry.pString + "=");
                            for (i = 0; i < entry.pData.Length; i++)
                            {
                                // wRxBufSize bytes are skipped entirely. Other bytes are printed
                                // with no spaces, so {0x90, 0x00} becomes "9000".
                                if(!entry.pString.Contains("wRxBufSize"))
                                    buf.Append(String.Format("{0:X2}", entry.pData[i]));
                            }
                        }
                    }
                }

                //logging phalMfares_SendLogData appropriately for each reader
                //for Pegoda2 reader in non-X mode
                if (bOption == eLogOption.bLogOptionLeave)
                {
                    //PegodaII iso7816
                    if (pLogEntries[0].pString.Contains("phpal") || 
                        pLogEntries[0].pString.Contains("phal") || pLogEntries[0].pString.Contains("phhal"))
                    {
                        // For protocol and application functions other than phhalHw_Exchange, once
                        // a status is known, " [STATUS = text]" and a newline are appended.
                        if (!pLogEntries[0].pString.Contains("phhalHw_Exchange"))
                        {
                            if (statusDesc == null) continue;
                            buf.Append(" [STATUS = ");
                            buf.Append(statusDesc);
                            buf.Append("]");
                            buf.Append("\n");
                            continue;
                        }
                    }

                    //PEgodaII layer3 (frame layer)
                    if (pLogEntries[0].pString.Contains("phhal") && pLogEntries[0].pString.Contains("phhalHw_Exchange") && entry.pData.Length==2)
                    {
                        // Worked Leave of phhalHw_Exchange: the header gives "Recv From Card = ",
                        // pRxBuffer {0x90,0x00} appends "9000", and the later 2-byte status entry
                        // appends ", " plus its text. The comma is left out only when nothing came
                        // before the status.
                        if (statusDesc != null)
                        {
                            //the if condition is a dirty hack to avoid coma when status is the first element in the log
                            if (!buf.ToString().Equals("Recv From Card = "))
                                buf.Append(", ");
                            buf.Append(statusDesc);
                        }
                        continue;
                    }

                    // A SAM exchange follows the same rule with the "Recv From SAM = " label.
                    if (pLogEntries[0].pString.Contains("phbalReg_Exchange") && entry.pData.Length == 2)
                    {
                        if (statusDesc != null)
                        {
                            //the if condition is a dirty hack to avoid coma when status is the first element in the log
                            if (!buf.ToString().Equals("Recv From SAM = "))
                                buf.Append(", ");
                            buf.Append(statusDesc);
                        }
                        continue;
                    }
                }
            }
            // The whole batch is written as a single Info line with no repeat suppression, unlike
            // the three filter handlers.
            GALRENIA.Log.SingletonLogger.Instance.Info(buf.ToString());
           

        }
        #region Fields
        
        #endregion
    } // class


} // namespace
