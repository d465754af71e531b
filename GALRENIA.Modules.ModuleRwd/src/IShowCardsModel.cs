/*
 * Declares bindable collections of detected-card and info strings, with commands that start and
 * stop detection.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleRwd
{
    public interface IShowCardsModel
    {
        ObservableCollection<string> DetectedCards { get; set; }

        ObservableCollection<string> Info { get; set; }

        ICommand StartDetection { get; }

        ICommand StopDetection { get; }

    }
}
