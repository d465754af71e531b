/*
 * Lists the members a view model must offer for application handling: three commands (get
 * application IDs, select, delete), lists of PICC application data, the chosen indexes, and
 * nullable flags for which actions are enabled.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    /// <summary>
    /// Interface implemented in AppDelSelGetViewModel
    /// </summary>
    public interface IAppGetSelDelModel
    {
        #region Commands

        ICommand Cmd_DESEV2GetAppIDsCommand { get; }

        ICommand Cmd_DESEV2SelectAppCommand { get; } 

        ICommand Cmd_DESEV2DeleteAppCommand { get; }

        #endregion

        ObservableCollection<DESFirePICCData> DesPICCData { get; set; }

        List<DESFirePICCData> SelectedDesPICCData { get; set; }

        ObservableCollection<DESFirePICCData> SelectedAppDesPICCData { get; set; }

        int SelectedAppIndex { get; set; }

        int SelectedDelIndex { get; set; }

        /// <summary>
        /// bool? allows a third, null state in addition to true and false.
        /// </summary>
        bool? IsDeleteEnabled { get; set; }

        bool? IsSelectEnabled { get; set; }

        bool? IsAppSelected { get; set; }
    }
}
