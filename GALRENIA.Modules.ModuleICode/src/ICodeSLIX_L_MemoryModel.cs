/*
 * Backs an ICODE SLIX-L tag panel. It keeps an eight-row grid of four-byte blocks, plus bound AFI,
 * DSFID, EAS and system-information fields. Its commands pack those values into ICodeData argument
 * maps and send them by name through the provider resolved as "ICodeProvider". Each command queues
 * its work on the Dispatcher, calls the provider, and writes any reply back into grid rows or the
 * GSI properties. Row selection sets SelectedStartAddr and SLIX_L_NoOfBlocks, which the block
 * commands read. An RfResetEvent runs ClearAll, which rebuilds the grid and resets the bound
 * fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;
using System.Threading;
using GALRENIA.Resources;
using System.Windows.Threading;
using System;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Bound model for the SLIX-L memory view. The grid rows, the selection and the text fields are
    /// shared state that every Execute method reads when it runs, not when it is queued.
    /// </summary>
    public class ICodeSLIX_L_MemoryModel : BaseModel, IICodeSLIX_L_MemoryModel
    {
        /// <summary>
        /// Every tag command, and the enabled state of every command, goes through this provider.
        /// It is resolved once, by registration name, in the constructor.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Used only by ApplyProtocol. It is created directly here rather than taken from the
        /// container.
        /// </summary>
        private readonly ITypeBDao m_typebService;


        /// <summary>
        /// Each command field starts null and is filled on the first read of its Cmd_ property, so
        /// one RelayCommand instance serves every binding.
        /// </summary>
        private RelayCommand m_SLIX_L_ReadBlockCommand;
        private RelayCommand m_SLIX_L_WriteBlockCommand;
        private RelayCommand m_SLIX_L_LockBlockCommand;

        private RelayCommand m_SLIX_L_WriteAFICommand;
        private RelayCommand m_SLIX_L_LockAFICommand;

        private RelayCommand m_SLIX_L_WriteDSFIDCommand;
        private RelayCommand m_SLIX_L_LockDSFIDCommand;

        private RelayCommand m_SLIX_L_SetEASCommand;
        private RelayCommand m_SLIX_L_ReSetEASCommand;
        private RelayCommand m_SLIX_L_LockEASCommand;

        private RelayCommand m_SLIX_L_WriteEASIDCommand;
        private RelayCommand m_SLIX_L_EASAlarmCommand;

        private RelayCommand m_SLIX_L_GetSystemInformationCommand;

        /// <summary>
        /// Row i holds block i, labelled "00" to "07". The block commands index this collection by
        /// block number, so the row order must match the block order.
        /// </summary>
        private ObservableCollection<SLIX_L_CardData> m_SLIX_L_Data;
        private ObservableCollection<string> m_StartAddrList;
        /// <summary>
        /// Scratch list of block labels, copied into m_StartAddrList. ClearAll rebuilds it the same
        /// way.
        /// </summary>
        private ObservableCollection<string> start;
        private string m_SelectedStartAddr;

        private string m_EASID;
        private string m_EASID_Alarm;
        private string m_EASMaskLength;
        private string m_EASMask;
        private bool m_EASchk;

        private SolidColorBrush m_EASAlarmColor;

        /// <summary>
        /// Count of blocks that read and write start from SelectedStartAddr. It defaults to 1 and
        /// changes when the row selection changes.
        /// </summary>
        byte m_NoofBlocks = 1;
        private string m_GSI_DSFID;
        private string m_GSI_AFI;
        private string m_GSI_MemorySize;
        private string m_GSI_BlockSize;

        /// <summary>
        /// Holds SLIX_L_CardData items. The selection setter and the lock loop cast each entry to
        /// that type.
        /// </summary>
        private IList m_SelectedSLIX_L_Data;
        private ushort m_GetMutiBlockSecuritySettings_BlockNo;
        private string m_AFI;
        private string m_DSFID;

        public ICodeInventoryData m_IcodeInvData;

        #region Constructor
        /// <summary>
        /// Builds the eight default rows and the start-address list, then sets the EAS, AFI and
        /// DSFID fields through their setters.
        /// </summary>
        public ICodeSLIX_L_MemoryModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE SLI(X)-L memory", container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("ICodeProvider");

            m_eventAggregator = eventAggregator;
            // ClearAll is marshalled to the UI thread. The final true keeps a strong reference, so
            // the model stays subscribed without any other reference to it.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            start = new ObservableCollection<string>();
            m_typebService = new ActionService.ActionService();

            m_SLIX_L_Data = new ObservableCollection<SLIX_L_CardData>();
            // Eight rows, for blocks 0 to 7. Each row starts as "00000000" (four zero bytes as
            // eight hex digits), lock status "Unknown" and no highlight.
            for (int i = 0; i <= 7; i++)
            {
                string Block = string.Format("{0:X2}", i);
                string lockstatus = "Unknown";
                m_SLIX_L_Data.Add(new SLIX_L_CardData(Block, "00000000", lockstatus, Brushes.Transparent, false));
                start.Add(Block);
            }
            // The field is set directly, so the selection setter does not run. That is why the
            // start address is set separately two lines below.
            m_SelectedSLIX_L_Data = new List<SLIX_L_CardData> { m_SLIX_L_Data.First() };
            m_StartAddrList = new ObservableCollection<string>(start);
            m_SelectedStartAddr = m_StartAddrList.First();

            // With no tag UID selected, the status text reads red "UnAddressed-UnSelected".
            // Otherwise the status properties stay null here.
            if (m_provider.SelectedUid == "")
            {
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = "";
            }
            // The setter runs the hex-to-X4 normalisation, so the stored value becomes "0000",
            // not "00". The same applies to SLIX_L_EASMask below.
            SLIX_L_EASID = "00";
            SLIX_L_EASMask = "00";
            // Unlike the EAS ID and mask, the mask length is stored as typed, so it stays "00".
            SLIX_L_EASMaskLength = "00";
            SLIX_L_EASchk = false;
            // AFI and DSFID are stored as typed. They are converted to a byte only when a write
            // command runs.
            SLIX_L_AFI = "00";
            SLIX_L_DSFID = "00";
        }
        #endregion

        #region EventAggregator
        /// <summary>
        /// Replacing the collection notifies the grid. DataGridBackgroundColorTransparent and the
        /// block commands index rows 0 to 7, so any replacement needs eight rows before a command
        /// runs.
        /// </summary>
        public ObservableCollection<SLIX_L_CardData> ICodeSLIX_L_Data
        {
            get { return m_SLIX_L_Data; }
            set
            {
                m_SLIX_L_Data = value;
                Notify("ICodeSLIX_L_Data");
            }
        }


        /// <summary>
        /// A null value throws on Count. With zero rows selected, only the change notification is
        /// raised.
        /// </summary>
        public IList SelectedSLIX_L_Data
        {
            get { return m_SelectedSLIX_L_Data; }
            set
            {
                m_SelectedSLIX_L_Data = value;
                // One row selected: the start address follows that row and the count drops to 1.
                // Clicking row "05" gives a start address of "05" and a count of 1.
                if (m_SelectedSLIX_L_Data.Count == 1)
                {
                    SLIX_L_CardData selectedItem = (SLIX_L_CardData)m_SelectedSLIX_L_Data[0];
                    this.SelectedStartAddr = selectedItem.Block;
                    this.SLIX_L_NoOfBlocks = 1;
                }
                else if (m_SelectedSLIX_L_Data.Count > 1)
                {
                    // Several rows selected: only the count changes, and the start address keeps
                    // its last single-row value. After clicking "02" and then extending to three
                    // rows, read starts at block 2 for three blocks.
                    this.SLIX_L_NoOfBlocks = (byte)(m_SelectedSLIX_L_Data.Count);
                }
                Notify("SelectedSLIX_L_Data");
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

        /// <summary>
        /// The input is parsed as a hex integer and padded to four hex digits, for example "12"
        /// becomes "0012" and "1A" becomes "001A". Text that is not a hex number throws
        /// FormatException from Convert.ToInt32. A null value becomes "0000", because Convert.ToInt32(null) returns
        /// 0.
        /// </summary>
        public string SLIX_L_EASID
        {
            get { return m_EASID; }
            set
            {
                m_EASID = value;
                // Digits are read as hex here, as the write command later reads the same
                // text as hex.
                int a = Convert.ToInt32(m_EASID, 16);
                m_EASID = a.ToString("X4");
                Notify("SLIX_L_EASID");
            }
        }

        /// <summary>
        /// Filled with the two-byte ID returned by the EAS alarm command, and cleared when no ID
        /// comes back.
        /// </summary>
        public string SLIX_L_EASID_Alarm
        {
            get { return m_EASID_Alarm; }
            set
            {
                m_EASID_Alarm = value;
                Notify("SLIX_L_EASID_Alarm");
            }
        }

        /// <summary>
        /// Kept as typed. It is parsed as hex only when the EAS alarm command runs.
        /// </summary>
        public string SLIX_L_EASMaskLength
        {
            get { return m_EASMaskLength; }
            set
            {
                m_EASMaskLength = value;
                Notify("SLIX_L_EASMaskLength");
            }
        }

        /// <summary>
        /// Red after an alarm reply with data, green when there is none, and transparent after
        /// ClearAll.
        /// </summary>
        public SolidColorBrush SLIX_L_EASAlarmColor
        {
            get { return m_EASAlarmColor; }
            set
            {
                m_EASAlarmColor = value;
                Notify("SLIX_L_EASAlarmColor");
            }
        }

        /// <summary>
        /// Sent to the EAS alarm command as the boolean EASOption argument.
        /// </summary>
        public bool SLIX_L_EASchk
        {
            get { return m_EASchk; }
            set
            {
                m_EASchk = value;
                Notify("SLIX_L_EASchk");
            }
        }

        /// <summary>
        /// The same hex parse and X4 padding as SLIX_L_EASID. "5" becomes "0005", and
        /// non-hex text throws FormatException.
        /// </summary>
        public string SLIX_L_EASMask
        {
            get { return m_EASMask; }
            set
            {
                m_EASMask = value;
                int a = Convert.ToInt32(m_EASMask, 16);
                m_EASMask = a.ToString("X4");
                Notify("SLIX_L_EASMask");
            }
        }

        /// <summary>
        /// This and the next three GSI fields are filled only by GetSystemInformation, and ClearAll
        /// sets them to null.
        /// </summary>
        public string SLIX_L_GSI_DSFID
        {
            get { return m_GSI_DSFID; }
            set
            {
                m_GSI_DSFID = value;
                Notify("SLIX_L_GSI_DSFID");
            }
        }

        public string SLIX_L_GSI_AFI
        {
            get { return m_GSI_AFI; }
            set
            {
                m_GSI_AFI = value;
                Notify("SLIX_L_GSI_AFI");
            }
        }
        public string SLIX_L_GSI_MemorySize
        {
            get { return m_GSI_MemorySize; }
            set
            {
                m_GSI_MemorySize = value;
                Notify("SLIX_L_GSI_MemorySize");
            }
        }

        public string SLIX_L_GSI_BlockSize
        {
            get { return m_GSI_BlockSize; }

            set
            {
                m_GSI_BlockSize = value;
                Notify("SLIX_L_GSI_BlockSize");
            }
        }

        /// <summary>
        /// A hex block label such as "03". Read and write parse it into the first block number.
        /// </summary>
        public string SelectedStartAddr
        {
            get { return m_SelectedStartAddr; }
            set
            {
                m_SelectedStartAddr = value;
                Notify("SelectedStartAddr");
            }
        }

        /// <summary>
        /// A byte, filled from the selection count, which is at most eight rows here.
        /// </summary>
        public byte SLIX_L_NoOfBlocks
        {
            get { return m_NoofBlocks; }
            set
            {
                m_NoofBlocks = value;
                Notify("SLIX_L_NoOfBlocks");
            }
        }

        /// <summary>
        /// In the shown code it is only bound and reset to 0 in ClearAll.
        /// </summary>
        public ushort SLIX_L_GetMutiBlockSecuritySettings_BlockNo
        {
            get { return m_GetMutiBlockSecuritySettings_BlockNo; }
            set
            {
                m_GetMutiBlockSecuritySettings_BlockNo = value;
                Notify("SLIX_L_GetMutiBlockSecuritySettings_BlockNo");
            }
        }

        /// <summary>
        /// Converted to one byte only when WriteAFI runs, so bad text is found only then.
        /// </summary>
        public string SLIX_L_AFI
        {
            get { return m_AFI; }
            set
            {
                m_AFI = value;
                Notify("SLIX_L_AFI");
            }
        }

        /// <summary>
        /// Converted to one byte only when WriteDSFID runs.
        /// </summary>
        public string SLIX_L_DSFID
        {
            get { return m_DSFID; }
            set
            {
                m_DSFID = value;
                Notify("SLIX_L_DSFID");
            }
        }
        #endregion

        string m_selUIDtxt;
        /// <summary>
        /// Selected tag UID text. In this model it is only ever cleared, by the constructor and
        /// ClearAll.
        /// </summary>
        public string SelUIDtxt
        {
            get { return m_selUIDtxt; }
            set
            {
                m_selUIDtxt = value;
                Notify("SelUIDtxt");
            }
        }

        string m_selStatustxt;
        /// <summary>
        /// Selection status text. Here it is set to "UnAddressed-UnSelected" by the constructor,
        /// when no UID is selected, and by ClearAll.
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

        SolidColorBrush m_selStatustxtcolor;
        /// <summary>
        /// Colour for the status text. Here it is set to red alongside the unselected status text.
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

        #region ICode Command Panel
        /// <summary>
        /// The getter creates the command on first use. All thirteen commands share
        /// CanExecuteCommand.
        /// </summary>
        public ICommand Cmd_SLIX_L_ReadBlockCommand
        {
            get
            {
                return m_SLIX_L_ReadBlockCommand
                    ?? (m_SLIX_L_ReadBlockCommand = new RelayCommand(
                        ExecuteSLIX_L_ReadBlockCommand,
                        CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_WriteBlockCommand
        {
            get
            {
                return m_SLIX_L_WriteBlockCommand
                    ?? (m_SLIX_L_WriteBlockCommand = new RelayCommand(
                        ExecuteSLIX_L_WriteBlockCommand,
                        CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_LockBlockCommand
        {
            get
            {
                return m_SLIX_L_LockBlockCommand
                    ?? (m_SLIX_L_LockBlockCommand = new RelayCommand(
                        ExecuteSLIX_L_LockBlockCommand,
                        CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_WriteAFICommand
        {
            get
            {
                return m_SLIX_L_WriteAFICommand
                    ?? (m_SLIX_L_WriteAFICommand = new RelayCommand(
                        ExecuteSLIX_L_WriteAFICommand,
                        CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_LockAFICommand
        {
            get
            {
                return m_SLIX_L_LockAFICommand
                    ?? (m_SLIX_L_LockAFICommand = new RelayCommand(
                        ExecuteSLIX_L_LockAFICommand,
                        CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_WriteDSFIDCommand
        {
            get
            {
                return m_SLIX_L_WriteDSFIDCommand
                    ?? (m_SLIX_L_WriteDSFIDCommand = new RelayCommand(
                        ExecuteSLIX_L_WriteDSFIDCommand,
                        CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_LockDSFIDCommand
        {
            get
            {
                return m_SLIX_L_LockDSFIDCommand
                    ?? (m_SLIX_L_LockDSFIDCommand = new RelayCommand(
                        ExecuteSLIX_L_LockDSFIDCommand,
                        CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_SetEASCommand
        {
            get
            {
                return m_SLIX_L_SetEASCommand
                    ?? (m_SLIX_L_SetEASCommand = new RelayCommand(
                        ExecuteSLIX_L_SetEASCommand,
                        CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_ReSetEASCommand
        {
            get
            {
                return m_SLIX_L_ReSetEASCommand
                    ?? (m_SLIX_L_ReSetEASCommand = new RelayCommand(
                        ExecuteSLIX_L_ReSetEASCommand,
                        CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_LockEASCommand
        {
            get
            {
                return m_SLIX_L_LockEASCommand
                    ?? (m_SLIX_L_LockEASCommand = new RelayCommand(
                        ExecuteSLIX_L_LockEASCommand,
                        CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_WriteEASIDCommand
        {
            get
            {
                return m_SLIX_L_WriteEASIDCommand
                    ?? (m_SLIX_L_WriteEASIDCommand = new RelayCommand(
                        ExecuteSLIX_L_WriteEASIDCommand,
                        CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_EASAlarmCommand
        {
            get
            {
                return m_SLIX_L_EASAlarmCommand
                    ?? (m_SLIX_L_EASAlarmCommand = new RelayCommand(
                        ExecuteSLIX_L_EASAlarmCommand,
                        CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_GetSystemInformationCommand
        {
            get
            {
                return m_SLIX_L_GetSystemInformationCommand
                    ?? (m_SLIX_L_GetSystemInformationCommand = new RelayCommand(
                        ExecuteSLIX_L_GetSystemInformationCommand,
                        CanExecuteCommand));
            }
        }

        /// <summary>
        /// Enabled state comes entirely from the provider, so every command is enabled or disabled
        /// together.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteICodeCommand();
        }

        /// <summary>
        /// Removes the LightGray marks, so after a command only the rows it touched show as
        /// highlighted. It assumes the grid has exactly eight rows, 0 to 7.
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            for (int i = 0; i <= 7; i++)
            {
                m_SLIX_L_Data[i].Color = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Reads one block, or a run of blocks, into the grid rows and marks each row that received
        /// data in LightGray.
        /// </summary>
        private void ExecuteSLIX_L_ReadBlockCommand(object arg)
        {
            // The work is queued at Normal priority, so Execute returns before any tag command is
            // sent.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
            new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();

                    ICodeData arguments = new ICodeData();
                    byte options = (byte)0;
                    // The selected label, for example "05", becomes the first block number sent to
                    // the tag.
                    byte BlockNo = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.USERINPUT);
                    byte NoOfBlocks = (byte)SLIX_L_NoOfBlocks;
                    arguments.ArgumentMap.Add(@"Option", new List<object>() { options, typeof(byte) });
                    arguments.ArgumentMap.Add(@"FirstBlock", new List<object>() { BlockNo, typeof(byte) });
                    arguments.ArgumentMap.Add(@"NoofBlocks", new List<object>() { NoOfBlocks, typeof(byte) });
                    // A count of 0 matches neither branch, so nothing is read.
                    if (NoOfBlocks == 1)
                    {
                        ICodeData icodeData = m_provider.ExecuteICodeCommand("SLIX_L_ReadBlock", arguments);
                        if (icodeData.Status == Status.SUCCESS)
                        {
                            if (icodeData.ArgumentMap["Data"][0] != null)
                            {
                                byte[] ICodeData = (icodeData.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                                // The target row is found by label, ignoring case, so "0a" and
                                // "0A" match the same row.
                                SLIX_L_CardData item_to_update = ICodeSLIX_L_Data.Where(item => item.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                // Only the first four bytes of the reply go into the row. A
                                // shorter reply throws, and the catch shows the read error box.
                                byte[] udata = { ICodeData[0], ICodeData[1], ICodeData[2], ICodeData[3] };
                                if (item_to_update != null)
                                {
                                    item_to_update.Data = HexStringConverter.ByteArrayToString2(udata, MaskType.USERINPUT);
                                    item_to_update.Color = Brushes.LightGray;
                                }
                            }
                        }
                    }
                    else if (NoOfBlocks > 1)
                    {
                        // Checks that the run ends by block 8. Start 5 with count 3 gives 8, which
                        // passes and reads blocks 5, 6 and 7; start 6 with count 3 gives 9 and
                        // shows the warning instead.
                        if ((BlockNo + NoOfBlocks) <= 8)
                        {
                            ICodeData icodedata = null;
                            for (int i = 0; i < NoOfBlocks; i++)
                            {
                                // A block number above 255 would throw, but the range check above
                                // keeps it at 7 or less.
                                byte cnt = Convert.ToByte(BlockNo + i);
                                // One argument map is reused for every block, with only FirstBlock
                                // overwritten. NoofBlocks keeps the total count on every call.
                                arguments.ArgumentMap[@"FirstBlock"][0] = cnt;
                                icodedata = m_provider.ExecuteICodeCommand("SLIX_L_ReadBlock", arguments);
                                if (icodedata.Status == Status.SUCCESS)
                                {
                                    if (icodedata.ArgumentMap["Data"][0] != null)
                                    {
                                        byte[] data = (icodedata.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                                        int index = 0;
                                        // The row is taken by index, which relies on row i holding
                                        // block i.
                                        SLIX_L_CardData udata = m_SLIX_L_Data[BlockNo + i];
                                        byte[] tdata = { data[0], data[index + 1], data[index + 2], data[index + 3] };
                                        udata.Data = HexStringConverter.ByteArrayToString2(tdata, MaskType.USERINPUT);
                                        udata.Color = Brushes.LightGray;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // No block is read when the run would pass the end of the grid.
                            MessageBox.Show(@"Accessible blocks for SLIX-L Card type: Block 1 to 8", @"ICodeCommand SLIX-L MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception in the read, including conversion or indexing errors, ends the
                    // whole run at the point of failure.
                    MessageBox.Show("SLIX-L: Error in Read operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }));
        }

        /// <summary>
        /// Writes each row's current Data text back to its block, starting at SelectedStartAddr,
        /// and marks each accepted block in LightGray.
        /// </summary>
        private void ExecuteSLIX_L_WriteBlockCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    try
                    {
                        DataGridBackgroundColorTransparent();

                        byte BlockNo = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.USERINPUT);
                        // The count is widened to ushort because the write command takes
                        // NoofBlocks in that type.
                        ushort NoOfBlocks = (ushort)SLIX_L_NoOfBlocks;
                        byte[] tmpWriteData = null;
                        for (int i = 0; i < NoOfBlocks; i++)
                        {
                            // Blocks are written in order until block 8 is reached. Start 6 with
                            // count 3 writes blocks 6 and 7, then shows the warning and stops, so
                            // the earlier writes stay on the tag.
                            if ((i + BlockNo) < 8)
                            {
                                SLIX_L_CardData uData = m_SLIX_L_Data[BlockNo + i];
                                byte cNo = (byte)(i + BlockNo);
                                // The row's hex text, for example "00000000", becomes the data
                                // bytes for that block.
                                tmpWriteData = HexStringConverter.StringToByteArray(uData.Data, MaskType.USERINPUT);

                                ICodeData arguments = new ICodeData();
                                arguments.ArgumentMap.Add(@"Data", new List<object>() { tmpWriteData, typeof(byte[]) });
                                arguments.ArgumentMap.Add(@"PageNo", new List<object>() { (byte)cNo, typeof(byte) });
                                // Each per-block call also carries the total count, not 1.
                                arguments.ArgumentMap.Add(@"NoofBlocks", new List<object>() { (ushort)NoOfBlocks, typeof(ushort) });
                                ICodeData icodeData = m_provider.ExecuteICodeCommand("SLIX_L_WriteBlock", arguments);
                                // A failed status leaves the row unmarked and moves on to the next
                                // block.
                                if (icodeData.Status == Status.SUCCESS)
                                {
                                    uData.Color = Brushes.LightGray;
                                }
                            }
                            else
                            {
                                MessageBox.Show("Max blocks which can be written for SLIX-L Card type is : 8", "ICodeCommand SLIX-L MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("SLIX-L: Error in WriteBlock operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        /// <summary>
        /// Locks the selected blocks one at a time and sets each locked row's status to "Locked".
        /// </summary>
        private void ExecuteSLIX_L_LockBlockCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    try
                    {
                        DataGridBackgroundColorTransparent();
                        // The loop runs once per selected row. With one row selected the block is
                        // taken from SelectedStartAddr, which a row click sets; with several rows
                        // each pass locks that row's own block and updates that row.
                        foreach (SLIX_L_CardData selectedItem in SelectedSLIX_L_Data)
                        {
                            ICodeData arguments = new ICodeData();
                            byte options = (byte)0;
                            string block = SelectedSLIX_L_Data.Count > 1 ? selectedItem.Block : SelectedStartAddr;
                            byte BlockNo = HexStringConverter.StringToByte(block, MaskType.USERINPUT); ;
                            arguments.ArgumentMap.Add(@"Option", new List<object>() { options, typeof(byte) });
                            arguments.ArgumentMap.Add(@"BlockNo", new List<object>() { BlockNo, typeof(byte) });
                            ICodeData icodeData = m_provider.ExecuteICodeCommand("SLIX_L_LockBlock", arguments);
                            // The row is looked up by the same label that was sent, so the status
                            // lands on the block that was locked.
                            SLIX_L_CardData item_to_update = ICodeSLIX_L_Data.Where(item => item.Block.Equals(block, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            // A failed status leaves the row at its previous lock status, such as
                            // "Unknown".
                            if (icodeData.Status == Status.SUCCESS)
                            {
                                item_to_update.LockStatus = "Locked";
                            }
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("SLIX-L: Error in Lock operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        /// <summary>
        /// Sends the AFI text as one byte. The command runs once for each selected row, with the
        /// same AFI value each time.
        /// </summary>
        private void ExecuteSLIX_L_WriteAFICommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    try
                    {
                        DataGridBackgroundColorTransparent();
                        foreach (SLIX_L_CardData selectedItem in SelectedSLIX_L_Data)
                        {
                            ICodeData arguments = new ICodeData();
                            byte options = (byte)0;
                            // Parsed on each pass from the bound text, so a value typed after
                            // queueing but before this runs is the one sent.
                            byte tmpAfi = HexStringConverter.StringToByte(this.SLIX_L_AFI, MaskType.USERINPUT);
                            arguments.ArgumentMap.Add(@"Option", new List<object>() { options, typeof(byte) });
                            arguments.ArgumentMap.Add(@"AFI", new List<object>() { tmpAfi, typeof(byte) });

                            // The reply is not inspected, so success and failure look the same in
                            // the panel.
                            m_provider.ExecuteICodeCommand("SLIX_L_WriteAFI", arguments);
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("SLIX-L: Error in WriteAFI operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        /// <summary>
        /// Sends only the option byte 0. The reply is not inspected.
        /// </summary>
        private void ExecuteSLIX_L_LockAFICommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    try
                    {
                        DataGridBackgroundColorTransparent();
                        ICodeData arguments = new ICodeData();
                        byte options = (byte)0;
                        arguments.ArgumentMap.Add(@"Option", new List<object>() { options, typeof(byte) });

                        m_provider.ExecuteICodeCommand("SLIX_L_LockAFI", arguments);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("SLIX-L: Error in LockAFI operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        /// <summary>
        /// Sends the DSFID text as one byte, once for each selected row, with the same value each
        /// time. The reply is not inspected.
        /// </summary>
        private void ExecuteSLIX_L_WriteDSFIDCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    try
                    {
                        DataGridBackgroundColorTransparent();
                        foreach (SLIX_L_CardData selectedItem in SelectedSLIX_L_Data)
                        {
                            ICodeData arguments = new ICodeData();
                            byte options = (byte)0;
                            byte tmpDsfid = HexStringConverter.StringToByte(this.SLIX_L_DSFID, MaskType.USERINPUT);
                            arguments.ArgumentMap.Add(@"Option", new List<object>() { options, typeof(byte) });
                            arguments.ArgumentMap.Add(@"DSFID", new List<object>() { tmpDsfid, typeof(byte) });

                            m_provider.ExecuteICodeCommand("SLIX_L_WriteDSFID", arguments);
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("SLIX-L: Error in WriteDSFID operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        /// <summary>
        /// Sends only the option byte 0. Unlike the AFI commands, it leaves the grid highlights as
        /// they are.
        /// </summary>
        private void ExecuteSLIX_L_LockDSFIDCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    try
                    {
                        ICodeData arguments = new ICodeData();
                        byte options = (byte)0;
                        arguments.ArgumentMap.Add(@"Option", new List<object>() { options, typeof(byte) });

                        m_provider.ExecuteICodeCommand("SLIX_L_LockDSFID", arguments);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("SLIX-L: Error in LockDSFID operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        /// <summary>
        /// Uses the provider overload with no argument map. The reply is ignored, and the grid and
        /// fields are untouched.
        /// </summary>
        private void ExecuteSLIX_L_SetEASCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    try
                    {
                        m_provider.ExecuteICodeCommand("SLIX_L_SetEAS");
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("SLIX-L: Error in SetEAS operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        /// <summary>
        /// Same shape as SetEAS: one named command with no arguments, and the result is not read.
        /// </summary>
        private void ExecuteSLIX_L_ReSetEASCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    try
                    {
                        m_provider.ExecuteICodeCommand("SLIX_L_ReSetEAS");
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("SLIX-L: Error in ReSetEAS operation. Contact application development team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        /// <summary>
        /// Same shape as SetEAS: one named command with no arguments, and the result is not read.
        /// </summary>
        private void ExecuteSLIX_L_LockEASCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    try
                    {
                        m_provider.ExecuteICodeCommand("SLIX_L_LockEAS");
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("SLIX-L: Error in ReSetEAS operation. Contact application development team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        /// <summary>
        /// Sends the EAS ID that the setter already padded to four hex digits, for example "0012".
        /// </summary>
        private void ExecuteSLIX_L_WriteEASIDCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    try
                    {
                        byte[] EASID = null;
                        ICodeData arguments = new ICodeData();
                        // The conversion works on the stored four-digit text, not on what the user
                        // first typed.
                        EASID = HexStringConverter.StringToByteArray(SLIX_L_EASID, MaskType.USERINPUT);
                        arguments.ArgumentMap.Add(@"EASID", new List<object>() { EASID, typeof(byte[]) });
                        m_provider.ExecuteICodeCommand("SLIX_L_WriteEASID", arguments);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("SLIX-L: Error in Write EASID operation. Contact application development team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        /// <summary>
        /// Sends the mask, mask length and option, then shows the alarm state and any returned EAS
        /// ID.
        /// </summary>
        private void ExecuteSLIX_L_EASAlarmCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    // This body has no try block, so an exception from the conversions or from the
                    // provider leaves this dispatcher callback without a message box.
                    ICodeData arguments = new ICodeData();
                    byte[] EASMask = null;
                    byte EasMaskLen = 0;

                    // The mask length is read as hex, as is the mask text.
                    // "10" as a length means 16.
                    EasMaskLen = HexStringConverter.StringToByte(SLIX_L_EASMaskLength, MaskType.USERINPUT);
                    EASMask = HexStringConverter.StringToByteArray(SLIX_L_EASMask, MaskType.USERINPUT); ;
                    Boolean chk = SLIX_L_EASchk;

                    arguments.ArgumentMap.Add(@"EASMaskLength", new List<object>() { EasMaskLen, typeof(byte) });
                    arguments.ArgumentMap.Add(@"EASMask", new List<object>() { EASMask, typeof(byte[]) });
                    // The checkbox value goes as a Boolean, not as a byte like the other options.
                    arguments.ArgumentMap.Add(@"EASOption", new List<object>() { chk, typeof(Boolean) });

                    ICodeData icodeData = m_provider.ExecuteICodeCommand("SLIX_L_EASAlarm", arguments);
                    // A success with an empty reply map leaves the indicator and the alarm ID as
                    // they were.
                    if (icodeData.ArgumentMap.Count() > 0 || icodeData.Status != Status.SUCCESS)
                    {
                        // Only a success that carries Data counts as an alarm. A failure status
                        // reaches the else branch and shows green with an empty ID.
                        if (icodeData.Status == Status.SUCCESS && icodeData.ArgumentMap["Data"][0] != null)
                        {
                            byte[] data = (icodeData.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                            SLIX_L_EASAlarmColor = Brushes.Red;
                            // The ID text is updated only for a two-byte reply. Any other length
                            // turns the indicator red but keeps the previous ID text.
                            if (data.Count() == 2)
                            {
                                SLIX_L_EASID_Alarm = HexStringConverter.ByteArrayToString2(data, MaskType.USERINPUT);
                            }
                        }
                        else
                        {
                            SLIX_L_EASAlarmColor = Brushes.Green;
                            SLIX_L_EASID_Alarm = "";
                        }
                    }
                }));
        }

        /// <summary>
        /// Reads the tag's system information into the four GSI fields.
        /// </summary>
        private void ExecuteSLIX_L_GetSystemInformationCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    try
                    {
                        DataGridBackgroundColorTransparent();
                        ICodeData arguments = new ICodeData();
                        // An empty argument map is sent, so the provider supplies everything the
                        // command needs.
                        ICodeData icodeData = m_provider.ExecuteICodeCommand("SLIX_L_GetSystemInformation", arguments);
                        if (icodeData.Status == Status.SUCCESS)
                        {
                            if (icodeData.ArgumentMap["Data"][0] != null)
                            {
                                byte[] SIData = (icodeData.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                                if (SIData != null)
                                {
                                    // Fixed offsets in the reply: 9 is DSFID, 10 is AFI, 11 is the
                                    // block count minus one, and 12 is the block size minus one.
                                    byte Afi = SIData[10];
                                    SLIX_L_GSI_AFI = HexStringConverter.ByteToString(Afi, MaskType.USERINPUT);

                                    byte DSFID = SIData[9];
                                    SLIX_L_GSI_DSFID = HexStringConverter.ByteToString(DSFID, MaskType.USERINPUT);

                                    // The count is stored minus one, so a raw 0x07 shows as "08"
                                    // blocks. A raw 0xFF wraps to 0 in the byte cast.
                                    byte MemSize = (byte)(SIData[11] + 1);
                                    SLIX_L_GSI_MemorySize = HexStringConverter.ByteToString(MemSize, MaskType.USERINPUT);

                                    // The same plus-one rule applies: a raw 0x03 shows as a block
                                    // size of "04" bytes.
                                    byte BlkSize = (byte)(SIData[12] + 1);
                                    SLIX_L_GSI_BlockSize = HexStringConverter.ByteToString(BlkSize, MaskType.USERINPUT);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("SLIX-L: Error in ReSetEAS operation. Contact application development team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }
        #endregion

        /// <summary>
        /// Runs on an RF reset. It returns the panel to the same state the constructor builds,
        /// including the unselected status text.
        /// </summary>
        private void ClearAll(object arg)
        {
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;

            // This clears the highlights on the old rows before the grid collection is replaced
            // below.
            DataGridBackgroundColorTransparent();
            SLIX_L_AFI = "00";
            SLIX_L_DSFID = "00";
            // These go through the setters, so the EAS ID and mask end up as "0000", while the
            // mask length stays "00".
            SLIX_L_EASID = "00";
            SLIX_L_EASID_Alarm = "";
            SLIX_L_EASAlarmColor = Brushes.Transparent;
            SLIX_L_EASMask = "00";
            SLIX_L_EASMaskLength = "00";
            SLIX_L_EASchk = false;
            SLIX_L_GetMutiBlockSecuritySettings_BlockNo = 0;
            // GSI fields become null rather than "00", so the view shows them as blank until the
            // next system-information read.
            SLIX_L_GSI_AFI = null;
            SLIX_L_GSI_BlockSize = null;
            SLIX_L_GSI_DSFID = null;
            SLIX_L_GSI_MemorySize = null;
            SLIX_L_NoOfBlocks = 1;
            start = new ObservableCollection<string>();
            // The new collection is assigned first and filled afterwards. Each Add raises its own
            // collection notification to the bound grid.
            ICodeSLIX_L_Data = new ObservableCollection<SLIX_L_CardData>();
            for (int i = 0; i <= 7; i++)
            {
                string Block = string.Format("{0:X2}", i);
                string lockstatus = "Unknown";
                ICodeSLIX_L_Data.Add(new SLIX_L_CardData(Block, "00000000", lockstatus, Brushes.Transparent, false));
                start.Add(Block);
            }

            // This goes through the setter, so the start address becomes "00" and the count
            // becomes 1 before the address list is replaced.
            SelectedSLIX_L_Data = new List<SLIX_L_CardData> { ICodeSLIX_L_Data.First() };
            StartAddrList = new ObservableCollection<string>(start);
            // Set again once the new list exists, so the bound selection points at an entry of the
            // current list.
            SelectedStartAddr = StartAddrList.First();
        }

        /// <summary>
        /// Turns a card type into a one-flag argument map and hands it to the action service. The
        /// service's result is returned.
        /// </summary>
        public CardTypeBData ApplyProtocol(CardType type)
        {
            CardTypeBData cardtypeBData = new CardTypeBData();
            CardTypeBData typeBData = new CardTypeBData();
            // Each case adds exactly one key: TYPE_B maps to "TYPE_ISO15693", EPCUID maps to
            // "TYPE_EPCUID", and any other value maps to "NONE".
            if (type == CardType.TYPE_A)
            {
                typeBData.ArgumentMap.Add(@"TYPE_A", new List<object>() { true, typeof(bool) });
            }
            else if (type == CardType.TYPE_B)
            {
                typeBData.ArgumentMap.Add(@"TYPE_ISO15693", new List<object>() { true, typeof(bool) });
            }
            else if (type == CardType.EPCUID)
            {
                typeBData.ArgumentMap.Add(@"TYPE_EPCUID", new List<object>() { true, typeof(bool) });
            }
            else
            {
                typeBData.ArgumentMap.Add(@"NONE", new List<object>() { true, typeof(bool) });
            }
            cardtypeBData = m_typebService.ApplyPrtocolSettings(typeBData);
            return cardtypeBData;
        }

        /// <summary>
        /// Empty override: all work here runs through the commands instead.
        /// </summary>
        public override void Execute()
        { }

        /// <summary>
        /// Nothing is written or read, so no panel state is kept through serialization.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        { }
        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        { }
    }
}
