/*
 * Gathers the fixed strings naming MIFARE DESFire headers, page titles and commands for three
 * families: DES_ and DESEV1_ members with unprefixed values, DESEV2_ members whose command values
 * mostly start with "EV2", and DESLight_ members whose command values all start with "DESLight".
 * Each family groups a header, its page titles (names ending in _Page) and its command names
 * (containing _Cmd_). Many values across families differ only by leading or trailing spaces, so
 * that whitespace is part of each value and must be kept exactly. Every member is const, so
 * referencing assemblies compile the text in and must be rebuilt after a change.
 */
using System;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Holds no instance state; every member is a public const string reached through the type
    /// name, such as DESFireCommandNames.DESEV2_Header.
    /// </summary>
    public class DESFireCommandNames
    {
        #region DES LEVEL COMMANDS STRING
        /// <summary>
        /// Names in this first block, including the KeyStore and Provider entries and the ISO 14443
        /// layer 3 and layer 4 commands, carry no family prefix in their values.
        /// </summary>
        public const string DES_Header = "MIFARE DESFire";
        public const string DES_KeyStore = "KeyStore";
        public const string DES_Provider = "Provider";
        /// <summary>
        /// Layer 3 and layer 4 command values are single words, except ActivateCard; the EV2 and
        /// Light sets define no command values for these layers.
        /// </summary>
        public const string DES_Cmd_ISO14443_Request = "Request";
        public const string DES_Cmd_ISO14443_WakeupA = "WakeupA";
        public const string DES_Cmd_ISO14443_Halt = "Halt";
        public const string DES_Cmd_ISO14443_Anticollision = "Anticollision";
        public const string DES_Cmd_ISO14443_Select = "Select";
        public const string DES_Cmd_ISO14443_ActivateIdle = "ActivateIdle";
        public const string DES_Cmd_ISO14443_ExchangeL3 = "ExchangeL3";
        public const string DES_Cmd_ISO14443_ActivateCardL3 = "ActivateCardL3";
        /// <summary>
        /// The value joins the RATS and PPS names below with a plus sign instead of repeating the
        /// member name, so text matching must use "RATS+PPS".
        /// </summary>
        public const string DES_Cmd_ISO14443_ActivateCard = "RATS+PPS";
        public const string DES_Cmd_ISO14443_RATS = "RATS";
        public const string DES_Cmd_ISO14443_PPS = "PPS";
        public const string DES_Cmd_ISO14443_Deselect = "Deselect";
        public const string DES_Cmd_ISO14443_ExchangeL4 = "ExchangeL4";

        #endregion

        #region DES LEVEL COMMANDS STRINGS

        /// <summary>
        /// EV1 has two labels, the tree header "DESFire EV1" and the short header "DES EV1"; the
        /// EV2 and Light sets follow the same pairing.
        /// </summary>
        public const string DESEV1_TreeHeader = "DESFire EV1";
        public const string DESEV1_Header = "DES EV1";

        /// <summary>
        /// The value "ISO14443A " ends in a space and is repeated exactly by
        /// DESEV2_ISO14443A_Header and DESLight_ISO14443A_Header, so all three compare equal.
        /// </summary>
        public const string DES_ISO14443A_Header = "ISO14443A ";
        /// <summary>
        /// These layer headers have no trailing space while the EV2 ones add one, so "ISO14443A
        /// Layer 3" and "ISO14443A Layer 3 " are unequal strings.
        /// </summary>
        public const string DES_Header_ISO14443AL3 = "ISO14443A Layer 3";
        public const string DES_Header_ISO14443AL4 = "ISO14443A Layer 4";
        public const string DES_Header_ProdName = "DES";
        public const string DES_ToolBar = "DES ToolBar";

        /// <summary>
        /// Each group starts with a header, lists its page titles, then its command names; the same
        /// grouping repeats for every header below.
        /// </summary>
        public const string DES_Header_SecurityManagement_Commands = "Security Management";
        public const string DES_Authentication_Page = "Authentication";
        public const string DES_KeysAndKeySettings_Page = "Keys & Key Settings";
        public const string DES_Cmd_AuthenticateNative = "AuthenticateNative";
        public const string DES_Cmd_AuthenticateISO = "AuthenticateISO";
        public const string DES_Cmd_AuthenticateAES = "AuthenticateAES";
        public const string DES_Cmd_GetKeyVer = "GetKeyVer";
        /// <summary>
        /// Value is SetKeySettings; the EV2 set uses the text EV2ChangeKeySettings instead, so no
        /// EV2 value is this one with a prefix added.
        /// </summary>
        public const string DES_Cmd_SetKeySettings = "SetKeySettings";
        public const string DES_Cmd_GetKeySettings = "GetKeySettings";
        public const string DES_Cmd_ChangeKey = "ChangeKey";

        public const string DES_Header_ApplicationMgmt_Commands = "Application Management";
        public const string DES_AppGetSelDel_Page = "App [Get, Select & Delete]";
        public const string DES_CreateApplication_Page = "Create Application";
        public const string DES_GetDFNames_Page = "Get DF Names";
        public const string DES_Cmd_GetAppIDs = "GetAppIDs";
        public const string DES_Cmd_SelectApp = "SelectApp";
        public const string DES_Cmd_DeleteApp = "DeleteApp";
        public const string DES_Cmd_CreateApp = "CreateApp";
        public const string DES_Cmd_GetDFNames = "GetDFNames";

        public const string DES_Header_MemoryAndConfiguration_Commands = "Memory & Conf Management";
        public const string DES_FreeMem_Page = "Free Mem";
        public const string DES_SetConf_Page = "Set Configuration";
        public const string DES_GetVer_Page = "GetVersion";
        public const string DES_GetCardUid_Page = "Get Card UID";
        public const string DES_Cmd_FormatPICC = "FormatPICC";
        public const string DES_Cmd_FreeMem = "FreeMem";
        public const string DES_Cmd_SetConfiguration = "SetConfiguration";
        /// <summary>
        /// This command value ends in one space while DES_GetVer_Page is "GetVersion" with none,
        /// which keeps page and command distinct; the EV2 and Light page titles end in two spaces.
        /// </summary>
        public const string DES_Cmd_GetVersion = "GetVersion ";
        public const string DES_Cmd_GetCardUID = "GetCardUID";

        public const string DES_Header_FileMgmt_Commands = "File Management";
        public const string DES_CreateFile_Page = "Create File";
        public const string DES_GetFileIDs_Page = "Get File [IDs, Settings], Delete File";
        public const string DES_ChangeFile_Page = "Change File Settings";
        public const string DES_Cmd_GetFileSettings = "GetFileSettings";
        public const string DES_Cmd_CreateStdDataFile = "CreateStdDataFile";
        public const string DES_Cmd_CreateBackupDataFile = "CreateBackupDataFile";
        public const string DES_Cmd_CreateLinearRecordFile = "CreateLinearRecordFile";
        public const string DES_Cmd_CreateCyclicRecordFile = "CreateCyclicRecordFile";
        public const string DES_Cmd_CreateValueFile = "CreateValueFile";
        public const string DES_Cmd_ChangeFileSettings = "ChangeFileSettings";
        public const string DES_Cmd_GetFileIDs = "GetFileIDs";
        public const string DES_Cmd_GetISOFileIDs = "GetISOFileIDs";
        public const string DES_Cmd_DeleteFile = "DeleteFile";
        /// <summary>
        /// Its name has no _Cmd_, _Page or _Header part, unlike the members around it.
        /// </summary>
        public const string DES_String_CommMode = "CommMode";

        public const string DES_Header_DataAndTransactionMgmt_Commands = "Data & Transaction Management";
        public const string DES_DataFileAccess_Page = "Data File Access";
        public const string DES_ValueFileAccess_Page = "Value File Access";
        public const string DES_RecordFileAccess_Page = "Record File Access";
        public const string DES_Cmd_ReadData = "ReadData";
        public const string DES_Cmd_WriteData = "WriteData";
        public const string DES_Cmd_GetValue = "GetValue";
        public const string DES_Cmd_Credit = "Credit";
        public const string DES_Cmd_Debit = "Debit";
        public const string DES_Cmd_LimitedCredit = "LimitedCredit";
        public const string DES_Cmd_ReadRecord = "ReadRecord";
        public const string DES_Cmd_WriteRecord = "WriteRecord";
        public const string DES_Cmd_ClearRecord = "ClearRecord";
        /// <summary>
        /// Commit and Abort sit in the file-access group; their EV2 and Light values gain the usual
        /// prefixes, "EV2Commit" and "DESLightCommit".
        /// </summary>
        public const string DES_Cmd_Commit = "Commit";
        public const string DES_Cmd_Abort = "Abort";

        /// <summary>
        /// This header ends with a space that DESEV2_ISOSupport_Header lacks, so the two ISO 7816-4
        /// headers are different strings.
        /// </summary>
        public const string DES_Header_ISO7816_Commands = "ISO 7816-4 Support ";
        public const string DES_ISOAuthentication_Page = "ISO Authentication";
        public const string DES_ISOSelectFile_Page = "ISO Select File";
        public const string DES_ISOReadAndUpdateBinary_Page = "Read & Update Binary";
        public const string DES_ISORecordFileAccess_Page = "Record [ISO Read & Append]";
        /// <summary>
        /// The ISO authentication names are get-challenge, a combined auth, and separate external
        /// and internal auth; EV2 repeats all four with an "EV2" prefix, while Light has none of
        /// them.
        /// </summary>
        public const string DES_Cmd_ISOGetChallenge = "ISOGetChallenge";
        public const string DES_Cmd_ISOAuth = "ISOAuth";
        public const string DES_Cmd_ISOExternalAuth = "ISOExternalAuth";
        public const string DES_Cmd_ISOInternalAuth = "ISOInternalAuth";
        public const string DES_Cmd_ISOSelectFile = "ISOSelectFile";
        public const string DES_Cmd_ISOReadBinary = "ISOReadBinary";
        public const string DES_Cmd_ISOUpdateBinary = "ISOUpdateBinary";
        public const string DES_Cmd_ISOReadRecords = "ISOReadRecords";
        public const string DES_Cmd_ISOUpdateRecord = "ISOUpdateRecord";
        public const string DES_Cmd_ISOAppendRecord = "ISOAppendRecord";

        #endregion

        #region DESEV2 LEVEL COMMANDS STRING

        /// <summary>
        /// EV2 labels reuse the unprefixed wording, usually with a trailing space added, e.g.
        /// "Authentication " against "Authentication", so most EV2 titles differ from their EV1
        /// counterparts as strings.
        /// </summary>
        public const string DESEV2_TreeHeader = "DESFire EV2";
        public const string DESEV2_Header = "DES EV2";

        public const string DESEV2_ISO14443A_Header = "ISO14443A ";
        public const string DESEV2_Header_ISO14443AL3 = "ISO14443A Layer 3 ";
        public const string DESEV2_Header_ISO14443AL4 = "ISO14443A Layer 4 ";

        public const string DESEV2_SecurityCommands_Header = "Security Management ";
        public const string DESEV2_SecurityAuth_Page = "Authentication ";
        public const string DESEV2_KeySettings_Page = "Keys & KeySet ";
        /// <summary>
        /// The KeySet pages and the InitKeySet, FinalizeKeySet and RollKeySet commands have no
        /// counterpart in the unprefixed set.
        /// </summary>
        public const string DESEV2_KeySet_Page = "KeySet commands";
        public const string DESEV2_Changekey_Page = "Change Key ";


        /// <summary>
        /// Equal to DES_Header_ApplicationMgmt_Commands; DESEV2_FileMgmt_Header and
        /// DESEV2_DataTranMgmt_Header likewise equal their unprefixed headers, so the text alone
        /// can't tell these EV2 headers from the EV1 ones.
        /// </summary>
        public const string DESEV2_AppMgmt_Header = "Application Management";
        public const string DESEV2_AppGetSelDel_Page = "App [Get, Select & Delete] ";
        public const string DESEV2_CreateApp_Page = "Create Application ";
        /// <summary>
        /// Delegated application pages exist only in the EV2 set, as do the GenerateDAM and
        /// CreateDegatedApp command values further down.
        /// </summary>
        public const string DESEV2_CreateDelApp_Page = "Create Delegated Application";
        public const string DESEV2_GetDfNames_Page = "Get DF Names ";
        public const string DESEV2_GetDelegatedInfo_Page = "Get Delegated Info";

        public const string DESEV2_MemConfMgmt_Header = "Memory & Conf Management ";
        /// <summary>
        /// Title includes Format, while the unprefixed page is just "Free Mem".
        /// </summary>
        public const string DESEV2_FreeMem_Page = "Free Mem & Format";
        public const string DESEV2_SetConf_Page = "Set Configuration ";
        public const string DESEV2_GetVer_Page = "GetVersion  ";
        public const string DESEV2_GetCardUid_Page = "Get Card UID ";

        public const string DESEV2_FileMgmt_Header = "File Management";
        public const string DESEV2_CreateFile_Page = "Create File ";
        public const string DESEV2_GetFileSettings_Page = "Get File [IDs, Settings], Delete File ";
        public const string DESEV2_ChgFileSettings_Page = "Change File Settings ";

        public const string DESEV2_DataTranMgmt_Header = "Data & Transaction Management";
        public const string DESEV2_DataFileAccess_Page = "Data File Access ";
        public const string DESEV2_ValueFileAccess_Page = "Value File Access ";
        public const string DESEV2_RecordFileAccess_Page = "Record File Access ";

        public const string DESEV2_ISOSupport_Header = "ISO 7816-4 Support";
        public const string DESEV2_ISOAuth_Page = "ISO Authentication ";
        public const string DESEV2_ISOSelFile_Page = "ISO Select File ";
        public const string DESEV2_ISOReadUpdtBin_Page = "Read & Update Binary ";
        public const string DESEV2_ISORecrdEdit_Page = "Record [ISO Read Append & Update] ";

        /// <summary>
        /// The virtual card header has no Light counterpart; utilities and originality check
        /// reappear in the Light set, there ending in a space.
        /// </summary>
        public const string DESEV2_VirtualCard_Header = "Virtual Card";
        public const string DESEV2_Utilities_Header = "Utilities";
        public const string DESEV2_GetConf_Page = "GetConfig & SetConfig";
        public const string DESEV2_ResetAuth_Page = "Reset Authentication";
        public const string DESEV2_DecrptRdr_Page = "Decrypt Reader ID";
        public const string DESEV2_Originality_Check_Header = "Originality Check";
        public const string DESEV2_ReadSignature_Page = "Read Signature";

        #region COMMANDS COMMAND STRING
        /// <summary>
        /// Shares the text "Read Signature" with DESEV2_ReadSignature_Page, so page and command
        /// compare equal; these signature values carry no "EV2" prefix.
        /// </summary>
        public const string DESEV2_Cmd_ReadSignature = "Read Signature";
        public const string DESEV2_Cmd_VerifySignature = "Verify Signature";

        /// <summary>
        /// From here most EV2 command values are the unprefixed command name with "EV2" in front,
        /// e.g. "AuthenticateNative" becoming "EV2AuthenticateNative".
        /// </summary>
        public const string DESEV2_Cmd_AuthenticateNative = "EV2AuthenticateNative";
        public const string DESEV2_Cmd_AuthenticateISO = "EV2AuthenticateISO";
        public const string DESEV2_Cmd_AuthenticateAES = "EV2AuthenticateAES";

        /// <summary>
        /// These values have no leading "EV2", only the inner one; Light uses the same two texts
        /// behind "DESLight".
        /// </summary>
        public const string DESEV2_Cmd_AuthEV2NonFirst = "AuthEV2NonFirst";
        public const string DESEV2_Cmd_AuthEV2First = "AuthEV2First";

        public const string DESEV2_Cmd_ChangeKeySettings = "EV2ChangeKeySettings";
        public const string DESEV2_Cmd_GetKeySettings = "EV2GetKeySettings";
        public const string DESEV2_Cmd_ChangeKey = "EV2ChangeKey";
        /// <summary>
        /// EV2ChangeKey and EV2ChangeKeyEV2 are two separate values, and each must be matched
        /// exactly.
        /// </summary>
        public const string DESEV2_Cmd_ChangeKeyEV2 = "EV2ChangeKeyEV2";
        public const string DESEV2_Cmd_GetKeyVer = "EV2GetKeyVer";

        public const string DESEV2_Cmd_InitKeySet = "EV2InitKeySet";
        public const string DESEV2_Cmd_FinalizeKeySet = "EV2FinalizeKeySet";
        public const string DESEV2_Cmd_RollKeySet = "EV2RollKeySet";

        public const string DESEV2_Cmd_GetAppIDs = "EV2GetAppIDs";
        public const string DESEV2_Cmd_SelectApp = "EV2SelectApp";
        public const string DESEV2_Cmd_DeleteApp = "EV2DeleteApp";
        public const string DESEV2_Cmd_CreateApp = "EV2CreateApp";
        public const string DESEV2_Cmd_GenerateDAMENCKeyCommand = "EV2GenerateDAMENCKey";
        public const string DESEV2_Cmd_GenerateDAMMACCommand = "EV2GenerateDAMMAC";
        public const string DESEV2_Cmd_CreateDegatedAppCommand = "EV2CreateDegatedApp";
        public const string DESEV2_Cmd_GetDFNames = "EV2GetDFNames";
        public const string DESEV2_Cmd_SetConfGenerateDAMMACCommand = "EV2SetConfGenerateDAMMAC";
        /// <summary>
        /// EV2SetConfiguration here and EV2UtilitiesSetConfig below are different values, though
        /// both names mention set configuration.
        /// </summary>
        public const string DESEV2_Cmd_SetConfiguration = "EV2SetConfiguration";
        public const string DESEV2_Cmd_GetDelegatedInfo = "EV2GetDelegatedInfo";

        public const string DESEV2_Cmd_FormatPICC = "EV2FormatPICC";
        public const string DESEV2_Cmd_FreeMem = "EV2FreeMem";
        public const string DESEV2_Cmd_GetVersion = "EV2GetVersion";
        public const string DESEV2_Cmd_GetCardUID = "EV2GetCardUID";

        public const string DESEV2_Cmd_DecryptReaderId = "EV2DecryptReaderId";

        /// <summary>
        /// Utilities values carry an extra "Utilities" word after the prefix; Light follows the
        /// same pattern with "DESLightUtilities".
        /// </summary>
        public const string DESEV2_Cmd_GetConfig = "EV2UtilitiesGetConfig";
        public const string DESEV2_Cmd_SetConfig = "EV2UtilitiesSetConfig";

        public const string DESEV2_Cmd_CreateStdDataFile = "EV2CreateStdDataFile";
        public const string DESEV2_Cmd_CreateBackupDataFile = "EV2CreateBackupDataFile";
        public const string DESEV2_Cmd_CreateLinearRecordFile = "EV2CreateLinearRecordFile";
        public const string DESEV2_Cmd_CreateCyclicRecordFile = "EV2CreateCyclicRecordFile";
        public const string DESEV2_Cmd_CreateValueFile = "EV2CreateValueFile";
        /// <summary>
        /// The TMICol activate and deactivate names have matching Light values, as do the
        /// CreateTranMacFile, GetTMI and CalculateTMV commands.
        /// </summary>
        public const string DESEV2_Cmd_ActivateTMICol = "EV2ActivateTMICol";
        public const string DESEV2_Cmd_DeActivateTMICol = "EV2DeActivateTMICol";

        public const string DESEV2_Cmd_CreateTranMacFile = "EV2CreateTranMacFile";
        public const string DESEV2_Cmd_ChangeFileSettings = "EV2ChangeFileSettings";

        public const string DESEV2_Cmd_ReadData = "EV2ReadData";
        public const string DESEV2_Cmd_WriteData = "EV2WriteData";
        public const string DESEV2_Cmd_GetValue = "EV2GetValue";
        public const string DESEV2_Cmd_Credit = "EV2Credit";
        public const string DESEV2_Cmd_Debit = "EV2Debit";
        public const string DESEV2_Cmd_LimitedCredit = "EV2LimitedCredit";

        public const string DESEV2_Cmd_ISOReadRecords = "EV2ISOReadRecords";
        public const string DESEV2_Cmd_ISOUpdateRecord = "EV2ISOUpdateRecord";
        public const string DESEV2_Cmd_ISOAppendRecord = "EV2ISOAppendRecord";

        public const string DESEV2_Cmd_ISOReadBinary = "EV2ISOReadBinary";
        public const string DESEV2_Cmd_ISOUpdateBinary = "EV2ISOUpdateBinary";
        public const string DESEV2_Cmd_ISOSelectFile = "EV2ISOSelectFile";
        public const string DESEV2_Cmd_ISOGetChallenge = "EV2ISOGetChallenge";
        public const string DESEV2_Cmd_ISOAuth = "EV2ISOAuth";
        public const string DESEV2_Cmd_ISOExternalAuth = "EV2ISOExternalAuth";
        public const string DESEV2_Cmd_ISOInternalAuth = "EV2ISOInternalAuth";

        public const string DESEV2_Cmd_ReadRecord = "EV2ReadRecord";
        public const string DESEV2_Cmd_WriteRecord = "EV2WriteRecord";
        /// <summary>
        /// UpdateRecord exists in the EV2 and Light sets but not in the unprefixed set.
        /// </summary>
        public const string DESEV2_Cmd_UpdateRecord = "EV2UpdateRecord";
        public const string DESEV2_Cmd_ClearRecord = "EV2ClearRecord";
        public const string DESEV2_Cmd_Commit = "EV2Commit";
        public const string DESEV2_Cmd_Abort = "EV2Abort";
        public const string DESEV2_Cmd_CommitReaderId = "EV2CommitReaderId";
        public const string DESEV2_Cmd_GetTMI = "EV2GetTMI";
        public const string DESEV2_Cmd_CalculateTMV = "EV2CalculateTMV";
        public const string DESEV2_Cmd_ResetAuth = "EV2ResetAuth";
        /// <summary>
        /// The only value in the class starting with "EV1", placed among the EV2 commands; it
        /// differs from DESEV2_Cmd_ResetAuth in the digit alone.
        /// </summary>
        public const string DESEV1_Cmd_ResetAuth = "EV1ResetAuth";
        public const string DESEV2_Cmd_GetFileIDs = "EV2GetFileIDs";
        public const string DESEV2_Cmd_GetISOFileIDs = "EV2GetISOFileIDs";
        public const string DESEV2_Cmd_DeleteFile = "EV2DeleteFile";
        public const string DESEV2_Cmd_GetFileSettings = "EV2GetFileSettings";

        #endregion

        #region VIRTUAL CARD COMMANDS
        /// <summary>
        /// Virtual card and proximity check values are plain phrases with spaces and no "EV2"
        /// prefix, unlike the EV2 command block above.
        /// </summary>
        public const string DESEV2_VirtualCardCommands_Page = "Virtual Card Commands";
        public const string DESEV2_Cmd_IsoSelect = "ISO Select";


        public const string DESEV2_Cmd_VcaIsoExternalAuth = "ISO External Auth";
        public const string DESEV2_Cmd_VcaSetConf = "VCA Set Conf";
        #endregion

        #region PROXIMITY CHECK COMMANDS

        public const string DESEV2_ProximityCheckCommands_Page = "Proximity Check Commands";
        public const string DESEV2_Cmd_PC = "Proximity Check";
        #endregion
        #endregion

        #region DESLEVEL COMMANDS STRING

        /// <summary>
        /// Tree header and product-name header share "DESFire Light", while DESLight_Header is the
        /// short "DES Light".
        /// </summary>
        public const string DESLight_TreeHeader = "DESFire Light";

        public const string DESLight_Header_ProdName = "DESFire Light";
        public const string DESLight_Header = "DES Light";
        public const string DESLight_ISO14443A_Header = "ISO14443A ";

        public const string DESLight_Selection_Header = "Selection";
        /// <summary>
        /// The selection page is "Select " with only a trailing space, while most Light page titles
        /// below also start with a space.
        /// </summary>
        public const string DESLight_ISOSelFile_Page = "Select ";

        public const string DESLight_SecurityCommands_Header = "Security Management ";
        /// <summary>
        /// Light page titles mostly wrap their words in a leading and a trailing space, so "
        /// Authentication " differs from both "Authentication" and "Authentication ".
        /// </summary>
        public const string DESLight_SecurityAuth_Page = " Authentication ";
        /// <summary>
        /// The member named KeySettings_Page holds the title " Get Key Version ", and any code
        /// using the member gets that text.
        /// </summary>
        public const string DESLight_KeySettings_Page = " Get Key Version ";
        /// <summary>
        /// Unlike its neighbours, this title has no surrounding spaces and starts with "DESLight".
        /// </summary>
        public const string DESLight_KeySet_Page = "DESLight KeySet commands";
        public const string DESLight_Changekey_Page = " Change Key ";

        /// <summary>
        /// Light spells out "Configuration" in this header, where the EV1 and EV2 headers use
        /// "Conf".
        /// </summary>
        public const string DESLight_MemConfMgmt_Header = "Memory & Configuration Management ";
        public const string DESLight_SetConf_Page = " Set Configuration ";
        public const string DESLight_GetVer_Page = " GetVersion  ";
        public const string DESLight_GetCardUid_Page = " Get Card UID ";

        public const string DESLight_FileMgmt_Header = "File Management ";
        public const string DESLight_CreateTMACFile_Page = " Create/Delete Transaction MAC File ";
        /// <summary>
        /// Two file-settings titles exist, with and without Delete File; both keep the surrounding
        /// spaces.
        /// </summary>
        public const string DESLight_GetFile_Page = " Get File [IDs, Settings] ";
        public const string DESLight_GetFileSettings_Page = " Get File [IDs, Settings], Delete File ";
        public const string DESLight_ChgFileSettings_Page = " Change File Settings ";

        /// <summary>
        /// Light splits data and transaction management into two headers, where the other sets use
        /// one combined header.
        /// </summary>
        public const string DESLight_DataMgmt_Header = "Data Management";
        public const string DESLight_TranMgmt_Header = "Transaction Management";
        public const string DESLight_DataFileAccess_Page = " Data File Access ";
        public const string DESLight_ValueFileAccess_Page = " Value File Access ";
        public const string DESLight_RecordFileAccess_Page = " Record File Access ";
        public const string DESLight_TransactionCommands_Page = " Transaction Commands";
        public const string DESLight_ISOReadUpdtBin_Page = " ISO Read & Update Binary ";

        public const string DESLight_Utilities_Header = "Utilities ";
        public const string DESLight_GetConf_Page = " GetConfig & SetConfig ";
        public const string DESLight_ResetAuth_Page = " Reset Authentication ";
        public const string DESLight_DecrptRdr_Page = " Decrypt Reader ID ";
        public const string DESLight_Originality_Check_Header = "Originality Check ";
        public const string DESLight_ReadSignature_Page = " Read Signature ";

        #region COMMANDS COMMAND STRING
        /// <summary>
        /// Light command values put "DESLight" before the EV2-style name; for the signature
        /// commands that yields values with an inner space, "DESLightRead Signature" and
        /// "DESLightVerify Signature".
        /// </summary>
        public const string DESLight_Cmd_ReadSignature = "DESLightRead Signature";
        public const string DESLight_Cmd_VerifySignature = "DESLightVerify Signature";


        public const string DESLight_Cmd_AuthEV2NonFirst = "DESLightAuthEV2NonFirst";
        public const string DESLight_Cmd_AuthEV2First = "DESLightAuthEV2First";
        /// <summary>
        /// The LRP authentication values appear only in the Light set.
        /// </summary>
        public const string DESLight_Cmd_AuthLRPNonFirst = "DESLightAuthLRPNonFirst";
        public const string DESLight_Cmd_AuthLRPFirst = "DESLightAuthLRPFirst";

        public const string DESLight_Cmd_ChangeKey = "DESLightChangeKey";
        public const string DESLight_Cmd_GetKeyVer = "DESLightGetKeyVer";

        /// <summary>
        /// Light has no FormatPICC, FreeMem or application commands among its values.
        /// </summary>
        public const string DESLight_Cmd_SetConfiguration = "DESLightSetConfiguration";
        public const string DESLight_Cmd_GetVersion = "DESLightGetVersion";
        public const string DESLight_Cmd_GetCardUID = "DESLightGetCardUID";

        public const string DESLight_Cmd_DecryptReaderId = "DESLightDecryptReaderId";

        public const string DESLight_Cmd_GetConfig = "DESLightUtilitiesGetConfig";
        public const string DESLight_Cmd_SetConfig = "DESLightUtilitiesSetConfig";

        public const string DESLight_Cmd_ActivateTMICol = "DESLightActivateTMICol";
        public const string DESLight_Cmd_DeActivateTMICol = "DESLightDeActivateTMICol";

        /// <summary>
        /// Light has one file-creation value, CreateTranMacFile; it has no data, backup, record or
        /// value file creation values.
        /// </summary>
        public const string DESLight_Cmd_CreateTranMacFile = "DESLightCreateTranMacFile";
        public const string DESLight_Cmd_ChangeFileSettings = "DESLightChangeFileSettings";

        public const string DESLight_Cmd_ReadData = "DESLightReadData";
        public const string DESLight_Cmd_WriteData = "DESLightWriteData";
        public const string DESLight_Cmd_GetValue = "DESLightGetValue";
        public const string DESLight_Cmd_Credit = "DESLightCredit";
        public const string DESLight_Cmd_Debit = "DESLightDebit";
        public const string DESLight_Cmd_LimitedCredit = "DESLightLimitedCredit";

        public const string DESLight_Cmd_ISOReadRecords = "DESLightISOReadRecords";
        public const string DESLight_Cmd_ISOUpdateRecord = "DESLightISOUpdateRecord";
        public const string DESLight_Cmd_ISOAppendRecord = "DESLightISOAppendRecord";

        public const string DESLight_Cmd_ISOReadBinary = "DESLightISOReadBinary";
        public const string DESLight_Cmd_ISOUpdateBinary = "DESLightISOUpdateBinary";
        public const string DESLight_Cmd_ISOSelectFile = "DESLightISOSelectFile";

        public const string DESLight_Cmd_ReadRecord = "DESLightReadRecord";
        public const string DESLight_Cmd_WriteRecord = "DESLightWriteRecord";
        public const string DESLight_Cmd_UpdateRecord = "DESLightUpdateRecord";
        public const string DESLight_Cmd_ClearRecord = "DESLightClearRecord";
        public const string DESLight_Cmd_Commit = "DESLightCommit";
        public const string DESLight_Cmd_Abort = "DESLightAbort";
        public const string DESLight_Cmd_CommitReaderId = "DESLightCommitReaderId";
        public const string DESLight_Cmd_GetTMI = "DESLightGetTMI";
        public const string DESLight_Cmd_CalculateTMV = "DESLightCalculateTMV";
        /// <summary>
        /// Light reset-auth value; EV2 and EV1 use "EV2ResetAuth" and "EV1ResetAuth".
        /// </summary>
        public const string DESLight_Cmd_ResetAuth = "DESLightResetAuth";
        public const string DESLight_Cmd_GetFileIDs = "DESLightGetFileIDs";
        public const string DESLight_Cmd_GetISOFileIDs = "DESLightGetISOFileIDs";
        public const string DESLight_Cmd_DeleteFile = "DESLightDeleteFile";
        public const string DESLight_Cmd_GetFileSettings = "DESLightGetFileSettings";
        #endregion

        #region VIRTUAL CARD COMMANDS

        /// <summary>
        /// The single Light value in its virtual card region is "ISO Select" with "DESLight" in
        /// front and the inner space kept.
        /// </summary>
        public const string DESLight_Cmd_IsoSelect = "DESLightISO Select";
        #endregion
        #endregion
    }
}
