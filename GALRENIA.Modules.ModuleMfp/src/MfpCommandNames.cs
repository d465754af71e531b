/*
 * Holds the string constants the module uses as headers, tool names and registration keys, all as
 * compile-time const fields read through the class name. Shown uses include Mfp_Provider as the
 * name the provider is resolved under, Mfp_Header_CheckSecurityLevel as a model's header, and
 * Mfp_KeyStore and MfpEV1_Header_SetConf as command names. Other code compares values, not field
 * names, so two fields with equal text are interchangeable, while a trailing space makes two
 * otherwise equal texts distinct. Because const values are copied into referencing code at compile
 * time, a changed value reaches other assemblies only once they are rebuilt.
 */
using System;

namespace GALRENIA.Modules.ModuleMfp
{
    public class MfpCommandNames
    {
        #region Mfp_KeyStore

        /// <summary>
        /// Same text as Key_Store below; a view returning either one reports the same command name.
        /// </summary>
        public const string Mfp_KeyStore = "KeyStore";

        #endregion
        /// <summary>
        /// Name under which IProvider is resolved from the Unity container; a named resolve
        /// succeeds only if the registration used this exact text.
        /// </summary>
        public const string Mfp_Provider = "Mfp Provider";
        #region Mfp_Rwd

        public const string Mfp_Cmd_Rwd_RFReset = "Reset";

        #endregion        
        public const string Key_Store = "KeyStore";        
        public const string Mfp_ToolBar = "Mfp ToolBar";
        public const string Mfp_Header = "MIFARE Plus";
        public const string Mfp_Header_OldMFPTree = "MFP";
        /// <summary>
        /// Same text as the ProductName returned by UtilitiesSetConfig, which writes it as a
        /// literal instead of using this field.
        /// </summary>
        public const string Mfp_Header_MFPEV1Tree = "MFP EV1";
        #region MFP_SL0

        /// <summary>
        /// The EV1 counterpart further down uses these words plus a trailing space.
        /// </summary>
        public const string Mfp_Header_SL0 = "Security Level 0";

        public const string Mfp_Cmd_FirstAuthenticate = "FirstAuthenticate";
        public const string Mfp_Cmd_FollowingAuthenticate = "FollowingAuthenticate";

        public const string Mfp_Cmd_WritePerso = "WritePerso";

        public const string Mfp_Cmd_CommitPerso = "CommitPerso";


        #endregion

        
        #region MFP_SL1
        public const string Mfp_Header_SL1 = "Security Level 1";

        public const string Mfp_Cmd_FirstAuthenticateSL1 = "FirstAuthenticateSL1";
        public const string Mfp_Cmd_FollowingAuthenticateSL1 = "FollowingAuthenticateSL1";

        /// <summary>
        /// Mf_ fields hold texts with an MFC prefix. Mfp_Cmd_AuthenticateClassicSL2 in the level 2
        /// group adds SL2 to keep its text apart from Mf_Cmd_Authenticate.
        /// </summary>
        public const string Mf_Cmd_Authenticate = "MFC Authenticate";
        public const string Mf_Cmd_Read = "MFC Read";
        public const string Mf_Cmd_Write = "MFC Write";
        public const string Mf_Cmd_ValueWrite = "MFC Value Write";
        public const string Mf_Cmd_Increment = "MFC Increment";
        public const string Mf_Cmd_Decrement = "MFC Decrement";
        public const string Mf_Cmd_Restore = "MFC Restore";
        public const string Mf_Cmd_Transfer = "MFC Transfer";

        #endregion

        #region MFP_SL2

        public const string Mfp_Header_SL2 = "Security Level 2";

        public const string Mfp_Cmd_FirstAuthenticateSL2 = "FirstAuthenticateSL2";
        public const string Mfp_Cmd_FollowingAuthenticateSL2 = "FollowingAuthenticateSL2";

        public const string Mfp_Cmd_AuthenticateClassicSL2 = "MFC Authenticate SL2";

        public const string Mfp_Cmd_MultiBlockRead = "MultiBlockRead";
        public const string Mfp_Cmd_MultiBlockWrite = "MultiBlockWrite";

        #endregion

        #region MFP_SL3

        public const string Mfp_Header_SL3 = "Security Level 3";
        public const string Mfp_Cmd_FirstAuthenticateSL3 = "FirstAuthenticateSL3";
        public const string Mfp_Cmd_FollowingAuthenticateSL3 = "FollowingAuthenticateSL3";

