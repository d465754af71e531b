/*
 * Declares the contracts the service uses to reach readers and cards; none holds state or code of
 * its own. Three reader-stack interfaces open and close a reader and its card, and one of them
 * also lists readers. Nine data-access interfaces each start with CanExecuteCommands, then expose
 * one method per card command, which takes a data object and returns a result of that same type.
 * No interface fixes a call order, so any sequencing rules belong to the implementing classes. A
 * class implementing several of these interfaces can satisfy every CanExecuteCommands with one
 * public method, because the signatures are identical.
 */
namespace ActionService {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The interface for a card contacted and a conatctless stack, whose transparent protocol adheres to ARP
    ///  ref. Partial_Unified_Reader_Programming_v3.0_21012009.pdf 
    /// </summary>
    public interface IContactAndContactLessReaderStack {
        /// <summary>
        /// Open a connection with a contactAndContactLessReader, activate both card
        /// </summary>
        KeyValuePair<RwdData, RwdData> OpenReader(KeyValuePair<RwdData, RwdData> data);

        /// <summary>
        /// close connection with a contactAndContactLessReader, deactivate both cards.
        /// </summary>
        KeyValuePair<RwdData, RwdData> CloseReader(KeyValuePair<RwdData, RwdData> data);
    }


    /// <summary>
    /// The interface for a card based reader stack. The transparent protocol 
    /// for a stack should adhere to ARP ref. Partial_Unified_Reader_Programming_v3.0_21012009.pdf
    /// </summary>
    public interface IContactBasedReaderStack {
        /// <summary>
        /// Open a connection with a contactbased Reader, activate the card
        /// </summary>
        TData OpenReader<TData>(TData data) where TData : class;

        /// <summary>
        /// close connection with a contactbased Reader, deactivate the card.
        /// </summary>
        TData CloseReader<TData>(TData data) where TData : class;
    }


    /// <summary>
    /// Every command here takes and returns DesData. The base, EV2 and Light variants of one
    /// operation (for example ReadData, EV2ReadData and LightReadData) therefore share one
    /// signature, and the compiler cannot catch a call to the wrong variant; only the name prefix
    /// selects it. An implementing class must supply every member, so adding one here breaks each
    /// implementer until it adds the member too.
    /// </summary>
    public interface IDesDao {

        /// <summary>
        /// Takes no argument, so its answer must come from state held by the implementing object.
        /// The interface does not say what the command methods do when this returns false, so a
        /// caller that needs the guard has to call it before sending commands.
        /// </summary>
        bool CanExecuteCommands();

        //STANDARD_CREDENTIAL_TYPE_ISO_ISOLAYERS
        // special commands
        DesData AuthenticateNative(DesData sendData);
        /// <summary>
        /// AuthenticateISO and AuthenticateAES sit beside AuthenticateNative with identical
        /// signatures. The member called names the scheme, since DesData is the same type for all
        /// three.
        /// </summary>
        DesData AuthenticateISO(DesData sendData);
        DesData AuthenticateAES(DesData sendData);
        DesData GetKeyVer(DesData sendData);
        DesData SetKeySettings(DesData sendData);
        DesData GetKeySettings(DesData sendData);
        /// <summary>
        /// ChangeKey has EV2ChangeKey, EV2ChangeKeyV2 and LightChangeKey counterparts. All of them
        /// accept DesData, so moving a caller between them needs no change of data type.
        /// </summary>
        DesData ChangeKey(DesData sendData);
        // application maintenance
        DesData GetAppIDs(DesData sendData);
        DesData SelectApp(DesData sendData);
        DesData CreateApp(DesData sendData);
        DesData DeleteApp(DesData sendData);
        DesData FormatPICC(DesData sendData);
        DesData FreeMem(DesData sendData);
        // information
        DesData GetCardUID(DesData sendData);
        DesData GetFileSettings(DesData sendData);
        // data management
        DesData CreateStdDataFile(DesData sendData);
        DesData WriteData(DesData sendData);
        DesData CreateBackupDataFile(DesData sendData);
        DesData CreateLinearRecordFile(DesData sendData);
        DesData CreateCyclicRecordFile(DesData sendData);
        DesData CreateValueFile(DesData sendData);
        DesData ReadData(DesData sendData);
        // value file
        DesData GetValue(DesData sendData);
        DesData Credit(DesData sendData);
        DesData Debit(DesData sendData);
        DesData LimitedCredit(DesData sendData);
        // record file
        DesData ReadRecord(DesData sendData);
        DesData WriteRecord(DesData sendData);
        DesData ClearRecord(DesData sendData);
        // transaction
        DesData Commit(DesData sendData);
        DesData Abort(DesData sendData);
        // file maintenance
        DesData ChangeFileSettings(DesData sendData);
        DesData GetFileIDs(DesData sendData);
        DesData GetISOFileIDs(DesData sendData);
        DesData DeleteFile(DesData sendData);
        // get Version Info
        DesData GetVersion(DesData sendData);


