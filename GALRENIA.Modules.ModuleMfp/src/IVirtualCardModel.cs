/*
 * Declares the full virtual-card model. It holds four separate key-store containers, for
 * encryption, MAC, virtual card and proximity, each with its own selected key. String choices
 * cover IID, RndQ, PCD capabilities, iterations and RndC, with flags to use RndQ, use PCD
 * capabilities or generate RndC. Besides RF reset, idle activation and ATS, its commands cover the
 * virtual-card and proximity-check steps, including one that chains PPC, PC and VPC.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    public interface IVirtualCardModel
    {
        /// <summary>
        /// Each key role has its own container and selection, so choosing a MAC key does not change
        /// the encryption key.
        /// </summary>
        KeyStoreSwModelContainer KeyStoreEncryptionModel { get; set; }

        IKeyStoreSWModel SelectedEncryptionKey { get; set; }

        KeyStoreSwModelContainer KeyStoreMacModel { get; set; }

        IKeyStoreSWModel SelectedMacKey { get; set; }

        KeyStoreSwModelContainer KeyStoreVCModel { get; set; }

        IKeyStoreSWModel SelectedVCKey { get; set; }

        KeyStoreSwModelContainer KeyStoreProximityModel { get; set; }

        IKeyStoreSWModel SelectedProximityKey { get; set; }

        ObservableCollection<string> IIDContainer { get; set; }

        string SelectedIID { get; set; }

        ObservableCollection<string> RndQContainer { get; set; }

        string SelectedRndQ { get; set; }

        ObservableCollection<string> PCDCapsContainer { get; set; }

        string SelectedPCDCaps { get; set; }

        ObservableCollection<string> IterationsPCConatainer { get; set; }

        string SelectedIterationsPC { get; set; }

        ObservableCollection<string> RndCContainer { get; set; }

        string SelectedRndC { get; set; }

        /// <summary>
        /// Nullable flags; null is a third possible value besides true and false.
        /// </summary>
        bool? UseRndQ { get; set; }

        bool? UsePCDCaps { get; set; }

        bool? GenerateRndC { get; set; }

        #region Icommands
        ICommand Cmd_RfReset { get; }

        ICommand Cmd_ActivateIdle { get; }

        ICommand Cmd_GetATS { get; }

        ICommand Cmd_MfpVCS { get; }

        ICommand Cmd_MfpVCLS { get; }

        ICommand Cmd_MfpSVC { get; }

        ICommand Cmd_MfpDVC { get; }

        ICommand Cmd_MfpPPC { get; }

        ICommand Cmd_MfpPC { get; }

        ICommand Cmd_MfpVPC { get; }

        /// <summary>
        /// Declared as one command covering PPC, PC and VPC together, besides the three separate
        /// commands above.
        /// </summary>
        ICommand Cmd_MfpPPCandPCandVPC { get; }
        #endregion
    }
}
