/*
 * Declares the contracts that the MFP command panels and the reader link are built on. Each panel
 * interface pairs settable properties, such as text fields, nullable Booleans and key selections,
 * with get-only ICommand properties that start the operation. IProvider is the reader side: a
 * command is sent by name, with or without an MfpData payload, and the reply comes back as
 * MfpData. IMfpCommand and IMfpProductName give each document panel a command name and a product
 * label, as SL3EV1 does.
 */
using System;
using System.Windows.Input;
using ActionService;
using System.Collections.ObjectModel;
using GALRENIA.Modules.KeyStore;
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleMfp {
    // This file las all interfaces in alphabetical order to make the commands either
    // iPayment or MFP.

    #region Interface IActionListener
    // Subject pattern implementation
    public interface IActionListener {
        /// <summary>
        /// The (sender, EventArgs) pair has the shape of a .NET event handler, so one call passes
        /// both the notifying object and its event data.
        /// </summary>
        void Update(Object sender, EventArgs e);
    }
    #endregion

    #region Interface ICalculateTMVModel
    /// <summary>
    /// Inputs and results are all held as text, so any conversion to bytes happens in the
    /// implementing model. IsDivChkd is nullable, so it can hold an unset state besides true and
    /// false.
    /// </summary>
    public interface ICalculateTMVModel {
        string TMIValue { get; set; }
        string DataFilDiversificationVal { get; set; }
        string TMACCounterUti { get; set; }
        string TMACInput { get; set; }
        String UIDValue { get; set; }
        String TMVValue { get; set; }
        Boolean? IsDivChkd { get; set; }

        KeyStoreSwModelContainer KeyStoreModel { get; set; }
        /// <summary>
        /// SelectedKey is typed as IKeyStoreSWModel, the entry chosen from the KeyStoreModel
        /// container; IChangeKeyEV1Model repeats the same pair.
        /// </summary>
        IKeyStoreSWModel SelectedKey { get; set; }

        ICommand Cmd_DESGetTMICommand { get; }
        ICommand Cmd_DESCalculateTMVCommand { get; }


    }
    #endregion

    #region Interface IChangeKeyEV1Model
    public interface IChangeKeyEV1Model {

        #region Selectioned MifareData block from Selector
        /// <summary>
        /// Contains a list with the selected Mifare data block
        /// </summary>
        List<String> MifareBlockList { get; set; }
        /// <summary>
        /// SelectedMifareBlock is a String, the element type of MifareBlockList.
        /// </summary>
        String SelectedMifareBlock { get; set; }
        #endregion

        #region Key layer Block
        KeyStoreSwModelContainer KeyStoreModel { get; set; }
        IKeyStoreSWModel SelectedKey { get; set; }
        #endregion

        #region Diversifiy authentication block
        Boolean? DiversifyAuthentication { get; set; }
        /// <summary>
        /// DivInputList is an ObservableCollection, so adding or removing entries raises
        /// CollectionChanged for bindings. Changes to the contents of the plain List in
        /// MifareBlockList raise no such notification.
        /// </summary>
        ObservableCollection<String> DivInputList { get; set; }
        String SelectedDivInput { get; set; }
        #endregion

        #region MAC and encryption block
        Boolean? MAConResponse { get; set; }
        Boolean? Encryption { get; set; }
        #endregion

        #region Method Calls
        ICommand Cmd_ChangeKey { get; }
        #endregion
    }
    #endregion

    #region Interface ICheckSecurityLevelModel
    /// <summary>
    /// Its member list matches IEV1CheckSecurityLevelModel exactly, so one class can satisfy both
    /// interfaces with a single set of members.
    /// </summary>
    public interface ICheckSecurityLevelModel {

        #region Method Calls
        ICommand Cmd_SecurityLevelCheck { get; }
        #endregion

        #region Security level reader status
        /// <summary>
        /// Each of the five levels, SL0 to SL4, has a Set flag for its checked state and an Enable
        /// flag for whether it can be chosen. Both are nullable.
        /// </summary>
        bool? SL0RadioSet { get; set; }
        bool? SL0RadioEnable { get; set; }
        bool? SL1RadioSet { get; set; }
        bool? SL1RadioEnable { get; set; }
        bool? SL2RadioSet { get; set; }
        bool? SL2RadioEnable { get; set; }
        bool? SL3RadioSet { get; set; }
        bool? SL3RadioEnable { get; set; }
        bool? SL4RadioSet { get; set; }
        bool? SL4RadioEnable { get; set; }
        #endregion

    }
    #endregion

    #region Interface IDecryptReaderIdModel
    /// <summary>
    /// Interface for DecryptReaderId View Model.
    /// </summary>
    public interface IDecryptReaderIdModel {
        /// <summary>
        /// This command starts with a lowercase "cmd_", unlike the "Cmd_" prefix used elsewhere.
        /// XAML binding paths are case-sensitive, so bindings must use this exact spelling.
        /// </summary>
        ICommand cmd_DecryptReaderId { get; }
        bool? IsDiversificationChecked { get; set; }
        string DiversificationText { get; set; }
        string TmacCounter { get; set; }
        string EncRmacReaderId { get; set; }
        string UidText { get; set; }
        string LastTranId { get; set; }
    }
    #endregion

    #region Interface IEV1CheckSecurityLevelModel
    public interface IEV1CheckSecurityLevelModel {

        #region Method Calls
        ICommand Cmd_SecurityLevelCheck { get; }
        #endregion

        #region Security level reader status

        bool? SL0RadioSet { get; set; }
        bool? SL0RadioEnable { get; set; }
        bool? SL1RadioSet { get; set; }
        bool? SL1RadioEnable { get; set; }
        bool? SL2RadioSet { get; set; }
        bool? SL2RadioEnable { get; set; }
        bool? SL3RadioSet { get; set; }
        bool? SL3RadioEnable { get; set; }
        bool? SL4RadioSet { get; set; }
        bool? SL4RadioEnable { get; set; }
        #endregion
        
    }
    #endregion

    #region Interface IEV1SetConfModel
    /// <summary>
    /// Get and Set each have their own option list, selected option and value string, so choosing
    /// an option for one direction leaves the other unchanged.
    /// </summary>
    public interface IEV1SetConfModel {
        
        ICommand Cmd_GetConfigCommand { get; }
        ICommand Cmd_SetConfigCommand { get; }

        ObservableCollection<String> SetConfigOption { get; set; }
        String SelectedSetConfigOption { get; set; }
        ObservableCollection<String> GetConfigOption { get; set; }
        String SelectedGetConfigOption { get; set; }

        String GetConfigVal { get; set; }
        String SetConfigVal { get; set; }

    }
    #endregion

    #region Interface IGetVersionEV1Model
    public interface IGetVersionEV1Model {
        /// <summary>
        /// TxtVersionInfo has a setter, so the version result is written back into it as text.
        /// </summary>
        String TxtVersionInfo { get; set; }
        ICommand Cmd_GetVersion { get; }

    }
    #endregion

    #region Interface IMFPCommand
    /// <summary>
    /// SL3EV1 implements this with a fixed CommandName and an auto-property for LastActivationTime,
    /// so that value is whatever a caller last assigned.
    /// </summary>
    public interface IMfpCommand {
        String CommandName { get; }
        DateTime LastActivationTime { get; set; }
    }
    #endregion


    #region Interface IMfpCommandTreeViewModel
    //main interface for the treeview and the documents control
    //the documentsControl uses the FirstCommand
    //for the TreeView all children are used
    //therefore this interface is used as a binding for the controls
    public interface IMfpCommandTreeViewModel {
        /// <summary>
        /// ReadOnlyCollection lets bindings read the commands but not add or remove any through
        /// this property.
        /// </summary>
        ReadOnlyCollection<MfpCommandViewModel> FirstCommand { get; }
        ICommand SearchCommand { get; }
        String SearchText { get; set; }

    }
    #endregion

    #region Interface IMFPMenuModel
    public interface IMfpMenuModel {

        Int32 NumberOfDocuments { get; set; }
        Boolean CommandSelectionEnabled { get; set; }
        Boolean LoggingEnabled { get; set; }
        Boolean HistoryEnabled { get; set; }

        Boolean KeyStoreEnabled { get; set; }

        Boolean LoadKeyFile { get; set; }
        Boolean SaveKeyFile { get; set; }


        /// <summary>
        /// The Switch flags are separate from the matching Enabled flags and commands, so each pair
        /// can be set independently.
        /// </summary>
        Boolean CommandSelectionSwitch { get; set; }
        Boolean HistorySwitch { get; set; }
        Boolean LogSwitch { get; set; }

        /// <summary>
        /// There is only a getter, so the collection instance is fixed by the implementer. Its
        /// contents can still change and notify bindings through ObservableCollection.
        /// </summary>
        ObservableCollection<MfpMenuModel.RecentFileModel> RecentFiles { get; }

        ICommand CloseAllDocumentsCommand { get; }
        ICommand CommandSelectionEnabledCommand { get; }
        ICommand HistoryEnabledCommand { get; }
        ICommand KeyStoreCommand { get; }
        ICommand LoadKeyFileCommand { get; }
        ICommand SaveKeyFileCommand { get; }
        ICommand LogEnabledCommand { get; }
    }
    #endregion

    #region Interface IMFPProductName
    public interface IMfpProductName {
        /// <summary>
        /// SL3EV1 returns a constant label here.
        /// </summary>
        String ProductName { get; }
    }
    #endregion

    #region Interface IMFPToolBarModel
    public interface IMfpToolBarModel {
        ICommand ResetCommand { get; }
        ICommand FieldOffCommand { get; }
        ICommand FieldOnCommand { get; }
        ICommand ActivateIdleCommand { get; }
        ICommand ActivateCardCommand { get; }
        ICommand RATSPPSCommand { get; }
        /// <summary>
        /// SelUIDtxt is the only non-command member of the toolbar contract: a settable string.
        /// </summary>
        String SelUIDtxt { get; set; }
    }
    #endregion

    #region Interface IProvider
    public interface IProvider {
        /// <summary>
        /// The MFP path and the PC/SC path have separate readiness checks, so a caller tests the
        /// one that matches the command it is about to send.
        /// </summary>
        Boolean CanExecuteMfpCommand();
        Boolean CanExecuteMfpPCSCCommand();
        /// <summary>
        /// The UID is held as raw bytes, unlike the string UID fields in the panel models.
        /// </summary>
        Byte[] SelectedUid { get; set; }

        /// <summary>
        /// Send command without data to reader
        /// </summary>
        MfpData ExecuteMfpCommand(String commandName);

        /// <summary>
        /// Send command with data to reader
        /// </summary>
        MfpData ExecuteMfpCommand(String commandName, MfpData sendData);
    }
    #endregion
}