        public const string Mfp_Cmd_ResetAuthenticate = "ReseteAuthenticate";
        public const string Mfp_Cmd_Read = "Read";
        public const string Mfp_Cmd_Write = "Write";
        public const string Mfp_Cmd_Increment = "Increment";
        public const string Mfp_Cmd_Decrement = "Decrement";
        public const string Mfp_Cmd_IncrementTransfer = "Increment Transfer";
        public const string Mfp_Cmd_DecrementTransfer = "Decrement Transfer";
        public const string Mfp_Cmd_Restore = "Restore";
        public const string Mfp_Cmd_Transfer = "Transfer";
        public const string Mfp_Cmd_Exchange = "Exchange";

        #endregion

        #region Mfp_VirtualCard

        /// <summary>
        /// Mfp_Header_VirtualCard and MfpEV1_Header_VirtualCard differ only by a trailing space, as
        /// the security-level headers do.
        /// </summary>
        public const string Mfp_Header_VirtualCard = "Virtual Card";
        public const string Mfp_Cmd_VCS = "Virtual Card Support";
        public const string Mfp_Cmd_VcaVCSL = "Virtual Card Support Last";
        public const string Mfp_Cmd_VcaSVC = "Select Virtual Card";
        public const string Mfp_Cmd_VcaDSC = "Deselect Virtual Card";

        #endregion

        #region Mfp_Proximity


        public const string Mfp_Cmp_PC = "Proximity Check";

        #endregion

        #region Mfp_method
        public const string Mfp_Cmd_Personalize = "PersonalizeUID";
        #endregion

        #region CheckSecurityLevel

        /// <summary>
        /// Passed by the check-security-level model to its base class as its header.
        /// MfpEV1_Header_CheckSecurityLevel is a different text ending in a space.
        /// </summary>
        public const string Mfp_Header_CheckSecurityLevel = "Check Security Level";
        public const string Mfp_Cmd_SecurityLevelCheck="Security Level Check Command";

        #endregion

        #region MfpEV1

        /// <summary>
        /// EV1 headers end with a space, so they never equal the older header of the same level:
        /// "Security Level 0 " against "Security Level 0". Trimming or retyping them without the
        /// space would make the two sets collide.
        /// </summary>
        public const string MfpEv1_Header_SL0 = "Security Level 0 ";

        public const string MfpEv1_Header_SL1 = "Security Level 1 ";
       
        public const string MfpEv1_Header_SL3 = "Security Level 3 ";

        public const string MfpEv1_Header_SSAuth = "Sector Switch";

        public const string MfpEV1_Header_VirtualCard = "Virtual Card ";

        public const string MfpEV1_Header_GetVersion = "Get Version";

        /// <summary>
        /// Same text as MfpEv1_Cmd_ChangeKey. Likewise, the Decrypt ReaderID header and command
        /// constants hold identical text.
        /// </summary>
        public const string MfpEV1_Header_ChangeKey = "Change Key";

        public const string MfpEV1_Header_DecryptReaderId = "Decrypt ReaderID";

        public const string MfpEV1_Header_TMITMV = "TMI and TMV";
        
        public const string MfpEV1_Header_CheckSecurityLevel = "Check Card Security Level ";

        public const string MfpEV1_Header_Utilities = "Utilities";

        /// <summary>
        /// UtilitiesSetConfig returns this as its command name and sets its title to the same text,
        /// written as a literal.
        /// </summary>
        public const string MfpEV1_Header_SetConf = "GetConfig & SetConfig";

        /// <summary>
        /// Differs from Mfc_Originality_Check, which appends a bracketed suffix.
        /// </summary>
        public const string MfpEV1_Header_Originality_Check = "Originality Check";

        // Security Level 0


        public const string MfpEv1_Cmd_WritePerso = "WritePerso MFPEV1";
        /// <summary>
        /// EV1 level 0 and 1 command texts end in MFPEV1 and the level 3 ones end in EV1, so each
        /// differs from the older command with the same base word.
        /// </summary>
        public const string MfpEv1_Cmd_CommitPerso = "CommitPerso MFPEV1"; 
        public const string MfpEv1_Cmd_FirstAuthenticate = "FirstAuthenticate MFPEV1";
        public const string MfpEv1_Cmd_FollowingAuthenticate = "FollowingAuthenticate MFPEV1";
        public const string MfpEv1_Cmd_AuthenticatePDC = "AuthenticatePDC MFPEV1"; 
        public const string MfpEv1_Cmd_ResetAuthenticate = "ReseteAuthenticate MFPEV1"; 
        public const string MfpEv1_Cmd_Personalize = "PersonalizeUID MFPEV1";
        public const string MfpEv1_Cmd_MFCAuthKeyAKeyB = "MFC AuthenticateSL1 MFPEV1";

