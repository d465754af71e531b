/*
 * Declares the binding contracts for the NTAG screens' view models. Each interface gathers the
 * lists that fill selection controls, the Selected* values that hold the user's choice, nullable
 * bools for option flags, plain strings for hex or numeric input, and ICommand properties for the
 * actions a view can trigger. The interfaces fix only member names and types; implementers supply
 * the data and the command logic. Several shapes repeat from one contract to the next, such as a
 * list paired with its selected value, or a public key list paired with a verify command, so a
 * member of the same name keeps the same role across screens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleDESFire;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Uses the standard event-handler signature, so an Update method can be attached wherever an
    /// EventHandler-shaped delegate is expected.
    /// </summary>
    public interface IActionListener
    {
        void Update(object sender, EventArgs e);
    }

    /// <summary>
    /// A public key is chosen from PublicKeyList, one command reads the signature and the other
    /// checks it. The outcome is held as text in VerifySigStatus, and SigStatusVis is a WPF
    /// Visibility value for that status display.
    /// </summary>
    public interface INATG5VerifySignatureModel
    {
        ObservableCollection<string> PublicKeyList { get; set; }
        string PublicKeySelectedValue { get; set; }
        string VerifySigStatus { get; set; }
        Visibility SigStatusVis { get; set; }
        ICommand Cmd_Plutus_ReadSignatureCommand { get; }
        ICommand Cmd_Plutus_ValidationCheckCommand { get; }
    }

    /// <summary>
    /// Smallest of the Ultralight-style contracts: a grid of CardData rows, the picked rows as a
    /// non-generic IList (the type WPF's SelectedItems uses), and read, write and lock-byte
    /// commands.
    /// </summary>
    public interface INTAG203Model
    {
        ObservableCollection<CardData> MifareUltralightData { get; set; }
        IList SelectedMifareUltralightData { get; set; }
        ICommand Cmd_NTAGReadCommand { get; }
        ICommand Cmd_NTAGWriteCommand { get; }
        ICommand Cmd_NTAGLockBytes { get; }
    }

    /// <summary>
    /// Adds relative address, lock mode and IID selections, and separate read, write, lock and
    /// verify commands for the signature, on top of the read, write, get-version and lock-byte
    /// commands.
    /// </summary>
    public interface INTAG210UModel
    {
        IList SelectedMifareUltralightData { get; set; }
        ObservableCollection<string> RelativeAddrList { get; set; }
        string SelectedRelativeAddr { get; set; }
        ObservableCollection<string> LockModeList { get; set; }
        string SelectedLockMode { get; set; }
        ObservableCollection<string> IIDList { get; set; }
        string SelectedIID { get; set; }
        ObservableCollection<string> PublicKeyList { get; set; }
        string PublicKeySelectedValue { get; set; }
        bool? CompatibilityWrite { get; set; }
        ICommand Cmd_NTAGReadCommand { get; }
        ICommand Cmd_NTAGWriteCommand { get; }
        ICommand Cmd_NTAG_GetVersion { get; }
        ICommand Cmd_NTAGReadSignatureCommand { get; }
        ICommand Cmd_NTAGWriteSignatureCommand { get; }
        ICommand Cmd_NTAGLockSignatureCommand { get; }
        ICommand Cmd_NTAGVerifySignatureCommand { get; }
        ICommand Cmd_NTAGLockBytes { get; }
    }

    /// <summary>
    /// Has exactly the same member names and types as INTAG21xModel, so one implementation shape
    /// serves both. Compared with INTAG203Model it adds password rows, a start/end address range
    /// and version, counter, fast-read and signature commands.
    /// </summary>
    public interface INTAG213TTModel
    {
        ObservableCollection<CardData> MifareUltralightData { get; set; }
        IList SelectedMifareUltralightData { get; set; }
        /// <summary>
        /// Password rows live in their own collection with their own selection, separate from the
        /// data rows above.
        /// </summary>
        ObservableCollection<CardPassword> MifareUltralightPasswd { get; set; }
        IList SelectedMifareUltralightPasswd { get; set; }
        /// <summary>
        /// Start and end addresses are picked as strings; turning them into a numeric range, and
        /// checking that start does not pass end, is left to the implementer.
        /// </summary>
        ObservableCollection<string> StartAddrList { get; set; }
        string SelectedStartAddr { get; set; }
        ObservableCollection<string> EndAddrList { get; set; }
        string SelectedEndAddr { get; set; }
        ObservableCollection<string> PublicKeyList { get; set; }
        string PublicKeySelectedValue { get; set; }
        ICommand Cmd_NTAGReadCommand { get; }
        ICommand Cmd_NTAGWriteCommand { get; }
        ICommand Cmd_NTAGPasswdAuthCommand { get; }
        ICommand Cmd_NTAG_ReadCntrCommand { get; }
        ICommand Cmd_NTAG_GetVersion { get; }
        ICommand Cmd_NTAGFastReadCommand { get; }
        ICommand Cmd_NTAGReadSignatureCommand { get; }
        ICommand Cmd_NTAGVerifySignatureCommand { get; }
        ICommand Cmd_EditUserConfiguration { get; }
        ICommand Cmd_NTAGLockBytes { get; }
    }

    /// <summary>
    /// NTAG21x family contract; its members match INTAG213TTModel one for one.
    /// </summary>
    public interface INTAG21xModel
    {
        ObservableCollection<CardData> MifareUltralightData { get; set; }
        IList SelectedMifareUltralightData { get; set; }
        ObservableCollection<CardPassword> MifareUltralightPasswd { get; set; }
        IList SelectedMifareUltralightPasswd { get; set; }
        ObservableCollection<string> StartAddrList { get; set; }
        string SelectedStartAddr { get; set; }
        ObservableCollection<string> EndAddrList { get; set; }
        string SelectedEndAddr { get; set; }
        ObservableCollection<string> PublicKeyList { get; set; }
        string PublicKeySelectedValue { get; set; }
        ICommand Cmd_NTAGReadCommand { get; }
        ICommand Cmd_NTAGWriteCommand { get; }
        ICommand Cmd_NTAGPasswdAuthCommand { get; }
        ICommand Cmd_NTAG_ReadCntrCommand { get; }
        ICommand Cmd_NTAG_GetVersion { get; }
        ICommand Cmd_NTAGFastReadCommand { get; }
        ICommand Cmd_NTAGReadSignatureCommand { get; }
        ICommand Cmd_NTAGVerifySignatureCommand { get; }
        ICommand Cmd_EditUserConfiguration { get; }
        ICommand Cmd_NTAGLockBytes { get; }
    }

    /// <summary>
    /// Member for member the same as INTAG424DNAAuthenticationModel. The key comes either from the
    /// software key store (KeyStoreModel with SelectedSwKey) or from a number and version pair.
    /// HWKeyStore and SWKeyStore are two separate nullable flags, so keeping them consistent is up
    /// to the implementer. KeyStoreChanged hands KeyStoreChangedEventArgs to listeners.
    /// </summary>
    public interface INTAG413DNAAuthenticationModel
    {
        event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged;
        KeyStoreSwModelContainer KeyStoreModel { get; set; }
        IKeyStoreSWModel SelectedSwKey { get; set; }
        int CurrentKeyType { get; set; }
        bool? HWKeyStore { get; set; }
        bool? SWKeyStore { get; set; }
        List<string> KeyNumList { get; set; }
        string SelectedKeyNum { get; set; }
        /// <summary>
        /// Number and version are string/byte pairs, so a selection control can show the string
        /// while the byte value stays available.
        /// </summary>
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }
        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }
        bool? pCapsIsEnabled { get; set; }
        ObservableCollection<string> PcdCapsList { get; set; }
        string SelectedPcdCaps { get; set; }
        /// <summary>
        /// One on/off flag plus four nullable mode flags; nothing in the contract makes the modes
        /// mutually exclusive.
        /// </summary>
        bool? DiversifyAuthentication { get; set; }
        bool? DiversifyModeDESFire { get; set; }
        bool? DiversifyModeMifarePlus { get; set; }
        bool? DiversifyModeDESFire2K3DesHalf { get; set; }
        bool? DiversifyModeDESFire2K3DesFull { get; set; }
        /// <summary>
        /// One enable flag for each of the two authentication commands below.
        /// </summary>
        bool? IsEnableAuthFirstEV2 { get; set; }
        bool? IsEnableAuthNonFirstEV2 { get; set; }
        ICommand Cmd_AuthEV2FirstCommand { get; }
        ICommand Cmd_AuthEV2NonFirstCommand { get; }
    }

    /// <summary>
    /// Describes both an old key and a new key. Each has its own hardware/software source flags,
    /// number/version pair and diversification flags, so the two keys can come from different
    /// sources.
    /// </summary>
    public interface INTAG413DNAChangeKeyModel
    {
        event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged;
        KeyStoreSwModelContainer KeyStoreModel { get; set; }
        IKeyStoreSWModel SelectedKeyOld { get; set; }
        IKeyStoreSWModel SelectedKeyNew { get; set; }
        List<string> ChangeKeyNumList { get; set; }
        string SelectedChangeKey { get; set; }
        bool? DiversifyAuthenticationChangeKey { get; set; }
        bool? NewKeyDiversification { get; set; }
        bool? OldKeyDiversified { get; set; }
        bool? NewKeyDiversificationOneRound { get; set; }
        bool? OldKeyDiversifiedOneRound { get; set; }
        bool? DiversificationMethodMFP { get; set; }
        /// <summary>
        /// The diversification input is picked from a list of strings.
        /// </summary>
        ObservableCollection<string> DivInputListChangeKey { get; set; }
        string SelectedDivInputChangeKey { get; set; }
        bool? IsMasterKeyChangeKey { get; set; }
        bool? IsChangekeyEnable { get; set; }
        int CurrentKeyType { get; set; }
        bool? HWKeyStoreNew { get; set; }
        bool? SWKeyStoreNew { get; set; }
        bool? HWKeyStoreOld { get; set; }
        bool? SWKeyStoreOld { get; set; }
        KeyValuePair<string, byte> SelectedKeyNumberNew { get; set; }
        KeyValuePair<string, byte> SelectedKeyVersionNew { get; set; }
        KeyValuePair<string, byte> SelectedKeyNumberOld { get; set; }
        KeyValuePair<string, byte> SelectedKeyVersionOld { get; set; }
        ICommand Cmd_NTAG413DNAChangeKeyCommand { get; }
    }

    /// <summary>
    /// File ID is picked from a list. Offset, length and data are strings, and the only command is
    /// a read.
    /// </summary>
    public interface INTAG413DNADataAccessModel
    {
        ObservableCollection<string> DataFileAccessFileID { get; set; }
        string SelectedDataFileAccessFileID { get; set; }
        string DataFileAccessOffset { get; set; }
        string DataFileAccessLength { get; set; }
        string DataFileAccessData { get; set; }
        ICommand Cmd_ReadDataCommand { get; }
    }

    /// <summary>
    /// One AccessOptions list feeds all seven access selections: read, write, read-write, change
    /// and three SDM ones. The Is...Enabled flags are kept apart from the Is...Checked flags, so an
    /// input's enabled state can be held separately from its value.
    /// </summary>
    public interface INTAG413DNAGetChangeFileSettingsModel
    {
        ObservableCollection<string> FileIDList { get; set; }
        string SelectedFileID { get; set; }
        ObservableCollection<string> CommType { get; set; }
        string SelectedCommType { get; set; }
        ObservableCollection<string> AccessOptions { get; set; }
        string SelectedReadAccess { get; set; }
        string SelectedWriteAccess { get; set; }
        string SelectedReadWriteAccess { get; set; }
        string SelectedChangeAccess { get; set; }
        string SelectedSDMMetaReadAccess { get; set; }
        string SelectedSDMFileReadAccess { get; set; }
        string SelectedSDMCtrRetAccess { get; set; }
        /// <summary>
        /// Offsets, MAC input, counter and MAC are strings, leaving parsing and range checks to the
        /// implementer.
        /// </summary>
        string VCUIDOffset { get; set; }
        string SDMMACInput { get; set; }
        string SDMReadCounter { get; set; }
        string SDMMAC { get; set; }
        bool? IsSDMMirroringChecked { get; set; }
        bool? IsVCUIDMirroringChecked { get; set; }
        bool? IsSDMReadCounterChecked { get; set; }
        bool? IsASCIIEncodingModeChecked { get; set; }
        bool? IsVCUIDOffsetEnabled { get; set; }
        bool? IsSDMReadCtrEnabled { get; set; }
        bool? IsSDMMACEnabled { get; set; }
        ICommand Cmd_ChangeFileSettingsCommand { get; }
    }

    /// <summary>
    /// Pairs a file selection with the SDMReadCounter string shown beside it.
    /// </summary>
    public interface INTAG413DNAGetFileCountersModel
    {
        ObservableCollection<string> FileIDList { get; set; }
        string SelectedFileID { get; set; }
        string SDMReadCounter { get; set; }
        ICommand Cmd_GetFileCountersCommand { get; }
    }

    /// <summary>
    /// Key versions are DESFireSecurityData rows, a type from the DESFire module. The selection is
    /// a generic List rather than the IList used by the Ultralight contracts.
    /// </summary>
    public interface INTAG413DNAGetKeyVersionModel
    {
        ObservableCollection<DESFireSecurityData> KeyVersionData { get; set; }
        List<DESFireSecurityData> SelectedKeyVersionData { get; set; }
        ICommand Cmd_GetKeyVerCommand { get; }
    }

    /// <summary>
    /// GetVerData reuses the DESFire module's DESFirePICCData row type.
    /// </summary>
    public interface INTAG413DNAGetVersionModel
    {
        ObservableCollection<DESFirePICCData> GetVerData { get; set; }
        ICommand Cmd_GetVersionCommand { get; }
    }

    /// <summary>
    /// Offset and length are strings, while Noofbytes is an int. The file is chosen from a short
    /// file ID list.
    /// </summary>
    public interface INTAG413DNAISOReadUpdateBinaryModel
    {
        string ISOBinaryFileOffset { get; set; }
        string ISOBinaryFileLength { get; set; }
        ObservableCollection<string> ISOBinaryFileSFid { get; set; }
        string SelectedISOBinaryFileSFid { get; set; }
        string ISOCommandBinaryData { get; set; }
        int Noofbytes { get; set; }
        ICommand Cmd_ISOReadBinaryCommand { get; }
        ICommand Cmd_ISOUpdateBinaryCommand { get; }
    }

    /// <summary>
    /// The select-file mode is spread over several nullable flags rather than one value, so the
    /// implementer decides what happens when more than one is set.
    /// </summary>
    public interface INTAG413DNAISOSelectFileModel
    {
        bool? SelectFileByFID { get; set; }
        bool? SelectFileByEFDF { get; set; }
        bool? SelectFileByDFName { get; set; }
        bool? SelectFileByChildDF { get; set; }
        bool? SelectFileByParentDF { get; set; }
        bool? SelectFileUseISODFHexName { get; set; }
        bool? SelectFileUseISODFName { get; set; }
        ObservableCollection<string> SelectFileFID { get; set; }
        string SelectedSelectFileFID { get; set; }
        string SelectFileDFName { get; set; }
        string SelectFileDFHexName { get; set; }
        bool? ReturnNoFCI { get; set; }
        bool? ExtendedLengthAPDUChkd { get; set; }
        string ISOCommandSelectFileData { get; set; }
        ICommand Cmd_ISOSelectFileCommand { get; }
    }

    /// <summary>
    /// The signature is kept both as display text (ReadSignatureData) and as raw bytes (Signature),
    /// so the bytes are available without reparsing the text.
    /// </summary>
    public interface INTAG413DNAOriginalityCheckModel
    {
        ObservableCollection<string> PublicKeyList { get; set; }
        string PublicKeySelectedValue { get; set; }
        string VerifySigStatus { get; set; }
        string ReadSignatureData { get; set; }
        Visibility SigStatusVis { get; set; }
        byte[] Signature { get; set; }
        ICommand Cmd_ReadSignatureCommand { get; }
        ICommand Cmd_VerifySignatureCommand { get; }
    }

    /// <summary>
    /// Two configuration flags and the one command that applies them.
    /// </summary>
    public interface INTAG413DNASetConfigurationModel
    {
        bool? IsDisableChainedWriting { get; set; }
        bool? IsSecMsgConf { get; set; }
        ICommand Cmd_SetConfigurationCommand { get; }
    }

    /// <summary>
    /// Same members as INTAG413DNAAuthenticationModel, with the same roles for the key source
    /// fields.
    /// </summary>
    public interface INTAG424DNAAuthenticationModel
    {
        event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged;
        KeyStoreSwModelContainer KeyStoreModel { get; set; }
        IKeyStoreSWModel SelectedSwKey { get; set; }
        int CurrentKeyType { get; set; }
        bool? HWKeyStore { get; set; }
        bool? SWKeyStore { get; set; }
        List<string> KeyNumList { get; set; }
        string SelectedKeyNum { get; set; }
        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }
        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }
        bool? pCapsIsEnabled { get; set; }
        ObservableCollection<string> PcdCapsList { get; set; }
        string SelectedPcdCaps { get; set; }
        bool? DiversifyAuthentication { get; set; }
        bool? DiversifyModeDESFire { get; set; }
        bool? DiversifyModeMifarePlus { get; set; }
        bool? DiversifyModeDESFire2K3DesHalf { get; set; }
        bool? DiversifyModeDESFire2K3DesFull { get; set; }
        bool? IsEnableAuthFirstEV2 { get; set; }
        bool? IsEnableAuthNonFirstEV2 { get; set; }
        ICommand Cmd_AuthEV2FirstCommand { get; }
        ICommand Cmd_AuthEV2NonFirstCommand { get; }
    }
}