        //STANDARD_CREDENTIAL_TYPE_ISO_LIGHTSTACK
        DesData GetDFNames(DesData sendData);
        /// <summary>
        /// SetConfiguration has EV2SetConfiguration and LightSetConfiguration twins. The EV2 and
        /// Light sections also carry separate UtilitiesSetConfig members, so a caller must choose
        /// among several setters that all accept DesData.
        /// </summary>
        DesData SetConfiguration(DesData sendData);

        //ISO Functionality
        DesData ISOGetChallenge(DesData sendData);
        /// <summary>
        /// This group of ten ISO members is repeated in full under the EV2ISO prefix. The LightISO
        /// set further down has only the select, binary and record members and no GetChallenge or
        /// authentication members.
        /// </summary>
        DesData ISOAuth(DesData sendData);
        DesData ISOExternalAuth(DesData sendData);
        DesData ISOInternalAuth(DesData sendData);
        DesData ISOSelectFile(DesData sendData);
        DesData ISOReadBinary(DesData sendData);
        DesData ISOUpdateBinary(DesData sendData);
        DesData ISOReadRecords(DesData sendData);
        DesData ISOUpdateRecord(DesData sendData);
        DesData ISOAppendRecord(DesData sendData);

        //STANDARD_CREDENTIAL_TYPE_EV2_ISOLAYERS

        // special commands
        DesData EV2AuthenticateNative(DesData sendData);
        DesData EV2AuthenticateISO(DesData sendData);
        DesData EV2AuthenticateAES(DesData sendData);
        /// <summary>
        /// One member covers both the first and the following EV2 authentication. The choice
        /// between them cannot come from the method called, so it has to travel in sendData or in
        /// the implementation's state. DES_CURRENT_TRANSACTION, by contrast, has separate
        /// AUTHEV2_FIRST and AUTHEV2_NONFIRST values.
        /// </summary>
        DesData EV2First_OR_NonFirstAuthenticate(DesData sendData);
        DesData EV2ChangeKeySettings(DesData sendData);
        DesData EV2GetKeySettings(DesData sendData);
        DesData EV2GetKeyVersion(DesData sendData);
        DesData EV2ChangeKeyV2(DesData sendData);
        DesData EV2ChangeKey(DesData sendData);
        DesData EV2InitKeySet(DesData sendData);
        DesData EV2FinalizeKeySet(DesData sendData);
        /// <summary>
        /// EV2InitKeySet, EV2FinalizeKeySet and EV2RollKeySet are independent members, and the
        /// interface enforces no order among them.
        /// </summary>
        DesData EV2RollKeySet(DesData sendData);

        // application management
        DesData EV2GetAppIDs(DesData sendData);
        DesData EV2SelectApp(DesData sendData);
        DesData EV2DeleteApp(DesData sendData);
        DesData EV2CreateApp(DesData sendData);
        /// <summary>
        /// EV2GenerateDAMENCKey, EV2GenerateDAMMAC, EV2SetConfGenerateDAMMAC and
        /// EV2CreateDegatedApp are separate calls. Nothing in their signatures passes one call's
        /// result into the next.
        /// </summary>
        DesData EV2GenerateDAMENCKey(DesData sendData);
        DesData EV2GenerateDAMMAC(DesData sendData);
        DesData EV2SetConfGenerateDAMMAC(DesData sendData);
        DesData EV2CreateDegatedApp(DesData sendData);


        // functionality
        DesData EV2GetDFNames(DesData sendData);
        DesData EV2DecryptReaderId(DesData sendData);
        DesData EV2UtilitiesGetConfig(DesData sendData);
        DesData EV2UtilitiesSetConfig(DesData sendData);
        DesData EV2ResetAuth(DesData sendData);
        /// <summary>
        /// EV1ResetAuth is declared in this EV2 section next to EV2ResetAuth, and LightResetAuth
        /// follows further down, so an implementer must provide all three.
        /// </summary>
        DesData EV1ResetAuth(DesData sendData);

        //ISO 7816 Functionality
        DesData EV2ISOReadRecords(DesData sendData);
        DesData EV2ISOUpdateRecord(DesData sendData);
        DesData EV2ISOAppendRecord(DesData sendData);
        DesData EV2ISOReadBinary(DesData sendData);
        DesData EV2ISOUpdateBinary(DesData sendData);
        DesData EV2ISOSelectFile(DesData sendData);
        DesData EV2ISOGetChallenge(DesData sendData);
        DesData EV2ISOAuth(DesData sendData);
        DesData EV2ISOExternalAuth(DesData sendData);
        DesData EV2ISOInternalAuth(DesData sendData);

        //File Maintainace
        DesData EV2GetFileIDs(DesData sendData);
        DesData EV2GetISOFileIDs(DesData sendData);
        DesData EV2DeleteFile(DesData sendData);
        DesData EV2GetFileSettings(DesData sendData);
        DesData EV2ChangeFileSettings(DesData sendData);

        // get Version Info
        DesData EV2SetConfiguration(DesData sendData);
        DesData EV2GetVersion(DesData sendData);
        DesData EV2GetCardUID(DesData sendData);


        //Transction maintenance
        DesData EV2ReadData(DesData sendData);
        DesData EV2WriteData(DesData sendData);

