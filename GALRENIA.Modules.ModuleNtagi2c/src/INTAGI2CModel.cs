/*
 * Holds the card data collection and its selection, start and end address lists, and a sector
 * list, each with its own selection. Eight commands use this state: read, write, get version,
 * sector select, fast read, user configuration, session register and lock bytes.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAGI2CModel
    {
        ObservableCollection<CardData> NtagI2cData { get; set; }
        IList SelectedNtagI2cData { get; set; }
        ObservableCollection<string> StartAddrList { get; set; }
        string SelectedStartAddr { get; set; }
        ObservableCollection<string> EndAddrList { get; set; }
        string SelectedEndAddr { get; set; }
        /// <summary>
        /// SectorList has no setter, so the list object is fixed through this interface and only
        /// its contents can change.
        /// </summary>
        ObservableCollection<string> SectorList { get; }
        string SelectedSector { get; set; }
        ICommand Cmd_NTAGReadCommand { get; }
        ICommand Cmd_NTAGWriteCommand { get; }
        ICommand Cmd_NTAG_GetVersion { get; }
        ICommand Cmd_NTAGSectorSelect { get; }
        ICommand Cmd_NTAGFastReadCommand { get; }
        ICommand Cmd_EditUserConfiguration { get; }
        ICommand Cmd_ReadSessionRegister { get; }
        ICommand Cmd_NTAGLockBytes { get; }
    }
}
