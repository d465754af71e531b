/*
 * Exposes one object that stands in for thirteen card and reader data-access objects, so a caller
 * can hold a single service instead of many. The constructor copies each DAO reference from
 * DataAccess into a readonly field and then subscribes to the shared SamX object's
 * interface-opened event. Every method after the constructor is a single-line hand-off to one of
 * those fields: it passes the request object on and returns the DAO's answer, with no checks,
 * retries or exception handling. The class keeps no state of its own between calls. Any order that
 * a multi-step exchange needs, such as authenticate before read or Part1 before Part2, is
 * therefore left to the caller and the DAOs.
 */
namespace ActionService
{
    using BraviNor;

    /// <summary>
    /// Inherits from SamInterfaceOpened and implements all thirteen DAO interfaces, so an instance
    /// can be passed wherever any one of them is expected. Members appear in two styles. Public
    /// methods are reachable on an ActionService reference and also satisfy the matching interface
    /// member. Explicit ones, written as Interface.Member, can be called only through a reference
    /// of that interface type: for example ((IMfcDao)service).Read(d) compiles, but service.Read(d)
    /// does not. Before you change a member's style, check how callers reach it, because moving it
    /// between the two styles can break existing call sites.
    /// </summary>
    public class ActionService : SamInterfaceOpened, IRwdDao, ISamDao, IMfpDao, IMfcDao, IUlcDao, IDesDao, ITypeBDao, IISO15693Dao, IIsoLayersDao, IEPCUIDDao, IICodeDao, INtagi2cDao, IIdentityDao
    {
        /// <summary>
        /// Each DAO field is readonly and set only in the constructor. The field's interface type
        /// decides which members the forwarding methods can call on it. A field that DataAccess
        /// left null is stored as null, and the first call routed to that field then throws
        /// NullReferenceException instead of failing in the constructor.
        /// </summary>
        private readonly IRwdDao m_rwdDao;
        private readonly ISamDao m_samDao;
        private readonly IMfpDao m_mfpDao;
        private readonly IMfcDao m_mfcDao;
        private readonly IUlcDao m_ulcDao;
        private readonly IDesDao m_desDao;
        private readonly ITypeBDao m_typeBDao;
        /// <summary>
        /// Together with the IsoLayers, EPCUID and ICode fields below, this field follows a
        /// mixed-case naming pattern after the camel-case fields above. The names have no effect on
        /// the behaviour; they are kept exactly as they are used throughout the file.
        /// </summary>
        private readonly IISO15693Dao m_ISO15693Dao;
        private readonly IIsoLayersDao m_IsoLayersDao;
        private readonly IEPCUIDDao m_EPCUIDDao;
        private readonly IICodeDao m_ICodeDao;
        private readonly INtagi2cDao m_Ntagi2cDao;
        /// <summary>
        /// IIdentityDao is the last interface in the base list. The only member this class forwards
        /// to this field is CanExecuteCommands, at the end of the file.
        /// </summary>
        private readonly IIdentityDao m_IdentityDao;
        /// <summary>
        /// The value is built once for each instance, as a field initializer, by calling ToString
        /// on a Status_t that pairs the success completion code with the generic no-error code.
        /// Because it is an instance field rather than static or const, every new ActionService
        /// builds its own copy of the string. Nothing inside this class reads it. It is public, so
        /// code outside the class can compare status text against it.
        /// </summary>
        public readonly string SUCCESS = new Status_t(Error_CompCode.ERR_COMPCODE_SUCCESS, Error_Gen.ERR_GENERIC_NO_ERROR).ToString();

        /// <summary>
        /// The constructor fills the DAO fields first and only then subscribes to the SamX event.
        /// Any event raised after the subscription therefore reaches an object whose fields are
        /// already set. If the subscription came first, a handler running on another thread could
        /// in principle observe unset fields.
        /// </summary>
        public ActionService()
        {
            // Each property is read exactly once, here. If DataAccess later hands out a different
            // DAO object, this instance keeps forwarding to the one it captured. To pick up a
            // replacement, a new ActionService has to be created.
            this.m_rwdDao = DataAccess.RwdDao;
            this.m_samDao = DataAccess.SamDao;
            this.m_mfpDao = DataAccess.MfpDao;
            this.m_mfcDao = DataAccess.MfcDao;
            this.m_ulcDao = DataAccess.UlcDao;
            this.m_desDao = DataAccess.DesDao;
            this.m_typeBDao = DataAccess.TypeBDao;
            this.m_ISO15693Dao = DataAccess.ISO15693Dao;
            this.m_IsoLayersDao = DataAccess.IsoLayersDao;
            this.m_EPCUIDDao = DataAccess.EPCUIDDao;
            this.m_ICodeDao = DataAccess.ICodeDao;
            this.m_Ntagi2cDao = DataAccess.Ntagi2cDao;
            this.m_IdentityDao = DataAccess.IdentityDao;
            // CommObjects.Instance.SamX must be non-null at this point, or the constructor throws
            // after the DAO fields are already assigned. The handler is an anonymous delegate and
            // no reference to it is kept, so it cannot be detached with -=. Under normal .NET
            // event rules, the SamX event source keeps this instance reachable for as long as the
            // source itself lives. The handler runs on whichever thread raises the event.
            CommObjects.Instance.SamX.SamInterfaceOpenedEvent += delegate(object sender, SamInterfaceOpenedEventArgs e) {
                // Passes the event arguments straight into this object's OnInterfaceOpened and
                // ignores the sender. Whatever SamInterfaceOpened does on an opened interface
                // therefore runs once for each ActionService that has subscribed.
                this.OnInterfaceOpened(e);
            };
        }

        /// <summary>
        /// CanExecuteCommands has the same signature, no parameters and a bool result, in every
        /// interface that declares it. A single public method would answer for all of those
        /// interfaces with one body. Writing one explicit copy per interface is what lets each copy
        /// ask its own DAO, here m_rwdDao, and the same pattern repeats for the other DAOs below.
        /// </summary>
        bool IRwdDao.CanExecuteCommands()
        {
            return this.m_rwdDao.CanExecuteCommands();
        }

        /// <summary>
        /// Only IRwdDao declares this PCSC check in the code shown. It is still implemented
        /// explicitly, so it can be reached only through an IRwdDao reference, not through the
        /// service type directly.
        /// </summary>
        bool IRwdDao.CanExecutePCSCCommands()
        {
            return this.m_rwdDao.CanExecutePCSCCommands();
        }

        /// <summary>
        /// The three RF methods for the reader DAO, RFReset, RFFieldOff and RFFieldOn, each take an
        /// RwdData and return whatever RwdData the DAO produces. This layer does not track whether
        /// the field is on or off, so calling FieldOn twice, or Reset right after Off, reaches the
        /// DAO unchanged.
        /// </summary>
        RwdData IRwdDao.RFReset(RwdData sendData)
        {
            return this.m_rwdDao.RFReset(sendData);
        }

        RwdData IRwdDao.RFFieldOff(RwdData sendData)
        {
            return this.m_rwdDao.RFFieldOff(sendData);
        }

        RwdData IRwdDao.RFFieldOn(RwdData sendData)
        {
            return this.m_rwdDao.RFFieldOn(sendData);
        }

        /// <summary>
        /// ReadRegister, WriteRegister, LoadRegister and StoreRegister are four separate forwards
        /// with no ordering enforced here. Any rule that a Load must follow a Store, or a Write
        /// must precede a Read, is not checked at this level. The RwdData object carries all
        /// register addressing and values through untouched.
        /// </summary>
        RwdData IRwdDao.ReadRegister(RwdData sendData)
        {
            return this.m_rwdDao.ReadRegister(sendData);
        }

        RwdData IRwdDao.WriteRegister(RwdData sendData)
        {
            return this.m_rwdDao.WriteRegister(sendData);
        }

        RwdData IRwdDao.LoadRegister(RwdData sendData)
        {
            return this.m_rwdDao.LoadRegister(sendData);
        }

        RwdData IRwdDao.StoreRegister(RwdData sendData)
        {
            return this.m_rwdDao.StoreRegister(sendData);
        }

        /// <summary>
        /// Unlike the RwdData members above it, this one is public, so a caller can invoke it on
        /// the service type without casting to IRwdDao.
        /// </summary>
        public RwdData WriteKeyToReader(RwdData sendData)
        {
            return this.m_rwdDao.WriteKeyToReader(sendData);
        }

        /// <summary>
        /// Public, and shares its name with PCSCExchange(MfpData) further down. Calling
        /// service.PCSCExchange picks an overload at compile time from the static type of the
        /// argument. An RwdData routes here to m_rwdDao, and an MfpData routes to the Mfp version
        /// and m_mfpDao. A call made through an IRwdDao reference also lands on this method.
        /// </summary>
        public RwdData PCSCExchange(RwdData sendData)
        {
            return this.m_rwdDao.PCSCExchange(sendData);
        }

        /// <summary>
        /// Reader-level PCSC configuration. It is kept separate from PCSCExchange so that settings
        /// and data traffic are two distinct DAO calls. This class does not require one before the
        /// other.
        /// </summary>
        public RwdData PCSCSetConfiguration(RwdData sendData)
        {
            return this.m_rwdDao.PCSCSetConfiguration(sendData);
        }

        /// <summary>
        /// From this line through the SAM raw exchange, every member takes and returns a SamData
        /// and forwards to m_samDao. Apart from two public DESFire methods, they are explicit
        /// ISamDao implementations, so callers need an ISamDao reference to reach them.
        /// </summary>
        bool ISamDao.CanExecuteCommands()
        {
            return this.m_samDao.CanExecuteCommands();
        }

        /// <summary>
        /// Cmd_DESFireResetReader and Cmd_DESFireSelectLogicalChannel are the only public ISamDao
        /// members. They can be called on the service directly, while the rest of the Cmd_ group
        /// needs an ISamDao cast.
        /// </summary>
        public SamData Cmd_DESFireResetReader(SamData sendData)
        {
            return this.m_samDao.Cmd_DESFireResetReader(sendData);
        }

        public SamData Cmd_DESFireSelectLogicalChannel(SamData sendData)
        {
            return this.m_samDao.Cmd_DESFireSelectLogicalChannel(sendData);
        }

        /// <summary>
        /// The DESFire authenticate, change-key, ReadX and WriteX commands travel as separate
        /// SamData round trips. Any session state created by the authenticate step lives below this
        /// class, because ActionService stores nothing between calls.
        /// </summary>
        SamData ISamDao.Cmd_DESFireAuthenticatePICC(SamData sendData)
        {
            return this.m_samDao.Cmd_DESFireAuthenticatePICC(sendData);
        }

        SamData ISamDao.Cmd_DESFireChangeKeyPICC(SamData sendData)
        {
            return this.m_samDao.Cmd_DESFireChangeKeyPICC(sendData);
        }

        SamData ISamDao.Cmd_DESFireReadX(SamData sendData)
        {
            return this.m_samDao.Cmd_DESFireReadX(sendData);
        }

        SamData ISamDao.Cmd_DESFireWriteX(SamData sendData)
        {
            return this.m_samDao.Cmd_DESFireWriteX(sendData);
        }

        /// <summary>
        /// The Cmd_Mf methods cover authenticate, combined authenticate-read and
        /// authenticate-write, change key, value operations, read, restore and write. Each of them
        /// returns the DAO's SamData as is. Whether a value command such as Cmd_MfIncrement needs a
        /// prior Cmd_MfAuthenticate is decided by the DAO or the device, not checked here.
        /// </summary>
        SamData ISamDao.Cmd_MfAuthenticate(SamData sendData)
        {
            return this.m_samDao.Cmd_MfAuthenticate(sendData);
        }

        SamData ISamDao.Cmd_MfAuthenticateRead(SamData sendData)
        {
            return this.m_samDao.Cmd_MfAuthenticateRead(sendData);
        }

        SamData ISamDao.Cmd_MfAuthenticateWrite(SamData sendData)
        {
            return this.m_samDao.Cmd_MfAuthenticateWrite(sendData);
        }

        SamData ISamDao.Cmd_MfChangeKey(SamData sendData)
        {
            return this.m_samDao.Cmd_MfChangeKey(sendData);
        }

        SamData ISamDao.Cmd_MfDecrement(SamData sendData)
        {
            return this.m_samDao.Cmd_MfDecrement(sendData);
        }

        SamData ISamDao.Cmd_MfIncrement(SamData sendData)
        {
            return this.m_samDao.Cmd_MfIncrement(sendData);
        }

        /// <summary>
        /// Cmd_Mfp forwards for authentication, key change, combined read/write, proximity check,
        /// virtual-card selection and support, and WritePerso. They mirror several IMfpDao
        /// operations further down, but the two families use different data types, SamData against
        /// MfpData. A caller therefore chooses the path by which interface and payload type it
        /// uses.
        /// </summary>
        SamData ISamDao.Cmd_MfpAuthenticate(SamData sendData)
        {
            return this.m_samDao.Cmd_MfpAuthenticate(sendData);
        }

        SamData ISamDao.Cmd_MfpChangeKey(SamData sendData)
        {
            return this.m_samDao.Cmd_MfpChangeKey(sendData);
        }

        SamData ISamDao.Cmd_MfpCombinedRead(SamData sendData)
        {
            return this.m_samDao.Cmd_MfpCombinedRead(sendData);
        }

        SamData ISamDao.Cmd_MfpCombinedWrite(SamData sendData)
        {
            return this.m_samDao.Cmd_MfpCombinedWrite(sendData);
        }

        SamData ISamDao.Cmd_MfpProximityCheck(SamData sendData)
        {
            return this.m_samDao.Cmd_MfpProximityCheck(sendData);
        }

        SamData ISamDao.Cmd_MfpSelectVirtualCard(SamData sendData)
        {
            return this.m_samDao.Cmd_MfpSelectVirtualCard(sendData);
        }

        SamData ISamDao.Cmd_MfpVirtualCardSupport(SamData sendData)
        {
            return this.m_samDao.Cmd_MfpVirtualCardSupport(sendData);
        }

        SamData ISamDao.Cmd_MfpWritePerso(SamData sendData)
        {
            return this.m_samDao.Cmd_MfpWritePerso(sendData);
        }

        SamData ISamDao.Cmd_MfRead(SamData sendData)
        {
            return this.m_samDao.Cmd_MfRead(sendData);
        }

        SamData ISamDao.Cmd_MfRestore(SamData sendData)
        {
            return this.m_samDao.Cmd_MfRestore(sendData);
        }

        SamData ISamDao.Cmd_MfValueWrite(SamData sendData)
        {
            return this.m_samDao.Cmd_MfValueWrite(sendData);
        }

        SamData ISamDao.Cmd_MfWrite(SamData sendData)
        {
            return this.m_samDao.Cmd_MfWrite(sendData);
        }

