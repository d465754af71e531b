namespace GALRENIA.Modules.ModuleDESFire
{
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>
    /// Create Application interface
    /// </summary>
    public interface ICreateApplicationModel
    {
        #region Commands
        /// <summary>
        /// Cmd_DESEV2CreateAppCommand
        /// </summary>
        ICommand Cmd_DESEV2CreateAppCommand { get; }

        /// <summary>
        /// CreateAppCryptoModeSelectCommand
        /// </summary>
        ICommand CreateAppCryptoModeSelectCommand { get; }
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
        /// Gets or sets NoOfKeySets.
        /// </summary>
        List<string> NoOfKeySets { get; set; }

        /// <summary>
        /// Gets or sets SelectedNoOfKeySets.
        /// </summary>
        string SelectedNoOfKeySets { get; set; }

        /// <summary>
        /// Gets or sets AKSVersion.
        /// </summary>
        string AKSVersion { get; set; }

        /// <summary>
        /// Gets or sets CreateAppCryptoMode.
        /// </summary>
        byte CreateAppCryptoMode { get; set; }        
    }
}
