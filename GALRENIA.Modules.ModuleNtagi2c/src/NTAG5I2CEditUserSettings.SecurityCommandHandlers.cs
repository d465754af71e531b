
/*
 * Connects the I2C page's security commands to a single NTAG5ConfigMemory. That object is created
 * on first use with the page's provider and with the page itself as its INTAG5SecurityFields, so
 * reads and writes act on this page's bound fields. The handlers ignore their command argument and
 * each calls the matching ConfigMemory method. The exceptions are the Execute_ComilePrivKey
 * handlers, which build privilege text from check boxes, and the all-data pair. Unlike the active
 * page, that pair adds the I2C key header read after ReadAll and hands WriteAll the restricted
 * read and write password writes.
 */
namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The security settings commands of the page, run by the NTAG5 configuration memory
    /// commands on the page's fields.
    /// </summary>
    public partial class NTAG5I2CEditUserSettings : INTAG5SecurityFields
    {
        #region Security settings commands

        /// <summary>
        /// Handlers must use this property rather than the field, since the field is null until the
        /// first read creates the object. After that, the one instance is reused for every command
        /// on this page.
        /// </summary>
        private NTAG5ConfigMemory ConfigMemory
        {
            get { return m_configMemory ?? (m_configMemory = new NTAG5ConfigMemory(m_provider, this)); }
        }

        /// <summary>
        /// Backing field for ConfigMemory. It is null until the property is first read.
        /// </summary>
        private NTAG5ConfigMemory m_configMemory;

        /// <summary>
        /// Shared CanExecute predicate for the security commands. The argument is ignored, and
        /// enabling follows only the provider's CanExecuteNtagi2cCommand.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// Lets other code in this class pass a command result to the same ConfigMemory instance
        /// the handlers use.
        /// </summary>
        private void CheckSuccess(ActionService.Ntagi2cData result)
        {
            ConfigMemory.CheckSuccess(result);
        }

        /// <summary>
        /// Each handler from here on calls the ConfigMemory method with the same name. None of them
        /// checks CanExecuteCommand itself.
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
        /// <summary>
        /// These two restricted password writes and the I2C key header read appear only on this
        /// page. The all-data handlers below also call them directly.
        /// </summary>
        private void Execute_WriteI2CRestrictedReadPwd(object arg) { ConfigMemory.WriteI2CRestrictedReadPwd(); }
        private void Execute_WriteI2CRestrictedWritePwd(object arg) { ConfigMemory.WriteI2CRestrictedWritePwd(); }
        private void Execute_ReadI2CKeyHeader(object arg) { ConfigMemory.ReadI2CKeyHeader(); }

        /// <summary>
        /// Builds key n's privilege byte from its check boxes, KeyPrivn_i giving bit i, for its
        /// Write Key Privilege command.
        /// </summary>
        private void Execute_ComilePrivKey0(object arg) { TxtCompilePrivKey0 = NTAG5ConfigMemory.Compile(KeyPriv0_0, KeyPriv0_1, KeyPriv0_2, KeyPriv0_3, KeyPriv0_4, KeyPriv0_5, KeyPriv0_6, KeyPriv0_7); }
        private void Execute_ComilePrivKey1(object arg) { TxtCompilePrivKey1 = NTAG5ConfigMemory.Compile(KeyPriv1_0, KeyPriv1_1, KeyPriv1_2, KeyPriv1_3, KeyPriv1_4, KeyPriv1_5, KeyPriv1_6, KeyPriv1_7); }
        private void Execute_ComilePrivKey2(object arg) { TxtCompilePrivKey2 = NTAG5ConfigMemory.Compile(KeyPriv2_0, KeyPriv2_1, KeyPriv2_2, KeyPriv2_3, KeyPriv2_4, KeyPriv2_5, KeyPriv2_6, KeyPriv2_7); }

        /// <summary>
        /// Reads the whole configuration first, then the I2C key header, in that order.
        /// </summary>
        private void Execute_ReadAllData(object arg)
        {
            ConfigMemory.ReadAll();
            // Called directly, so the key header read happens after ReadAll returns. The argument
            // is passed on unchanged.
            Execute_ReadI2CKeyHeader(arg);
        }

        /// <summary>
        /// The lambda hands WriteAll this page's extra step: the restricted read password write and
        /// then the restricted write password write, in that order. When the lambda runs is up to
        /// WriteAll.
        /// </summary>
        private void Execute_WriteAllData(object arg)
        {
            ConfigMemory.WriteAll(() => { Execute_WriteI2CRestrictedReadPwd(arg); Execute_WriteI2CRestrictedWritePwd(arg); });
        }

        #endregion
    }
}
