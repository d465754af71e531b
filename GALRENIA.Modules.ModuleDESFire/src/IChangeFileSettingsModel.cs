/*
 * Describes the state for changing a file's settings: one command, the file ID and
 * communication-type lists with their current selections, the encryption and secondary-application
 * flags, and the read, write, read-write and change access selections. It also covers how many
 * additional access rights to use, with their text.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;    

    /// <summary>
    /// Change file settings - Interface
    /// </summary>
    public interface IChangeFileSettingsModel
    {
        #region Commands

        /// <summary>
        /// Cmd_DESChangeFileSettingsCommand
        /// </summary>
        ICommand Cmd_DESChangeFileSettingsCommand { get; }

        #endregion

        #region Change File Settings

        /// <summary>
        /// Each ObservableCollection here is paired with a Selected string property that holds the
        /// entry currently chosen from it.
        /// </summary>
        ObservableCollection<string> ChangeFileSettingsFileID { get; set; }

        string SelectedChangeFileSettingsFileID { get; set; }

        ObservableCollection<string> ChangeFileSettingsCommType { get; set; }

        string SelectedChangeFileSettingsCommType { get; set; }

        /// <summary>
        /// Nullable, so the flag can be null in addition to true or false.
        /// </summary>
        bool? ChangeFileSettingsUseEncryption { get; set; }        

        bool? IsSecApIdChkd { get; set; }

        string SelectedChangeFileSettingsReadAccess { get; set; }

        string SelectedChangeFileSettingsWriteAccess { get; set; }

        string SelectedChangeFileSettingsReadWriteAccess { get; set; }

        string SelectedChangeFileSettingsChangeAccess { get; set; }

        ObservableCollection<string> NumAddAccRights { get; set; }
        
        /// <summary>
        /// Chosen from NumAddAccRights; AddAccRights holds the matching rights as text.
        /// </summary>
        string SelectedNumAddAccRights { get; set; }

        string AddAccRights { get; set; }             
        #endregion
    }    
}
