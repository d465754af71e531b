/*
 * Declares what a view model must expose for the DesFileCmd region. It holds an observable
 * collection of DESFireFileCmdData rows, a List for the selected rows and eleven read-only
 * commands. Being ICommand, each command is run through Execute, and CanExecute reports whether it
 * may run now.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
    public interface IFileCmdModel
    {
        #region DesFileCmd

        /// <summary>
        /// A setter lets the whole collection be replaced, while the collection's own events cover
        /// only items added to or removed from one instance.
        /// </summary>
        ObservableCollection<DESFireFileCmdData> DesFileCmdData
        {
            get;
            set;
        }


        List<DESFireFileCmdData> SelectedDesFileCmdData
        {
            get;
            set;
        }


        /// <summary>
        /// Each command has only a getter, so callers can read it through this interface but never
        /// assign it.
        /// </summary>
        ICommand Cmd_DESReadDataCommand
        {
            get;
        }
        ICommand Cmd_DESWriteDataCommand
        {
            get;
        }
        ICommand Cmd_DESGetValueCommand
        {
            get;
        }
        ICommand Cmd_DESCreditCommand
        {
            get;
        }
        ICommand Cmd_DESDebitCommand
        {
            get;
        }
        ICommand Cmd_DESLimitedCreditCommand
        {
            get;
        }
        ICommand Cmd_DESReadRecordCommand
        {
            get;
        }
        ICommand Cmd_DESWriteRecordCommand
        {
            get;
        }
        ICommand Cmd_DESClearRecordCommand
        {
            get;
        }
        ICommand Cmd_DESCommitCommand
        {
            get;
        }
        ICommand Cmd_DESAbortCommand
        {
            get;
        }

        #endregion
    }
}
