/*
 * Declares the bindable state and commands that the profile dialog uses as its data context:
 * reader lists, selections and error text, open flags for three reader kinds, timing options and
 * the chosen key file. The presenter reads the open flags to enable its new-profile and
 * close-profile commands.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ProfileManager
{
    /// <summary>
    /// Public interface
    /// </summary>
    public interface IProfileModel
    {
        ObservableCollection<string> ReaderList { get; set; }
        string ErrorMessage { get; set;}
        object SelectedItem { get; set; }
        bool ReaderOpen { get; set; }
        bool PCSCReaderOpen { get; set; }
        bool DownloadMifareKeys { get; set; }
        /// <summary>
        /// Filled in by the dialog's browse button; the OK button publishes it in a
        /// KeyFileSelectedEvent only when it is neither null nor empty.
        /// </summary>
        string KeyFile { get; set; }

        ICommand OpenInterfaceCommand { get; }
        ICommand RefreshReaderListCommand { get; }
        ICommand CloseInterfaceCommand { get; }

        ObservableCollection<string> ContactlessReaderList { get; set; }
        string ContactlessErrorMessage { get; set;}
        object ContactlessSelectedItem { get; set; }
        bool ContactlessReaderOpen { get; set; }
      
        bool? FrameDelayTime { get; set; }
        bool? OverallTime { get; set; }
        bool? TimingTextEnable { get; set; }
        bool? FDT_Enable { get; set; }
        bool? OT_Enable { get; set; }
        
        ICommand ContactlessRefreshReaderListCommand { get; }         
        ICommand ChangeRadioButtonSelectionCommand { get; }
    }
}
