namespace GALRENIA.Modules.ModuleDESFire
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using GALRENIA.Modules.KeyStore;
    using GALRENIA.Modules.KeyStore.Core;    

    /// <summary>
    /// Change key settings - Interface
    /// </summary>
    public interface IChangeKeyModel
    {
        #region Commands

        /// <summary>
        /// Cmd_DESChangeKeyCommand
        /// </summary>
        ICommand Cmd_DESChangeKeyCommand { get; }

        /// <summary>
        /// Cmd_DESChangeKeyEV2Command
        /// </summary>
        ICommand Cmd_DESChangeKeyEV2Command { get; }

        #endregion

        /// <summary>
        /// The key chosen for the change, and the key set it belongs to.
        /// </summary>
        string SelectedChangeKey { get; set; }

        /// <summary>
        /// Gets or sets ChangeKeySetList.
        /// </summary>
        List<string> ChangeKeySetList { get; set; }

        string SelectedChangeKeySet { get; set; }

        /// <summary>
        /// Gets or sets KeySelectionOld.
        /// </summary>
        IKeyStoreSWModel SelectedKeyOld { get; set; }

        /// <summary>
        /// Gets or sets KeySelectionNew.
        /// </summary>
        IKeyStoreSWModel SelectedKeyNew { get; set; }

        /// <summary>
        /// Gets or sets DiversifyAuthenticationChangeKey.
        /// </summary>
        bool? DiversifyAuthenticationChangeKey { get; set; } 
      
        /// <summary>
        /// These flags choose whether the new and old keys are diversified, and with which method.
        /// They are nullable to fit check box bindings.
        /// </summary>
        bool? NewKeyDiversification { get; set; }
    
        bool? OldKeyDiversified { get; set; }

        bool? NewKeyDiversificationOneRound { get; set; }
    
        bool? OldKeyDiversifiedOneRound { get; set; }

        bool? DiversificationMethodMFP { get; set; }

        /// <summary>
        /// Diversification inputs on offer, and the one chosen for the key change.
        /// </summary>
        ObservableCollection<string> DivInputListChangeKey { get; set; }

        string SelectedDivInputChangeKey { get; set; }

        /// <summary>
        /// The key store that SelectedKeyOld and SelectedKeyNew are picked from.
        /// </summary>
        KeyStoreSwModelContainer KeyStoreModel { get; set; }

        /// <summary>
        /// Marks that the key being changed is a master key.
        /// </summary>
        bool? IsMasterKeyChangeKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsSecApIdChkdForKeySetForChgKey is checked
        /// </summary>
        bool? IsSecApIdChkdForKeySetForChgKey { get; set; }

        /// <summary>
        /// The cipher type for a master key change. These are nullable to fit radio button
        /// bindings.
        /// </summary>
        bool? MasterKeyChangeDES { get; set; }

        bool? MasterKeyChange3K3DES { get; set; }

        bool? MasterKeyChangeAES { get; set; }
    }
}