        /// <summary>
        /// The Cmd_PKI_ group covers key pair creation, export of private and public keys, hashing,
        /// signature generation, import, sending, key entry updates and verification. The payload
        /// passes through with no length or format checks at this level, so malformed key material
        /// is reported, if at all, by the SAM DAO's result.
        /// </summary>
        SamData ISamDao.Cmd_PKI_CreateKeyPair(SamData sendData)
        {
            return this.m_samDao.Cmd_PKI_CreateKeyPair(sendData);
        }

        SamData ISamDao.Cmd_PKI_ExportPrivateKey(SamData sendData)
        {
            return this.m_samDao.Cmd_PKI_ExportPrivateKey(sendData);
        }

        SamData ISamDao.Cmd_PKI_ExportPublicKey(SamData sendData)
        {
            return this.m_samDao.Cmd_PKI_ExportPublicKey(sendData);
        }

        SamData ISamDao.Cmd_PKI_GenerateHash(SamData sendData)
        {
            return this.m_samDao.Cmd_PKI_GenerateHash(sendData);
        }

        SamData ISamDao.Cmd_PKI_GenerateSignature(SamData sendData)
        {
            return this.m_samDao.Cmd_PKI_GenerateSignature(sendData);
        }

        SamData ISamDao.Cmd_PKI_ImportKey(SamData sendData)
        {
            return this.m_samDao.Cmd_PKI_ImportKey(sendData);
        }

        SamData ISamDao.Cmd_PKI_SendSignature(SamData sendData)
        {
            return this.m_samDao.Cmd_PKI_SendSignature(sendData);
        }

        SamData ISamDao.Cmd_PKI_UpdateKeyEntries(SamData sendData)
        {
            return this.m_samDao.Cmd_PKI_UpdateKeyEntries(sendData);
        }

        SamData ISamDao.Cmd_PKI_VerifySignature(SamData sendData)
        {
            return this.m_samDao.Cmd_PKI_VerifySignature(sendData);
        }

        /// <summary>
        /// Cmd_RC_ methods for init, register value sets, register read and write, and RF control.
        /// They take the SAM route, while the similarly named register and RF methods near the top
        /// of the class take the RwdData and m_rwdDao route. Which device is touched depends on
        /// which interface and payload type is used.
        /// </summary>
        SamData ISamDao.Cmd_RC_Init(SamData sendData)
        {
            return this.m_samDao.Cmd_RC_Init(sendData);
        }

        SamData ISamDao.Cmd_RC_LoadRegisterValueSet(SamData sendData)
        {
            return this.m_samDao.Cmd_RC_LoadRegisterValueSet(sendData);
        }

        SamData ISamDao.Cmd_RC_ReadRegister(SamData sendData)
        {
            return this.m_samDao.Cmd_RC_ReadRegister(sendData);
        }

        SamData ISamDao.Cmd_RC_RFControl(SamData sendData)
        {
            return this.m_samDao.Cmd_RC_RFControl(sendData);
        }

        SamData ISamDao.Cmd_RC_WriteRegister(SamData sendData)
        {
            return this.m_samDao.Cmd_RC_WriteRegister(sendData);
        }

        /// <summary>
        /// Start of the Cmd_SAM_ family. Every member in it is a plain explicit forward, so adding
        /// a new SAM command means adding it to ISamDao, implementing it on the DAO, and adding one
        /// forwarding line like these. Missing the last step makes the class fail to compile,
        /// because the interface member would be unimplemented.
        /// </summary>
        SamData ISamDao.Cmd_SAM_ActivateOfflineKey(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_ActivateOfflineKey(sendData);
        }

        SamData ISamDao.Cmd_SAM_AuthenticateHost(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_AuthenticateHost(sendData);
        }

        /// <summary>
        /// Commands named Part1 and Part2 are exposed as two independent calls. Nothing in
        /// ActionService holds the intermediate result between them. The caller must take whatever
        /// Part1 returns in its SamData and supply what Part2 needs, in the order the DAO expects.
        /// </summary>
        SamData ISamDao.Cmd_SAM_AuthenticateMfpPart1(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_AuthenticateMfpPart1(sendData);
        }

        SamData ISamDao.Cmd_SAM_AuthenticateMfpPart2(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_AuthenticateMfpPart2(sendData);
        }

        SamData ISamDao.Cmd_SAM_AuthenticateMifarePart1(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_AuthenticateMifarePart1(sendData);
        }

        SamData ISamDao.Cmd_SAM_AuthenticateMifarePart2(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_AuthenticateMifarePart2(sendData);
        }

        /// <summary>
        /// Same two-call pattern for the PICC authenticate steps. A Part2 call without a preceding
        /// Part1 still reaches the DAO; any refusal comes back in the returned SamData or as an
        /// exception from below.
        /// </summary>
        SamData ISamDao.Cmd_SAM_AuthenticatePICC_Part1(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_AuthenticatePICC_Part1(sendData);
        }

        SamData ISamDao.Cmd_SAM_AuthenticatePICC_Part2(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_AuthenticatePICC_Part2(sendData);
        }

        /// <summary>
        /// Each change-key or disable-key or usage-counter command that has an Offline twin is
        /// routed as two distinct methods. The choice between online and offline is made by the
        /// caller picking the method. This class does not inspect the SamData to decide.
        /// </summary>
        SamData ISamDao.Cmd_SAM_ChangeKeyEntry(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_ChangeKeyEntry(sendData);
        }

        SamData ISamDao.Cmd_SAM_ChangeKeyEntryOffline(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_ChangeKeyEntryOffline(sendData);
        }

        SamData ISamDao.Cmd_SAM_ChangeKeyMfpCommand(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_ChangeKeyMfpCommand(sendData);
        }

        SamData ISamDao.Cmd_SAM_ChangeKeyMfpResponse(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_ChangeKeyMfpResponse(sendData);
        }

        SamData ISamDao.Cmd_SAM_ChangeKeyMIFARE(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_ChangeKeyMIFARE(sendData);
        }

        SamData ISamDao.Cmd_SAM_ChangeKeyPICC(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_ChangeKeyPICC(sendData);
        }

        SamData ISamDao.Cmd_SAM_ChangeKeyUsageCounter(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_ChangeKeyUsageCounter(sendData);
        }

        SamData ISamDao.Cmd_SAM_ChangeKeyUsageCounterOffline(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_ChangeKeyUsageCounterOffline(sendData);
        }

        /// <summary>
        /// The combined read and write for the Mfp SAM path, along with decipher and encipher in
        /// online and offline forms. Data size and padding rules are not enforced here, so an empty
        /// or oversized buffer in SamData goes straight to the DAO.
        /// </summary>
        SamData ISamDao.Cmd_SAM_CombinedReadMfp(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_CombinedReadMfp(sendData);
        }

        SamData ISamDao.Cmd_SAM_CombinedWriteMfp(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_CombinedWriteMfp(sendData);
        }

        SamData ISamDao.Cmd_SAM_DecipherData(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_DecipherData(sendData);
        }

        SamData ISamDao.Cmd_SAM_DecipherOfflineData(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_DecipherOfflineData(sendData);
        }

        SamData ISamDao.Cmd_SAM_DisableCrypto(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_DisableCrypto(sendData);
        }

        SamData ISamDao.Cmd_SAM_DisableKeyEntry(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_DisableKeyEntry(sendData);
        }

        SamData ISamDao.Cmd_SAM_DisableKeyEntryOffline(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_DisableKeyEntryOffline(sendData);
        }

        /// <summary>
        /// The two dump commands return key material inside the resulting SamData. This class
        /// neither logs nor keeps that object, so whatever happens to the returned data is up to
        /// the caller.
        /// </summary>
        SamData ISamDao.Cmd_SAM_DumpSecretKey(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_DumpSecretKey(sendData);
        }

        SamData ISamDao.Cmd_SAM_DumpSessionKey(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_DumpSessionKey(sendData);
        }

        SamData ISamDao.Cmd_SAM_EncipherData(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_EncipherData(sendData);
        }

        SamData ISamDao.Cmd_SAM_EncipherOfflineData(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_EncipherOfflineData(sendData);
        }

        /// <summary>
        /// ExchangeData, GenerateMAC, GetChallenge, GetKeyEntry, GetKeyUsageCounter and GetVersion
        /// are forwarded without caching. Calling GetVersion twice, for example, queries the DAO
        /// twice.
        /// </summary>
        SamData ISamDao.Cmd_SAM_ExchangeData(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_ExchangeData(sendData);
        }

        SamData ISamDao.Cmd_SAM_GenerateMAC(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_GenerateMAC(sendData);
        }

        SamData ISamDao.Cmd_SAM_GetChallenge(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_GetChallenge(sendData);
        }

        SamData ISamDao.Cmd_SAM_GetKeyEntry(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_GetKeyEntry(sendData);
        }

        SamData ISamDao.Cmd_SAM_GetKeyUsageCounter(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_GetKeyUsageCounter(sendData);
        }

        SamData ISamDao.Cmd_SAM_GetVersion(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_GetVersion(sendData);
        }

        /// <summary>
        /// ISO-style authentication splits into the Part1/Part2 pair plus separate external and
        /// internal steps. As with every SAM forward, any sequencing between these methods is
        /// outside this class.
        /// </summary>
        SamData ISamDao.Cmd_SAM_IsoAuthenticatePICC_Part1(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_IsoAuthenticatePICC_Part1(sendData);
        }

        SamData ISamDao.Cmd_SAM_IsoAuthenticatePICC_Part2(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_IsoAuthenticatePICC_Part2(sendData);
        }

        SamData ISamDao.Cmd_SAM_IsoExternalAuthenticate(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_IsoExternalAuthenticate(sendData);
        }

        SamData ISamDao.Cmd_SAM_IsoInternalAuthenticate(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_IsoInternalAuthenticate(sendData);
        }

        /// <summary>
        /// KillAuthentication, LoadInitVector, LockUnlock, the proximity-check pair,
        /// SelectApplication, SelectVirtualCardMfp, Sleep, VerifyMAC and VirtualCardSupportMfp
        /// finish the Cmd_SAM_ set. None of them updates local state, so a Sleep or LockUnlock here
        /// leaves ActionService unaware of the device's new condition.
        /// </summary>
        SamData ISamDao.Cmd_SAM_KillAuthentication(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_KillAuthentication(sendData);
        }

        SamData ISamDao.Cmd_SAM_LoadInitVector(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_LoadInitVector(sendData);
        }

        SamData ISamDao.Cmd_SAM_LockUnlock(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_LockUnlock(sendData);
        }

        SamData ISamDao.Cmd_SAM_ProximityCheckMfp_Part1(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_ProximityCheckMfp_Part1(sendData);
        }

        SamData ISamDao.Cmd_SAM_ProximityCheckMfp_Part2(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_ProximityCheckMfp_Part2(sendData);
        }

        SamData ISamDao.Cmd_SAM_SelectApplication(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_SelectApplication(sendData);
        }

        SamData ISamDao.Cmd_SAM_SelectVirtualCardMfp(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_SelectVirtualCardMfp(sendData);
        }

        SamData ISamDao.Cmd_SAM_Sleep(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_Sleep(sendData);
        }

        SamData ISamDao.Cmd_SAM_VerifyMAC(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_VerifyMAC(sendData);
        }

        SamData ISamDao.Cmd_SAM_VirtualCardSupportMfp(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_VirtualCardSupportMfp(sendData);
        }

        /// <summary>
        /// Cmd_ULCAuthenticatePICC is the SAM-routed authenticate for the Ulc family. The UlcData
        /// Authenticate further down goes to m_ulcDao instead, with a different payload type.
        /// </summary>
        SamData ISamDao.Cmd_ULCAuthenticatePICC(SamData sendData)
        {
            return this.m_samDao.Cmd_ULCAuthenticatePICC(sendData);
        }

        /// <summary>
        /// The X_ISO14443_3 methods cover idle and wake-up activation, anticollision select, HaltA,
        /// RequestA wake-up and transparent exchange. They cover card activation through the SAM
        /// DAO, parallel to the IMfcDao and IIsoLayersDao activation methods below, which use their
        /// own DAOs.
        /// </summary>
        SamData ISamDao.Cmd_X_ISO14443_3_ActivateIdle(SamData sendData)
        {
            return this.m_samDao.Cmd_X_ISO14443_3_ActivateIdle(sendData);
        }

        SamData ISamDao.Cmd_X_ISO14443_3_ActivateWakeUp(SamData sendData)
        {
            return this.m_samDao.Cmd_X_ISO14443_3_ActivateWakeUp(sendData);
        }

        SamData ISamDao.Cmd_X_ISO14443_3_AnticollisionSelect(SamData sendData)
        {
            return this.m_samDao.Cmd_X_ISO14443_3_AnticollisionSelect(sendData);
        }

        SamData ISamDao.Cmd_X_ISO14443_3_HaltA(SamData sendData)
        {
            return this.m_samDao.Cmd_X_ISO14443_3_HaltA(sendData);
        }

        SamData ISamDao.Cmd_X_ISO14443_3_RequestA_Wakeup(SamData sendData)
        {
            return this.m_samDao.Cmd_X_ISO14443_3_RequestA_Wakeup(sendData);
        }

        SamData ISamDao.Cmd_X_ISO14443_3_TransparentExchange(SamData sendData)
        {
            return this.m_samDao.Cmd_X_ISO14443_3_TransparentExchange(sendData);
        }

        /// <summary>
        /// The X_ISO14443_4 methods cover deselect, exchange, FreeCid, init, presence check and
        /// RATS_PPS. Whatever identifier FreeCid releases is not tracked at this level, so freeing
        /// the same value twice still produces two DAO calls.
        /// </summary>
        SamData ISamDao.Cmd_X_ISO14443_4_Deselect(SamData sendData)
        {
            return this.m_samDao.Cmd_X_ISO14443_4_Deselect(sendData);
        }

        SamData ISamDao.Cmd_X_ISO14443_4_Exchange(SamData sendData)
        {
            return this.m_samDao.Cmd_X_ISO14443_4_Exchange(sendData);
        }

        SamData ISamDao.Cmd_X_ISO14443_4_FreeCid(SamData sendData)
        {
            return this.m_samDao.Cmd_X_ISO14443_4_FreeCid(sendData);
        }

        SamData ISamDao.Cmd_X_ISO14443_4_Init(SamData sendData)
        {
            return this.m_samDao.Cmd_X_ISO14443_4_Init(sendData);
        }

        SamData ISamDao.Cmd_X_ISO14443_4_PresenceCheck(SamData sendData)
        {
            return this.m_samDao.Cmd_X_ISO14443_4_PresenceCheck(sendData);
        }

        SamData ISamDao.Cmd_X_ISO14443_4_RATS_PPS(SamData sendData)
        {
            return this.m_samDao.Cmd_X_ISO14443_4_RATS_PPS(sendData);
        }

        /// <summary>
        /// RawExchange is the last SAM forward. Its SamData goes to the DAO with no framing added
        /// or removed by this class.
        /// </summary>
        SamData ISamDao.Cmd_SAM_RawExchange(SamData sendData)
        {
            return this.m_samDao.Cmd_SAM_RawExchange(sendData);
        }

