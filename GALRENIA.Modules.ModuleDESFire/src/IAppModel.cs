/*
 * Declares what a view model must expose for the DesApp region. It holds a replaceable
 * ObservableCollection of DESFireAppData rows, a List for the selected rows and nine read-only
 * commands that act on that data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
    public interface IAppModel
    {
        #region DesApp

        /// <summary>
        /// ObservableCollection raises CollectionChanged when items are added, removed or reset, so
        /// changes made in place are observable.
        /// </summary>
        ObservableCollection<DESFireAppData> DesAppData
        {
            get;
            set;
        }


        /// <summary>
        /// A plain List raises no change events of its own, so adding to it in place is not
        /// observable the way DesAppData changes are.
        /// </summary>
        List<DESFireAppData> SelectedDesAppData
        {
            get;
            set;
        }


        ICommand Cmd_DESGetFileSettingsCommand
        {
            get;
        }
        ICommand Cmd_DESCreateStdDataFileCommand
        {
            get;
        }
        ICommand Cmd_DESCreateBackupDataFileCommand
        {
            get;
        }
        ICommand Cmd_DESCreateLinearRecordFileCommand
        {
            get;
        }
        ICommand Cmd_DESCreateCyclicRecordFileCommand
        {
            get;
        }
        ICommand Cmd_DESCreateValueFileCommand
        {
            get;
        }
        ICommand Cmd_DESChangeFileSettingsCommand
        {
            get;
        }
        ICommand Cmd_DESGetFileIDsCommand
        {
            get;
        }
        ICommand Cmd_DESDeleteFileCommand
        {
            get;
        }


        #endregion
    }
}
