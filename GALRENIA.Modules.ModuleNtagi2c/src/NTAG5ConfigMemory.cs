using System;
using System.Collections.Generic;
using System.Windows.Media;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The fields of an NTAG5 security settings page that its configuration commands fill and
    /// send, as hex text, and the result they show.
    /// </summary>
    public interface INTAG5SecurityFields
    {
        string Plutus_CmdSuccessText { get; set; }
        SolidColorBrush Plutus_CmdSuccessColor { get; set; }
        string UIDSignature { get; set; }
        string SelectedConfigHeader { get; set; }
        string TxtCustID { get; set; }
        string SelectedGlobalCryptoHeader { get; set; }
        string SelectedCryptoConfigHeader { get; set; }
        string AuthLimitVal { get; set; }
        string AuthSecurityCount { get; set; }
        string SelectedKeyHeader0 { get; set; }
        string SelectedKeyHeader1 { get; set; }
        string SelectedKeyHeader2 { get; set; }
        string SelectedKeyHeader3 { get; set; }
        string SelectedKeyPrivilege0 { get; set; }
        string SelectedKeyPrivilege1 { get; set; }
        string SelectedKeyPrivilege2 { get; set; }
        string SelectedKeyPrivilege3 { get; set; }
        string TxtCompilePrivKey0 { get; set; }
        string TxtCompilePrivKey1 { get; set; }
        string TxtCompilePrivKey2 { get; set; }
        string TxtKey0 { get; set; }
        string TxtKey1 { get; set; }
        string TxtKey2 { get; set; }
        string TxtKey3 { get; set; }
        string AFI { get; set; }
        string DSFID { get; set; }
        string EASID { get; set; }
        string TxtPlainRead { get; set; }
        string TxtPlainWrite { get; set; }
        string TxtPlainPrivacy { get; set; }
        string TxtPlainDestroy { get; set; }
        string TxtPlainEAS { get; set; }
        string TxtPlainRestrictedRead { get; set; }
        string TxtPlainRestrictedWrite { get; set; }
        string TxtI2CRead { get; set; }
        string TxtI2CWrite { get; set; }
        string TxtI2CRestrictedRead { get; set; }
        string TxtI2CRestrictedWrite { get; set; }
        string SelectedI2CKeyHeader { get; set; }
    }

    /// <summary>
    /// The security settings commands of an NTAG5 page. Each one reads or writes its NTAG5
    /// configuration block through the provider's "NTAG5_Read Config" and "NTAG5_Write Config"
    /// commands and shows on the page whether the command succeeded. A block is named as in
    /// StaticViewModel's configuration map, which holds each address as a decimal string; the
    /// pages hold the values as hex text.
    /// </summary>
    public class NTAG5ConfigMemory
    {
        private readonly IProvider m_provider;
        private readonly INTAG5SecurityFields m_page;

        public NTAG5ConfigMemory(IProvider provider, INTAG5SecurityFields page)
        {
            m_provider = provider;
            m_page = page;
        }

        #region Blocks

        public static byte BlockAddress(string name)
        {
            return HexStringConverter.StringToByte(StaticViewModel.Instance.dictConfigDataType[name], MaskType.Number);
        }

        /// <summary>
        /// The hex text of count bytes of a read value, from offset on.
        /// </summary>
        public static string Hex(byte[] value, int offset = 0, int count = 4)
        {
            byte[] part = new byte[Math.Max(0, Math.Min(count, value.Length - offset))];
            Array.Copy(value, offset, part, 0, part.Length);
            return HexStringConverter.ByteArrayToString2(part, MaskType.Hex);
        }

        /// <summary>
        /// One byte as hex text, bit i set where bits[i] is true: (true, false, true) gives "05".
        /// </summary>
        public static string Compile(params bool[] bits)
        {
            byte value = 0;
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i])
                    value |= (byte)(1 << i);
            }
            return HexStringConverter.ByteToString2(value, MaskType.Hex);
        }

        /// <summary>
        /// Shows the outcome of a command in the result text and its colour.
        /// </summary>
        public void CheckSuccess(Ntagi2cData result)
        {
            bool success = result.Status == StatusCode.SUCCESS;
            m_page.Plutus_CmdSuccessText = success ? "Result: PASS" : "Result: FAIL";
            m_page.Plutus_CmdSuccessColor = success ? Brushes.Green : Brushes.Red;
        }

        /// <summary>
        /// Reads count blocks of four bytes from the named one and hands their bytes to show if
        /// the read succeeds.
        /// </summary>
        public void ReadConfig(string name, int count, Action<byte[]> show)
        {
            Ntagi2cData data = new Ntagi2cData();
            data.ArgumentMap.Add("BlockAddr", new List<object> { BlockAddress(name), typeof(byte) });
            data.ArgumentMap.Add("ConfigValue", new List<object> { new byte[count * 4], typeof(byte[]) });
            Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", data);
            CheckSuccess(result);
            if (result.Status == StatusCode.SUCCESS)
                show((byte[])result.ArgumentMap["ConfigValue"][0]);
        }

        /// <summary>
        /// Writes the hex text from the named block on; empty text sends nothing. The service
        /// writes whole blocks, so the bytes are padded with zeros to a multiple of four: "9000"
        /// is written as 90 00 00 00.
        /// </summary>
        public void WriteConfig(string name, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return;
            byte[] value = HexStringConverter.StringToByteArray(text, MaskType.Hex);
            Array.Resize(ref value, (value.Length + 3) / 4 * 4);
            Ntagi2cData data = new Ntagi2cData();
            data.ArgumentMap.Add("BlockAddr", new List<object> { BlockAddress(name), typeof(byte) });
            data.ArgumentMap.Add("ConfigValue", new List<object> { value, typeof(byte[]) });
            CheckSuccess(m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", data));
        }

        #endregion

        #region Security settings commands

        public void ReadUIDSignature() { ReadConfig("ORIGINALITY_SIGNATURE", 8, v => m_page.UIDSignature = Hex(v, 0, 32)); }
        public void WriteUIDSignature() { WriteConfig("ORIGINALITY_SIGNATURE", m_page.UIDSignature); }
        public void ReadConfigHeader() { ReadConfig("CONFIGURATION_HEADER", 1, v => m_page.SelectedConfigHeader = Hex(v)); }
        public void WriteConfigHeader() { WriteConfig("CONFIGURATION_HEADER", m_page.SelectedConfigHeader); }
        public void ReadCustID() { ReadConfig("CUSTOMER_ID", 1, v => m_page.TxtCustID = Hex(v)); }
        public void WriteCustID() { WriteConfig("CUSTOMER_ID", m_page.TxtCustID); }
        public void ReadGlobalCryptoHeader() { ReadConfig("NFC_GLOBAL_CRYPTO_HEADER", 1, v => m_page.SelectedGlobalCryptoHeader = Hex(v)); }
        public void WriteGlobalCryptoHeader() { WriteConfig("NFC_GLOBAL_CRYPTO_HEADER", m_page.SelectedGlobalCryptoHeader); }
        public void ReadCryptoConfigHeader() { ReadConfig("NFC_CRYPTO_CONFIGURATION_HEADER", 1, v => m_page.SelectedCryptoConfigHeader = Hex(v)); }
        public void WriteCryptoConfigHeader() { WriteConfig("NFC_CRYPTO_CONFIGURATION_HEADER", m_page.SelectedCryptoConfigHeader); }

        /// <summary>
        /// The authentication limit is the block's first two bytes, the security counter its last two.
        /// </summary>
        public void ReadAuthentication()
        {
            ReadConfig("NFC_AUTH_LIMIT_COUNTER", 1, v => { m_page.AuthLimitVal = Hex(v, 0, 2); m_page.AuthSecurityCount = Hex(v, 2, 2); });
        }

        public void WriteAuthentication()
        {
            WriteConfig("NFC_AUTH_LIMIT_COUNTER", (m_page.AuthLimitVal ?? "").PadLeft(4, '0') + (m_page.AuthSecurityCount ?? "").PadLeft(4, '0'));
        }

        /// <summary>
        /// Key n's header and privileges are the two blocks from NFC_KEY_HEADER_n on.
        /// </summary>
        public void ReadKeyHeaderPrivileges()
        {
            ReadConfig("NFC_KEY_HEADER_0", 8, v =>
            {
                m_page.SelectedKeyHeader0 = Hex(v, 0); m_page.SelectedKeyPrivilege0 = Hex(v, 4);
                m_page.SelectedKeyHeader1 = Hex(v, 8); m_page.SelectedKeyPrivilege1 = Hex(v, 12);
                m_page.SelectedKeyHeader2 = Hex(v, 16); m_page.SelectedKeyPrivilege2 = Hex(v, 20);
                m_page.SelectedKeyHeader3 = Hex(v, 24); m_page.SelectedKeyPrivilege3 = Hex(v, 28);
            });
        }

        public void WriteKeyHeader0() { WriteConfig("NFC_KEY_HEADER_0", m_page.SelectedKeyHeader0); }
        public void WriteKeyHeader1() { WriteConfig("NFC_KEY_HEADER_1", m_page.SelectedKeyHeader1); }
        public void WriteKeyHeader2() { WriteConfig("NFC_KEY_HEADER_2", m_page.SelectedKeyHeader2); }

        /// <summary>
        /// Key n's privilege byte is the one its Compile command built from its check boxes.
        /// </summary>
        public void WriteKeyPrivilege0() { WriteConfig("NFC_KEY_PRIVILEGES_0", m_page.TxtCompilePrivKey0); }
        public void WriteKeyPrivilege1() { WriteConfig("NFC_KEY_PRIVILEGES_1", m_page.TxtCompilePrivKey1); }
        public void WriteKeyPrivilege2() { WriteConfig("NFC_KEY_PRIVILEGES_2", m_page.TxtCompilePrivKey2); }

        public void ReadKey0() { ReadConfig("NFC_KEY_0", 4, v => m_page.TxtKey0 = Hex(v, 0, 16)); }
        public void ReadKey1() { ReadConfig("NFC_KEY_1", 4, v => m_page.TxtKey1 = Hex(v, 0, 16)); }
        public void ReadKey2() { ReadConfig("NFC_KEY_2", 4, v => m_page.TxtKey2 = Hex(v, 0, 16)); }
        public void ReadKey3() { ReadConfig("NFC_KEY_3", 4, v => m_page.TxtKey3 = Hex(v, 0, 16)); }
        public void WriteKey0() { WriteConfig("NFC_KEY_0", m_page.TxtKey0); }
        public void WriteKey1() { WriteConfig("NFC_KEY_1", m_page.TxtKey1); }
        public void WriteKey2() { WriteConfig("NFC_KEY_2", m_page.TxtKey2); }

        /// <summary>
        /// AFI and DSFID are the first byte of their block, the EAS ID its first two.
        /// </summary>
        public void ReadAFI() { ReadConfig("AFI", 1, v => m_page.AFI = Hex(v, 0, 1)); }
        public void WriteAFI() { WriteConfig("AFI", m_page.AFI); }
        public void ReadDSFID() { ReadConfig("DSFID", 1, v => m_page.DSFID = Hex(v, 0, 1)); }
        public void WriteDSFID() { WriteConfig("DSFID", m_page.DSFID); }
        public void ReadEASID() { ReadConfig("EAS_ID", 1, v => m_page.EASID = Hex(v, 0, 2)); }
        public void WriteEASID() { WriteConfig("EAS_ID", m_page.EASID); }

        /// <summary>
        /// The seven NFC passwords are the blocks from NFC_PWD_0 on, in the order of their names.
        /// </summary>
        public void ReadPlainPasswords()
        {
            ReadConfig("NFC_PWD_0, READ PASSWORD", 7, v =>
            {
                m_page.TxtPlainRead = Hex(v, 0); m_page.TxtPlainWrite = Hex(v, 4); m_page.TxtPlainPrivacy = Hex(v, 8);
                m_page.TxtPlainDestroy = Hex(v, 12); m_page.TxtPlainEAS = Hex(v, 16);
                m_page.TxtPlainRestrictedRead = Hex(v, 20); m_page.TxtPlainRestrictedWrite = Hex(v, 24);
            });
        }

        public void WritePlainReadPwd() { WriteConfig("NFC_PWD_0, READ PASSWORD", m_page.TxtPlainRead); }
        public void WritePlainWritePwd() { WriteConfig("NFC_PWD_1, WRITE PASSWORD", m_page.TxtPlainWrite); }
        public void WritePlainPrivacyPwd() { WriteConfig("NFC_PWD_2, PRIVACY PASSWORD", m_page.TxtPlainPrivacy); }
        public void WritePlainDestroyPwd() { WriteConfig("NFC_PWD_3, DESTROY PASSWORD", m_page.TxtPlainDestroy); }
        public void WritePlainEASPwd() { WriteConfig("NFC_PWD_4, EAS/AFI PASSWORD", m_page.TxtPlainEAS); }
        public void WritePlainRRPwd() { WriteConfig("NFC_PWD_5, RESTRICTED AREA READ PASSWORD", m_page.TxtPlainRestrictedRead); }
        public void WritePlainRWPwd() { WriteConfig("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD", m_page.TxtPlainRestrictedWrite); }

        /// <summary>
        /// The four I2C passwords are the blocks from I2C_READ_PWD on.
        /// </summary>
        public void ReadI2CPasswords()
        {
            ReadConfig("I2C_READ_PWD", 4, v =>
            {
                m_page.TxtI2CRead = Hex(v, 0); m_page.TxtI2CWrite = Hex(v, 4);
                m_page.TxtI2CRestrictedRead = Hex(v, 8); m_page.TxtI2CRestrictedWrite = Hex(v, 12);
            });
        }

        public void WriteI2CReadPwd() { WriteConfig("I2C_READ_PWD", m_page.TxtI2CRead); }
        public void WriteI2CWritePwd() { WriteConfig("I2C_Write_PWD", m_page.TxtI2CWrite); }
        public void WriteI2CRestrictedReadPwd() { WriteConfig("RESTRICTED_AREA_I2C_READ_PWD", m_page.TxtI2CRestrictedRead); }
        public void WriteI2CRestrictedWritePwd() { WriteConfig("RESTRICTED_AREA_I2C_WRITE_PWD", m_page.TxtI2CRestrictedWrite); }
        public void ReadI2CKeyHeader() { ReadConfig("I2C_KEY_HEADER", 1, v => m_page.SelectedI2CKeyHeader = Hex(v)); }

        /// <summary>
        /// Runs every read the pages share in turn; a page runs its own reads after these.
        /// </summary>
        public void ReadAll()
        {
            ReadUIDSignature(); ReadConfigHeader(); ReadCustID();
            ReadGlobalCryptoHeader(); ReadCryptoConfigHeader(); ReadAuthentication();
            ReadKeyHeaderPrivileges(); ReadKey0(); ReadKey1(); ReadKey2();
            ReadKey3(); ReadAFI(); ReadDSFID(); ReadEASID();
            ReadPlainPasswords(); ReadI2CPasswords();
        }

        /// <summary>
        /// Runs every write the pages share in turn: keys and passwords first, then the page's own
        /// passwords and settings (morePasswords), then the headers that may protect them. The
        /// originality signature is left as it is.
        /// </summary>
        public void WriteAll(Action morePasswords)
        {
            WriteKey0(); WriteKey1(); WriteKey2();
            WritePlainReadPwd(); WritePlainWritePwd(); WritePlainPrivacyPwd();
            WritePlainDestroyPwd(); WritePlainEASPwd(); WritePlainRRPwd();
            WritePlainRWPwd(); WriteI2CReadPwd(); WriteI2CWritePwd();
            morePasswords();
            WriteAFI(); WriteDSFID(); WriteEASID(); WriteCustID();
            WriteAuthentication(); WriteKeyPrivilege0(); WriteKeyPrivilege1();
            WriteKeyPrivilege2(); WriteKeyHeader0(); WriteKeyHeader1();
            WriteKeyHeader2(); WriteCryptoConfigHeader(); WriteGlobalCryptoHeader();
            WriteConfigHeader();
        }

        #endregion
    }
}