        /// <summary>
        /// Mfp section. The CanExecuteCommands copy here asks m_mfpDao only. A true result says
        /// nothing about whether the SAM, Mfc or other DAOs can run commands, because each
        /// interface has its own explicit copy.
        /// </summary>
        bool IMfpDao.CanExecuteCommands()
        {
            return this.m_mfpDao.CanExecuteCommands();
        }

        /// <summary>
        /// EV1UtilitiesGetConf is explicit, while its counterpart EV1UtilitiesSetConf near the end
        /// of the Mfp block is public. Reading the configuration needs an IMfpDao reference, but
        /// writing it does not.
        /// </summary>
        MfpData IMfpDao.EV1UtilitiesGetConf(MfpData sendData)
        {
            return this.m_mfpDao.EV1UtilitiesGetConf(sendData);
        }

        /// <summary>
        /// StartL3_SC and StopL3_SC are the only members in the class that take no argument and
        /// return nothing. Any failure surfaces only as an exception from the DAO. The class does
        /// not remember whether a start is active, so unmatched start and stop calls are all
        /// forwarded.
        /// </summary>
        void IMfpDao.StartL3_SC()
        {
            this.m_mfpDao.StartL3_SC();
        }

        void IMfpDao.StopL3_SC()
        {
            this.m_mfpDao.StopL3_SC();
        }

        /// <summary>
        /// GetProtocolParams and SetProtocol also exist on IIsoLayersDao with the IsoLayersData
        /// type. Both copies are explicit, so which DAO is reached depends on the interface the
        /// caller casts to, not on overload resolution on the service.
        /// </summary>
        MfpData IMfpDao.GetProtocolParams(MfpData sendData)
        {
            return this.m_mfpDao.GetProtocolParams(sendData);
        }

        MfpData IMfpDao.SetProtocol(MfpData sendData)
        {
            return this.m_mfpDao.SetProtocol(sendData);
        }

        /// <summary>
        /// FirstAuthenticate and FollowingAuthenticate, including the SL1 variants, are separate
        /// explicit forwards. A following step relies on whatever session the DAO set up during the
        /// first step; this class carries nothing between them.
        /// </summary>
        MfpData IMfpDao.FirstAuthenticate(MfpData sendData)
        {
            return this.m_mfpDao.FirstAuthenticate(sendData);
        }

        MfpData IMfpDao.FirstAuthenticateSL1(MfpData sendData)
        {
            return this.m_mfpDao.FirstAuthenticateSL1(sendData);
        }

        MfpData IMfpDao.FollowingAuthenticate(MfpData sendData)
        {
            return this.m_mfpDao.FollowingAuthenticate(sendData);
        }

        MfpData IMfpDao.FollowingAuthenticateSL1(MfpData sendData)
        {
            return this.m_mfpDao.FollowingAuthenticateSL1(sendData);
        }

        /// <summary>
        /// ResetAuthenticate, WritePerso, MfpEV1CommitReaderId, CommitPerso and MifareAuthenticate
        /// remain explicit. The batch of Mifare and MFP data operations that starts just below is
        /// public, so visibility changes at that boundary.
        /// </summary>
        MfpData IMfpDao.ResetAuthenticate(MfpData sendData)
        {
            return this.m_mfpDao.ResetAuthenticate(sendData);
        }

        MfpData IMfpDao.WritePerso(MfpData sendData)
        {
            return this.m_mfpDao.WritePerso(sendData);
        }

        MfpData IMfpDao.MfpEV1CommitReaderId(MfpData sendData)
        {
            return this.m_mfpDao.MfpEV1CommitReaderId(sendData);
        }

        MfpData IMfpDao.CommitPerso(MfpData sendData)
        {
            return this.m_mfpDao.CommitPerso(sendData);
        }

        MfpData IMfpDao.MifareAuthenticate(MfpData sendData)
        {
            return this.m_mfpDao.MifareAuthenticate(sendData);
        }

        /// <summary>
        /// From MifareRead through MfcVerifySignature, the members are public, so they can be
        /// called on the service directly. For example, service.MifareRead(d) and
        /// ((IMfpDao)service).MifareRead(d) both land on this one method.
        /// </summary>
        public MfpData MifareRead(MfpData sendData)
        {
            return this.m_mfpDao.MifareRead(sendData);
        }

        public MfpData MifareWrite(MfpData sendData)
        {
            return this.m_mfpDao.MifareWrite(sendData);
        }

        public MfpData MifareValueWrite(MfpData sendData)
        {
            return this.m_mfpDao.MifareValueWrite(sendData);
        }

        public MfpData MifareIncrement(MfpData sendData)
        {
            return this.m_mfpDao.MifareIncrement(sendData);
        }

        public MfpData MifareDecrement(MfpData sendData)
        {
            return this.m_mfpDao.MifareDecrement(sendData);
        }

        /// <summary>
        /// MifareRestore and MifareTransfer are exposed separately from increment and decrement.
        /// Any requirement that a transfer follow a value operation is left to the DAO or the card.
        /// </summary>
        public MfpData MifareRestore(MfpData sendData)
        {
            return this.m_mfpDao.MifareRestore(sendData);
        }

        public MfpData MifareTransfer(MfpData sendData)
        {
            return this.m_mfpDao.MifareTransfer(sendData);
        }

        /// <summary>
        /// This is the MfpData overload of PCSCExchange. Passing an RwdData instead binds to the
        /// reader version near the top of the class, so the argument's static type alone decides
        /// which DAO receives the exchange.
        /// </summary>
        public MfpData PCSCExchange(MfpData sendData)
        {
            return this.m_mfpDao.PCSCExchange(sendData);
        }

        /// <summary>
        /// The SL2 entry points: first and following authenticate, plus AuthenticateClassicSL2.
        /// They sit next to SL1 and SL3 variants with parallel names. The security level is chosen
        /// only by which method the caller invokes.
        /// </summary>
        public MfpData FirstAuthenticateSL2(MfpData sendData)
        {
            return this.m_mfpDao.FirstAuthenticateSL2(sendData);
        }

        public MfpData FollowingAuthenticateSL2(MfpData sendData)
        {
            return this.m_mfpDao.FollowingAuthenticateSL2(sendData);
        }

        public MfpData AuthenticateClassicSL2(MfpData sendData)
        {
            return this.m_mfpDao.AuthenticateClassicSL2(sendData);
        }

        /// <summary>
        /// MFPRead, MFPMultiBlockRead and MFPMultiBlockWrite pass block numbers and counts inside
        /// MfpData. No range check happens here, so a zero count or an out-of-range block is judged
        /// by the DAO.
        /// </summary>
        public MfpData MFPRead(MfpData sendData)
        {
            return this.m_mfpDao.MFPRead(sendData);
        }

        public MfpData MFPMultiBlockRead(MfpData sendData)
        {
            return this.m_mfpDao.MFPMultiBlockRead(sendData);
        }

        public MfpData MFPMultiBlockWrite(MfpData sendData)
        {
            return this.m_mfpDao.MFPMultiBlockWrite(sendData);
        }

        /// <summary>
        /// SL3 authenticate pair, followed by MFP write and value operations, including the
        /// IncrementTransfer and DecrementTransfer combinations and standalone restore and
        /// transfer.
        /// </summary>
        public MfpData FirstAuthenticateSL3(MfpData sendData)
        {
            return this.m_mfpDao.FirstAuthenticateSL3(sendData);
        }

        public MfpData FollowingAuthenticateSL3(MfpData sendData)
        {
            return this.m_mfpDao.FollowingAuthenticateSL3(sendData);
        }

        public MfpData MFPWrite(MfpData sendData)
        {
            return this.m_mfpDao.MFPWrite(sendData);
        }

        public MfpData MFPIncrement(MfpData sendData)
        {
            return this.m_mfpDao.MFPIncrement(sendData);
        }

        public MfpData MFPDecrement(MfpData sendData)
        {
            return this.m_mfpDao.MFPDecrement(sendData);
        }

        /// <summary>
        /// The combined Transfer forms are single calls to the DAO. Calling MFPIncrement and then
        /// MfpTransfer instead is also possible, as two separate forwards.
        /// </summary>
        public MfpData MFPIncrementTransfer(MfpData sendData)
        {
            return this.m_mfpDao.MFPIncrementTransfer(sendData);
        }

        public MfpData MFPDecrementTransfer(MfpData sendData)
        {
            return this.m_mfpDao.MFPDecrementTransfer(sendData);
        }

        public MfpData MfpRestore(MfpData sendData)
        {
            return this.m_mfpDao.MfpRestore(sendData);
        }

        public MfpData MfpTransfer(MfpData sendData)
        {
            return this.m_mfpDao.MfpTransfer(sendData);
        }

        /// <summary>
        /// The Vca methods cover VCS, VCSL, selecting and deselecting a virtual card, and proximity
        /// check. They are independent calls; whether a card is currently selected is not recorded
        /// in this class.
        /// </summary>
        public MfpData MfpVcaVCS(MfpData sendData)
        {
            return this.m_mfpDao.MfpVcaVCS(sendData);
        }

        public MfpData MfpVcaVCSL(MfpData sendData)
        {
            return this.m_mfpDao.MfpVcaVCSL(sendData);
        }

        public MfpData MfpVcaSelectVc(MfpData sendData)
        {
            return this.m_mfpDao.MfpVcaSelectVc(sendData);
        }

        public MfpData MfpVcaDeselectVc(MfpData sendData)
        {
            return this.m_mfpDao.MfpVcaDeselectVc(sendData);
        }

        public MfpData MfpVcaProximityCheck(MfpData sendData)
        {
            return this.m_mfpDao.MfpVcaProximityCheck(sendData);
        }

        /// <summary>
        /// MifarePersonalize and MfcVerifySignature finish the public non-EV1 run. The next four
        /// members switch back to explicit implementations.
        /// </summary>
        public MfpData MifarePersonalize(MfpData sendData)
        {
            return this.m_mfpDao.MifarePersonalize(sendData);
        }

        public MfpData MfcVerifySignature(MfpData sendData)
        {
            return this.m_mfpDao.MfcVerifySignature(sendData);
        }

        /// <summary>
        /// WritePersoEv1, CommitPersoEv1, MFCAuthKeyAKeyBSL1EV1 and the EV1 authenticate, PDC,
        /// reset and SL1 members are explicit. They need an IMfpDao reference, while the EV1
        /// operations from MifarePersonalizeEV1 onward are public.
        /// </summary>
        MfpData IMfpDao.WritePersoEv1(MfpData sendData)
        {
            return this.m_mfpDao.WritePersoEv1(sendData);
        }

        MfpData IMfpDao.CommitPersoEv1(MfpData sendData)
        {
            return this.m_mfpDao.CommitPersoEv1(sendData);
        }

        MfpData IMfpDao.MFCAuthKeyAKeyBSL1EV1(MfpData sendData)
        {
            return this.m_mfpDao.MFCAuthKeyAKeyBSL1EV1(sendData);
        }

        MfpData IMfpDao.FirstAuthenticateEv1(MfpData sendData)
        {
            return this.m_mfpDao.FirstAuthenticateEv1(sendData);
        }

        MfpData IMfpDao.FollowingAuthenticateEv1(MfpData sendData)
        {
            return this.m_mfpDao.FollowingAuthenticateEv1(sendData);
        }

        MfpData IMfpDao.AuthenticatePDCEV1(MfpData sendData)
        {
            return this.m_mfpDao.AuthenticatePDCEV1(sendData);
        }

        MfpData IMfpDao.ResetAuthenticateEV1(MfpData sendData)
        {
            return this.m_mfpDao.ResetAuthenticateEV1(sendData);
        }

        MfpData IMfpDao.FirstAuthenticateSL1EV1(MfpData sendData)
        {
            return this.m_mfpDao.FirstAuthenticateSL1EV1(sendData);
        }

        MfpData IMfpDao.FollowingAuthenticateSL1EV1(MfpData sendData)
        {
            return this.m_mfpDao.FollowingAuthenticateSL1EV1(sendData);
        }

        /// <summary>
        /// The public EV1 set for the Mfp family: personalisation, TMI collection, SL3 read, write
        /// and value operations, version, key change, SSAuth, reader id decryption, TMI and TMV,
        /// Vca and configuration helpers, and signatures.
        /// </summary>
        public MfpData MifarePersonalizeEV1(MfpData sendData)
        {
            return this.m_mfpDao.MifarePersonalizeEV1(sendData);
        }

        public MfpData ActivateDeactivateTMICol(MfpData sendData)
        {
            return this.m_mfpDao.ActivateDeactivateTMICol(sendData);
        }

        public MfpData EV1MFPWrite(MfpData sendData)
        {
            return this.m_mfpDao.EV1MFPWrite(sendData);
        }

        public MfpData EV1FirstAuthenticateSL3(MfpData sendData)
        {
            return this.m_mfpDao.EV1FirstAuthenticateSL3(sendData);
        }

        public MfpData EV1FollowingAuthenticateSL3(MfpData sendData)
        {
            return this.m_mfpDao.EV1FollowingAuthenticateSL3(sendData);
        }

        /// <summary>
        /// EV1SL3Read and EV1SL1SplRead read at different security levels through the same DAO.
        /// Which level is used is fixed by the method name, not by a field in MfpData that this
        /// class examines.
        /// </summary>
        public MfpData EV1SL3Read(MfpData sendData)
        {
            return this.m_mfpDao.EV1SL3Read(sendData);
        }

        public MfpData EV1SL1SplRead(MfpData sendData)
        {
            return this.m_mfpDao.EV1SL1SplRead(sendData);
        }

        public MfpData EV1SL3Write(MfpData sendData)
        {
            return this.m_mfpDao.EV1SL3Write(sendData);
        }

        public MfpData EV1SL3Increment(MfpData sendData)
        {
            return this.m_mfpDao.EV1SL3Increment(sendData);
        }

        public MfpData EV1SL3Decrement(MfpData sendData)
        {
            return this.m_mfpDao.EV1SL3Decrement(sendData);
        }

        public MfpData EV1SL3Restore(MfpData sendData)
        {
            return this.m_mfpDao.EV1SL3Restore(sendData);
        }

        /// <summary>
        /// The EV1 SL3 value group includes transfer variants, just like the non-EV1 group above.
        /// The EV1 and non-EV1 names map one-to-one onto distinct DAO members.
        /// </summary>
        public MfpData EV1SL3IncrementTransfer(MfpData sendData)
        {
            return this.m_mfpDao.EV1SL3IncrementTransfer(sendData);
        }

        public MfpData EV1SL3DecrementTransfer(MfpData sendData)
        {
            return this.m_mfpDao.EV1SL3DecrementTransfer(sendData);
        }

        public MfpData EV1SL3Transfer(MfpData sendData)
        {
            return this.m_mfpDao.EV1SL3Transfer(sendData);
        }

        public MfpData EV1GetVersion(MfpData sendData)
        {
            return this.m_mfpDao.EV1GetVersion(sendData);
        }

        public MfpData EV1ChangeKey(MfpData sendData)
        {
            return this.m_mfpDao.EV1ChangeKey(sendData);
        }

