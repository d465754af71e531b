/*
 * Declares the EV1 virtual-card model. It holds a proximity key store and string choices for IID,
 * PCD capabilities, iteration count and RndC. Two flags turn PCD capabilities and RndC generation
 * on or off. Its commands reset the RF field, activate from idle, get the ATS and run the PC
 * command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    public interface IVirtualCardEV1Model
    {
        KeyStoreSwModelContainer KeyStoreProximityModel { get; set; }

        IKeyStoreSWModel SelectedProximityKey { get; set; }

        ObservableCollection<string> IIDContainer { get; set; }

        string SelectedIID { get; set; }

        ObservableCollection<string> PCDCapsContainer { get; set; }

        string SelectedPCDCaps { get; set; }

        /// <summary>
        /// Implementers must match this exact spelling of the property name.
        /// </summary>
        ObservableCollection<string> IterationsPCConatainer { get; set; }

        string SelectedIterationsPC { get; set; }
        
        ObservableCollection<string> RndCContainer { get; set; }

        string SelectedRndC { get; set; }

        bool? UsePCDCaps { get; set; }

        bool? GenerateRndC { get; set; }

        #region Icommands
        ICommand Cmd_RfReset { get; }

        ICommand Cmd_ActivateIdle { get; }

        ICommand Cmd_GetATS { get; }

        ICommand Cmd_MfpPC { get; }
        #endregion
    }
}
