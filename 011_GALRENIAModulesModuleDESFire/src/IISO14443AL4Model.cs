using System.Windows;
using System.Windows.Input;
using GALRENIA.Model;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Contract for the ISO 14443-A layer 4 screen.
    /// </summary>
    public interface IISO14443AL4Model
    {
        ICommand GetATSCommand { get; }
        ICommand PPSCommand { get; }
        ICommand ActivateCardCommand { get; }
        ICommand DeselectCommand { get; }
        ICommand ExchangeCommand { get; }
        /// <summary>
        /// The two activate commands differ only in name, Idle against Wakeup, and both are
        /// combined with GetATS.
        /// </summary>
        ICommand ActivateIdleGetATSCommand { get; }
        ICommand ActivateWakeupGetATSCommand { get; }
    }
}
