/*
 * Drives a WPF view of an ICODE SLIX tag: 28 four-byte memory blocks plus the AFI, DSFID and EAS
 * settings. Bound properties are turned into named commands for the provider resolved as
 * "ICodeProvider". Each command fills an ICodeData whose ArgumentMap pairs a key with a list
 * holding the value and its Type, then runs it on the Dispatcher. Replies with Status 0 are
 * written back into the SLIXCardData rows, which most commands first reset to Transparent and then
 * tint LightGray where refreshed. The grid selection feeds SelectedStartAddr and SLIX_NoOfBlocks
 * to the block commands, an RfResetEvent rebuilds everything through ClearAll, and ApplyProtocol
 * separately forwards a card type to ActionService.
 */
#region References

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Resources;

#endregion

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// ICodeSLI Memory
    /// </summary>
    public class ICodeSLIXMemoryModel : BaseModel, IICodeSLIXMemoryModel
    {
        #region Readonly feilds

        /// <summary>
        /// Resolved once in the constructor under the name "ICodeProvider". Every command in this
        /// class goes through it, and it also decides whether the commands are enabled.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Created directly in the constructor rather than taken from the container. ApplyProtocol
        /// is its only user here.
        /// </summary>
        private readonly ITypeBDao m_typebService;

        #endregion

        #region RelayCommand

        /// <summary>
        /// Backing fields for the fourteen commands. Each one stays null until its Cmd_ property is
        /// first read.
        /// </summary>
        private RelayCommand m_SLIX_ReadBlockCommand;
        private RelayCommand m_SLIX_WriteBlockCommand;
        private RelayCommand m_SLIX_LockBlockCommand;
        private RelayCommand m_SLIX_WriteAFICommand;
        private RelayCommand m_SLIX_LockAFICommand;
        private RelayCommand m_SLIX_WriteDSFIDCommand;
        private RelayCommand m_SLIX_LockDSFIDCommand;
        private RelayCommand m_SLIX_SetEASCommand;
        private RelayCommand m_SLIX_ReSetEASCommand;
        private RelayCommand m_SLIX_LockEASCommand;
        private RelayCommand m_SLIX_WriteEASIDCommand;
        private RelayCommand m_SLIX_EASAlarmCommand;
        private RelayCommand m_SLIX_GetSystemInformationCommand;
        private RelayCommand m_SLIX_GetMultiBlockSecurityStatusCommand;

        #endregion

        #region Local Variable

        /// <summary>
        /// Block count used only by the security-status command. It starts at 1 and ClearAll puts
        /// it back to 1.
        /// </summary>
        private byte m_GetMutiBlockSecuritySettings_BlockNo = 1;
        /// <summary>
        /// The grid rows, one per block. Commands and DataGridBackgroundColorTransparent reach rows
        /// by position, so row n must hold block n.
        /// </summary>
        private ObservableCollection<SLIXCardData> m_SLIXData;
        private ObservableCollection<string> m_StartAddrList;
        /// <summary>
        /// Scratch list of the block labels "00" to "1B", built next to the rows and then copied
        /// into m_StartAddrList.
        /// </summary>
        private ObservableCollection<string> start;
        private string m_SelectedStartAddr;
        private string m_EASID;
        private string m_EASID_Alarm;
        private string m_EASMaskLength;
        private string m_EASMask;
        private bool m_EASchk;
        /// <summary>
        /// Result colour of the alarm command: red when the tag answered with data, green
        /// otherwise, transparent after a reset.
        /// </summary>
        private SolidColorBrush m_EASAlarmColor;
        private string m_GSI_DSFID;
        private string m_GSI_AFI;
        private string m_GSI_MemorySize;
        private string m_GSI_BlockSize;
        /// <summary>
        /// Holds whatever list the view last assigned, as SLIXCardData items. It is only read
        /// through the setter's logic, never by the commands.
        /// </summary>
        private IList m_SelectedSLIXData;
        /// <summary>
        /// Byte default 0 until a selection or ClearAll sets it. While it is 0, Read Block and
        /// Write Block send nothing.
        /// </summary>
        private byte m_NoofBlocks;
        private string m_AFI;
        private string m_DSFID;
        private string m_selUIDtxt;
        private string m_selStatustxt;
        private SolidColorBrush m_selStatustxtcolor;
        public ICodeInventoryData m_IcodeInvData;

        #endregion

        #region Constructor

        /// <summary>
        /// Resolves the provider, hooks ClearAll to resets, builds the 28 rows and seeds the input
        /// texts. The selection goes straight into its field, so the SelectedSLIXData setter does
        /// not run here and SLIX_NoOfBlocks stays 0 until the view sets a selection.
        /// </summary>
        public ICodeSLIXMemoryModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE SLI(X) Memory ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider =
                m_container.Resolve<IProvider>("ICodeProvider");
            // UIThread makes ClearAll run where it can replace bound collections. The third
            // argument keeps a strong reference to this model, so the subscription does not lapse
            // when no one else holds the model.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe
                (ClearAll, ThreadOption.UIThread, true);
            start = new ObservableCollection<string>();
            // The protocol service used only by ApplyProtocol.
            m_typebService = new ActionService.ActionService();
            m_SLIXData = new ObservableCollection<SLIXCardData>();
            // Makes exactly 28 rows, blocks 0 to 27. The same bound 27 is hard-coded in
            // DataGridBackgroundColorTransparent and ClearAll, and 28 in the command range checks.
            for (int i = 0; i <= 27; i++)
            {
                // Two uppercase hex digits: 0 gives "00", 10 gives "0A", 27 gives "1B". These
                // labels are later parsed back into block numbers and compared with
                // SelectedStartAddr.
                var blockno = string.Format("{0:X2}", i);
                var locked = "Unknown";
                // Each row starts as data "00000000", lock status "Unknown", a transparent
                // background and false.
                m_SLIXData.Add(new SLIXCardData(blockno, "00000000", locked, Brushes.Transparent, false));
                start.Add(blockno);
            }

            // Starts with the first row selected and block "00" as start address.
            m_SelectedSLIXData = new List<SLIXCardData> {m_SLIXData.First()};
            m_StartAddrList = new ObservableCollection<string>(start);
            m_SelectedStartAddr = m_StartAddrList.First();

            // Only when the provider's SelectedUid equals the empty string are the status texts
            // set. Any other value leaves all three null until ClearAll runs.
            if (m_provider.SelectedUid == "")
            {
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = "";
            }

            // These go through the property setters, so SLIX_EASID and SLIX_EASMask end up as
            // "0000", while the others keep "00".
            SLIX_EASID = "00";
            SLIX_EASMask = "00";
            SLIX_EASMaskLength = "00";
            SLIX_EASchk = false;
            SLIX_AFI = "00";
            SLIX_DSFID = "00";
        }

        #endregion


        #region Properties

        public IList SelectedSLIXData
        {
            get { return m_SelectedSLIXData; }
            set
            {
                m_SelectedSLIXData = value;
                // With one row, the start address follows that row's Block label and the count
                // becomes 1. With several rows, only the count changes, cast to byte, and
                // SelectedStartAddr keeps its value. The block commands then cover that many
                // consecutive blocks from the current start: start "03" with two rows selected
                // covers blocks 03 and 04. An empty list changes neither value, and a null list
                // throws at Count.
                if (m_SelectedSLIXData.Count == 1)
                {
                    var cardData = (SLIXCardData) m_SelectedSLIXData[0];
                    SelectedStartAddr = cardData.Block;
                    // default set only 1 blocks while 1 record selection.
                    SLIX_NoOfBlocks = 1;
                }
                else if (m_SelectedSLIXData.Count > 1)
                {
                    // While multiple record selected
                    // Block value is ignored, Only NoOfBlocks are used.
                    SLIX_NoOfBlocks = (byte) (m_SelectedSLIXData.Count);
                }

                // Raised after the start address and count have changed, so views see those
                // updates first.
                Notify("SelectedSLIXData");
            }
        }

        /// <summary>
        /// Get Set SLIX Data
        /// </summary>
        public ObservableCollection<SLIXCardData> ICodeSLIXData
        {
            get { return m_SLIXData; }
            set
            {
                // The rows are replaced as a whole so bindings see a new collection. Commands and
                // DataGridBackgroundColorTransparent index rows 0 to 27 directly, so any
                // collection set here needs at least 28 rows in block order.
                m_SLIXData = value;
                Notify("ICodeSLIXData");
            }
        }

        public ObservableCollection<string> StartAddrList
        {
            get { return m_StartAddrList; }
            set
            {
                m_StartAddrList = value;
                Notify("StartAddrList");
            }
        }

        public string SLIX_EASID
        {
            get { return m_EASID; }
            set
            {
                m_EASID = value;
                // The text is parsed as hex and zero-padded to four hex digits. For
                // example "12" becomes "0012" and "7" becomes "0007". Non-hex text throws
                // FormatException out of the setter. A null string gives 0, so it becomes "0000".
                var asciiConversion = Convert.ToInt32(m_EASID, 16);
                // The normalised text replaces the input before notifying, so the view shows the
                // padded form and the Write EAS ID command reads it.
                m_EASID = asciiConversion.ToString("X4");
                Notify("SLIX_EASID");
            }
        }

        public string SLIX_EASID_Alarm
        {
            // Set by the alarm command from a two-byte reply and blanked on a failed alarm or a
            // reset.
            get { return m_EASID_Alarm; }
            set
            {
                m_EASID_Alarm = value;
                Notify("SLIX_EASID_Alarm");
            }
        }

        public string SLIX_EASMaskLength
        {
            // Stored exactly as typed. It is converted to a byte only when the alarm command runs,
            // so bad text only surfaces then, in that command's error box.
            get { return m_EASMaskLength; }
            set
            {
                m_EASMaskLength = value;
                Notify("SLIX_EASMaskLength");
            }
        }

        public bool SLIX_EASchk
        {
            // Passed unchanged as the bool "EASOption" argument of the alarm command.
            get { return m_EASchk; }
            set
            {
                m_EASchk = value;
                Notify("SLIX_EASchk");
            }
        }

        public string SLIX_EASMask
        {
            get { return m_EASMask; }
            set
            {
                m_EASMask = value;
                // Uses the same hex parse and four-digit padding as SLIX_EASID: "5" becomes
                // "0005". Non-hex input throws FormatException from the setter.
                var asciiConversion = Convert.ToInt32(m_EASMask, 16);
                // The alarm command reads this padded text when it builds the mask bytes.
                m_EASMask = asciiConversion.ToString("X4");
                Notify("SLIX_EASMask");
            }
        }

        public SolidColorBrush SLIX_EASAlarmColor
        {
            get { return m_EASAlarmColor; }
            set
            {
                m_EASAlarmColor = value;
                Notify("SLIX_EASAlarmColor");
            }
        }

        /// <summary>
        /// DSFID
        /// </summary>
        public string SLIX_GSI_DSFID
        {
            // The four GSI fields are written only by Get System Information and set back to null
            // by ClearAll.
            get { return m_GSI_DSFID; }
            set
            {
                m_GSI_DSFID = value;
                Notify("SLIX_GSI_DSFID");
            }
        }

        /// <summary>
        /// AFI
        /// </summary>
        public string SLIX_GSI_AFI
        {
            get { return m_GSI_AFI; }
            set
            {
                m_GSI_AFI = value;
                Notify("SLIX_GSI_AFI");
            }
        }

        /// <summary>
        /// MemorySize
        /// </summary>
        public string SLIX_GSI_MemorySize
        {
            // Shows reply byte 11 plus one, as hex text.
            get { return m_GSI_MemorySize; }
            set
            {
                m_GSI_MemorySize = value;
                Notify("SLIX_GSI_MemorySize");
            }
        }

        /// <summary>
        /// BlocSize
        /// </summary>
        public string SLIX_GSI_BlockSize
        {
            // Shows reply byte 12 plus one, as hex text.
            get { return m_GSI_BlockSize; }
            set
            {
                m_GSI_BlockSize = value;
                Notify("SLIX_GSI_BlockSize");
            }
        }

        /// <summary>
        /// Start Hex Value
        /// </summary>
        public string SelectedStartAddr
        {
            // Holds a label from "00" to "1B". Commands parse it into the start block and also
            // find the single target row by comparing it, ignoring case, with each row's Block, so
            // "0a" still finds row "0A".
            get { return m_SelectedStartAddr; }
            set
            {
                m_SelectedStartAddr = value;
                Notify("SelectedStartAddr");
            }
        }

        /// <summary>
        /// No Of Blocks 
        /// </summary>
        public byte SLIX_NoOfBlocks
        {
            // Read Block and Write Block use this count. The selection setter and ClearAll write
            // it.
            get { return m_NoofBlocks; }
            set
            {
                m_NoofBlocks = value;
                Notify("SLIX_NoOfBlocks");
            }
        }

        /// <summary>
        /// No Of Blocks to Read Security status
        /// </summary>
        public byte SLIX_GetMutiBlockSecuritySettings_BlockNo
        {
            // Separate from SLIX_NoOfBlocks. A count of 0 makes the security command send nothing.
            get { return m_GetMutiBlockSecuritySettings_BlockNo; }
            set
            {
                m_GetMutiBlockSecuritySettings_BlockNo = value;
                Notify("SLIX_GetMutiBlockSecuritySettings_BlockNo");
            }
        }

        /// <summary>
        /// Hex value of AFI
        /// </summary>
        public string SLIX_AFI
        {
            // Kept as typed and converted to a single byte only when Write AFI runs. Any
            // conversion error then appears in that command's error box.
            get { return m_AFI; }
            set
            {
                m_AFI = value;
                Notify("SLIX_AFI");
            }
        }

        /// <summary>
        /// Hex value of DSFID
        /// </summary>
        public string SLIX_DSFID
        {
            // Same as SLIX_AFI: the text is converted to a byte only when Write DSFID runs.
            get { return m_DSFID; }
            set
            {
                m_DSFID = value;
                Notify("SLIX_DSFID");
            }
        }

        /// <summary>
        /// Selected UID Text dispalyed in control
        /// </summary>
        public string SelUIDtxt
        {
            // The three status fields are written only by the constructor and by ClearAll in this
            // class.
            get { return m_selUIDtxt; }
            set
            {
                m_selUIDtxt = value;
                Notify("SelUIDtxt");
            }
        }

        /// <summary>
        /// Select Status TextBlock 
        /// </summary>
        public string SelStatustxt
        {
            get { return m_selStatustxt; }
            set
            {
                m_selStatustxt = value;
                Notify("SelStatustxt");
            }
        }

        /// <summary>
        /// Select Status TextBlock color
        /// </summary>
        public SolidColorBrush SelStatustxtcolor
        {
            get { return m_selStatustxtcolor; }
            set
            {
                m_selStatustxtcolor = value;
                Notify("SelStatustxtcolor");
            }
        }

        #endregion

        #region Commands

