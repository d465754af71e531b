/*
 * Declares the contracts that the DESFire module's view models offer to their views. Each
 * interface pairs get-only ICommand members with settable properties, plus ObservableCollection
 * lists that hold a command's inputs, choices and results. No interface carries behaviour, so
 * every check, parse and card exchange is left to the implementing classes. Many member names and
 * types recur across interfaces, such as KeyStoreModel, the TMAC strings and the commit and abort
 * commands. In C# one public member can satisfy an identically named and typed member of several
 * interfaces, so a class that implements several of them can share state through those members.
 * IDESFireMenuModel depends on the nested type DESFireMenuModel.RecentFileModel, which ties this
 * contract to that concrete class.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Collections.Generic;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// DESFire menu model.
    /// </summary>
    public interface IDESFireMenuModel
    {
        /// <summary>
        /// Gets or sets the number of documents.
        /// </summary>
        int NumberOfDocuments { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [command selection enabled].
        /// </summary>
        bool CommandSelectionEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [logging enabled].
        /// </summary>
        bool LoggingEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [history enabled].
        /// </summary>
        bool HistoryEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [key store enabled].
        /// </summary>
        bool KeyStoreEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [load key file].
        /// </summary>
        bool LoadKeyFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [save key file].
        /// </summary>
        bool SaveKeyFile { get; set; }

        /// <summary>
        /// Gets or sets the command selection switch.
        /// </summary>
        bool CommandSelectionSwitch { get; set; }

        /// <summary>
        /// Gets or sets the history switch.
        /// </summary>
        bool HistorySwitch { get; set; }

        /// <summary>
        /// Gets or sets the log switch.
        /// </summary>
        bool LogSwitch { get; set; }

        /// <summary>
        /// Gets the recent files.
        /// </summary>
        ObservableCollection<DESFireMenuModel.RecentFileModel> RecentFiles { get; }

        /// <summary>
        /// Gets the close all documents command.
        /// </summary>
        ICommand CloseAllDocumentsCommand { get; }

        /// <summary>
        /// Gets the command selection enabled command.
        /// </summary>
        ICommand CommandSelectionEnabledCommand { get; }

        /// <summary>
        /// Gets the history enabled command.
        /// </summary>
        ICommand HistoryEnabledCommand { get; }

        /// <summary>
        /// Gets the key store command.
        /// </summary>
        ICommand KeyStoreCommand { get; }

        /// <summary>
        /// Gets the load key file command.
        /// </summary>
        ICommand LoadKeyFileCommand { get; }

        /// <summary>
        /// Gets the save key file command.
        /// </summary>
        ICommand SaveKeyFileCommand { get; }

        /// <summary>
        /// Gets the log enabled command.
        /// </summary>
        ICommand LogEnabledCommand { get; }
    }

    /// <summary>
    /// Every member is a get-only command, so a bound toolbar can invoke these commands but never
    /// replace them, and the implementing class must create each one itself.
    /// </summary>
    public interface IDESFireToolBarModel
    {
        ICommand ResetCommand { get; }
        ICommand FieldOffCommand { get; }
        ICommand FieldOnCommand { get; }
        ICommand ActivateIdleCommand { get; }
        ICommand ActivateCardCommand { get; }
        ICommand RATSPPSCommand { get; }
    }

    /// <summary>
    /// Apart from the two LRP commands, every member here appears with the same name and type in
    /// IEV2AuthenticationModel, so a class implementing both can back them with one set of members.
    /// </summary>
    public interface IDESLightAuthenticationModel
    {
        KeyStoreSwModelContainer KeyStoreModel { get; set; }
        string SelectedSecurityKey { get; set; }
        /// <summary>
        /// Nullable flags like this one can hold null as well as true or false; code that tests
        /// them with == true treats null the same as false.
        /// </summary>
        bool? DiversifyModeDESFire { get; set; }
        bool? DiversifyModeMifarePlus { get; set; }
        bool? DiversifyAuthentication { get; set; }
        bool? pCapsIsEnabled { get; set; }
        bool? IsSecAppIdChecked { get; set; }
        /// <summary>
        /// The list supplies the choices and SelectedDivInput holds the current one, but nothing in
        /// the types ties the selection to a list entry, so it may be null or a value the list
        /// lacks.
        /// </summary>
        ObservableCollection<string> DivInputList { get; set; }
        string SelectedDivInput { get; set; }
        IKeyStoreSWModel SelectedKey { get; set; }
        /// <summary>
        /// KeyValuePair is a struct, so this value is never null: its default has a null Key and a
        /// Value of 0. The byte Value limits key numbers to 0 through 255.
        /// </summary>
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }
        ICommand Cmd_AuthEV2FirstCommand { get; }
        ICommand Cmd_AuthEV2NonFirstCommand { get; }
        ICommand Cmd_AuthLRPFirstCommand { get; }
        ICommand Cmd_AuthLRPNonFirstCommand { get; }
    }

    /// <summary>
    /// The file ID, communication type and four access rights are all held as strings, so turning
    /// them into command bytes is left to the implementing class.
    /// </summary>
    public interface IDESLightChangeFileSettingsModel
    {
        ICommand Cmd_DESLightChangeFileSettings { get; }
        ObservableCollection<string> ChangeFileSettingsFileID { get; set; }
        string SelectedChangeFileSettingsFileID { get; set; }
        ObservableCollection<string> ChangeFileSettingsCommType { get; set; }
        string SelectedChangeFileSettingsCommType { get; set; }
        bool? ChangeFileSettingsUseEncryption { get; set; }
        string SelectedChangeFileSettingsReadAccess { get; set; }
        string SelectedChangeFileSettingsWriteAccess { get; set; }
        string SelectedChangeFileSettingsReadWriteAccess { get; set; }
        string SelectedChangeFileSettingsChangeAccess { get; set; }
    }

    /// <summary>
    /// Holds an old and a new key with separate diversification flags for each. KeyStoreModel
    /// matches the authentication interfaces in name and type, so one implementing class can share
    /// a single key store across them.
    /// </summary>
    public interface IDESLightChangeKeyCommandsModel
    {
        ICommand Cmd_DESLightChangeKeyCommand { get; }
        string SelectedChangeKey { get; set; }
        IKeyStoreSWModel SelectedKeyOld { get; set; }
        IKeyStoreSWModel SelectedKeyNew { get; set; }
        bool? DiversifyAuthenticationChangeKey { get; set; }
        bool? NewKeyDiversification { get; set; }
        bool? OldKeyDiversified { get; set; }
        bool? NewKeyDiversificationOneRound { get; set; }
        bool? OldKeyDiversifiedOneRound { get; set; }
        bool? DiversificationMethodMFP { get; set; }
        ObservableCollection<string> DivInputListChangeKey { get; set; }
        string SelectedDivInputChangeKey { get; set; }
        KeyStoreSwModelContainer KeyStoreModel { get; set; }
    }

    /// <summary>
    /// TMKey, TMKeyOpt, TMKeyVer and CreateFileSize are free strings with no declared length or
    /// range, so any format check falls to the implementer.
    /// </summary>
    public interface IDESLightCreateFileModel
    {
        ICommand Cmd_CreateTranMacCommand { get; }
        string TMKey { get; set; }
        string TMKeyOpt { get; set; }
        string TMKeyVer { get; set; }
        string CreateFileSize { get; set; }
        ObservableCollection<string> CreateFileID { get; set; }
        string SelectedCreateFileID { get; set; }
        ObservableCollection<string> CreateFileCommType { get; set; }
        string SelectedCreateFileCommType { get; set; }
        string SelectedCreateFileReadAccess { get; set; }
        string SelectedCreateFileWriteAccess { get; set; }
        string SelectedCreateFileReadWriteAccess { get; set; }
        string SelectedCreateFileChangeAccess { get; set; }
    }

    /// <summary>
    /// Shares Cmd_DESLightGetTMI, Cmd_DESLightCalculateTMV and the TMAC, TMI, TMV and UID strings
    /// with the DESLight record and value access interfaces. A class implementing all three
    /// therefore exposes one value for each. Unlike those two, this interface has no
    /// IsReturnTMACChkd or reader ID list.
    /// </summary>
    public interface IDESLightDataFileAccessModel
    {
        ICommand Cmd_DESLightReadData { get; }
        ICommand Cmd_DESLightWriteData { get; }
        ICommand Cmd_DESLightGetTMI { get; }
        ICommand Cmd_DESLightCalculateTMV { get; }
        ObservableCollection<string> DataFileAccessFileID { get; set; }
        string SelectedDataFileAccessFileID { get; set; }
        string SelectedFileCmdDataCommType { get; set; }
        /// <summary>
        /// Offset and length are strings rather than numbers, so an empty or non-numeric entry
        /// reaches the implementer unparsed.
        /// </summary>
        string DataFileAccessOffset { get; set; }
        string DataFileAccessLength { get; set; }
        string DataFileAccessData { get; set; }
        bool? IsDivChkd { get; set; }
        string TMACCounter { get; set; }
        string TMACValue { get; set; }
        string TMIValue { get; set; }
        string DataFilDiversificationVal { get; set; }
        string TMACCounterUti { get; set; }
        string TMACInput { get; set; }
        string UIDValue { get; set; }
        string TMVValue { get; set; }
    }

    public interface IDESLightGetCardUidModel
    {
        ICommand Cmd_DESLightGetCardUID { get; }
        string CardUID { get; set; }
    }

    /// <summary>
    /// Get and set keep separate option lists, selections and value strings, so the two halves can
    /// hold different entries at the same time.
    /// </summary>
    public interface IDESLightGetSetConfigModel
    {
        ICommand Cmd_DESLightGetConfig { get; }
        ICommand Cmd_DESLightSetConfig { get; }
        ObservableCollection<string> SetConfigOption { get; set; }
        string SelectedSetConfigOption { get; set; }
        ObservableCollection<string> GetConfigOption { get; set; }
        string SelectedGetConfigOption { get; set; }
        string GetConfigVal { get; set; }
        string SetConfigVal { get; set; }
    }

    /// <summary>
    /// GetVerData matches IEV1GetVersionModel in name and type, but the command names differ. A
    /// class implementing both can share the collection but needs two command members.
    /// </summary>
    public interface IDESLightGetVersionModel
    {
        ICommand Cmd_DESLightGetVersionCommand { get; }
        ObservableCollection<DESFirePICCData> GetVerData { get; set; }
    }

    public interface IDESLightISOReadUpdateBinaryModel
    {
        ICommand Cmd_DESLightISOReadBinary { get; }
        ICommand Cmd_DESLightISOUpdateBinary { get; }
        string ISOBinaryFileOffset { get; set; }
        string ISOBinaryFileLength { get; set; }
        ObservableCollection<string> ISOBinaryFileSFid { get; set; }
        string SelectedISOBinaryFileSFid { get; set; }
        string ISOCommandBinaryData { get; set; }
    }

    /// <summary>
    /// The four select-mode flags are independent nullable values, so the types alone allow several
    /// of them to be true at once.
    /// </summary>
    public interface IDESLightISOSelectFileModel
    {
        ICommand ChangeRadioButtonSelectionSelectFile { get; }
        ICommand Cmd_DESLightISOSelectFile { get; }
        bool? SelectFileByFID { get; set; }
        bool? SelectFileEFDF { get; set; }
        bool? SelectFileByDFName { get; set; }
        bool? SelectFileFIDEFDF { get; set; }
        bool? ReturnNoFCI { get; set; }
        bool? ExtendedLengthAPDUChkd { get; set; }
        ObservableCollection<string> SelectFileFID { get; set; }
        string SelectedSelectFileFID { get; set; }
        string SelectFileDFName { get; set; }
        string ISOCommandSelectFileData { get; set; }
    }

    /// <summary>
    /// The selection is a plain List, which raises no change notifications, while the full row set
    /// is an ObservableCollection; adding to or removing from the selection after assignment is not
    /// announced to a bound view.
    /// </summary>
    public interface IDESLightKeysAndKeySettingModel
    {
        ICommand Cmd_DESLightGetKeyVerCommand { get; }
        ObservableCollection<DESFireSecurityData> DESLightSecurityData { get; set; }
        List<DESFireSecurityData> SelectedDESLightSecurityData { get; set; }
    }

    /// <summary>
    /// Record position and size arrive as four separate strings: offset, number of records, record
    /// number and length. The shared TMAC members match the data and value access interfaces in
    /// name and type.
    /// </summary>
    public interface IDESLightRecordFileAccessModel
    {
        ICommand Cmd_DESLightReadRecord { get; }
        ICommand Cmd_DESLightWriteRecord { get; }
        ICommand Cmd_DESLightUpdateRecord { get; }
        ICommand Cmd_DESLightClearRecord { get; }
        ICommand Cmd_DESLightGetTMI { get; }
        ICommand Cmd_DESLightCalculateTMV { get; }
        ObservableCollection<string> RecordFileAccessFileID { get; set; }
        string SelectedRecordFileAccessFileID { get; set; }
        string SelectedFileCmdRecordCommType { get; set; }
        string RecordFileAccessOffset { get; set; }
        string RecordFileNoofRecords { get; set; }
        string RecordNo { get; set; }
        string RecordFileLength { get; set; }
        string RecFileAccessData { get; set; }
        /// <summary>
        /// This flag and TransactionMACReaderID are present here and in the value interface but
        /// absent from IDESLightDataFileAccessModel.
        /// </summary>
        bool? IsReturnTMACChkd { get; set; }
        bool? IsDivChkd { get; set; }
        string TMACCounter { get; set; }
        string TMACValue { get; set; }
        ObservableCollection<string> TransactionMACReaderID { get; set; }
        string SelectedTransactionMACReaderID { get; set; }
        string TMIValue { get; set; }
        string DataFilDiversificationVal { get; set; }
        string TMACCounterUti { get; set; }
        string TMACInput { get; set; }
        string UIDValue { get; set; }
        string TMVValue { get; set; }
    }

    public interface IDESLightResetAuthenticationModel
    {
        ICommand Cmd_DESLightResetAuth { get; }
    }

    /// <summary>
    /// Nine independent Set flags allow several to be true at once as far as the types go.
    /// ChangeRadioButtonSelectionCommandSetConf has the same name as in the EV1 and EV2 set
    /// configuration interfaces, so one member can serve all three.
    /// </summary>
    public interface IDESLightSetConfigurationModel
    {
        ICommand ChangeRadioButtonSelectionCommandSetConf { get; }
        ICommand Cmd_DESLightSetConfiguration { get; }
        bool? SetPiccConfig { get; set; }
        bool? SetUserATS { get; set; }
        bool? SetSecMsgConf { get; set; }
        bool? SetVCData { get; set; }
        bool? SetAppCfgData { get; set; }
        bool? SetValueFileCfgData { get; set; }
        bool? SetFileCfgData { get; set; }
        bool? SetFailedAuthCfgData { get; set; }
        bool? SetHWCfgData { get; set; }
        bool? IsISORndIdChkd { get; set; }
        ObservableCollection<string> UserATSValues { get; set; }
        string SelectedUserATSValues { get; set; }
    }

    /// <summary>
    /// No input properties are declared, so these commands take their inputs from the object
    /// parameter ICommand passes or from other state of the implementing class.
    /// </summary>
    public interface IDESLightTransactionModel
    {
        ICommand Cmd_DESLightCommitReaderId { get; }
        ICommand Cmd_DESLightCommit { get; }
        ICommand Cmd_DESLightAbort { get; }
    }

    /// <summary>
    /// A single ValueFileValue string is the only amount field for get value, credit, debit and
    /// limited credit.
    /// </summary>
    public interface IDESLightValueFileAccessModel
    {
        ICommand Cmd_DESLightGetTMI { get; }
        ICommand Cmd_DESLightCalculateTMV { get; }
        ICommand Cmd_DESLightGetValue { get; }
        ICommand Cmd_DESLightCredit { get; }
        ICommand Cmd_DESLightDebit { get; }
        ICommand Cmd_DESLightLimitedCredit { get; }
        ObservableCollection<string> ValueFileAccessFileID { get; set; }
        string SelectedValueFileAccessFileID { get; set; }
        string ValueFileValue { get; set; }
        string SelectedFileCmdValueCommType { get; set; }
        bool? IsReturnTMACChkd { get; set; }
        bool? IsDivChkd { get; set; }
        string TMACCounter { get; set; }
        string TMACValue { get; set; }
        ObservableCollection<string> TransactionMACReaderID { get; set; }
        string SelectedTransactionMACReaderID { get; set; }
        string TMIValue { get; set; }
        string DataFilDiversificationVal { get; set; }
        string TMACCounterUti { get; set; }
        string TMACInput { get; set; }
        string UIDValue { get; set; }
        string TMVValue { get; set; }
    }

    /// <summary>
    /// The public key list and its selected value follow the same list-plus-string pattern, with
    /// nothing linking the selection to the list.
    /// </summary>
    public interface IDESLightVerifySignatureModel
    {
        ObservableCollection<string> PublicKeyList { get; set; }
        string PublicKeySelectedValue { get; set; }
        ICommand Cmd_DESLightReadSignature { get; }
        ICommand Cmd_DESLightVerifySignature { get; }
    }

    /// <summary>
    /// Contains every member of IEV1DataFileAccessModel with the same names and types, plus
    /// chaining, commit reader ID and TMAC members, so its implementer can also satisfy that
    /// smaller interface.
    /// </summary>
    public interface IDataFileAccessModel
    {
        ICommand Cmd_DESReadDataCommand { get; }
        ICommand Cmd_DESWriteDataCommand { get; }
        ICommand Cmd_DESCommitCommand { get; }
        ICommand Cmd_DESAbortCommand { get; }
        ICommand ChangeRadioButtonSelectionCommandChaining { get; }
        ICommand Cmd_DESCommitReaderIdCommand { get; }
        ICommand Cmd_DESGetTMICommand { get; }
        ICommand Cmd_DESCalculateTMVCommand { get; }
        ObservableCollection<string> DataFileAccessFileID { get; set; }
        string SelectedDataFileAccessFileID { get; set; }
        bool? IsSecApIdChkd { get; set; }
        string SelectedFileCmdDataCommType { get; set; }
        string DataFileAccessOffset { get; set; }
        string DataFileAccessLength { get; set; }
        string DataFileAccessData { get; set; }
        /// <summary>
        /// The two chaining options are separate nullable flags, so the types do not stop both
        /// being true or both null.
        /// </summary>
        bool? NativeChainingOpt { get; set; }
        bool? ISOIECChaining { get; set; }
        bool? IsReturnTMACChkd { get; set; }
        bool? IsDivChkd { get; set; }
        string TMACCounter { get; set; }
        string TMACValue { get; set; }
        ObservableCollection<string> TransactionMACReaderID { get; set; }
        string SelectedTransactionMACReaderID { get; set; }
        string TMIValue { get; set; }
        string DataFilDiversificationVal { get; set; }
        string TMACCounterUti { get; set; }
        string TMACInput { get; set; }
        string UIDValue { get; set; }
        string TMVValue { get; set; }
    }

    /// <summary>
    /// The command name starts with a lowercase cmd_, unlike the other Cmd_ members, and every
    /// input is a string or nullable flag.
    /// </summary>
    public interface IDecryptReaderIdModel
    {
        ICommand cmd_DecryptReaderId { get; }
        bool? IsDiversificationChecked { get; set; }
        string DiversificationText { get; set; }
        string TmacCounter { get; set; }
        string EncRmacReaderId { get; set; }
        string UidText { get; set; }
        string LastTranId { get; set; }
    }

    /// <summary>
    /// Get-only, so consumers can read the product name but never set it through this interface.
    /// </summary>
    public interface IDesfireProductName
    {
        string ProductName { get; }
    }

    /// <summary>
    /// CardUID matches IDESLightGetCardUidModel in name and type, so one string can serve both
    /// while the commands stay separate.
    /// </summary>
    public interface IEV1CardUidModel
    {
        ICommand Cmd_DESGetCardUIDCommand { get; }
        string CardUID { get; set; }
    }

    /// <summary>
    /// Four independent nullable flags sit beside a crypto mode command; nothing here holds the
    /// chosen crypto mode, so it must live in the implementing class.
    /// </summary>
    public interface IEV1CreateApplicationModel
    {
        bool? CreateAppConfigChange { get; set; }
        bool? CreateAppCreateDelWOMasterKey { get; set; }
        bool? CreateAppFreeDirListWOMasterKey { get; set; }
        bool? CreateAppAllowMasterKeyChange { get; set; }
        ICommand CreateAppCryptoModeSelectCommand { get; }
        ICommand Cmd_DESCreateAppCommand { get; }
    }

    /// <summary>
    /// Five create commands and no input properties; file parameters must come from the command
    /// parameter or elsewhere in the implementing class.
    /// </summary>
    public interface IEV1CreateFileModel
    {
        ICommand Cmd_DESCreateStdDataFileCommand { get; }
        ICommand Cmd_DESCreateBackupDataFileCommand { get; }
        ICommand Cmd_DESCreateLinearRecordFileCommand { get; }
        ICommand Cmd_DESCreateCyclicRecordFileCommand { get; }
        ICommand Cmd_DESCreateValueFileCommand { get; }
    }

    public interface IEV1DataFileAccessModel
    {
        ICommand Cmd_DESReadDataCommand { get; }
        ICommand Cmd_DESWriteDataCommand { get; }
        ICommand Cmd_DESCommitCommand { get; }
        ICommand Cmd_DESAbortCommand { get; }
    }

    /// <summary>
    /// Has exactly the same members, names and types as IFreeMemoryModel, so one class can
    /// implement both with the same three members.
    /// </summary>
    public interface IEV1FreeMemoryModel
    {
        ICommand Cmd_DESFormatPICCCommand { get; }
        ICommand Cmd_DESFreeMemCommand { get; }
        string FreeMem { get; set; }
    }

    public interface IEV1GetDFNamesModel
    {
        ICommand Cmd_DESGetDFNamesCommand { get; }
    }

    /// <summary>
    /// Shares GetVerData with IDESLightGetVersionModel.
    /// </summary>
    public interface IEV1GetVersionModel
    {
        ICommand Cmd_DESGetVersionCommand { get; }
        ObservableCollection<DESFirePICCData> GetVerData { get; set; }
    }

    /// <summary>
    /// Declares six commands and no state, so radio selections and authentication inputs are held
    /// outside this interface.
    /// </summary>
    public interface IEV1ISOAuthenticationModel
    {
        ICommand ChangeRadioButtonSelectionCommandISO { get; }
        ICommand ChangeRadioButtonSelectionCommandMasterDFKey { get; }
        ICommand Cmd_DESISOGetChallengeCommand { get; }
        ICommand Cmd_DESISOAuthCommand { get; }
        ICommand Cmd_DESISOExternalAuthCommand { get; }
        ICommand Cmd_DESISOInternalAuthCommand { get; }
    }

    public interface IEV1ISOBinaryFileOperationModel
    {
        ICommand Cmd_DESISOReadBinaryCommand { get; }
        ICommand Cmd_DESISOUpdateBinaryCommand { get; }
    }

    public interface IEV1ISORecordFileAccessModel
    {
        ICommand Cmd_DESISOReadRecordsCommand { get; }
        ICommand Cmd_DESISOUpdateRecordCommand { get; }
        ICommand Cmd_DESISOAppendRecordCommand { get; }
    }

    public interface IEV1ISOSelectFileModel
    {
        ICommand ChangeRadioButtonSelectionSelectFile { get; }
        ICommand Cmd_DESISOSelectFileCommand { get; }
    }

    /// <summary>
    /// Cmd_DESCommitCommand and Cmd_DESAbortCommand recur in the data, record and value access
    /// interfaces, so one implementer can expose a single commit and a single abort for all of
    /// them.
    /// </summary>
    public interface IEV1RecordFileAccessModel
    {
        ICommand Cmd_DESReadRecordCommand { get; }
        ICommand Cmd_DESWriteRecordCommand { get; }
        ICommand Cmd_DESClearRecordCommand { get; }
        ICommand Cmd_DESCommitCommand { get; }
        ICommand Cmd_DESAbortCommand { get; }
    }

    public interface IEV1SetConfigurationModel
    {
        ICommand ChangeRadioButtonSelectionCommandSetConf { get; }
        ICommand Cmd_DESSetConfigurationCommand { get; }
    }

    public interface IEV1ValueFileAccessModel
    {
        ICommand Cmd_DESGetValueCommand { get; }
        ICommand Cmd_DESCreditCommand { get; }
        ICommand Cmd_DESDebitCommand { get; }
        ICommand Cmd_DESLimitedCreditCommand { get; }
        ICommand Cmd_DESCommitCommand { get; }
        ICommand Cmd_DESAbortCommand { get; }
    }

    /// <summary>
    /// Matches IDESLightAuthenticationModel except for the LRP commands, and adds the 2K3DES half
    /// and full modes, a PcdCaps list and native, ISO and AES authentication commands.
    /// </summary>
    public interface IEV2AuthenticationModel
    {
        KeyStoreSwModelContainer KeyStoreModel { get; set; }
        string SelectedSecurityKey { get; set; }
        bool? DiversifyModeDESFire { get; set; }
        bool? DiversifyModeMifarePlus { get; set; }
        /// <summary>
        /// Half and full are separate nullable flags, so the types allow both to be true, and
        /// Cmd_DiversifyModDES2K3HalfFullRadioButton is the only member whose name pairs with them.
        /// </summary>
        bool? DiversifyModeDESFire2K3DesHalf { get; set; }
        bool? DiversifyModeDESFire2K3DesFull { get; set; }
        bool? DiversifyAuthentication { get; set; }
        bool? pCapsIsEnabled { get; set; }
        bool? IsSecAppIdChecked { get; set; }
        ObservableCollection<string> DivInputList { get; set; }
        string SelectedDivInput { get; set; }
        /// <summary>
        /// PcdCapsList and SelectedPcdCaps follow the list-plus-string pattern, while
        /// pCapsIsEnabled is a separate nullable flag that the types do not link to them.
        /// </summary>
        ObservableCollection<string> PcdCapsList { get; set; }
        string SelectedPcdCaps { get; set; }
        IKeyStoreSWModel SelectedKey { get; set; }
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }
        ICommand Cmd_DiversifyModDESPLUSRadioButton { get; }
        ICommand Cmd_DiversifyModDES2K3HalfFullRadioButton { get; }
        ICommand Cmd_DESAuthNativeCommand { get; }
        ICommand Cmd_DESAuthISOCommand { get; }
        ICommand Cmd_DESAuthAESCommand { get; }
        ICommand Cmd_AuthEV2FirstCommand { get; }
        ICommand Cmd_AuthEV2NonFirstCommand { get; }
    }

    /// <summary>
    /// Three value lists, each with a string selection, sit beside ten independent nullable flags.
    /// The shared set configuration radio command name also appears in the DESLight and EV1
    /// interfaces.
    /// </summary>
    public interface IEV2SetConfigurationModel
    {
        ICommand ChangeRadioButtonSelectionCommandSetConf { get; }
        ICommand ChangeRadioButtonSelectionCommandPiccAndApp { get; }
        ICommand Cmd_SetConfiguration { get; }
        ICommand Cmd_SetConfGenerateDAMMACCommand { get; }
        ObservableCollection<string> SetDefaultKeyValues { get; set; }
        string SelectedSetDefaultKeyValues { get; set; }
        ObservableCollection<string> UserATSValues { get; set; }
        string SelectedUserATSValues { get; set; }
        ObservableCollection<string> UserSAKValues { get; set; }
        string SelectedUserSAKValues { get; set; }
        bool? SetPiccConfig { get; set; }
        bool? SetDefaultKeyVer { get; set; }
        bool? SetUserATS { get; set; }
        bool? SetUserSAK { get; set; }
        bool? SetSecMsgConf { get; set; }
        bool? IsSetPrxChkd { get; set; }
        bool? IsDisCmdFmtChkd { get; set; }
        bool? IsDisEv1MsgChkd { get; set; }
        bool? IsDisD40MsgChkd { get; set; }
        bool? IsISORndIdChkd { get; set; }
    }

    /// <summary>
    /// The full file list is observable, but the selection is a plain List that sends no change
    /// notifications; both lists are settable, so the implementer can replace either instance.
    /// </summary>
    public interface IFileIDModel
    {
        ObservableCollection<DESFireAppData> DesAppData { get; set; }
        List<DESFireAppData> SelectedDesAppData { get; set; }
        ICommand Cmd_DESGetFileIDsCommand { get; }
        ICommand Cmd_DESDeleteFileCommand { get; }
        ICommand Cmd_DESGetISOFileIDsCommand { get; }
    }

    /// <summary>
    /// Identical in members to IEV1FreeMemoryModel.
    /// </summary>
    public interface IFreeMemoryModel
    {
        ICommand Cmd_DESFormatPICCCommand { get; }
        ICommand Cmd_DESFreeMemCommand { get; }
        string FreeMem { get; set; }
    }

    /// <summary>
    /// Extends the command of IEV1GetDFNamesModel with the same name, adding an observable result
    /// list and a plain List selection that raises no notifications.
    /// </summary>
    public interface IGetDFNamesModel
    {
        ICommand Cmd_DESGetDFNamesCommand { get; }
        ObservableCollection<DESFirePICCData> DesPICCData { get; set; }
        List<DESFirePICCData> SelectedDesPICCData { get; set; }
    }
}
