/*
 * Two binding contracts for SLIX2 tag screens. The memory model pairs an observable list of card
 * rows and the current selection with fourteen commands for blocks, AFI, DSFID, EAS and
 * information. The security model adds thirteen commands for password, page protection, privacy,
 * destroy, signature and validation. Every command is get-only, so the implementing class creates
 * each instance and consumers can only read and invoke it. This security model is the largest of
 * the four tag families in this module.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.Navigator;
using System.Collections;
using ActionService;
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleICode
{
    public interface IICodeSLIX2MemoryModel
    {
        /// <summary>
        /// Settable as a whole, so replacing the collection is a different change from editing its
        /// items, which alone come through the collection's own change notifications.
        /// </summary>
        ObservableCollection<SLIX2CardData> ICodeSLIX2Data { get; set; }
        /// <summary>
        /// Untyped IList, so nothing enforces the element type and readers must cast each item.
        /// </summary>
        IList SelectedSLIX2Data { get; set; }

        ICommand Cmd_SLIX2_ReadBlockCommand { get; }
        ICommand Cmd_SLIX2_WriteBlockCommand { get; }
        ICommand Cmd_SLIX2_LockBlockCommand { get; }
        ICommand Cmd_SLIX2_WriteAFICommand { get; }
        ICommand Cmd_SLIX2_LockAFICommand { get; }
        ICommand Cmd_SLIX2_WriteDSFIDCommand { get; }
        ICommand Cmd_SLIX2_LockDSFIDCommand { get; }
        ICommand Cmd_SLIX2_SetEASCommand { get; }
        ICommand Cmd_SLIX2_ReSetEASCommand { get; }
        ICommand Cmd_SLIX2_LockEASCommand { get; }
        ICommand Cmd_SLIX2_WriteEASIDCommand { get; }
        ICommand Cmd_SLIX2_EASAlarmCommand { get; }
        ICommand Cmd_SLIX2_GetSystemInformationCommand { get; }
        ICommand Cmd_SLIX2_GetMultiBlockSecurityStatusCommand { get; }
    }

    
    public interface IICodeSLIX2SecuritySettingsModel
    {
        ICommand Cmd_SLIX2_GetRandomNumberCommand { get; }
        ICommand Cmd_SLIX2_SetPasswordCommand { get; }
        ICommand Cmd_SLIX2_WritePasswordCommand { get; }
        ICommand Cmd_SLIX2_LockPasswordCommand { get; }
        ICommand Cmd_SLIX2_ProtectPageCommand { get; }
        ICommand Cmd_SLIX2_LockPageProtectionCommand { get; }
        ICommand Cmd_m_SLIX2_64BitProtectionCommand { get; }
        ICommand Cmd_SLIX2_PasswordProtectCommand { get; }
        ICommand Cmd_SLIX2_EnablePrivacyCommand { get; }
        ICommand Cmd_SLIX2_DestroyCommand { get; }
        ICommand Cmd_SLIX2_GetOBSARIASystemInformationCommand { get; }
        ICommand Cmd_SLIX2_ReadSignatureCommand { get; }
        ICommand Cmd_SLIX2_ValidationCheckCommand { get; }
    }
}
