/*
 * Exposes one replaceable, observable collection of register models for binding.
 */
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleRwd
{
    public interface IRd710RegisterSetModel
    {
        ObservableCollection<RegisterModel> RegisterCollection { get; set; }

    }
}