        //Value file 
        DesData EV2GetValue(DesData sendData);
        DesData EV2Credit(DesData sendData);
        DesData EV2Debit(DesData sendData);
        DesData EV2LimitedCredit(DesData sendData);

        //Record File
        DesData EV2ReadRecord(DesData sendData);
        DesData EV2WriteRecord(DesData sendData);
        /// <summary>
        /// The EV2 record set adds EV2UpdateRecord, which the base record group (ReadRecord,
        /// WriteRecord, ClearRecord) lacks. The Light section has LightUpdateRecord as well.
        /// </summary>
        DesData EV2UpdateRecord(DesData sendData);
        DesData EV2ClearRecord(DesData sendData);

        DesData EV2Commit(DesData sendData);
        DesData EV2Abort(DesData sendData);

        //data managemnt
        DesData EV2CreateStdDataFile(DesData sendData);
        DesData EV2CreateBackupDataFile(DesData sendData);
        DesData EV2CreateLinearRecordFile(DesData sendData);
        DesData EV2CreateCyclicRecordFile(DesData sendData);
        DesData EV2CreateValueFile(DesData sendData);

        //Tran MAC Files
        DesData EV2ActivateTMICol(DesData sendData);
        /// <summary>
        /// These members are mirrored in the Light section by LightCreateTranMacFile,
        /// LightCommitReaderId, LightGetTMI, LightCalculateTMV and LightActivateTMICol, each again
        /// on DesData.
        /// </summary>
        DesData EV2CreateTranMacFile(DesData sendData);
        DesData EV2CommitReaderId(DesData sendData);
        DesData EV2GetTMI(DesData sendData);
        DesData EV2CalculateTMV(DesData sendData);
        
        // application maintenance
        DesData EV2FormatPICC(DesData sendData);
        DesData EV2FreeMem(DesData sendData);

        //delegated application info
        DesData GetDelegatedInfo(DesData sendData);

        /// <summary>
        /// EV2VcaProximityCheck, EV2VcaISOSelect, EV2VcaISOExternalAuth and EV2VcaSetConf form one
        /// group. IMfpDao carries a parallel set under MfpVca and EV1MfpVca names that takes
        /// MfpData instead.
        /// </summary>
        DesData EV2VcaProximityCheck(DesData sendData);
        DesData EV2ReadSignature(DesData sendData);
        DesData EV2VerifySignature(DesData sendData);

        DesData EV2VcaISOSelect(DesData sendData);
        DesData EV2VcaISOExternalAuth(DesData sendData);

        DesData EV2VcaSetConf(DesData sendData);
        
        //STANDARD_CREDENTIAL_TYPE_EV2_LIGHTSTACK

        // special light functions
        DesData LightGetKeyVer(DesData sendData);
        DesData LightChangeKey(DesData sendData);

        // Light section info
        DesData LightGetCardUID(DesData sendData);
        DesData LightGetFileSettings(DesData sendData);

        // Light data management
        DesData LightWriteData(DesData sendData);
        DesData LightReadData(DesData sendData);

        // Light section value file
        DesData LightGetValue(DesData sendData);
        DesData LightCredit(DesData sendData);
        DesData LightDebit(DesData sendData);
        DesData LightLimitedCredit(DesData sendData);

        // Light section record file
        DesData LightReadRecord(DesData sendData);
        DesData LightWriteRecord(DesData sendData);
        DesData LightUpdateRecord(DesData sendData);
        DesData LightClearRecord(DesData sendData);

        // Light section transaction
        DesData LightCommit(DesData sendData);
        DesData LightAbort(DesData sendData);

        // Light file maintenance
        DesData LightChangeFileSettings(DesData sendData);
        DesData LightGetFileIDs(DesData sendData);
        DesData LightGetISOFileIDs(DesData sendData);
        DesData LightDeleteFile(DesData sendData);

        // Light get Version Info
        DesData LightGetVersion(DesData sendData);

        // Tran Mac file 
        DesData LightCreateTranMacFile(DesData sendData);

        // ISO 7816
        DesData LightSetConfiguration(DesData sendData);
        DesData LightISOSelectFile(DesData sendData);
        DesData LightISOReadBinary(DesData sendData);
        DesData LightISOUpdateBinary(DesData sendData);
        DesData LightISOReadRecords(DesData sendData);
        DesData LightISOUpdateRecord(DesData sendData);
        DesData LightISOAppendRecord(DesData sendData);

        DesData LightReadSignature(DesData sendData);
        DesData LightVerifySignature(DesData sendData);

        /// <summary>
        /// Light authentication has two combined first-or-following entry points, one for EV2 and
        /// one for LRP. DES_CURRENT_TRANSACTION lists the matching pairs as AUTHEV2_FIRST_LIGHT and
        /// AUTHEV2_NONFIRST_LIGHT, and as AUTHLRP_FIRST and AUTHLRP_NONFIRST.
        /// </summary>
        DesData EV2First_OR_NonFirstAuthenticateLight(DesData sendData);
        DesData LRPFirst_OR_NonFirstAuthenticate(DesData sendData);
        DesData LightUtilitiesGetConfig(DesData sendData);
        DesData LightUtilitiesSetConfig(DesData sendData);
        DesData LightResetAuth(DesData sendData);
        DesData LightCommitReaderId(DesData sendData);
        DesData LightDecryptReaderId(DesData sendData);
        DesData LightGetTMI(DesData sendData);
        DesData LightCalculateTMV(DesData sendData);
        DesData LightActivateTMICol(DesData sendData);


    }
    

