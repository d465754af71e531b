namespace GALRENIA.Modules.ModuleDESFire
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    /// <summary>
    /// Create file interface
    /// </summary>
    public interface ICreateFileModel
    {
        #region Commands

        /// <summary>
        /// Cmd_DESCreateStdDataFileCommand
        /// </summary>
        ICommand Cmd_DESCreateStdDataFileCommand { get; }

        /// <summary>
        /// Cmd_DESCreateBackupDataFileCommand
        /// </summary>
        ICommand Cmd_DESCreateBackupDataFileCommand { get; }

        /// <summary>
        /// Cmd_DESCreateLinearRecordFileCommand
        /// </summary>
        ICommand Cmd_DESCreateLinearRecordFileCommand { get; }

        /// <summary>
        /// Cmd_DESCreateCyclicRecordFileCommand
        /// </summary>
        ICommand Cmd_DESCreateCyclicRecordFileCommand { get; }

        /// <summary>
        /// Cmd_DESCreateValueFileCommand
        /// </summary>
        ICommand Cmd_DESCreateValueFileCommand { get; }

        /// <summary>
        /// Cmd_ActTMIColCommand
        /// </summary>
        ICommand Cmd_ActTMIColCommand { get; }

        /// <summary>
        /// Cmd_DeActTMIColCommand
        /// </summary>
        ICommand Cmd_DeActTMIColCommand { get; }

        /// <summary>
        /// Cmd_CreateTranMacCommand
        /// </summary>
        ICommand Cmd_CreateTranMacCommand { get; }
        #endregion

        /// <summary>
        /// Gets or sets IsAddAccRgtChecked.
        /// </summary>
        bool? IsAddAccRgtChecked { get; set; }

        /// <summary>
        /// Gets or sets CreateFileStdUseISOFileID.
        /// </summary>
        bool? CreateFileStdUseISOFileID { get; set; }

        /// <summary>
        /// Gets or sets CreateFileLimitedCredit.
        /// </summary>
        bool? CreateFileLimitedCredit { get; set; }

        /// <summary>
        /// Gets or sets CreateFileFreeGetValue.
        /// </summary>
        bool? CreateFileFreeGetValue { get; set; }

        /// <summary>
        /// Gets or sets IsCreateValueFileUseISOFileIDChkd.
        /// </summary>
        bool? IsCreateValueFileUseISOFileIDChkd { get; set; }

        /// <summary>
        /// Gets or sets CreateFileRecUseISOFileID.
        /// </summary>
        bool? CreateFileRecUseISOFileID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsSecAppIdChecked is checked.
        /// </summary>
        bool? IsSecAppIdChecked { get; set; }

        /// <summary>
        /// Gets or sets TMIBufferVal.
        /// </summary>
        string TMIBufferVal { get; set; }

        /// <summary>
        /// Gets or sets TMKey.
        /// </summary>
        string TMKey { get; set; }

        /// <summary>
        /// Gets or sets TMKeyOpt.
        /// </summary>
        string TMKeyOpt { get; set; }

        /// <summary>
        /// Gets or sets TMKeyVer.
        /// </summary>
        string TMKeyVer { get; set; }

        /// <summary>
        /// Gets or sets CreateFileLowerLimit.
        /// </summary>
        string CreateFileLowerLimit { get; set; }

        /// <summary>
        /// Gets or sets CreateFileUpperLimit.
        /// </summary>
        string CreateFileUpperLimit { get; set; }

        /// <summary>
        /// Gets or sets CreateFileInitialValue.
        /// </summary>
        string CreateFileInitialValue { get; set; }

        /// <summary>
        /// Gets or sets CreateFileValueISOFileID.
        /// </summary>
        string CreateFileValueISOFileID { get; set; }

        /// <summary>
        /// Gets or sets CreateFileRecordSize.
        /// </summary>
        string CreateFileRecordSize { get; set; }

        /// <summary>
        /// Gets or sets CreateFileMaxRecords.
        /// </summary>
        string CreateFileMaxRecords { get; set; }

        /// <summary>
        /// Gets or sets CreateFileRecISOFileID.
        /// </summary>
        string CreateFileRecISOFileID { get; set; }

        /// <summary>
        /// Gets or sets CreateFileSize.
        /// </summary>
        string CreateFileSize { get; set; }

        /// <summary>
        /// Gets or sets CreateFileStdISOFileID.
        /// </summary>
        string CreateFileStdISOFileID { get; set; }

        /// <summary>
        /// Gets or sets CreateFileID.
        /// </summary>
        ObservableCollection<string> CreateFileID { get; set; }

        /// <summary>
        /// Gets or sets SelectedCreateFileID.
        /// </summary>
        string SelectedCreateFileID { get; set; }

        /// <summary>
        /// Gets or sets CreateFileCommType.
        /// </summary>
        ObservableCollection<string> CreateFileCommType { get; set; }

        /// <summary>
        /// Gets or sets SelectedCreateFileCommType.
        /// </summary>
        string SelectedCreateFileCommType { get; set; }

        /// <summary>
        /// Gets or sets SelectedCreateFileReadAccess.
        /// </summary>
        string SelectedCreateFileReadAccess { get; set; }

        /// <summary>
        /// Gets or sets SelectedCreateFileWriteAccess.
        /// </summary>
        string SelectedCreateFileWriteAccess { get; set; }

        /// <summary>
        /// Gets or sets SelectedCreateFileReadWriteAccess.
        /// </summary>
        string SelectedCreateFileReadWriteAccess { get; set; }

        /// <summary>
        /// Gets or sets SelectedCreateFileChangeAccess.
        /// </summary>
        string SelectedCreateFileChangeAccess { get; set; }
    }    
}