        public MfpData EV1SSAuth(MfpData sendData)
        {
            return this.m_mfpDao.EV1SSAuth(sendData);
        }

        /// <summary>
        /// EV1DecryptReaderId, EV1GetTMI and EV1CalculateTMV each return their computed result in
        /// the MfpData that the DAO produces. Nothing is cached, so repeated calls repeat the work
        /// below.
        /// </summary>
        public MfpData EV1DecryptReaderId(MfpData sendData)
        {
            return this.m_mfpDao.EV1DecryptReaderId(sendData);
        }

        public MfpData EV1GetTMI(MfpData sendData)
        {
            return this.m_mfpDao.EV1GetTMI(sendData);
        }

        public MfpData EV1CalculateTMV(MfpData sendData)
        {
            return this.m_mfpDao.EV1CalculateTMV(sendData);
        }

        /// <summary>
        /// The EV1 Vca proximity check, ISO select and external auth, configuration, VC support,
        /// and SL1 configuration forwards are all public.
        /// </summary>
        public MfpData EV1MfpVcaProximityCheck(MfpData sendData)
        {
            return this.m_mfpDao.EV1MfpVcaProximityCheck(sendData);
        }

        public MfpData EV1MfpVcaISOSelect(MfpData sendData)
        {
            return this.m_mfpDao.EV1MfpVcaISOSelect(sendData);
        }

        public MfpData EV1MfpVcaISOExternalAuth(MfpData sendData)
        {
            return this.m_mfpDao.EV1MfpVcaISOExternalAuth(sendData);
        }

        public MfpData EV1MfpVcaSetConf(MfpData sendData)
        {
            return this.m_mfpDao.EV1MfpVcaSetConf(sendData);
        }

        public MfpData EV1MfpVCSupportLastISOL3(MfpData sendData)
        {
            return this.m_mfpDao.EV1MfpVCSupportLastISOL3(sendData);
        }

        public MfpData EV1MfpSL1SetConf(MfpData sendData)
        {
            return this.m_mfpDao.EV1MfpSL1SetConf(sendData);
        }

        /// <summary>
        /// EV1ReadSignature and EV1VerifySignature are separate. The verify call does not
        /// automatically read first, so the caller supplies whatever the DAO needs in the MfpData.
        /// </summary>
        public MfpData EV1ReadSignature(MfpData sendData)
        {
            return this.m_mfpDao.EV1ReadSignature(sendData);
        }

        public MfpData EV1VerifySignature(MfpData sendData)
        {
            return this.m_mfpDao.EV1VerifySignature(sendData);
        }

        public MfpData EV1UtilitiesSetConf(MfpData sendData)
        {
            return this.m_mfpDao.EV1UtilitiesSetConf(sendData);
        }

        /// <summary>
        /// Mfc section. All Mfc members are explicit IMfcDao implementations, so none of them can
        /// be called on the service type without a cast.
        /// </summary>
        bool IMfcDao.CanExecuteCommands()
        {
            return this.m_mfcDao.CanExecuteCommands();
        }

        /// <summary>
        /// RequestA, Anticollsion, Select, ActivateIdle, HaltA and WakeupA exist here with the
        /// MfcData type and again on IIsoLayersDao with IsoLayersData. Because both sets are
        /// explicit, casting to IMfcDao reaches m_mfcDao and casting to IIsoLayersDao reaches
        /// m_IsoLayersDao.
        /// </summary>
        MfcData IMfcDao.RequestA(MfcData sendData)
        {
            return this.m_mfcDao.RequestA(sendData);
        }

        /// <summary>
        /// Because this is an explicit implementation, the member name must exactly match the one
        /// declared in IMfcDao. Renaming it here alone stops the class from compiling.
        /// </summary>
        MfcData IMfcDao.Anticollsion(MfcData sendData)
        {
            return this.m_mfcDao.Anticollsion(sendData);
        }

        MfcData IMfcDao.Select(MfcData sendData)
        {
            return this.m_mfcDao.Select(sendData);
        }

        MfcData IMfcDao.ActivateIdle(MfcData sendData)
        {
            return this.m_mfcDao.ActivateIdle(sendData);
        }

        MfcData IMfcDao.HaltA(MfcData sendData)
        {
            return this.m_mfcDao.HaltA(sendData);
        }

        MfcData IMfcDao.WakeupA(MfcData sendData)
        {
            return this.m_mfcDao.WakeupA(sendData);
        }

        /// <summary>
        /// Exchange hands a raw MfcData to the DAO with no framing applied at this level.
        /// </summary>
        MfcData IMfcDao.Exchange(MfcData sendData)
        {
            return this.m_mfcDao.Exchange(sendData);
        }

        /// <summary>
        /// AuthenticateA and AuthenticateB are split by key type into two methods. The caller
        /// chooses the key slot by choosing the method, not by a flag that this class reads.
        /// </summary>
        MfcData IMfcDao.AuthenticateA(MfcData sendData)
        {
            return this.m_mfcDao.AuthenticateA(sendData);
        }

        MfcData IMfcDao.AuthenticateB(MfcData sendData)
        {
            return this.m_mfcDao.AuthenticateB(sendData);
        }

        MfcData IMfcDao.Read(MfcData sendData)
        {
            return this.m_mfcDao.Read(sendData);
        }

        MfcData IMfcDao.Write(MfcData sendData)
        {
            return this.m_mfcDao.Write(sendData);
        }

        /// <summary>
        /// ValueWrite, Increment, Decrement, Restore and Transfer are separate forwards. A typical
        /// value change might be Increment then Transfer, but the class enforces no such pairing.
        /// </summary>
        MfcData IMfcDao.ValueWrite(MfcData sendData)
        {
            return this.m_mfcDao.ValueWrite(sendData);
        }

        MfcData IMfcDao.Increment(MfcData sendData)
        {
            return this.m_mfcDao.Increment(sendData);
        }

        MfcData IMfcDao.Decrement(MfcData sendData)
        {
            return this.m_mfcDao.Decrement(sendData);
        }

        MfcData IMfcDao.Restore(MfcData sendData)
        {
            return this.m_mfcDao.Restore(sendData);
        }

        MfcData IMfcDao.Transfer(MfcData sendData)
        {
            return this.m_mfcDao.Transfer(sendData);
        }

        /// <summary>
        /// Ulc section. All Ulc operations except CanExecuteCommands are public, so most share the
        /// service's public surface with similarly named Ntagi2c methods at the end of the file.
        /// </summary>
        bool IUlcDao.CanExecuteCommands()
        {
            return this.m_ulcDao.CanExecuteCommands();
        }

        /// <summary>
        /// Public Authenticate(UlcData) has a sibling Authenticate(Ntagi2cData).
        /// service.Authenticate(x) binds by the compile-time type of x. An expression typed only as
        /// object, for example, matches neither overload and fails to compile.
        /// </summary>
        public UlcData Authenticate(UlcData sendData)
        {
            return this.m_ulcDao.Authenticate(sendData);
        }

        /// <summary>
        /// UltralightCRead and UltralightCWrite with their Comp form are distinct from the
        /// UltralightRead, UltralightWrite and UltralightWriteComp trio below. Each name maps to
        /// its own DAO member.
        /// </summary>
        public UlcData UltralightCRead(UlcData sendData)
        {
            return this.m_ulcDao.UltralightCRead(sendData);
        }

        public UlcData UltralightCWrite(UlcData sendData)
        {
            return this.m_ulcDao.UltralightCWrite(sendData);
        }

        public UlcData UltralightCWriteComp(UlcData sendData)
        {
            return this.m_ulcDao.UltralightCWriteComp(sendData);
        }

        /// <summary>
        /// UltralightRead, UltralightWrite and UltralightWriteComp also have Ntagi2cData overloads.
        /// Passing a UlcData here keeps the call on m_ulcDao.
        /// </summary>
        public UlcData UltralightRead(UlcData sendData)
        {
            return this.m_ulcDao.UltralightRead(sendData);
        }

        public UlcData UltralightWrite(UlcData sendData)
        {
            return this.m_ulcDao.UltralightWrite(sendData);
        }

        public UlcData UltralightWriteComp(UlcData sendData)
        {
            return this.m_ulcDao.UltralightWriteComp(sendData);
        }

        /// <summary>
        /// UltralightPasswdAuth, UltralightIncrementCntr and UltralightReadCntr also exist as
        /// Ntagi2cData overloads. Counter values live in the returned UlcData, and no counter is
        /// cached here.
        /// </summary>
        public UlcData UltralightPasswdAuth(UlcData sendData)
        {
            return this.m_ulcDao.UltralightPasswdAuth(sendData);
        }

        public UlcData UltralightIncrementCntr(UlcData sendData)
        {
            return this.m_ulcDao.UltralightIncrementCntr(sendData);
        }

        public UlcData UltralightReadCntr(UlcData sendData)
        {
            return this.m_ulcDao.UltralightReadCntr(sendData);
        }

        /// <summary>
        /// NTAGReadCntr also takes a UlcData here. An Ntagi2cData overload with the same name
        /// exists and routes to m_Ntagi2cDao instead.
        /// </summary>
        public UlcData NTAGReadCntr(UlcData sendData)
        {
            return this.m_ulcDao.NTAGReadCntr(sendData);
        }

        /// <summary>
        /// UltralightCheckTearingEvent, GetVersion, FastRead, ReadSignature and VerifySignature
        /// complete the overloaded UlcData set shared by name with the Ntagi2c block.
        /// </summary>
        public UlcData UltralightCheckTearingEvent(UlcData sendData)
        {
            return this.m_ulcDao.UltralightCheckTearingEvent(sendData);
        }

        public UlcData UltralightGetVersion(UlcData sendData)
        {
            return this.m_ulcDao.UltralightGetVersion(sendData);
        }

        public UlcData UltralightFastRead(UlcData sendData)
        {
            return this.m_ulcDao.UltralightFastRead(sendData);
        }

        public UlcData UltralightReadSignature(UlcData sendData)
        {
            return this.m_ulcDao.UltralightReadSignature(sendData);
        }

        public UlcData UltralightVerifySignature(UlcData sendData)
        {
            return this.m_ulcDao.UltralightVerifySignature(sendData);
        }

        /// <summary>
        /// The UltralightNANO methods cover read, write and write-comp, version, signature read,
        /// write and lock, and virtual-card select. They have no Ntagi2c counterpart, so each name
        /// resolves to a single method.
        /// </summary>
        public UlcData UltralightNANORead(UlcData sendData)
        {
            return this.m_ulcDao.UltralightNANORead(sendData);
        }

        public UlcData UltralightNANOWrite(UlcData sendData)
        {
            return this.m_ulcDao.UltralightNANOWrite(sendData);
        }

        public UlcData UltralightNANOWriteComp(UlcData sendData)
        {
            return this.m_ulcDao.UltralightNANOWriteComp(sendData);
        }

        public UlcData UltralightNANOGetVersion(UlcData sendData)
        {
            return this.m_ulcDao.UltralightNANOGetVersion(sendData);
        }

        public UlcData UltralightNANOReadSignature(UlcData sendData)
        {
            return this.m_ulcDao.UltralightNANOReadSignature(sendData);
        }

        /// <summary>
        /// UltralightNANOWriteSignature and UltralightNANOLockSignature are separate calls. Locking
        /// does not write first, and writing does not lock afterwards.
        /// </summary>
        public UlcData UltralightNANOWriteSignature(UlcData sendData)
        {
            return this.m_ulcDao.UltralightNANOWriteSignature(sendData);
        }

        public UlcData UltralightNANOLockSignature(UlcData sendData)
        {
            return this.m_ulcDao.UltralightNANOLockSignature(sendData);
        }

        public UlcData UltralightNANOVirtualCardSelect(UlcData sendData)
        {
            return this.m_ulcDao.UltralightNANOVirtualCardSelect(sendData);
        }

        /// <summary>
        /// Des section. Apart from this CanExecuteCommands, every IDesDao member is public. That
        /// gives the service a large set of DesData methods callable on the service directly.
        /// </summary>
        bool IDesDao.CanExecuteCommands()
        {
            return this.m_desDao.CanExecuteCommands();
        }

        /// <summary>
        /// The three authenticate flavours, Native, ISO and AES, are chosen by method name. DesData
        /// passes through unchanged, and any session the DAO keeps after authenticating is not
        /// mirrored here.
        /// </summary>
        public DesData AuthenticateNative(DesData sendData)
        {
            return this.m_desDao.AuthenticateNative(sendData);
        }

        public DesData AuthenticateISO(DesData sendData)
        {
            return this.m_desDao.AuthenticateISO(sendData);
        }

        public DesData AuthenticateAES(DesData sendData)
        {
            return this.m_desDao.AuthenticateAES(sendData);
        }

        /// <summary>
        /// GetKeyVer, SetKeySettings, GetKeySettings and ChangeKey cover key management. ChangeKey
        /// returns the DAO's DesData without confirming the change through a second read.
        /// </summary>
        public DesData GetKeyVer(DesData sendData)
        {
            return this.m_desDao.GetKeyVer(sendData);
        }

        public DesData SetKeySettings(DesData sendData)
        {
            return this.m_desDao.SetKeySettings(sendData);
        }

        public DesData GetKeySettings(DesData sendData)
        {
            return this.m_desDao.GetKeySettings(sendData);
        }

        public DesData ChangeKey(DesData sendData)
        {
            return this.m_desDao.ChangeKey(sendData);
        }

        /// <summary>
        /// Application management methods: list, select, create and delete applications, format,
        /// free memory and card UID. FormatPICC is forwarded like any other call, with no
        /// confirmation step at this level.
        /// </summary>
        public DesData GetAppIDs(DesData sendData)
        {
            return this.m_desDao.GetAppIDs(sendData);
        }

        public DesData SelectApp(DesData sendData)
        {
            return this.m_desDao.SelectApp(sendData);
        }

        public DesData CreateApp(DesData sendData)
        {
            return this.m_desDao.CreateApp(sendData);
        }

        public DesData DeleteApp(DesData sendData)
        {
            return this.m_desDao.DeleteApp(sendData);
        }

        public DesData FormatPICC(DesData sendData)
        {
            return this.m_desDao.FormatPICC(sendData);
        }

        public DesData FreeMem(DesData sendData)
        {
            return this.m_desDao.FreeMem(sendData);
        }

        public DesData GetCardUID(DesData sendData)
        {
            return this.m_desDao.GetCardUID(sendData);
        }

        /// <summary>
        /// GetFileSettings comes first, and the file creation calls follow: standard data, backup,
        /// linear record, cyclic record and value files. File numbers and sizes travel in DesData;
        /// zero or duplicate ids are checked, if at all, below this layer.
        /// </summary>
        public DesData GetFileSettings(DesData sendData)
        {
            return this.m_desDao.GetFileSettings(sendData);
        }

        public DesData CreateStdDataFile(DesData sendData)
        {
            return this.m_desDao.CreateStdDataFile(sendData);
        }