    /// <summary>
    /// Offers three commands on EPCUIDData: ActivateCard, BeginRound and CloseSlot. The interface
    /// does not tie a CloseSlot call to an earlier BeginRound or enforce any order between them.
    /// </summary>
    public interface IEPCUIDDao {
        bool CanExecuteCommands();

        // normal command flow
        EPCUIDData ActivateCard(EPCUIDData sendData);
        EPCUIDData BeginRound(EPCUIDData sendData);
        EPCUIDData CloseSlot(EPCUIDData sendData);
    }


    /// <summary>
    /// INtagi2cDao repeats every command of this interface with the same names and in the same
    /// order, but on Ntagi2cData. A change to one list is not carried over to the other. Because
    /// the parameter types differ, a class implementing both gets overloads rather than shared
    /// methods.
    /// </summary>
    public interface IICodeDao {
        bool CanExecuteCommands();

        // normal command flow
        ICodeData ActivateCard(ICodeData sendData);
        ICodeData Inventory(ICodeData sendData);
        ICodeData ResetToReady(ICodeData sendData);
        ICodeData StayQuiet(ICodeData sendData);

        // special commands
        ICodeData ISO15693_Exchange(ICodeData sendData);
        ICodeData StayQuietPersistent(ICodeData sendData);
        ICodeData Select(ICodeData sendData);
        ICodeData SetConfig(ICodeData sendData);
        ICodeData GetConfig(ICodeData sendData);
        ICodeData ALSetConfig(ICodeData sendData);
        ICodeData ALGetConfig(ICodeData sendData);
        ICodeData SetSerialNo(ICodeData sendData);
        ICodeData GetSerialNo(ICodeData sendData);

        // memory commands
        ICodeData InventoryRead(ICodeData sendData);
        ICodeData FastInventoryRead(ICodeData sendData);
        ICodeData InventoryPageRead(ICodeData sendData);
        ICodeData FastInventoryPageRead(ICodeData sendData);
        ICodeData InventoryReadExtended(ICodeData sendData);
        ICodeData FastInventoryReadExtended(ICodeData sendData);
        ICodeData ReadBlock(ICodeData sendData);
        ICodeData ReadMultipleBlock(ICodeData sendData);
        ICodeData WriteBlock(ICodeData sendData);
        ICodeData LockBlock(ICodeData sendData);
        ICodeData WriteAFI(ICodeData sendData);
        ICodeData LockAFI(ICodeData sendData);
        ICodeData WriteDSFID(ICodeData sendData);
        ICodeData LockDSFID(ICodeData sendData);
        ICodeData SetEAS(ICodeData sendData);
        ICodeData ReSetEAS(ICodeData sendData);
        ICodeData LockEAS(ICodeData sendData);
        ICodeData WriteEASID(ICodeData sendData);
        ICodeData EASAlarm(ICodeData sendData);

        // information commands
        ICodeData GetSystemInformation(ICodeData sendData);
        ICodeData GetMultiBlockSecurityStatus(ICodeData sendData);
        ICodeData GetMultipleBlockProtStatus(ICodeData sendData);
        ICodeData GetRandomNumber(ICodeData sendData);
        //security comamnds
        ICodeData SetPassword(ICodeData sendData);
        ICodeData WritePassword(ICodeData sendData);
        ICodeData LockPassword(ICodeData sendData);
        ICodeData ProtectPage(ICodeData sendData);
        ICodeData LockPageProtection(ICodeData sendData);
        ICodeData SLIX2_64BitProtection(ICodeData sendData);
        ICodeData PasswordProtect(ICodeData sendData);
        ICodeData EnablePrivacy(ICodeData sendData);
        ICodeData Destroy(ICodeData sendData);
        ICodeData GetNXPSystemInformation(ICodeData sendData);
        ICodeData ReadSignature(ICodeData sendData);
        ICodeData ValidationCheck(ICodeData sendData);
        ICodeData AuthenticateTAM1(ICodeData sendData);
        ICodeData AuthenticateMAM(ICodeData sendData);
        ICodeData Challenge(ICodeData sendData);
        ICodeData Read_Buffer(ICodeData sendData);
        ICodeData Read_Config(ICodeData sendData);
        ICodeData Write_Config(ICodeData sendData);
        ICodeData PickRandomID(ICodeData sendData);
    }


    /// <summary>
    /// Declares only StayQuiet and ActivateCard on ISO15693Data. The longer command lists on
    /// IICodeDao and INtagi2cDao take their own data types, so an ISO15693Data object cannot be
    /// passed to them.
    /// </summary>
    public interface IISO15693Dao {
        bool CanExecuteCommands();

        ISO15693Data StayQuiet(ISO15693Data sendData);
        ISO15693Data ActivateCard(ISO15693Data sendData);
        
    }


