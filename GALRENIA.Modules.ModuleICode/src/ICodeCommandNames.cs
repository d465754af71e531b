/*
 * Holds the fixed names of the ICODE module: tree headers, page titles and command names for each
 * chip family (SLI(X), SLI(X)-S, SLI(X)-L, SLIX2, DNA, ILT, NDEF), plus a few numeric DNA
 * constants. Every member is a const, so the class keeps no state, and the values are compiled
 * into each referencing assembly; changing one means rebuilding those assemblies. The strings are
 * ordinary case-sensitive text. Several end in a space and several pairs are equal, so whether two
 * names match depends on their exact text, not on the constants' names.
 */
using System;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Threading;
using Fasterflect;
using ActionService;
using GALRENIA.Log;
using System.Windows;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleICode
{
	/// <summary>
	/// Has only const members, so nothing here needs an instance, although the class is not static
	/// and can still be constructed.
	/// </summary>
	public class ICodeCommandNames
	{
		/// <summary>
		/// Module-wide names that belong to no single chip family; the values differ from their
		/// constant names ("ICodeProvider" has no underscore).
		/// </summary>
		public const string ICode_KeyStore = "KeyStore";
		public const string ICode_Provider = "ICodeProvider";

        public const string ICode_ISO14443AL3_Model = "ISO14443AL3 Model";

        #region ISO14443AL3 command

        /// <summary>
        /// The value is just "Reset", with no family prefix, unlike the SLIX and DNA command values
        /// further down.
        /// </summary>
        public const string ICode_Cmd_Rwd_RFReset = "Reset";


        /// <summary>
        /// ICode_Header and ICode_Head_ICode both hold "ICODE", so as strings they compare equal
        /// and either one matches the other.
        /// </summary>
        public const string ICode_Header = "ICODE";
        public const string ICode_Header_ISO14443AL3 = "ISO14443A Layer 3";
		public const string ICode_Header_ISO15693 = "ISO15693";

		public const string ICode_ToolBar = "ICODE Toolbar";
		public const string ICode_Head_ICode = "ICODE";
		/// <summary>
		/// The family names from here down to ICode_ILT end in a space. For example, "ICODE DNA "
		/// is 10 characters, so trimming or retyping the value changes what it equals.
		/// </summary>
		public const string ICode_SLIX = "ICODE SLI(X) ";
		public const string ICode_SLIX_S = "ICODE SLI(X)-S ";
		public const string ICode_SLIX_L = "ICODE SLI(X)-L ";
		public const string ICode_SLIX2 = "ICODE SLIX2 ";
		public const string ICode_DNA = "ICODE DNA ";
        public const string ICode_Plutus = "ICODE Plutus ";
        public const string ICode_ILT = "ICODE ILT ";
		/// <summary>
		/// The plain and ALLayer_ config names differ only by the "AL_" prefix in the value, e.g.
		/// "GetConfig" versus "AL_GetConfig", so the two never compare equal.
		/// </summary>
		public const string ICode_SetConfig = "SetConfig";
		public const string ICode_GetConfig = "GetConfig";
        public const string ALLayer_ICode_GetConfig = "AL_GetConfig";
        public const string ALLayer_ICode_SetConfig = "AL_SetConfig";
        public const string ICode_Select = "Select";
        public const string ICode_SetSerialNo = "SetSerialNo";
        public const string ICode_GetSerialNo = "GetSerialNo";

        /// <summary>
        /// Each inventory-read value repeats its own constant name, e.g. ICode_InventoryRead is
        /// "ICode_InventoryRead". In contrast, ICode_Inventory further down is just "Inventory".
        /// </summary>
        public const string ICode_InventoryRead = "ICode_InventoryRead";
        public const string ICode_FastInventoryRead = "ICode_FastInventoryRead";
        public const string ICode_InventoryPageRead = "ICode_InventoryPageRead";
        public const string ICode_FastInventoryPageRead = "ICode_FastInventoryPageRead";

        /// <summary>
        /// These two and the four above are the only values in the class that start with "ICode_".
        /// </summary>
        public const string ICode_InventoryReadExtended = "ICode_InventoryReadExtended";
        public const string ICode_FastInventoryReadExtended = "ICode_FastInventoryReadExtended";

        #region SLIX

        /// <summary>
        /// Header and Page hold the same text, ending in a space. Every Header/Page pair in the
        /// class is identical like this, so editing only one side makes them differ.
        /// </summary>
        public const string ICode_SLIX_Memory_Header = "ICODE SLI(X) Memory ";//SLIX - Memory
		public const string ICode_SLIX_Memory_Page = "ICODE SLI(X) Memory ";//SLIX - Memory
		/// <summary>
		/// Plain SLIX command values start with "SLIX_", the -S and -L sets with "SLIX_S_" and
		/// "SLIX_L_", and SLIX2 with "SLIX2_". This keeps values distinct across families, e.g.
		/// "SLIX_ReadBlock" versus "SLIX_S_ReadBlock". A prefix test for "SLIX_" alone would still
		/// also match the -S and -L names.
		/// </summary>
		public const string ICode_Cmd_SLIX_ReadBlock = "SLIX_ReadBlock";
		public const string ICode_Cmd_SLIX_ReadMultipleBlock = "SLIX_ReadMultipleBlock";
		public const string ICode_Cmd_SLIX_WriteBlock = "SLIX_WriteBlock";
		public const string ICode_Cmd_SLIX_LockBlock = "SLIX_LockBlock";
		public const string ICode_Cmd_SLIX_WriteAFI = "SLIX_WriteAFI";
		public const string ICode_Cmd_SLIX_LockAFI = "SLIX_LockAFI";
		public const string ICode_Cmd_SLIX_WriteDSFID = "SLIX_WriteDSFID";
		public const string ICode_Cmd_SLIX_LockDSFID = "SLIX_LockDSFID";
		public const string ICode_Cmd_SLIX_SetEAS = "SLIX_SetEAS";
		public const string ICode_Cmd_SLIX_ReSetEAS = "SLIX_ReSetEAS";
		public const string ICode_Cmd_SLIX_LockEAS = "SLIX_LockEAS";
		public const string ICode_Cmd_SLIX_WriteEASID = "SLIX_WriteEASID";
		public const string ICode_Cmd_SLIX_EASAlarm = "SLIX_EASAlarm";
		public const string ICode_Cmd_SLIX_GetSystemInformation = "SLIX_GetSystemInformation";
		public const string ICode_Cmd_SLIX_GetMultiBlockSecurityStatus = "SLIX_GetMultiBlockSecurityStatus";

		/// <summary>
		/// This security title spells the family "SLIX", while ICode_SLIX spells it "SLI(X)".
		/// Unlike the memory titles, neither security title ends in a space.
		/// </summary>
		public const string ICode_SLIX_Security_Settings_Header = "ICODE SLIX Security Settings"; //SLIX - Security Settings
		public const string ICode_SLIX_Security_Settings_Page = "ICODE SLIX Security Settings";//SLIX - Security Settings
		public const string ICode_Cmd_SLIX_GetRandomNumber = "SLIX_GetRandomNumber";
		public const string ICode_Cmd_SLIX_SetPassword = "SLIX_SetPassword";
		public const string ICode_Cmd_SLIX_WritePassword = "SLIX_WritePassword";
		public const string ICode_Cmd_SLIX_LockPassword = "SLIX_LockPassword";
		public const string ICode_Cmd_SLIX_PasswordProtect = "SLIX_PasswordProtect";

		#endregion




		#region SLIXS

		public const string ICode_SLIX_S_Memory_Header = "ICODE SLI(X)-S Memory ";//SLIXS - Memory
		public const string ICode_SLIX_S_Memory_Page = "ICODE SLI(X)-S Memory ";//SLIXS - Memory
		public const string ICode_Cmd_SLIX_S_ReadBlock = "SLIX_S_ReadBlock";
		public const string ICode_Cmd_SLIX_S_ReadMultipleBlock = "SLIX_S_ReadMultipleBlock";
		public const string ICode_Cmd_SLIX_S_WriteBlock = "SLIX_S_WriteBlock";
		public const string ICode_Cmd_SLIX_S_LockBlock = "SLIX_S_LockBlock";
		public const string ICode_Cmd_SLIX_S_WriteAFI = "SLIX_S_WriteAFI";
		public const string ICode_Cmd_SLIX_S_LockAFI = "SLIX_S_LockAFI";
		public const string ICode_Cmd_SLIX_S_WriteDSFID = "SLIX_S_WriteDSFID";
		public const string ICode_Cmd_SLIX_S_LockDSFID = "SLIX_S_LockDSFID";
		public const string ICode_Cmd_SLIX_S_SetEAS = "SLIX_S_SetEAS";
		public const string ICode_Cmd_SLIX_S_ReSetEAS = "SLIX_S_ReSetEAS";
		public const string ICode_Cmd_SLIX_S_LockEAS = "SLIX_S_LockEAS";
		public const string ICode_Cmd_SLIX_S_WriteEASID = "SLIX_S_WriteEASID";
		public const string ICode_Cmd_SLIX_S_EASAlarm = "SLIX_S_EASAlarm";
		public const string ICode_Cmd_SLIX_S_GetSystemInformation = "SLIX_S_GetSystemInformation";
		public const string ICode_Cmd_SLIX_S_GetMultiBlockSecurityStatus = "SLIX_S_GetMultiBlockSecurityStatus";
		/// <summary>
		/// GetMultipleBlockProtStatus appears only in the -S set, next to the
		/// GetMultiBlockSecurityStatus name that other families also have.
		/// </summary>
		public const string ICode_Cmd_SLIX_S_GetMultipleBlockProtStatus = "SLIX_S_GetMultipleBlockProtStatus";

		public const string ICode_SLIX_S_Security_Settings_Header = "ICODE SLI(X)-S Security Settings"; //SLIXS - Security Settings
		public const string ICode_SLIX_S_Security_Settings_Page = "ICODE SLI(X)-S Security Settings";//SLIXS - Security Settings
		public const string ICode_Cmd_SLIX_S_GetRandomNumber = "SLIX_S_GetRandomNumber";
		public const string ICode_Cmd_SLIX_S_SetPassword = "SLIX_S_SetPassword";
		public const string ICode_Cmd_SLIX_S_WritePassword = "SLIX_S_WritePassword";
		public const string ICode_Cmd_SLIX_S_LockPassword = "SLIX_S_LockPassword";
		/// <summary>
		/// Privacy and destroy names exist for SLI(X)-S, SLI(X)-L, SLIX2 and DNA. The
		/// page-protection names (ProtectPage, 64BitProtection, LockPageProtection) exist only for
		/// -S, SLIX2 and DNA. Plain SLIX has none of them.
		/// </summary>
		public const string ICode_Cmd_SLIX_S_ProtectPage = "SLIX_S_ProtectPage";
		public const string ICode_Cmd_SLIX_S_64BitProtection = "SLIX_S_64BitProtection";
		public const string ICode_Cmd_SLIX_S_LockPageProtection = "SLIX_S_LockPageProtection";
		public const string ICode_Cmd_SLIX_S_PasswordProtect = "SLIX_S_PasswordProtect";
		public const string ICode_Cmd_SLIX_S_EnablePrivacy = "SLIX_S_EnablePrivacy";
		public const string ICode_Cmd_SLIX_S_Destroy = "SLIX_S_Destroy";
		#endregion

		#region SLIXL

		/// <summary>
		/// Unlike the other memory titles, this one uses lowercase "memory" and has no trailing
		/// space. A match therefore needs exactly "ICODE SLI(X)-L memory".
		/// </summary>
		public const string ICode_SLIX_L_Memory_Header = "ICODE SLI(X)-L memory";//SLIXL - Memory
		public const string ICode_SLIX_L_Memory_Page = "ICODE SLI(X)-L memory";//SLIXL - Memory
		/// <summary>
		/// The -L command set runs from ReadBlock to GetSystemInformation and has no multiple-block
		/// read or block security status entry.
		/// </summary>
		public const string ICode_Cmd_SLIX_L_ReadBlock = "SLIX_L_ReadBlock";
		public const string ICode_Cmd_SLIX_L_WriteBlock = "SLIX_L_WriteBlock";
		public const string ICode_Cmd_SLIX_L_LockBlock = "SLIX_L_LockBlock";
		public const string ICode_Cmd_SLIX_L_WriteAFI = "SLIX_L_WriteAFI";
		public const string ICode_Cmd_SLIX_L_LockAFI = "SLIX_L_LockAFI";
		public const string ICode_Cmd_SLIX_L_WriteDSFID = "SLIX_L_WriteDSFID";
		public const string ICode_Cmd_SLIX_L_LockDSFID = "SLIX_L_LockDSFID";
		public const string ICode_Cmd_SLIX_L_SetEAS = "SLIX_L_SetEAS";
		public const string ICode_Cmd_SLIX_L_ReSetEAS = "SLIX_L_ReSetEAS";
		public const string ICode_Cmd_SLIX_L_LockEAS = "SLIX_L_LockEAS";
		public const string ICode_Cmd_SLIX_L_WriteEASID = "SLIX_L_WriteEASID";
		public const string ICode_Cmd_SLIX_L_EASAlarm = "SLIX_L_EASAlarm";
		public const string ICode_Cmd_SLIX_L_GetSystemInformation = "SLIX_L_GetSystemInformation";

		public const string ICode_SLIX_L_Security_Settings_Header = "ICODE SLI(X)-L Security Settings"; //SLIXL - Security Settings
		public const string ICode_SLIX_L_Security_Settings_Page = "ICODE SLI(X)-L Security Settings";//SLIXL - Security Settings
		public const string ICode_Cmd_SLIX_L_GetRandomNumber = "SLIX_L_GetRandomNumber";
		public const string ICode_Cmd_SLIX_L_SetPassword = "SLIX_L_SetPassword";
		public const string ICode_Cmd_SLIX_L_WritePassword = "SLIX_L_WritePassword";
		public const string ICode_Cmd_SLIX_L_LockPassword = "SLIX_L_LockPassword";
		public const string ICode_Cmd_SLIX_L_PasswordProtect = "SLIX_L_PasswordProtect";
		public const string ICode_Cmd_SLIX_L_EnablePrivacy = "SLIX_L_EnablePrivacy";
		public const string ICode_Cmd_SLIX_L_Destroy = "SLIX_L_Destroy";
		#endregion
		#region SLIX2

		public const string ICode_SLIX2_Memory_Header = "ICODE SLIX2 Memory ";//SLIX2 - Memory
		public const string ICode_SLIX2_Memory_Page = "ICODE SLIX2 Memory ";//SLIX2 - Memory

		public const string ICode_Cmd_SLIX2_ReadBlock = "SLIX2_ReadBlock";
		public const string ICode_Cmd_SLIX2_ReadMultipleBlock = "SLIX2_ReadMultipleBlock";
		public const string ICode_Cmd_SLIX2_WriteBlock = "SLIX2_WriteBlock";
		public const string ICode_Cmd_SLIX2_LockBlock = "SLIX2_LockBlock";
		public const string ICode_Cmd_SLIX2_WriteAFI = "SLIX2_WriteAFI";
		public const string ICode_Cmd_SLIX2_LockAFI = "SLIX2_LockAFI";
		public const string ICode_Cmd_SLIX2_WriteDSFID = "SLIX2_WriteDSFID";
		public const string ICode_Cmd_SLIX2_LockDSFID = "SLIX2_LockDSFID";
		public const string ICode_Cmd_SLIX2_SetEAS = "SLIX2_SetEAS";
		public const string ICode_Cmd_SLIX2_ReSetEAS = "SLIX2_ReSetEAS";
		public const string ICode_Cmd_SLIX2_LockEAS = "SLIX2_LockEAS";
		public const string ICode_Cmd_SLIX2_WriteEASID = "SLIX2_WriteEASID";
		public const string ICode_Cmd_SLIX2_EASAlarm = "SLIX2_EASAlarm";
		public const string ICode_Cmd_SLIX2_GetSystemInformation = "SLIX2_GetSystemInformation";
		public const string ICode_Cmd_SLIX2_GetMultiBlockSecurityStatus = "SLIX2_GetMultiBlockSecurityStatus";

		public const string ICode_SLIX2_Security_Settings_Header = "ICODE SLIX2 Security Settings"; //SLIX2 - Security Settings
		public const string ICode_SLIX2_Security_Settings_Page = "ICODE SLIX2 Security Settings";//SLIX2 - Security Settings
		public const string ICode_Cmd_SLIX2_GetRandomNumber = "SLIX2_GetRandomNumber";
		public const string ICode_Cmd_SLIX2_SetPassword = "SLIX2_SetPassword";
		public const string ICode_Cmd_SLIX2_WritePassword = "SLIX2_WritePassword";
		public const string ICode_Cmd_SLIX2_LockPassword = "SLIX2_LockPassword";
		public const string ICode_Cmd_SLIX2_ProtectPage = "SLIX2_ProtectPage";
		public const string ICode_Cmd_SLIX2_LockPageProtection = "SLIX2_LockPageProtection";
		public const string ICode_Cmd_SLIX2_64BitProtection = "SLIX2_64BitProtection";
		public const string ICode_Cmd_SLIX2_PasswordProtect = "SLIX2_PasswordProtect";
		public const string ICode_Cmd_SLIX2_EnablePrivacy = "SLIX2_EnablePrivacy";
		public const string ICode_Cmd_SLIX2_Destroy = "SLIX2_Destroy";
		/// <summary>
		/// The OBSARIA system-information, signature and validation names appear only for SLIX2 and
		/// DNA.
		/// </summary>
		public const string ICode_Cmd_SLIX2_GetOBSARIASystemInformation = "SLIX2_GetOBSARIASystemInformation";
		/// <summary>
		/// This value ends in a space, "SLIX2_ReadSignature ", unlike the other SLIX2 command
		/// values. DNA_ReadSignature below does the same.
		/// </summary>
		public const string ICode_Cmd_SLIX2_ReadSignature = "SLIX2_ReadSignature ";
		public const string ICode_Cmd_SLIX2_ValidationCheck = "SLIX2_ValidationCheck";
		#endregion
		#region DNA

		/// <summary>
		/// The Authenticate titles end in a space. The commands below use spaced words such as
		/// "Read Buffer" rather than the "DNA_" prefix that the DNA memory and security values use.
		/// </summary>
		public const string ICode_DNA_Authenticate_Header = "ICODE Authenticate "; //DNA - Authenticate
		public const string ICode_DNA_Authenticate_Page = "ICODE Authenticate ";//DNA - Authenticate
		public const string ICode_Cmd_DNA_AuthenticateTAM1 = "Authenticate TAM1";
		public const string ICode_Cmd_DNA_AuthenticateMAM = "Authenticate MAM";
		public const string ICode_Cmd_DNA_Challenge = "Challenge";
		public const string ICode_Cmd_DNA_ReadBuffer = "Read Buffer";
		public const string ICode_Cmd_DNA_Read_Config = "Read Config";
		public const string ICode_Cmd_DNA_Write_Config = "Write Config";

		public const string ICode_DNA_Memory_Header = "ICODE DNA Memory "; //DNA - Memory
		public const string ICode_DNA_Memory_Page = "ICODE DNA Memory ";//DNA - Memory
		public const string ICode_Cmd_DNA_ReadBlock = "DNA_ReadBlock";
		public const string ICode_Cmd_DNA_ReadMultipleBlock = "DNA_ReadMultipleBlock";
		public const string ICode_Cmd_DNA_WriteBlock = "DNA_WriteBlock";
		public const string ICode_Cmd_DNA_LockBlock = "DNA_LockBlock";
		public const string ICode_Cmd_DNA_WriteAFI = "DNA_WriteAFI";
		public const string ICode_Cmd_DNA_LockAFI = "DNA_LockAFI";
		public const string ICode_Cmd_DNA_WriteDSFID = "DNA_WriteDSFID";
		public const string ICode_Cmd_DNA_LockDSFID = "DNA_LockDSFID";
		public const string ICode_Cmd_DNA_SetEAS = "DNA_SetEAS";
		public const string ICode_Cmd_DNA_ReSetEAS = "DNA_ReSetEAS";
		public const string ICode_Cmd_DNA_LockEAS = "DNA_LockEAS";
		public const string ICode_Cmd_DNA_WriteEASID = "DNA_WriteEASID";
		public const string ICode_Cmd_DNA_EASAlarm = "DNA_EASAlarm";
		public const string ICode_Cmd_DNA_GetSystemInformation = "DNA_GetSystemInformation";
		public const string ICode_Cmd_DNA_GetMultiBlockSecurityStatus = "DNA_GetMultiBlockSecurityStatus";

		public const string ICode_DNA_Security_Settings_Header = "ICODE DNA Security Settings"; //DNA - Security Settings
		public const string ICode_DNA_Security_Settings_Page = "ICODE DNA Security Settings";//DNA - Security Settings
		public const string ICode_Cmd_DNA_GetRandomNumber = "DNA_GetRandomNumber";
		public const string ICode_Cmd_DNA_SetPassword = "DNA_SetPassword";
		public const string ICode_Cmd_DNA_WritePassword = "DNA_WritePassword";
		public const string ICode_Cmd_DNA_LockPassword = "DNA_LockPassword";
		public const string ICode_Cmd_DNA_ProtectPage = "DNA_ProtectPage";
		public const string ICode_Cmd_DNA_LockPageProtection = "DNA_LockPageProtection";
		public const string ICode_Cmd_DNA_64BitProtection = "DNA_64BitProtection";
		public const string ICode_Cmd_DNA_PasswordProtect = "DNA_PasswordProtect";
		public const string ICode_Cmd_DNA_EnablePrivacy = "DNA_EnablePrivacy";
		public const string ICode_Cmd_DNA_Destroy = "DNA_Destroy";
		public const string ICode_Cmd_DNA_GetOBSARIASystemInformation = "DNA_GetOBSARIASystemInformation";
		public const string ICode_Cmd_DNA_ReadSignature = "DNA_ReadSignature ";
		public const string ICode_Cmd_DNA_ValidationCheck = "DNA_ValidationCheck";
		#endregion
		/// <summary>
		/// Declared after the DNA region; its value "Pick_RandomID" has no "DNA_" prefix.
		/// </summary>
		public const string ICode_Cmd_DNA_PickRandomID = "Pick_RandomID";

		/// <summary>
		/// These are numeric ushort constants rather than display or command strings. They run
		/// 0x00, 0x0C, 0x0D, 0x0E, 0x10, 0x11, 0x20, so each is distinct and they rise in
		/// declaration order.
		/// </summary>
		public const ushort DNA_ORIGINALITY_SIGNATURE = 0x00;
		public const ushort DNA_GLOBAL_CRYPTO_HEADER = 0x0C;
		public const ushort DNA_CRYPTO_CONFIGURATION_HEADER = 0x0D;
		public const ushort DNA_AUTHENTICATION_LIMIT = 0x0E;
		public const ushort DNA_KEY_HEADER_0 = 0x10;
		public const ushort DNA_KEY_PREVILAGE_0 = 0x11;
		public const ushort DNA_KEY_0 = 0x20;

		#region ICODE NDEF Message R/W

		/// <summary>
		/// The NDEF names are bare words with no family prefix; "Get Version", "Fast Read" and
		/// "Sector Select" contain a space.
		/// </summary>
		public const string ICode_Header_ICodeNDEF_RW = "ICODE NDEF Message R/W"; //ICODE NDEF Message R/W
		public const string ICode_Cmd_Read = "Read";
		public const string ICode_Cmd_Write = "Write";
		public const string ICode_Cmd_GetVersion = "Get Version";
		public const string ICode_Cmd_FastRead = "Fast Read";
		public const string ICode_Cmd_SectorSelect = "Sector Select";
		#endregion

		/// <summary>
		/// The ISO15693 names are bare words too; ICode_Cmd_ISO15693_Exchange holds just
		/// "Exchange".
		/// </summary>
		public const string ICode_Inventory = "Inventory";
		public const string ICode_ActivateCard = "ActivateCard";
		public const string ICode_StayQuiet = "StayQuiet";
		public const string ICode_StayQuietPersistent = "StayQuietPersistent";
		public const string ICode_ResetToReady = "ResetToReady";
		public const string ICode_Cmd_ISO15693_Exchange = "Exchange";

		/// <summary>
		/// ILT has Page titles but no Header constants, and these titles carry no trailing space,
		/// although ICode_ILT does.
		/// </summary>
		public const string ICode_ILT_Inventory_Page = "ICODE ILT Inventory";
		public const string ICode_ILT_Memory_Page = "ICODE ILT Memory";
		/// <summary>
		/// Every ILT command value starts with "ILT" and a space, e.g. "ILT Block Write" below.
		/// </summary>
		public const string ICode_Cmd_ILT_Inventory = "ILT Inventory";
		public const string ICode_Cmd_ILT_Read = "ILT Read";
		public const string ICode_Cmd_ILT_Write = "ILT Write";
		public const string ICode_Cmd_ILT_Lock = "ILT Lock";
		public const string ICode_Cmd_ILT_Kill = "ILT Kill";
		public const string ICode_Cmd_ILT_Access = "ILT Access";

        public const string ICode_Cmd_ILT_BlockWrite = "ILT Block Write";
        #endregion
	}
}