        public DesData WriteData(DesData sendData)
        {
            return this.m_desDao.WriteData(sendData);
        }

        public DesData CreateBackupDataFile(DesData sendData)
        {
            return this.m_desDao.CreateBackupDataFile(sendData);
        }

        public DesData CreateLinearRecordFile(DesData sendData)
        {
            return this.m_desDao.CreateLinearRecordFile(sendData);
        }

        public DesData CreateCyclicRecordFile(DesData sendData)
        {
            return this.m_desDao.CreateCyclicRecordFile(sendData);
        }

        public DesData CreateValueFile(DesData sendData)
        {
            return this.m_desDao.CreateValueFile(sendData);
        }

        /// <summary>
        /// ReadData, GetValue, Credit, Debit and LimitedCredit are single forwards. Whether a
        /// Credit takes effect before a Commit is a rule of the DAO or the card, since this class
        /// calls neither on its own.
        /// </summary>
        public DesData ReadData(DesData sendData)
        {
            return this.m_desDao.ReadData(sendData);
        }

        public DesData GetValue(DesData sendData)
        {
            return this.m_desDao.GetValue(sendData);
        }

        public DesData Credit(DesData sendData)
        {
            return this.m_desDao.Credit(sendData);
        }

        public DesData Debit(DesData sendData)
        {
            return this.m_desDao.Debit(sendData);
        }

        public DesData LimitedCredit(DesData sendData)
        {
            return this.m_desDao.LimitedCredit(sendData);
        }

        /// <summary>
        /// Record calls cover read, write and clear. Commit and Abort follow as separate methods;
        /// the caller must invoke them, because this class never does so implicitly.
        /// </summary>
        public DesData ReadRecord(DesData sendData)
        {
            return this.m_desDao.ReadRecord(sendData);
        }

        public DesData WriteRecord(DesData sendData)
        {
            return this.m_desDao.WriteRecord(sendData);
        }

        public DesData ClearRecord(DesData sendData)
        {
            return this.m_desDao.ClearRecord(sendData);
        }

        public DesData Commit(DesData sendData)
        {
            return this.m_desDao.Commit(sendData);
        }

        public DesData Abort(DesData sendData)
        {
            return this.m_desDao.Abort(sendData);
        }

        /// <summary>
        /// ChangeFileSettings, GetFileIDs, GetISOFileIDs, DeleteFile, GetVersion, GetDFNames and
        /// SetConfiguration. GetVersion(DesData) is public and does not clash with the explicit
        /// Cmd_SAM_GetVersion, which has a different name.
        /// </summary>
        public DesData ChangeFileSettings(DesData sendData)
        {
            return this.m_desDao.ChangeFileSettings(sendData);
        }

        public DesData GetFileIDs(DesData sendData)
        {
            return this.m_desDao.GetFileIDs(sendData);
        }

        public DesData GetISOFileIDs(DesData sendData)
        {
            return this.m_desDao.GetISOFileIDs(sendData);
        }

        public DesData DeleteFile(DesData sendData)
        {
            return this.m_desDao.DeleteFile(sendData);
        }

        public DesData GetVersion(DesData sendData)
        {
            return this.m_desDao.GetVersion(sendData);
        }

        public DesData GetDFNames(DesData sendData)
        {
            return this.m_desDao.GetDFNames(sendData);
        }

        public DesData SetConfiguration(DesData sendData)
        {
            return this.m_desDao.SetConfiguration(sendData);
        }

        /// <summary>
        /// The ISO-prefixed Des calls cover challenge, authenticate, external and internal
        /// authenticate, select file, binary read and update, and record read, update and append.
        /// They parallel the native calls above but map to distinct DAO members.
        /// </summary>
        public DesData ISOGetChallenge(DesData sendData)
        {
            return this.m_desDao.ISOGetChallenge(sendData);
        }

        public DesData ISOAuth(DesData sendData)
        {
            return this.m_desDao.ISOAuth(sendData);
        }

        public DesData ISOExternalAuth(DesData sendData)
        {
            return this.m_desDao.ISOExternalAuth(sendData);
        }

        public DesData ISOInternalAuth(DesData sendData)
        {
            return this.m_desDao.ISOInternalAuth(sendData);
        }

        public DesData ISOSelectFile(DesData sendData)
        {
            return this.m_desDao.ISOSelectFile(sendData);
        }

        public DesData ISOReadBinary(DesData sendData)
        {
            return this.m_desDao.ISOReadBinary(sendData);
        }

        public DesData ISOUpdateBinary(DesData sendData)
        {
            return this.m_desDao.ISOUpdateBinary(sendData);
        }

        public DesData ISOReadRecords(DesData sendData)
        {
            return this.m_desDao.ISOReadRecords(sendData);
        }

        public DesData ISOUpdateRecord(DesData sendData)
        {
            return this.m_desDao.ISOUpdateRecord(sendData);
        }

        public DesData ISOAppendRecord(DesData sendData)
        {
            return this.m_desDao.ISOAppendRecord(sendData);
        }

        /// <summary>
        /// The EV2 family starts here. Its members mirror many of the unprefixed Des operations
        /// under EV2 names. Each EV2 method forwards to an EV2-named member on m_desDao, so EV2
        /// calls and non-EV2 calls never share a method body.
        /// </summary>
        public DesData EV2AuthenticateNative(DesData sendData)
        {
            return this.m_desDao.EV2AuthenticateNative(sendData);
        }

        public DesData EV2AuthenticateISO(DesData sendData)
        {
            return this.m_desDao.EV2AuthenticateISO(sendData);
        }

        public DesData EV2AuthenticateAES(DesData sendData)
        {
            return this.m_desDao.EV2AuthenticateAES(sendData);
        }

        /// <summary>
        /// EV2First_OR_NonFirstAuthenticate covers both the first and the non-first case in one
        /// method. Which case applies is not decided in this class, since DesData is passed through
        /// unread.
        /// </summary>
        public DesData EV2First_OR_NonFirstAuthenticate(DesData sendData)
        {
            return this.m_desDao.EV2First_OR_NonFirstAuthenticate(sendData);
        }

        /// <summary>
        /// EV2 key settings, key version, two change-key forms, including ChangeKeyV2, and the key
        /// set lifecycle follow.
        /// </summary>
        public DesData EV2ChangeKeySettings(DesData sendData)
        {
            return this.m_desDao.EV2ChangeKeySettings(sendData);
        }

        public DesData EV2GetKeySettings(DesData sendData)
        {
            return this.m_desDao.EV2GetKeySettings(sendData);
        }

        public DesData EV2GetKeyVersion(DesData sendData)
        {
            return this.m_desDao.EV2GetKeyVersion(sendData);
        }

        public DesData EV2ChangeKeyV2(DesData sendData)
        {
            return this.m_desDao.EV2ChangeKeyV2(sendData);
        }

        public DesData EV2ChangeKey(DesData sendData)
        {
            return this.m_desDao.EV2ChangeKey(sendData);
        }

        /// <summary>
        /// EV2InitKeySet, EV2FinalizeKeySet and EV2RollKeySet are separate forwards. The names
        /// suggest init, finalize and roll steps, but this class enforces no order among them.
        /// </summary>
        public DesData EV2InitKeySet(DesData sendData)
        {
            return this.m_desDao.EV2InitKeySet(sendData);
        }

        public DesData EV2FinalizeKeySet(DesData sendData)
        {
            return this.m_desDao.EV2FinalizeKeySet(sendData);
        }

        public DesData EV2RollKeySet(DesData sendData)
        {
            return this.m_desDao.EV2RollKeySet(sendData);
        }

        /// <summary>
        /// EV2 application listing, selection, deletion and creation, followed by the DAM helpers.
        /// </summary>
        public DesData EV2GetAppIDs(DesData sendData)
        {
            return this.m_desDao.EV2GetAppIDs(sendData);
        }

        public DesData EV2SelectApp(DesData sendData)
        {
            return this.m_desDao.EV2SelectApp(sendData);
        }

        public DesData EV2DeleteApp(DesData sendData)
        {
            return this.m_desDao.EV2DeleteApp(sendData);
        }

        public DesData EV2CreateApp(DesData sendData)
        {
            return this.m_desDao.EV2CreateApp(sendData);
        }

        /// <summary>
        /// EV2GenerateDAMENCKey, EV2GenerateDAMMAC and EV2SetConfGenerateDAMMAC return their
        /// generated values in the resulting DesData.
        /// </summary>
        public DesData EV2GenerateDAMENCKey(DesData sendData)
        {
            return this.m_desDao.EV2GenerateDAMENCKey(sendData);
        }

        public DesData EV2GenerateDAMMAC(DesData sendData)
        {
            return this.m_desDao.EV2GenerateDAMMAC(sendData);
        }

        public DesData EV2SetConfGenerateDAMMAC(DesData sendData)
        {
            return this.m_desDao.EV2SetConfGenerateDAMMAC(sendData);
        }

        /// <summary>
        /// Forwards to the DAO member with exactly this spelling. Renaming it on one side only
        /// would break the call at compile time.
        /// </summary>
        public DesData EV2CreateDegatedApp(DesData sendData)
        {
            return this.m_desDao.EV2CreateDegatedApp(sendData);
        }

        /// <summary>
        /// EV2GetDFNames, EV2DecryptReaderId and the EV2 utility get and set configuration methods
        /// are all public forwards.
        /// </summary>
        public DesData EV2GetDFNames(DesData sendData)
        {
            return this.m_desDao.EV2GetDFNames(sendData);
        }

        public DesData EV2DecryptReaderId(DesData sendData)
        {
            return this.m_desDao.EV2DecryptReaderId(sendData);
        }

        public DesData EV2UtilitiesSetConfig(DesData sendData)
        {
            return this.m_desDao.EV2UtilitiesSetConfig(sendData);
        }

        public DesData EV2UtilitiesGetConfig(DesData sendData)
        {
            return this.m_desDao.EV2UtilitiesGetConfig(sendData);
        }

        /// <summary>
        /// EV2ResetAuth and EV1ResetAuth sit side by side and go to distinct DAO members. Using the
        /// wrong generation's reset still reaches the DAO; nothing here checks which generation
        /// authenticated earlier.
        /// </summary>
        public DesData EV2ResetAuth(DesData sendData)
        {
            return this.m_desDao.EV2ResetAuth(sendData);
        }

        public DesData EV1ResetAuth(DesData sendData)
        {
            return this.m_desDao.EV1ResetAuth(sendData);
        }

        /// <summary>
        /// EV2 file settings, value, data and record operations follow, ending in commit, abort and
        /// reader id commit. As in the non-EV2 group, transaction completion needs an explicit
        /// EV2Commit or EV2Abort call from the caller.
        /// </summary>
        public DesData EV2ChangeFileSettings(DesData sendData)
        {
            return this.m_desDao.EV2ChangeFileSettings(sendData);
        }

        public DesData EV2GetValue(DesData sendData)
        {
            return this.m_desDao.EV2GetValue(sendData);
        }

        public DesData EV2ReadData(DesData sendData)
        {
            return this.m_desDao.EV2ReadData(sendData);
        }

        public DesData EV2WriteData(DesData sendData)
        {
            return this.m_desDao.EV2WriteData(sendData);
        }

        public DesData EV2Credit(DesData sendData)
        {
            return this.m_desDao.EV2Credit(sendData);
        }

        public DesData EV2Debit(DesData sendData)
        {
            return this.m_desDao.EV2Debit(sendData);
        }

        public DesData EV2LimitedCredit(DesData sendData)
        {
            return this.m_desDao.EV2LimitedCredit(sendData);
        }

        public DesData EV2ReadRecord(DesData sendData)
        {
            return this.m_desDao.EV2ReadRecord(sendData);
        }

        public DesData EV2WriteRecord(DesData sendData)
        {
            return this.m_desDao.EV2WriteRecord(sendData);
        }

        /// <summary>
        /// EV2UpdateRecord has no unprefixed counterpart among the plain Des methods above, though
        /// the Light family below also has an UpdateRecord.
        /// </summary>
        public DesData EV2UpdateRecord(DesData sendData)
        {
            return this.m_desDao.EV2UpdateRecord(sendData);
        }

        public DesData EV2ClearRecord(DesData sendData)
        {
            return this.m_desDao.EV2ClearRecord(sendData);
        }

        public DesData EV2Commit(DesData sendData)
        {
            return this.m_desDao.EV2Commit(sendData);
        }

        public DesData EV2Abort(DesData sendData)
        {
            return this.m_desDao.EV2Abort(sendData);
        }

        /// <summary>
        /// EV2CommitReaderId, EV2GetTMI and EV2CalculateTMV parallel the EV1 Mfp helpers of similar
        /// name, but they take DesData and go to m_desDao.
        /// </summary>
        public DesData EV2CommitReaderId(DesData sendData)
        {
            return this.m_desDao.EV2CommitReaderId(sendData);
        }

        public DesData EV2GetTMI(DesData sendData)
        {
            return this.m_desDao.EV2GetTMI(sendData);
        }

        public DesData EV2CalculateTMV(DesData sendData)
        {
            return this.m_desDao.EV2CalculateTMV(sendData);
        }

        /// <summary>
        /// The EV2 ISO group covers challenge, auth, external and internal auth, record read,
        /// update and append, binary read and update, and select file.
        /// </summary>
        public DesData EV2ISOGetChallenge(DesData sendData)
        {
            return this.m_desDao.EV2ISOGetChallenge(sendData);
        }

        public DesData EV2ISOAuth(DesData sendData)
        {
            return this.m_desDao.EV2ISOAuth(sendData);
        }

        public DesData EV2ISOExternalAuth(DesData sendData)
        {
            return this.m_desDao.EV2ISOExternalAuth(sendData);
        }

        public DesData EV2ISOInternalAuth(DesData sendData)
        {
            return this.m_desDao.EV2ISOInternalAuth(sendData);
        }

        public DesData EV2ISOReadRecords(DesData sendData)
        {
            return this.m_desDao.EV2ISOReadRecords(sendData);
        }

        public DesData EV2ISOUpdateRecord(DesData sendData)
        {
            return this.m_desDao.EV2ISOUpdateRecord(sendData);
        }

        public DesData EV2ISOAppendRecord(DesData sendData)
        {
            return this.m_desDao.EV2ISOAppendRecord(sendData);
        }

        public DesData EV2ISOReadBinary(DesData sendData)
        {
            return this.m_desDao.EV2ISOReadBinary(sendData);
        }

        public DesData EV2ISOUpdateBinary(DesData sendData)
        {
            return this.m_desDao.EV2ISOUpdateBinary(sendData);
        }

        public DesData EV2ISOSelectFile(DesData sendData)
        {
            return this.m_desDao.EV2ISOSelectFile(sendData);
        }

        /// <summary>
        /// EV2 file listing, deletion, settings and creation of each file type, including
        /// EV2CreateTranMacFile, which has no counterpart in the plain Des set above.
        /// </summary>
        public DesData EV2GetFileIDs(DesData sendData)
        {
            return this.m_desDao.EV2GetFileIDs(sendData);
        }

