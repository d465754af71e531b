/*
 * Binds NDEF data and its selection, a file path, a message payload collection and a lock flag.
 * Six commands use them: read, write, browse location, set read-only, set initialised and lock
 * config.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAGI2CMessageModel
    {
        bool? LockTlv { get; set; }
        ObservableCollection<CardData> NdefData { get; set; }
        /// <summary>
        /// The selection is a non-generic IList of objects, kept separate from the typed NdefData
        /// collection.
        /// </summary>
        IList SelectedNdefData { get; set; }
        string NdefFilePath { get; set; }
        ObservableCollection<NdefMessageTemplate> MsgPayload { get; set; }
        ICommand Cmd_NDEFReadCommand { get; }
        ICommand Cmd_NDEFWriteCommand { get; }
        ICommand Cmd_NDEFBrowseLocation { get; }
        ICommand Cmd_NDEFSetReadonly { get; }
        ICommand Cmd_NDEFSetInitialised { get; }
        ICommand Cmd_NDEFLockConfig { get; }
    }
}
