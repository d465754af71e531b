namespace GALRENIA.Modules.ModuleDESFire
{
    using System.Collections.Generic;
    using System.Windows.Input;
    using GALRENIA.Modules.KeyStore;    

    /// <summary>
    /// Create delegated application
    /// </summary>
    public interface ICreateDelegatedApplicationModel
    {
        #region Commands
        /// <summary>
        /// Cmd_DESEV2CreateDegatedAppCommand
        /// </summary>
        ICommand Cmd_DESEV2CreateDegatedAppCommand { get; }

        /// <summary>
        /// CreateAppCryptoModeSelectCommand
        /// </summary>
        ICommand CreateAppCryptoModeSelectCommand { get; }

        /// <summary>
        /// To generate the DAM ENC KEY
        /// </summary>
        ICommand Cmd_GenerateDAMENCKeyCommand { get; }

        /// <summary>
        /// To generate the DAM MAC
        /// </summary>
        ICommand Cmd_GenerateDAMMACCommand { get; }
        #endregion

        /// <summary>
        /// Gets or sets NoofKeysOption.
        /// </summary>
        List<string> NoofKeysOption { get; set; }

        /// <summary>
        /// Gets or sets SelectedNoofKeysOption.
        /// </summary>
        string SelectedNoofKeysOption { get; set; }

        /// <summary>
        /// Gets or sets SelectedCreateAppKeyAccessOption.
        /// </summary>
        string SelectedCreateAppKeyAccessOption { get; set; }

        /// <summary>
        /// Gets or sets SelectedRollKeySetAccessOpt.
        /// </summary>
        string SelectedRollKeySetAccessOpt { get; set; }

        /// <summary>
        /// Gets or sets CreateAppUseISOFileID.
        /// </summary>
        bool? CreateAppUseISOFileID { get; set; }

        /// <summary>
        /// Gets or sets CreateAppUseISODFName.
        /// </summary>
        bool? CreateAppUseISODFName { get; set; }

        /// <summary>
        /// Gets or sets CreateAppConfigChange.
        /// </summary>
        bool? CreateAppConfigChange { get; set; }

        /// <summary>
        /// Gets or sets CreateAppCreateDelWOMasterKey.
        /// </summary>
        bool? CreateAppCreateDelWOMasterKey { get; set; }

        /// <summary>
        /// Gets or sets CreateAppAllowApptoCreateISOFileIDs.
        /// </summary>
        bool? CreateAppAllowApptoCreateISOFileIDs { get; set; }

        /// <summary>
        /// Gets or sets CreateAppFreeDirListWOMasterKey.
        /// </summary>
        bool? CreateAppFreeDirListWOMasterKey { get; set; }

        /// <summary>
        /// Gets or sets CreateAppAllowMasterKeyChange.
        /// </summary>
        bool? CreateAppAllowMasterKeyChange { get; set; }

        /// <summary>
        /// Gets or sets IsKeySetPresent.
        /// </summary>
        bool? IsKeySetPresent { get; set; }

        /// <summary>
        /// Gets or sets IsKeySett3Bit0Present.
        /// </summary>
        bool? IsKeySett3Bit0Present { get; set; }

        /// <summary>
        /// Gets or sets IsKeySett3Bit1Present.
        /// </summary>
        bool? IsKeySett3Bit1Present { get; set; }

        /// <summary>
        /// Gets or sets IsKeySett3Bit2Present.
        /// </summary>
        bool? IsKeySett3Bit2Present { get; set; }

        /// <summary>
        /// Gets or sets CreateAppAppID.
        /// </summary>
        string CreateAppAppID { get; set; }

        /// <summary>
        /// Gets or sets CreateAppISOFileID.
        /// </summary>
        string CreateAppISOFileID { get; set; }

        /// <summary>
        /// Gets or sets CreateAppISODFName.
        /// </summary>
        string CreateAppISODFName { get; set; }

        /// <summary>
        /// Gets or sets CreateAppISOFileIDsforFiles.
        /// </summary>
        bool? CreateAppISOFileIDsforFiles { get; set; }

        /// <summary>
        /// Gets or sets MaxKeySize.
        /// </summary>
        string MaxKeySize { get; set; }

        /// <summary>
        /// Gets or sets AKSVersion.
        /// </summary>
        string AKSVersion { get; set; }

        /// <summary>
        /// Gets or sets NoOfKeySets.
        /// </summary>
        List<string> NoOfKeySets { get; set; }

        /// <summary>
        /// Gets or sets SelectedNoOfKeySets.
        /// </summary>
        string SelectedNoOfKeySets { get; set; }

        /// <summary>
        /// Gets or sets CreateAppCryptoMode.
        /// </summary>
        byte CreateAppCryptoMode { get; set; }

        /// <summary>
        /// These fields hold the inputs for a delegated application: the encrypted default key, the
        /// slot number and version, and the quota limit.
        /// </summary>
        string EncDAMDefaultKey { get; set; }

        string DAMSlot { get; set; }

        string DAMSlotVer { get; set; }

        string QuotaLimit { get; set; }

        /// <summary>
        /// This is the default key input entered before encryption.
        /// </summary>
        string EncDAMDefaultKeyInput { get; set; }

        /// <summary>
        /// This holds the MAC produced by Cmd_GenerateDAMMACCommand.
        /// </summary>
        string GeneratedDAMMAC { get; set; }

        /// <summary>
        /// The key store that the encryption key and default key below are chosen from.
        /// </summary>
        KeyStoreSwModelContainer KeyStoreModel { get; set; }

        IKeyStoreSWModel SelectedDAMEncKey { get; set; }

        IKeyStoreSWModel SelectedDAMDefaultKey { get; set; }
    }    
}