        public DesData EV2GetISOFileIDs(DesData sendData)
        {
            return this.m_desDao.EV2GetISOFileIDs(sendData);
        }

        public DesData EV2DeleteFile(DesData sendData)
        {
            return this.m_desDao.EV2DeleteFile(sendData);
        }

        public DesData EV2GetFileSettings(DesData sendData)
        {
            return this.m_desDao.EV2GetFileSettings(sendData);
        }

        public DesData EV2CreateStdDataFile(DesData sendData)
        {
            return this.m_desDao.EV2CreateStdDataFile(sendData);
        }

        public DesData EV2CreateBackupDataFile(DesData sendData)
        {
            return this.m_desDao.EV2CreateBackupDataFile(sendData);
        }

        public DesData EV2CreateLinearRecordFile(DesData sendData)
        {
            return this.m_desDao.EV2CreateLinearRecordFile(sendData);
        }

        public DesData EV2CreateCyclicRecordFile(DesData sendData)
        {
            return this.m_desDao.EV2CreateCyclicRecordFile(sendData);
        }

        public DesData EV2CreateValueFile(DesData sendData)
        {
            return this.m_desDao.EV2CreateValueFile(sendData);
        }

        /// <summary>
        /// EV2ActivateTMICol, EV2CreateTranMacFile, EV2GetCardUID, EV2SetConfiguration,
        /// EV2GetVersion, EV2FormatPICC and EV2FreeMem are all public.
        /// </summary>
        public DesData EV2ActivateTMICol(DesData sendData)
        {
            return this.m_desDao.EV2ActivateTMICol(sendData);
        }

        public DesData EV2CreateTranMacFile(DesData sendData)
        {
            return this.m_desDao.EV2CreateTranMacFile(sendData);
        }

        public DesData EV2GetCardUID(DesData sendData)
        {
            return this.m_desDao.EV2GetCardUID(sendData);
        }

        public DesData EV2SetConfiguration(DesData sendData)
        {
            return this.m_desDao.EV2SetConfiguration(sendData);
        }

        public DesData EV2GetVersion(DesData sendData)
        {
            return this.m_desDao.EV2GetVersion(sendData);
        }

        public DesData EV2FormatPICC(DesData sendData)
        {
            return this.m_desDao.EV2FormatPICC(sendData);
        }

        public DesData EV2FreeMem(DesData sendData)
        {
            return this.m_desDao.EV2FreeMem(sendData);
        }

        /// <summary>
        /// GetDelegatedInfo has no EV2 or Light prefix even though it sits among EV2 members. It
        /// still forwards to m_desDao under the same name.
        /// </summary>
        public DesData GetDelegatedInfo(DesData sendData)
        {
            return this.m_desDao.GetDelegatedInfo(sendData);
        }

        /// <summary>
        /// EV2 Vca proximity check, signature read and verify, and Vca ISO select, external auth
        /// and configuration.
        /// </summary>
        public DesData EV2VcaProximityCheck(DesData sendData)
        {
            return this.m_desDao.EV2VcaProximityCheck(sendData);
        }

        public DesData EV2ReadSignature(DesData sendData)
        {
            return this.m_desDao.EV2ReadSignature(sendData);
        }

        public DesData EV2VerifySignature(DesData sendData)
        {
            return this.m_desDao.EV2VerifySignature(sendData);
        }

        public DesData EV2VcaISOSelect(DesData sendData)
        {
            return this.m_desDao.EV2VcaISOSelect(sendData);
        }

        public DesData EV2VcaISOExternalAuth(DesData sendData)
        {
            return this.m_desDao.EV2VcaISOExternalAuth(sendData);
        }

        public DesData EV2VcaSetConf(DesData sendData)
        {
            return this.m_desDao.EV2VcaSetConf(sendData);
        }

        /// <summary>
        /// The Light family starts here. These are further DesData operations with a Light prefix,
        /// forwarded to Light-named DAO members: key, UID, file settings, data, value, record and
        /// transaction methods.
        /// </summary>
        public DesData LightGetKeyVer(DesData sendData)
        {
            return this.m_desDao.LightGetKeyVer(sendData);
        }

        public DesData LightChangeKey(DesData sendData)
        {
            return this.m_desDao.LightChangeKey(sendData);
        }

        public DesData LightGetCardUID(DesData sendData)
        {
            return this.m_desDao.LightGetCardUID(sendData);
        }

        public DesData LightGetFileSettings(DesData sendData)
        {
            return this.m_desDao.LightGetFileSettings(sendData);
        }

        public DesData LightWriteData(DesData sendData)
        {
            return this.m_desDao.LightWriteData(sendData);
        }

        public DesData LightReadData(DesData sendData)
        {
            return this.m_desDao.LightReadData(sendData);
        }

        public DesData LightGetValue(DesData sendData)
        {
            return this.m_desDao.LightGetValue(sendData);
        }

        public DesData LightCredit(DesData sendData)
        {
            return this.m_desDao.LightCredit(sendData);
        }

        public DesData LightDebit(DesData sendData)
        {
            return this.m_desDao.LightDebit(sendData);
        }

        public DesData LightLimitedCredit(DesData sendData)
        {
            return this.m_desDao.LightLimitedCredit(sendData);
        }

        public DesData LightReadRecord(DesData sendData)
        {
            return this.m_desDao.LightReadRecord(sendData);
        }

        public DesData LightWriteRecord(DesData sendData)
        {
            return this.m_desDao.LightWriteRecord(sendData);
        }

        public DesData LightUpdateRecord(DesData sendData)
        {
            return this.m_desDao.LightUpdateRecord(sendData);
        }

        public DesData LightClearRecord(DesData sendData)
        {
            return this.m_desDao.LightClearRecord(sendData);
        }

        /// <summary>
        /// LightCommit and LightAbort close Light transactions. Like their Des and EV2 peers, they
        /// run only when the caller calls them.
        /// </summary>
        public DesData LightCommit(DesData sendData)
        {
            return this.m_desDao.LightCommit(sendData);
        }

        public DesData LightAbort(DesData sendData)
        {
            return this.m_desDao.LightAbort(sendData);
        }

        public DesData LightChangeFileSettings(DesData sendData)
        {
            return this.m_desDao.LightChangeFileSettings(sendData);
        }

        public DesData LightGetFileIDs(DesData sendData)
        {
            return this.m_desDao.LightGetFileIDs(sendData);
        }

        public DesData LightGetISOFileIDs(DesData sendData)
        {
            return this.m_desDao.LightGetISOFileIDs(sendData);
        }

        public DesData LightDeleteFile(DesData sendData)
        {
            return this.m_desDao.LightDeleteFile(sendData);
        }

        public DesData LightGetVersion(DesData sendData)
        {
            return this.m_desDao.LightGetVersion(sendData);
        }

        public DesData LightSetConfiguration(DesData sendData)
        {
            return this.m_desDao.LightSetConfiguration(sendData);
        }

        /// <summary>
        /// Light ISO select, binary read and update, and record read, update and append, followed
        /// by the Light signature calls.
        /// </summary>
        public DesData LightISOSelectFile(DesData sendData)
        {
            return this.m_desDao.LightISOSelectFile(sendData);
        }

        public DesData LightISOReadBinary(DesData sendData)
        {
            return this.m_desDao.LightISOReadBinary(sendData);
        }

        public DesData LightISOUpdateBinary(DesData sendData)
        {
            return this.m_desDao.LightISOUpdateBinary(sendData);
        }

        public DesData LightISOReadRecords(DesData sendData)
        {
            return this.m_desDao.LightISOReadRecords(sendData);
        }

        public DesData LightISOUpdateRecord(DesData sendData)
        {
            return this.m_desDao.LightISOUpdateRecord(sendData);
        }

        public DesData LightISOAppendRecord(DesData sendData)
        {
            return this.m_desDao.LightISOAppendRecord(sendData);
        }

        public DesData LightReadSignature(DesData sendData)
        {
            return this.m_desDao.LightReadSignature(sendData);
        }

        public DesData LightVerifySignature(DesData sendData)
        {
            return this.m_desDao.LightVerifySignature(sendData);
        }

        /// <summary>
        /// The Light variant of the EV2 first-or-non-first authenticate goes to its own DAO member,
        /// separate from EV2First_OR_NonFirstAuthenticate above.
        /// </summary>
        public DesData EV2First_OR_NonFirstAuthenticateLight(DesData sendData)
        {
            return this.m_desDao.EV2First_OR_NonFirstAuthenticateLight(sendData);
        }

        /// <summary>
        /// LRPFirst_OR_NonFirstAuthenticate is the only LRP-prefixed member in the class. It takes
        /// DesData and forwards to m_desDao like the other authenticate calls.
        /// </summary>
        public DesData LRPFirst_OR_NonFirstAuthenticate(DesData sendData)
        {
            return this.m_desDao.LRPFirst_OR_NonFirstAuthenticate(sendData);
        }

        /// <summary>
        /// Light utility configuration, reset auth, reader id commit, TMI, TMV, tran MAC file,
        /// reader id decrypt and TMI collection complete the Des section.
        /// </summary>
        public DesData LightUtilitiesSetConfig(DesData sendData)
        {
            return this.m_desDao.LightUtilitiesSetConfig(sendData);
        }

        public DesData LightUtilitiesGetConfig(DesData sendData)
        {
            return this.m_desDao.LightUtilitiesGetConfig(sendData);
        }

        public DesData LightResetAuth(DesData sendData)
        {
            return this.m_desDao.LightResetAuth(sendData);
        }

        public DesData LightCommitReaderId(DesData sendData)
        {
            return this.m_desDao.LightCommitReaderId(sendData);
        }

        public DesData LightGetTMI(DesData sendData)
        {
            return this.m_desDao.LightGetTMI(sendData);
        }

        public DesData LightCalculateTMV(DesData sendData)
        {
            return this.m_desDao.LightCalculateTMV(sendData);
        }

        public DesData LightCreateTranMacFile(DesData sendData)
        {
            return this.m_desDao.LightCreateTranMacFile(sendData);
        }

        public DesData LightDecryptReaderId(DesData sendData)
        {
            return this.m_desDao.LightDecryptReaderId(sendData);
        }

        public DesData LightActivateTMICol(DesData sendData)
        {
            return this.m_desDao.LightActivateTMICol(sendData);
        }

        /// <summary>
        /// TypeB section. ITypeBDao contributes just CanExecuteCommands and one settings call here,
        /// both explicit, so callers need an ITypeBDao reference.
        /// </summary>
        bool ITypeBDao.CanExecuteCommands()
        {
            return this.m_typeBDao.CanExecuteCommands();
        }

        /// <summary>
        /// The explicit implementation must match the interface member's spelling exactly.
        /// Correcting the spelling here alone would stop the class from compiling.
        /// </summary>
        CardTypeBData ITypeBDao.ApplyPrtocolSettings(CardTypeBData sendData)
        {
            return this.m_typeBDao.ApplyPrtocolSettings(sendData);
        }

        /// <summary>
        /// ISO15693 section: CanExecuteCommands, StayQuiet and ActivateCard, all explicit.
        /// </summary>
        bool IISO15693Dao.CanExecuteCommands()
        {
            return this.m_ISO15693Dao.CanExecuteCommands();
        }

        /// <summary>
        /// StayQuiet has same-named members on IICodeDao and INtagi2cDao with different payload
        /// types. Because all three are explicit, the interface used for the call picks the DAO.
        /// </summary>
        ISO15693Data IISO15693Dao.StayQuiet(ISO15693Data sendData)
        {
            return this.m_ISO15693Dao.StayQuiet(sendData);
        }

        /// <summary>
        /// ActivateCard appears on five interfaces in this class, with ISO15693Data, EPCUIDData,
        /// IsoLayersData, ICodeData and Ntagi2cData payloads. Every copy is explicit, so
        /// service.ActivateCard(x) does not compile without a cast. For example,
        /// ((IICodeDao)service).ActivateCard(d) reaches m_ICodeDao.
        /// </summary>
        ISO15693Data IISO15693Dao.ActivateCard(ISO15693Data sendData)
        {
            return this.m_ISO15693Dao.ActivateCard(sendData);
        }

        /// <summary>
        /// EPCUID section, with CanExecuteCommands, ActivateCard, BeginRound and CloseSlot all
        /// explicit.
        /// </summary>
        bool IEPCUIDDao.CanExecuteCommands()
        {
            return this.m_EPCUIDDao.CanExecuteCommands();
        }

        EPCUIDData IEPCUIDDao.ActivateCard(EPCUIDData sendData)
        {
            return this.m_EPCUIDDao.ActivateCard(sendData);
        }

        /// <summary>
        /// BeginRound and CloseSlot are separate forwards. This class does not count open rounds or
        /// slots, so extra CloseSlot calls reach the DAO unchanged.
        /// </summary>
        EPCUIDData IEPCUIDDao.BeginRound(EPCUIDData sendData)
        {
            return this.m_EPCUIDDao.BeginRound(sendData);
        }

        EPCUIDData IEPCUIDDao.CloseSlot(EPCUIDData sendData)
        {
            return this.m_EPCUIDDao.CloseSlot(sendData);
        }

        /// <summary>
        /// IsoLayers section. Most members are explicit; only ActivateCardL3 is public.
        /// </summary>
        bool IIsoLayersDao.CanExecuteCommands()
        {
            return this.m_IsoLayersDao.CanExecuteCommands();
        }

        /// <summary>
        /// RequestA, Anticollsion, Select, ActivateIdle, HaltA and WakeupA use IsoLayersData here
        /// and go to m_IsoLayersDao. This keeps them apart from the same-named IMfcDao members,
        /// which go to m_mfcDao.
        /// </summary>
        IsoLayersData IIsoLayersDao.RequestA(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.RequestA(sendData);
        }

        IsoLayersData IIsoLayersDao.Anticollsion(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.Anticollsion(sendData);
        }

        IsoLayersData IIsoLayersDao.Select(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.Select(sendData);
        }

        IsoLayersData IIsoLayersDao.ActivateIdle(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.ActivateIdle(sendData);
        }

        IsoLayersData IIsoLayersDao.HaltA(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.HaltA(sendData);
        }

        IsoLayersData IIsoLayersDao.WakeupA(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.WakeupA(sendData);
        }

        /// <summary>
        /// ExchangeL3, RATS and PPS are separate forwards. A caller performing a full activation
        /// would need to invoke them in whatever order the DAO expects, since this class does not
        /// sequence them.
        /// </summary>
        IsoLayersData IIsoLayersDao.ExchangeL3(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.ExchangeL3(sendData);
        }

        IsoLayersData IIsoLayersDao.RATS(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.RATS(sendData);
        }

        IsoLayersData IIsoLayersDao.PPS(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.PPS(sendData);
        }

        /// <summary>
        /// The only public IsoLayers member, so it can be called on the service without a cast. The
        /// broader explicit ActivateCard just below needs an IIsoLayersDao reference.
        /// </summary>
        public IsoLayersData ActivateCardL3(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.ActivateCardL3(sendData);
        }