    /// <summary>
    /// Consists of CanExecuteCommands alone. Any class with a public parameterless bool
    /// CanExecuteCommands satisfies it once it declares the interface, and the interface gives
    /// callers no command methods.
    /// </summary>
    public interface IIdentityDao {
        bool CanExecuteCommands();
    }
    

    /// <summary>
    /// Several command names here line up with DES_CURRENT_TRANSACTION values such as REQA, SELECT,
    /// HALT, RATS, PPS, DESELECT and the L3 and L4 exchanges, but nothing in either type links a
    /// call to an enum value.
    /// </summary>
    public interface IIsoLayersDao {
        bool CanExecuteCommands();

        IsoLayersData RequestA(IsoLayersData sendData);
        IsoLayersData Anticollsion(IsoLayersData sendData);
        IsoLayersData Select(IsoLayersData sendData);
        IsoLayersData ActivateIdle(IsoLayersData sendData);
        IsoLayersData HaltA(IsoLayersData sendData);
        IsoLayersData WakeupA(IsoLayersData sendData);
        IsoLayersData ExchangeL3(IsoLayersData sendData);
        IsoLayersData RATS(IsoLayersData sendData);
        IsoLayersData PPS(IsoLayersData sendData);
        IsoLayersData Deselect(IsoLayersData sendData);
        /// <summary>
        /// ActivateIdle, ActivateCardL3 and ActivateCard are three distinct activation entry points
        /// on the same IsoLayersData type, and the interface states no relation between them.
        /// </summary>
        IsoLayersData ActivateCardL3(IsoLayersData sendData);
        IsoLayersData ActivateCard(IsoLayersData sendData);
        IsoLayersData GetProtocolParams(IsoLayersData sendData);
        IsoLayersData SetProtocol(IsoLayersData sendData);
        IsoLayersData ExchangeL4(IsoLayersData sendData);
        /// <summary>
        /// ISO15693_Exchange is also declared on IICodeDao and INtagi2cDao, each time with its own
        /// data type, so the three are not interchangeable at the call site.
        /// </summary>
        IsoLayersData ISO15693_Exchange(IsoLayersData sendData);
        IsoLayersData SetConfig(IsoLayersData sendData);
    }


    /// <summary>
    /// The first six command members match those of IIsoLayersDao in name and order but take
    /// MfcData. The two interfaces therefore cannot stand in for each other.
    /// </summary>
    public interface IMfcDao {
        bool CanExecuteCommands();

        // normal flow
        MfcData RequestA(MfcData sendData);
        MfcData Anticollsion(MfcData sendData);
        MfcData Select(MfcData sendData);
        MfcData ActivateIdle(MfcData sendData);
        MfcData HaltA(MfcData sendData);
        MfcData WakeupA(MfcData sendData);

        // special commands
        MfcData Exchange(MfcData sendData);
        /// <summary>
        /// AuthenticateA and AuthenticateB share one signature, so the method called, not any
        /// parameter the interface exposes, selects the variant.
        /// </summary>
        MfcData AuthenticateA(MfcData sendData);
        MfcData AuthenticateB(MfcData sendData);
        MfcData Read(MfcData sendData);
        MfcData ValueWrite(MfcData sendData);
        MfcData Write(MfcData sendData);
        MfcData Increment(MfcData sendData);
        MfcData Decrement(MfcData sendData);
        MfcData Restore(MfcData sendData);
        /// <summary>
        /// Increment, Decrement, Restore and Transfer are separate calls here. IMfpDao, by
        /// contrast, also offers MFPIncrementTransfer and MFPDecrementTransfer as single members
        /// for the combined step.
        /// </summary>
        MfcData Transfer(MfcData sendData);
    }


    /// <summary>
    /// Puts several command generations on one MfpData type. It holds the base and SL1, SL2 and SL3
    /// authentication members, Mifare-prefixed block commands, Vca commands, and an EV1 set that
    /// repeats many earlier operations under EV1 names.
    /// </summary>
    public interface IMfpDao {
        bool CanExecuteCommands();

        /// <summary>
        /// StartL3_SC and StopL3_SC are the only members in this file that take no argument and
        /// return nothing, so whatever they switch lives in the implementing object. The interface
        /// does not enforce that a stop follows a start.
        /// </summary>
        void StartL3_SC();
        void StopL3_SC();

        // ISO Functionality
        MfpData GetProtocolParams(MfpData sendData);
        MfpData SetProtocol(MfpData sendData);
        /// <summary>
        /// First and following authentication are split into separate members here, unlike
        /// IDesDao's combined EV2First_OR_NonFirstAuthenticate. The same split repeats for the SL1,
        /// SL2, SL3, EV1 and SL1EV1 variants.
        /// </summary>
        MfpData FirstAuthenticate(MfpData sendData);
        MfpData FollowingAuthenticate(MfpData sendData);
        MfpData FirstAuthenticateSL1(MfpData sendData);
        MfpData FollowingAuthenticateSL1(MfpData sendData);
        MfpData ResetAuthenticate(MfpData sendData);
        /// <summary>
        /// WritePerso and CommitPerso are separate calls with no link in the interface.
        /// WritePersoEv1 and CommitPersoEv1 repeat the pair for EV1.
        /// </summary>
        MfpData WritePerso(MfpData sendData);
        MfpData CommitPerso(MfpData sendData);
        MfpData MfpEV1CommitReaderId(MfpData sendData);

