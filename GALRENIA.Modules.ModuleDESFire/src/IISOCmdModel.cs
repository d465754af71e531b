/*
 * Declares what a view model must expose for the DesISOCmd region. It holds three parallel pairs,
 * each an ObservableCollection of DESFireISOCmdData with a List of the same element type, plus
 * three ChangeRadioButtonSelection commands and ten Cmd_DESISO commands. The interface ties no
 * command to a particular pair, so which pair each command reads or fills is decided by the
 * implementation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
    public interface IISOCmdModel
    {
        #region DesISOCmd

        /// <summary>
        /// First of the three pairs; the unsuffixed names, suffix 1 and suffix 2 must be kept
        /// apart, because all six properties share one element type and the compiler will not catch
        /// a mix-up.
        /// </summary>
        ObservableCollection<DESFireISOCmdData> DesISOCmdData
        {
            get;
            set;
        }

        List<DESFireISOCmdData> SelectedDesISOCmdData
        {
            get;
            set;
        }

        ObservableCollection<DESFireISOCmdData> DesISOCmdData1
        {
            get;
            set;
        }

        /// <summary>
        /// A List, unlike the ObservableCollection above it, sends no notification when items are
        /// added in place.
        /// </summary>
        List<DESFireISOCmdData> SelectedDesISOCmdData1
        {
            get;
            set;
        }


        ObservableCollection<DESFireISOCmdData> DesISOCmdData2
        {
            get;
            set;
        }


        List<DESFireISOCmdData> SelectedDesISOCmdData2
        {
            get;
            set;
        }



        /// <summary>
        /// These three selection commands are separate members from the ten Cmd_DESISO commands
        /// below, and each has only a getter.
        /// </summary>
        ICommand ChangeRadioButtonSelectionCommandISO
        {
            get;
        }

        ICommand ChangeRadioButtonSelectionCommandMasterDFKey
        {
            get;
        }

        ICommand ChangeRadioButtonSelectionSelectFile
        {
            get;
        }
        ICommand Cmd_DESISOGetChallengeCommand
        {
            get;
        }
        ICommand Cmd_DESISOAuthCommand
        {
            get;
        }
        ICommand Cmd_DESISOExternalAuthCommand
        {
            get;
        }
        ICommand Cmd_DESISOInternalAuthCommand
        {
            get;
        }
        ICommand Cmd_DESISOSelectFileCommand
        {
            get;
        }
        ICommand Cmd_DESISOReadBinaryCommand
        {
            get;
        }
        ICommand Cmd_DESISOUpdateBinaryCommand
        {
            get;
        }
        ICommand Cmd_DESISOReadRecordsCommand
        {
            get;
        }
        ICommand Cmd_DESISOUpdateRecordCommand
        {
            get;
        }
        ICommand Cmd_DESISOAppendRecordCommand
        {
            get;
        }

        #endregion
    }
}