        IsoLayersData IIsoLayersDao.ActivateCard(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.ActivateCard(sendData);
        }

        /// <summary>
        /// Deselect and ExchangeL4 are separate members for the layer-4 side. ISO15693_Exchange and
        /// SetConfig follow, also explicit.
        /// </summary>
        IsoLayersData IIsoLayersDao.Deselect(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.Deselect(sendData);
        }

        IsoLayersData IIsoLayersDao.ExchangeL4(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.ExchangeL4(sendData);
        }

        IsoLayersData IIsoLayersDao.ISO15693_Exchange(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.ISO15693_Exchange(sendData);
        }

        IsoLayersData IIsoLayersDao.SetConfig(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.SetConfig(sendData);
        }

        /// <summary>
        /// GetProtocolParams and SetProtocol also exist on IMfpDao. Because both pairs are
        /// explicit, an IIsoLayersDao reference reaches m_IsoLayersDao and an IMfpDao reference
        /// reaches m_mfpDao.
        /// </summary>
        IsoLayersData IIsoLayersDao.GetProtocolParams(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.GetProtocolParams(sendData);
        }

        IsoLayersData IIsoLayersDao.SetProtocol(IsoLayersData sendData)
        {
            return this.m_IsoLayersDao.SetProtocol(sendData);
        }

        /// <summary>
        /// ICode section. Every ICode member is an explicit IICodeDao implementation.
        /// </summary>
        bool IICodeDao.CanExecuteCommands()
        {
            return this.m_ICodeDao.CanExecuteCommands();
        }

        /// <summary>
        /// ActivateCard, Inventory, ResetToReady, StayQuiet, ISO15693_Exchange, StayQuietPersistent
        /// and Select. The same names and order appear again on INtagi2cDao with Ntagi2cData.
        /// </summary>
        ICodeData IICodeDao.ActivateCard(ICodeData sendData)
        {
            return this.m_ICodeDao.ActivateCard(sendData);
        }

        ICodeData IICodeDao.Inventory(ICodeData sendData)
        {
            return this.m_ICodeDao.Inventory(sendData);
        }

        ICodeData IICodeDao.ResetToReady(ICodeData sendData)
        {
            return this.m_ICodeDao.ResetToReady(sendData);
        }

        ICodeData IICodeDao.StayQuiet(ICodeData sendData)
        {
            return this.m_ICodeDao.StayQuiet(sendData);
        }

        ICodeData IICodeDao.ISO15693_Exchange(ICodeData sendData)
        {
            return this.m_ICodeDao.ISO15693_Exchange(sendData);
        }

        ICodeData IICodeDao.StayQuietPersistent(ICodeData sendData)
        {
            return this.m_ICodeDao.StayQuietPersistent(sendData);
        }

        ICodeData IICodeDao.Select(ICodeData sendData)
        {
            return this.m_ICodeDao.Select(sendData);
        }

        /// <summary>
        /// SetConfig, GetConfig, ALSetConfig, ALGetConfig and the serial number pair. Getters and
        /// setters are distinct DAO calls, so a set is not verified by an automatic get.
        /// </summary>
        ICodeData IICodeDao.SetConfig(ICodeData sendData)
        {
            return this.m_ICodeDao.SetConfig(sendData);
        }

        ICodeData IICodeDao.GetConfig(ICodeData sendData)
        {
            return this.m_ICodeDao.GetConfig(sendData);
        }

        ICodeData IICodeDao.ALSetConfig(ICodeData sendData)
        {
            return this.m_ICodeDao.ALSetConfig(sendData);
        }

        ICodeData IICodeDao.ALGetConfig(ICodeData sendData)
        {
            return this.m_ICodeDao.ALGetConfig(sendData);
        }

        ICodeData IICodeDao.SetSerialNo(ICodeData sendData)
        {
            return this.m_ICodeDao.SetSerialNo(sendData);
        }

        ICodeData IICodeDao.GetSerialNo(ICodeData sendData)
        {
            return this.m_ICodeDao.GetSerialNo(sendData);
        }

        /// <summary>
        /// Six inventory read variants, covering plain, fast, page and extended forms, each map to
        /// their own DAO member.
        /// </summary>
        ICodeData IICodeDao.InventoryRead(ICodeData sendData)
        {
            return this.m_ICodeDao.InventoryRead(sendData);
        }

        ICodeData IICodeDao.FastInventoryRead(ICodeData sendData)
        {
            return this.m_ICodeDao.FastInventoryRead(sendData);
        }

        ICodeData IICodeDao.InventoryPageRead(ICodeData sendData)
        {
            return this.m_ICodeDao.InventoryPageRead(sendData);
        }

        ICodeData IICodeDao.FastInventoryPageRead(ICodeData sendData)
        {
            return this.m_ICodeDao.FastInventoryPageRead(sendData);
        }

        ICodeData IICodeDao.FastInventoryReadExtended(ICodeData sendData)
        {
            return this.m_ICodeDao.FastInventoryReadExtended(sendData);
        }

        ICodeData IICodeDao.InventoryReadExtended(ICodeData sendData)
        {
            return this.m_ICodeDao.InventoryReadExtended(sendData);
        }

        /// <summary>
        /// ReadBlock, ReadMultipleBlock, WriteBlock and LockBlock. Block indices and counts live in
        /// ICodeData and are not range-checked at this level.
        /// </summary>
        ICodeData IICodeDao.ReadBlock(ICodeData sendData)
        {
            return this.m_ICodeDao.ReadBlock(sendData);
        }

        ICodeData IICodeDao.ReadMultipleBlock(ICodeData sendData)
        {
            return this.m_ICodeDao.ReadMultipleBlock(sendData);
        }

        ICodeData IICodeDao.WriteBlock(ICodeData sendData)
        {
            return this.m_ICodeDao.WriteBlock(sendData);
        }

        ICodeData IICodeDao.LockBlock(ICodeData sendData)
        {
            return this.m_ICodeDao.LockBlock(sendData);
        }

        /// <summary>
        /// AFI and DSFID write and lock pairs. A lock call is forwarded regardless of whether a
        /// write preceded it.
        /// </summary>
        ICodeData IICodeDao.WriteAFI(ICodeData sendData)
        {
            return this.m_ICodeDao.WriteAFI(sendData);
        }

        ICodeData IICodeDao.LockAFI(ICodeData sendData)
        {
            return this.m_ICodeDao.LockAFI(sendData);
        }

        ICodeData IICodeDao.WriteDSFID(ICodeData sendData)
        {
            return this.m_ICodeDao.WriteDSFID(sendData);
        }

        ICodeData IICodeDao.LockDSFID(ICodeData sendData)
        {
            return this.m_ICodeDao.LockDSFID(sendData);
        }

        /// <summary>
        /// EAS set, reset, lock, id write and alarm are separate forwards.
        /// </summary>
        ICodeData IICodeDao.SetEAS(ICodeData sendData)
        {
            return this.m_ICodeDao.SetEAS(sendData);
        }

        ICodeData IICodeDao.ReSetEAS(ICodeData sendData)
        {
            return this.m_ICodeDao.ReSetEAS(sendData);
        }

        ICodeData IICodeDao.LockEAS(ICodeData sendData)
        {
            return this.m_ICodeDao.LockEAS(sendData);
        }

        ICodeData IICodeDao.WriteEASID(ICodeData sendData)
        {
            return this.m_ICodeDao.WriteEASID(sendData);
        }

        ICodeData IICodeDao.EASAlarm(ICodeData sendData)
        {
            return this.m_ICodeDao.EASAlarm(sendData);
        }

        /// <summary>
        /// System information and the two block status queries return whatever ICodeData the DAO
        /// builds.
        /// </summary>
        ICodeData IICodeDao.GetSystemInformation(ICodeData sendData)
        {
            return this.m_ICodeDao.GetSystemInformation(sendData);
        }

        ICodeData IICodeDao.GetMultiBlockSecurityStatus(ICodeData sendData)
        {
            return this.m_ICodeDao.GetMultiBlockSecurityStatus(sendData);
        }

        ICodeData IICodeDao.GetMultipleBlockProtStatus(ICodeData sendData)
        {
            return this.m_ICodeDao.GetMultipleBlockProtStatus(sendData);
        }

        /// <summary>
        /// GetRandomNumber is separate from SetPassword. This class does not pass the random value
        /// into the password call; the caller must carry it across in ICodeData if the DAO needs
        /// it.
        /// </summary>
        ICodeData IICodeDao.GetRandomNumber(ICodeData sendData)
        {
            return this.m_ICodeDao.GetRandomNumber(sendData);
        }

        ICodeData IICodeDao.SetPassword(ICodeData sendData)
        {
            return this.m_ICodeDao.SetPassword(sendData);
        }

        /// <summary>
        /// WritePassword, LockPassword, ProtectPage, LockPageProtection, SLIX2_64BitProtection,
        /// PasswordProtect and EnablePrivacy are all forwarded with no confirmation step.
        /// </summary>
        ICodeData IICodeDao.WritePassword(ICodeData sendData)
        {
            return this.m_ICodeDao.WritePassword(sendData);
        }

        ICodeData IICodeDao.LockPassword(ICodeData sendData)
        {
            return this.m_ICodeDao.LockPassword(sendData);
        }

        ICodeData IICodeDao.ProtectPage(ICodeData sendData)
        {
            return this.m_ICodeDao.ProtectPage(sendData);
        }

        ICodeData IICodeDao.LockPageProtection(ICodeData sendData)
        {
            return this.m_ICodeDao.LockPageProtection(sendData);
        }

        ICodeData IICodeDao.SLIX2_64BitProtection(ICodeData sendData)
        {
            return this.m_ICodeDao.SLIX2_64BitProtection(sendData);
        }

        ICodeData IICodeDao.PasswordProtect(ICodeData sendData)
        {
            return this.m_ICodeDao.PasswordProtect(sendData);
        }

        ICodeData IICodeDao.EnablePrivacy(ICodeData sendData)
        {
            return this.m_ICodeDao.EnablePrivacy(sendData);
        }

        /// <summary>
        /// Destroy is forwarded like any other call, with no extra guard in this class.
        /// </summary>
        ICodeData IICodeDao.Destroy(ICodeData sendData)
        {
            return this.m_ICodeDao.Destroy(sendData);
        }

        /// <summary>
        /// GetNXPSystemInformation, ReadSignature and ValidationCheck return the DAO's ICodeData
        /// unchanged.
        /// </summary>
        ICodeData IICodeDao.GetNXPSystemInformation(ICodeData sendData)
        {
            return this.m_ICodeDao.GetNXPSystemInformation(sendData);
        }

        ICodeData IICodeDao.ReadSignature(ICodeData sendData)
        {
            return this.m_ICodeDao.ReadSignature(sendData);
        }

        ICodeData IICodeDao.ValidationCheck(ICodeData sendData)
        {
            return this.m_ICodeDao.ValidationCheck(sendData);
        }

        /// <summary>
        /// AuthenticateTAM1, AuthenticateMAM and Challenge are independent calls, and no challenge
        /// value is held between them here.
        /// </summary>
        ICodeData IICodeDao.AuthenticateTAM1(ICodeData sendData)
        {
            return this.m_ICodeDao.AuthenticateTAM1(sendData);
        }

        ICodeData IICodeDao.AuthenticateMAM(ICodeData sendData)
        {
            return this.m_ICodeDao.AuthenticateMAM(sendData);
        }

        ICodeData IICodeDao.Challenge(ICodeData sendData)
        {
            return this.m_ICodeDao.Challenge(sendData);
        }

        /// <summary>
        /// Read_Buffer, Read_Config, Write_Config and PickRandomID finish the ICode section.
        /// </summary>
        ICodeData IICodeDao.Read_Buffer(ICodeData sendData)
        {
            return this.m_ICodeDao.Read_Buffer(sendData);
        }

        ICodeData IICodeDao.Read_Config(ICodeData sendData)
        {
            return this.m_ICodeDao.Read_Config(sendData);
        }

        ICodeData IICodeDao.Write_Config(ICodeData sendData)
        {
            return this.m_ICodeDao.Write_Config(sendData);
        }

        ICodeData IICodeDao.PickRandomID(ICodeData sendData)
        {
            return this.m_ICodeDao.PickRandomID(sendData);
        }

        /// <summary>
        /// Ntagi2c section. The first batch of members, Ultralight and the NTAG413/424 DNA set, is
        /// public. From ActivateCard onward the members are explicit INtagi2cDao implementations.
        /// </summary>
        bool INtagi2cDao.CanExecuteCommands()
        {
            return this.m_Ntagi2cDao.CanExecuteCommands();
        }

        /// <summary>
        /// Overload of Authenticate(UlcData). Passing an Ntagi2cData selects this one and routes to
        /// m_Ntagi2cDao.
        /// </summary>
        public Ntagi2cData Authenticate(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.Authenticate(sendData);
        }

        /// <summary>
        /// UltralightRead and UltralightWrite overloads for Ntagi2cData. UltralightFastWrite has no
        /// UlcData counterpart, so it resolves to this single method.
        /// </summary>
        public Ntagi2cData UltralightRead(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightRead(sendData);
        }

        public Ntagi2cData UltralightWrite(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightWrite(sendData);
        }

        public Ntagi2cData UltralightFastWrite(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightFastWrite(sendData);
        }

        /// <summary>
        /// WriteComp, PasswdAuth, IncrementCntr, ReadCntr, NTAGReadCntr, CheckTearingEvent and
        /// GetVersion repeat the Ulc names with Ntagi2cData. The argument type alone decides which
        /// DAO answers.
        /// </summary>
        public Ntagi2cData UltralightWriteComp(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightWriteComp(sendData);
        }

        public Ntagi2cData UltralightPasswdAuth(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightPasswdAuth(sendData);
        }

        public Ntagi2cData UltralightIncrementCntr(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightIncrementCntr(sendData);
        }

        public Ntagi2cData UltralightReadCntr(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightReadCntr(sendData);
        }

        public Ntagi2cData NTAGReadCntr(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAGReadCntr(sendData);
        }

        public Ntagi2cData UltralightCheckTearingEvent(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightCheckTearingEvent(sendData);
        }

        public Ntagi2cData UltralightGetVersion(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightGetVersion(sendData);
        }

        /// <summary>
        /// UltralightSectorSelect exists only here, not on the Ulc side.
        /// </summary>
        public Ntagi2cData UltralightSectorSelect(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightSectorSelect(sendData);
        }

        /// <summary>
        /// UltralightFastRead and UltralightReadSignature are Ntagi2cData overloads of the Ulc
        /// methods with the same names.
        /// </summary>
        public Ntagi2cData UltralightFastRead(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightFastRead(sendData);
        }

        public Ntagi2cData UltralightReadSignature(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightReadSignature(sendData);
        }

        /// <summary>
        /// NTAG213TTReadTTStatus is a standalone Ntagi2c method with no overload elsewhere in the
        /// class.
        /// </summary>
        public Ntagi2cData NTAG213TTReadTTStatus(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG213TTReadTTStatus(sendData);
        }

