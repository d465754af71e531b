/*
 * Holds named string values for headers, pages and commands, grouped in regions by tag family.
 * Wherever they serve as keys or are compared, the text counts, not the constant's name. Many
 * constants from different families hold one and the same value, and many others differ only by
 * trailing spaces. Those spaces are what keep the NTAG413DNA, NTAG424DNA and NTAG424DNA TT page
 * names apart. Most members are const, so their values are compiled into every caller, while the
 * NTAG413DNA group headers are static fields read at run time.
 */
namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Contains fields only, with no methods or instance state. Any string-keyed dictionary, such
    /// as the macro recorder's, treats equal values as one key, whichever constant supplied them.
    /// </summary>
    public class Ntagi2cCommandNames
    {

        #region NTAG21x

        /// <summary>
        /// This value is the leading part of many below, including Ntag5_Header and the NTAG203 and
        /// NTAG21x names. A StartsWith test against it matches all of them, while an equality test
        /// matches only itself.
        /// </summary>
        public const string Ntag_Header = "NTAG";
        public const string Ntag5_Header = "NTAG5";
        /// <summary>
        /// Constants named I2C here and in the NTAG5 region hold Link text, and those named
        /// I2CActive hold boost text. Code matching on the text has to use those words.
        /// </summary>
        public const string Ntag5_GPIO_Header = "NTAG5 GPIO";
        public const string Ntag5_I2C_Header = "NTAG5 Link";
        public const string Ntag5_I2CActive_Header = "NTAG5 boost";
        public const string Ntag5_Inventory_Header = "Inventory";
        public const string Ntag_Header_NDEF = "NDEF";
        public const string Ntag_Head_NTAG203 = "NTAG203";
        public const string Ntag_Header_NTAG203_Product = "NTAG203 Product";
        public const string Ntag_Header_NTAG203_Config = "NTAG203 User Configuration";
        public const string Ntag_Head_NTAG21x = "NTAG21x";
        public const string Ntag_Header_NTAG21x_Product = "NTAG21x Product";
        /// <summary>
        /// Holds the same value as Ntagi2c_Header_NTAG213TT_Product, so the two are interchangeable
        /// in any comparison and collide as keys.
        /// </summary>
        public const string Ntag_Header_NTAG213TT_Product = "NTAG213 Tag Tamper";
        public const string Ntag_ToolBar = "NTAG ToolBar";
        /// <summary>
        /// KeyStore, Ntagi2c_Provider and Ntagi2c_Cmd_Rwd_RFReset carry the Ntagi2c prefix but are
        /// declared in this region.
        /// </summary>
        public const string Ntagi2c_KeyStore = "KeyStore";


        /// <summary>
        /// Read and Write are also the values of the NTAGI2C and NTAGI2C Plus Read and Write
        /// constants, so all three families share one key for each.
        /// </summary>
        public const string Ntag_Cmd_Authenticate = "Authenticate";
        public const string Ntag_Cmd_Read = "Read";
        public const string Ntag_Cmd_Write = "Write";
        public const string Ntag_Cmd_WriteComp = "WriteComp";


        public const string Ntag_EV01_Cmd_PasswdAuth = "Password Authentication";
        public const string Ntag_EV01_Cmd_IncrementCntr = "Increment Counter";
        public const string Ntag_EV01_Cmd_ReadCntr = "Read Counter";
        public const string Ntag_EV01_Cmd_CheckTearingEvent = "Check Tearing Event";
        /// <summary>
        /// Get Version is shared with Ntagi2c_Cmd_GetVersion, Ntagi2cv2_Cmd_GetVersion and
        /// Ntag424DNA_GetVersion_Page. The NTAG413DNA and NTAG424DNA commands use prefixed values
        /// to stay distinct.
        /// </summary>
        public const string Ntag_EV01_Cmd_GetVersion = "Get Version";
        /// <summary>
        /// Fast Read equals the NTAGI2C and NTAGI2C Plus FastRead values.
        /// </summary>
        public const string Ntag_EV01_Cmd_FastRead = "Fast Read";
        /// <summary>
        /// Read Signature is also the value of Ntag413DNA_ReadVerify_Page.
        /// </summary>
        public const string Ntag_EV01_Cmd_ReadSignature = "Read Signature";
        public const string Ntag_EV01_Cmd_VerifySignature = "Verify Signature";
        public const string Ntag_EV01_Cmd_WriteSignature = "Write Signature";
        public const string Ntag_EV01_Cmd_LockSignature = "Lock Signature";

        public const string Ntag_Header_EditUserConfiguration = "Edit User Configuration";


        public const string Ntag_213TT_Cmd_ReadTTStatus = "Read TT Status";
        /// <summary>
        /// The trailing space is the only difference from Ntag_EV01_Cmd_ReadCntr. An ordinal
        /// comparison keeps the two apart, but trimming either side would merge them.
        /// </summary>
        public const string NTAG_Cmd_ReadCntr = "Read Counter ";


        public const string Ntagi2c_Provider = "Ntagi2cProvider";
        public const string Ntagi2c_Cmd_Rwd_RFReset = "Reset";


        #endregion


        #region NTAGI2C


        /// <summary>
        /// Ntagi2c_Header and Ntagi2c_Head_NTAGI2C hold the same text, so either matches wherever
        /// the other is compared.
        /// </summary>
        public const string Ntagi2c_Header = "NTAGI2C";
        public const string Ntagi2c_Head_NTAGI2C = "NTAGI2C";
        public const string Ntagi2c_Header_NTAGI2C_Product = "NTAGI2C Product";
        public const string Ntagi2c_Header_NTAG210U_Product = "NTAG210U Product";
        public const string Ntagi2c_Header_NTAG213TT_Product = "NTAG213 Tag Tamper";
       public const string Ntagi2c_Header_NTAGNDEF_RW = "NTAG NDEF Message R/W";
        /// <summary>
        /// Each command value in this region is matched word for word by a NTAGI2C Plus constant
        /// below.
        /// </summary>
        public const string Ntagi2c_Cmd_Read = "Read";
        public const string Ntagi2c_Cmd_Write = "Write";
        public const string Ntagi2c_Cmd_GetVersion = "Get Version";
        public const string Ntagi2c_Cmd_FastRead = "Fast Read";
        public const string Ntagi2c_Cmd_SectorSelect = "Sector Select";

        #endregion


        #region NTAGI2C Plus

        /// <summary>
        /// NTAGI2C Plus begins with the NTAGI2C header text, so prefix matching on NTAGI2C catches
        /// both families.
        /// </summary>
        public const string Ntagi2cv2_Head_NTAGI2CV2 = "NTAGI2C Plus";
        public const string Ntagi2cv2_Header_NTAGI2CV2_Product = "NTAGI2C Plus Product";
        /// <summary>
        /// Differs from Ntagi2c_Header_NTAGNDEF_RW in its first word, so the two NDEF pages stay
        /// separate keys.
        /// </summary>
        public const string Ntagi2cv2_Header_NTAGI2CV2NDEF_RW = "NTAGI2C NDEF Message R/W";
        public const string Ntagi2cv2_Cmd_Read = "Read";
        public const string Ntagi2cv2_Cmd_Write = "Write";
        /// <summary>
        /// Fast Write is the one command value in this region with no counterpart in the NTAGI2C
        /// region.
        /// </summary>
        public const string Ntagi2cv2_Cmd_FastWrite = "Fast Write";       
        public const string Ntagi2cv2_Cmd_GetVersion = "Get Version";
        public const string Ntagi2cv2_Cmd_FastRead = "Fast Read";
        public const string Ntagi2cv2_Cmd_SectorSelect = "Sector Select";

        #endregion

        #region NTAG413DNA

        public const string Ntag_Header_NTAG413_DNA = "NTAG413DNA";
        
        /// <summary>
        /// These group headers are static fields, not const, so they are read at run time rather
        /// than compiled into callers, and they can be reassigned. Security, Key, File and Data
        /// Management and Originality Check hold the same text as the NTAG424DNA group headers.
        /// Memory &amp; Config and ISO Support differ: the first by trailing spaces, the second by
        /// the spaces around its dash.
        /// </summary>
        public static string Ntag413_SecurityCommands_Header = "Security Management";
        public static string Ntag413_MemConfMgmt_Header = "Memory & Config Management";
        public static string Ntag413_KeyMgmt_Header = "Key Management";
        public static string Ntag413_FileMgmt_Header = "File Management";
        public static string Ntag413_DataMgmt_Header = "Data Management";
        public static string Ntag413_ISOSupport_Header = "ISO 7816 - 4 Support";
        /// <summary>
        /// Also equals Ntag424DNA_OriginalityCheck_Page, a page constant of the other family.
        /// </summary>
        public static string Ntag413_Originality_Check_Header = "Originality Check";

        /// <summary>
        /// Every page value from here through Set Configuration ends in one space. The NTAG424DNA
        /// pages mostly have none and the TT pages have two, which keeps the three families'
        /// same-named pages distinct.
        /// </summary>
        public const string Ntag413DNA_Authentication_Page = "Authentication ";
        public const string Ntag413DNA_GetVersion_Page = "Get Version ";
        public const string Ntag413DNA_ChangeKey_Page = "Change Key ";
        /// <summary>
        /// Equals Ntag424TT_Originality_Check_Header, which also ends in a single space.
        /// </summary>
        public const string Ntag413DNA_OriginalityCheck_Page = "Originality Check ";
        public const string Ntag413DNA_GetKeyVersion_Page = "Get Key Version ";
        public const string Ntag413DNA_ISOSelectFile_Page = "Select ";
        public const string Ntag413DNA_ISOReadUpdateBinary_Page = "Read & Update Binary ";
        public const string Ntag413DNA_DataAccess_Page = "Data Access ";
        public const string Ntag413DNA_GetFileCounters_Page = "Read NFC Counter ";
        public const string Ntag413DNA_GetChangeFileSettings_Page = "Get & Change File Settings ";
        public const string Ntag413DNA_SetConfiguration_Page = "Set Configuration ";
        /// <summary>
        /// No trailing space on this value or on NDEF Write; their NTAG424DNA forms add one space
        /// and their TT forms two.
        /// </summary>
        public const string Ntag413DNA_CMACVerification_Page = "CMAC Verification";
        public const string Ntag413DNA_NDEFReadWrite_Page = "NDEF Write";
        /// <summary>
        /// With no trailing space, this equals Ntag_EV01_Cmd_ReadSignature.
        /// </summary>
        public const string Ntag413DNA_ReadVerify_Page = "Read Signature";
        /// <summary>
        /// Differs from the NTAG424DNA authenticate value, which includes EV2.
        /// </summary>
        public const string Ntag413DNA_Cmd_AuthEV2First_OR_NonFirst = "Authenticate First/Non-First";
        /// <summary>
        /// Unlike most commands in this group it is prefixed, so it stays apart from the bare Get
        /// Version held by the NTAG21x, NTAGI2C and NTAG424DNA constants.
        /// </summary>
        public const string Ntag413DNA_Cmd_GetVersion = "NTAG413DNA Get Version";
        /// <summary>
        /// This is also Ntag424DNA_ChangeKey_Page's value, and it differs from
        /// Ntag413DNA_ChangeKey_Page only by that page's trailing space.
        /// </summary>
        public const string Ntag413DNA_Cmd_ChangeKey = "Change Key";
        public const string Ntag413DNA_Cmd_ReadSignature = "NTAG413DNA Read Signature";
        /// <summary>
        /// Equals Ntag424DNA_GetKeyVersion_Page.
        /// </summary>
        public const string Ntag413DNA_Cmd_GetKeyVersion = "Get Key Version";
        /// <summary>
        /// The ISO, data and file command values here have no family prefix, while all NTAG424DNA
        /// ones but the authenticate pair start with NTAG424DNA. None of them coincide.
        /// </summary>
        public const string Ntag413DNA_Cmd_ISOSelect = "ISO Select";
        public const string Ntag413DNA_Cmd_ISOReadBinary = "ISO Read Binary";
        public const string Ntag413DNA_Cmd_ISOUpdateBinary = "ISO Update Binary";
        public const string Ntag413DNA_Cmd_ReadData = "Read Data";
        public const string Ntag413DNA_Cmd_WriteData = "Write Data";
        public const string Ntag413DNA_Cmd_GetFileSettings = "Get File Settings";
        public const string Ntag413DNA_Cmd_GetFileCounters = "Get File Counters";
        public const string Ntag413DNA_Cmd_ChangeFileSettings = "Change File Settings";
        /// <summary>
        /// Equals Ntag424DNA_SetConfiguration_Page; Ntag413DNA_SetConfiguration_Page adds a
        /// trailing space.
        /// </summary>
        public const string Ntag413DNA_Cmd_SetConfiguration = "Set Configuration";
        public const string Ntag413DNA_Cmd_CalculateMACSDM = "Calculate MACSDM";
        #endregion

        #region NTAG424DNA

        public const string Ntag_Header_NTAG424_DNA = "NTAG424DNA";

        /// <summary>
        /// Unlike the NTAG413DNA group headers, these are const.
        /// </summary>
        public const string Ntag424_SecurityCommands_Header = "Security Management";
        /// <summary>
        /// Ends in one space, where the NTAG413DNA form has none and the TT form two, so the three
        /// Memory &amp; Config headers are distinct.
        /// </summary>
        public const string Ntag424_MemConfMgmt_Header = "Memory & Config Management ";
        public const string Ntag424_FileMgmt_Header = "File Management";
        public const string Ntag424_KeyMgmt_Header = "Key Management";
        public const string Ntag424_DataMgmt_Header = "Data Management";
        /// <summary>
        /// Written without spaces around the dash, unlike Ntag413_ISOSupport_Header.
        /// </summary>
        public const string Ntag424_ISOSupport_Header = "ISO 7816-4 Support";
        public const string Ntag424_Originality_Check_Header = "Originality Check";

        /// <summary>
        /// Pages from here through Get CardUID have no trailing space, so Get Version, Change Key,
        /// Get Key Version, Set Configuration and Select equal bare values held by other constants.
        /// </summary>
        public const string Ntag424DNA_Authentication_Page = "Authentication";
        public const string Ntag424DNA_GetVersion_Page = "Get Version";
        public const string Ntag424DNA_ChangeKey_Page = "Change Key";
        public const string Ntag424DNA_OriginalityCheck_Page = "Originality Check";
        public const string Ntag424DNA_GetKeyVersion_Page = "Get Key Version";
        /// <summary>
        /// Equals NTAG5_Select.
        /// </summary>
        public const string Ntag424DNA_ISOSelectFile_Page = "Select";
        public const string Ntag424DNA_ISOReadUpdateBinary_Page = "Read Update Binary";
        public const string Ntag424DNA_DataAccess_Page = "Data Access";
        public const string Ntag424DNA_GetFileCounters_Page = "Read NFC Counter";
        public const string Ntag424DNA_GetChangeFileSettings_Page = "Get/Change File Settings";
        public const string Ntag424DNA_SetConfiguration_Page = "Set Configuration";
        public const string Ntag424DNA_GetCardUID_Page = "Get CardUID";
        /// <summary>
        /// These last four pages end in one space, which separates them from their TT forms with
        /// two.
        /// </summary>
        public const string Ntag424DNA_ReadVerify_Page = "Read/Verify Signature ";
        public const string Ntag424DNA_CMACVerification_Page = "CMAC Verification ";
        public const string Ntag424DNA_NDEFReadWrite_Page = "NDEF Write ";
        public const string Ntag424DNA_EncryptionVerification_Page = "Encryption Verification ";
        
        /// <summary>
        /// The two authenticate values name EV2 or LRP instead of carrying the NTAG424DNA prefix,
        /// so they differ from each other and from the NTAG413DNA one.
        /// </summary>
        public const string Ntag424DNA_Cmd_AuthEV2First_OR_NonFirst = "Authenticate EV2 First/Non-First";
        public const string Ntag424DNA_Cmd_AuthLRPFirst_OR_NonFirst = "Authenticate LRP First/Non-First";
        /// <summary>
        /// From here each command value starts with NTAG424DNA and a space, which keeps it apart
        /// from the NTAG413DNA and NTAG21x commands with the same words.
        /// </summary>
        public const string Ntag424DNA_Cmd_GetVersion = "NTAG424DNA Get Version";
        public const string Ntag424DNA_Cmd_ChangeKey = "NTAG424DNA Change Key";
        public const string Ntag424DNA_Cmd_ReadSignature = "NTAG424DNA Read Signature";
        public const string Ntag424DNA_Cmd_VerifySignature = "NTAG424DNA Verify Signature";
        public const string Ntag424DNA_Cmd_GetKeyVersion = "NTAG424DNA Get Key Version";
        public const string Ntag424DNA_Cmd_ISOSelect = "NTAG424DNA ISO Select";
        public const string Ntag424DNA_Cmd_ISOReadBinary = "NTAG424DNA ISO Read Binary";
        public const string Ntag424DNA_Cmd_ISOUpdateBinary = "NTAG424DNA ISO Update Binary";
        public const string Ntag424DNA_Cmd_ReadData = "NTAG424DNA Read Data";
        public const string Ntag424DNA_Cmd_WriteData = "NTAG424DNA Write Data";
        public const string Ntag424DNA_Cmd_GetFileSettings = "NTAG424DNA Get File Settings";
        public const string Ntag424DNA_Cmd_GetFileCounters = "NTAG424DNA Get File Counters";
        public const string Ntag424DNA_Cmd_ChangeFileSettings = "NTAG424DNA Change File Settings";
        public const string Ntag424DNA_Cmd_SetConfiguration = "NTAG424DNA Set Configuration";
        public const string Ntag424DNA_Cmd_GetCardUID = "NTAG424DNA Get CardUID";
        public const string Ntag424DNA_Cmd_CalculateMACSDM = "NTAG424DNA Calculate MACSDM";
        public const string Ntag424DNA_Cmd_DecryptSDMPICCData = "NTAG424DNA Decrypt SDM PICC Data";
        public const string Ntag424DNA_Cmd_DecryptSDMENCData = "NTAG424DNA Decrypt SDM ENC Data";

        #endregion


        #region NTAG424DNA TT
        /// <summary>
        /// The TT constants reuse the NTAG424DNA texts with trailing spaces added. Group headers
        /// get one space, except Memory &amp; Config, which gets two because its NTAG424DNA form
        /// already has one. Pages get two.
        /// </summary>
        public const string Ntag_Header_NTAG424_DNA_TT= "NTAG424DNA TagTamper";
      
        public const string Ntag424TT_SecurityCommands_Header = "Security Management ";
        public const string Ntag424TT_MemConfMgmt_Header = "Memory & Config Management  ";
        public const string Ntag424TT_FileMgmt_Header = "File Management ";
        public const string Ntag424TT_KeyMgmt_Header = "Key Management ";
        public const string Ntag424TT_DataMgmt_Header = "Data Management ";
        public const string Ntag424TT_ISOSupport_Header = "ISO 7816-4 Support ";
        public const string Ntag424TT_Originality_Check_Header = "Originality Check ";

        public const string Ntag424DNATT_Authentication_Page = "Authentication  ";
        public const string Ntag424DNATT_GetVersion_Page = "Get Version  ";
        public const string Ntag424DNATT_ChangeKey_Page = "Change Key  ";
        public const string Ntag424DNATT_OriginalityCheck_Page = "Originality Check  ";
        public const string Ntag424DNATT_GetKeyVersion_Page = "Get Key Version  ";
        public const string Ntag424DNATT_ISOSelectFile_Page = "Select  ";
        public const string Ntag424DNATT_ISOReadUpdateBinary_Page = "Read Update Binary  ";
        public const string Ntag424DNATT_DataAccess_Page = "Data Access  ";
        public const string Ntag424DNATT_GetFileCounters_Page = "Read NFC Counter  ";
        public const string Ntag424DNATT_GetChangeFileSettings_Page = "Get/Change File Settings  ";
        public const string Ntag424DNATT_SetConfiguration_Page = "Set Configuration  ";
        public const string Ntag424DNATT_GetCardUID_Page = "Get CardUID  ";
        public const string Ntag424DNATT_ReadVerify_Page = "Read/Verify Signature  ";
        public const string Ntag424DNATT_CMACVerification_Page = "CMAC Verification  ";
        public const string Ntag424DNATT_NDEFReadWrite_Page = "NDEF Write  ";


        /// <summary>
        /// Has the Ntag424DNA prefix and no trailing space, yet it is declared in the TT region.
        /// </summary>
        public const string Ntag424DNA_GetTTStatus_Page = "Get TT Status";

        public const string Ntag424DNATT_EncryptionVerification_Page = "Encryption Verification  ";

        /// <summary>
        /// Writes TTStatus without a space, unlike the page value.
        /// </summary>
        public const string Ntag424DNA_Cmd_GetTTStatus = "NTAG424DNA Get TTStatus";

        #endregion NTAG424DNA TT

        #region NTAG5
        /// <summary>
        /// Each authenticate header equals its matching page value, both ending in one space. The
        /// same pairing of equal header and page values holds for the memory, security settings,
        /// originality signature and GPIO settings constants below.
        /// </summary>
        public const string NTAG5_GPIO_Authenticate_Header = "NTAG5 GPIO Authenticate ";
        public const string NTAG5_I2C_Authenticate_Header = "NTAG5 Link Authenticate ";
        public const string NTAG5_I2CActive_Authenticate_Header = "NTAG5 boost Authenticate ";
        public const string NTAG5_GPIO_Authenticate_Page = "NTAG5 GPIO Authenticate ";
        public const string NTAG5_I2C_Authenticate_Page = "NTAG5 Link Authenticate ";
        public const string NTAG5_I2CActive_Authenticate_Page = "NTAG5 boost Authenticate ";

        /// <summary>
        /// Word separators vary within this group (a space, an underscore or none), so retyped text
        /// easily fails to match.
        /// </summary>
        public const string NTAG5_Cmd_Plutus_AuthenticateTAM1 = "NTAG5_Authenticate TAM1";
        public const string NTAG5_Cmd_Plutus_AuthenticateTAM2 = "NTAG5_Authenticate TAM2";
        public const string NTAG5_Cmd_Plutus_AuthenticateMAM = "NTAG5_Authenticate MAM";
        public const string NTAG5_Cmd_Plutus_Challenge = "NTAG5_Challenge";
        public const string NTAG5_Cmd_Plutus_ReadBuffer = "NTAG5_Read Buffer";
        public const string NTAG5_Cmd_Plutus_Read_Config = "NTAG5_Read Config";
        public const string NTAG5_Cmd_Plutus_Write_Config = "NTAG5_Write Config";
        public const string NTAG5_Cmd_Plutus_Parameter_Request = "NTAG5_Parameter_Request";
        public const string NTAG5_Cmd_Plutus_Parameter_Select = "NTAG5_Parameter_Select";

        public const string NTAG5_GPIO_Memory_Header = "NTAG5 GPIO Memory ";
        public const string NTAG5_I2C_Memory_Header = "NTAG5 Link Memory ";
        public const string NTAG5_I2CActive_Memory_Header = "NTAG5 boost Memory ";

        public const string NTAG5_GPIO_Memory_Page = "NTAG5 GPIO Memory ";

        /// <summary>
        /// Boost is capitalised here but lowercase in the header, authenticate, memory and security
        /// texts; an ordinal comparison treats the two as different.
        /// </summary>
        public const string NTAG5_GPIO_EditConfiguration_Page = "NTAG5 GPIO Edit Configuration bytes";
        public const string NTAG5_Link_EditConfiguration_Page = "NTAG5 Link Edit Configuration bytes";
        public const string NTAG5_Boost_EditConfiguration_Page = "NTAG5 Boost Edit Configuration bytes";

        public const string NTAG5_I2C_Memory_Page = "NTAG5 Link Memory ";
        public const string NTAG5_I2CActive_Memory_Page = "NTAG5 boost Memory ";

        /// <summary>
        /// Only the GPIO settings have header constants.
        /// </summary>
        public const string NTAG5_TAG_Configuration_Headers = "GPIO TAG Configuration Settings";
        public const string NTAG5_StatusRegister_Headers = "GPIO Status Register Settings";
        public const string NTAG5_PulseWidthModulation_Headers = "GPIO Pulse Width Modulation & Configuration Settings";
        public const string NTAG5_PulseWidthModulationDutyCycle_Headers = "GPIO Pulse Width Modulation Duty Cycle Settings";
        public const string NTAG5_EventDetection_Headers = "GPIO Event Detection Pin Configuration Settings";
        public const string NTAG5_ResetClear_Headers = "GPIO Reset & Clear Event Detection Register Settings";
        public const string NTAG5_EnergyHarvest_Headers = "GPIO Energy Harvesting Settings";
 


        public const string NTAG5_TAG_Configuration_Page = "GPIO TAG Configuration Settings";
        public const string NTAG5_StatusRegister_Page = "GPIO Status Register Settings";
        public const string NTAG5_PulseWidthModulation_Page = "GPIO Pulse Width Modulation & Configuration Settings";
        public const string NTAG5_PulseWidthModulationDutyCycle_Page = "GPIO Pulse Width Modulation Duty Cycle Settings";
        public const string NTAG5_EventDetection_Page = "GPIO Event Detection Pin Configuration Settings";
        public const string NTAG5_ResetClear_Page = "GPIO Reset & Clear Event Detection Register Settings";
        public const string NTAG5_EnergyHarvest_Page = "GPIO Energy Harvesting Settings";
        /// <summary>
        /// The Link and Boost settings pages include Synch Data &amp; WDT and I2C Slave and Master
        /// entries that the GPIO set lacks, and Boost also has an Active NFC configuration entry.
        /// </summary>
        public const string NTAG5_Link_TAG_Configuration_Page = "Link TAG Configuration Settings";
        public const string NTAG5_Link_StatusRegister_Page = "Link Status Register Settings";
        public const string NTAG5_Link_PulseWidthModulation_Page = "Link Pulse Width Modulation & Configuration Settings";
        public const string NTAG5_Link_PulseWidthModulationDutyCycle_Page = "Link Pulse Width Modulation Duty Cycle Settings";
        public const string NTAG5_Link_EventDetection_Page = "Link Event Detection Pin Configuration Settings";
        public const string NTAG5_Link_ResetClear_Page = "Link Reset & Clear Event Detection Register Settings";
        public const string NTAG5_Link_EnergyHarvest_Page = "Link Energy Harvesting Settings";
        public const string NTAG5_Link_SynchAndWDT_Page = "Link Synch Data & WDT Register Settings";
        public const string NTAG5_Link_I2CSlaveAndMaster_Page = "Link I2C Slave and Master Register Settings";
        

        public const string NTAG5_Boost_TAG_Configuration_Page = "Boost TAG Configuration Settings";
        public const string NTAG5_Boost_ActiveNFCConfiguration = "Boost Active NFC Configuration Settings";
        public const string NTAG5_Boost_StatusRegister_Page = "Boost Status Register Settings";
        public const string NTAG5_Boost_PulseWidthModulation_Page = "Boost Pulse Width Modulation & Configuration Settings";
        public const string NTAG5_Boost_PulseWidthModulationDutyCycle_Page = "Boost Pulse Width Modulation Duty Cycle Settings";
        public const string NTAG5_Boost_EventDetection_Page = "Boost Event Detection Pin Configuration Settings";
        public const string NTAG5_Boost_ResetClear_Page = "Boost Reset & Clear Event Detection Register Settings";
        public const string NTAG5_Boost_EnergyHarvest_Page = "Boost Energy Harvesting Settings";
        public const string NTAG5_Boost_SynchAndWDT_Page = "Boost Synch Data & WDT Register Settings";
        public const string NTAG5_Boost_I2CSlaveAndMaster_Page = "Boost I2C Slave and Master Register Settings";


        /// <summary>
        /// Each value in this run is its constant name with Cmd_Plutus_ removed, for example
        /// NTAG5_ReadBlock.
        /// </summary>
        public const string NTAG5_Cmd_Plutus_ReadBlock = "NTAG5_ReadBlock";
        public const string NTAG5_Cmd_Plutus_ExtendedReadSingleBlock = "NTAG5_ExtendedReadSingleBlock";
        public const string NTAG5_Cmd_Plutus_ReadMultipleBlock = "NTAG5_ReadMultipleBlock";
        public const string NTAG5_Cmd_Plutus_ExtendedReadMultipleBlock = "NTAG5_ExtendedReadMultipleBlock";
        public const string NTAG5_Cmd_Plutus_ReadSRAM = "NTAG5_ReadSRAM";
        public const string NTAG5_Cmd_Plutus_WriteSRAM = "NTAG5_WriteSRAM";
        public const string NTAG5_Cmd_Plutus_ReadI2C = "NTAG5_ReadI2C";
        public const string NTAG5_Cmd_Plutus_WriteI2C = "NTAG5_WriteI2C";
        public const string NTAG5_Cmd_Plutus_FastRead = "NTAG5_FastRead";
        public const string NTAG5_Cmd_Plutus_ExtendedFastRead = "NTAG5_ExtendedFastRead";
        public const string NTAG5_Cmd_Plutus_WriteBlock = "NTAG5_WriteBlock";
        public const string NTAG5_Cmd_Plutus_ExtendedWriteSingleBlock = "NTAG5_ExtendedWriteSingleBlock";
        public const string NTAG5_Cmd_Plutus_WriteMultipleBlocks = "NTAG5_WriteMultipleBlocks";
        public const string NTAG5_Cmd_Plutus_LockBlock = "NTAG5_LockBlock";
        public const string NTAG5_Cmd_Plutus_ExtendedLockBlock = "NTAG5_ExtendedLockBlock";
        public const string NTAG5_Cmd_Plutus_WriteAFI = "NTAG5_WriteAFI";
        public const string NTAG5_Cmd_Plutus_LockAFI = "NTAG5_LockAFI";
        public const string NTAG5_Cmd_Plutus_WriteDSFID = "NTAG5_WriteDSFID";
        public const string NTAG5_Cmd_Plutus_LockDSFID = "NTAG5_LockDSFID";
        public const string NTAG5_Cmd_Plutus_SetEAS = "NTAG5_SetEAS";
        public const string NTAG5_Cmd_Plutus_ReSetEAS = "NTAG5_ReSetEAS";
        public const string NTAG5_Cmd_Plutus_LockEAS = "NTAG5_LockEAS";
        public const string NTAG5_Cmd_Plutus_WriteEASID = "NTAG5_WriteEASID";
        public const string NTAG5_Cmd_Plutus_EASAlarm = "NTAG5_EASAlarm";
        public const string NTAG5_Cmd_Plutus_GetSystemInformation = "NTAG5_GetSystemInformation";
        public const string NTAG5_Cmd_Plutus_GetMultiBlockSecurityStatus = "NTAG5_GetMultiBlockSecurityStatus";
        public const string NTAG5_Cmd_Plutus_ExtendedGetMultiBlockSecurityStatus = "NTAG5_ExtendedGetMultiBlockSecurityStatus";

        /// <summary>
        /// Has no space between Read and Config, unlike NTAG5_Cmd_Plutus_Read_Config, so the two
        /// are separate keys.
        /// </summary>
        public const string NTAG5_Cmd_DNA_Read_Config = "NTAG5_ReadConfig";

        public const string NTAG5_GPIO_Security_Settings_Header = "NTAG5 GPIO Security Settings";
        public const string NTAG5_I2C_Security_Settings_Header = "NTAG5 Link Security Settings";
        public const string NTAG5_I2CActive_Security_Settings_Header = "NTAG5 boost Security Settings";

        public const string NTAG5_GPIO_Security_Settings_Page = "NTAG5 GPIO Security Settings";
        public const string NTAG5_I2C_Security_Settings_Page = "NTAG5 Link Security Settings";
        public const string NTAG5_I2CActive_Security_Settings_Page = "NTAG5 boost Security Settings";

        public const string NTAG5_Originality_Signature_Page = "NTAG5 Originality Signature";
        public const string NTAG5_Originality_Signature_Header = "NTAG5 Originality Signature";

           /// <summary>
           /// NTAG5_Cmd_Read_Sig and NTAG5_Cmd_Write_Sig hold different strings.
           /// </summary>
           public const string NTAG5_Cmd_Read_Sig = "NTAG5_Read_Sig";
        /// <summary>
        /// Neither signature value here equals NTAG5_Cmd_Plutus_ReadSignature, whose text is
        /// spelled out and ends in a space.
        /// </summary>
        public const string NTAG5_Cmd_Write_Sig = "NTAG5_Write_Sig";

        /// <summary>
        /// The underscore between Validation and Check is what separates this from
        /// NTAG5_Cmd_Plutus_ValidationCheck.
        /// </summary>
        public const string NTAG5_Cmd_Validation_Check = "NTAG5_Validation_Check";
        public const string NTAG5_Cmd_Plutus_GetRandomNumber = "NTAG5_GetRandomNumber";
        public const string NTAG5_Cmd_Plutus_SetPassword = "NTAG5_SetPassword";
        public const string NTAG5_Cmd_Plutus_WritePassword = "NTAG5_WritePassword";
        public const string NTAG5_Cmd_Plutus_LockPassword = "NTAG5_LockPassword";
        public const string NTAG5_Cmd_Plutus_ProtectPage = "NTAG5_ProtectPage";
        public const string NTAG5_Cmd_Plutus_LockPageProtection = "NTAG5_LockPageProtection";
        public const string NTAG5_Cmd_Plutus_64BitProtection = "NTAG5_64BitProtection";
        public const string NTAG5_Cmd_Plutus_PasswordProtect = "NTAG5_PasswordProtect";
        public const string NTAG5_Cmd_Plutus_EnablePrivacy = "NTAG5_EnablePrivacy";
        public const string NTAG5_Cmd_Plutus_Destroy = "NTAG5_Destroy";
        public const string NTAG5_Cmd_Plutus_PickRandomID = "NTAG5_PickRandomID";
        public const string NTAG5_Cmd_Plutus_GetNXPSystemInformation = "NTAG5_GetNXPSystemInformation";
        public const string NTAG5_Cmd_Plutus_ExtendedGetSystemInformation = "NTAG5_ExtendedGetSystemInformation";
        /// <summary>
        /// Ends in a trailing space, the only Plutus command value that does.
        /// </summary>
        public const string NTAG5_Cmd_Plutus_ReadSignature = "NTAG5_ReadSignature ";
        public const string NTAG5_Cmd_Plutus_ValidationCheck = "NTAG5_ValidationCheck";

        /// <summary>
        /// These configuration, select and serial-number values carry no NTAG5_ prefix. The AL_
        /// prefix is what keeps the ALLayer pair apart from SetConfig and GetConfig.
        /// </summary>
        public const string NTAG5_SetConfig = "SetConfig";
        public const string NTAG5_GetConfig = "GetConfig";
        public const string ALLayer_NTAG5_GetConfig = "AL_GetConfig";
        public const string ALLayer_NTAG5_SetConfig = "AL_SetConfig";
        public const string NTAG5_Select = "Select";
        public const string NTAG5_ResetToReady = "ResetToReady";
        public const string NTAG5_SetSerialNo = "SetSerialNo";
        public const string NTAG5_GetSerialNo = "GetSerialNo";

        /// <summary>
        /// The inventory values return to the NTAG5_ prefix, with the Fast, Page and Extended
        /// variants each a separate value.
        /// </summary>
        public const string NTAG5_InventoryRead = "NTAG5_InventoryRead";
        public const string NTAG5_FastInventoryRead = "NTAG5_FastInventoryRead";
        public const string NTAG5_InventoryPageRead = "NTAG5_InventoryPageRead";
        public const string NTAG5_FastInventoryPageRead = "NTAG5_FastInventoryPageRead";
        public const string NTAG5_InventoryReadExtended = "NTAG5_InventoryReadExtended";
        public const string NTAG5_FastInventoryReadExtended = "NTAG5_FastInventoryReadExtended";


        #endregion NTAG5

    }
}
