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
    /// The security settings commands of the page. Each one reads or writes its NTAG5
    /// configuration block, named as in StaticViewModel's configuration map, and shows whether
    /// the command succeeded.
    /// </summary>
    public partial class NTAG5GPIOSecuritySettingsModel
    {
        #region Security settings commands

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// Shows the outcome of a command in the result text and its colour.
        /// </summary>
        private void CheckSuccess(Ntagi2cData result)
        {
            bool success = result.Status == StatusCode.SUCCESS;
            Plutus_CmdSuccessText = success ? "Result: PASS" : "Result: FAIL";
            Plutus_CmdSuccessColor = success ? Brushes.Green : Brushes.Red;
        }

        /// <summary>
        /// Reads count blocks from the named one and hands their bytes to show if the read succeeds.
        /// </summary>
        private void ReadConfig(string name, int count, Action<byte[]> show)
        {
            Ntagi2cData result = NTAG5ConfigMemory.Read(m_provider, name, count);
            CheckSuccess(result);
            if (result.Status == StatusCode.SUCCESS)
                show((byte[])result.ArgumentMap["ConfigValue"][0]);
        }

        /// <summary>
        /// Writes the hex text from the named block on; empty text sends nothing.
        /// </summary>
        private void WriteConfig(string name, string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
                CheckSuccess(NTAG5ConfigMemory.Write(m_provider, name, text));
        }

        private static string Hex(byte[] value, int offset = 0, int count = 4)
        {
            return NTAG5ConfigMemory.Hex(value, offset, count);
        }

        private void Execute_ReadUIDSignature(object arg) { ReadConfig("ORIGINALITY_SIGNATURE", 8, v => UIDSignature = Hex(v, 0, 32)); }
        private void Execute_WriteUIDSignature(object arg) { WriteConfig("ORIGINALITY_SIGNATURE", UIDSignature); }
        private void Execute_ReadConfigHeader(object arg) { ReadConfig("CONFIGURATION_HEADER", 1, v => SelectedConfigHeader = Hex(v)); }
        private void Execute_WriteConfigHeader(object arg) { WriteConfig("CONFIGURATION_HEADER", SelectedConfigHeader); }
        private void Execute_ReadCustID(object arg) { ReadConfig("CUSTOMER_ID", 1, v => TxtCustID = Hex(v)); }
        private void Execute_WriteCustID(object arg) { WriteConfig("CUSTOMER_ID", TxtCustID); }
        private void Execute_ReadGlobalCryptoHeader(object arg) { ReadConfig("NFC_GLOBAL_CRYPTO_HEADER", 1, v => SelectedGlobalCryptoHeader = Hex(v)); }
        private void Execute_WriteGlobalCryptoHeader(object arg) { WriteConfig("NFC_GLOBAL_CRYPTO_HEADER", SelectedGlobalCryptoHeader); }
        private void Execute_ReadCryptoConfigHeader(object arg) { ReadConfig("NFC_CRYPTO_CONFIGURATION_HEADER", 1, v => SelectedCryptoConfigHeader = Hex(v)); }
        private void Execute_WriteCryptoConfigHeader(object arg) { WriteConfig("NFC_CRYPTO_CONFIGURATION_HEADER", SelectedCryptoConfigHeader); }

        /// <summary>
        /// The authentication limit is the block's first two bytes, the security counter its last two.
        /// </summary>
        private void Execute_ReadAuthentication(object arg)
        {
            ReadConfig("NFC_AUTH_LIMIT_COUNTER", 1, v => { AuthLimitVal = Hex(v, 0, 2); AuthSecurityCount = Hex(v, 2, 2); });
        }

        private void Execute_WriteAuthentication(object arg)
        {
            WriteConfig("NFC_AUTH_LIMIT_COUNTER", (AuthLimitVal ?? "").PadLeft(4, '0') + (AuthSecurityCount ?? "").PadLeft(4, '0'));
        }

        /// <summary>
        /// Key n's header and privileges are the two blocks from NFC_KEY_HEADER_n on.
        /// </summary>
        private void Execute_ReadKeyHeaderPrivileges(object arg)
        {
            ReadConfig("NFC_KEY_HEADER_0", 8, v =>
            {
                SelectedKeyHeader0 = Hex(v, 0); SelectedKeyPrivilege0 = Hex(v, 4);
                SelectedKeyHeader1 = Hex(v, 8); SelectedKeyPrivilege1 = Hex(v, 12);
                SelectedKeyHeader2 = Hex(v, 16); SelectedKeyPrivilege2 = Hex(v, 20);
                SelectedKeyHeader3 = Hex(v, 24); SelectedKeyPrivilege3 = Hex(v, 28);
            });
        }

        private void Execute_WriteKeyHeader0(object arg) { WriteConfig("NFC_KEY_HEADER_0", SelectedKeyHeader0); }
        private void Execute_WriteKeyHeader1(object arg) { WriteConfig("NFC_KEY_HEADER_1", SelectedKeyHeader1); }
        private void Execute_WriteKeyHeader2(object arg) { WriteConfig("NFC_KEY_HEADER_2", SelectedKeyHeader2); }

        /// <summary>
        /// Builds key n's privilege byte from its check boxes, KeyPrivn_i giving bit i, for its
        /// Write Key Privilege command.
        /// </summary>
        private void Execute_ComilePrivKey0(object arg) { TxtCompilePrivKey0 = NTAG5ConfigMemory.Compile(KeyPriv0_0, KeyPriv0_1, KeyPriv0_2, KeyPriv0_3, KeyPriv0_4, KeyPriv0_5, KeyPriv0_6, KeyPriv0_7); }
        private void Execute_ComilePrivKey1(object arg) { TxtCompilePrivKey1 = NTAG5ConfigMemory.Compile(KeyPriv1_0, KeyPriv1_1, KeyPriv1_2, KeyPriv1_3, KeyPriv1_4, KeyPriv1_5, KeyPriv1_6, KeyPriv1_7); }
        private void Execute_ComilePrivKey2(object arg) { TxtCompilePrivKey2 = NTAG5ConfigMemory.Compile(KeyPriv2_0, KeyPriv2_1, KeyPriv2_2, KeyPriv2_3, KeyPriv2_4, KeyPriv2_5, KeyPriv2_6, KeyPriv2_7); }
        private void Execute_WriteKeyPrivilege0(object arg) { WriteConfig("NFC_KEY_PRIVILEGES_0", TxtCompilePrivKey0); }
        private void Execute_WriteKeyPrivilege1(object arg) { WriteConfig("NFC_KEY_PRIVILEGES_1", TxtCompilePrivKey1); }
        private void Execute_WriteKeyPrivilege2(object arg) { WriteConfig("NFC_KEY_PRIVILEGES_2", TxtCompilePrivKey2); }

        private void Execute_ReadKey0(object arg) { ReadConfig("NFC_KEY_0", 4, v => TxtKey0 = Hex(v, 0, 16)); }
        private void Execute_ReadKey1(object arg) { ReadConfig("NFC_KEY_1", 4, v => TxtKey1 = Hex(v, 0, 16)); }
        private void Execute_ReadKey2(object arg) { ReadConfig("NFC_KEY_2", 4, v => TxtKey2 = Hex(v, 0, 16)); }
        private void Execute_ReadKey3(object arg) { ReadConfig("NFC_KEY_3", 4, v => TxtKey3 = Hex(v, 0, 16)); }
        private void Execute_WriteKey0(object arg) { WriteConfig("NFC_KEY_0", TxtKey0); }
        private void Execute_WriteKey1(object arg) { WriteConfig("NFC_KEY_1", TxtKey1); }
        private void Execute_WriteKey2(object arg) { WriteConfig("NFC_KEY_2", TxtKey2); }

        /// <summary>
        /// AFI and DSFID are the first byte of their block, the EAS ID its first two.
        /// </summary>
        private void Execute_ReadAFI(object arg) { ReadConfig("AFI", 1, v => AFI = Hex(v, 0, 1)); }
        private void Execute_WriteAFI(object arg) { WriteConfig("AFI", AFI); }
        private void Execute_ReadDSFID(object arg) { ReadConfig("DSFID", 1, v => DSFID = Hex(v, 0, 1)); }
        private void Execute_WriteDSFID(object arg) { WriteConfig("DSFID", DSFID); }
        private void Execute_ReadEASID(object arg) { ReadConfig("EAS_ID", 1, v => EASID = Hex(v, 0, 2)); }
        private void Execute_WriteEASID(object arg) { WriteConfig("EAS_ID", EASID); }

        /// <summary>
        /// The seven NFC passwords are the blocks from NFC_PWD_0 on, in the order of their names.
        /// </summary>
        private void Execute_ReadPlainPasswords(object arg)
        {
            ReadConfig("NFC_PWD_0, READ PASSWORD", 7, v =>
            {
                TxtPlainRead = Hex(v, 0); TxtPlainWrite = Hex(v, 4); TxtPlainPrivacy = Hex(v, 8);
                TxtPlainDestroy = Hex(v, 12); TxtPlainEAS = Hex(v, 16);
                TxtPlainRestrictedRead = Hex(v, 20); TxtPlainRestrictedWrite = Hex(v, 24);
            });
        }

        private void Execute_WritePlainReadPwd(object arg) { WriteConfig("NFC_PWD_0, READ PASSWORD", TxtPlainRead); }
        private void Execute_WritePlainWritePwd(object arg) { WriteConfig("NFC_PWD_1, WRITE PASSWORD", TxtPlainWrite); }
        private void Execute_WritePlainPrivacyPwd(object arg) { WriteConfig("NFC_PWD_2, PRIVACY PASSWORD", TxtPlainPrivacy); }
        private void Execute_WritePlainDestroyPwd(object arg) { WriteConfig("NFC_PWD_3, DESTROY PASSWORD", TxtPlainDestroy); }
        private void Execute_WritePlainEASPwd(object arg) { WriteConfig("NFC_PWD_4, EAS/AFI PASSWORD", TxtPlainEAS); }
        private void Execute_WritePlainRRPwd(object arg) { WriteConfig("NFC_PWD_5, RESTRICTED AREA READ PASSWORD", TxtPlainRestrictedRead); }
        private void Execute_WritePlainRWPwd(object arg) { WriteConfig("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD", TxtPlainRestrictedWrite); }

        /// <summary>
        /// The four I2C passwords are the blocks from I2C_READ_PWD on.
        /// </summary>
        private void Execute_ReadI2CPasswords(object arg)
        {
            ReadConfig("I2C_READ_PWD", 4, v =>
            {
                TxtI2CRead = Hex(v, 0); TxtI2CWrite = Hex(v, 4);
                TxtI2CRestrictedRead = Hex(v, 8); TxtI2CRestrictedWrite = Hex(v, 12);
            });
        }

        private void Execute_WriteI2CReadPwd(object arg) { WriteConfig("I2C_READ_PWD", TxtI2CRead); }
        private void Execute_WriteI2CWritePwd(object arg) { WriteConfig("I2C_Write_PWD", TxtI2CWrite); }
        private void Execute_WriteI2CRestrictedReadPwd(object arg) { WriteConfig("RESTRICTED_AREA_I2C_READ_PWD", TxtI2CRestrictedRead); }
        private void Execute_WriteI2CRestrictedWritePwd(object arg) { WriteConfig("RESTRICTED_AREA_I2C_WRITE_PWD", TxtI2CRestrictedWrite); }
        private void Execute_ReadI2CKeyHeader(object arg) { ReadConfig("I2C_KEY_HEADER", 1, v => SelectedI2CKeyHeader = Hex(v)); }
        private void Execute_WriteI2CKeyHeader(object arg) { WriteConfig("I2C_KEY_HEADER", SelectedI2CKeyHeader); }
        private void Execute_ReadI2CAuthLimit(object arg) { ReadConfig("I2C_AUTH_LIMIT", 1, v => TxtI2CAuthLimitVal = Hex(v, 0, 2)); }
        private void Execute_WriteI2CAuthLimit(object arg) { WriteConfig("I2C_AUTH_LIMIT", TxtI2CAuthLimitVal); }
        private void Execute_ReadI2CPPC(object arg) { ReadConfig("I2C_PROTECTION_PTR & CONFIG", 1, v => TxtPPC = Hex(v)); }
        private void Execute_WriteI2CPPC(object arg) { WriteConfig("I2C_PROTECTION_PTR & CONFIG", TxtPPC); }
        private void Execute_ReadSRAMConfig(object arg) { ReadConfig("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR", 1, v => TxtSRAMConfig = Hex(v)); }

        /// <summary>
        /// The protection condition bytes take the page protection layout: read low 0x01, write
        /// low 0x02, read high 0x10, write high 0x20.
        /// </summary>
        private void Execute_I2CPPC(object arg) { TxtPPC = NTAG5ConfigMemory.Compile(ReadArea_L, WriteArea_L, false, false, ReadArea_H, WriteArea_H); }
        private void Execute_NFCPPC(object arg) { TxtNFCPPC = NTAG5ConfigMemory.Compile(NFC_ReadArea_L, NFC_WriteArea_L, false, false, NFC_ReadArea_H, NFC_WriteArea_H); }

        /// <summary>
        /// The SRAM and configuration access byte, its check boxes giving bits 0 to 5 in the order
        /// they are declared.
        /// </summary>
        private void Execute_SRAMConfig(object arg)
        {
            TxtSRAMConfig = NTAG5ConfigMemory.Compile(EnableNFCConfigRead, EnableNFCConfigWrite, EnableNFCSRAMRead,
                EnableNFCSRAMWrite, EnableI2CConfigRead, EnableI2CConfigWrite);
        }

        /// <summary>
        /// Runs every read of the page in turn.
        /// </summary>
        private void Execute_ReadAllData(object arg)
        {
            Execute_ReadUIDSignature(arg); Execute_ReadConfigHeader(arg); Execute_ReadCustID(arg);
            Execute_ReadGlobalCryptoHeader(arg); Execute_ReadCryptoConfigHeader(arg); Execute_ReadAuthentication(arg);
            Execute_ReadKeyHeaderPrivileges(arg); Execute_ReadKey0(arg); Execute_ReadKey1(arg); Execute_ReadKey2(arg);
            Execute_ReadKey3(arg); Execute_ReadAFI(arg); Execute_ReadDSFID(arg); Execute_ReadEASID(arg);
            Execute_ReadPlainPasswords(arg); Execute_ReadI2CPasswords(arg);
            Execute_ReadI2CKeyHeader(arg); Execute_ReadI2CAuthLimit(arg); Execute_ReadI2CPPC(arg); Execute_ReadSRAMConfig(arg);
        }

        /// <summary>
        /// Runs every write of the page in turn: keys and passwords first, then the headers that
        /// may protect them. The originality signature is left as it is.
        /// </summary>
        private void Execute_WriteAllData(object arg)
        {
            Execute_WriteKey0(arg); Execute_WriteKey1(arg); Execute_WriteKey2(arg);
            Execute_WritePlainReadPwd(arg); Execute_WritePlainWritePwd(arg); Execute_WritePlainPrivacyPwd(arg);
            Execute_WritePlainDestroyPwd(arg); Execute_WritePlainEASPwd(arg); Execute_WritePlainRRPwd(arg);
            Execute_WritePlainRWPwd(arg); Execute_WriteI2CReadPwd(arg); Execute_WriteI2CWritePwd(arg);
            Execute_WriteI2CRestrictedReadPwd(arg); Execute_WriteI2CRestrictedWritePwd(arg); Execute_WriteI2CAuthLimit(arg);
            Execute_WriteI2CPPC(arg); Execute_WriteI2CKeyHeader(arg);
            Execute_WriteAFI(arg); Execute_WriteDSFID(arg); Execute_WriteEASID(arg); Execute_WriteCustID(arg);
            Execute_WriteAuthentication(arg); Execute_WriteKeyPrivilege0(arg); Execute_WriteKeyPrivilege1(arg);
            Execute_WriteKeyPrivilege2(arg); Execute_WriteKeyHeader0(arg); Execute_WriteKeyHeader1(arg);
            Execute_WriteKeyHeader2(arg); Execute_WriteCryptoConfigHeader(arg); Execute_WriteGlobalCryptoHeader(arg);
            Execute_WriteConfigHeader(arg);
        }

        #endregion

        #region Plutus commands

        public string ReadSignatureData
        {
            get { return m_ReadSignatureData; }
            set
            {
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
            Ntagi2cData result = m_provider.ExecuteNtagi2cCommand(command, data);
            CheckSuccess(result);
            return result;
        }

        /// <summary>
        /// A copy of the reply's "Data" bytes, or null when the command failed.
        /// </summary>
        private static byte[] ReplyData(Ntagi2cData result)
        {
            if (result.Status != StatusCode.SUCCESS || !result.ArgumentMap.ContainsKey("Data"))
                return null;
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
            data.ArgumentMap.Add("PwdId", new List<object> { HexStringConverter.StringToByte(password.PwdID.TrimEnd('h'), MaskType.Hex), typeof(byte) });
            data.ArgumentMap.Add("PwdData", new List<object> { pwd, typeof(byte[]) });
            return data;
        }

        private static byte[] PasswordBytes(PlutusCardPassword password)
        {
            return HexStringConverter.StringToByteArray(password.Passwd.PadLeft(8, '0'), MaskType.Hex);
        }

        /// <summary>
        /// The password XORed with the random number taken twice (random AB CD masks 12 34 56 78
        /// as B9 F9 FD B5), as Set Password, Enable Privacy and Destroy send it. Null, after a
        /// message, until Get Random Number has run.
        /// </summary>
        private byte[] MaskedPassword(PlutusCardPassword password)
        {
            if (Plutus_GetRandomNumberBytArr == null)
            {
                MessageBox.Show("Generate random number before this command", "NTAG5 Security Settings",
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return null;
            }
            byte[] random = Plutus_GetRandomNumberBytArr.Concat(Plutus_GetRandomNumberBytArr).ToArray();
            return HelperFunctions.Array.XOR(PasswordBytes(password), random);
        }

        private PlutusCardPassword PasswordRow(string id)
        {
            return ICODEPlutusPasswd.First(p => p.PwdID == id);
        }

        private Ntagi2cData PageData()
        {
            Ntagi2cData data = new Ntagi2cData();
            data.ArgumentMap.Add("PageNo", new List<object> { HexStringConverter.StringToByte(SelProtectpageptr, MaskType.Hex), typeof(byte) });
            return data;
        }

        private void ExecutePlutus_GetRandomNumberCommand(object arg)
        {
            byte[] random = ReplyData(Send("NTAG5_GetRandomNumber", new Ntagi2cData()));
            if (random != null)
            {
                Plutus_GetRandomNumberBytArr = random;
                Plutus_GetRandomNumber = HexStringConverter.ByteArrayToString2(random, MaskType.Hex);
            }
        }

        private void ExecutePlutus_SetPasswordCommand(object arg)
        {
            byte[] masked = MaskedPassword(SelectedICODEPlutuspasswd);
            if (masked != null)
                Send("NTAG5_SetPassword", PasswordData(SelectedICODEPlutuspasswd, masked));
        }

        private void ExecutePlutus_WritePasswordCommand(object arg)
        {
            Send("NTAG5_WritePassword", PasswordData(SelectedICODEPlutuspasswd, PasswordBytes(SelectedICODEPlutuspasswd)));
        }

        private void ExecutePlutus_LockPasswordCommand(object arg)
        {
            Send("NTAG5_LockPassword", PasswordData(SelectedICODEPlutuspasswd, null));
        }

        /// <summary>
        /// The protection status takes the check boxes: RL 0x01, WL 0x02, RH 0x10, WH 0x20, the
        /// bits the system information shows in its second byte.
        /// </summary>
        private void ExecutePlutus_ProtectPageCommand(object arg)
        {
            Ntagi2cData data = PageData();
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
            if (PwdChkEAS)
                Send("NTAG5_PasswordProtect", new Ntagi2cData());
            if (PwdChkAFI)
            {
                Ntagi2cData config = new Ntagi2cData();
                config.ArgumentMap.Add("ConfigId", new List<object> { 0x00, typeof(int) });
                config.ArgumentMap.Add("ConfigVal", new List<object> { 0x62, typeof(int) });
                m_provider.ExecuteNtagi2cCommand("SetConfig", config);
                Send("NTAG5_PasswordProtect", new Ntagi2cData());
            }
        }

        private void ExecutePlutus_EnablePrivacyCommand(object arg)
        {
            byte[] masked = MaskedPassword(PasswordRow("04h"));
            if (masked != null)
            {
                Ntagi2cData data = new Ntagi2cData();
                data.ArgumentMap.Add("XPwd", new List<object> { masked, typeof(byte[]) });
                Send("NTAG5_EnablePrivacy", data);
            }
        }

        private void ExecutePlutus_DestroyCommand(object arg)
        {
            if (MessageBox.Show("Do you really want to destroy this Card?", "NTAG5 Security Settings",
                                MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                return;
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
            GetNXPSystemInformation_UMProt = (d[3] & 0x01) != 0;
            GetNXPSystemInformation_Counter = (d[3] & 0x02) != 0;
            GetNXPSystemInformation_EASID = (d[3] & 0x04) != 0;
            GetNXPSystemInformation_EASProt = (d[3] & 0x08) != 0;
            GetNXPSystemInformation_AFIProt = (d[3] & 0x10) != 0;
            GetNXPSystemInformation_InvRead = (d[3] & 0x20) != 0;
            GetNXPSystemInformation_EASIR = (d[3] & 0x40) != 0;
            GetNXPSystemInformation_CID = (d[3] & 0x80) != 0;
            GetNXPSystemInformation_OrigSig = (d[4] & 0x01) != 0;
            GetNXPSystemInformation_PresQuiet = (d[4] & 0x04) != 0;
            GetNXPSystemInformation_Privacy = (d[4] & 0x10) != 0;
            GetNXPSystemInformation_Destroy = (d[4] & 0x20) != 0;
            GetNXPSystemInformation_WriteCID = (d[5] & 0x01) != 0;
            GetNXPSystemInformation_HighBR = (d[5] & 0x02) != 0;
            GetNXPSystemInformation_TagAuth = (d[5] & 0x04) != 0;
            GetNXPSystemInformation_MutualAuth = (d[5] & 0x08) != 0;
            GetNXPSystemInformation_KeyPriv = (d[5] & 0x10) != 0;
            GetNXPSystemInformation_GPIOED = (d[5] & 0x20) != 0;
            GetNXPSystemInformation_HostIf = (d[5] & 0x40) != 0;
            GetNXPSystemInformation_ExtFlag = (d[6] & 0x80) != 0;
        }

        /// <summary>
        /// Shows the 32-byte signature as two rows of 16 bytes and keeps its bytes for the
        /// validation check; a failed read clears both.
        /// </summary>
        private void ExecutePlutus_ReadSignatureCommand(object arg)
        {
            SetSigVerifyStatus(false);
            byte[] signature = ReplyData(Send("NTAG5_ReadSignature", new Ntagi2cData()));
            if (signature == null || signature.Length < 32)
            {
                Clear();
                return;
            }
            Signature = signature;
            ReadSignatureData = NTAG5ConfigMemory.Hex(signature, 0, 16) + "\n" + NTAG5ConfigMemory.Hex(signature, 16, 16);
        }

        /// <summary>
        /// Checks the read signature against the selected UID, byte-reversed, and the public key.
        /// </summary>
        private void ExecutePlutus_ValidationCheckCommand(object arg)
        {
            byte[] uid = HexStringConverter.StringToByteArray(m_provider.SelectedUid, MaskType.Hex);
            byte[] key = HexStringConverter.StringToByteArray(m_PublicKeySelectedValue, MaskType.Hex);
            if (Signature == null || uid == null || uid.Length == 0 || key == null)
                return;
            Array.Reverse(uid);
            Ntagi2cData data = new Ntagi2cData();
            data.ArgumentMap.Add("UID", new List<object> { uid, typeof(byte[]) });
            data.ArgumentMap.Add("Signature", new List<object> { Signature, typeof(byte[]) });
            data.ArgumentMap.Add("PublicKey", new List<object> { key, typeof(byte[]) });
            Ntagi2cData result = Send("NTAG5_ValidationCheck", data);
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
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
            Plutus_GetRandomNumber = null;
            Plutus_GetRandomNumberBytArr = null;
            Plutus_PPPointer = "0";
            PwdChkEAS = false;
            PwdChkAFI = false;
            SelProtectpageptr = PointerAddrList.First();
            ChkRL_checked = false;
            ChkWL_checked = false;
            ChkRH_checked = false;
            ChkWH_checked = false;
            SetSigVerifyStatus(false);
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
