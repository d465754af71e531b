/*
 * Exposes one replaceable, observable collection of register models for binding.
 */
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleRwd
{
    public interface IRd701RegisterSetModel
    {
        ObservableCollection<RegisterModel> RegisterCollection { get; set; }

    }
}
