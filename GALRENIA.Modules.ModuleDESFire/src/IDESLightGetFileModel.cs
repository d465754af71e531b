using Microsoft.Practices.Unity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Binding surface for the DESFire Light get-file page. It exposes the commands, the
    /// file-number and ISO identifier lists with their selections, and the file settings shown as
    /// text.
    /// </summary>
    public interface IDESLightGetFileModel : IBaseModel
    {
        ICommand Cmd_DESLightGetFileIDs { get; }

        ICommand Cmd_DESLightGetISOFileIDs { get; }

        ICommand Cmd_DESLightDeleteFile { get; }

        ICommand Cmd_DESLightGetFileSettings { get; }
          
        /// <summary>
        /// Rows of file numbers as hex text. They are kept at 8 rows, with empty rows as padding.
        /// DESLightAppData and DESLightAppData1 are two independent collections, each with its own
        /// selection list. Keeping each selection a subset of its own collection is up to the
        /// implementer.
        /// </summary>
        ObservableCollection<MFMatchAppData> DESLightAppData
        {
            get; set;
        }

        /// <summary>
        /// The delete command acts on the first item of this selection.
        /// The selection is a List, which gives no change notification. Bindings only see updates
        /// when the whole list is replaced and the property raises change notification.
        /// </summary>
        List<MFMatchAppData> SelectedDESLightAppData
        {
            get; set;
        }

        List<MFMatchAppData> SelectedDESLightAppData1
        {
            get; set;
        }

        bool? AppGetFileSettingsFieldDis { get; set; }
       
        /// <summary>
        /// Rows of 2-byte ISO file identifiers as hex text. They are padded to at least 8 rows.
        /// </summary>
        ObservableCollection<MFMatchAppData> DESLightAppData1
        {
            get; set;
        }

        /// <summary>
        /// This is a List rather than an ObservableCollection, so adding items in place does not
        /// notify bound views.
        /// </summary>
        List<string> GetFileSettingsFileIDList
        {
            get; set;
        }

        string GetFileSettingsTMKeyOpt
        {
            get; set;
        }

        string GetFileSettingsTMKeyVer
        {
            get; set;
        }

        string GetFileSettingsTMCLimit
        {
            get; set;
        }

        /// <summary>
        /// One of the 32 entries in GetFileSettingsFileIDList, "00" to "1F".
        /// </summary>
        string SelectedGetFileSettingsFileID
        {
            get; set;
        }

        string GetFileSettingsFileType
        {
            get; set;
        }

        string GetFileSettingsCommType
        {
            get; set;
        }

        /// <summary>
        /// One hex nibble character for the access key, or "--" when no value is available.
        /// </summary>
        string GetFileSettingsReadAccess
        {
            get; set;
        }

        string GetFileSettingsWriteAccess
        {
            get; set;
        }

        string GetFileSettingsReadWriteAccess
        {
            get; set;
        }

        string GetFileSettingsChangeAccess
        {
            get; set;
        }

        string GetFileSettingsFileSize
        {
            get; set;
        }

        string GetFileSettingsRecordSize
        {
            get; set;
        }

        string GetFileSettingsMaxRecords
        {
            get; set;
        }

        string GetFileSettingsCurrentRecords
        {
            get; set;
        }

        string GetFileSettingsLowerLimit
        {
            get; set;
        }

        string GetFileSettingsUpperLimit
        {
            get; set;
        }

        string GetFileSettingsLimitedCreditValue
        {
            get; set;
        }

        /// <summary>
        /// True when limited credit is enabled for a value file. False for other file types.
        /// The two bool? flags mirror parts of the file settings and can be null when no settings
        /// have been read.
        /// </summary>
        bool? GetFileLtdCredit
        {
            get; set;
        }

        bool? GetFileFreeGetVal
        {
            get; set;
        }

        /// <summary>
        /// Row index into DESLightAppData. The settings command reads the file number from this
        /// row.
        /// </summary>
        int FileIdsSelIndex
        {
            get; set;
        }

        int SelectedISOFileIndex
        {
            get; set;
        }
    }
}
