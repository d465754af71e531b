/*
 * Presents an ICode AES card's 80 memory blocks (labels "00" to "4F") as a bindable grid, with
 * edit fields for the AFI, DSFID and EAS values, and runs card commands against them. Each command
 * handler builds an ICodeData argument map from the current properties and sends it by name to the
 * provider resolved as "ICodeProvider". The handler then writes the reply back into the grid rows
 * or the properties, and Notify raises a change for each property that is set. Most handlers first
 * send a SetConfig when no UID is shown, then queue the card call on the Dispatcher. An
 * RfResetEvent triggers ClearAll, which rebuilds the rows and resets every field to its start
 * value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;
using System.Windows.Threading;

namespace GALRENIA.Modules.ModuleICode
{
    #region ICode AES Memory Model
    /// <summary>
    /// View model for the AES memory page. The grid rows in m_AESData and the
    /// SelectedStartAddr/AES_NoOfBlocks pair are the shared state that the read, write, lock and
    /// security-status handlers all read, so the handlers depend on the selection logic in the
    /// SelectedAESData setter.
    /// </summary>
    public class ICodeAESMemoryModel : BaseModel, IICodeAESMemoryModel
    {
        #region Fields

        /// <summary>
        /// Resolved by the name "ICodeProvider" in the constructor; every card command in this
        /// class goes through its ExecuteICodeCommand, and its CanExecuteICodeCommand gates all
        /// fourteen commands.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept so the constructor can resolve the provider; the provider is not looked up again
        /// after construction.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Used only in the constructor to subscribe to RfResetEvent.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Created directly rather than resolved from the container, and used only by ApplyProtocol
        /// to send protocol settings.
        /// </summary>
        private readonly ITypeBDao m_typebService;

        #region Commands

        /// <summary>
        /// Each command field stays null until its Cmd_ property is first read; the getter then
        /// creates the RelayCommand and caches it, so a view always gets the same instance.
        /// </summary>
        private RelayCommand m_AES_ReadBlockCommand;
        private RelayCommand m_AES_WriteBlockCommand;
        private RelayCommand m_AES_LockBlockCommand;
        private RelayCommand m_AES_WriteAFICommand;
        private RelayCommand m_AES_LockAFICommand;
        private RelayCommand m_AES_WriteDSFIDCommand;
        private RelayCommand m_AES_LockDSFIDCommand;
        private RelayCommand m_AES_SetEASCommand;
        private RelayCommand m_AES_ReSetEASCommand;
        private RelayCommand m_AES_LockEASCommand;
        private RelayCommand m_AES_WriteEASIDCommand;
        private RelayCommand m_AES_EASAlarmCommand;
        private RelayCommand m_AES_GetSystemInformationCommand;
        private RelayCommand m_AES_GetMultiBlockSecurityStatusCommand;
        #endregion Commands

        #region AES Card specific fields.

        /// <summary>
        /// Holds one row per block, 80 in all, in block order. Code indexes it directly by block
        /// number (m_AESData[PageNo + i]), so a row's position must equal the hex value of its
        /// Block label.
        /// </summary>
        private ObservableCollection<AESCardData> m_AESData;
        /// <summary>
        /// Feeds the start address picker; it is built as a copy of the labels gathered in start.
        /// </summary>
        private ObservableCollection<string> m_StartAddrList;
        /// <summary>
        /// Scratch list of block labels filled next to the rows; it is copied into m_StartAddrList
        /// and replaced in ClearAll.
        /// </summary>
        private ObservableCollection<string> start;
        /// <summary>
        /// Two-digit hex block label. The read, write, lock and security-status handlers turn it
        /// into a byte to get their first block.
        /// </summary>
        private string m_SelectedStartAddr;
        private string m_EASID;
        private string m_EASID_Alarm;
        private string m_EASMaskLength;
        private string m_EASMask;
        private bool m_EASchk;
        /// <summary>
        /// Red after an alarm reply that carries data, green after a failed or empty reply,
        /// transparent after a reset.
        /// </summary>
        private SolidColorBrush m_EASAlarmColor;
        private string m_GSI_DSFID;
        private string m_GSI_AFI;
        private string m_GSI_MemorySize;
        private string m_GSI_BlockSize;
        /// <summary>
        /// Current grid selection, held as a non-generic IList so the view can bind to it. The
        /// setter casts its first element to AESCardData.
        /// </summary>
        private IList m_SelectedAESData;
        /// <summary>
        /// Extra blocks beyond the first, not a block count. A value of 0 means a single block and
        /// sends the single-block command; a value of 2 covers three blocks.
        /// </summary>
        private ushort m_NoofBlocks = 0;
        /// <summary>
        /// Separate range length used only by the security-status handler. Changing the grid
        /// selection does not update it.
        /// </summary>
        private ushort m_GetMutiBlockSecuritySettings_BlockNo = 0;
        private string m_AFI;
        private string m_DSFID;
        private string m_selUIDtxt;
        private string m_selStatustxt;
        private SolidColorBrush m_selStatustxtcolor;
        #endregion AES Card specific fields

        #endregion Fields

        #region Constructors
        /// <summary>
        /// Sets up the provider and the reset subscription, builds the 80 rows and the start list,
        /// selects the first row, and seeds the edit fields. The fields go through their setters so
        /// each one raises a change notification.
        /// </summary>
        public ICodeAESMemoryModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE AES Memory ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Resolving by name picks the provider registered under "ICodeProvider"; if no such
            // registration exists, Resolve throws and the model is not created.
            m_provider = m_container.Resolve<IProvider>("ICodeProvider");
            // With ThreadOption.UIThread, ClearAll runs on the UI thread even when the event is
            // published from another thread. The final true makes the aggregator hold a strong
            // reference, so this model stays subscribed for as long as the aggregator lives.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            start = new ObservableCollection<string>();
            m_typebService = new ActionService.ActionService();

            m_AESData = new ObservableCollection<AESCardData>();
            // The bound 79 is inclusive, so this makes 80 rows. Other loops in this class assume
            // exactly that count.
            for (int i = 0; i <= 79; i++)
            {
                // X2 gives a two-digit upper-case label: 10 becomes "0A" and 79 becomes "4F".
                string Block = string.Format("{0:X2}", i);
                string MetaData = "Unknown";
                // Each row starts with data "00000000", metadata "Unknown", a transparent colour
                // and a false last argument.
                m_AESData.Add(new AESCardData(Block, "00000000", MetaData, Brushes.Transparent, false));
                start.Add(Block);
            }
            // The initial selection is the first row, set on the field directly, so the setter's
            // start-address logic does not run here. The start address is set separately on the
            // next lines.
            m_SelectedAESData = new List<AESCardData>() { m_AESData.First() };
            m_StartAddrList = new ObservableCollection<string>(start);
            m_SelectedStartAddr = m_StartAddrList.First();
            // The status text and colour are seeded only when the provider has no selected UID.
            // Otherwise SelUIDtxt stays null, and the string.Empty test in
            // ChkUnaddressed_SetConfig_Command then does not match.
            if (m_provider.SelectedUid == string.Empty)
            {
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = string.Empty;
            }
            // The EASID and EAS mask setters pad to four hex digits, so these become "0000". The
            // other fields keep "00" as given.
            AES_EASID = "00";
            AES_EASMask = "00";
            AES_EASMaskLength = "00";
            AES_EASchk = false;
            AES_AFI = "00";
            AES_DSFID = "00";
        }
        #endregion Constructors

        #region Properties

        #region AES Card specific Properties

        public ObservableCollection<AESCardData> ICodeAESData
        {
            get
            {
                return m_AESData;
            }
            set
            {
                // Replacing the whole collection raises a change for the grid. ClearAll relies on
                // this when it swaps in fresh rows.
                m_AESData = value;
                Notify("ICodeAESData");
            }
        }

        public string AES_GSI_DSFID
        {
            get
            {
                return m_GSI_DSFID;
            }
            set
            {
                m_GSI_DSFID = value;
                Notify("AES_GSI_DSFID");
            }
        }

        public string AES_GSI_AFI
        {
            get
            {
                return m_GSI_AFI;
            }
            set
            {
                m_GSI_AFI = value;
                Notify("AES_GSI_AFI");
            }
        }


        public string AES_GSI_MemorySize
        {
            get
            {
                return m_GSI_MemorySize;
            }
            set
            {
                m_GSI_MemorySize = value;
                Notify("AES_GSI_MemorySize");
            }
        }

        public string AES_GSI_BlockSize
        {
            get
            {
                return m_GSI_BlockSize;
            }
            set
            {
                m_GSI_BlockSize = value;
                Notify("AES_GSI_BlockSize");
            }
        }

        public IList SelectedAESData
        {
            get
            {
                return m_SelectedAESData;
            }
            set
            {
                // Drives the range that block commands use. A single row moves the start address
                // to that row and sets the range to one block. A larger selection only changes the
                // extra-block count and leaves the start address where it was.
                m_SelectedAESData = value;
                // An empty selection falls through both branches, so only the notification below
                // is raised and the previous range is kept.
                if (m_SelectedAESData.Count == 1)
                {
                    // The cast assumes the grid hands back AESCardData rows; any other element
                    // type throws InvalidCastException here.
                    AESCardData aesd = (AESCardData)m_SelectedAESData[0];
                    SelectedStartAddr = aesd.Block;
                    AES_NoOfBlocks = 0;
                }
                else if (m_SelectedAESData.Count > 1)
                {
                    // Count minus one matches the inclusive loops in the read and write handlers.
                    // For example, if the start address is "05" from an earlier single click and
                    // the selection grows to rows 05 to 07, the count is 3 and AES_NoOfBlocks
                    // becomes 2, covering 05, 06 and 07.
                    AES_NoOfBlocks = Convert.ToUInt16(m_SelectedAESData.Count - 1);

                }
                Notify("SelectedAESData");
            }
        }

        public ObservableCollection<string> StartAddrList
        {
            get
            {
                return m_StartAddrList;
            }
            set
            {
                m_StartAddrList = value;
                Notify("StartAddrList");
            }
        }

        /// <summary>
        /// Setting this property normalises the text as described below. Values wider than four
        /// digits keep all their digits: "12345" stays "12345".
        /// </summary>
        public string AES_EASID
        {
            get
            {
                return m_EASID;
            }
            set
            {
                m_EASID = value;
                // The text is parsed as a hex integer and padded to four hex digits:
                // "00" gives "0000" and "12" gives "0012". Text that is not a hex number throws
                // FormatException out of the setter.
                int numVal = Convert.ToInt32(m_EASID, 16);
                m_EASID = numVal.ToString("X4");
                Notify("AES_EASID");
            }
        }

        public string AES_EASID_Alarm
        {
            get
            {
                return m_EASID_Alarm;
            }
            set
            {
                m_EASID_Alarm = value;
                Notify("AES_EASID_Alarm");
            }
        }

        public string AES_EASMaskLength
        {
            get
            {
                return m_EASMaskLength;
            }
            set
            {
                m_EASMaskLength = value;
                Notify("AES_EASMaskLength");
            }
        }

        /// <summary>
        /// Set only by the EAS alarm handler and by ClearAll.
        /// </summary>
        public SolidColorBrush AES_EASAlarmColor
        {
            get
            {
                return m_EASAlarmColor;
            }
            set
            {
                m_EASAlarmColor = value;
                Notify("AES_EASAlarmColor");
            }
        }

        /// <summary>
        /// Sent unchanged as the boolean EASOption argument of the EAS alarm command.
        /// </summary>
        public bool AES_EASchk
        {
            get
            {
                return m_EASchk;
            }
            set
            {
                m_EASchk = value;
                Notify("AES_EASchk");
            }
        }

        public string AES_EASMask
        {
            get
            {
                return m_EASMask;
            }
            set
            {
                m_EASMask = value;
                // Parsed and padded the same way as AES_EASID, so the mask is kept as four hex
                // digits, for example "5" becomes "0005".
                int numVal = Convert.ToInt32(m_EASMask, 16);
                m_EASMask = numVal.ToString("X4");
                Notify("AES_EASMask");
            }
        }

        /// <summary>
        /// Updated by the SelectedAESData setter when one row is chosen, or directly by the start
        /// address picker. It is read as hex when a command is queued.
        /// </summary>
        public string SelectedStartAddr
        {
            get
            {
                return m_SelectedStartAddr;
            }
            set
            {
                m_SelectedStartAddr = value;
                Notify("SelectedStartAddr");
            }
        }

        /// <summary>
        /// Read when a queued read or write handler runs, not when the button is pressed, so a
        /// selection change made in between is picked up.
        /// </summary>
        public UInt16 AES_NoOfBlocks
        {
            get
            {
                return m_NoofBlocks;
            }
            set
            {
                m_NoofBlocks = value;
                Notify("AES_NoOfBlocks");
            }
        }

        /// <summary>
        /// Extra-block count for the security-status command, read the same way as AES_NoOfBlocks:
        /// 0 means one block.
        /// </summary>
        public UInt16 AES_GetMutiBlockSecuritySettings_BlockNo
        {
            get
            {
                return m_GetMutiBlockSecuritySettings_BlockNo;
            }
            set
            {
                m_GetMutiBlockSecuritySettings_BlockNo = value;
                Notify("AES_GetMutiBlockSecuritySettings_BlockNo");
            }
        }

        public string AES_AFI
        {
            get
            {
                return m_AFI;
            }
            set
            {
                m_AFI = value;
                Notify("AES_AFI");
            }
        }

        public string AES_DSFID
        {
            get
            {
                return m_DSFID;
            }
            set
            {
                m_DSFID = value;
                Notify("AES_DSFID");
            }
        }

        /// <summary>
        /// An empty string here is what makes ChkUnaddressed_SetConfig_Command send its SetConfig.
        /// </summary>
        public string SelUIDtxt
        {
            get
            {
                return m_selUIDtxt;
            }
            set
            {
                m_selUIDtxt = value;
                Notify("SelUIDtxt");
            }
        }
        public string SelStatustxt
        {
            get
            {
                return m_selStatustxt;
            }
            set
            {
                m_selStatustxt = value;
                Notify("SelStatustxt");
            }
        }
        public SolidColorBrush SelStatustxtcolor
        {
            get
            {
                return m_selStatustxtcolor;
            }
            set
            {
                m_selStatustxtcolor = value;
                Notify("SelStatustxtcolor");
            }
        }
        #endregion AES Card specific Properties

        #region Command Properties

        /// <summary>
        /// This properties holds readblock command.
        /// </summary>
        public ICommand Cmd_AES_ReadBlockCommand
        {
            get
            {
                // The ?? operator creates the command on first access and caches it in the field.
                // All the command properties use CanExecuteCommand, so they enable and disable
                // together.
                return m_AES_ReadBlockCommand ?? (m_AES_ReadBlockCommand = new RelayCommand(ExecuteAES_ReadBlockCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds writeblock command.
        /// </summary>
        public ICommand Cmd_AES_WriteBlockCommand
        {
            get
            {
                return m_AES_WriteBlockCommand ?? (m_AES_WriteBlockCommand = new RelayCommand(ExecuteAES_WriteBlockCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds Lockblock command.
        /// </summary>
        public ICommand Cmd_AES_LockBlockCommand
        {
            get
            {
                return m_AES_LockBlockCommand ?? (m_AES_LockBlockCommand = new RelayCommand(ExecuteAES_LockBlockCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds Write AFI command.
        /// </summary>
        public ICommand Cmd_AES_WriteAFICommand
        {
            get
            {
                return m_AES_WriteAFICommand ?? (m_AES_WriteAFICommand = new RelayCommand(ExecuteAES_WriteAFICommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds Lock AFI command.
        /// </summary>
        public ICommand Cmd_AES_LockAFICommand
        {
            get
            {
                return m_AES_LockAFICommand ?? (m_AES_LockAFICommand = new RelayCommand(ExecuteAES_LockAFICommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds Write DSFID command.
        /// </summary>
        public ICommand Cmd_AES_WriteDSFIDCommand
        {
            get
            {
                return m_AES_WriteDSFIDCommand ?? (m_AES_WriteDSFIDCommand = new RelayCommand(ExecuteAES_WriteDSFIDCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds Lock DSFID command.
        /// </summary>
        public ICommand Cmd_AES_LockDSFIDCommand
        {
            get
            {
                return m_AES_LockDSFIDCommand ?? (m_AES_LockDSFIDCommand = new RelayCommand(ExecuteAES_LockDSFIDCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds Set EAS command.
        /// </summary>
        public ICommand Cmd_AES_SetEASCommand
        {
            get
            {
                return m_AES_SetEASCommand ?? (m_AES_SetEASCommand = new RelayCommand(ExecuteAES_SetEASCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds ReSet EAS command.
        /// </summary>
        public ICommand Cmd_AES_ReSetEASCommand
        {
            get
            {
                return m_AES_ReSetEASCommand ?? (m_AES_ReSetEASCommand = new RelayCommand(ExecuteAES_ReSetEASCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds Lock EAS Command.
        /// </summary>
        public ICommand Cmd_AES_LockEASCommand
        {
            get
            {
                return m_AES_LockEASCommand ?? (m_AES_LockEASCommand = new RelayCommand(ExecuteAES_LockEASCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds Write EASID command.
        /// </summary>
        public ICommand Cmd_AES_WriteEASIDCommand
        {
            get
            {
                return m_AES_WriteEASIDCommand ?? (m_AES_WriteEASIDCommand = new RelayCommand(ExecuteAES_WriteEASIDCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds EAS Alarm command.
        /// </summary>
        public ICommand Cmd_AES_EASAlarmCommand
        {
            get
            {
                return m_AES_EASAlarmCommand ?? (m_AES_EASAlarmCommand = new RelayCommand(ExecuteAES_EASAlarmCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds Get system information command.
        /// </summary>
        public ICommand Cmd_AES_GetSystemInformationCommand
        {
            get
            {
                return m_AES_GetSystemInformationCommand ?? (m_AES_GetSystemInformationCommand = new RelayCommand(ExecuteAES_GetSystemInformationCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// This properties holds Get Multiblock security settings
        /// </summary>
        public ICommand Cmd_AES_GetMultiBlockSecurityStatusCommand
        {
            get
            {
                return m_AES_GetMultiBlockSecurityStatusCommand ?? (m_AES_GetMultiBlockSecurityStatusCommand = new RelayCommand(ExecuteAES_GetMultiBlockSecurityStatusCommand, CanExecuteCommand));
            }
        }
        #endregion Command Properties

        #endregion Properties

        #region Methods

        #region ICodeIdleCommand

        /// <summary>
        /// Sends a SetConfig with the given id and value only while SelUIDtxt is exactly the empty
        /// string. The protocol settings are applied for ICODE first, so the reader is in that mode
        /// before the config call. The reply is not inspected.
        /// </summary>
        private void ChkUnaddressed_SetConfig_Command(Int32 ConfigId, Int32 ConfigVal)
        {
            // A null SelUIDtxt, which occurs when the constructor found a selected UID, does not
            // equal string.Empty, so the block is skipped in that case.
            if (SelUIDtxt == string.Empty)
            {
                ICodeData data = new ICodeData();
                // Runs through the separate ActionService object and completes before the
                // SetConfig below goes to the provider.
                ApplyProtocol(CardType.ICODE);
                data.ArgumentMap.Add("ConfigId", new List<Object>() { ConfigId, typeof(Int32) });
                data.ArgumentMap.Add("ConfigVal", new List<Object>() { ConfigVal, typeof(Int32) });
                ICodeData resdata = m_provider.ExecuteICodeCommand("SetConfig", data);
            }
        }

        #endregion ICodeIdleCommand

        /// <summary>
        /// Clears the highlight on all 80 rows so that after a command only the rows it touched
        /// show LightGray. The fixed indices 0 to 79 need m_AESData to hold at least 80 rows.
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            for (int i = 0; i <= 79; i++)
            {
                m_AESData[i].Color = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Every command in this class defers to the provider, so none carries a check of its own.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteICodeCommand();
        }

        #region AES_ReadBlockCommand

        /// <summary>
        /// Reads one block or a range of blocks into the grid rows and marks the rows it filled
        /// with LightGray. The SetConfig step runs at once on the caller's thread; the card call is
        /// queued.
        /// </summary>
        private void ExecuteAES_ReadBlockCommand(object arg)
        {
            ChkUnaddressed_SetConfig_Command(0, 2);
            // BeginInvoke returns at once and runs the lambda later on the Dispatcher's thread at
            // Normal priority. Properties are therefore read when the lambda runs, not when the
            // command was invoked.
            this.Dispatcher.BeginInvoke(
              System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
              {
                  DataGridBackgroundColorTransparent();
                  ICodeData data = new ICodeData();
                  byte Option = 0;
                  // The start label is converted to a byte page number; "4F" gives 79.
                  byte PageNo = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.BIT8);
                  UInt16 NoofBlocks = AES_NoOfBlocks;
                  data.ArgumentMap.Add("Option", new List<Object>() { Option, typeof(byte) });
                  data.ArgumentMap.Add("FirstBlock", new List<Object>() { PageNo, typeof(byte) });
                  data.ArgumentMap.Add("NoofBlocks", new List<Object>() { NoofBlocks, typeof(UInt16) });
                  // With no extra blocks the single-block command is used. Otherwise the
                  // multiple-block command receives the same three arguments.
                  if (NoofBlocks == 0)
                  {
                      ICodeData resdataNoBlocks = m_provider.ExecuteICodeCommand("AES_ReadBlock", data);
                      // Status 0 is the only value treated as success. On any other status the
                      // grid is left as it was, apart from the colour reset above.
                      if (resdataNoBlocks.Status == 0)
                      {
                          if (resdataNoBlocks.ArgumentMap["Data"][0] != null)
                          {
                              // The reply bytes are cloned, so later changes to the response
                              // object do not reach the grid.
                              byte[] dataLength = (byte[])((resdataNoBlocks.ArgumentMap["Data"][0] as byte[]).Clone());
                              // The row is found by a case-insensitive match of its label against
                              // the start address, so "4f" matches "4F". If nothing matches, the
                              // row is left untouched.
                              AESCardData i = m_AESData.Where(item_to_update => item_to_update.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                              // Only the first four bytes of the reply fill the row, so any extra
                              // bytes are ignored.
                              byte[] data1 = new byte[4] { dataLength[0], dataLength[1], dataLength[2], dataLength[3] };
                              byte[] data0 = data1;
                              if (i != null)
                              {
                                  i.Data = HexStringConverter.ByteArrayToString2(data0, MaskType.BIT8);
                                  i.Color = Brushes.LightGray;
                              }

                          }
                      }
                  }
                  else
                  {
                      ICodeData resdata = m_provider.ExecuteICodeCommand("AES_ReadMultipleBlock", data);
                      if (resdata.Status == 0)
                      {
                          if (resdata.ArgumentMap["Data"][0] != null)
                          {
                              byte[] dataLength = (byte[])((resdata.ArgumentMap["Data"][0] as byte[]).Clone());
                              {
                                  if (NoofBlocks >= 0)
                                  {
                                      // The inclusive bound handles AES_NoOfBlocks + 1 blocks, and
                                      // each block takes four reply bytes at offset i * 4.
                                      for (int i = 0; i <= NoofBlocks; i++)
                                      {
                                          int j = i * 4;
                                          // Both the reply length and the 80-row grid limit the
                                          // loop. For example, with a start of 78 (0x4E) and 3
                                          // extra blocks, blocks 78 and 79 are filled. At i = 2
                                          // the row index 80 fails the test, so the message is
                                          // shown and the loop stops.
                                          if (j < dataLength.Count() && (PageNo + i) < 80)
                                          {
                                              AESCardData item = m_AESData[PageNo + i];
                                              byte[] data1 = new byte[4] { dataLength[j], dataLength[j + 1], dataLength[j + 2], dataLength[j + 3] };
                                              byte[] data0 = data1;
                                              item.Data = HexStringConverter.ByteArrayToString2(data0, MaskType.BIT8);
                                              item.Color = Brushes.LightGray;
                                          }
                                          else
                                          {
                                              // Breaking after the message leaves any rows already
                                              // filled in place, so a partial read still shows
                                              // what arrived.
                                              MessageBox.Show("Max readable blocks for AES Card type: 80", "ICodeCommand AES MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                              break;
                                          }
                                      }
                                  }
                              }
                          }
                      }
                  }
              }));
        }
        #endregion

        #region AES_Write_Command

        /// <summary>
        /// Writes the data text of the selected rows to the card. It uses the single-block command
        /// for one row and the multiple-block command for a range, and marks every row it sent with
        /// LightGray.
        /// </summary>
        private void ExecuteAES_WriteBlockCommand(object arg)
        {
            ChkUnaddressed_SetConfig_Command(0, 2);
            this.Dispatcher.BeginInvoke(

               System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
               {
                   DataGridBackgroundColorTransparent();
                   ICodeData data = new ICodeData();
                   // Unlike the read handler, the start is sent under the key "PageNo" and no
                   // Option argument is added.
                   byte PageNo = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.BIT8);
                   UInt16 NoofBlocks = AES_NoOfBlocks;
                   data.ArgumentMap.Add("PageNo", new List<Object>() { PageNo, typeof(byte) });
                   data.ArgumentMap.Add("NoofBlocks", new List<Object>() { NoofBlocks, typeof(UInt16) });
                   byte[] blockdata = null;
                   // Collects AES_NoOfBlocks + 1 rows from the start. With a start of 0x10 and 2
                   // extra blocks, the data of rows 10, 11 and 12 is joined in that order.
                   for (int i = 0; i <= NoofBlocks; i++)
                   {
                       // Rows past index 79 stop the loop after a message. Only the rows gathered
                       // before that point are sent, while NoofBlocks still holds the requested
                       // count.
                       if ((i + PageNo) < 80)
                       {
                           AESCardData d = m_AESData[PageNo + i];
                           if (i == 0)
                           {
                               // The first row starts the buffer; each later row's converted bytes
                               // are appended by Concat, so the buffer keeps block order.
                               blockdata = HexStringConverter.StringToByteArray(d.Data, MaskType.BIT8);
                           }
                           else
                           {
                               blockdata = (blockdata.Concat<byte>(HexStringConverter.StringToByteArray(d.Data, MaskType.BIT8))).ToArray<byte>();
                           }
                           // Rows turn LightGray as they are gathered, before the card call runs,
                           // so the colour shows what was sent whether or not the write succeeds.
                           d.Color = Brushes.LightGray;
                       }
                       else
                       {
                           MessageBox.Show("Max blocks which can be written for SLIX Card type is : 80", "ICodeCommand SLIX MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                           break;
                       }
                   }
                   // The joined buffer goes under "Data" together with the start and count added
                   // above.
                   data.ArgumentMap.Add("Data", new List<Object>() { blockdata, typeof(byte[]) });
                   ICodeData resdata = null;
                   if (NoofBlocks == 0 || NoofBlocks.ToString() == string.Empty)
                   {
                       resdata = m_provider.ExecuteICodeCommand("AES_WriteBlock", data);
                   }
                   else
                   {
                       resdata = m_provider.ExecuteICodeCommand("AES_WriteMultipleBlocks", data);
                   }
               }));
        }

        #endregion

        #region AES_Lock_Command

        /// <summary>
        /// Locks one block, the one at the start address. AES_NoOfBlocks and the grid selection
        /// size are not used.
        /// </summary>
        private void ExecuteAES_LockBlockCommand(object arg)
        {
            ChkUnaddressed_SetConfig_Command(0, 2);
            this.Dispatcher.BeginInvoke(

              System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
              {
                  DataGridBackgroundColorTransparent();
                  ICodeData data = new ICodeData();
                  byte Option = 0;
                  byte BlockNo = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.BIT8);
                  data.ArgumentMap.Add("Option", new List<Object>() { Option, typeof(byte) });
                  data.ArgumentMap.Add("BlockNo", new List<Object>() { BlockNo, typeof(byte) });
                  // The reply is not inspected, and no row colour is set after the lock.
                  ICodeData resdata = m_provider.ExecuteICodeCommand("AES_LockBlock", data);
              }));
        }
        #endregion AES_LockBlockCommand

        #region AES_WriteAFI_Command

        /// <summary>
        /// Sends the AES_AFI text, converted to one byte, with Option 0. Nothing in the reply is
        /// read back into the page.
        /// </summary>
        private void ExecuteAES_WriteAFICommand(object arg)
        {
            ChkUnaddressed_SetConfig_Command(0, 2);
            this.Dispatcher.BeginInvoke(

              System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
              {
                  ICodeData data = new ICodeData();
                  byte Option = 0;
                  // The AFI is converted when the queued lambda runs, so it uses the text as it
                  // stands at that moment.
                  byte AFI = HexStringConverter.StringToByte(AES_AFI, MaskType.BIT8);
                  data.ArgumentMap.Add("Option", new List<Object>() { Option, typeof(byte) });
                  data.ArgumentMap.Add("AFI", new List<Object>() { AFI, typeof(byte) });
                  ICodeData resdata = m_provider.ExecuteICodeCommand("AES_WriteAFI", data);
              }));
        }

        #endregion AES_WriteAFI_Command

        #region AES_LockAFI_Command

        /// <summary>
        /// Sends only Option 0; the lock takes no value from the page.
        /// </summary>
        private void ExecuteAES_LockAFICommand(object arg)
        {
            ChkUnaddressed_SetConfig_Command(0, 2);
            this.Dispatcher.BeginInvoke(

              System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
              {
                  ICodeData data = new ICodeData();
                  byte Option = 0;
                  data.ArgumentMap.Add("Option", new List<Object>() { Option, typeof(byte) });
                  ICodeData resdata = m_provider.ExecuteICodeCommand("AES_LockAFI", data);
              }));
        }

        #endregion AES_LockAFI_Command

        #region AES_WriteDSFID_Command

        /// <summary>
        /// Same pattern as the AFI write, with AES_DSFID as the single byte.
        /// </summary>
        private void ExecuteAES_WriteDSFIDCommand(object arg)
        {
            ChkUnaddressed_SetConfig_Command(0, 2);
            this.Dispatcher.BeginInvoke(

              System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
              {
                  ICodeData data = new ICodeData();
                  byte Option = 0;
                  byte DSFID = HexStringConverter.StringToByte(AES_DSFID, MaskType.BIT8);
                  data.ArgumentMap.Add("Option", new List<Object>() { Option, typeof(byte) });
                  data.ArgumentMap.Add("DSFID", new List<Object>() { DSFID, typeof(byte) });
                  ICodeData resdata = m_provider.ExecuteICodeCommand("AES_WriteDSFID", data);
              }));
        }

        #endregion AES_WriteDSFID_Command

        #region AES_LockDSFID_Command

        /// <summary>
        /// Sends only Option 0, the same as the AFI lock.
        /// </summary>
        private void ExecuteAES_LockDSFIDCommand(object arg)
        {
            ChkUnaddressed_SetConfig_Command(0, 2);
            this.Dispatcher.BeginInvoke(

              System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
              {
                  ICodeData data = new ICodeData();
                  byte Option = 0;
                  data.ArgumentMap.Add("Option", new List<Object>() { Option, typeof(byte) });
                  ICodeData resdata = m_provider.ExecuteICodeCommand("AES_LockDSFID", data);
              }));
        }

        #endregion AES_LockDSFID_Command

        #region AES_SetEAS_Command

        /// <summary>
        /// Uses the provider overload that takes a command name alone; no argument map is built.
        /// </summary>
        private void ExecuteAES_SetEASCommand(object arg)
        {
            ChkUnaddressed_SetConfig_Command(0, 2);
            this.Dispatcher.BeginInvoke(

              System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
              {
                  ICodeData resdata = m_provider.ExecuteICodeCommand("AES_SetEAS");
              }));
        }

        #endregion AES_SetEAS_Command

        #region AES_ReSetEAS_Command

        /// <summary>
        /// Sends a name-only provider call like the EAS set, with no arguments.
        /// </summary>
        private void ExecuteAES_ReSetEASCommand(object arg)
        {
            ChkUnaddressed_SetConfig_Command(0, 2);
            this.Dispatcher.BeginInvoke(

              System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
              {
                  ICodeData resdata = m_provider.ExecuteICodeCommand("AES_ReSetEAS");
              }));
        }

        #endregion AES_ReSetEAS_Command

        #region AES_LockEAS_Command

        /// <summary>
        /// Sends a name-only call as well; the reply is not used.
        /// </summary>
        private void ExecuteAES_LockEASCommand(object arg)
        {
            ChkUnaddressed_SetConfig_Command(0, 2);
            this.Dispatcher.BeginInvoke(

              System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
              {
                  ICodeData resdata = m_provider.ExecuteICodeCommand("AES_LockEAS");
              }));
        }

        #endregion AES_LockEAS_Command

        #region AES_WriteEASID_Command

        /// <summary>
        /// Sends the four-digit AES_EASID as a byte array. Any exception from conversion or from
        /// the provider is caught in the lambda and shown as a message, so it does not leave the
        /// dispatcher callback.
        /// </summary>
        private void ExecuteAES_WriteEASIDCommand(object arg)
        {
            ChkUnaddressed_SetConfig_Command(0, 2);
            this.Dispatcher.BeginInvoke(

              System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
              {
                  try
                  {
                      byte[] EASID = null;
                      ICodeData data = new ICodeData();
                      // The setter keeps AES_EASID at four hex digits or more, so "0000" is the
                      // text converted here after a reset.
                      EASID = HexStringConverter.StringToByteArray(AES_EASID, MaskType.BIT8);
                      data.ArgumentMap.Add("EASID", new List<Object>() { EASID, typeof(byte[]) });
                      ICodeData resdata = m_provider.ExecuteICodeCommand("AES_WriteEASID", data);
                  }
                  catch (Exception)
                  {
                      // The message is the only sign of failure; the reply is not used on success.
                      MessageBox.Show("AES: Error in Write EASID operation. Contact application development team.", "ICodeCommand AES", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                  }
              }));
        }

        #endregion AES_WriteEASID_Command

        #region AES_EAS_Alarm_Command

        /// <summary>
        /// Queries the EAS alarm with the mask length, mask and option taken from the page, then
        /// shows the result through the alarm colour and ID text. It does not run the SetConfig
        /// step that most other commands run.
        /// </summary>
        private void ExecuteAES_EASAlarmCommand(object arg)
        {
            // This handler, the system information handler and the security-status handler are the
            // three commands that skip ChkUnaddressed_SetConfig_Command.
            this.Dispatcher.BeginInvoke(

              System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
              {
                  ICodeData data = new ICodeData();
                  byte[] MaskVal = null; byte MaskLength = 0;
                  // The mask length is sent as one byte; its setter does not pad, so "00" is the
                  // value after a reset.
                  MaskLength = HexStringConverter.StringToByte(AES_EASMaskLength, MaskType.BIT8);
                  // The mask is already normalised to four hex digits by its setter before it is
                  // converted here.
                  MaskVal = HexStringConverter.StringToByteArray(AES_EASMask, MaskType.BIT8);
                  bool EASOption = AES_EASchk;
                  data.ArgumentMap.Add("EASMaskLength", new List<Object>() { MaskLength, typeof(byte) });
                  data.ArgumentMap.Add("EASMask", new List<Object>() { MaskVal, typeof(byte[]) });
                  data.ArgumentMap.Add("EASOption", new List<Object>() { EASOption, typeof(bool) });
                  ICodeData resdata = m_provider.ExecuteICodeCommand("AES_EASAlarm", data);
                  // The reply bytes are cloned only on success with data; otherwise Data stays
                  // null, and the branch below does not read it.
                  byte[] Data = (resdata.Status == 0 && resdata.ArgumentMap["Data"][0] != null) ? (byte[])(resdata.ArgumentMap["Data"][0] as byte[]).Clone() : null;
                  // A successful reply with data turns the indicator red. A failure or a reply
                  // with no data turns it green and clears the ID text.
                  if (resdata.Status == 0 && resdata.ArgumentMap["Data"][0] != null)
                  {
                      AES_EASAlarmColor = Brushes.Red;
                      // The alarm ID text is updated only for a two-byte payload. A success with
                      // any other length turns the indicator red but leaves the previous ID text
                      // showing.
                      if (Data.Count() == 2)
                      {
                          AES_EASID_Alarm = HexStringConverter.ByteArrayToString2(Data, MaskType.BIT8);
                      }
                  }
                  else
                  {
                      AES_EASAlarmColor = Brushes.Green;
                      AES_EASID_Alarm = "";
                  }
              }));
        }

        #endregion AES_EAS_Alarm_Command

        #region AES_GetSystemInformation_Command

        /// <summary>
        /// Reads the card's system information and fills the four GSI display fields from fixed
        /// byte offsets in the reply. It clears row colours but does not change any row.
        /// </summary>
        private void ExecuteAES_GetSystemInformationCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(
             System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
             {
                 DataGridBackgroundColorTransparent();
                 ICodeData data = new ICodeData();
                 ICodeData resdata = m_provider.ExecuteICodeCommand("AES_GetSystemInformation", data);
                 if (resdata.Status == 0)
                 {
                     if (resdata.ArgumentMap["Data"][0] != null)
                     {
                         byte[] dataLength = (byte[])((resdata.ArgumentMap["Data"][0] as byte[]).Clone());
                         if (dataLength != null)
                         {
                             // The offsets 9 to 12 assume a reply of at least 13 bytes; a shorter
                             // array throws IndexOutOfRangeException inside the dispatcher
                             // callback.
                             byte nsPart = dataLength[9];
                             AES_GSI_AFI = HexStringConverter.ByteToString(nsPart, MaskType.BIT8);
                             byte ncPart = dataLength[10];
                             AES_GSI_DSFID = HexStringConverter.ByteToString(ncPart, MaskType.BIT8);
                             // One is added to the raw byte before display. A raw 0x4F shows as
                             // 0x50, and the byte cast wraps 0xFF to 0x00.
                             byte MemorySize = (byte)(dataLength[11] + 1);
                             AES_GSI_MemorySize = HexStringConverter.ByteToString(MemorySize, MaskType.BIT8);
                             // The same plus-one step applies to the block size byte, so a raw
                             // 0x03 shows as 0x04.
                             byte Blocksize = (byte)(dataLength[12] + 1);
                             AES_GSI_BlockSize = HexStringConverter.ByteToString(Blocksize, MaskType.BIT8);
                         }
                     }
                 }
             }));
        }
        #endregion AES_GetSystemInformation_Command

        #region AES_GetMultiBlockSecurityStatus_Command

        /// <summary>
        /// Reads lock status for one block or a range and writes "Locked" or "Un-Locked" into each
        /// row. Any exception in the lambda, such as a row index past the grid, ends in the catch
        /// below with a message.
        /// </summary>
        private void ExecuteAES_GetMultiBlockSecurityStatusCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(

             System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
             {
                 try
                 {
                     DataGridBackgroundColorTransparent();
                     ICodeData data = new ICodeData();
                     // The range starts at the shared start address, but its length comes from
                     // AES_GetMutiBlockSecuritySettings_BlockNo, not from the grid selection.
                     byte FirstBlock = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.BIT8);
                     // Zero selects the single-row path below, which finds its row by label
                     // instead of by index.
                     UInt16 NoofBlocks = AES_GetMutiBlockSecuritySettings_BlockNo;
                     data.ArgumentMap.Add("FirstBlock", new List<Object>() { FirstBlock, typeof(byte) });
                     data.ArgumentMap.Add("NoofBlocks", new List<Object>() { NoofBlocks, typeof(UInt16) });
                     // Both branches send the same command name and arguments. They differ only in
                     // how the reply bytes are mapped to rows.
                     if (NoofBlocks == 0 || (NoofBlocks.ToString()) == string.Empty)
                     {
                         ICodeData resdata = m_provider.ExecuteICodeCommand("AES_GetMultiBlockSecurityStatus", data);
                         if (resdata.Status == 0)
                         {
                             if (resdata.ArgumentMap["Data"][0] != null)
                             {
                                 byte[] dataLength = (byte[])(resdata.ArgumentMap["Data"][0] as byte[]).Clone();
                                 // The row is found by a case-insensitive label match, the same as
                                 // in the single-block read.
                                 AESCardData i = m_AESData.Where(item_to_update => item_to_update.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                 // One status byte per block: zero shows "Un-Locked" and any other
                                 // value shows "Locked".
                                 if (dataLength[0] == 0)
                                 {
                                     i.LockStatus = "Un-Locked";
                                 }
                                 else
                                     i.LockStatus = "Locked";
                                 i.Color = Brushes.LightGray;
                             }
                         }
                     }
                     else
                     {
                         // The range path expects one status byte per block in order, starting at
                         // FirstBlock; it does not use the four bytes per block that the read path
                         // takes.
                         ICodeData resdata = m_provider.ExecuteICodeCommand("AES_GetMultiBlockSecurityStatus", data);
                         if (resdata.Status == 0)
                         {
                             if (resdata.ArgumentMap["Data"][0] != null)
                             {
                                 byte[] dataLength = (byte[])(resdata.ArgumentMap["Data"][0] as byte[]).Clone();
                                 if (NoofBlocks >= 0)
                                 {
                                     // Inclusive bound: a count of 3 examines 4 blocks, FirstBlock
                                     // to FirstBlock + 3.
                                     for (int i = 0; i <= NoofBlocks; i++)
                                     {
                                         // A reply shorter than the range shows the message and
                                         // stops, leaving earlier rows updated. For example, a
                                         // reply of 2 bytes for 4 blocks updates 2 rows.
                                         if (i < dataLength.Count())
                                         {
                                             // Indexing by FirstBlock + i throws once the index
                                             // passes 79; that exception goes to the catch below
                                             // rather than to the length check.
                                             AESCardData item = m_AESData[FirstBlock + i];
                                             if (dataLength[i] == 0)
                                             {
                                                 item.LockStatus = "Un-Locked";
                                             }
                                             else
                                                 item.LockStatus = "Locked";
                                             item.Color = Brushes.LightGray;
                                         }
                                         else
                                         {
                                             MessageBox.Show("Max readable blocks for AES Card type is : 80", "ICodeCommand SLIX MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                             break;
                                         }
                                     }
                                 }
                             }
                         }
                     }
                 }
                 catch (Exception)
                 {
                     // Any exception in this handler lands here, so a bad start text, a missing
                     // row or an index past the grid all show this one message.
                     MessageBox.Show("Max readable blocks for AES Card type is 79:", "ICodeCommand AES MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                 }
             }));
        }
        #endregion AES_GetMultiBlockSecurityStatus_Command

        /// <summary>
        /// Puts the page back to its start state when the RF reset event fires. It resets status
        /// text, edit fields and GSI displays, and rebuilds the 80 rows as new objects.
        /// </summary>
        private void ClearAll(object arg)
        {
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
            // Runs against the old rows, which are replaced a few lines below; the new rows are
            // created transparent anyway.
            DataGridBackgroundColorTransparent();
            AES_AFI = "00";
            AES_DSFID = "00";
            // Assigned through the padding setter, so the field ends up "0000", the same as after
            // construction.
            AES_EASID = "00";
            AES_EASID_Alarm = "";
            AES_EASAlarmColor = Brushes.Transparent;
            AES_EASMask = "00";
            AES_EASMaskLength = "00";
            AES_EASchk = false;
            AES_GetMutiBlockSecuritySettings_BlockNo = 0;
            AES_GSI_AFI = null;
            AES_GSI_BlockSize = null;
            AES_GSI_DSFID = null;
            AES_GSI_MemorySize = null;
            AES_NoOfBlocks = 0;
            // A fresh label list is built next to the fresh rows, then copied into StartAddrList.
            start = new ObservableCollection<string>();
            // Assigning through the property raises the change, so the grid rebinds to the new
            // rows. Code that kept a reference to the old collection keeps the stale rows.
            ICodeAESData = new ObservableCollection<AESCardData>();
            for (int i = 0; i <= 79; i++)
            {
                string Block = string.Format("{0:X2}", i);
                string MetaData = "Unknown";
                ICodeAESData.Add(new AESCardData(Block, "00000000", MetaData, Brushes.Transparent, false));
                start.Add(Block);
            }
            // Goes through the setter after the new rows exist, so the single-row branch sets the
            // start address to "00" and the extra-block count to 0 for the new first row.
            SelectedAESData = new List<AESCardData>() { ICodeAESData.First() };
            // The picker list is replaced only after the selection setter has already set
            // SelectedStartAddr; the next line sets it again from the new list.
            StartAddrList = new ObservableCollection<string>(start);
            SelectedStartAddr = StartAddrList.First();
        }
        /// <summary>
        /// Turns the card type into a single-flag protocol request and returns the service's reply.
        /// ChkUnaddressed_SetConfig_Command calls it with ICODE, which selects "TYPE_ISO15693".
        /// </summary>
        public CardTypeBData ApplyProtocol(ModuleRwd.CardType type)
        {
            CardTypeBData response = new CardTypeBData();
            CardTypeBData protocolData = new CardTypeBData();
            // Only one key is added per call. Types other than A, ICODE and EPC send "NONE".
            if (type == CardType.A)
            {
                protocolData.ArgumentMap.Add("TYPE_A", new List<Object>() { true, typeof(bool) });
            }
            else if (type == CardType.ICODE)
            {
                protocolData.ArgumentMap.Add("TYPE_ISO15693", new List<Object>() { true, typeof(bool) });
            }
            else if (type == CardType.EPC)
            {
                protocolData.ArgumentMap.Add("TYPE_EPCUID", new List<Object>() { true, typeof(bool) });
            }
            else
            {
                protocolData.ArgumentMap.Add("NONE", new List<Object>() { true, typeof(bool) });
            }
            // The initial CardTypeBData assigned to response is discarded; the caller gets
            // whatever the service returns.
            response = m_typebService.ApplyPrtocolSettings(protocolData);
            return response;
        }
        /// <inheritdoc />
        public override void Execute()
        {
            // Do nothing.
        }

        /// <inheritdoc />
        public override void Serialize(System.IO.Stream stream, IFormatter formatter)
        {
            // Do nothing.
        }

        /// <inheritdoc />
        public override void Deserialize(System.IO.Stream stream, IFormatter formatter)
        {
            // Do nothing.
        }

        #endregion Methods

        #region API
        /// <summary>
        /// Sends a GetConfig with the id and the current value, then overwrites the caller's
        /// variable with the value from the reply.
        /// </summary>
        private void GetConfig_Command(Int32 ConfigId, ref Int32 ConfigVal)
        {
            ICodeData data = new ICodeData();
            data.ArgumentMap.Add("ConfigId", new List<Object>() { ConfigId, typeof(Int32) });
            data.ArgumentMap.Add("ConfigVal", new List<Object>() { ConfigVal, typeof(Int32) });
            ICodeData resdata = m_provider.ExecuteICodeCommand("GetConfig", data);
            // Unboxing requires the reply's "ConfigVal" entry to hold an Int32; a missing key
            // throws KeyNotFoundException, and any other boxed type throws InvalidCastException.
            ConfigVal = (Int32)resdata.ArgumentMap["ConfigVal"][0];
        }
        #endregion API
    }

    #endregion ICode AES Memory Model
}
