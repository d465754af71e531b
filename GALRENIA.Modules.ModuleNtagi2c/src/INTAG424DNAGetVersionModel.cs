/*
 * Binds one get-version command and an observable collection of DESFirePICCData records from the
 * ModuleDESFire namespace.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.ModuleDESFire;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG424DNAGetVersionModel
    {
        ICommand Cmd_DESGetVersionCommand { get; }
        ObservableCollection<DESFirePICCData> GetVerData { get; set; }
    }
}