        /// <summary>
        /// This block repeats IMfcDao's Read, Write, ValueWrite, Increment, Decrement, Restore and
        /// Transfer on MfpData, with a single MifareAuthenticate in place of IMfcDao's separate A
        /// and B members.
        /// </summary>
        MfpData MifareAuthenticate(MfpData sendData);
        MfpData MifareRead(MfpData sendData);
        MfpData MifareWrite(MfpData sendData);
        MfpData MifareValueWrite(MfpData sendData);
        MfpData MifareIncrement(MfpData sendData);
        MfpData MifareDecrement(MfpData sendData);
        MfpData MifareRestore(MfpData sendData);
        MfpData MifareTransfer(MfpData sendData);

        //PCSC Reader
        MfpData PCSCExchange(MfpData sendData);

        MfpData FirstAuthenticateSL2(MfpData sendData);
        MfpData FollowingAuthenticateSL2(MfpData sendData);
        MfpData AuthenticateClassicSL2(MfpData sendData);
        MfpData MFPMultiBlockRead(MfpData sendData);
        MfpData MFPMultiBlockWrite(MfpData sendData);
        MfpData MFPRead(MfpData sendData);
        MfpData FirstAuthenticateSL3(MfpData sendData);
        MfpData FollowingAuthenticateSL3(MfpData sendData);
        MfpData MFPWrite(MfpData sendData);
        MfpData MFPIncrement(MfpData sendData);
        MfpData MFPDecrement(MfpData sendData);
        MfpData MFPIncrementTransfer(MfpData sendData);
        MfpData MFPDecrementTransfer(MfpData sendData);
        MfpData MfpRestore(MfpData sendData);
        MfpData MfpTransfer(MfpData sendData);

        MfpData MfpVcaVCS(MfpData sendData);
        MfpData MfpVcaVCSL(MfpData sendData);
        MfpData MfpVcaSelectVc(MfpData sendData);
        MfpData MfpVcaDeselectVc(MfpData sendData);
        MfpData MfpVcaProximityCheck(MfpData sendData);
        MfpData MifarePersonalize(MfpData sendData);

        /// <summary>
        /// The EV1 members duplicate personalization, authentication and SL3 read, write and value
        /// operations under new names on the same MfpData type. Each pair is a separate member that
        /// implementers must supply independently.
        /// </summary>
        MfpData WritePersoEv1(MfpData sendData);
        MfpData CommitPersoEv1(MfpData sendData);
        MfpData MFCAuthKeyAKeyBSL1EV1(MfpData sendData);
        MfpData FirstAuthenticateEv1(MfpData sendData);
        MfpData FollowingAuthenticateEv1(MfpData sendData);
        MfpData ResetAuthenticateEV1(MfpData sendData);
        MfpData FirstAuthenticateSL1EV1(MfpData sendData);
        MfpData FollowingAuthenticateSL1EV1(MfpData sendData);
        MfpData AuthenticatePDCEV1(MfpData sendData);
        MfpData MifarePersonalizeEV1(MfpData sendData);
        MfpData ActivateDeactivateTMICol(MfpData sendData);
        MfpData EV1MFPWrite(MfpData sendData);
        MfpData EV1FirstAuthenticateSL3(MfpData sendData);
        MfpData EV1FollowingAuthenticateSL3(MfpData sendData);
        MfpData EV1SL3Read(MfpData sendData);
        MfpData EV1SL1SplRead(MfpData sendData);
        MfpData EV1SL3Write(MfpData sendData);
        MfpData EV1SL3Increment(MfpData sendData);
        MfpData EV1SL3Decrement(MfpData sendData);
        MfpData EV1SL3Restore(MfpData sendData);
        MfpData EV1SL3IncrementTransfer(MfpData sendData);
        MfpData EV1SL3DecrementTransfer(MfpData sendData);
        MfpData EV1SL3Transfer(MfpData sendData);


        MfpData EV1GetVersion(MfpData sendData);
        MfpData EV1ChangeKey(MfpData sendData);
        MfpData EV1SSAuth(MfpData sendData);
        MfpData EV1DecryptReaderId(MfpData sendData);
        MfpData EV1GetTMI(MfpData sendData);
        MfpData EV1CalculateTMV(MfpData sendData);
        MfpData EV1MfpVcaISOSelect(MfpData sendData);
        MfpData EV1MfpVcaISOExternalAuth(MfpData sendData);
        MfpData EV1MfpVcaSetConf(MfpData sendData);
        MfpData EV1MfpVCSupportLastISOL3(MfpData sendData);
        MfpData EV1MfpSL1SetConf(MfpData sendData);
        MfpData EV1UtilitiesSetConf(MfpData sendData);
        MfpData EV1UtilitiesGetConf(MfpData sendData);
        MfpData EV1MfpVcaProximityCheck(MfpData sendData);
        MfpData EV1ReadSignature(MfpData sendData);
        MfpData EV1VerifySignature(MfpData sendData);
        /// <summary>
        /// MfcVerifySignature is declared on this interface with MfpData, not on IMfcDao.
        /// </summary>
        MfpData MfcVerifySignature(MfpData sendData);
    }


