/*
 * Binds an observable collection of security data records, a selection and one command.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.ModuleDESFire;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG424DNAGetKeyVersionModel
    {
        ObservableCollection<DESFireSecurityData> KeyVersionData { get; set; }
        /// <summary>
        /// The selection is a plain List, which raises no collection-change notifications, unlike
        /// KeyVersionData.
        /// </summary>
        List<DESFireSecurityData> SelectedKeyVersionData { get; set; }
        ICommand Cmd_GetKeyVerCommand { get; }
    }
}
