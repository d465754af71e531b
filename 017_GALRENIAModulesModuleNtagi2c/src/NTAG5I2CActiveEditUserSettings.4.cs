using System;
using System.Windows.Media;
using ActionService;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The security settings commands of the page. Each one reads or writes its NTAG5
    /// configuration block, named as in StaticViewModel's configuration map, and shows whether
    /// the command succeeded.
    /// </summary>
    public partial class NTAG5I2CActiveEditUserSettings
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
            Execute_WriteAFI(arg); Execute_WriteDSFID(arg); Execute_WriteEASID(arg); Execute_WriteCustID(arg);
            Execute_WriteAuthentication(arg); Execute_WriteKeyPrivilege0(arg); Execute_WriteKeyPrivilege1(arg);
            Execute_WriteKeyPrivilege2(arg); Execute_WriteKeyHeader0(arg); Execute_WriteKeyHeader1(arg);
            Execute_WriteKeyHeader2(arg); Execute_WriteCryptoConfigHeader(arg); Execute_WriteGlobalCryptoHeader(arg);
            Execute_WriteConfigHeader(arg);
        }

        #endregion
    }
}