    /// <summary>
    /// Holds several command families on one Ntagi2cData type: Ultralight, NTAG213TT, NTAG413DNA
    /// and NTAG424DNA commands, plus a copy of the IICodeDao command list. Any of them can be
    /// called through one object implementing this interface.
    /// </summary>
    public interface INtagi2cDao {
        bool CanExecuteCommands();

        //ULTRALIGHT_AND_NTAG_I2C
        Ntagi2cData UltralightRead(Ntagi2cData sendData);
        Ntagi2cData UltralightWrite(Ntagi2cData sendData);
        Ntagi2cData UltralightGetVersion(Ntagi2cData sendData);
        Ntagi2cData UltralightFastWrite(Ntagi2cData sendData);
        Ntagi2cData UltralightFastRead(Ntagi2cData sendData);
        Ntagi2cData UltralightSectorSelect(Ntagi2cData sendData);
        Ntagi2cData UltralightWriteComp(Ntagi2cData sendData);
        Ntagi2cData UltralightPasswdAuth(Ntagi2cData sendData);
        Ntagi2cData UltralightIncrementCntr(Ntagi2cData sendData);
        Ntagi2cData UltralightReadCntr(Ntagi2cData sendData);
        Ntagi2cData NTAGReadCntr(Ntagi2cData sendData);
        Ntagi2cData UltralightCheckTearingEvent(Ntagi2cData sendData);
        Ntagi2cData Authenticate(Ntagi2cData sendData);
        Ntagi2cData UltralightReadSignature(Ntagi2cData sendData);
        Ntagi2cData UltralightVerifySignature(Ntagi2cData sendData);
        Ntagi2cData UltralightWriteSignature(Ntagi2cData sendData);
        Ntagi2cData UltralightLockSignature(Ntagi2cData sendData);
        //NTAG213TT
        Ntagi2cData NTAG213TTReadTTStatus(Ntagi2cData sendData);

