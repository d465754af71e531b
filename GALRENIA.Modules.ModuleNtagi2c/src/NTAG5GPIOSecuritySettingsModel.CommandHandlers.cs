/*
 * Binds the security page's buttons to the tag. Most read and write commands forward to one
 * NTAG5ConfigMemory, which is built on first use. The Plutus commands build their arguments here,
 * send them through Send and unpack the reply with ReplyData. Get Random Number must run before
 * Set Password, Enable Privacy and Destroy, because their masked passwords depend on the bytes it
 * stores in Plutus_GetRandomNumberBytArr. Read Signature must run before Validation Check, which
 * needs Signature. ClearAll resets that shared state, so after it both orders have to be followed
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using PlutusCardPassword = GALRENIA.Modules.ModuleICode.SLIXCardPassword;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The security settings commands of the page, run by the NTAG5 configuration memory
    /// commands on the page's fields, and the page's Plutus commands.
    /// </summary>
    public partial class NTAG5GPIOSecuritySettingsModel : INTAG5SecurityFields
    {
        #region Security settings commands

        /// <summary>
        /// Created on first access and then reused, so every command on the page shares one
        /// instance. It is given the provider and this page, whose INTAG5SecurityFields members
        /// hold the values it reads and writes.
        /// </summary>
        private NTAG5ConfigMemory ConfigMemory
        {
            get { return m_configMemory ?? (m_configMemory = new NTAG5ConfigMemory(m_provider, this)); }
        }

        private NTAG5ConfigMemory m_configMemory;

        private bool CanExecuteCommand(object arg)
        {
            // The enabling check depends only on the provider, not on any field of the page.
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// Each handler ignores its command argument and hands the work to the ConfigMemory method
        /// of the same name.
        /// </summary>
        private void Execute_ReadUIDSignature(object arg) { ConfigMemory.ReadUIDSignature(); }
        private void Execute_WriteUIDSignature(object arg) { ConfigMemory.WriteUIDSignature(); }
        private void Execute_ReadConfigHeader(object arg) { ConfigMemory.ReadConfigHeader(); }
        private void Execute_WriteConfigHeader(object arg) { ConfigMemory.WriteConfigHeader(); }
        private void Execute_ReadCustID(object arg) { ConfigMemory.ReadCustID(); }
        private void Execute_WriteCustID(object arg) { ConfigMemory.WriteCustID(); }
        private void Execute_ReadGlobalCryptoHeader(object arg) { ConfigMemory.ReadGlobalCryptoHeader(); }
        private void Execute_WriteGlobalCryptoHeader(object arg) { ConfigMemory.WriteGlobalCryptoHeader(); }
        private void Execute_ReadCryptoConfigHeader(object arg) { ConfigMemory.ReadCryptoConfigHeader(); }
        private void Execute_WriteCryptoConfigHeader(object arg) { ConfigMemory.WriteCryptoConfigHeader(); }
        private void Execute_ReadAuthentication(object arg) { ConfigMemory.ReadAuthentication(); }
        private void Execute_WriteAuthentication(object arg) { ConfigMemory.WriteAuthentication(); }
        private void Execute_ReadKeyHeaderPrivileges(object arg) { ConfigMemory.ReadKeyHeaderPrivileges(); }
        private void Execute_WriteKeyHeader0(object arg) { ConfigMemory.WriteKeyHeader0(); }
        private void Execute_WriteKeyHeader1(object arg) { ConfigMemory.WriteKeyHeader1(); }
        private void Execute_WriteKeyHeader2(object arg) { ConfigMemory.WriteKeyHeader2(); }
        private void Execute_WriteKeyPrivilege0(object arg) { ConfigMemory.WriteKeyPrivilege0(); }
        private void Execute_WriteKeyPrivilege1(object arg) { ConfigMemory.WriteKeyPrivilege1(); }
        private void Execute_WriteKeyPrivilege2(object arg) { ConfigMemory.WriteKeyPrivilege2(); }
        private void Execute_ReadKey0(object arg) { ConfigMemory.ReadKey0(); }
        private void Execute_ReadKey1(object arg) { ConfigMemory.ReadKey1(); }
        private void Execute_ReadKey2(object arg) { ConfigMemory.ReadKey2(); }
        private void Execute_ReadKey3(object arg) { ConfigMemory.ReadKey3(); }
        private void Execute_WriteKey0(object arg) { ConfigMemory.WriteKey0(); }
        private void Execute_WriteKey1(object arg) { ConfigMemory.WriteKey1(); }
        private void Execute_WriteKey2(object arg) { ConfigMemory.WriteKey2(); }
        private void Execute_ReadAFI(object arg) { ConfigMemory.ReadAFI(); }
        private void Execute_WriteAFI(object arg) { ConfigMemory.WriteAFI(); }
        private void Execute_ReadDSFID(object arg) { ConfigMemory.ReadDSFID(); }
        private void Execute_WriteDSFID(object arg) { ConfigMemory.WriteDSFID(); }
        private void Execute_ReadEASID(object arg) { ConfigMemory.ReadEASID(); }
        private void Execute_WriteEASID(object arg) { ConfigMemory.WriteEASID(); }
        private void Execute_ReadPlainPasswords(object arg) { ConfigMemory.ReadPlainPasswords(); }
        private void Execute_WritePlainReadPwd(object arg) { ConfigMemory.WritePlainReadPwd(); }
        private void Execute_WritePlainWritePwd(object arg) { ConfigMemory.WritePlainWritePwd(); }
        private void Execute_WritePlainPrivacyPwd(object arg) { ConfigMemory.WritePlainPrivacyPwd(); }
        private void Execute_WritePlainDestroyPwd(object arg) { ConfigMemory.WritePlainDestroyPwd(); }
        private void Execute_WritePlainEASPwd(object arg) { ConfigMemory.WritePlainEASPwd(); }
        private void Execute_WritePlainRRPwd(object arg) { ConfigMemory.WritePlainRRPwd(); }
        private void Execute_WritePlainRWPwd(object arg) { ConfigMemory.WritePlainRWPwd(); }
        private void Execute_ReadI2CPasswords(object arg) { ConfigMemory.ReadI2CPasswords(); }
        private void Execute_WriteI2CReadPwd(object arg) { ConfigMemory.WriteI2CReadPwd(); }
        private void Execute_WriteI2CWritePwd(object arg) { ConfigMemory.WriteI2CWritePwd(); }
        private void Execute_WriteI2CRestrictedReadPwd(object arg) { ConfigMemory.WriteI2CRestrictedReadPwd(); }
        private void Execute_WriteI2CRestrictedWritePwd(object arg) { ConfigMemory.WriteI2CRestrictedWritePwd(); }
        private void Execute_ReadI2CKeyHeader(object arg) { ConfigMemory.ReadI2CKeyHeader(); }
        /// <summary>
        /// From here, registers with no dedicated ConfigMemory method go through WriteConfig and
        /// ReadConfig by register name. Each read callback gets the bytes read and stores them as
        /// hex in the page field.
        /// </summary>
        private void Execute_WriteI2CKeyHeader(object arg) { ConfigMemory.WriteConfig("I2C_KEY_HEADER", SelectedI2CKeyHeader); }
        /// <summary>
        /// Hex(v, 0, 2) shows only the first two bytes read, while the other reads here show all of
        /// v.
        /// </summary>
        private void Execute_ReadI2CAuthLimit(object arg) { ConfigMemory.ReadConfig("I2C_AUTH_LIMIT", 1, v => TxtI2CAuthLimitVal = NTAG5ConfigMemory.Hex(v, 0, 2)); }
        private void Execute_WriteI2CAuthLimit(object arg) { ConfigMemory.WriteConfig("I2C_AUTH_LIMIT", TxtI2CAuthLimitVal); }
        private void Execute_ReadI2CPPC(object arg) { ConfigMemory.ReadConfig("I2C_PROTECTION_PTR & CONFIG", 1, v => TxtPPC = NTAG5ConfigMemory.Hex(v)); }
        private void Execute_WriteI2CPPC(object arg) { ConfigMemory.WriteConfig("I2C_PROTECTION_PTR & CONFIG", TxtPPC); }
        private void Execute_ReadSRAMConfig(object arg) { ConfigMemory.ReadConfig("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR", 1, v => TxtSRAMConfig = NTAG5ConfigMemory.Hex(v)); }

        /// <summary>
        /// Builds key n's privilege byte from its check boxes, KeyPrivn_i giving bit i, for its
        /// Write Key Privilege command.
        /// </summary>
        private void Execute_ComilePrivKey0(object arg) { TxtCompilePrivKey0 = NTAG5ConfigMemory.Compile(KeyPriv0_0, KeyPriv0_1, KeyPriv0_2, KeyPriv0_3, KeyPriv0_4, KeyPriv0_5, KeyPriv0_6, KeyPriv0_7); }
        private void Execute_ComilePrivKey1(object arg) { TxtCompilePrivKey1 = NTAG5ConfigMemory.Compile(KeyPriv1_0, KeyPriv1_1, KeyPriv1_2, KeyPriv1_3, KeyPriv1_4, KeyPriv1_5, KeyPriv1_6, KeyPriv1_7); }
        private void Execute_ComilePrivKey2(object arg) { TxtCompilePrivKey2 = NTAG5ConfigMemory.Compile(KeyPriv2_0, KeyPriv2_1, KeyPriv2_2, KeyPriv2_3, KeyPriv2_4, KeyPriv2_5, KeyPriv2_6, KeyPriv2_7); }

        /// <summary>
        /// The protection condition bytes take the page protection layout: read low 0x01, write
        /// low 0x02, read high 0x10, write high 0x20.
        /// </summary>
        private void Execute_I2CPPC(object arg) { TxtPPC = NTAG5ConfigMemory.Compile(ReadArea_L, WriteArea_L, false, false, ReadArea_H, WriteArea_H); }
        /// <summary>
        /// Same layout as the I2C byte, on the NFC check boxes. The two false arguments keep bits 2
        /// and 3 clear, which is what puts the high flags at 0x10 and 0x20. For example, read low
        /// and write high ticked give 0x01 | 0x20 = 0x21.
        /// </summary>
        private void Execute_NFCPPC(object arg) { TxtNFCPPC = NTAG5ConfigMemory.Compile(NFC_ReadArea_L, NFC_WriteArea_L, false, false, NFC_ReadArea_H, NFC_WriteArea_H); }

        /// <summary>
        /// The SRAM and configuration access byte, its check boxes giving bits 0 to 5 in the order
        /// they are declared.
        /// </summary>
        private void Execute_SRAMConfig(object arg)
        {
            // For example, NFC config read and I2C config write ticked give 0x01 | 0x20 = 0x21.
            TxtSRAMConfig = NTAG5ConfigMemory.Compile(EnableNFCConfigRead, EnableNFCConfigWrite, EnableNFCSRAMRead,
                EnableNFCSRAMWrite, EnableI2CConfigRead, EnableI2CConfigWrite);
        }

        private void Execute_ReadAllData(object arg)
        {
            // ConfigMemory reads the registers it has methods for. The four registers read by name
            // in this file follow, one command each.
            ConfigMemory.ReadAll();
            Execute_ReadI2CKeyHeader(arg); Execute_ReadI2CAuthLimit(arg); Execute_ReadI2CPPC(arg); Execute_ReadSRAMConfig(arg);
        }

        private void Execute_WriteAllData(object arg)
        {
            // WriteAll receives the I2C writes as a callback instead of them running after it
            // returns, so WriteAll decides when and whether they run.
            ConfigMemory.WriteAll(() =>
            {
                // The callback reuses the single-register handlers, so what is written is whatever
                // their page fields hold at that moment.
                Execute_WriteI2CRestrictedReadPwd(arg); Execute_WriteI2CRestrictedWritePwd(arg); Execute_WriteI2CAuthLimit(arg);
                Execute_WriteI2CPPC(arg); Execute_WriteI2CKeyHeader(arg);
            });
        }

        #endregion

        #region Plutus commands

        /// <summary>
        /// The signature as two hex rows for display. The raw bytes are kept separately in
        /// Signature.
        /// </summary>
        public string ReadSignatureData
        {
            get { return m_ReadSignatureData; }
            set
            {
                // There is no equality check, so every assignment raises a change notification,
                // even when the text is the same.
                m_ReadSignatureData = value;
                OnPropertyChanged("ReadSignatureData");
            }
        }

        /// <summary>
        /// The pieces' setters announce their changes through BaseModel's Notify.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            Notify(propertyName);
        }

        /// <summary>
        /// Sends an NTAG5 command through the provider and shows whether it succeeded.
        /// </summary>
        private Ntagi2cData Send(string command, Ntagi2cData data)
        {
            // The reply is returned even when the command failed. Callers that need its data go
            // through ReplyData, which turns a failure into null.
            Ntagi2cData result = m_provider.ExecuteNtagi2cCommand(command, data);
            // The Plutus commands reuse the configuration memory's status report.
            ConfigMemory.CheckSuccess(result);
            return result;
        }

        /// <summary>
        /// A copy of the reply's "Data" bytes, or null when the command failed.
        /// </summary>
        private static byte[] ReplyData(Ntagi2cData result)
        {
            // A non-success status and a missing Data key both give null, so callers need only one
            // check.
            if (result.Status != StatusCode.SUCCESS || !result.ArgumentMap.ContainsKey("Data"))
                return null;
            // The as cast gives null when the first argument is not a byte array. Clone keeps the
            // caller's bytes apart from the array held by the reply.
            byte[] data = result.ArgumentMap["Data"][0] as byte[];
            return data == null ? null : (byte[])data.Clone();
        }

        /// <summary>
        /// The arguments of a password command: the row's identifier ("04h" is 0x04) and the
        /// password bytes to send.
        /// </summary>
        private static Ntagi2cData PasswordData(PlutusCardPassword password, byte[] pwd)
        {
            Ntagi2cData data = new Ntagi2cData();
            // TrimEnd removes every trailing 'h' before the hex parse.
            data.ArgumentMap.Add("PwdId", new List<object> { HexStringConverter.StringToByte(password.PwdID.TrimEnd('h'), MaskType.Hex), typeof(byte) });
            // Lock Password passes null, so in that case PwdData is added with a null value.
            data.ArgumentMap.Add("PwdData", new List<object> { pwd, typeof(byte[]) });
            return data;
        }

        private static byte[] PasswordBytes(PlutusCardPassword password)
        {
            // PadLeft fills the text to eight hex digits (four bytes) with leading zeros, so
            // "1234" becomes 00 00 12 34. Longer text is not cut.
            return HexStringConverter.StringToByteArray(password.Passwd.PadLeft(8, '0'), MaskType.Hex);
        }

        /// <summary>
        /// The password XORed with the random number taken twice (random AB CD masks 12 34 56 78
        /// as B9 F9 FD B5), as Set Password, Enable Privacy and Destroy send it. Null, after a
        /// message, until Get Random Number has run.
        /// </summary>
        private byte[] MaskedPassword(PlutusCardPassword password)
        {
            // The stored random number is the gate here. Only a successful Get Random Number sets
            // it, and ClearAll clears it.
            if (Plutus_GetRandomNumberBytArr == null)
            {
                MessageBox.Show("Generate random number before this command", "NTAG5 Security Settings",
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return null;
            }
            // The random number joined to itself forms the XOR mask. A two-byte random number
            // gives four bytes, the same length as an eight-digit padded password.
            byte[] random = Plutus_GetRandomNumberBytArr.Concat(Plutus_GetRandomNumberBytArr).ToArray();
            return HelperFunctions.Array.XOR(PasswordBytes(password), random);
        }

        private PlutusCardPassword PasswordRow(string id)
        {
            // First throws InvalidOperationException if no row has this identifier. Enable Privacy
            // passes 04h and Destroy passes 08h.
            return ICODEPlutusPasswd.First(p => p.PwdID == id);
        }

        private Ntagi2cData PageData()
        {
            Ntagi2cData data = new Ntagi2cData();
            // Both page protection commands take the page number from the selected pointer, parsed
            // as hex.
            data.ArgumentMap.Add("PageNo", new List<object> { HexStringConverter.StringToByte(SelProtectpageptr, MaskType.Hex), typeof(byte) });
            return data;
        }

        private void ExecutePlutus_GetRandomNumberCommand(object arg)
        {
            // Only a successful reply replaces the stored number. After a failure, any earlier
            // random number is still the one used for masking.
            byte[] random = ReplyData(Send("NTAG5_GetRandomNumber", new Ntagi2cData()));
            if (random != null)
            {
                Plutus_GetRandomNumberBytArr = random;
                Plutus_GetRandomNumber = HexStringConverter.ByteArrayToString2(random, MaskType.Hex);
            }
        }

        private void ExecutePlutus_SetPasswordCommand(object arg)
        {
            // A null result means the message has already been shown, so nothing is sent.
            byte[] masked = MaskedPassword(SelectedICODEPlutuspasswd);
            if (masked != null)
                Send("NTAG5_SetPassword", PasswordData(SelectedICODEPlutuspasswd, masked));
        }

        private void ExecutePlutus_WritePasswordCommand(object arg)
        {
            // Write Password sends the padded password without masking, so it does not need a
            // random number.
            Send("NTAG5_WritePassword", PasswordData(SelectedICODEPlutuspasswd, PasswordBytes(SelectedICODEPlutuspasswd)));
        }

        private void ExecutePlutus_LockPasswordCommand(object arg)
        {
            // Only the password identifier is filled in here; the data entry is null.
            Send("NTAG5_LockPassword", PasswordData(SelectedICODEPlutuspasswd, null));
        }

        /// <summary>
        /// The protection status takes the check boxes: RL 0x01, WL 0x02, RH 0x10, WH 0x20, the
        /// bits the system information shows in its second byte.
        /// </summary>
        private void ExecutePlutus_ProtectPageCommand(object arg)
        {
            Ntagi2cData data = PageData();
            // For example, RL and WH ticked give 0x01 | 0x20 = 0x21.
            byte status = (byte)((ChkRL_checked ? 0x01 : 0) | (ChkWL_checked ? 0x02 : 0) | (ChkRH_checked ? 0x10 : 0) | (ChkWH_checked ? 0x20 : 0));
            data.ArgumentMap.Add("PStatus", new List<object> { status, typeof(byte) });
            Send("NTAG5_ProtectPage", data);
        }

        private void ExecutePlutus_LockPageProtectionCommand(object arg)
        {
            Send("NTAG5_LockPageProtection", PageData());
        }

        private void ExecutePlutus_64BitProtectionCommand(object arg)
        {
            Send("NTAG5_64BitProtection", new Ntagi2cData());
        }

        /// <summary>
        /// Protects the EAS and, with AFI ticked, the AFI by the EAS/AFI password; the AFI run sets
        /// the protection target to the AFI first.
        /// </summary>
        private void ExecutePlutus_PasswordProtectCommand(object arg)
        {
            // EAS and AFI are separate runs. With both ticked, the command is sent twice, EAS
            // first.
            if (PwdChkEAS)
                Send("NTAG5_PasswordProtect", new Ntagi2cData());
            if (PwdChkAFI)
            {
                Ntagi2cData config = new Ntagi2cData();
                config.ArgumentMap.Add("ConfigId", new List<object> { 0x00, typeof(int) });
                config.ArgumentMap.Add("ConfigVal", new List<object> { 0x62, typeof(int) });
                // This call goes straight to the provider rather than through Send, so its reply
                // is not passed to CheckSuccess before the protect command runs.
                m_provider.ExecuteNtagi2cCommand("SetConfig", config);
                Send("NTAG5_PasswordProtect", new Ntagi2cData());
            }
        }

        private void ExecutePlutus_EnablePrivacyCommand(object arg)
        {
            // Privacy uses password row 04h, masked the same way as Set Password.
            byte[] masked = MaskedPassword(PasswordRow("04h"));
            if (masked != null)
            {
                Ntagi2cData data = new Ntagi2cData();
                // The masked password is sent under XPwd with no password identifier.
                data.ArgumentMap.Add("XPwd", new List<object> { masked, typeof(byte[]) });
                Send("NTAG5_EnablePrivacy", data);
            }
        }

        private void ExecutePlutus_DestroyCommand(object arg)
        {
            // Anything but Yes returns before the random number is even checked.
            if (MessageBox.Show("Do you really want to destroy this Card?", "NTAG5 Security Settings",
                                MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                return;
            // Destroy masks password row 08h.
            byte[] masked = MaskedPassword(PasswordRow("08h"));
            if (masked != null)
            {
                Ntagi2cData data = new Ntagi2cData();
                data.ArgumentMap.Add("XPwd", new List<object> { masked, typeof(byte[]) });
                Send("NTAG5_Destroy", data);
            }
        }

        private void ExecutePlutus_PickRandomIDCommand(object arg)
        {
            Send("NTAG5_PickRandomID", new Ntagi2cData());
        }

        /// <summary>
        /// Byte 0 is the page protection pointer, byte 1 its RL/WL/RH/WH bits, byte 2 the
        /// AFI/EAS/DSFID/pointer lock bits; bytes 3 to 6 are the feature flags, shown in the order
        /// the flags are declared, with the original signature's pointer and unused bits skipped.
        /// </summary>
        private void ExecutePlutus_GetOBSARIASystemInformationCommand(object arg)
        {
            byte[] d = ReplyData(Send("NTAG5_GetNXPSystemInformation", new Ntagi2cData()));
            // A failed reply or one shorter than seven bytes leaves every flag as it was.
            if (d == null || d.Length < 7)
                return;
            Plutus_PPPointer = HexStringConverter.ByteToString2(d[0], MaskType.Hex);
            GetNXPSystemInformation_RL = (d[1] & 0x01) != 0;
            GetNXPSystemInformation_WL = (d[1] & 0x02) != 0;
            GetNXPSystemInformation_RH = (d[1] & 0x10) != 0;
            GetNXPSystemInformation_WH = (d[1] & 0x20) != 0;
            GetNXPSystemInformation_AFILock = (d[2] & 0x01) != 0;
            GetNXPSystemInformation_EASLock = (d[2] & 0x02) != 0;
            GetNXPSystemInformation_DSFIDLock = (d[2] & 0x04) != 0;
            GetNXPSystemInformation_PPPLock = (d[2] & 0x08) != 0;
            // For example, a byte 3 of 0x11 sets UMProt and AFIProt and clears the other six.
            GetNXPSystemInformation_UMProt = (d[3] & 0x01) != 0;
            GetNXPSystemInformation_Counter = (d[3] & 0x02) != 0;
            GetNXPSystemInformation_EASID = (d[3] & 0x04) != 0;
            GetNXPSystemInformation_EASProt = (d[3] & 0x08) != 0;
            GetNXPSystemInformation_AFIProt = (d[3] & 0x10) != 0;
            GetNXPSystemInformation_InvRead = (d[3] & 0x20) != 0;
            GetNXPSystemInformation_EASIR = (d[3] & 0x40) != 0;
            GetNXPSystemInformation_CID = (d[3] & 0x80) != 0;
            // Bits 1, 3, 6 and 7 of byte 4 are not read.
            GetNXPSystemInformation_OrigSig = (d[4] & 0x01) != 0;
            GetNXPSystemInformation_PresQuiet = (d[4] & 0x04) != 0;
            GetNXPSystemInformation_Privacy = (d[4] & 0x10) != 0;
            GetNXPSystemInformation_Destroy = (d[4] & 0x20) != 0;
            // Bits 0 to 6 of byte 5 are read; bit 7 is not.
            GetNXPSystemInformation_WriteCID = (d[5] & 0x01) != 0;
            GetNXPSystemInformation_HighBR = (d[5] & 0x02) != 0;
            GetNXPSystemInformation_TagAuth = (d[5] & 0x04) != 0;
            GetNXPSystemInformation_MutualAuth = (d[5] & 0x08) != 0;
            GetNXPSystemInformation_KeyPriv = (d[5] & 0x10) != 0;
            GetNXPSystemInformation_GPIOED = (d[5] & 0x20) != 0;
            GetNXPSystemInformation_HostIf = (d[5] & 0x40) != 0;
            // Of byte 6, only bit 7 is read.
            GetNXPSystemInformation_ExtFlag = (d[6] & 0x80) != 0;
        }

        /// <summary>
        /// Shows the 32-byte signature as two rows of 16 bytes and keeps its bytes for the
        /// validation check; a failed read clears both.
        /// </summary>
        private void ExecutePlutus_ReadSignatureCommand(object arg)
        {
            // The verification status is set to false before the read. Only a completed Validation
            // Check sets it to true.
            SetSigVerifyStatus(false);
            byte[] signature = ReplyData(Send("NTAG5_ReadSignature ", new Ntagi2cData()));
            // A reply shorter than 32 bytes is handled the same way as a failed read.
            if (signature == null || signature.Length < 32)
            {
                Clear();
                return;
            }
            Signature = signature;
            // Bytes 0 to 15 form the first row and 16 to 31 the second. Any bytes past 32 are kept
            // in Signature but not shown.
            ReadSignatureData = NTAG5ConfigMemory.Hex(signature, 0, 16) + "\n" + NTAG5ConfigMemory.Hex(signature, 16, 16);
        }

        /// <summary>
        /// Checks the read signature against the selected UID, byte-reversed, and the public key.
        /// </summary>
        private void ExecutePlutus_ValidationCheckCommand(object arg)
        {
            // The UID comes from the provider's selected tag, not from a field on this page.
            byte[] uid = HexStringConverter.StringToByteArray(m_provider.SelectedUid, MaskType.Hex);
            byte[] key = HexStringConverter.StringToByteArray(m_PublicKeySelectedValue, MaskType.Hex);
            // With no signature, an empty UID or no key, nothing is sent and the status and colour
            // stay as they were.
            if (Signature == null || uid == null || uid.Length == 0 || key == null)
                return;
            // Reversed in place, so a UID parsed as 11 22 33 is sent as 33 22 11.
            Array.Reverse(uid);
            Ntagi2cData data = new Ntagi2cData();
            data.ArgumentMap.Add("UID", new List<object> { uid, typeof(byte[]) });
            data.ArgumentMap.Add("Signature", new List<object> { Signature, typeof(byte[]) });
            data.ArgumentMap.Add("PublicKey", new List<object> { key, typeof(byte[]) });
            Ntagi2cData result = Send("NTAG5_ValidationCheck", data);
            // The status is set after any reply, success or not. The colour carries the outcome:
            // lime on success, red otherwise.
            SetSigVerifyStatus(true);
            Plutus_VerifySignatureColor = result.Status == StatusCode.SUCCESS ? Brushes.Lime : Brushes.Red;
        }

        /// <summary>
        /// The info flags byte of the extended system information: DSFID, AFI, memory size, IC
        /// reference, MOI, command list, CSI and the flag extension, bits 0 to 7.
        /// </summary>
        private void ExecutePlutus_ExtendedGetSystemInformationCommand(object arg)
        {
            byte[] d = ReplyData(Send("NTAG5_ExtendedGetSystemInformation", new Ntagi2cData()));
            // Only byte 0 is used. An empty or failed reply leaves the flags as they were.
            if (d == null || d.Length == 0)
                return;
            ExtendedGetSystemInformation_DSFID = (d[0] & 0x01) != 0;
            ExtendedGetSystemInformation_AFI = (d[0] & 0x02) != 0;
            ExtendedGetSystemInformation_VICCMemory = (d[0] & 0x04) != 0;
            ExtendedGetSystemInformation_IC = (d[0] & 0x08) != 0;
            ExtendedGetSystemInformation_MOI = (d[0] & 0x10) != 0;
            ExtendedGetSystemInformation_VICC = (d[0] & 0x20) != 0;
            ExtendedGetSystemInformation_CSIInfo = (d[0] & 0x40) != 0;
            ExtendedGetSystemInformation_InfoFlag = (d[0] & 0x80) != 0;
        }

        /// <summary>
        /// Returns the page to its start-up state after an RF reset.
        /// </summary>
        private void ClearAll(object arg)
        {
            // The selection returns to unaddressed, with a red marker and no UID.
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
            Plutus_GetRandomNumber = null;
            // Clearing the stored bytes means the next masked command asks for a new random
            // number.
            Plutus_GetRandomNumberBytArr = null;
            Plutus_PPPointer = "0";
            PwdChkEAS = false;
            PwdChkAFI = false;
            // First throws if PointerAddrList is empty.
            SelProtectpageptr = PointerAddrList.First();
            ChkRL_checked = false;
            ChkWL_checked = false;
            ChkRH_checked = false;
            ChkWH_checked = false;
            SetSigVerifyStatus(false);
            // This is the same reset that Read Signature runs after a failed read.
            Clear();
        }

        #endregion

        #region IBaseModel implementations

        /// <summary>
        /// The page does no work on Execute and keeps nothing through Serialize and Deserialize.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion
    }
}
