/*
 * Holds the options and results for an ISO Select File request sent to a DESFire card, and runs
 * that request through the resolved provider. The UI sets the selection mode and the file ID or DF
 * name through notifying properties and radio-button commands. Cmd_DESISOSelectFileCommand packs
 * those choices into a DesData argument map, shows the returned FCI as hex, and can publish an
 * application-selected event. getCurrentlySelectedAppID pages through the card's DF names with
 * EV2GetDFNames to find the application ID whose FID or DF name matches the current inputs.
 * Serialize and Deserialize save and restore the options, and they must use the same field order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.Menu.Core;
using GALRENIA.Resources;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Represents the ISO Select File frame data and functionality.
    /// </summary>
    public class EV1ISOSelectFileModel : BaseModel, IEV1ISOSelectFileModel
    {
        #region Private fields

        /// <summary>
        /// Resolved in the constructor under the name "Provider". It runs every DESFire command
        /// here and decides whether the select command can execute.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Both service fields are replaced with new ActionService instances on every call to
        /// executeResetL3L4Activations and are not used anywhere else.
        /// </summary>
        private IIsoLayersDao m_desService;
        private IRwdDao m_rwdService;

        /// <summary>
        /// When true, the select request's option byte becomes ISOSelectFileNoFCI; any other value,
        /// including null, sends 0x00.
        /// </summary>
        private bool? m_ReturnNoFCI = false; // ISO DES Select File Option

        // ISO Select File Specify File Selection By
        private bool? m_SelectFileByFID = true;
        /// <summary>
        /// The three selection-mode flags are kept mutually exclusive by
        /// ExecuteRadioButtonSelectFile. ExecuteISOSelectFileCommand checks them in the order FID,
        /// EF/DF, DF name.
        /// </summary>
        private bool? m_SelectFileEFDF = false;
        private bool? m_SelectFileByDFName = false;

        // Select file commands exclusive choice 
        private bool? m_SelectFileFIDEFDF = true;
        /// <summary>
        /// This flag and the next one say whether the DF name is read as hex text or as ASCII text.
        /// ExecuteSelectFileDFCommand keeps them exclusive, and the ASCII flag wins only when it is
        /// exactly true.
        /// </summary>
        private bool? m_SelectFileUseISODFHexName = true;
        private bool? m_SelectFileUseISODFName = false;

        /// <summary>
        /// The file IDs offered for selection, as four-digit hex strings. The chosen entry in
        /// m_SelectedSelectFileFID is used as the FID in every selection mode.
        /// </summary>
        private ObservableCollection<string> m_SelectFileFID;
        private string m_SelectedSelectFileFID;
        private string m_SelectFileDFName;
        private string m_SelectFileDFHexName;

        // Select file options data 
        private string m_ISOCommandSelectFileData;
        private RelayCommand m_ChangeRadioButtonSelectionSelectFile;
        private RelayCommand m_SelectFileDFNameSelectCommand;

        private RelayCommand m_Cmd_ISOSelectFileCommand;

        /// <summary>
        /// Backing store for ISOAppIdEV1. It stays empty until getCurrentlySelectedAppID finds a
        /// matching record, after which it holds "0x" followed by the hex application ID.
        /// </summary>
        public string m_ISOEV1AppId = "";

        #endregion


        /// <summary>
        /// Resolves the provider from the container, then seeds the FID list so that a selected FID
        /// exists before any serialization or command runs.
        /// </summary>
        public EV1ISOSelectFileModel(IUnityContainer container, IEventAggregator eventAggregator) : base("ISO Select File", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");
            m_eventAggregator = eventAggregator;
            // ISO Select File
            m_SelectFileFID = new ObservableCollection<string>();
            // The bound of 0 makes this loop run once, adding only "0000" ((byte)0 formatted as
            // four hex digits).
            for (int index = 0; index <= 0; index++)
            {
                m_SelectFileFID.Add(string.Format("{0:X4}", (byte)index));
            }
            m_SelectedSelectFileFID = m_SelectFileFID.First();
            m_SelectFileDFName = "";
            m_SelectFileDFHexName = "";
        }

        /// <summary>
        /// The module has no default action of its own. The work is done by the bound commands and
        /// by the public methods below.
        /// </summary>
        public override void Execute()
        {
            return;
        }

        #region ISO Options
        /// <summary>
        /// Each option property stores its value and then raises Notify with its own name, so bound
        /// controls refresh. Deserialize depends on this to update the view.
        /// </summary>
        public bool? SelectFileByFID
        {
            get
            {
                return this.m_SelectFileByFID;
            }

            set
            {
                this.m_SelectFileByFID = value;
                Notify("SelectFileByFID");
            }
        }

        public bool? SelectFileEFDF
        {
            get
            {
                return this.m_SelectFileEFDF;
            }

            set
            {
                this.m_SelectFileEFDF = value;
                Notify("SelectFileEFDF");
            }
        }

        public bool? SelectFileByDFName
        {
            get
            {
                return this.m_SelectFileByDFName;
            }

            set
            {
                this.m_SelectFileByDFName = value;
                Notify("SelectFileByDFName");
            }
        }
        public bool? SelectFileFIDEFDF
        {
            get
            {
                return this.m_SelectFileFIDEFDF;
            }

            set
            {
                this.m_SelectFileFIDEFDF = value;
                Notify("SelectFileFIDEFDF");
            }
        }

        public bool? SelectFileUseISODFHexName
        {
            get
            {
                return this.m_SelectFileUseISODFHexName;
            }

            set
            {
                this.m_SelectFileUseISODFHexName = value;
                Notify("SelectFileUseISODFHexName");
            }
        }

        public bool? SelectFileUseISODFName
        {
            get
            {
                return this.m_SelectFileUseISODFName;
            }

            set
            {
                this.m_SelectFileUseISODFName = value;
                Notify("SelectFileUseISODFName");
            }
        }

        public ObservableCollection<string> SelectFileFID
        {
            get
            {
                return this.m_SelectFileFID;
            }

            set
            {
                this.m_SelectFileFID = value;
                Notify("SelectFileFID");
            }
        }

        public string SelectedSelectFileFID
        {
            get
            {
                return this.m_SelectedSelectFileFID;
            }

            set
            {
                this.m_SelectedSelectFileFID = value;
                Notify("SelectedSelectFileFID");
            }
        }

        public string SelectFileDFName
        {
            get
            {
                return this.m_SelectFileDFName;
            }

            set
            {
                this.m_SelectFileDFName = value;
                Notify("SelectFileDFName");
            }
        }

        public string SelectFileDFHexName
        {
            get
            {
                return this.m_SelectFileDFHexName;
            }

            set
            {
                this.m_SelectFileDFHexName = value;
                Notify("SelectFileDFHexName");
            }
        }

        public bool? ReturnNoFCI
        {
            get
            {
                return this.m_ReturnNoFCI;
            }

            set
            {
                this.m_ReturnNoFCI = value;
                Notify("ReturnNoFCI");
            }
        }

        /// <summary>
        /// Receives the FCI bytes returned by a successful select, rendered as a hex string. It is
        /// left unchanged when the card returns no arguments or a failure status.
        /// </summary>
        public string ISOCommandSelectFileData
        {
            get
            {
                return this.m_ISOCommandSelectFileData;
            }

            set
            {
                this.m_ISOCommandSelectFileData = value;
                Notify("ISOCommandSelectFileData");
            }
        }
        #endregion

        #region Save and Restore Options Values
        /// <summary>
        /// Serializes the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formatter">The formatter.</param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // Fields are written in a fixed order of flags, list, selection, names and flags.
            // Deserialize reads them back positionally, so both methods must be changed together.
            // Exceptions are rethrown unchanged.
            try
            {
                // Serialization of the module data.
                formatter.Serialize(stream, this.ReturnNoFCI);
                formatter.Serialize(stream, this.SelectFileByFID);
                formatter.Serialize(stream, this.SelectFileEFDF);
                formatter.Serialize(stream, this.SelectFileByDFName);
                formatter.Serialize(stream, this.SelectFileFID);
                // A null selection is replaced by the last FID in the list, so a string is always
                // written at this position for Deserialize to cast.
                formatter.Serialize(stream, this.SelectedSelectFileFID == null ? this.SelectFileFID.Last() : this.SelectedSelectFileFID);
                formatter.Serialize(stream, this.SelectFileDFName);
                formatter.Serialize(stream, this.SelectFileUseISODFHexName);
                formatter.Serialize(stream, this.SelectFileUseISODFName);
                formatter.Serialize(stream, this.SelectFileDFHexName);
                formatter.Serialize(stream, this.SelectFileFIDEFDF);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deserializes the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formatter">The formatter.</param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            // Each value is read back in exactly the order Serialize wrote it and cast to the
            // expected type. A stream in any other layout fails on a cast or assigns values to the
            // wrong options.
            try
            {
                // Deserialization of the module data.
                this.ReturnNoFCI = (bool?)formatter.Deserialize(stream);
                this.SelectFileByFID = (bool?)formatter.Deserialize(stream);
                this.SelectFileEFDF = (bool?)formatter.Deserialize(stream);
                this.SelectFileByDFName = (bool?)formatter.Deserialize(stream);

                // The whole FID list is replaced, not merged. The selection restored on the next
                // line comes from the same saved state.
                this.SelectFileFID = (ObservableCollection<string>)formatter.Deserialize(stream);
                this.SelectedSelectFileFID = (string)formatter.Deserialize(stream);
                this.SelectFileDFName = (string)formatter.Deserialize(stream);
                this.SelectFileUseISODFHexName = (bool?)formatter.Deserialize(stream);
                this.SelectFileUseISODFName = (bool?)formatter.Deserialize(stream);
                this.SelectFileDFHexName = (string)formatter.Deserialize(stream);
                this.SelectFileFIDEFDF = (bool?)formatter.Deserialize(stream);

            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region SelectFile commands
        /// <summary>
        /// Gets the change radio button selection select file.
        /// </summary>
        /// <value>
        /// The change radio button selection select file.
        /// </value>
        public ICommand ChangeRadioButtonSelectionSelectFile
        {
            // The command is created lazily on first access and cached, so every binding shares
            // one instance.
            get { return this.m_ChangeRadioButtonSelectionSelectFile ?? (this.m_ChangeRadioButtonSelectionSelectFile = new RelayCommand(ExecuteRadioButtonSelectFile)); }
        }

        /// <summary>
        /// Gets the select file DF name select command.
        /// </summary>
        /// <value>
        /// The select file DF name select command.
        /// </value>
        public ICommand SelectFileDFNameSelectCommand
        {
            get { return this.m_SelectFileDFNameSelectCommand ?? (this.m_SelectFileDFNameSelectCommand = new RelayCommand(ExecuteSelectFileDFCommand)); }
        }
        #endregion

        #region CIAO AppID
        /// <summary>
        /// Unlike the option properties, the setter raises no change notification.
        /// </summary>
        public string ISOAppIdEV1
        {
            get
            {
                return m_ISOEV1AppId ;
            }
            set
            {
                m_ISOEV1AppId = value;
            }
        }
    
        /// <summary>
        /// Walks the card's DF name records page by page and sets ISOAppIdEV1 from any record whose
        /// FID or DF name matches the current inputs. The loop continues while the card answers
        /// MoreData, so a match in a later record overwrites an earlier one. If nothing matches,
        /// the previous value remains.
        /// </summary>
        public void getCurrentlySelectedAppID()
        {
            DesData exchangeDataGetDFNames = new DesData();
            // Option 0x00 requests the first page of DF names. Later pages are requested with
            // 0x02, set at the end of each pass.
            byte myOption = 0x00;
            exchangeDataGetDFNames.ArgumentMap.Add("Option", new List<object> { myOption, typeof(byte) });
            DesData DF_Names_Result;
            int i = 0;
            byte ICType = 0x01;
            do
            {
                GlobalCommands.DisableLogCommand.Execute(null, null);
                GlobalCommands.DisableHistoryCommand.Execute(null, null);
                // Logging and history commands are issued before each EV2GetDFNames call. This
                // lookup is a background query, not a user-issued command.
                DF_Names_Result = m_provider.ExecuteDESFireCommand("EV2GetDFNames", exchangeDataGetDFNames);
                // The record is read on Success or MoreData, but only when the card returned a
                // buffer. The loop condition still checks the status afterwards.
                if ((DF_Names_Result.Status == (byte)StatusCode.Success | DF_Names_Result.Status == (byte)StatusCode.MoreData) && DF_Names_Result.ArgumentMap["DFBuffer"][0] != null)
                {
                    byte[] buffer = (byte[])(DF_Names_Result.ArgumentMap["DFBuffer"][0] as byte[]).Clone();
                    // An empty record stops the whole listing at once, including any pages still
                    // to come, and leaves ISOAppIdEV1 unchanged. Logging and history are turned
                    // back on first, as at the end of each pass.
                    if (buffer.Length <= 0)
                    {
                        GlobalCommands.DisableLogCommand.Execute(null, null);
                        GlobalCommands.DisableHistoryCommand.Execute(null, null);
                        return;
                    }
                    // Record layout: bytes 0 to 2 are the application ID, bytes 3 and 4 are the
                    // FID, and the rest is the DF name. For example, an 8-byte buffer gives a
                    // 3-byte app ID, a 2-byte FID and a DF name of 8 − 5 = 3 bytes.
                    byte[] appID = new byte[3];
                    byte[] FID = new byte[2];
                    byte lenght = (byte)buffer.Length;
                    byte[] DFName = new byte[lenght-5];
                    appID[0] = buffer[0];
                    appID[1] = buffer[1];
                    appID[2] = buffer[2];
                    string appid = HexStringConverter.ByteArrayToString2(appID, MaskType.Hex);
                    FID[0] = buffer[3];
                    FID[1] = buffer[4];
                    string Fid = HexStringConverter.ByteArrayToString2(FID, MaskType.Hex);
                    for (int j = 0; j < lenght - 5; j++)
                    {
                        DFName[j] = buffer[j + 5];
                    }
                    string DfHex = HexStringConverter.ByteArrayToString2(DFName, MaskType.Hex);

                    string ICTypeString = HexStringConverter.ByteToString(ICType, MaskType.Decimal);
                    byte[] TmpByteArray = HexStringConverter.StringToByteArray(SelectFileDFName, MaskType.Ascii);
                    // Matches are tried in this order: the selected FID, then the ASCII DF name
                    // converted to hex, then the hex DF name text. The name checks are skipped
                    // when their input is blank, so an empty name never matches an empty DF name.
                    if (Fid.Equals(SelectedSelectFileFID))
                    {
                        ISOAppIdEV1 = "0x" + appid;
                    }
                    else if (!string.IsNullOrWhiteSpace(HexStringConverter.ByteArrayToString2(TmpByteArray, MaskType.Hex)) && DfHex.Equals(HexStringConverter.ByteArrayToString2(TmpByteArray, MaskType.Hex)))
                    {
                        ISOAppIdEV1 = "0x" + appid;
                    }
                    else if (!string.IsNullOrWhiteSpace(SelectFileDFHexName) && DfHex.Equals(SelectFileDFHexName))
                    {
                        ISOAppIdEV1 = "0x" + appid;
                    }
                }
                // The Option entry is removed before being re-added because the argument map
                // cannot hold the key twice. From this point on the request asks for the next
                // page.
                exchangeDataGetDFNames.ArgumentMap.Remove("Option");
                myOption = 0x02;
                exchangeDataGetDFNames.ArgumentMap.Add("Option", new List<object> { myOption, typeof(byte) });
                ++i;
                ++ICType;
                GlobalCommands.DisableLogCommand.Execute(null, null);
                GlobalCommands.DisableHistoryCommand.Execute(null, null);
            } while (DF_Names_Result.Status == (byte)StatusCode.MoreData);
        }
        #endregion
        #region ISO Layer 3 and ISO Layer 4|
        /// <summary>
        /// Resets the RF field, then reactivates the card at ISO layer 3 and finally at layer 4
        /// through the registered "ISO14443A Layer 4" model. Layer 4 activation needs the card
        /// activated at layer 3 first.
        /// </summary>
        public void executeResetL3L4Activations()
        {
            RwdData exchangeDataReset = new RwdData();
            IsoLayersData exchangeDataISOActivateIdle = new IsoLayersData();
            // New service objects are created on each call, and they overwrite the previous field
            // values.
            m_rwdService = new ActionService.ActionService();
            m_desService = new ActionService.ActionService();
            m_rwdService.RFReset(exchangeDataReset);
            m_desService.ActivateIdle(exchangeDataISOActivateIdle);
            // The layer-4 model is resolved by name from the container on each call rather than
            // being cached.
            IISO14443AL4Model m_ISO14443AL4Handler = m_container.Resolve<IISO14443AL4Model>("ISO14443A Layer 4");
            m_ISO14443AL4Handler.ActivateCardCommand.Execute(null);
        }
        #endregion

        /// <summary>
        /// Executes the radio button select file.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void ExecuteRadioButtonSelectFile(object arg)
        {
            // The mode change is queued on the model's dispatcher, so the flags are updated on the
            // UI thread after the current call returns.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)(() =>
                {
                    // The argument must be a string. A null argument falls through to the default
                    // branch, and any other non-string type throws on the cast.
                    switch ((string)arg)
                    {
                        case "FID":
                            this.SelectFileByFID = true;
                            this.SelectFileEFDF = false;
                            this.SelectFileByDFName = false;
                            this.SelectFileFIDEFDF = true;
                            break;

                        // EF/DF mode still counts as an FID-style selection, so SelectFileFIDEFDF
                        // stays true, as it does in FID mode.
                        case "EF_DF":
                            this.SelectFileByFID = false;
                            this.SelectFileEFDF = true;
                            this.SelectFileByDFName = false;
                            this.SelectFileFIDEFDF = true;
                            break;

                        // Only DF name mode clears SelectFileFIDEFDF, switching the view to
                        // DF-name entry.
                        case "DFNAME":
                            this.SelectFileByFID = false;
                            this.SelectFileEFDF = false;
                            this.SelectFileByDFName = true;
                            this.SelectFileFIDEFDF = false;
                            break;

                        // Any unrecognised text resets to FID mode, matching the initial field
                        // values.
                        default:
                            this.SelectFileByFID = true;
                            this.SelectFileEFDF = false;
                            this.SelectFileByDFName = false;
                            this.SelectFileFIDEFDF = true;
                            break;
                    }
                }));
        }
          /// <summary>
        /// Executes the select file DF command.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void ExecuteSelectFileDFCommand(object arg)
        {
            // This runs on the dispatcher, like the radio-button handler.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)(() =>
                {
                    // Any argument other than "DFHEX" or "DFSTR" leaves both flags unchanged.
                    switch ((string)arg)
                    {
                        case "DFHEX":
                            this.SelectFileUseISODFHexName = true;
                            this.SelectFileUseISODFName = false;
                            break;

                        case "DFSTR":
                            this.SelectFileUseISODFName = true;
                            this.SelectFileUseISODFHexName = false;
                            break;
                    }
                }));
        }

        #region Desfire ISo Select File
        public ICommand Cmd_DESISOSelectFileCommand
        {
            get
            {
                // The command is cached after first use. It is enabled only while the provider
                // reports that a DESFire command can run.
                return this.m_Cmd_ISOSelectFileCommand ?? (this.m_Cmd_ISOSelectFileCommand = new RelayCommand(ExecuteISOSelectFileCommand, CanExecuteCommand));
            }
        }

        private bool CanExecuteCommand(object arg)
        {
            return (m_provider.CanExecuteDESFireCommand());
        }

        /// <summary>
        /// Executes the ISO select file command.
        /// </summary>
        /// <param name="arg">The <see cref="System.Object" /> instance containing the event data.</param>
        private void ExecuteISOSelectFileCommand(object arg)
        {

            // The toolbar model is resolved on the calling thread. The dispatched work reads it
            // later to decide whether to publish the selection event.
            DESFireToolBarModel m_provider_DESFire_ToolBar = m_container.Resolve<DESFireToolBarModel>();

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)(() =>
                {
                    DesData exchangeData = new DesData();

                    byte option = 0x00;
                    byte selector = 0x00;
                    byte[] FID = null;
                    byte[] dfName = null;
                    byte dfNameLength = 0x00;

                    // `== true` treats a null bool? as false, here and in the mode checks below.
                    if (this.ReturnNoFCI == true)
                    {
                        option = (byte)ISO_Options.ISOSelectFileNoFCI;
                    }

                    // If no mode flag is true, the selector stays 0x00 while the FID and DF name
                    // stay null, and the request is still sent.
                    if (this.SelectFileByFID == true)
                    {
                        selector = (byte)ISO_Selector.ISOSelectFileByFID;
                    }
                    else if (this.SelectFileEFDF == true)
                    {
                        selector = (byte)ISO_Selector.ISOSelectFileFileEFDF;
                    }
                    else if (this.SelectFileByDFName == true)
                    {
                        selector = (byte)ISO_Selector.ISOSelectFileByDFName;
                    }

                    // In FID and EF/DF modes only the FID is filled. The DF name stays null, and
                    // its length stays 0.
                    if (this.SelectFileByFID == true || this.SelectFileEFDF == true)
                    {
                        FID = HexStringConverter.StringToByteArray(this.SelectedSelectFileFID, MaskType.Hex);
                    }
                    else if (this.SelectFileByDFName == true)
                    {
                        // DF name mode also sends the selected FID, alongside the name bytes.
                        FID = HexStringConverter.StringToByteArray(this.SelectedSelectFileFID, MaskType.Hex);
                        if (this.SelectFileUseISODFName == true)
                        {
                            dfName = HexStringConverter.StringToByteArray(this.SelectFileDFName, MaskType.Ascii);
                        }
                        else
                        {
                            dfName = HexStringConverter.StringToByteArray(this.SelectFileDFHexName, MaskType.Hex);
                        }

                        // The length is the byte count after conversion. For example, an ASCII
                        // name "AB" gives 2, and hex text "D2760000850101" gives 7.
                        dfNameLength = (byte)dfName.Length; // Bytearray Length
                    }

                    // All five keys are added on every call, including the null FID and DFName
                    // entries, each paired with its declared type for the provider.
                    exchangeData.ArgumentMap.Add("Option",
                        new List<object> { option, typeof(byte) });
                    exchangeData.ArgumentMap.Add("Selector",
                        new List<object> { selector, typeof(byte) });
                    exchangeData.ArgumentMap.Add("FID",
                        new List<object> { FID, typeof(byte[]) });
                    exchangeData.ArgumentMap.Add("DFName",
                        new List<object> { dfName, typeof(byte[]) });
                    exchangeData.ArgumentMap.Add("DFNameLength",
                        new List<object> { dfNameLength, typeof(byte) });

                    // The provider runs the command synchronously inside the dispatched work, so
                    // the UI thread waits for the card's reply.
                    DesData result = m_provider.ExecuteDESFireCommand("ISOSelectFile", exchangeData);

                    // The FCI is read only when the call succeeded and returned arguments. A
                    // success with an empty map keeps the previous ISOCommandSelectFileData.
                    if (result.Status == (byte)StatusCode.Success && result.ArgumentMap.Count > 0)
                    {
                        byte[] buffer = (byte[])(result.ArgumentMap["FCI"][0] as byte[]).Clone();
                        string tmpstring = HexStringConverter.ByteArrayToString2(buffer, MaskType.Hex);
                        // Substring(0) returns the same text, so the whole hex string is stored.
                        tmpstring = tmpstring.Substring(0);
                        this.ISOCommandSelectFileData = tmpstring;

                    }
                  
                    if (result.Status == (byte)StatusCode.Success)
                    {

                        // The event is published after a DF-name select, or after an FID select
                        // when the toolbar shows no selected application. An EF/DF select never
                        // publishes it. The payload is a new, empty object.
                        if ((selector == ((byte)ISO_Selector.ISOSelectFileByFID) && (m_provider_DESFire_ToolBar.SelAppSelectedtxt == null || m_provider_DESFire_ToolBar.SelAppSelectedtxt == "")) || (selector == ((byte)ISO_Selector.ISOSelectFileByDFName)))
                        {
                            m_eventAggregator.GetEvent<GetISOAppSelectedEventEv1>().Publish(new object());
                        }

                    }
                }));

            
        }

        #endregion
    }
}
