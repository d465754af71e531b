/*
 * Builds requests for the SAM_CombinedReadMfp and SAM_CombinedWriteMfp SAM commands from user
 * choices and sends them through a provider resolved from the Unity container. A dictionary of
 * labelled byte templates feeds a list of application-data strings: picking a template renders its
 * bytes as a string, puts it in that list and selects it. Three nullable flags choose whether the
 * SAM handles the MFP command, the response or both. The two execute handlers queue work on the
 * dispatcher that reads those flags and the selected data string at run time, converts the string
 * back to bytes and passes both to the provider. Serialize and Deserialize persist the flags, the
 * data list, the selection and the mask in one fixed order.
 */
namespace GALRENIA.Modules.ModuleSam
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Windows.Input;
    using ActionService;
    using Microsoft.Practices.Unity;
    using static BraviNor.Hal.SamAV2;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Resources;

    /// <summary>
    /// View model for the MFP combined read/write page; the base class receives the page title and
    /// the container.
    /// </summary>
    public class DataProcessingMFPModel : BaseModel, IDataProcessingMFPModel
    {
        /// <summary>
        /// SAM provider used both to decide whether the two SAM commands are enabled and to run
        /// them.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept from the constructor; only read there in the code shown.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Maps a display label to the command bytes that selecting it copies into the application
        /// data; the key order is the insertion order below.
        /// </summary>
        private Dictionary<string, byte[]> m_CmdTemplateList;
        /// <summary>
        /// Set by the constructor through the field, so the first template's bytes are not copied
        /// into the data list at start-up; only later selections through the property do that.
        /// </summary>
        private KeyValuePair<string, byte[]> m_SelectedCmdTemplate;
        /// <summary>
        /// History of data strings the user can pick from; the newest template selection goes to
        /// the front.
        /// </summary>
        private ObservableCollection<string> m_AppDataList;
        private string m_SelectedAppData;
        private RelayCommand m_Cmd_SAM_CombinedReadMfpCommand;
        private RelayCommand m_Cmd_SAM_CombinedWriteMfpCommand;
        private RelayCommand m_ChangeRadioButtonSelectionCommand;
        /// <summary>
        /// Exactly one of the three flags is meant to be true; the defaults pick MFPCommand.
        /// </summary>
        private Boolean? m_MFPCommand= true;
        private Boolean? m_MFPResponse=false;
        private Boolean? m_MFPCommandAndResponse = false;


        /// <summary>
        /// Resolves the provider registered under the name "SAMProvider", so that registration must
        /// exist before this model is built.
        /// </summary>
        public DataProcessingMFPModel(IUnityContainer container) : base("Data Processing MFP", container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("SAMProvider");

            // Each value is the byte template for its label; the label text carries the command
            // layout and lengths and is shown as is.
            m_CmdTemplateList = new Dictionary<string, byte[]>();
            m_CmdTemplateList.Add("Read(BNr[2],Ext[1]) [CmdLen: 4 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0x30, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read MACed(BNr[2],Ext[1]) [CmdLen: 4 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0x31, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read Plain(BNr[2],Ext[1]) [CmdLen: 4 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0x32, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read Plain MACed(BNr[2],Ext[1]) [CmdLen: 4 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0x33, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read UnMACed(BNr[2],Ext[1]) [CmdLen: 4 bytes]", new byte[] { 0x34, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read UnMACed, Resp MACed(BNr[2],Ext[1]) [CmdLen: 4 bytes]", new byte[] { 0x35, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read Plain UnMACed(BNr[2],Ext[1]) [CmdLen: 4 bytes]", new byte[] { 0x36, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read Plain UnMACed, Resp MACed(BNr[2],Ext[1]) [CmdLen: 4 bytes]", new byte[] { 0x37, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Write(BNr[2],E(Ke,Data)[16/32/48]) [CmdLen: 19/35/51 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xA0, 0x00, 0x00, 0x00, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Write MACed(BNr[2],E(Ke,Data)[16/32/48]) [CmdLen: 19/35/51 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xA1, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Write Plain(BNr[2],E(Ke,Data)[16/32/48]) [CmdLen: 19/35/51 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xA2, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Write Plain MACed(BNr[2],E(Ke,Data)[16/32/48]) [CmdLen: 19/35/51 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xA3, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Increment(SourceBNr[2],E(Ke,Data)[16]) [CmdLen: 19 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB0, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Increment MACed(SourceBNr[2],E(Ke,Data)[16]) [CmdLen: 19 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB1, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Decrement(SourceBNr[2],E(Ke,Data)[16]) [CmdLen: 19 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB2, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Decrement MACed(SourceBNr[2],E(Ke,Data)[16]) [CmdLen: 19 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB3, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Transfer(DestBNr[2]) [CmdLen: 3 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB4, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 });
            m_CmdTemplateList.Add("Transfer MACed(DestBNr[2]) [CmdLen: 3 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB5, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 });
            m_CmdTemplateList.Add("IncrementTransfer(SourceBNr[2],DestBNr[2],E(Ke,Data)[16]) [CmdLen: 21 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB6, 0x00, 0x00, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("IncrementTransfer MACed(SourceBNr[2],DestBNr[2],E(Ke,Data)[16]) [CmdLen: 21 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB7, 0x00, 0x00, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("DecrementTransfer(SourceBNr[2],DestBNr[2],E(Ke,Data)[16]) [CmdLen: 21 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB8, 0x00, 0x00, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("DecrementTransfer MACed(SourceBNr[2],DestBNr[2],E(Ke,Data)[16]) [CmdLen: 21 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB9, 0x00, 0x00, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            // Uses the first inserted entry as the default selection.
            m_SelectedCmdTemplate = this.m_CmdTemplateList.First();
            
            // Hex must be set before any template selection, because both the byte-to-string and
            // the string-to-byte conversions use this mask.
            this.ApplicationDataMask = MaskType.Hex;
            // Seeds one all-zero entry of 32 hex digits, that is 16 bytes, so that SelectedAppData
            // is never null at start.
            this.m_AppDataList = new ObservableCollection<string>()
                {
                    "0x00000000000000000000000000000000"
                };
            m_SelectedAppData = m_AppDataList.First();
        }


        /// <summary>
        /// Read when a command runs; set through this setter during Deserialize or by bindings, and
        /// written through its backing field by the radio-button handler.
        /// </summary>
        public Boolean? MFPCommand
        {
            get
            {
                return this.m_MFPCommand;
            }

            set
            {
                this.m_MFPCommand = value;
                this.Notify("MFPCommand");
            }
        }

        public Boolean? MFPResponse
        {
            get
            {
                return this.m_MFPResponse;
            }

            set
            {
                this.m_MFPResponse = value;
                this.Notify("MFPResponse");
            }
        }

        public Boolean? MFPCommandAndResponse
        {
            get
            {
                return this.m_MFPCommandAndResponse;
            }

            set
            {
                this.m_MFPCommandAndResponse = value;
                this.Notify("MFPCommandAndResponse");
            }
        }


        /// <summary>
        /// Replacing the dictionary does not change SelectedCmdTemplate.
        /// </summary>
        public Dictionary<string, byte[]> CmdTemplateList
        {
            get
            {
                return this.m_CmdTemplateList;
            }

            set
            {
                this.m_CmdTemplateList = value;
                this.Notify("CmdTemplateList");
            }
        }


        /// <summary>
        /// The setter also pushes the template bytes into the application data, so choosing a
        /// template changes what the next read or write sends.
        /// </summary>
        public KeyValuePair<string, byte[]> SelectedCmdTemplate
        {
            get
            {
                return this.m_SelectedCmdTemplate;
            }

            set
            {
                // The field is assigned first because the conversion below reads
                // m_SelectedCmdTemplate.Value.
                this.m_SelectedCmdTemplate = value;

                //Update ApplicationData -- START
                string newAppData = m_SelectedCmdTemplate.Value.ByteArrayToString(this.ApplicationDataMask);
                // Duplicates are skipped: choosing the same template twice keeps a single list
                // entry and only reselects it.
                if (!m_AppDataList.Contains(newAppData))
                    m_AppDataList.Insert(0, newAppData);

                // Assigned through the property so SelectedAppData raises its own notification
                // before SelectedCmdTemplate does.
                this.SelectedAppData = newAppData;
                //Update ApplicationData -- END

                this.Notify("SelectedCmdTemplate");
            }
        }



        /// <summary>
        /// Replaced during Deserialize; later template selections insert into whatever collection
        /// is current.
        /// </summary>
        public ObservableCollection<string> AppDataList
        {
            get
            {
                return this.m_AppDataList;
            }

            set
            {
                this.m_AppDataList = value;
                this.Notify("AppDataList");
            }
        }


        /// <summary>
        /// Holds the string form of the data; it is only parsed into bytes when a command executes,
        /// using ApplicationDataMask.
        /// </summary>
        public string SelectedAppData
        {
            get
            {
                return this.m_SelectedAppData;
            }

            set
            {
                this.m_SelectedAppData = value;
                this.Notify("SelectedAppData");
            }
        }


        /// <summary>
        /// Raises no notification, so changing it does not reformat strings already in AppDataList.
        /// </summary>
        public MaskType ApplicationDataMask { get; set; }

        /// <summary>
        /// Created on first access and cached; its CanExecute asks the provider whether SAM AV1/AV2
        /// commands may run.
        /// </summary>
        public ICommand Cmd_SAM_CombinedReadMfpCommand
        {
            get
            {
                return this.m_Cmd_SAM_CombinedReadMfpCommand 
                    ?? (this.m_Cmd_SAM_CombinedReadMfpCommand = new RelayCommand(this.ExecuteCmd_SAM_CombinedReadMfpCommand, this.CanExecuteCommand));
            }
        }

        public ICommand Cmd_SAM_CombinedWriteMfpCommand
        {
            get
            {
                return this.m_Cmd_SAM_CombinedWriteMfpCommand
                    ?? (this.m_Cmd_SAM_CombinedWriteMfpCommand = new RelayCommand(this.ExecuteCmd_SAM_CombinedWriteMfpCommand, this.CanExecuteCommand));
            }
        }

        /// <summary>
        /// Takes the radio-button name as its parameter and has no CanExecute check.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand
                   ?? (m_ChangeRadioButtonSelectionCommand = new RelayCommand(ExecuteRadioButtonCommand));
            }
        }

        /// <summary>
        /// The base Execute is overridden with no action; work happens only through the commands.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Must read the six values in the same order and with the same types that Serialize writes
        /// them; any cast that does not match throws and the exception propagates to the caller.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            // Method to Deserialize the Object.
            try
            {
                // Each assignment goes through a property setter, so bound controls are notified
                // as values load.
                this.MFPCommand = (Boolean?)formatter.Deserialize(stream);
                this.MFPResponse = (Boolean?)formatter.Deserialize(stream);
                this.MFPCommandAndResponse = (Boolean?)formatter.Deserialize(stream);

                // The list is loaded before the selection; CmdTemplateList and SelectedCmdTemplate
                // are not stored and keep their current values.
                this.AppDataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                this.SelectedAppData = (String)formatter.Deserialize(stream);
                this.ApplicationDataMask = (MaskType)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the three flags, then the data list, the selected string and the mask;
        /// Deserialize depends on this exact sequence.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // Method to serialize the object
            try
            {
                formatter.Serialize(stream, this.MFPCommand);
                formatter.Serialize(stream, this.MFPResponse);
                formatter.Serialize(stream, this.MFPCommandAndResponse);

                formatter.Serialize(stream, this.AppDataList);
                formatter.Serialize(stream, this.SelectedAppData);
                formatter.Serialize(stream, this.ApplicationDataMask);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Shared by both SAM commands, so they are enabled or disabled together.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return this.m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// Builds the option and data arguments for the combined read and hands them to the
        /// provider.
        /// </summary>
        private void ExecuteCmd_SAM_CombinedReadMfpCommand(object arg)
        {
            // The work is queued at Normal priority and runs later on the dispatcher thread, so
            // the flags and data string are read when it runs, not when the user clicked.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //CombinedReadWriteMfp_Option --Start
                CombinedReadWriteMfp_Option commandOption=new CombinedReadWriteMfp_Option();
                // Starts from MFPCommand and lets later true flags override it; a null flag counts
                // as not true.
                commandOption.commandResponse = CombinedReadWriteMfp_Option.CmdResp.MFPCommand;
                if (this.MFPResponse == true)
                    commandOption.commandResponse = CombinedReadWriteMfp_Option.CmdResp.MFPResponse;
                // Checked last, so it wins: with MFPResponse and MFPCommandAndResponse both true,
                // CommandAndResponse is sent.
                if (this.MFPCommandAndResponse == true)
                    commandOption.commandResponse = CombinedReadWriteMfp_Option.CmdResp.CommandAndResponse;
                // All three buffer flags are cleared, so every request goes out as a single
                // unbuffered call.
                commandOption.setBufferCont = false;
                commandOption.setBufferFirst = false;
                commandOption.setBufferLast = false;
                //CombinedReadWriteMfp_Option --End

                byte[] applicationData = this.SelectedAppData.StringToByteArray(this.ApplicationDataMask);

                // Each argument is stored under a fixed key as a two-item list holding the value
                // and its type.
                SamData option = new SamData();
                option.ArgumentMap.Add("Option", new List<object>{commandOption, typeof(CombinedReadWriteMfp_Option)});
                option.ArgumentMap.Add("Data", new List<object> { applicationData, typeof(Byte[]) });

                // The command is chosen by name; a null result is possible and is skipped.
                SamData ret = this.m_provider.ExecuteSamCommand("SAM_CombinedReadMfp", option);

                if (ret != null)
                {
                    var status = ret.Status;
                }
            }));
        }



        /// <summary>
        /// Builds the same option and data arguments as the read handler, but runs
        /// SAM_CombinedWriteMfp.
        /// </summary>
        private void ExecuteCmd_SAM_CombinedWriteMfpCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //CombinedReadWriteMfp_Option --Start
                CombinedReadWriteMfp_Option commandOption = new CombinedReadWriteMfp_Option();
                // Same selection rule as for reads: a true MFPCommandAndResponse beats a true
                // MFPResponse, which beats the default.
                commandOption.commandResponse = CombinedReadWriteMfp_Option.CmdResp.MFPCommand;
                if (this.MFPResponse == true)
                    commandOption.commandResponse = CombinedReadWriteMfp_Option.CmdResp.MFPResponse;
                if (this.MFPCommandAndResponse == true)
                    commandOption.commandResponse = CombinedReadWriteMfp_Option.CmdResp.CommandAndResponse;
                commandOption.setBufferCont = false;
                commandOption.setBufferFirst = false;
                commandOption.setBufferLast = false;
                //CombinedReadWriteMfp_Option --End

                byte[] applicationData = this.SelectedAppData.StringToByteArray(this.ApplicationDataMask);

                SamData option = new SamData();
                option.ArgumentMap.Add("Option", new List<object> { commandOption, typeof(CombinedReadWriteMfp_Option) });
                option.ArgumentMap.Add("Data", new List<object> { applicationData, typeof(Byte[]) });

                // The data bytes come from SelectedAppData, so for a write template they include
                // whatever the template or the user put there.
                SamData ret = this.m_provider.ExecuteSamCommand("SAM_CombinedWriteMfp", option);

                if (ret != null)
                {
                    var status = ret.Status;
                }
            }));
        }

        /// <summary>
        /// Makes the three flags mutually exclusive from the name of the clicked radio button.
        /// </summary>
        private void ExecuteRadioButtonCommand(object arg)
        {
            // Queued on the dispatcher, so the flags change after this handler returns.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // The cast expects a string; any other non-null argument type throws when the
                // queued work runs.
                switch ((string)arg)
                {
                    case "MFPResponse":
                        this.m_MFPCommand = false;
                        this.m_MFPResponse = true;
                        this.m_MFPCommandAndResponse = false;
                        break;
                    case "MFPCommand":
                        this.m_MFPCommand = true;
                        this.m_MFPResponse = false;
                        this.m_MFPCommandAndResponse = false;
                        break;
                    case "MFPCommandAndResponse":
                        this.m_MFPCommand = false;
                        this.m_MFPResponse = false;
                        this.m_MFPCommandAndResponse = true;
                        break;
                    // Any unrecognised name, including null, selects MFPResponse just as
                    // "MFPResponse" does.
                    default:
                        this.m_MFPCommand = false;
                        this.m_MFPResponse = true;
                        this.m_MFPCommandAndResponse = false;
                        break;
                }
            }));
        }
    }
}
