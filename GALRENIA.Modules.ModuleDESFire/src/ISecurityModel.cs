/*
 * Declares what a view model must expose for the DesSecurity region. It holds an observable
 * collection of DESFireSecurityData rows, a List for the selected rows, seven selection commands
 * named after radio buttons and eight Cmd_DES commands. One selection command shares its name with
 * a member of ISetConfigurationModel, so a single class implementing both interfaces fills both
 * with one property.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
    public interface ISecurityModel
    {
        #region DesSecurity
        ObservableCollection<DESFireSecurityData> DesSecurityData
        {
            get;
            set;
        }

        List<DESFireSecurityData> SelectedDesSecurityData
        {
            get;
            set;
        }

        ICommand ChangeRadioButtonSelectionCommand
        {
            get;
        }

        ICommand DiversifyModDESPLUSRadioButton
        {
            get;
        }

        ICommand DiversifyModDES2K3HalfFullRadioButton
        {
            get;
        }
        ICommand ChangeRadioButtonSelectionCommandOld
        {
            get;
        }

        ICommand ChangeRadioButtonSelectionCommandNew
        {
            get;
        }

        /// <summary>
        /// A class implementing this interface and ISetConfigurationModel satisfies both with one
        /// public property of this name, so both interfaces then return the same command.
        /// </summary>
        ICommand ChangeRadioButtonSelectionCommandSetConf
        {
            get;
        }

        ICommand ChangeRadioButtonSelectionIsMasterKey
        {
            get;
        }

        /// <summary>
        /// The eight Cmd_DES commands below are read-only; no member here passes a key or a
        /// parameter to them, so any input they use comes from elsewhere.
        /// </summary>
        ICommand Cmd_DESAuthNativeCommand
        {
            get;
        }
        ICommand Cmd_DESAuthISOCommand
        {
            get;
        }
        ICommand Cmd_DESAuthAESCommand
        {
            get;
        }
        ICommand Cmd_DESGetKeyVerCommand
        {
            get;
        }
        ICommand Cmd_DESChangeKeySettingsCommand
        {
            get;
        }
        ICommand Cmd_DESGetKeySettingsCommand
        {
            get;
        }
        ICommand Cmd_DESChangeKeyCommand
        {
            get;
        }
        ICommand Cmd_DESSetConfigurationCommand
        {
            get;
        }
        #endregion


    }
}