#region Memory

        /// <summary>
        /// Read Blck Command
        /// </summary>
        public ICommand Cmd_SLIX_ReadBlockCommand
        {
            get
            {
                // Built on first read and then cached, so the view always gets the same command
                // instance. All fourteen commands share CanExecuteCommand.
                return m_SLIX_ReadBlockCommand
                       ?? (m_SLIX_ReadBlockCommand =
                           new RelayCommand(ExecuteSLIX_ReadBlockCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Write Block Command
        /// </summary>
        public ICommand Cmd_SLIX_WriteBlockCommand
        {
            get
            {
                return m_SLIX_WriteBlockCommand
                       ?? (m_SLIX_WriteBlockCommand =
                           new RelayCommand(ExecuteSLIX_WriteBlockCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Lock Command
        /// </summary>
        public ICommand Cmd_SLIX_LockBlockCommand
        {
            get
            {
                return m_SLIX_LockBlockCommand
                       ?? (m_SLIX_LockBlockCommand =
                           new RelayCommand(ExecuteSLIX_LockBlockCommand, CanExecuteCommand));
            }
        }

        #endregion

#region AFI

        /// <summary>
        /// Write AFI Command
        /// </summary>
        public ICommand Cmd_SLIX_WriteAFICommand
        {
            get
            {
                return m_SLIX_WriteAFICommand
                       ?? (m_SLIX_WriteAFICommand =
                           new RelayCommand(ExecuteSLIX_WriteAFICommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Lock AFI Command
        /// </summary>
        public ICommand Cmd_SLIX_LockAFICommand
        {
            get
            {
                return m_SLIX_LockAFICommand
                       ?? (m_SLIX_LockAFICommand =
                           new RelayCommand(ExecuteSLIX_LockAFICommand, CanExecuteCommand));
            }
        }

#endregion

#region DSFID

        /// <summary>
        /// Write DSFID command 
        /// </summary>
        public ICommand Cmd_SLIX_WriteDSFIDCommand
        {
            get
            {
                return m_SLIX_WriteDSFIDCommand
                       ?? (m_SLIX_WriteDSFIDCommand =
                           new RelayCommand(ExecuteSLIX_WriteDSFIDCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Lock DSFID Command
        /// </summary>
        public ICommand Cmd_SLIX_LockDSFIDCommand
        {
            get
            {
                return m_SLIX_LockDSFIDCommand
                       ?? (m_SLIX_LockDSFIDCommand =
                           new RelayCommand(ExecuteSLIX_LockDSFIDCommand, CanExecuteCommand));
            }
        }

#endregion

#region EAS

        /// <summary>
        /// SetEAS
        /// </summary>
        public ICommand Cmd_SLIX_SetEASCommand
        {
            get
            {
                return m_SLIX_SetEASCommand
                       ?? (m_SLIX_SetEASCommand =
                           new RelayCommand(ExecuteSLIX_SetEASCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// ReSetEAS
        /// </summary>
        public ICommand Cmd_SLIX_ReSetEASCommand
        {
            get
            {
                return m_SLIX_ReSetEASCommand
                       ?? (m_SLIX_ReSetEASCommand =
                           new RelayCommand(ExecuteSLIX_ReSetEASCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// LockEAS
        /// </summary>
        public ICommand Cmd_SLIX_LockEASCommand
        {
            get
            {
                return m_SLIX_LockEASCommand
                       ?? (m_SLIX_LockEASCommand =
                           new RelayCommand(ExecuteSLIX_LockEASCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// WriteEASID
        /// </summary>
        public ICommand Cmd_SLIX_WriteEASIDCommand
        {
            get
            {
                return m_SLIX_WriteEASIDCommand
                       ?? (m_SLIX_WriteEASIDCommand =
                           new RelayCommand(ExecuteSLIX_WriteEASIDCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// EAS Alarm 
        /// </summary>
        public ICommand Cmd_SLIX_EASAlarmCommand
        {
            get
            {
                return m_SLIX_EASAlarmCommand
                       ?? (m_SLIX_EASAlarmCommand =
                           new RelayCommand(ExecuteSLIX_EASAlarmCommand, CanExecuteCommand));
            }
        }

#endregion

#region RFBox Test Command

        /// <summary>
        /// Get System Information Command
        /// </summary>
        public ICommand Cmd_SLIX_GetSystemInformationCommand
        {
            get
            {
                return m_SLIX_GetSystemInformationCommand
                       ?? (m_SLIX_GetSystemInformationCommand =
                           new RelayCommand(ExecuteSLIX_GetSystemInformationCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_GetMultiBlockSecurityStatusCommand
        {
            get
            {
                return m_SLIX_GetMultiBlockSecurityStatusCommand
                       ?? (m_SLIX_GetMultiBlockSecurityStatusCommand =
                           new RelayCommand(ExecuteSLIX_GetMultiBlockSecurityStatusCommand, CanExecuteCommand));
            }
        }

#endregion

#endregion

        #region Methods

        /// <summary>
        /// DataGridBackgroundColorTransparent
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            // Reaches rows 0 to 27 by position, so it throws if the row collection is shorter.
            // Commands call it first so that only rows refreshed by the current reply end up
            // LightGray.
            for (int i = 0; i <= 27; i++)
            {
                m_SLIXData[i].Color = System.Windows.Media.Brushes.Transparent;
            }
        }


        private bool CanExecuteCommand(object arg)
        {
            // Whether every command is enabled depends only on the provider. This model adds no
            // check of its own on selection or input.
            return (m_provider.CanExecuteICodeCommand());
        }

        private void ExecuteSLIX_ReadBlockCommand(object arg)
        {
            // BeginInvoke queues the body on the dispatcher at Normal priority and returns at
            // once, so Execute ends before the tag is read. The try/catch sits inside the delegate
            // because that is where the work and any exception happen.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    // All colours are cleared before the call, so a failed read leaves every row
                    // transparent.
                    DataGridBackgroundColorTransparent();
                    var argumentcollection = new ICodeData();
                    byte option = 0;
                    byte startBlock = 0;
                    // The start block comes from the two-digit label: "1B" gives 27.
                    startBlock = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.Normalsep);
                    byte noOfBlocks = SLIX_NoOfBlocks;

                    argumentcollection.ArgumentMap.Add("Option",
                        new List<object> {option, typeof (byte)});

                    argumentcollection.ArgumentMap.Add("FirstBlock",
                        new List<object> {startBlock, typeof (byte)});

                    argumentcollection.ArgumentMap.Add("NoofBlocks",
                        new List<object> {noOfBlocks, typeof (byte)});

                    // A count of 1 uses the single read and counts above 1 the multiple read. A
                    // count of 0 sends nothing, though colours were already cleared.
                    if (noOfBlocks == 1)
                    {
                        var commandresult = m_provider.ExecuteICodeCommand("SLIX_ReadBlock", argumentcollection);

                        // Success means Status 0 with non-null Data. Any other status leaves the
                        // rows untouched and shows no message.
                        if (commandresult.Status == 0 &&
                            commandresult.ArgumentMap["Data"][0] != null)
                        {
                            // The reply array is copied before use, so later reuse of the
                            // provider's buffer cannot change what is shown.
                            var dataReceived = (byte[]) ((commandresult.ArgumentMap["Data"][0]) as byte[]).Clone();

                            // The target row is found by its label rather than by position. If no
                            // label matches, nothing is updated.
                            var data_rec =
                                m_SLIXData.Where(item_to_update => item_to_update.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase))
                                    .FirstOrDefault();
                            // Only the first four bytes are shown. A reply shorter than four bytes
                            // throws IndexOutOfRangeException, which the catch below reports.
                            byte[] buffer = new byte[] {dataReceived[0], dataReceived[1], dataReceived[2], dataReceived[3]};
                            if (data_rec != null)
                            {
                                data_rec.Data = HexStringConverter.ByteArrayToString2(buffer, MaskType.Normalsep);
                                // Change Color to Gray to indicate that we have updated the data from SLIX card.
                                data_rec.Color = Brushes.LightGray;
                            }
                        }
                    }
                    else if (noOfBlocks > 1)
                    {
                        // Start plus count must not exceed the 28 rows. Start 25 (0x19) with 3
                        // blocks gives 28 and is sent. Start 26 with 3 gives 29, which only shows
                        // the warning and sends nothing.
                        if (startBlock + noOfBlocks <= 28)
                        {
                            var commandresult = m_provider.ExecuteICodeCommand("SLIX_ReadMultipleBlock",
                                                                               argumentcollection);
                            if (commandresult.Status == 0 &&
                                commandresult.ArgumentMap["Data"][0] != null)
                            {
                                var dataReceived = (byte[]) ((commandresult.ArgumentMap["Data"][0]) as byte[]).Clone();
                                // Block i of the reply is bytes 4i to 4i+3 and goes to row
                                // startBlock + i. The length check stops at the end of the reply.
                                // Start 04, count 3, 12 bytes: rows 04, 05 and 06 get bytes 0-3,
                                // 4-7 and 8-11, and index 3 fails the check.
                                for (int index = 0; index <= noOfBlocks; index++)
                                {
                                    var blockIndex = index * 4;
                                    if (blockIndex < dataReceived.Count())
                                    {
                                        // The row is taken by position, relying on row n holding
                                        // block n as built in the constructor.
                                        var data_rec = m_SLIXData[startBlock + index];
                                        byte[] buffer = new byte[]
                                        {
                                            dataReceived[blockIndex], dataReceived[blockIndex + 1],
                                            dataReceived[blockIndex + 2], dataReceived[blockIndex + 3]
                                        };
                                        data_rec.Data = HexStringConverter.ByteArrayToString2(buffer, MaskType.Normalsep);
                                        // Change Color to Gray to indicate that we have updated the data from SLIX card.
                                        data_rec.Color = System.Windows.Media.Brushes.LightGray;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Shown instead of sending when the range would run past the last row.
                            MessageBox.Show("Accessible blocks for SLIX Card type: Block 1 to 28",
                                            "ICodeCommand SLIX MemorySize", MessageBoxButton.OK,
                                            MessageBoxImage.Warning);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including conversion failures and short replies, ends the
                    // command. It is reported in a box titled with the method name from
                    // StaticViewModel and then logged. The other commands handle exceptions the
                    // same way.
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }

            }));
        }

        private void ExecuteSLIX_WriteBlockCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    byte currBlock = 0;
                    // Start block parsed from the label, as in Read Block.
                    currBlock = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.Normalsep);
                    // Widened to ushort because the write command receives the count with that
                    // type.
                    ushort noOfBlocks = SLIX_NoOfBlocks;
                    byte[] byteData = null;
                    // Sends one SLIX_WriteBlock call per block, each carrying that block's row
                    // text. A count of 1 writes only the start block.
                    for (int index = 0; index < noOfBlocks; index++)
                    {
                        // No of Blocks = No Of data records, they might be Continious or discontinous.
                        if ((index + currBlock) < 28)
                        {
                            var data_rec = m_SLIXData[(currBlock + index)];
                            // The page number is the block index of the row being written: start
                            // 0x05 with index 2 gives page 7.
                            byte pageNo = ((byte) (index + currBlock));
                            // The row's Data text, as edited in the grid, becomes the bytes to
                            // write.
                            byteData = HexStringConverter.StringToByteArray(data_rec.Data, MaskType.Normalsep);

                            // Initialize datacollection structure
                            var argumentcollection = new ICodeData();

                            // Specify data
                            argumentcollection.ArgumentMap.Add("Data",
                                                               new List<object> { byteData, typeof(byte[]) });

                            // Specify block address
                            argumentcollection.ArgumentMap.Add("PageNo", new List<object> { pageNo, typeof(byte) });

                            // Specify block size
                            argumentcollection.ArgumentMap.Add("NoofBlocks",
                                                               new List<object> { noOfBlocks, typeof(ushort) });

                            // Call ExecuteICodeCommand
                            var commandresult = m_provider.ExecuteICodeCommand("SLIX_WriteBlock", argumentcollection);
                            // Every single-block call also carries the total count as NoofBlocks.
                            // A row turns LightGray only when its own write returns Status 0. A
                            // failed write leaves the row transparent, and the loop goes on to the
                            // next block.
                            if (commandresult.Status == 0)
                                data_rec.Color = Brushes.LightGray;
                        }
                        else
                        {
                            // With start 26 (0x1A) and count 3, blocks 26 and 27 are written, then
                            // index 2 reaches 28, the warning appears and the loop stops. Writes
                            // already sent are not undone.
                            MessageBox.Show("Max blocks which can be written for SLIX Card type is : 28",
                                                "ICodeCommand SLIX MemorySize", MessageBoxButton.OK,
                                                MessageBoxImage.Warning);
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }


            }));
        }

        private void ExecuteSLIX_LockBlockCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    // Locks only the start block, whatever SLIX_NoOfBlocks says. Row colours are
                    // not cleared first.
                    var argumentcollection = new ICodeData();
                    byte option = 0;
                    byte currBlock = 0;
                    currBlock = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.Normalsep);

                    argumentcollection.ArgumentMap.Add("Option",
                        new List<object> {option, typeof (byte)});

                    argumentcollection.ArgumentMap.Add("BlockNo",
                        new List<object> {currBlock, typeof (byte)});

                    // Option is always 0, and BlockNo is the parsed start label.
                    var commandresult = m_provider.ExecuteICodeCommand("SLIX_LockBlock", argumentcollection);

                    // The row to update is found by its label, as in the single-block read.
                    var data_rec =
                        m_SLIXData.Where(item_to_update => item_to_update.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase))
                            .FirstOrDefault();

                    // On Status 0 only the lock text changes and the colour stays as it was. Any
                    // other status changes nothing.
                    if (commandresult.Status == 0)
                    {
                        data_rec.LockStatus = "Locked";
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }

            }));
        }

        private void ExecuteSLIX_WriteAFICommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    // Initialize datacollection structure
                    var argumentcollection = new ICodeData();
                    byte option = 0;
                    // The AFI text becomes one byte, sent with Option 0.
                    byte afi = HexStringConverter.StringToByte(SLIX_AFI, MaskType.Normalsep);

                    argumentcollection.ArgumentMap.Add("Option",
                            new List<object>() { option, typeof(byte) });

                    argumentcollection.ArgumentMap.Add("AFI",
                            new List<object>() { afi, typeof(byte) });

                    // The result is not read. A failure status gives no feedback, and only
                    // exceptions reach the user.
                    m_provider.ExecuteICodeCommand("SLIX_WriteAFI", argumentcollection);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }

            }));
        }

        private void ExecuteSLIX_LockAFICommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    // Initialize datacollection structure
                    var argumentcollection = new ICodeData();
                    byte option = 0;

                    argumentcollection.ArgumentMap.Add("Option",
                            new List<object>() { option, typeof(byte) });

                    // Sends only Option 0. The result is ignored, as in Write AFI.
                    m_provider.ExecuteICodeCommand("SLIX_LockAFI", argumentcollection);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }
            }));
        }

        private void ExecuteSLIX_WriteDSFIDCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    var argumentcollection = new ICodeData();
                    byte option = 0;
                    // The DSFID text becomes one byte, sent with Option 0.
                    byte dsfid = HexStringConverter.StringToByte(SLIX_DSFID, MaskType.Normalsep);

                    argumentcollection.ArgumentMap.Add("Option",
                            new List<object> { option, typeof(byte) });

                    argumentcollection.ArgumentMap.Add("DSFID",
                            new List<object> { dsfid, typeof(byte) });

                    // The result is not read, so only exceptions are reported.
                    m_provider.ExecuteICodeCommand("SLIX_WriteDSFID", argumentcollection);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }
            }));
        }

        private void ExecuteSLIX_LockDSFIDCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    var argumentcollection = new ICodeData();
                    byte option = 0;

                    argumentcollection.ArgumentMap.Add("Option",
                            new List<object> { option, typeof(byte) });

                    // Sends only Option 0. The result is ignored.
                    m_provider.ExecuteICodeCommand("SLIX_LockDSFID", argumentcollection);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }
            }));
        }

        private void ExecuteSLIX_SetEASCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    // The three EAS state commands use the overload with only a command name, pass
                    // no arguments and ignore the result.
                    m_provider.ExecuteICodeCommand("SLIX_SetEAS");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }
            }));
        }

        private void ExecuteSLIX_ReSetEASCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    // Same pattern as Set EAS: no arguments, result ignored.
                    m_provider.ExecuteICodeCommand("SLIX_ReSetEAS");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }
            }));
        }

        private void ExecuteSLIX_LockEASCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    // Same pattern as Set EAS: no arguments, result ignored.
                    m_provider.ExecuteICodeCommand("SLIX_LockEAS");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }
            }));
        }

        private void ExecuteSLIX_WriteEASIDCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    // Initialize datacollection structure

                    byte[] eas = null;


                    var argumentcollection = new ICodeData();
                    // Built from the four-digit text the SLIX_EASID setter keeps, so the ID sent
                    // always comes from that normalised form.
                    eas = HexStringConverter.StringToByteArray(SLIX_EASID, MaskType.Normalsep);

                    argumentcollection.ArgumentMap.Add("EASID",
                            new List<object> { eas, typeof(byte[]) });

                    // The result is not read. Only exceptions are reported.
                    m_provider.ExecuteICodeCommand("SLIX_WriteEASID", argumentcollection);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }
            }));
        }

        private void ExecuteSLIX_EASAlarmCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    // Initialize datacollection structure
                    byte[] eas = null;
                    bool option;


                    // Three inputs are sent: the mask length as one byte, the mask bytes from the
                    // padded mask text, and the checkbox as a bool.
                    var argumentcollection = new ICodeData();
                    byte EasMaskLength = 0;
                    // The mask length is parsed as hex, as the mask text itself was normalised
                    // by the SLIX_EASMask setter.
                    EasMaskLength = HexStringConverter.StringToByte(SLIX_EASMaskLength, MaskType.Normalsep);
                    eas = HexStringConverter.StringToByteArray(SLIX_EASMask, MaskType.Normalsep);

                    // The checkbox state goes to the tag unchanged, as EASOption.
                    option = SLIX_EASchk;

                    argumentcollection.ArgumentMap.Add("EASMaskLength",
                            new List<object> { EasMaskLength, typeof(byte) });

                    argumentcollection.ArgumentMap.Add("EASMask",
                            new List<object> { eas, typeof(byte[]) });

                    argumentcollection.ArgumentMap.Add("EASOption",
                                        new List<object> { option, typeof(bool) });

                    // The alarm outcome is judged from this result alone. No row data changes.
                    var commandresult = m_provider.ExecuteICodeCommand("SLIX_EASAlarm", argumentcollection);

                    // An empty result map of a success leaves the alarm colour and text as they were.
                    if (commandresult.ArgumentMap.Count() > 0 || commandresult.Status != 0)
                    {
                        // Status 0 with Data turns the colour red. Any other status, or Status 0
                        // with null Data, turns it green and blanks the alarm text. With Status 0
                        // and reply 0x12 0x34, the colour is red and the alarm text comes from
                        // those two bytes. A three-byte reply is still red but keeps the previous
                        // alarm text.
                        if (commandresult.Status == 0 &&
                            commandresult.ArgumentMap["Data"][0] != null)
                        {
                            // Copied before use, as in the block reads.
                            var dataReceived = (byte[])((commandresult.ArgumentMap["Data"][0]) as byte[]).Clone();
                            SLIX_EASAlarmColor = Brushes.Red;
                            // Only a two-byte reply is shown as the alarm ID.
                            if (dataReceived.Count() == 2)
                            {
                                SLIX_EASID_Alarm = HexStringConverter.ByteArrayToString2(dataReceived, MaskType.Normalsep);
                            }
                        }
                        else
                        {
                            // Green marks a failed alarm, and blanking the text stops an older ID
                            // from staying on screen.
                            SLIX_EASAlarmColor = Brushes.Green;
                            SLIX_EASID_Alarm = "";
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }
            }));
        }

        private void ExecuteSLIX_GetSystemInformationCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate() {
                try {
                    // Row colours are cleared even though this command changes no rows.
                    DataGridBackgroundColorTransparent();
                    var argumentcollection = new ICodeData();
                    // Sent with an empty argument map.
                    var commandresult = m_provider.ExecuteICodeCommand("SLIX_GetSystemInformation", argumentcollection);

                    // Only Status 0 with non-null Data updates the fields. Otherwise the previous
                    // values stay.
                    if (commandresult.Status == 0 &&
                        commandresult.ArgumentMap["Data"][0] != null) {
                        // The reply needs at least 13 bytes because index 12 is read. A 12-byte
                        // reply sets AFI, DSFID and memory size and then throws at byte 12,
                        // leaving the block size unchanged.
                        var dataReceived = (byte[])((commandresult.ArgumentMap["Data"][0]) as byte[]).Clone();
                        if (dataReceived != null) {
                            // Byte 10 - AFI
                            byte buffer = dataReceived[10];
                            SLIX_GSI_AFI = HexStringConverter.ByteToString(buffer, MaskType.Normalsep);


                            // Byte 9 - DSFID
                            byte buffer1 = dataReceived[9];
                            SLIX_GSI_DSFID = HexStringConverter.ByteToString(buffer1, MaskType.Normalsep);


                            // The byte cast wraps: stored 0x1B shows as "1C", and 0xFF shows as
                            // "00".
                            byte buffer10 = (byte)(dataReceived[11] + 1);
                            SLIX_GSI_MemorySize = HexStringConverter.ByteToString(buffer10, MaskType.Normalsep);


                            // Same one-up display and wraparound as the memory size.
                            byte buffer11 = (byte)(dataReceived[12] + 1);
                            SLIX_GSI_BlockSize = HexStringConverter.ByteToString(buffer11, MaskType.Normalsep);
                        }
                    }
                } catch (Exception ex) {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " + ex.Message);
                }

            }));
        }

        private void ExecuteSLIX_GetMultiBlockSecurityStatusCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                try
                {
                    // Colours are cleared so only rows whose status comes back turn LightGray.
                    DataGridBackgroundColorTransparent();
                    var argumentcollection = new ICodeData();
                    byte startBlock = 0;
                    startBlock = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.Normalsep);
                    // Uses its own count property rather than SLIX_NoOfBlocks. The start block is
                    // still the selected label.
                    byte noOfBlocks = SLIX_GetMutiBlockSecuritySettings_BlockNo;

                    argumentcollection.ArgumentMap.Add("FirstBlock",
                        new List<object> { startBlock, typeof(byte) });
                    argumentcollection.ArgumentMap.Add("NoofBlocks",
                        new List<object> { noOfBlocks, typeof(byte) });

                    // A count of 1 takes the single-block path. A count of 0 matches neither
                    // branch and sends nothing.
                    if (noOfBlocks == 1 || noOfBlocks.ToString() == string.Empty)
                    {
                        var commandexecutionresult = m_provider.ExecuteICodeCommand("SLIX_GetMultiBlockSecurityStatus",
                                                                         argumentcollection);
                        // Besides Status 0 and non-null Data, this also needs a non-empty result
                        // map. Otherwise no row changes.
                        if (commandexecutionresult.ArgumentMap.Count() > 0 && commandexecutionresult.Status == 0 &&
                            commandexecutionresult.ArgumentMap["Data"][0] != null)
                        {
                            var dataReceived = (byte[])((commandexecutionresult.ArgumentMap["Data"][0]) as byte[]).Clone();
                            var data_rec =
                                m_SLIXData.Where(item_to_update => item_to_update.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase))
                                    .FirstOrDefault();
                            // The whole first byte is compared: 0 shows "Un-Locked" and any other
                            // value "Locked".
                            if (dataReceived[0] == 0)
                            {
                                data_rec.LockStatus = "Un-Locked";
                            }
                            else
                            {
                                data_rec.LockStatus = "Locked";
                            }

                            // Change Color to Gray to indicate that we have updated the data from SLIX card.
                            data_rec.Color = Brushes.LightGray;
                        }
                    }
                    else if (noOfBlocks > 1)
                    {
                        // Same 28-row range check as Read Block: start 25 with count 3 is sent,
                        // and start 26 with count 3 only warns.
                        if (startBlock + noOfBlocks <= 28)
                        {
                            var commandexecutionresult =
                                m_provider.ExecuteICodeCommand("SLIX_GetMultiBlockSecurityStatus", argumentcollection);
                            if (commandexecutionresult.ArgumentMap.Count() > 0 &&
                                commandexecutionresult.Status == 0 &&
                                commandexecutionresult.ArgumentMap["Data"][0] != null)
                            {
                                var dataReceived = (byte[])((commandexecutionresult.ArgumentMap["Data"][0]) as byte[]).Clone();

                                if (noOfBlocks >= 0)
                                {
                                    // Status byte i belongs to row startBlock + i, and the length
                                    // check limits the update to the bytes returned. Start 03,
                                    // count 4, reply 00 01 00 00: rows 03 to 06 become Un-Locked,
                                    // Locked, Un-Locked, Un-Locked.
                                    for (int index = 0; index <= noOfBlocks; index++)
                                    {
                                        if (index < dataReceived.Count())
                                        {
                                            var data_rec = m_SLIXData[startBlock + index];
                                            if (dataReceived[index] == 0)
                                            {
                                                data_rec.LockStatus = "Un-Locked";
                                            }
                                            else
                                            {
                                                data_rec.LockStatus = "Locked";
                                            }

                                            // Change Color to Gray to indicate that we have updated the data from SLIX card.
                                            data_rec.Color = Brushes.LightGray;
                                        }

                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Accessible blocks for SLIX Card type: Block 1 to 28",
                                            "ICodeCommand SLIX MemorySize", MessageBoxButton.OK,
                                            MessageBoxImage.Warning);
                        }

                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex),
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " +
                                                   ex.Message);
                }

            }));
        }


        /// <summary>
        /// Runs on the UI thread for each RfResetEvent. It returns every input, result and row to
        /// the constructor's starting state, and also sets the counts the constructor leaves at 0.
        /// </summary>
        private void ClearAll(object arg)
        {
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;

            // Clears the colours of the current rows before they are replaced, so this still needs
            // at least 28 rows at this point.
            DataGridBackgroundColorTransparent();

            // SLIX_EASID and SLIX_EASMask run through their hex setters, so they show "0000"
            // after a reset.
            SLIX_AFI = "00";
            SLIX_DSFID = "00";

            // Passes through the hex setter, so the view shows "0000", and likewise for the mask
            // below.
            SLIX_EASID = "00";
            SLIX_EASID_Alarm = "";
            SLIX_EASAlarmColor = System.Windows.Media.Brushes.Transparent;
            SLIX_EASMask = "00";
            SLIX_EASMaskLength = "00";
            SLIX_EASchk = false;

            // The security count goes back to 1.
            SLIX_GetMutiBlockSecuritySettings_BlockNo = 1;

            SLIX_GSI_AFI = null;
            SLIX_GSI_BlockSize = null;
            SLIX_GSI_DSFID = null;
            SLIX_GSI_MemorySize = null;
            // Set here and again by the SelectedSLIXData setter below, so both paths end at 1.
            SLIX_NoOfBlocks = 1;

            // A fresh label list, so labels from before the reset are not carried over.
            start = new ObservableCollection<string>();

            // The new collection is assigned through the property before it is filled. The view
            // first gets the empty collection and then one add notification per row.
            ICodeSLIXData = new ObservableCollection<SLIXCardData>();

            // Rebuilds the same 28 rows as the constructor: labels "00" to "1B", data "00000000",
            // status "Unknown".
            for (int i = 0; i <= 27; i++)
            {
                var blockno = string.Format("{0:X2}", i);
                var locked = "Unknown";

                ICodeSLIXData.Add(new SLIXCardData(blockno, "00000000", locked, Brushes.Transparent, false));
                start.Add(blockno);
            }

            // This goes through the setter: with one row the start becomes "00" and the count 1.
            SelectedSLIXData = new List<SLIXCardData> { ICodeSLIXData.First() };
            StartAddrList = new ObservableCollection<string>(start);
            // Sets the start to "00" again, from the rebuilt label list.
            SelectedStartAddr = StartAddrList.First();
        }

        /// <summary>
        /// Maps the card type to a single ArgumentMap key set to true and returns whatever
        /// ActionService.ApplyPrtocolSettings gives back. None of the commands in this class call
        /// it.
        /// </summary>
        public CardTypeBData ApplyProtocol(CardType type)
        {
            CardTypeBData data = new CardTypeBData();
            var argume = new CardTypeBData();

            // Type_A, Type_ISO15693 and Type_EPCUID each get their own key. Any other value falls
            // through to "NONE".
            if (type == CardType.Type_A)
            {
                argume.ArgumentMap.Add("TYPE_A", new List<object>() { true, typeof(bool) });
            }
            else if (type == CardType.Type_ISO15693)
            {
                argume.ArgumentMap.Add("TYPE_ISO15693", new List<object>() { true, typeof(bool) });
            }
            else if (type == CardType.Type_EPCUID)
            {
                argume.ArgumentMap.Add("TYPE_EPCUID", new List<object>() { true, typeof(bool) });
            }
            else
            {
                argume.ArgumentMap.Add("NONE", new List<object>() { true, typeof(bool) });
            }

            // The service's result is returned as is, with no check here.
            data = m_typebService.ApplyPrtocolSettings(argume);

            return (data);
        }
        #endregion

        #region NotImplemeted

        public override void Execute()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Serialization
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {

        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion
    }
}