        /// <summary>
        /// UltralightVerifySignature overloads the Ulc version. UltralightWriteSignature and
        /// UltralightLockSignature exist only for Ntagi2cData; the Ulc side has NANO-named
        /// equivalents instead.
        /// </summary>
        public Ntagi2cData UltralightVerifySignature(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightVerifySignature(sendData);
        }

        public Ntagi2cData UltralightWriteSignature(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightWriteSignature(sendData);
        }

        public Ntagi2cData UltralightLockSignature(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.UltralightLockSignature(sendData);
        }

        /// <summary>
        /// NTAG413DNA methods cover authenticate, version, key change and key version, signature,
        /// ISO select and binary read and update, data read and write, file settings and counters,
        /// configuration, and SDM MAC calculation.
        /// </summary>
        public Ntagi2cData NTAG413DNAEV2First_OR_NonFirstAuthenticate(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAEV2First_OR_NonFirstAuthenticate(sendData);
        }

        public Ntagi2cData NTAG413DNAGetVersion(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAGetVersion(sendData);
        }

        public Ntagi2cData NTAG413DNAChangeKey(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAChangeKey(sendData);
        }

        public Ntagi2cData NTAG413DNAReadSignature(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAReadSignature(sendData);
        }

        public Ntagi2cData NTAG413DNAGetKeyVersion(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAGetKeyVersion(sendData);
        }

        public Ntagi2cData NTAG413DNAISOSelect(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAISOSelect(sendData);
        }

        public Ntagi2cData NTAG413DNAISOReadBinary(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAISOReadBinary(sendData);
        }

        public Ntagi2cData NTAG413DNAISOUpdateBinary(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAISOUpdateBinary(sendData);
        }

        public Ntagi2cData NTAG413DNAReadData(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAReadData(sendData);
        }

        public Ntagi2cData NTAG413DNAWriteData(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAWriteData(sendData);
        }

        public Ntagi2cData NTAG413DNAGetFileSettings(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAGetFileSettings(sendData);
        }

        public Ntagi2cData NTAG413DNAGetFileCounters(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAGetFileCounters(sendData);
        }

        public Ntagi2cData NTAG413DNAChangeFileSettings(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNAChangeFileSettings(sendData);
        }

        public Ntagi2cData NTAG413DNASetConfiguration(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNASetConfiguration(sendData);
        }

        /// <summary>
        /// NTAG413DNACalculateMACSDM returns its computed MAC inside the Ntagi2cData from the DAO.
        /// No copy is kept here.
        /// </summary>
        public Ntagi2cData NTAG413DNACalculateMACSDM(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG413DNACalculateMACSDM(sendData);
        }

        /// <summary>
        /// The NTAG424DNA set matches the 413 names and adds GetCardUID, GetTTStatus and two SDM
        /// decryption calls. Each goes to its own DAO member.
        /// </summary>
        public Ntagi2cData NTAG424DNAEV2First_OR_NonFirstAuthenticate(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAEV2First_OR_NonFirstAuthenticate(sendData);
        }

        public Ntagi2cData NTAG424DNAGetVersion(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAGetVersion(sendData);
        }

        public Ntagi2cData NTAG424DNAChangeKey(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAChangeKey(sendData);
        }

        public Ntagi2cData NTAG424DNAReadSignature(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAReadSignature(sendData);
        }

        public Ntagi2cData NTAG424DNAGetKeyVersion(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAGetKeyVersion(sendData);
        }

        public Ntagi2cData NTAG424DNAISOSelect(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAISOSelect(sendData);
        }

        public Ntagi2cData NTAG424DNAISOReadBinary(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAISOReadBinary(sendData);
        }

        public Ntagi2cData NTAG424DNAISOUpdateBinary(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAISOUpdateBinary(sendData);
        }

        public Ntagi2cData NTAG424DNAReadData(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAReadData(sendData);
        }

        public Ntagi2cData NTAG424DNAWriteData(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAWriteData(sendData);
        }

        public Ntagi2cData NTAG424DNAGetFileSettings(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAGetFileSettings(sendData);
        }

        public Ntagi2cData NTAG424DNAGetFileCounters(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAGetFileCounters(sendData);
        }

        public Ntagi2cData NTAG424DNAChangeFileSettings(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAChangeFileSettings(sendData);
        }

        public Ntagi2cData NTAG424DNASetConfiguration(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNASetConfiguration(sendData);
        }

        public Ntagi2cData NTAG424DNAGetCardUID(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAGetCardUID(sendData);
        }

        public Ntagi2cData NTAG424DNAGetTTStatus(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNAGetTTStatus(sendData);
        }

        public Ntagi2cData NTAG424DNACalculateMACSDM(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNACalculateMACSDM(sendData);
        }

        /// <summary>
        /// NTAG424DNADecryptSDMPICCData and NTAG424DNADecryptSDMENCData are separate decryption
        /// paths. The input ciphertext and the result both travel in Ntagi2cData, untouched by this
        /// class.
        /// </summary>
        public Ntagi2cData NTAG424DNADecryptSDMPICCData(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNADecryptSDMPICCData(sendData);
        }

        public Ntagi2cData NTAG424DNADecryptSDMENCData(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.NTAG424DNADecryptSDMENCData(sendData);
        }

        /// <summary>
        /// From here on, every Ntagi2c member is explicit. These repeat the ICode-style names with
        /// Ntagi2cData, so ((INtagi2cDao)service).ReadBlock(d) reaches m_Ntagi2cDao while the ICode
        /// cast reaches m_ICodeDao.
        /// </summary>
        Ntagi2cData INtagi2cDao.ActivateCard(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ActivateCard(sendData);
        }

        Ntagi2cData INtagi2cDao.Inventory(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.Inventory(sendData);
        }

        /// <summary>
        /// ResetToReady, StayQuiet, ISO15693_Exchange, StayQuietPersistent, Select and the
        /// configuration and serial number pairs, as on the ICode side.
        /// </summary>
        Ntagi2cData INtagi2cDao.ResetToReady(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ResetToReady(sendData);
        }

        Ntagi2cData INtagi2cDao.StayQuiet(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.StayQuiet(sendData);
        }

        Ntagi2cData INtagi2cDao.ISO15693_Exchange(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ISO15693_Exchange(sendData);
        }

        Ntagi2cData INtagi2cDao.StayQuietPersistent(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.StayQuietPersistent(sendData);
        }

        Ntagi2cData INtagi2cDao.Select(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.Select(sendData);
        }

        Ntagi2cData INtagi2cDao.SetConfig(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.SetConfig(sendData);
        }

        Ntagi2cData INtagi2cDao.GetConfig(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.GetConfig(sendData);
        }

        Ntagi2cData INtagi2cDao.ALSetConfig(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ALSetConfig(sendData);
        }

        Ntagi2cData INtagi2cDao.ALGetConfig(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ALGetConfig(sendData);
        }

        Ntagi2cData INtagi2cDao.SetSerialNo(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.SetSerialNo(sendData);
        }

        Ntagi2cData INtagi2cDao.GetSerialNo(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.GetSerialNo(sendData);
        }

        /// <summary>
        /// The inventory read variants for Ntagi2cData follow the same split into plain, fast, page
        /// and extended forms.
        /// </summary>
        Ntagi2cData INtagi2cDao.InventoryRead(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.InventoryRead(sendData);
        }

        Ntagi2cData INtagi2cDao.FastInventoryRead(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.FastInventoryRead(sendData);
        }

        Ntagi2cData INtagi2cDao.InventoryPageRead(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.InventoryPageRead(sendData);
        }

        Ntagi2cData INtagi2cDao.FastInventoryPageRead(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.FastInventoryPageRead(sendData);
        }

        Ntagi2cData INtagi2cDao.FastInventoryReadExtended(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.FastInventoryReadExtended(sendData);
        }

        Ntagi2cData INtagi2cDao.InventoryReadExtended(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.InventoryReadExtended(sendData);
        }

        /// <summary>
        /// Block read, write and lock, the AFI, DSFID and EAS families, system information and
        /// status queries repeat the ICode list in the same order.
        /// </summary>
        Ntagi2cData INtagi2cDao.ReadBlock(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ReadBlock(sendData);
        }

        Ntagi2cData INtagi2cDao.ReadMultipleBlock(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ReadMultipleBlock(sendData);
        }

        Ntagi2cData INtagi2cDao.WriteBlock(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.WriteBlock(sendData);
        }

        Ntagi2cData INtagi2cDao.LockBlock(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.LockBlock(sendData);
        }

        Ntagi2cData INtagi2cDao.WriteAFI(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.WriteAFI(sendData);
        }

        Ntagi2cData INtagi2cDao.LockAFI(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.LockAFI(sendData);
        }

        Ntagi2cData INtagi2cDao.WriteDSFID(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.WriteDSFID(sendData);
        }

        Ntagi2cData INtagi2cDao.LockDSFID(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.LockDSFID(sendData);
        }

        Ntagi2cData INtagi2cDao.SetEAS(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.SetEAS(sendData);
        }

        Ntagi2cData INtagi2cDao.ReSetEAS(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ReSetEAS(sendData);
        }

        Ntagi2cData INtagi2cDao.LockEAS(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.LockEAS(sendData);
        }

        Ntagi2cData INtagi2cDao.WriteEASID(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.WriteEASID(sendData);
        }

        Ntagi2cData INtagi2cDao.EASAlarm(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.EASAlarm(sendData);
        }

        Ntagi2cData INtagi2cDao.GetSystemInformation(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.GetSystemInformation(sendData);
        }

        Ntagi2cData INtagi2cDao.GetMultiBlockSecurityStatus(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.GetMultiBlockSecurityStatus(sendData);
        }

        Ntagi2cData INtagi2cDao.GetMultipleBlockProtStatus(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.GetMultipleBlockProtStatus(sendData);
        }

        /// <summary>
        /// Password, page protection, privacy, Destroy, NXP system information, signature,
        /// validation, TAM1 and MAM authentication, challenge, buffer and config access, and
        /// PickRandomID complete the list shared with ICode.
        /// </summary>
        Ntagi2cData INtagi2cDao.GetRandomNumber(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.GetRandomNumber(sendData);
        }

        Ntagi2cData INtagi2cDao.SetPassword(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.SetPassword(sendData);
        }

        Ntagi2cData INtagi2cDao.WritePassword(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.WritePassword(sendData);
        }

        Ntagi2cData INtagi2cDao.LockPassword(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.LockPassword(sendData);
        }

        Ntagi2cData INtagi2cDao.ProtectPage(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ProtectPage(sendData);
        }

        Ntagi2cData INtagi2cDao.LockPageProtection(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.LockPageProtection(sendData);
        }

        Ntagi2cData INtagi2cDao.SLIX2_64BitProtection(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.SLIX2_64BitProtection(sendData);
        }

        Ntagi2cData INtagi2cDao.PasswordProtect(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.PasswordProtect(sendData);
        }

        Ntagi2cData INtagi2cDao.EnablePrivacy(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.EnablePrivacy(sendData);
        }

        Ntagi2cData INtagi2cDao.Destroy(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.Destroy(sendData);
        }

        Ntagi2cData INtagi2cDao.GetNXPSystemInformation(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.GetNXPSystemInformation(sendData);
        }

        Ntagi2cData INtagi2cDao.ReadSignature(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ReadSignature(sendData);
        }

        Ntagi2cData INtagi2cDao.ValidationCheck(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ValidationCheck(sendData);
        }

        Ntagi2cData INtagi2cDao.AuthenticateTAM1(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.AuthenticateTAM1(sendData);
        }

        Ntagi2cData INtagi2cDao.AuthenticateMAM(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.AuthenticateMAM(sendData);
        }

        Ntagi2cData INtagi2cDao.Challenge(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.Challenge(sendData);
        }

        Ntagi2cData INtagi2cDao.Read_Buffer(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.Read_Buffer(sendData);
        }

        Ntagi2cData INtagi2cDao.Read_Config(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.Read_Config(sendData);
        }

        Ntagi2cData INtagi2cDao.Write_Config(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.Write_Config(sendData);
        }

        Ntagi2cData INtagi2cDao.PickRandomID(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.PickRandomID(sendData);
        }

        /// <summary>
        /// Parameter_Request and Parameter_Select exist only on INtagi2cDao. They go out as two
        /// independent calls with no negotiated result kept between them.
        /// </summary>
        Ntagi2cData INtagi2cDao.Parameter_Request(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.Parameter_Request(sendData);
        }

        Ntagi2cData INtagi2cDao.Parameter_Select(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.Parameter_Select(sendData);
        }

        /// <summary>
        /// The Extended block operations cover fast read, system information, security status,
        /// lock, and single and multiple block read and write. They are separate DAO members from
        /// their non-extended peers, so address width is chosen by the method name.
        /// </summary>
        Ntagi2cData INtagi2cDao.ExtendedFastRead(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ExtendedFastRead(sendData);
        }

        Ntagi2cData INtagi2cDao.ExtendedGetSystemInformation(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ExtendedGetSystemInformation(sendData);
        }

        Ntagi2cData INtagi2cDao.ExtendedGetMultiBlockSecurityStatus(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ExtendedGetMultiBlockSecurityStatus(sendData);
        }

        Ntagi2cData INtagi2cDao.ExtendedLockBlock(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ExtendedLockBlock(sendData);
        }

        Ntagi2cData INtagi2cDao.ExtendedWriteSingleBlock(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ExtendedWriteSingleBlock(sendData);
        }

        /// <summary>
        /// WriteSRAM and ReadSRAM, and WriteI2C and ReadI2C, are separate forwards. This class does
        /// not pair a write with the following read.
        /// </summary>
        Ntagi2cData INtagi2cDao.WriteSRAM(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.WriteSRAM(sendData);
        }

        Ntagi2cData INtagi2cDao.WriteI2C(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.WriteI2C(sendData);
        }

        Ntagi2cData INtagi2cDao.ExtendedReadMultipleBlock(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ExtendedReadMultipleBlock(sendData);
        }

        Ntagi2cData INtagi2cDao.ExtendedReadSingleBlock(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ExtendedReadSingleBlock(sendData);
        }

        Ntagi2cData INtagi2cDao.ReadI2C(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ReadI2C(sendData);
        }

        Ntagi2cData INtagi2cDao.ReadSRAM(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.ReadSRAM(sendData);
        }

        /// <summary>
        /// FastRead here is explicit. It is distinct from the public
        /// UltralightFastRead(Ntagi2cData), even though both go to m_Ntagi2cDao.
        /// </summary>
        Ntagi2cData INtagi2cDao.FastRead(Ntagi2cData sendData)
        {
            return this.m_Ntagi2cDao.FastRead(sendData);
        }

        /// <summary>
        /// IIdentityDao contributes only this readiness check in the class, and it asks
        /// m_IdentityDao alone.
        /// </summary>
        bool IIdentityDao.CanExecuteCommands()
        {
            return this.m_IdentityDao.CanExecuteCommands();
        }
    }
}