        //NTAG413DNA
        Ntagi2cData NTAG413DNAEV2First_OR_NonFirstAuthenticate(Ntagi2cData sendData);
        /// <summary>
        /// The NTAG424DNA group below repeats this 413 list in the same order. It adds GetCardUID,
        /// GetTTStatus, DecryptSDMPICCData and DecryptSDMENCData, and places CalculateMACSDM among
        /// those additions.
        /// </summary>
        Ntagi2cData NTAG413DNAGetVersion(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNAChangeKey(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNAReadSignature(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNAGetKeyVersion(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNAISOSelect(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNAISOReadBinary(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNAISOUpdateBinary(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNAReadData(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNAWriteData(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNAGetFileSettings(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNAGetFileCounters(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNAChangeFileSettings(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNASetConfiguration(Ntagi2cData sendData);
        Ntagi2cData NTAG413DNACalculateMACSDM(Ntagi2cData sendData);

        //NTAG424DNA
        Ntagi2cData NTAG424DNAEV2First_OR_NonFirstAuthenticate(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAGetVersion(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAChangeKey(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAReadSignature(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAGetKeyVersion(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAISOSelect(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAISOReadBinary(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAISOUpdateBinary(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAReadData(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAWriteData(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAGetFileSettings(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAGetFileCounters(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAChangeFileSettings(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNASetConfiguration(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAGetCardUID(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNAGetTTStatus(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNACalculateMACSDM(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNADecryptSDMPICCData(Ntagi2cData sendData);
        Ntagi2cData NTAG424DNADecryptSDMENCData(Ntagi2cData sendData);
        //ISO_15693_LIGHTSTACK
        Ntagi2cData ActivateCard(Ntagi2cData sendData);
        Ntagi2cData Inventory(Ntagi2cData sendData);
        Ntagi2cData ResetToReady(Ntagi2cData sendData);
        Ntagi2cData StayQuiet(Ntagi2cData sendData);
        Ntagi2cData ISO15693_Exchange(Ntagi2cData sendData);
        Ntagi2cData StayQuietPersistent(Ntagi2cData sendData);
        Ntagi2cData Select(Ntagi2cData sendData);
        Ntagi2cData SetConfig(Ntagi2cData sendData);
        Ntagi2cData GetConfig(Ntagi2cData sendData);
        Ntagi2cData ALSetConfig(Ntagi2cData sendData);
        Ntagi2cData ALGetConfig(Ntagi2cData sendData);
        Ntagi2cData SetSerialNo(Ntagi2cData sendData);
        Ntagi2cData GetSerialNo(Ntagi2cData sendData);
        Ntagi2cData InventoryRead(Ntagi2cData sendData);
        Ntagi2cData FastInventoryRead(Ntagi2cData sendData);
        Ntagi2cData InventoryPageRead(Ntagi2cData sendData);
        Ntagi2cData FastInventoryPageRead(Ntagi2cData sendData);
        Ntagi2cData InventoryReadExtended(Ntagi2cData sendData);
        Ntagi2cData FastInventoryReadExtended(Ntagi2cData sendData);
        Ntagi2cData ReadBlock(Ntagi2cData sendData);
        Ntagi2cData ReadMultipleBlock(Ntagi2cData sendData);
        Ntagi2cData WriteBlock(Ntagi2cData sendData);
        Ntagi2cData LockBlock(Ntagi2cData sendData);
        Ntagi2cData WriteAFI(Ntagi2cData sendData);
        Ntagi2cData LockAFI(Ntagi2cData sendData);
        Ntagi2cData WriteDSFID(Ntagi2cData sendData);
        Ntagi2cData LockDSFID(Ntagi2cData sendData);
        Ntagi2cData SetEAS(Ntagi2cData sendData);
        Ntagi2cData ReSetEAS(Ntagi2cData sendData);
        Ntagi2cData LockEAS(Ntagi2cData sendData);
        Ntagi2cData WriteEASID(Ntagi2cData sendData);
        Ntagi2cData EASAlarm(Ntagi2cData sendData);
        Ntagi2cData GetSystemInformation(Ntagi2cData sendData);
        Ntagi2cData GetMultiBlockSecurityStatus(Ntagi2cData sendData);
        Ntagi2cData GetMultipleBlockProtStatus(Ntagi2cData sendData);
        Ntagi2cData GetRandomNumber(Ntagi2cData sendData);
        Ntagi2cData SetPassword(Ntagi2cData sendData);
        Ntagi2cData WritePassword(Ntagi2cData sendData);
        Ntagi2cData LockPassword(Ntagi2cData sendData);
        Ntagi2cData ProtectPage(Ntagi2cData sendData);
        Ntagi2cData LockPageProtection(Ntagi2cData sendData);
        Ntagi2cData SLIX2_64BitProtection(Ntagi2cData sendData);
        Ntagi2cData PasswordProtect(Ntagi2cData sendData);
        Ntagi2cData EnablePrivacy(Ntagi2cData sendData);
        Ntagi2cData Destroy(Ntagi2cData sendData);
        Ntagi2cData GetNXPSystemInformation(Ntagi2cData sendData);
        Ntagi2cData ReadSignature(Ntagi2cData sendData);
        Ntagi2cData ValidationCheck(Ntagi2cData sendData);
        Ntagi2cData AuthenticateTAM1(Ntagi2cData sendData);
        Ntagi2cData AuthenticateMAM(Ntagi2cData sendData);
        Ntagi2cData Challenge(Ntagi2cData sendData);
        Ntagi2cData Read_Buffer(Ntagi2cData sendData);
        Ntagi2cData Read_Config(Ntagi2cData sendData);
        Ntagi2cData Write_Config(Ntagi2cData sendData);
        Ntagi2cData PickRandomID(Ntagi2cData sendData);
        /// <summary>
        /// From here on the members go beyond the copy of IICodeDao above: parameter, extended
        /// block, SRAM and I2C commands that IICodeDao does not declare.
        /// </summary>
        Ntagi2cData Parameter_Request(Ntagi2cData sendData);
        Ntagi2cData Parameter_Select(Ntagi2cData sendData);
        Ntagi2cData ExtendedFastRead(Ntagi2cData sendData);
        Ntagi2cData ExtendedGetSystemInformation(Ntagi2cData sendData);
        Ntagi2cData ExtendedGetMultiBlockSecurityStatus(Ntagi2cData sendData);
        Ntagi2cData ExtendedReadSingleBlock(Ntagi2cData sendData);
        Ntagi2cData ExtendedReadMultipleBlock(Ntagi2cData sendData);
        Ntagi2cData ReadSRAM(Ntagi2cData sendData);
        Ntagi2cData ReadI2C(Ntagi2cData sendData);
        Ntagi2cData FastRead(Ntagi2cData sendData);
        Ntagi2cData WriteSRAM(Ntagi2cData sendData);
        Ntagi2cData WriteI2C(Ntagi2cData sendData);
        Ntagi2cData ExtendedLockBlock(Ntagi2cData sendData);
        Ntagi2cData ExtendedWriteSingleBlock(Ntagi2cData sendData);
    }


    /// <summary>
    /// OpenReader and CloseReader have the same generic signatures as in IContactBasedReaderStack,
    /// so one public pair of methods on a class satisfies both interfaces; GetReaderList adds
    /// reader listing. The class constraint on TData is checked at compile time, so value types
    /// cannot be passed.
    /// </summary>
    public interface IReaderStack {
        /// <summary>
        /// Get List of Readers
        /// </summary>
        TData GetReaderList<TData>(TData data) where TData : class;

        /// <summary>
        /// Open a connection with a contactbased Reader, activate the card
        /// </summary>
        TData OpenReader<TData>(TData data) where TData : class;

        /// <summary>
        /// close connection with a contactbased Reader, deactivate the card.
        /// </summary>
        TData CloseReader<TData>(TData data) where TData : class;
    }
}
