/*
 * Declares named string constants in pairs of roles: group labels, and the command identifiers
 * listed under each label. One set carries AV3 in its names; the other, lower down, does not.
 * Every member is a public const string, so each is implicitly static, read through the type name,
 * and holds no state that can change. Nothing in the class reads, checks or enumerates these
 * values. The layout of a label followed by its commands exists only in declaration order.
 */
using System;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Const values are copied into each calling assembly at compile time. If a value here changes,
    /// callers in other assemblies see the new text only after they are rebuilt. Creating an
    /// instance of this class gives access to nothing extra.
    /// </summary>
    public class SamCommandNames
    {
        /// <summary>
        /// The two family labels differ in their text, so they never compare equal. Code that
        /// selects a family by string should pass the constant rather than retyped text, because
        /// one changed character, space or slash produces a different key.
        /// </summary>
        public const string SAMAV2Header = "SAM AV1/AV2";
        public const string SAMAV3Header = "SAM AV3";
        /// <summary>
        /// Declaration order has no runtime effect. A label followed by the command constants
        /// beneath it is a grouping for readers only; the class does not link a command to its
        /// label in any way.
        /// </summary>
        public const string SAMAV3Header_HostCommunication = "SAM Host Communication"; 

        /// <summary>
        /// These two labels sit under the host communication label by position alone. Their values
        /// use spaced, readable text, unlike the command identifiers that follow.
        /// </summary>
        public const string SAMAV3Header_AuthenticateHost = "Authenticate Host";       
        public const string SAMAV3Header_LockUnlock = "Lock / Unlock";

        /// <summary>
        /// Most Cmd_ values join words with underscores, while labels use spaces. A few commands
        /// further down use spaces too, such as the RC and PL entries. So the form of a value alone
        /// cannot tell a label from a command.
        /// </summary>
        public const string Cmd_SAM_AV3_AuthHost = "SAM_AV3_AuthHost";
        /// <summary>
        /// This value, "LockUnlock", has no prefix, yet it still differs from Cmd_SAM_LockUnlock
        /// ("SAM_LockUnlock"). The AV3 and non-AV3 lock commands therefore never share a string.
        /// </summary>
        public const string Cmd_SAM_AV3_LockUnlock = "LockUnlock";


        public const string SAMAV3Header_Configuration = "Configuration";
        public const string SAMAV3Header_GetVersion = "Get Version";
        /// <summary>
        /// The value ends in a space, so it does not equal ExchangeHeader ("Exchange") under the
        /// ordinal comparison that == and string.Equals use by default. Trimming either value would
        /// make the two collide.
        /// </summary>
        public const string SAMAV3Header_Exchange = "Exchange ";
        public const string SAMAV3Header_DisableCrypto = "Disable Crypto";
        public const string SAMAV3Header_LoadInitVector = "Load InitVector";
        public const string SAMAV3Header_KillAuthentication = "Kill Authentication";
        public const string SAMAV3Header_SelectApplication = "Select Application";
        public const string SAMAV3Header_GetRandom = "Get Random";
        public const string SAMAV3Header_Sleep = "Sleep/PowerSaving";
        /// <summary>
        /// This label is plural while its command value, SAM_AV3_SetConfiguration, is singular.
        /// Labels and identifiers are independent strings, and nothing here keeps them in step.
        /// </summary>
        public const string SAMAV3Header_SetConfiguration = "Set Configurations";
        

        /// <summary>
        /// Several commands in this block have no label constant of their own, such as the key
        /// usage counter and dump entries. A command does not need a matching label to be declared.
        /// </summary>
        public const string Cmd_SAM_AV3_GetVersion = "SAM_AV3_GetVersion";
        public const string Cmd_SAM_AV3_ExchangeData = "AV3_ExchangeData";
        public const string Cmd_SAM_AV3_GetRandomNbr = "SAM_AV3_RandomNbr";
        public const string Cmd_SAM_AV3_SelectApplication = "SAM_AV3_SelectApplication";
        public const string Cmd_SAM_AV3_Sleep = "SAM_AV3_Sleep";
        public const string Cmd_SAM_AV3_DisableCrypto = "SAM_AV3_DisableCrypto";
        public const string Cmd_SAM_AV3_KillAuthentication = "SAM_AV3_KillAuthentication";
        public const string Cmd_SAM_AV3_LoadInitVector = "SAM_AV3_LoadInitVector";
        /// <summary>
        /// The change and get key usage counter commands are placed in this block. The Change
        /// KUCEntry label, however, sits under key management. Placement does not decide which
        /// label a command belongs to.
        /// </summary>
        public const string Cmd_SAM_AV3_ChangeKeyUsageCounter = "SAM_AV3_ChangeKeyUsageCounter";
        public const string Cmd_SAM_AV3_GetKeyUsageCounter = "SAM_AV3_GetKeyUsageCounter";
        public const string Cmd_SAM_AV3_DumpSessionKey = "SAM_AV3_DumpSessionKey";
        public const string Cmd_SAM_AV3_DumpSecretKey = "SAM_AV3_DumpSecretKey";
        public const string Cmd_SAM_AV3_SetConfiguration = "SAM_AV3_SetConfiguration";



        /// <summary>
        /// The three commands that follow use the SAM_AV3_ prefix and an _Authenticate suffix. The
        /// two MAM entries differ only by the digit 1 or 2 in their value.
        /// </summary>
        public const string ICODeDNAAV3Header = "ISO/IEC29167-10";
        public const string ICODEDNATAMAuth = "TAM Authentication";
        public const string ICODEDNAMAMAuth = "MAM Authentication";
        
        public const string Cmd_SAM_AV3_TAM = "SAM_AV3_TAM_Authenticate";
        public const string Cmd_SAM_AV3_MAM1 = "SAM_AV3_MAM1_Authenticate";
        public const string Cmd_SAM_AV3_MAM2 = "SAM_AV3_MAM2_Authenticate";
        
        
        /// <summary>
        /// This label has no space between its words. It therefore does not equal KeyHeader ("SAM
        /// Key Management"), and neither label can stand in for the other.
        /// </summary>
        public const string SAMAV3Header_KeyManagement = "KeyManagement";
      

        public const string SAMAV3Header_ChangeKeyEntry = "Change KeyEntry";       
        public const string SAMAV3Header_ChangeKUCEntry = "Change KUCEntry";        
        public const string SAMAV3Header_DumpSessionKey = "Dump SessionKey";
        public const string SAMAV3Header_EncipherKey = "Encipher KeyEntry";
        public const string SAMAV3Header_DeriveKey = "Derive Key";
               

        /// <summary>
        /// GetKeyEntry and DisableKeyEntry have no label of their own in this block.
        /// ChangeKeyEntry, EncipherKeyEntry and DeriveKey do.
        /// </summary>
        public const string Cmd_SAM_AV3_GetKeyEntry = "SAM_AV3_GetKeyEntry";    
        public const string Cmd_SAM_AV3_ChangeKeyEntry = "SAM_AV3_ChangeKeyEntry";
        public const string Cmd_SAM_AV3_DisableKeyEntry = "SAM_AV3_DisableKeyEntry";
        public const string Cmd_SAM_AV3_EncipherKeyEntry = "SAM_AV3_EncipherKeyEntry";
        public const string Cmd_SAM_AV3_DeriveKey = "SAM_AV3_DeriveKey";


        /// <summary>
        /// This value equals PKIKeyManagementHeader: both are "PKI Key Management". Using both as
        /// case labels in one switch is a compile error. Adding both as keys to one Dictionary
        /// makes the second Add throw.
        /// </summary>
        public const string SAMAV3Header_PKI = "PKI Key Management";
        public const string SAMAV3Header_PKIGenerateKeyPair = "PKI GenerateKeyPair";       
        public const string SAMAV3Header_PKIImportKey = "PKI ImportKey";       
        public const string SAMAV3Header_PKIExportKey = "PKI ExportKey";       
        public const string SAMAV3Header_PKIEncipherKeyEntry = "PKI EncipherKeyEntry";
        public const string SAMAV3Header_PKIUpdateKeyEntry = "PKI UpdateKeyEntry";       
        public const string SAMAV3Header_PKISignatures = "PKI Signatures";
        public const string SAMAV3Header_PKIEncipherDecipher = "PKI EncipherDecipher";

        /// <summary>
        /// Each PKI command in this block repeats its constant name after the Cmd_ part, with the
        /// SAM_AV3_PKI_ prefix, except the last two ECC entries further down.
        /// </summary>
        public const string Cmd_SAM_AV3_PKI_GenerateKeyPair = "SAM_AV3_PKI_GenerateKeyPair";       
        public const string Cmd_SAM_AV3_PKI_ExportPrivateKey = "SAM_AV3_PKI_ExportPrivateKey"; 
        public const string Cmd_SAM_AV3_PKI_ExportPublicKey = "SAM_AV3_PKI_ExportPublicKey";       
        public const string Cmd_SAM_AV3_PKI_GenerateHash = "SAM_AV3_PKI_GenerateHash";        
        public const string Cmd_SAM_AV3_PKI_GenerateSignature = "SAM_AV3_PKI_GenerateSignature";        
        public const string Cmd_SAM_AV3_PKI_ImportKey = "SAM_AV3_PKI_ImportKey";        
        public const string Cmd_SAM_AV3_PKI_SendSignature = "SAM_AV3_PKI_SendSignature";       
        public const string Cmd_SAM_AV3_PKI_EncipherKeyEntries = "SAM_AV3_PKI_EncipherKeyEntries";
        public const string Cmd_SAM_AV3_PKI_UpdateKeyEntries = "SAM_AV3_PKI_UpdateKeyEntries";        
        public const string Cmd_SAM_AV3_PKI_VerifySignature = "SAM_AV3_PKI_VerifySignature";      
        public const string Cmd_SAM_AV3_PKI_EncipherData = "SAM_AV3_PKI_EncipherData";       
        public const string Cmd_SAM_AV3_PKI_DecipherData = "SAM_AV3_PKI_DecipherData";
        /// <summary>
        /// This label is declared among command constants rather than with the other PKI labels
        /// above. Position carries no meaning for the compiler, so it behaves the same as the rest.
        /// </summary>
        public const string SAMAV3Header_PKIImportEccKey = "PKI ImportEccKey";

        public const string Cmd_SAM_AV3_PKI_ImportEccKey = "SAM_AV3_PKI_ImportEccKey";
        public const string Cmd_SAM_AV3_PKI_ImportEccCurve = "SAM_AV3_PKI_ImportEccCurve";
        /// <summary>
        /// Unlike the two ECC import entries above, these two values use spaced text shaped like a
        /// label. None of them equals any label constant in this class, but the SAM_AV3_PKI_ prefix
        /// cannot be relied on to find every PKI command.
        /// </summary>
        public const string Cmd_SAM_AV3_PKI_ExportEccPublicKey = "PKI ExportEccKey";
        public const string Cmd_SAM_AV3_PKI_VerifyEccSignature = "PKI VerifyEccSignature";


        /// <summary>
        /// This value equals OfflineCryptoHeader. The same switch and dictionary collision
        /// described for the PKI key management labels applies to this pair.
        /// </summary>
        public const string SAMAV3Header_OfflineCrypto = "Offline Crypto";
        public const string SAMAV3Header_ActivateOfflineKey = "Activate OfflineKey";
        
        /// <summary>
        /// The offline commands use the prefix "SamAV3_". That is a third form, beside "SAM_AV3_"
        /// and "AV3_". Ordinal comparison is case-sensitive, so "SamAV3" and "SAMAV3" never match.
        /// </summary>
        public const string Cmd_SAM_AV3_ActivateOfflineKey = "SamAV3_ActivateOfflineKey"; 


        public const string SAMAV3Header_OfflineChangeDisableKey = "Offline ChangeDisableKey";
        public const string Cmd_SAM_AV3_ChangeKeyEntryOffline = "SamAV3_ChangeKeyEntryOffline";
        public const string Cmd_SAM_AV3_DisableKeyEntryOffline = "SamAV3_DisableKeyEntryOffline";

        public const string SAMAV3Header_OfflineChangeKUC = "Offline ChangeKUC";
        /// <summary>
        /// The value reads OfflineChangeKUC, in a different word order from the constant name.
        /// Callers should refer to the constant rather than rebuild the text from the name.
        /// </summary>
        public const string Cmd_SAM_AV3_ChangeKeyUsageCounterOffline = "SamAV3_OfflineChangeKUC";


        /// <summary>
        /// This label covers MAC generation and verification, enciphering and deciphering, each
        /// with an offline variant, and the two secure messaging commands at the end of the block.
        /// </summary>
        public const string SAMAV3Header_DataProcessing = "Data-Processing";        
        public const string Cmd_SAM_AV3_SAM_GenerateMAC = "SamAV3_GenerateMAC";
        public const string Cmd_SAM_AV3_VerifyMAC = "SamAV3_VerifyMAC";
        public const string Cmd_SAM_AV3_EncipherData = "SamAV3_EncipherData";
        public const string Cmd_SAM_AV3_EncipherDataOffline = "SamAV3_EncipherDataOffline";
        public const string Cmd_SAM_AV3_DecipherData = "SamAV3_DecipherData";
        public const string Cmd_SAM_AV3_DecipherOfflineData = "SamAV3_DecipherOfflineData";
        /// <summary>
        /// These two values begin with "AV3_" rather than the "SamAV3_" used by the data processing
        /// commands above them.
        /// </summary>
        public const string Cmd_SAM_AV3_Apply_SM = "AV3_Apply_SM";
        public const string Cmd_SAM_AV3_Remove_SM = "AV3_Remove_SM";


        /// <summary>
        /// This label differs from ISOACTIVATIONHeader only by the spaces around the hyphen. The
        /// layer labels differ the same way from ISO14443AL3Header and ISO14443AL4Header, so the
        /// AV3 and non-AV3 labels stay distinct.
        /// </summary>
        public const string AV3ISOACTIVATIONHeader = "X - Card Activation";
        public const string ISO14443AL3Header_AV3 = "ISO14443A -3";
        public const string ISO14443AL4Header_AV3 = "ISO14443A -4";
        
        /// <summary>
        /// The AV3 activation commands begin with "X-", while their non-AV3 counterparts begin with
        /// "X_". That single character keeps each pair apart. The idle entry's value ends in
        /// Activate_Card, not ActivateIdle.
        /// </summary>
        public const string Cmd_X_ISO14443_3_ActivateIdle_AV3 = "X-ISO14443_3_Activate_Card";
        public const string Cmd_X_ISO14443_3_ActivateWakeUp_AV3 = "X-ISO14443_3_ActivateWakeUp";
        public const string Cmd_X_ISO14443_3_AnticollisionSelect_AV3 = "X-ISO14443_3_AnticollisionSelect";
        public const string Cmd_X_ISO14443_3_HaltA_AV3 = "X-ISO14443_3_HaltA";
        public const string Cmd_X_ISO14443_3_RequestA_Wakeup_AV3 = "X-ISO14443_3_RequestA_Wakeup";
        public const string Cmd_X_ISO14443_3_TransparentExchange_AV3 = "X-ISO14443_3_TransparentExchange";

        /// <summary>
        /// The layer-4 commands follow the same "X-" versus "X_" split as the layer-3 block above,
        /// one entry for each counterpart.
        /// </summary>
        public const string Cmd_X_ISO14443_4_Deselect_AV3 = "X-ISO14443_4_Deselect";
        public const string Cmd_X_ISO14443_4_Exchange_AV3 = "X-ISO14443_4_Exchange";
        public const string Cmd_X_ISO14443_4_FreeCid_AV3 = "X-ISO14443_4_FreeCid";
        public const string Cmd_X_ISO14443_4_Init_AV3 = "X-ISO14443_4_Init";
        public const string Cmd_X_ISO14443_4_PresenceCheck_AV3 = "X-ISO14443_4_PresenceCheck";
        public const string Cmd_X_ISO14443_4_RATS_PPS_AV3 = "X-ISO14443_4_RATS_PPS";


        /// <summary>
        /// This label has a space between MFRC and 52X; MFRC52XHeader does not. The two are
        /// different strings.
        /// </summary>
        public const string AV3MFRC52XHeader = "MFRC 52X Control"; 
        
        /// <summary>
        /// These RC command values use spaces, while the non-AV3 RC commands use underscores, for
        /// example "RC Init" against "RC_Init". Each pair therefore compares unequal.
        /// </summary>
        public const string Cmd_SAM_AV3_RC_Init = "RC Init";
        public const string Cmd_SAM_AV3_RC_LoadRegisterValueSet = "RC LoadRegisterValueSet"; 
        public const string Cmd_SAM_AV3_RC_ReadRegister = "RC ReadRegister";        
        public const string Cmd_SAM_AV3_RC_RFControl = "RC RFControl";        
        public const string Cmd_SAM_AV3_RC_WriteRegister = "RC WriteRegister";
       
       
        

        /// <summary>
        /// This value has no space between its two words, unlike MFCHeader. The two labels do not
        /// match.
        /// </summary>
        public const string SAMAV3Header_MIFARE = "MIFAREClassic";      
        
        
        public const string SAMAV3KeyHeader_AuthenticateMIFARE = "Authenticate MIFARE";

        /// <summary>
        /// The class only names the two parts of this pair. It holds no state and imposes no order
        /// between them.
        /// </summary>
        public const string Cmd_SAM_AV3_AuthenticateMFCPart1 = "SAM_AuthenticateMFCPart1"; 
        public const string Cmd_SAM_AV3_AuthenticateMFCPart2 = "SAM_AuthenticateMFCPart2";        
               
        
        public const string SAMAV3KeyHeader_ChangeKeyMIFARE = "Change KeyMIFARE";
        
        /// <summary>
        /// The two constants in this pair use different prefixes: "AV3_" for the change command and
        /// "SAM_AV3_" for the dump command.
        /// </summary>
        public const string Cmd_SAM_AV3_ChangeKeyMIFARE = "AV3_ChangeKeyMIFARE";
        public const string Cmd_SAM_AV3_ChangeKeyMIFAREDump = "SAM_AV3_ChangeKeyMIFAREDump";



        /// <summary>
        /// This label uses a space after X, whereas XMFCHeader uses a hyphen. That one character
        /// keeps the two apart.
        /// </summary>
        public const string SAMAV3XMFCHeader = "X Data Processing";

        public const string Cmd_SAM_AV3_MfAuthenticate = "AV3_MFAuthenticate";
        public const string Cmd_AV3_MFChangeKey = "AV3_MFChangeKey";
        public const string Cmd_AV3_MFAuthenticatedRead = "AV3_MFAuthenticatedRead"; 
        /// <summary>
        /// This value lacks the "AV3_" prefix its neighbours carry. It still differs from
        /// Cmd_MfAuthenticateWrite in both underscore and spelling, so the two do not collide.
        /// </summary>
        public const string Cmd_AV3_MF_AuthenticatedWrite = "MF_AuthenticatedWrite";                 
        public const string Cmd_AV3_MF_Read = "AV3_MF_Read";
        public const string Cmd_AV3_MF_Write = "AV3_MF_Write";        
        public const string Cmd_AV3_MF_ValueWrite = "AV3_MF_ValueWrite"; 
        public const string Cmd_AV3_MF_Increment = "AV3_MF_Increment";                           
        public const string Cmd_AV3_MF_Decrement = "AV3_MF_Decrement";        
        public const string Cmd_AV3_MF_Restore = "AV3_MF_Restore"; 
        /// <summary>
        /// This label sits at the end of a command block. Its text, "ChangeKey MFP", differs from
        /// SAMAV3Header_ChangeKeyMFP ("Change KeyMFP") and KeyHeader_ChangeKeyMfp ("ChangeKeyMFP").
        /// That makes three similar labels with three distinct values.
        /// </summary>
        public const string SAMAV3KeyHeader_ChangeKeyMfp = "ChangeKey MFP";



        /// <summary>
        /// AV3_ULHeader has the same value as ULHeader. The same holds for AV3_DFHeader with
        /// DFHeader, and AV3_MFPHeader with MFPHeader. Within any one switch or dictionary, only
        /// one constant from each pair can appear.
        /// </summary>
        public const string AV3_ULHeader = "MIFARE Ultralight";
        public const string AV3_XULHeader = "AV3 X-Ultralight";


        /// <summary>
        /// This value equals Cmd_ULCAuthenticatePICC. The AV3 and non-AV3 command therefore resolve
        /// to the same string wherever they are compared.
        /// </summary>
        public const string Cmd_SAM_AV3_ULCAuthenticatePICC = "ULCAuthenticatePICC";
        public const string Cmd_AV3_UL_PWDAuthPICC = "X-ULC_PWDAuthPICC"; 
        /// <summary>
        /// This label uses an identifier-like form with no spaces. The password authentication pair
        /// that follows is filed under it by position.
        /// </summary>
        public const string AV3Header_AuthPwdUL = "AV3AuthPwdUL";
        public const string Cmd_SAM_PwdAuthUL_Part1 = "SAM_PwdAuthUL_Part1";
        public const string Cmd_SAM_PwdAuthUL_Part2 = "SAM_PwdAuthUL_Part2";

        public const string Cmd_AV3_AuthenticateULPICC_Part1 = "SAM_ULAuthPICC_Part1";
        public const string Cmd_AV3_AuthenticateULPICC_Part2 = "SAM_ULAuthPICC_Part2";


        public const string SAMAV3KeyHeader_PLHeader = "Programmable Logic";

        /// <summary>
        /// Both programmable logic commands use spaced values, shaped like labels.
        /// </summary>
        public const string Cmd_SAM_AV3_PLUpload = "PL Upload";
        public const string Cmd_SAM_AV3_PLExec = "PL Exec";


        public const string AV3_MFPHeader = "MIFARE Plus";
        public const string SAMAV3Header_MFPXDataProcessing = "X-DataProcessing MFP";

        /// <summary>
        /// These values start with "AV3" followed directly by "MFP" or "Mfp", with no underscore.
        /// The casing changes inside the group, so the ordinal comparison treats "AV3MFP" and
        /// "AV3Mfp" as different prefixes.
        /// </summary>
        public const string Cmd_AV3_MfpAuthenticate = "AV3MFPAuthenticate"; 
        public const string Cmd_AV3_MfpPDCAuthenticate = "AV3MFP_PDCAuthenticate"; 
        public const string Cmd_AV3_MFPAuthSectorSwitch = "AV3MFPAuthSectorSwitch";         
        public const string Cmd_AV3_MfpChangeKey = "AV3MfpChangeKey";
        public const string Cmd_AV3_MfpWritePerso = "AV3MfpWritePerso";
        public const string Cmd_AV3_MFPCombinedRead = "AV3MfpCombinedRead";
        public const string Cmd_AV3_MFPCombinedWrite = "AV3MfpCombinedWrite";

        /// <summary>
        /// Two labels with different values precede this authentication pair. The class does not
        /// say which one a caller should use.
        /// </summary>
        public const string SAMAV3KeyHeader_MFPAuthenticateMFP = "Authenticate MFP";
        public const string SAMAV3Header_AuthenticateMFP = "AV3AuthenticateMFP";        
        public const string Cmd_AV3_AuthenticateMfpPart1 = "AV3_AuthenticateMfpPart1";
        public const string Cmd_AV3_AuthenticateMfpPart2 = "AV3_AuthenticateMfpPart2";


        public const string SAMAV3Header_ChangeKeyMFP = "Change KeyMFP"; 
        public const string Cmd_SAM_ChangeKeyMFP = "SAM_ChangeKeyMFP";


        public const string SAMAV3Header_DataProcessingMFP = "DataProcessing MFP";
        /// <summary>
        /// These values, "CombinedReadMFP" and "CombinedWriteMFP", differ from
        /// Cmd_AV3_MFPCombinedRead and Cmd_AV3_MFPCombinedWrite, as well as from the non-AV3
        /// MFPCombined entries.
        /// </summary>
        public const string Cmd_AV3_CombinedReadMfp = "CombinedReadMFP";
        public const string Cmd_AV3_CombinedWriteMFP = "CombinedWriteMFP";


        /// <summary>
        /// The first value equals DataHeader_VC_MFP, so the two collide as keys. The X Mode value
        /// differs from MFPHeader_VirtualCard by its missing hyphen and the missing space after the
        /// comma.
        /// </summary>
        public const string SAMAV3KeyHeader_MFP_VCA_ProximityCheck = "VirtualCard, ProximityCheck";
        public const string SAMAV3KeyHeader_MFP_XMode_VCA_ProximityCheck = "X Mode VirtualCard,ProximityCheck";       
        public const string SAMAV3Header_MFP_Auth_SS_PDC = "MFP_Auth_SS_PDC";
        
        /// <summary>
        /// These are two more Part1/Part2 pairs. Their values mix "Sam_" and "SAM_" casing, so the
        /// two pairs do not share a prefix.
        /// </summary>
        public const string Cmd_SAM_MFPAuthSectorSwitchPart1 = "Sam_MFPAuthSectorSwitch_P1";
        public const string Cmd_SAM_MFPAuthSectorSwitchPart2 = "Sam_MFPAuthSectorSwitch_P2";
        

        public const string Cmd_SAM_AuthenticatePDC_Part1 = "SAM_MFPAuthPDC_Part1";
        public const string Cmd_SAM_AuthenticatePDC_Part2 = "SAM_MFPAuthPDC_Part2";



        public const string AV3_DFHeader = "MIFARE DESFire";
        /// <summary>
        /// This label differs from XDFHeader in both wording and hyphen. The two are separate
        /// strings.
        /// </summary>
        public const string SAMAV3KeyHeader_DFXDataProcessing = "X DESFire DataProcessing";
        
        /// <summary>
        /// These command values begin with "DES_". The read and write entries repeat DESFire inside
        /// the value after that prefix.
        /// </summary>
        public const string Cmd_AV3_DESFire_AuthenticatePICC = "DES_AuthPICC";
        public const string Cmd_AV3_DESFire_AuthEV2First = "DES_AuthEV2First";
        public const string Cmd_AV3_DESFire_AuthEV2NonFirst = "DES_AuthEV2NonFirst";
        public const string Cmd_AV3_DESFireChangeKeyPICC = "DES_ChangeKeyPICC";        
        public const string Cmd_AV3_DESFireReadX = "DES_DESFireReadX";
        public const string Cmd_AV3_DESFireWriteX = "DES_DESFireWriteX";
        public const string Cmd_AV3_DESFireCreateTMFile = "DES_CreateTMFile";
        
        public const string SAMAV3KeyHeader_AuthenticatePICC = "Authenticate PICC";

        /// <summary>
        /// Both the plain and the Iso authentication pairs use the "AV3_" prefix. They differ from
        /// the non-AV3 pairs, which begin "SAM_".
        /// </summary>
        public const string Cmd_AV3_SAM_AuthenticatePICC_Part1 = "AV3_AuthenticatePICC_Part1";
        public const string Cmd_AV3_SAM_AuthenticatePICC_Part2 = "AV3_AuthenticatePICC_Part2";
        public const string Cmd_AV3_SAM_IsoAuthenticatePICC_Part1 = "AV3_IsoAuthenticatePICC_Part1";
        public const string Cmd_AV3_SAM_IsoAuthenticatePICC_Part2 = "AV3_IsoAuthenticatePICC_Part2";
        
        public const string SAMAV3KeyHeader_DFChangeKeyPICC = "Change KeyPICC";

        /// <summary>
        /// This value and the create file command below use the "AV3_DES" prefix. That prefix
        /// differs from the "DES_" prefix in the X DESFire block.
        /// </summary>
        public const string Cmd_AV3_SAM_ChangeKeyPICC = "AV3_DESChangeKeyPICC";

        public const string SAMAV3KeyHeader_DFCreateTMFilePICC = "CreateTMFilePICC";

        public const string Cmd_AV3_DESFire_CreateTMFilePICC = "AV3_DESCreateTMFilePICC";

       
        public const string AV3_VCAHeader = "VirtualCards";
        /// <summary>
        /// The X-mode virtual card labels carry an X before VCA, while the SAM-side labels further
        /// down do not. That letter keeps each label pair distinct.
        /// </summary>
        public const string SAMAV3KeyHeader_XVCA_Select = "XVCA_Select";

        public const string Cmd_AV3_XVCA_Select = "AV3_VCA_Select"; 


        public const string SAMAV3KeyHeader_XVCA_ProximityCheck = "XVCA_ProximityCheck";        
        
        public const string Cmd_AV3_XVCA_ProximityCheck = "AV3_VCA_ProximityCheck";



        public const string SAMAV3KeyHeader_VCA_Select = "VCA_Select";

        /// <summary>
        /// This value, "AV3_SAM_SelectVC", differs from Cmd_AV3_XVCA_Select ("AV3_VCA_Select"), so
        /// the SAM-side and X-mode select commands never match.
        /// </summary>
        public const string Cmd_AV3_VCA_SAM_SelectVC = "AV3_SAM_SelectVC";


        public const string SAMAV3KeyHeader_VCA_SAM_ProximityCheck = "VCA_SAM_ProximityCheck";
        public const string Cmd_AV3_VCA_SAM_ProximityCheck_Part1 = "AV3_SAM_ProximityCheck_P1";
        public const string Cmd_AV3_VCA_SAM_ProximityCheck_Part2 = "AV3_SAM_ProximityCheck_P2";

        /// <summary>
        /// The two common-group labels below differ only in their first letter, X or S. Each is
        /// distinct from the other and from this group label.
        /// </summary>
        public const string AV3_MIFARECommon = "MIFARE Common";
        public const string SAMAV3Header_XMIFARE_Common = "X-MIFARE Common";
        public const string Cmd_AV3_TMRI_CommitReaderID = "AV3TMRI_CommitReaderID"; 
        
        public const string SAMAV3Header_MIFARE_Common = "S-MIFARE Common";

        public const string Cmd_AV3_SAM_CommitReaderID_Part1 = "SAM_CommitReaderID_P1";
        public const string Cmd_AV3_SAM_CommitReaderID_Part2 = "SAM_CommitReaderID_P2";

        /// <summary>
        /// This value reverses the prefix order of Cmd_SAM_AV3_DeriveKey: "AV3_SAM_" against
        /// "SAM_AV3_". The two derive commands therefore stay distinct.
        /// </summary>
        public const string Cmd_AV3_SAM_DeriveKey = "AV3_SAM_DeriveKey"; 


        /// <summary>
        /// These four constants are not preceded by a group label. From here on the names drop AV3.
        /// </summary>
        public const string Reset_Reader = "Reset";
        public const string SetLC = "SetLogicalChannel";
        public const string SAM_Provider = "SAMProvider";
        public const string Key_Store = "KeyStore";

        public const string ULHeader = "MIFARE Ultralight";
        public const string DFHeader = "MIFARE DESFire";
        public const string XDFHeader = "X-DESFire Data Processing";

      
        /// <summary>
        /// These values carry no prefix, such as "DESFireReadX". They differ from the AV3 forms,
        /// which begin with "DES_DESFire".
        /// </summary>
        public const string Cmd_DESFireAuthenticatePICC = "DESFireAuthenticatePICC";
        public const string Cmd_DESFireChangeKeyPICC = "DESFireChangeKeyPICC";
        public const string Cmd_DESFireReadX = "DESFireReadX";
        public const string Cmd_DESFireWriteX = "DESFireWriteX";

     
        public const string MFCHeader = "MIFARE Classic";
        public const string XMFCHeader = "X-Data Processing";
   

        /// <summary>
        /// The non-AV3 Classic commands use unprefixed values. Each one differs from its AV3
        /// counterpart, which carries an "AV3_" or "AV3_MF_" prefix.
        /// </summary>
        public const string Cmd_MfAuthenticate = "MFAuthenticate";
        public const string Cmd_MfAuthenticateRead = "MFAuthenticateRead";
        public const string Cmd_MfAuthenticateWrite = "MFAuthenticateWrite";
        public const string Cmd_MfChangeKey = "MFChangeKey";
        public const string Cmd_MfDecrement = "MFDecrement";
        public const string Cmd_MfIncrement = "MFIncrement";
        public const string Cmd_MfRead = "MFRead";
        public const string Cmd_MfRestore = "MFRestore";
        public const string Cmd_MfValueWrite = "MFValueWrite";
        public const string Cmd_MfWrite = "MFWrite";

      
        public const string MFPHeader = "MIFARE Plus";
        public const string MFPHeader_VirtualCard = "X-Mode VirtualCard, ProximityCheck";
        public const string MFPHeader_MFP = "X-Data Processing MFP";

        /// <summary>
        /// The non-AV3 MFP commands add proximity check, virtual card selection and virtual card
        /// support entries. These have no "AV3Mfp"-prefixed counterpart in this class.
        /// </summary>
        public const string Cmd_MfpAuthenticate = "MFPAuthenticate";
        public const string Cmd_MfpChangeKey = "MFPChangeKey";
        public const string Cmd_MfpCombinedRead = "MFPCombinedRead";
        public const string Cmd_MfpCombinedWrite = "MFPCombinedWrite";
        public const string Cmd_MfpProximityCheck = "MFPProximityCheck";
        public const string Cmd_MfpSelectVirtualCard = "MFPSelectVirtualCard";
        public const string Cmd_MfpVirtualCardSupport = "MFPVirtualCardSupport";
        public const string Cmd_MfpWritePerso = "MFPWritePerso";


        public const string PKIHeader = "PKI";
        public const string PKIHeader_KeyManagement = "PKI-KeyManagement";

        /// <summary>
        /// This value spells ECC in capitals, while Cmd_SAM_AV3_PKI_ImportEccKey uses "Ecc".
        /// Ordinal comparison keeps them apart even after the prefixes are stripped.
        /// </summary>
        public const string Cmd_PKI_CreateKeyPair = "PKI_CreateKeyPair";
        public const string Cmd_PKI_ExportKey = "PKI_ExportKey";
        public const string Cmd_PKI_ExportPrivateKey = "PKI_ExportPrivateKey";
        public const string Cmd_PKI_ExportPublicKey = "PKI_ExportPublicKey";
        public const string Cmd_PKI_GenerateHash = "PKI_GenerateHash";
        public const string Cmd_PKI_GenerateSignature = "PKI_GenerateSignature";
        public const string Cmd_PKI_ImportKey = "PKI_ImportKey";
        public const string Cmd_PKI_SendSignature = "PKI_SendSignature";
        public const string Cmd_PKI_UpdateKeyEntries = "PKI_UpdateKeyEntries";
        public const string Cmd_PKI_VerifySignature = "PKI_VerifySignature";
        public const string Cmd_PKI_ImportEccKey = "PKI_ImportECCKey";
               
      
        public const string MFRC52XHeader = "MFRC52X Control";

        public const string Cmd_RC_Init = "RC_Init";
        public const string Cmd_RC_LoadRegisterValueSet = "RC_LoadRegisterValueSet";
        public const string Cmd_RC_ReadRegister = "RC_ReadRegister";
        public const string Cmd_RC_RFControl = "RC_RFControl";
        public const string Cmd_RC_WriteRegister = "RC_WriteRegister";

       
        /// <summary>
        /// These short labels differ in casing and spacing from the AV3 labels with the same
        /// meaning. For example, "GetVersion" against "Get Version".
        /// </summary>
        public const string PowHeader = "PowerSaving";
        public const string ExchangeHeader = "Exchange";
        public const string GenHeader = "GetVersion";


        public const string DataHeader = "SAM DataProcessing";
        public const string DataHeader_SAM = "Data Processing"; 
        /// <summary>
        /// This value has a space that SAMAV3Header_DataProcessingMFP lacks, so the two MFP data
        /// processing labels do not match.
        /// </summary>
        public const string DataHeader_MFP = "Data Processing MFP";
        public const string DataHeader_VC_MFP = "VirtualCard, ProximityCheck";


        public const string KeyHeader = "SAM Key Management";
        public const string KeyHeader_KeyEntry = "KeyEntryManagement";
        public const string KeyHeader_KUCEntry = "KUCEntryManagement";
        public const string KeyHeader_ChangeKeyPICC = "ChangeKeyPICC";
        public const string KeyHeader_DumpSessionKey = "DumpKeys";
        public const string KeyHeader_ChangeKeyMIFARE = "ChangeKeyMIFARE";
        public const string KeyHeader_ChangeKeyMfp = "ChangeKeyMFP";

        /// <summary>
        /// This value equals SAMAV3Header_PKI, as noted with that constant. The two are
        /// interchangeable in comparisons and collide as keys.
        /// </summary>
        public const string PKIKeyManagementHeader = "PKI Key Management";
        public const string PKIHeader_GenerateKeyPairManagement = "GenerateKeyPair";
        public const string PKIHeader_ImportKey = "ImportKey";
        public const string PKIHeader_UpdateKeyEntry = "UpdateKeyEntry";
        public const string PKIHeader_ExportKey = "ExportKey";
        public const string PKIHeader_Signature = "PKI-Signatures";
        public const string PKIHeader_ImportEccKey = "ImportEccKey";

        
        public const string AuthenticationHeader = "Authentication";
        public const string SecHeader_KillAuthentication = "KillAuthentication";
        public const string SecHeader_AuthenticateHost = "AuthenticateHost";
        public const string SecHeader_IsoAuthentication = "ISOAuthentication";

        
        public const string ConfHeader = "SAM Configuration";  
        public const string ConfHeader_DisableCrypto = "DisableCrypto";
        public const string ConfHeader_LockUnlock = "Lock/Unlock";

        /// <summary>
        /// This value equals SAMAV3Header_OfflineCrypto.
        /// </summary>
        public const string OfflineCryptoHeader = "Offline Crypto";
        
        public const string SecHeader = "Security";
        public const string SecHeader_ActivateOfflineKey = "ActivateOfflineKey";
        public const string SecHeader_AuthenticateMFP = "AuthenticateMFP";
        public const string SecHeader_SelectApplication = "SelectApplication";
        public const string SecHeader_AuthenticatePICC = "AuthenticatePICC";
        public const string SecHeader_LoadInitVector = "LoadInitVector";
        public const string SecHeader_AuthenticateMIFARE = "AuthenticateMIFARE";

        /// <summary>
        /// The commands from here are listed roughly in alphabetical order by name. Every value
        /// starts with "SAM_" and, unlike the AV3 set, carries no AV3 marker.
        /// </summary>
        public const string Cmd_SAM_ActivateOfflineKey = "SAM_ActivateOfflineKey"; 
        public const string Cmd_SAM_AuthenticateHost = "SAM_AuthenticateHost";
        public const string Cmd_SAM_AuthenticateMfpPart1 = "SAM_AuthenticateMfpPart1";
        public const string Cmd_SAM_AuthenticateMfpPart2 = "SAM_AuthenticateMfpPart2";
        public const string Cmd_SAM_AuthenticateMifarePart1 = "SAM_AuthenticateMifarePart1";
        public const string Cmd_SAM_AuthenticateMifarePart2 = "SAM_AuthenticateMifarePart2";
        public const string Cmd_SAM_AuthenticatePICC_Part1 = "SAM_AuthenticatePICC_Part1";
        public const string Cmd_SAM_AuthenticatePICC_Part2 = "SAM_AuthenticatePICC_Part2";
        public const string Cmd_SAM_ChangeKeyEntry = "SAM_ChangeKeyEntry";
        public const string Cmd_SAM_ChangeKeyEntryOffline = "SAM_ChangeKeyEntryOffline";
        public const string Cmd_SAM_ChangeKeyMfpCommand = "SAM_ChangeKeyMfpCommand";
        public const string Cmd_SAM_ChangeKeyMfpResponse = "SAM_ChangeKeyMfpResponse";
        public const string Cmd_SAM_ChangeKeyMIFARE = "SAM_ChangeKeyMIFARE";
        public const string Cmd_SAM_ChangeKeyPICC = "SAM_ChangeKeyPICC";
        public const string Cmd_SAM_ChangeKeyUsageCounter = "SAM_ChangeKeyUsageCounter";

        public const string Cmd_SAM_ChangeKeyUsageCounterOffline = "SAM_ChangeKeyUsageCounterOffline";
        public const string Cmd_SAM_CombinedReadMfp = "SAM_CombinedReadMfp";
        public const string Cmd_SAM_CombinedWriteMfp = "SAM_CombinedWriteMfp";
        public const string Cmd_SAM_DecipherData = "SAM_DecipherData";
        public const string Cmd_SAM_DecipherOfflineData = "SAM_DecipherOfflineData";
        public const string Cmd_SAM_DisableCrypto = "SAM_DisableCrypto";
        public const string Cmd_SAM_DisableKeyEntry = "SAM_DisableKeyEntry";
        public const string Cmd_SAM_DisableKeyEntryOffline = "SAM_DisableKeyEntryOffline";
        public const string Cmd_SAM_DumpSecretKey = "SAM_DumpSecretKey";
        public const string Cmd_SAM_DumpSessionKey = "SAM_DumpSessionKey";
        public const string Cmd_SAM_EncipherData = "SAM_EncipherData";
        public const string Cmd_SAM_EncipherOfflineData = "SAM_EncipherOfflineData";
        public const string Cmd_SAM_GenerateMAC = "SAM_GenerateMAC";
        public const string Cmd_SAM_GetChallenge = "SAM_GetChallenge";
        public const string Cmd_SAM_GetKeyEntry = "SAM_GetKeyEntry";
        public const string Cmd_SAM_GetKeyUsageCounter = "SAM_GetKeyUsageCounter";
        public const string Cmd_SAM_GetVersion = "SAM_GetVersion";
        public const string Cmd_SAM_IsoAuthenticatePICC_Part1 = "SAM_IsoAuthenticatePICC_Part1";
        public const string Cmd_SAM_IsoAuthenticatePICC_Part2 = "SAM_IsoAuthenticatePICC_Part2";
        /// <summary>
        /// These three ISO entries are single commands, not Part1/Part2 pairs. They have no AV3
        /// counterparts in this class.
        /// </summary>
        public const string Cmd_SAM_IsoExternalAuthenticate = "SAM_IsoExternalAuthenticate";
        public const string Cmd_SAM_IsoInternalAuthenticate = "SAM_IsoInternalAuthenticate";
        public const string Cmd_SAM_IsoGetChallenge = "SAM_IsoGetChallenge";
        public const string Cmd_SAM_KillAuthentication = "SAM_KillAuthentication";
        public const string Cmd_SAM_LoadInitVector = "SAM_LoadInitVector";
        public const string Cmd_SAM_LockUnlock = "SAM_LockUnlock";
        public const string Cmd_SAM_ProximityCheckMfp_Part1 = "SAM_ProximityCheckMfp_Part1";
        public const string Cmd_SAM_ProximityCheckMfp_Part2 = "SAM_ProximityCheckMfp_Part2";
        public const string Cmd_SAM_SelectApplication = "SAM_SelectApplication";
        public const string Cmd_SAM_SelectVirtualCardMfp = "SAM_SelectVirtualCardMfp";
        public const string Cmd_SAM_Sleep = "SAM_Sleep";
        public const string Cmd_SAM_VerifyMAC = "SAM_VerifyMAC";
        public const string Cmd_SAM_VirtualCardSupportMfp = "SAM_VirtualCardSupportMfp";

        public const string SecHeader_OffChgDisKey = "OfflineChangeDisableKey";
        public const string SecHeader_OffChgKUC = "OfflineChangeKUC";

        /// <summary>
        /// This constant and the remaining activation constants follow the SAM_-prefixed command
        /// list. The layer labels here have no space before the hyphen, unlike the AV3 labels.
        /// </summary>
        public const string Cmd_SAM_RawExchange = "SAM_RawExchange";
        public const string XULHeader = "X-Ultralight";
        public const string Cmd_ULCAuthenticatePICC = "ULCAuthenticatePICC";
        public const string ISOACTIVATIONHeader = "X-Card Activation";
        public const string ISO14443AL4Header = "ISO14443A-4";
        public const string ISO14443AL3Header = "ISO14443A-3";

        public const string Cmd_X_ISO14443_3_ActivateIdle = "X_ISO14443_3_Activate_Card";        
        public const string Cmd_X_ISO14443_3_ActivateWakeUp = "X_ISO14443_3_ActivateWakeUp";
        public const string Cmd_X_ISO14443_3_AnticollisionSelect = "X_ISO14443_3_AnticollisionSelect";
        public const string Cmd_X_ISO14443_3_HaltA = "X_ISO14443_3_HaltA";
        public const string Cmd_X_ISO14443_3_RequestA_Wakeup = "X_ISO14443_3_RequestA_Wakeup";
        public const string Cmd_X_ISO14443_3_TransparentExchange = "X_ISO14443_3_TransparentExchange";

        public const string Cmd_X_ISO14443_4_Deselect = "X_ISO14443_4_Deselect";
        public const string Cmd_X_ISO14443_4_Exchange = "X_ISO14443_4_Exchange";
        public const string Cmd_X_ISO14443_4_FreeCid = "X_ISO14443_4_FreeCid";
        public const string Cmd_X_ISO14443_4_Init = "X_ISO14443_4_Init";
        public const string Cmd_X_ISO14443_4_PresenceCheck = "X_ISO14443_4_PresenceCheck";
        public const string Cmd_X_ISO14443_4_RATS_PPS = "X_ISO14443_4_RATS_PPS";

        /// <summary>
        /// This value has no prefix, so it differs from Cmd_SAM_AV3_ExchangeData
        /// ("AV3_ExchangeData"). It also differs from ExchangeHeader by its extra word.
        /// </summary>
        public const string Cmd_SAM_ExchangeData = "ExchangeData"; 
    }
}