        // Security Level 1


        public const string MfpEv1_Cmd_FirstAuthenticateSL1 = "FirstAuthenticateSL1 MFPEV1";
        public const string MfpEv1_Cmd_FollowingAuthenticateSL1 = "FollowingAuthenticateSL1 MFPEV1";

        public const string MfpEv1_Cmd_ActivateTMICol = "ActivateTMICollection MFPEV1";
        public const string MfpEv1_Cmd_DeActivateTMICol = "DeActivateTMICollection MFPEV1";
        public const string MfpEv1_Cmd_Write = "Write MFPEV1";
        

        //Security Level 3
        public const string MfpEv1_Cmd_FirstAuthenticateSL3 = "FirstAuthenticateSL3 EV1";
        public const string MfpEv1_Cmd_FollowingAuthenticateSL3 = "FollowingAuthenticateSL3 EV1";
        public const string MfpEv1_Cmd_SL3Read = "Read EV1";
        public const string MfpEv1_Cmd_SL1SplRead = "Special Read EV1";
        public const string MfpEv1_Cmd_SL3Write = "Write EV1";
        public const string MfpEv1_Cmd_SL3Increment = "Increment EV1";
        public const string MfpEv1_Cmd_SL3Decrement = "Decrement EV1";
        public const string MfpEv1_Cmd_SL3Restore = "Restore EV1";
        public const string MfpEv1_Cmd_SL3IncrementTransfer = "Increment Transfer EV1";
        public const string MfpEv1_Cmd_SL3DecrementTransfer = "Decrement Transfer EV1";
        public const string MfpEv1_Cmd_SL3Transfer = "Transfer EV1";

        //GetVersion
        public const string MfpEv1_Cmd_GetVersion = "GetVersion EV1";

        //ChangeKey
        public const string MfpEv1_Cmd_ChangeKey = "Change Key";

        //SectorSwitch
        public const string MfpEv1_Cmd_SSAuth = "SSAuth";

        //DecryptReaderId
        public const string MfpEv1_Cmd_DecryptReaderId = "Decrypt ReaderID";
        public const string MfpEV1_Cmd_CommitReaderId = "MfpEV1CommitReaderId";
        public const string MFP_EV1_Cmd_ReadSignature = "Read Signature";

        public const string MFP_EV1_Cmd_VerifySignature = "Verify Signature";

        //TMI and TMV
        public const string MfpEv1_Cmd_GetTMI = "GetTMI";
        public const string MfpEv1_Cmd_CalculateTMV = "CalculateTMV";

        //Virtual Card
        public const string MfpEv1_Cmd_VCS = "Virtual Card Support EV1 ";
        /// <summary>
        /// The virtual card texts end with a space after EV1; any code comparing against them has
        /// to keep it.
        /// </summary>
        public const string MfpEv1_Cmd_VcaVCSL = "Virtual Card Support Last EV1 ";
        public const string MfpEv1_Cmd_VcaSVC = "Select Virtual Card EV1 ";
        public const string MfpEv1_Cmd_VcaDSC = "Deselect Virtual Card EV1 ";
        public const string MfpEv1_Cmp_PC = "Proximity Check EV1 ";
        public const string MfpEv1_Cmd_IsoSelect = "ISO Select";
        public const string MfpEv1_Cmd_VcaIsoExternalAuth = "ISO External Auth";
        public const string MfpEv1_Cmd_VcaSetConf = "VCA Set Conf";
        public const string MfpEv1_Cmd_VCSupportLastISOL3 = "VCSupportLastISOL3";
        public const string MfpEv1_Cmd_SL1SetConf = "SL1 Set Conf";

        //Originality Check
        public const string Mfc_Originality_Check = "Originality Check ( MFC1C14_x )";
       //Utilities Command
        public const string MfpEv1_Cmd_SetConfig = "UtilitiesSetConfig";
        public const string MfpEv1_Cmd_GetConfig = "UtilitiesGetConfig";
        #endregion
    }
}
