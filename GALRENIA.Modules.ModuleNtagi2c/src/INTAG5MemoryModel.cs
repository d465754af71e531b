/*
 * Binds a data selection and nineteen commands for block, AFI, DSFID and EAS handling, system
 * information, SRAM and I2C access, and fast read. Its members match INTAG5GPIOMemoryModel name
 * for name. Neither interface inherits the other, so code typed to one cannot take an object that
 * only implements the other.
 */
using System.Collections;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG5MemoryModel
    {
        /// <summary>
        /// The selection is a non-generic IList, so items come back as object and must be cast.
        /// </summary>
        IList SelectedPlutusData { get; set; }
        ICommand Cmd_Plutus_ReadBlockCommand { get; }
        ICommand Cmd_Plutus_WriteBlockCommand { get; }
        ICommand Cmd_Plutus_LockBlockCommand { get; }
        ICommand Cmd_Plutus_WriteAFICommand { get; }
        ICommand Cmd_Plutus_LockAFICommand { get; }
        ICommand Cmd_Plutus_WriteDSFIDCommand { get; }
        ICommand Cmd_Plutus_LockDSFIDCommand { get; }
        ICommand Cmd_Plutus_SetEASCommand { get; }
        ICommand Cmd_Plutus_ReSetEASCommand { get; }
        ICommand Cmd_Plutus_LockEASCommand { get; }
        ICommand Cmd_Plutus_WriteEASIDCommand { get; }
        ICommand Cmd_Plutus_EASAlarmCommand { get; }
        ICommand Cmd_Plutus_GetSystemInformationCommand { get; }
        ICommand Cmd_Plutus_GetMultiBlockSecurityStatusCommand { get; }
        ICommand Cmd_Plutus_ReadSRAMCommand { get; }
        ICommand Cmd_Plutus_WriteSRAMCommand { get; }
        ICommand Cmd_Plutus_ReadI2CCommand { get; }
        ICommand Cmd_Plutus_WriteI2CCommand { get; }
        ICommand Cmd_Plutus_FastReadCommand { get; }
    }
}
