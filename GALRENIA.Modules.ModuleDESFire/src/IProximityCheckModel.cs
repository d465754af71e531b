/*
 * Exposes one get-only command, three option lists with their selected strings and two nullable
 * flags. IIDContainer and SelectedIID match IVirtualCardModel's members in name and type, so one
 * class implementing both can share them.
 */
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleDESFire
{
    public interface IProximityCheckModel
    {
        ObservableCollection<string> IIDContainer { get; set; }
        string SelectedIID { get; set; }

        ObservableCollection<string> IterationsPCConatainer { get; set; }
        string SelectedIterationsPC { get; set; }

        ObservableCollection<string> RndCContainer { get; set; }
        string SelectedRndC { get; set; }

        bool? UseRndQ { get; set; }
        bool? GenerateRndC { get; set; }

        ICommand Cmd_DESPC { get; }
    }
}
