/*
 * Shares an offset, a length, a short file ID selection and a data string between a read-binary
 * command and an update-binary command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG424DNAISOReadUpdateBinaryModel
    {
        string ISOBinaryFileOffset { get; set; }
        string ISOBinaryFileLength { get; set; }
        ObservableCollection<string> ISOBinaryFileSFid { get; set; }
        string SelectedISOBinaryFileSFid { get; set; }
        string ISOCommandBinaryData { get; set; }
        /// <summary>
        /// Noofbytes is an int kept beside the string length; the interface does not say how the
        /// two relate.
        /// </summary>
        int Noofbytes { get; set; }
        ICommand Cmd_ISOReadBinaryCommand { get; }
        ICommand Cmd_ISOUpdateBinaryCommand { get; }
    }
}
