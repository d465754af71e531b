/*
 * Declares the same address, sector and command members as INTAGI2CModel, with the data collection
 * and its selection renamed. It adds a CardPassword collection with its own selection. It does not
 * inherit INTAGI2CModel, so code typed to one cannot use an object that only implements the other.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAGI2CV2Model
    {
        ObservableCollection<CardData> NtagI2cV2Data { get; set; }
        IList SelectedNtagI2cV2Data { get; set; }

        ObservableCollection<CardPassword> MifareUltralightPasswd { get; set; }
        /// <summary>
        /// Like the data selection, this is a non-generic IList, so items need a cast.
        /// </summary>
        IList SelectedMifareUltralightPasswd { get; set; }        
        ObservableCollection<string> StartAddrList { get; set; }
        string SelectedStartAddr { get; set; }
        ObservableCollection<string> EndAddrList { get; set; }
        string SelectedEndAddr { get; set; }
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
