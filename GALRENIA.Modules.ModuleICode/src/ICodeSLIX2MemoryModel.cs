/*
 * Backs a WPF view of an ICODE SLIX2 tag's memory. It keeps an 80-row grid of 4-byte blocks plus
 * bound text fields for AFI, DSFID, EAS and signature data, and turns each bound command into a
 * named call on the injected ICode provider. Each command handler queues its work on the
 * dispatcher and usually builds an ICodeData argument map of named [value, type] pairs. It runs
 * the provider command, then writes the result into grid rows or bound properties, whose setters
 * raise change notifications. Block commands take their start from SelectedStartAddr and their
 * count from SLIX2_NoOfBlocks, both kept in step with the grid selection. An RF reset event and a
 * failed signature read both call ClearAll, which rebuilds the grid; validation uses the bytes
 * kept by the last successful signature read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

using System.Collections.ObjectModel;
using Microsoft.Practices.Composite.Presentation.Events;
using ActionService;

using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Resources;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Derives from BaseModel, passing it a fixed page title and the container; Notify and
    /// Dispatcher used throughout are inherited, since this class declares neither.
    /// </summary>
    public class ICodeSLIX2MemoryModel : BaseModel, IICodeSLIX2MemoryModel
    {
        #region Private Members
        /// <summary>
        /// Texts shown in VerifySigStatus after a validation check reaches the provider: PASS for
        /// status 0, FAIL for any other status.
        /// </summary>
        private const string FAIL_MSG = "Result: FAIL";
        private const string PASS_MSG = "Result: PASS";

        /// <summary>
        /// Default container, injected by unity.
        /// </summary>
        /// 
        private readonly IProvider m_provider;
        /// <summary>
        /// Used only in the constructor, to resolve the provider registered under the name
        /// "ICodeProvider".
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Source of the RfResetEvent subscription that clears this page.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Protocol settings service, created directly in the constructor; ApplyProtocol hands its
        /// card-type flag to it.
        /// </summary>
        private readonly ActionService.ITypeBDao m_typebService;

        /// <summary>
        /// Backing fields for the lazily created commands; each getter below creates its
        /// RelayCommand on first access and returns that same instance afterwards.
        /// </summary>
        private RelayCommand m_SLIX2_ReadBlockCommand;
        private RelayCommand m_SLIX2_WriteBlockCommand;
        private RelayCommand m_SLIX2_LockBlockCommand;
        private RelayCommand m_SLIX2_WriteAFICommand;
        private RelayCommand m_SLIX2_LockAFICommand;
        private RelayCommand m_SLIX2_WriteDSFIDCommand;
        private RelayCommand m_SLIX2_LockDSFIDCommand;
        private RelayCommand m_SLIX2_SetEASCommand;
        private RelayCommand m_SLIX2_ReSetEASCommand;
        private RelayCommand m_SLIX2_LockEASCommand;
        private RelayCommand m_SLIX2_WriteEASIDCommand;
        private RelayCommand m_SLIX2_EASAlarmCommand;
        private RelayCommand m_SLIX2_GetSystemInformationCommand;
        private RelayCommand m_SLIX2_GetMultiBlockSecurityStatusCommand;
        private RelayCommand m_SLIX2_ReadSignatureCommand;
        private RelayCommand m_SLIX2_ValidationCheckCommand;

        /// <summary>
        /// Background of the validation result: green on pass, red on fail, and transparent after
        /// ClearAll.
        /// </summary>
        private System.Windows.Media.SolidColorBrush m_VerifySignatureColor;

        /// <summary>
        /// Result text bound to the view; it stays empty until a validation check reaches the
        /// provider.
        /// </summary>
        private String m_VerifySigStatus = "";
        /// <summary>
        /// Public keys offered to the view; the constructor adds one key and selects it.
        /// </summary>
        private ObservableCollection<string> m_PublicKeyList;
        private string m_PublicKeySelectedValue;

        /// <summary>
        /// Visibility of the validation result panel, switched by SetSigVerifyStatus.
        /// </summary>
        private Visibility m_SigStatusVis;
        /// <summary>
        /// Signature shown as two hex lines, one for each 16-byte half.
        /// </summary>
        private string m_ReadSignatureData;
        /// <summary>
        /// Raw signature bytes from the last successful read; the validation command skips its
        /// provider call while this is null.
        /// </summary>
        private byte[] m_Signature;
        #region Variable Declarations
        /// <summary>
        /// One row per block, 80 rows labelled 00 to 4F; the multi-block and write paths index this
        /// list by block number, so row i must stay block i.
        /// </summary>
        private ObservableCollection<SLIX2CardData> m_SLIX2Data;
        /// <summary>
        /// Block labels offered as start addresses; start is a scratch list filled alongside the
        /// grid and then copied into m_StartAddrList.
        /// </summary>
        private ObservableCollection<string> m_StartAddrList, start;
      
        /// <summary>
        /// Start block as hex text, converted to a byte by each block command.
        /// </summary>
        private string m_SelectedStartAddr;
        /// <summary>
        /// After their setters run, the EAS ID and mask hold at least four hex digits; the alarm ID
        /// and the mask length are stored as given.
        /// </summary>
        private string m_EASID;
        private string m_EASID_Alarm;
        private string m_EASMaskLength;
        private string m_EASMask;
        private bool m_EASchk;
        /// <summary>
        /// Turns red when an alarm request returns data and green in the other non-empty cases;
        /// ClearAll resets it to transparent.
        /// </summary>
        private SolidColorBrush m_EASAlarmColor;
        /// <summary>
        /// Values decoded from the last Get System Information reply; ClearAll sets them to null.
        /// </summary>
        private string m_GSI_DSFID;
        private string m_GSI_AFI;
        private string m_GSI_MemorySize;
        private string m_GSI_BlockSize;
        /// <summary>
        /// Rows selected in the grid; its setter derives the start address and block count from
        /// them.
        /// </summary>
        private IList m_SelectedSLIX2Data;
        /// <summary>
        /// Block count for read and write: 1 after a single-row selection, the row count after a
        /// multi-row one.
        /// </summary>
        private byte m_NoofBlocks;
        private string m_AFI;
        private string m_DSFID;
        /// <summary>
        /// UID text and addressing state shown on the page, with the brush used to colour the state
        /// text.
        /// </summary>
        private string m_selUIDtxt;
        private string m_selStatustxt;
        private SolidColorBrush m_selStatustxtcolor; //create color property to bind color
        /// <summary>
        /// GetMutiBlockSecuritySettings NoofBlocks value set as 1 default
        /// </summary>
        private byte m_GetMutiBlockSecuritySettings_BlockNo = 1;
        #endregion
        #endregion

        #region public Members
        /// <summary>
        /// Default Constructor, required by extension method.
        /// </summary>
        /// <param name="container">container injected by unity.</param>
        /// <param name="eventAggregator">event aggregator injected by unity.</param>
        public ICodeSLIX2MemoryModel(IUnityContainer container, IEventAggregator eventAggregator) : base("ICODE SLIX2 Memory ", container)
        {
            // The container must be stored before the provider lookup below, which goes through
            // m_container.
            m_container = container;
            m_eventAggregator = eventAggregator;

            // Each command handler and CanExecuteCommand go through this resolved provider
            // instance.
            m_provider = m_container.Resolve<IProvider>("ICodeProvider");

            // ClearAll runs on the UI thread for each RF reset; the final true keeps a strong
            // reference to the handler, so the subscription does not depend on this object being
            // held elsewhere.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);

            start = new ObservableCollection<String>();
            // Created directly rather than resolved from the container.
            m_typebService = new ActionService.ActionService();

            #region Publickey added to list
            // Starts with a single key, which also becomes the selected value.
            m_PublicKeyList = new ObservableCollection<string>();         
            m_PublicKeyList.Add("048878A2A2D3EEC336B4F261A082BD71F9BE11C4E2E896648B32EFA59CEA6E59F0");
            m_PublicKeySelectedValue = m_PublicKeyList.First<string>();     
            #endregion

            #region Initialization tasks for default ICode type SLIX2
            // Initialization of the data grid for ICode SLIX2 Memory Page view 
            m_SLIX2Data = new ObservableCollection<SLIX2CardData>();
            // Builds rows 0 to 79 inclusive, 80 in all; ClearAll repeats the same loop when it
            // rebuilds the grid.
            for (int loopCount = 0; loopCount <= 79; loopCount++)
            {
                // Block label as two upper-case hex digits, so 10 gives "0A" and 79 gives "4F";
                // single-block commands find rows by comparing SelectedStartAddr with this label,
                // ignoring case.
                string blockVal = String.Format("{0:X2}", loopCount);

                string lockStatus = "Unknown";
                // Each row starts as eight zero hex digits, an "Unknown" lock state, a transparent
                // background and false for the last flag.
                m_SLIX2Data.Add(new SLIX2CardData(blockVal, "00000000", lockStatus, Brushes.Transparent, false));
                start.Add(blockVal);
            }

            // list data with first row data selected initially
            m_SelectedSLIX2Data = new List<SLIX2CardData>() { m_SLIX2Data.First<SLIX2CardData>() };

            //list of blocks 80 blocks added to the datagrid
            m_StartAddrList = new ObservableCollection<string>(start);

            // Lets assume first block is initially selected
            m_SelectedStartAddr = m_StartAddrList.First<string>();

            // The unaddressed defaults are set only when the provider has no selected UID yet;
            // otherwise the three status properties stay unset here.
            if (m_provider.SelectedUid == "")
            {
                //Default Values of Memory start
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor =  Brushes.Red;
                SelUIDtxt = "";
            }

            // These setters parse the value as a hex integer, so "00" is stored as "0000".
            SLIX2_EASID = "00";
            SLIX2_EASMask = "00";
            // The mask length setter does no parsing, so this value stays "00".
            SLIX2_EASMaskLength = "00";
            SLIX2_EASchk = false;

            // AFI and DSFID are stored as given and converted to a byte only when written to the
            // tag.
            SLIX2_AFI = "00";
            SLIX2_DSFID = "00";
            //Default Values of Memory End
            #endregion
        }

        #region Properties
        #region ICodeSLIX2Data
        // Through this property view layer can access the SLIX memory grid data
        public ObservableCollection<SLIX2CardData> ICodeSLIX2Data
        {
            // Rows bound to the memory grid; commands update rows in place, while ClearAll
            // replaces the whole collection.
            get { return m_SLIX2Data; }
            set
            {
                // Replacing the collection raises a notification so the grid rebinds to the new
                // list.
                m_SLIX2Data = value;
                Notify("ICodeSLIX2Data");
            }
        }
        #endregion

        #region SLIX GetSystemInformation Properties
        /// <summary>
        /// Set only by the Get System Information command, like the other three values below.
        /// </summary>
        public string SLIX2_GSI_DSFID
        {
            get { return m_GSI_DSFID; }
            set
            {
                m_GSI_DSFID = value;
                Notify("SLIX2_GSI_DSFID");
            }
        }

        /// <summary>
        /// AFI read back from the tag, separate from SLIX2_AFI, which holds the value to write.
        /// </summary>
        public string SLIX2_GSI_AFI
        {
            get { return m_GSI_AFI; }
            set
            {
                m_GSI_AFI = value;
                Notify("SLIX2_GSI_AFI");
            }
        }

        /// <summary>
        /// Memory size text after the plus-one adjustment made by the Get System Information
        /// command.
        /// </summary>
        public string SLIX2_GSI_MemorySize
        {
            get { return m_GSI_MemorySize; }
            set
            {
                m_GSI_MemorySize = value;
                Notify("SLIX2_GSI_MemorySize");
            }
        }

        /// <summary>
        /// Block size text after the same plus-one adjustment.
        /// </summary>
        public string SLIX2_GSI_BlockSize
        {
            get { return m_GSI_BlockSize; }
            set
            {
                m_GSI_BlockSize = value;
                Notify("SLIX2_GSI_BlockSize");
            }
        }
        #endregion

        #region SelectedSLIX2Data
        /// <summary>
        /// Bound to the grid's selected rows; setting it updates the start address and the read and
        /// write count.
        /// </summary>
        public IList SelectedSLIX2Data
        {
            get { return m_SelectedSLIX2Data; }
            set
            {
                m_SelectedSLIX2Data = value;
                // A single row sets both start address and a count of 1; an empty selection
                // changes neither.
                if (m_SelectedSLIX2Data.Count == 1)
                {
                    // Rows must be SLIX2CardData, or this cast throws.
                    SLIX2CardData data = (SLIX2CardData)m_SelectedSLIX2Data[0];
                    SelectedStartAddr = data.Block;
                    SLIX2_NoOfBlocks = 1;
                }
                else if (m_SelectedSLIX2Data.Count > 1)
                {
                    // With several rows selected the block count is the selection count,
                    // so selecting 4 rows gives 4. The start address is not updated here; it keeps
                    // the value set by the last single-row selection or by the address picker.
                    SLIX2_NoOfBlocks = (byte)(m_SelectedSLIX2Data.Count);
                }
                // Notified after the derived properties, so their own notifications go out first.
                Notify("SelectedSLIX2Data");
            }
            #endregion
        }

        #region StartAddrList
        /// <summary>
        /// View layer property
        /// </summary>
        public ObservableCollection<string> StartAddrList
        {
            // List of start addresses for the view's picker; ClearAll replaces it with a fresh
            // copy.
            get { return m_StartAddrList; }
            set
            {
                m_StartAddrList = value;
                Notify("StartAddrList");
            }
        }
        #endregion

        #region SLIX EASID
        /// <summary>
        /// EAS ID to write to the tag, kept as padded hex text by the setter.
        /// </summary>
        public string SLIX2_EASID
        {
            get { return m_EASID; }
            set
            {
                m_EASID = value;
                // The value is parsed as hex and padded to 4 digits, so "12" becomes "0012".
                // Non-hex text throws FormatException and a null value becomes "0000".
                int tempVal = Convert.ToInt32(m_EASID, 16);
                // X4 only sets a minimum width, so a value above FFFF keeps all its digits, such
                // as "12345".
                m_EASID = tempVal.ToString("X4");
                Notify("SLIX2_EASID");
            }
        }

        /// <summary>
        /// Set only by the alarm command: the two-byte ID as hex when the answer holds exactly two
        /// bytes, or empty text.
        /// </summary>
        public string SLIX2_EASID_Alarm
        {
            get { return m_EASID_Alarm; }
            set
            {
                m_EASID_Alarm = value;
                Notify("SLIX2_EASID_Alarm");
            }
        }
        #endregion

        #region SLIX EASMask Length
        /// <summary>
        /// Stored unparsed; the alarm command converts it to a single byte.
        /// </summary>
        public string SLIX2_EASMaskLength
        {
            get { return m_EASMaskLength; }
            set
            {
                m_EASMaskLength = value;
                Notify("SLIX2_EASMaskLength");
            }
        }
        #endregion

        #region SLIX EASAlarmColor
        /// <summary>
        /// Alarm indicator colour, set by the alarm command and reset by ClearAll.
        /// </summary>
        public SolidColorBrush SLIX2_EASAlarmColor
        {
            get { return m_EASAlarmColor; }
            set
            {
                m_EASAlarmColor = value;
                Notify("SLIX2_EASAlarmColor");
            }
        }

        #endregion

        #region SLIX EASOption
        /// <summary>
        /// Sent as the EASOption flag of the alarm request.
        /// </summary>
        public bool SLIX2_EASchk
        {
            get { return m_EASchk; }
            set
            {
                m_EASchk = value;
                Notify("SLIX2_EASchk");
            }
        }
        #endregion

        #region SLIX EASMask
        /// <summary>
        /// Mask sent with the alarm request, kept as padded hex text like the EAS ID.
        /// </summary>
        public string SLIX2_EASMask
        {
            get { return m_EASMask; }
            set
            {
                m_EASMask = value;
                // The same hex parse and 4-digit padding apply here as for the EAS ID.
                int tempVal = Convert.ToInt32(m_EASMask, 16);
                m_EASMask = tempVal.ToString("X4");
                Notify("SLIX2_EASMask");
            }
        }
        #endregion

        #region SelectedStartAddr
        /// <summary>
        /// View layer property
        /// </summary>
        public string SelectedStartAddr
        {
            // Shared start block for the read, write, lock and security status commands.
            get { return m_SelectedStartAddr; }
            set
            {
                m_SelectedStartAddr = value;
                Notify("SelectedStartAddr");
            }
        }
        #endregion

        #region NoofBlocks
        /// <summary>
        /// Gets the NoofBlocks
        /// </summary>
        public byte SLIX2_NoOfBlocks
        {
            // Read and write take their count from here; as a byte it cannot exceed 255.
            get { return m_NoofBlocks; }
            set
            {
                m_NoofBlocks = value;
                Notify("SLIX2_NoOfBlocks");
            }
        }
        #endregion

        #region GetMultiBlockSecurityStatus BlockNo
        /// <summary>
        /// Count for the security status command, kept apart from SLIX2_NoOfBlocks and not changed
        /// by the grid selection; ClearAll sets it back to 1.
        /// </summary>
        public byte SLIX2_GetMutiBlockSecuritySettings_BlockNo
        {
            get { return m_GetMutiBlockSecuritySettings_BlockNo; }
            set
            {
                m_GetMutiBlockSecuritySettings_BlockNo = value;
                Notify("SLIX2_GetMutiBlockSecuritySettings_BlockNo");
            }
        }
        #endregion

        #region AFI
        /// <summary>
        /// AFI text to write; converted to a byte only when the write command runs.
        /// </summary>
        public string SLIX2_AFI
        {
            get { return m_AFI; }
            set
            {
                m_AFI = value;
                Notify("SLIX2_AFI");
            }
        }
        #endregion

        #region DSFID
        /// <summary>
        /// DSFID text to write; converted to a byte only when the write command runs.
        /// </summary>
        public string SLIX2_DSFID
        {
            get { return m_DSFID; }
            set
            {
                m_DSFID = value;
                Notify("SLIX2_DSFID");
            }
        }
        #endregion

        #region SLIX SelUIDtxt
        /// <summary>
        /// UID text shown on the page; the constructor and ClearAll set it to empty.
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
        #endregion

        #region SLIX SelStatustxt
        /// <summary>
        /// Addressing state shown on the page, "UnAddressed-UnSelected" after the constructor or
        /// ClearAll.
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
        #endregion

        #region SLIX SelStatustxtcolor
        /// <summary>
        /// Colour of the addressing state text, red in the unaddressed default.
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

        #region SigStatusVis
        /// <summary>
        /// Visibility of the validation result panel.
        /// </summary>
        public Visibility SigStatusVis
        {
            get { return m_SigStatusVis; }
            set
            {
                m_SigStatusVis = value;
                Notify("SigStatusVis");
            }
        }

        /// <summary>
        /// Method to open the Signature panel at VerifiedSignature
        /// </summary>
        private void SetSigVerifyStatus(bool status)
        {
            // True shows the result panel and false collapses it; the signature read hides it
            // before each read.
            if (status == true)
                SigStatusVis = Visibility.Visible;
            else
                SigStatusVis = Visibility.Collapsed;
        }
        #endregion

        #region Signature
        /// <summary>
        /// Set by a successful signature read to a copy of the returned bytes; the validation
        /// command sends this array.
        /// </summary>
        public byte[] Signature
        {
            get { return m_Signature; }
            set
            {
                m_Signature = value;
                Notify("Signature");
            }
        }
        #endregion

        #region ICommand member
        #region SLIX2_ReadBlockCommand
        /// <summary>
        /// Gets the ReadBlockCommand.
        /// This command object is created only first time
        /// </summary>
        public ICommand Cmd_SLIX2_ReadBlockCommand
        {
            get
            {
                // Each getter creates its command on first access; CanExecuteCommand is shared by
                // every command, so all are enabled or disabled together.
                if (m_SLIX2_ReadBlockCommand == null)
                {
                    // Reads one block, or a range within the 80 blocks, depending on
                    // SLIX2_NoOfBlocks.
                    m_SLIX2_ReadBlockCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_ReadBlockCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_ReadBlockCommand;
            }
        }
        #endregion

        #region SLIX2_WriteBlockCommand
        /// <summary>
        /// Gets the WriteBlockCommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_WriteBlockCommand
        {
            get
            {
                if (m_SLIX2_WriteBlockCommand == null)
                {
                    // Writes each block in the range from the hex text in its grid row.
                    m_SLIX2_WriteBlockCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_WriteBlockCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_WriteBlockCommand;
            }
        }
        #endregion

        #region SLIX2_LockBlockCommand
        /// <summary>
        /// Gets the LockBlockCommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_LockBlockCommand
        {
            get
            {
                if (m_SLIX2_LockBlockCommand == null)
                {
                    // Locks the start block only, whatever the count.
                    m_SLIX2_LockBlockCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_LockBlockCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_LockBlockCommand;
            }
        }
        #endregion

        #region SLIX2_WriteAFICommand
        /// <summary>
        /// Gets the WriteAFICommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_WriteAFICommand
        {
            get
            {
                if (m_SLIX2_WriteAFICommand == null)
                {
                    // Sends SLIX2_AFI to the tag as a single byte.
                    m_SLIX2_WriteAFICommand = new RelayCommand(
                        param => this.ExecuteSLIX2_WriteAFICommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_WriteAFICommand;
            }
        }
        #endregion

        #region SLIX2_LockAFICommand
        /// <summary>
        /// Gets the LockAFICommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_LockAFICommand
        {
            get
            {
                if (m_SLIX2_LockAFICommand == null)
                {
                    // Sends the AFI lock request with a zero option byte.
                    m_SLIX2_LockAFICommand = new RelayCommand(
                        param => this.ExecuteSLIX2_LockAFICommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_LockAFICommand;
            }
        }
        #endregion

        #region SLIX2_WriteDSFIDCommand
        /// <summary>
        /// Gets the WriteDSFIDCommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_WriteDSFIDCommand
        {
            get
            {
                if (m_SLIX2_WriteDSFIDCommand == null)
                {
                    // Sends SLIX2_DSFID to the tag as a single byte.
                    m_SLIX2_WriteDSFIDCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_WriteDSFIDCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_WriteDSFIDCommand;
            }
        }
        #endregion

        #region SLIX2_LockDSFIDCommand
        /// <summary>
        /// Gets the LockDSFIDCommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_LockDSFIDCommand
        {
            get
            {
                if (m_SLIX2_LockDSFIDCommand == null)
                {
                    // Sends the DSFID lock request with a zero option byte.
                    m_SLIX2_LockDSFIDCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_LockDSFIDCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_LockDSFIDCommand;
            }
        }
        #endregion

        #region SLIX2_SetEASCommand
        /// <summary>
        /// Gets the SetEASCommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_SetEASCommand
        {
            get
            {
                if (m_SLIX2_SetEASCommand == null)
                {
                    // Sends the set-EAS request with no arguments.
                    m_SLIX2_SetEASCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_SetEASCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_SetEASCommand;
            }
        }
        #endregion

        #region SLIX2_ReSetEASCommand
        /// <summary>
        /// Gets the ReSetEASCommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_ReSetEASCommand
        {
            get
            {
                if (m_SLIX2_ReSetEASCommand == null)
                {
                    // Sends the reset-EAS request with no arguments.
                    m_SLIX2_ReSetEASCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_ReSetEASCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_ReSetEASCommand;
            }
        }
        #endregion

        #region SLIX2_LockEASCommand
        /// <summary>
        /// Gets the LockEASCommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_LockEASCommand
        {
            get
            {
                if (m_SLIX2_LockEASCommand == null)
                {
                    // Sends the lock-EAS request with no arguments.
                    m_SLIX2_LockEASCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_LockEASCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_LockEASCommand;
            }
        }
        #endregion

        #region SLIX2_WriteEASIDCommand
        /// <summary>
        /// Gets the WriteEASIDCommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_WriteEASIDCommand
        {
            get
            {
                if (m_SLIX2_WriteEASIDCommand == null)
                {
                    // Sends SLIX2_EASID as a byte array.
                    m_SLIX2_WriteEASIDCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_WriteEASIDCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_WriteEASIDCommand;
            }
        }
        #endregion

        #region SLIX2_EASAlarmCommand
        /// <summary>
        /// Gets the EASAlarmCommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_EASAlarmCommand
        {
            get
            {
                if (m_SLIX2_EASAlarmCommand == null)
                {
                    // Sends the alarm request and colours the indicator from the reply.
                    m_SLIX2_EASAlarmCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_EASAlarmCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_EASAlarmCommand;
            }
        }
        #endregion

        #region SLIX2_GetSystemInformationCommand
        /// <summary>
        /// Gets the GetSystemInformationCommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_GetSystemInformationCommand
        {
            get
            {
                if (m_SLIX2_GetSystemInformationCommand == null)
                {
                    // Reads system information and fills the four SLIX2_GSI values.
                    m_SLIX2_GetSystemInformationCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_GetSystemInformationCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_GetSystemInformationCommand;
            }
        }
        #endregion

        #region SLIX2_GetMultiBlockSecurityStatusCommand
        /// <summary>
        /// Reads lock states for one block or a range, using its own count property rather than
        /// SLIX2_NoOfBlocks.
        /// </summary>
        public ICommand Cmd_SLIX2_GetMultiBlockSecurityStatusCommand
        {
            get
            {
                if (m_SLIX2_GetMultiBlockSecurityStatusCommand == null)
                {
                    m_SLIX2_GetMultiBlockSecurityStatusCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_GetMultiBlockSecurityStatusCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_GetMultiBlockSecurityStatusCommand;
            }
        }
        #endregion

        #region SLIX2_ReadSignature
        /// <summary>
        /// Gets the ReadSignatureCommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_ReadSignatureCommand
        {
            get
            {
                if (m_SLIX2_ReadSignatureCommand == null)
                {
                    // Reads the signature, stores its bytes and shows them as two hex lines.
                    m_SLIX2_ReadSignatureCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_ReadSignatureCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_ReadSignatureCommand;
            }
        }
        #endregion
        #region SLIX2_ValidationCheck
        /// <summary>
        /// Gets the ValidationCheckCommand.
        /// This command object is created only first time
        /// </summary>
        /// 
        public ICommand Cmd_SLIX2_ValidationCheckCommand
        {
            get
            {
                if (m_SLIX2_ValidationCheckCommand == null)
                {
                    // Checks the stored signature against the selected UID and public key.
                    m_SLIX2_ValidationCheckCommand = new RelayCommand(
                        param => this.ExecuteSLIX2_ValidationCheckCommand(param),
                        param => this.CanExecuteCommand(param)
                        );
                }
                return m_SLIX2_ValidationCheckCommand;
            }
        }
        #endregion
        #endregion
        #region PublicKeyList
        /// <summary>
        /// View layer property
        /// </summary>
        public ObservableCollection<string> PublicKeyList
        {
            // Keys offered to the view's picker.
            get { return m_PublicKeyList; }
            set
            {
                m_PublicKeyList = value;
                Notify("PublicKey");
            }
        }
        #endregion

        #region SelectedPublicKey
        /// <summary>
        /// View layer property
        /// </summary>
        public string PublicKeySelectedValue
        {
            // Key text used by the validation command, converted to bytes when it runs.
            get { return m_PublicKeySelectedValue; }
            set
            {
                m_PublicKeySelectedValue = value;
                Notify("PublicKeySelectedValue");
            }
        }
        #endregion

        #region VerifySigStatus

        /// <summary>
        /// PASS or FAIL text from the last validation check that reached the provider.
        /// </summary>
        public String VerifySigStatus
        {
            get { return m_VerifySigStatus; }
            set
            {
                m_VerifySigStatus = value;
                Notify("VerifySigStatus");
            }
        }
        #endregion

        #region ReadSigValue
        /// <summary>
        /// Two-line hex text of the last signature read.
        /// </summary>
        public string ReadSignatureData
        {
            get { return m_ReadSignatureData; }
            set
            {
                m_ReadSignatureData = value;
                Notify("ReadSignatureData");
            }

        }
        #endregion

        #region VerifySignatureColor

        /// <summary>
        /// Background colour of the validation result.
        /// </summary>
        public SolidColorBrush SLIX2_VerifySignatureColor
        {
            get { return m_VerifySignatureColor; }
            set
            {
                m_VerifySignatureColor = value;
                Notify("SLIX2_VerifySignatureColor");
            }
        }

        #endregion
        #endregion

        #region Private Mehods

        /// <summary>
        /// To configure unaddressed mode in RF layer
        /// </summary>
        private void ChkUnaddressed_SetConfig_Command(int ConfigId, int ConfigVal)
        {
            // The CardTypeBData returned by ApplyProtocol is not used here; ClearAll calls this
            // with id 0 and value 2.
            ICodeData data = new ICodeData();
            //ApplyProtocol to be set 
            ApplyProtocol(CardType.ICODE_SLIX2);

            // Each argument is a two-item list of its value and its type, stored under a fixed
            // name; these two are sent as int.
            data.ArgumentMap.Add("ConfigId", new List<object>() { ConfigId, typeof(int) });
            data.ArgumentMap.Add("ConfigVal", new List<object>() { ConfigVal, typeof(int) });

            // The reply from SetConfig is not checked.
            m_provider.ExecuteICodeCommand("SetConfig", data);
        }
        /// <summary>
        /// DataGridBackgroundColorTransparent
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            // Clears the highlight on all 80 rows before a command marks the rows it touched in
            // light gray; indexes 0 to 79 need the grid to hold at least 80 rows.
            for (int i = 0; i <= 79; i++)
                m_SLIX2Data[i].Color = Brushes.Transparent;
        }
        #region Execute / CanExecute Commands
        /// <summary>
        /// Checks if a command can be executed.
        /// </summary>
        /// <param name="arg">execution parameter.</param>
        /// <returns>true if execution can be performed.</returns>
        private bool CanExecuteCommand(object arg)
        {
            // Enablement is left wholly to the provider; the command argument is ignored.
            return m_provider.CanExecuteICodeCommand();
        }
        #region ExecuteReadBlockCommand
        private void ExecuteSLIX2_ReadBlockCommand(object arg)
        {
            // Queued at normal priority, so the command returns at once and the provider call and
            // grid updates run later on the dispatcher's thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {                
                try
                {
                    DataGridBackgroundColorTransparent();
                    ICodeData data = new ICodeData();

                    // Option byte 0 is sent for every read request built here.
                    byte option = 0x00;
                    // The multi-block path uses this value directly as a grid index, so the start
                    // label must convert to its block number.
                    byte firstblock = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.CMask);
                    byte NoofBlocks = SLIX2_NoOfBlocks;

                    data.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                    data.ArgumentMap.Add("FirstBlock", new List<object>() { firstblock, typeof(byte) });
                    data.ArgumentMap.Add("NoofBlocks", new List<object>() { NoofBlocks, typeof(byte) });
                    
                    // A count of 0 matches neither branch, so nothing is sent.
                    if (NoofBlocks == 1)
                    {
                        ICodeData retData = m_provider.ExecuteICodeCommand("SLIX2_ReadBlock", data);
                        // Status 0 with a non-null first Data entry counts as success; any other
                        // reply leaves the row as it was.
                        if (retData.Status == 0 && retData.ArgumentMap["Data"][0] != null)
                        {
                            byte[] ret = (retData.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                            // The row is found by label rather than by index, comparing
                            // case-insensitively.
                            SLIX2CardData item_to_update = (from item_to_update1 in m_SLIX2Data 
                                                     where item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)
                                                                    select item_to_update1).FirstOrDefault();

                            // The first four reply bytes become the block value; a reply shorter
                            // than four bytes throws and ends in the error box below.
                            byte[] ret1 = new byte[] { ret[0], ret[1], ret[2], ret[3] };

                            // A start label with no matching row skips the update.
                            if (item_to_update != null)
                            {
                                item_to_update.Data = HexStringConverter.ByteArrayToString2(ret1, MaskType.CMask);
                                item_to_update.Color = Brushes.LightGray;
                            }
                        }
                    }
                    else if (NoofBlocks > 1)
                    {
                        // The range must end within the 80 blocks: start 0x4C with 4 blocks gives
                        // 76 + 4 = 80 and passes, while 5 blocks gives 81 and shows the warning.
                        if (firstblock + NoofBlocks <= 80)
                        {
                            // To stop generate Error Message
                            ALLayer_SetConfig_Command(0x04, 1);
                            
                            // The same argument map, including the count, goes to the multi-block
                            // read.
                            ICodeData retData = m_provider.ExecuteICodeCommand("SLIX2_ReadMultipleBlock", data);
                            if (retData.Status == 0 && retData.ArgumentMap["Data"][0] != null)
                            {
                                // The reply is copied before slicing, so later changes to the
                                // provider's array do not reach the grid.
                                byte[] ret = (retData.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                                
                                    // We have to maintain only 4 bytes per block
                                    for (int idx = 0; idx <= NoofBlocks; idx++)
                                    {
                                        // Block idx starts at byte idx * 4; with three blocks the
                                        // offsets are 0, 4 and 8.
                                        int Offset = idx * 4;
                                        // Rows are updated only while the offset lies inside the
                                        // reply.
                                        if (Offset < ret.Count())
                                        {
                                            // Grid index is start plus offset, so start 0x10 and
                                            // idx 2 update row 18.
                                            SLIX2CardData item_to_update1 = m_SLIX2Data[firstblock + idx];
                                            byte[] returnA = { ret[Offset], ret[Offset + 1], ret[Offset + 2], ret[Offset + 3] };

                                            item_to_update1.Data = HexStringConverter.ByteArrayToString2(returnA, MaskType.CMask);
                                            item_to_update1.Color = Brushes.LightGray;
                                        }
                                    }
                                // Config 4 goes back to 0 once the reply has been parsed.
                                ALLayer_SetConfig_Command(0x04, 0);
                            }
                        }
                        else
                        {
                            // Shown when the requested range passes the last block.
                            MessageBox.Show("Accessible blocks for SLIX2 Card type: Block 1 to 80", "ICodeCommand SLIX2 MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                    }
                }
                catch (Exception)
                {                    
                    // Any exception in the read, such as a short reply or an unconvertible start
                    // label, ends in this one message box.
                    MessageBox.Show("SLIX2: Error in Readblock operation.", "ICodeCommand SLIX2 Memory",  MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }));
        }
        #endregion

        #region ExecuteWriteBlockCommand
        private void ExecuteSLIX2_WriteBlockCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // This handler has no outer try, unlike the read handler.
                DataGridBackgroundColorTransparent();
                // Start label converted to the block number used as the grid index.
                byte firstblock = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.CMask);
                // Widened to ushort because the write request sends the count as that type.
                ushort NoofBlocks = SLIX2_NoOfBlocks;
                // Write a byte at a time on the tag memory Noofblocks times
                //Byte Length handled through parsing
                byte[] inText = null;
                // One write request per block, each taking its bytes from the text in that block's
                // grid row.
                for (int idx = 0; idx < NoofBlocks; idx++)
                {
                    // Stops at block 80 with a warning; blocks written before that point stay
                    // written.
                    if ((idx + firstblock) < 80)
                    {
                        SLIX2CardData item_to_update = m_SLIX2Data[firstblock + idx];
                        // Block address sent as PageNo, such as 0x10 + 2 = 0x12 for the third
                        // block from 0x10.
                        byte addr = (byte)(idx + firstblock);
                        try
                        {
                            // Row text that fails conversion shows an error and stops the loop, so
                            // later blocks are not written.
                            inText = HexStringConverter.StringToByteArray(item_to_update.Data, MaskType.CMask);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("SLIX2: Error in Writeblock operation.", "ICodeCommand SLIX2 Memory", MessageBoxButton.OK, MessageBoxImage.Error);
                            break;
                        }
                        ICodeData data = new ICodeData();

                        // Each request carries one block's bytes, its address and the full count.
                        data.ArgumentMap.Add("Data", new List<object>() { inText, typeof(byte[]) });
                        data.ArgumentMap.Add("PageNo", new List<object>() { addr, typeof(byte) });
                        data.ArgumentMap.Add("NoofBlocks", new List<object>() { NoofBlocks, typeof(ushort) });

                        ICodeData retData =  m_provider.ExecuteICodeCommand("SLIX2_WriteBlock", data);
                        // Only successful writes are highlighted; a failed block stays transparent
                        // and the loop goes on.
                        if (retData.Status == 0)
                        {
                            item_to_update.Color = Brushes.LightGray;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Max blocks which can be written for SLIX2 Card type is : 80", "ICodeCommand SLIX2 MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        break;
                    }
                }
            }));
        }
        #endregion

        #region ExecuteLockBlockCommand
        private void ExecuteSLIX2_LockBlockCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Highlights are cleared, though this handler sets none itself.
                DataGridBackgroundColorTransparent();
                ICodeData data = new ICodeData();

                Byte option = 0x00;
                // Only the start block is locked; SLIX2_NoOfBlocks is not used.
                byte FirstBlock = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.CMask);
                data.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                data.ArgumentMap.Add("BlockNo", new List<object>() { FirstBlock, typeof(byte) });

                // The row is looked up after the reply, by the same case-insensitive label match
                // as the single read.
                ICodeData retData = m_provider.ExecuteICodeCommand("SLIX2_LockBlock", data);

                SLIX2CardData item_to_update = (from item_to_update1 in m_SLIX2Data
                                         where item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)
                                                        select item_to_update1).FirstOrDefault();
                // The row shows "Locked" only after a status 0 reply; the tag's state is not read
                // back.
                if (retData.Status == 0)
                {
                    item_to_update.LockStatus = "Locked";
                }
            }));
        }
        #endregion

        #region ExecuteWriteAFICommand
        private void ExecuteSLIX2_WriteAFICommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ICodeData data = new ICodeData();

                Byte option = 0x00;
                // AFI text converted to one byte; the reply to the write is not checked.
                byte AFI = HexStringConverter.StringToByte(SLIX2_AFI, MaskType.CMask);
                data.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                data.ArgumentMap.Add("AFI", new List<object>() { AFI, typeof(byte) });
                ICodeData retData = m_provider.ExecuteICodeCommand("SLIX2_WriteAFI", data);
            }));
        }
        #endregion

        #region ExecuteSLIX2_LockAFICommand
        private void ExecuteSLIX2_LockAFICommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ICodeData data = new ICodeData();

                // Only the option byte is sent.
                byte option = 0x00;
                data.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });

                // The reply is discarded, so the page shows no result for the lock.
                ICodeData retData = m_provider.ExecuteICodeCommand("SLIX2_LockAFI", data);
            }));
        }
        #endregion

        #region ExecuteSLIX2_WriteDSFIDCommand
        private void ExecuteSLIX2_WriteDSFIDCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ICodeData data = new ICodeData();

                byte option = 0x00;
                // DSFID text converted to one byte; the reply to the write is not checked.
                byte DSFID = HexStringConverter.StringToByte(SLIX2_DSFID, MaskType.CMask);
                data.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                data.ArgumentMap.Add("DSFID", new List<object>() { DSFID, typeof(byte) });
                ICodeData retData = m_provider.ExecuteICodeCommand("SLIX2_WriteDSFID", data);
            }));
        }
        #endregion

        #region ExecuteSLIX2_LockDSFIDCommand
        private void ExecuteSLIX2_LockDSFIDCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ICodeData data = new ICodeData();

                byte option = 0x00;
                data.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });

                // Only the option byte is sent; the reply is discarded.
                ICodeData retData = m_provider.ExecuteICodeCommand("SLIX2_LockDSFID", data);
            }));
        }
        #endregion

        #region ExecuteSLIX2_SetEASCommand
        private void ExecuteSLIX2_SetEASCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Runs without an argument map; the result is not shown.
                ICodeData retData = m_provider.ExecuteICodeCommand("SLIX2_SetEAS");
            }));
        }
        #endregion

        #region ExecuteSLIX2_ReSetEASCommand
        private void ExecuteSLIX2_ReSetEASCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Runs without an argument map; the result is not shown.
                ICodeData retData = m_provider.ExecuteICodeCommand("SLIX2_ReSetEAS");
            }));
        }
        #endregion

        #region ExecuteSLIX2_LockEASCommand
        private void ExecuteSLIX2_LockEASCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Runs without an argument map; the result is not shown.
                ICodeData retData = m_provider.ExecuteICodeCommand("SLIX2_LockEAS");
            }));
        }
        #endregion

        #region ExecuteSLIX2_WriteEASIDCommand
        private void ExecuteSLIX2_WriteEASIDCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    byte[] EASID = null;
                    ICodeData data = new ICodeData();                    
                    // Converts the padded EAS ID text to the byte array sent to the tag; a
                    // conversion failure shows the message box below.
                    EASID = HexStringConverter.StringToByteArray(SLIX2_EASID, MaskType.CMask);
                    data.ArgumentMap.Add("EASID", new List<object>() { EASID, typeof(byte[]) });
                    // The reply is not checked, so a failed write shows nothing.
                    m_provider.ExecuteICodeCommand("SLIX2_WriteEASID", data);
                }
                catch (Exception)
                {
                    MessageBox.Show("SLIX2: Error in Write EASID operation.", "ICodeCommand SLIX2", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }));
        }
        #endregion

        #region ExecuteSLIX2_EASAlarmCommand
        private void ExecuteSLIX2_EASAlarmCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ICodeData data = new ICodeData();
                byte[] EASMask = null;
                byte EASMaskLength = 0x00;

                // Mask length text converted to a single byte.
                EASMaskLength = HexStringConverter.StringToByte(SLIX2_EASMaskLength, MaskType.CMask);
                // Padded mask text converted to a byte array.
                EASMask = HexStringConverter.StringToByteArray(SLIX2_EASMask, MaskType.CMask);
                bool EASOption = SLIX2_EASchk;

                data.ArgumentMap.Add("EASMaskLength", new List<object>() { EASMaskLength, typeof(byte) });
                data.ArgumentMap.Add("EASMask", new List<object>() { EASMask, typeof(byte[]) });
                // EASOption carries the checkbox state as a bool.
                data.ArgumentMap.Add("EASOption", new List<object>() { EASOption, typeof(bool) });
                ICodeData retData = m_provider.ExecuteICodeCommand("SLIX2_EASAlarm", data);
                // A success with an empty result map changes neither the colour nor the alarm ID.
                // Red means the tag answered with data; green means it did not.
                if (retData.ArgumentMap.Count() > 0 || retData.Status != 0)
                {
                    // Data present on success turns the indicator red; status 0 with null data, or
                    // any non-zero status, turns it green and clears the alarm ID.
                    if (retData.Status == 0 && retData.ArgumentMap["Data"][0] != null)
                    {
                        byte[] tempData = (retData.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                        SLIX2_EASAlarmColor = Brushes.Red;
                        // Only a two-byte answer updates the alarm ID; other lengths keep the
                        // previous ID while the colour still turns red.
                        if (tempData.Count() == 2)
                            SLIX2_EASID_Alarm = HexStringConverter.ByteArrayToString2(tempData, MaskType.CMask);
                    }
                    else
                    {
                        SLIX2_EASAlarmColor = Brushes.Green;
                        SLIX2_EASID_Alarm = "";
                    }
                }
            }));
        }
        #endregion

        #region ExecuteSLIX2_GetSystemInformationCommand
        private void ExecuteSLIX2_GetSystemInformationCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Clears grid highlights, though this command changes no row.
                DataGridBackgroundColorTransparent();
                ICodeData data = new ICodeData();

                // Sent with an empty argument map.
                ICodeData returnvalue = m_provider.ExecuteICodeCommand("SLIX2_GetSystemInformation", data);


                // Fields change only on status 0 with non-null data; otherwise the last values
                // stay.
                if (returnvalue.Status == 0 && returnvalue.ArgumentMap["Data"][0] != null)
                {
                    byte[] ret = (returnvalue.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                    // Checks the copied array, which is null if the Data entry is not a byte
                    // array.
                    if (ret != null)
                    {
                        //Offset for AFI value is 10, change it if the response structure has different value
                        byte AFIval = ret[10];
                        SLIX2_GSI_AFI = HexStringConverter.ByteToString(AFIval, MaskType.CMask);

                        //Offset for DSFID value is 9, change it if the response structure has different value
                        byte DSFIDval = ret[9];
                        SLIX2_GSI_DSFID = HexStringConverter.ByteToString(DSFIDval, MaskType.CMask);

                        //Offset for MemorySize value is 11, change it if the response structure has different value
                        // Convert to decimal and add 1 to get the exact Memory size
                        byte MemorySizeVal = (byte)(ret[11] + 1);
                        // The byte cast keeps the sum in range: a raw 0x4F becomes 0x50, while
                        // 0xFF wraps to 0.
                        SLIX2_GSI_MemorySize = HexStringConverter.ByteToString(MemorySizeVal, MaskType.CMask);

                        //Offset for BlockSize value is 12, change it if the response structure has different value
                        // Convert to decimal and add 1 to get the exact block addr
                        byte BlockSizeVal = (byte)(ret[12] + 1);
                        // Same plus-one rule as the memory size: a raw 0x03 becomes 0x04.
                        SLIX2_GSI_BlockSize = HexStringConverter.ByteToString(BlockSizeVal, MaskType.CMask);
                    }
                }
            }));
        }
        #endregion

        #region ExecuteSLIX2_GetMultiBlockSecurityStatusCommand
        private void ExecuteSLIX2_GetMultiBlockSecurityStatusCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    // Clears highlights so that only the rows given a status below show light
                    // gray.
                    DataGridBackgroundColorTransparent();
                    ICodeData data = new ICodeData();
                    // Start label converted to the block number, used as the grid index in the
                    // range branch.
                    byte FirstBlock = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.CMask);
                    // Taken from the separate security status count, not from the grid selection.
                    byte Noofblocks = SLIX2_GetMutiBlockSecuritySettings_BlockNo;                                        
                    data.ArgumentMap.Add("FirstBlock", new List<object>() { FirstBlock, typeof(byte) });
                    data.ArgumentMap.Add("NoofBlocks", new List<object>() { Noofblocks, typeof(byte) });


                    // A count of 1 takes the single-row path; a count of 0 matches neither branch
                    // and sends nothing.
                    if (Noofblocks == 1|| Noofblocks.ToString() == string.Empty)
                    {

                        ICodeData returnvalue = m_provider.ExecuteICodeCommand("SLIX2_GetMultiBlockSecurityStatus", data);
                        // An empty result map leaves the grid untouched.
                        if (returnvalue.ArgumentMap.Count() > 0)
                        {
                            if (returnvalue.Status == 0 && returnvalue.ArgumentMap["Data"][0] != null)
                            {
                                byte[] ret = (returnvalue.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                                // The single row is found by label, like the single-block read.
                                SLIX2CardData item_to_update = (from item_to_update1 in m_SLIX2Data
                                                         where item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)
                                                                        select item_to_update1).FirstOrDefault();

                                // A first status byte of 0 shows "Un-Locked"; any other value
                                // shows "Locked".
                                if (ret[0] == 0x00)
                                {
                                    item_to_update.LockStatus = "Un-Locked";
                                }
                                else
                                {
                                    item_to_update.LockStatus = "Locked";
                                }
                                item_to_update.Color = Brushes.LightGray;
                            }                            
                        }
                    }
                    else if(Noofblocks > 1)
                    { 
                        // The same 80-block range rule as the multi-block read.
                        if (FirstBlock + Noofblocks <= 80)
                        {
                            ICodeData returnvalue = m_provider.ExecuteICodeCommand("SLIX2_GetMultiBlockSecurityStatus", data);
                            if (returnvalue.ArgumentMap.Count() > 0)
                            {
                                if (returnvalue.Status == 0 && returnvalue.ArgumentMap["Data"][0] != null)
                                {
                                    byte[] LockVal = (returnvalue.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                                    // One status byte per block, in order from the start block.
                                    for (int idx = 0; idx < Noofblocks; idx++)
                                    {
                                        // A reply shorter than the count stops the loop, leaving
                                        // later rows as they were.
                                        if (idx < LockVal.Count())
                                        {
                                            SLIX2CardData item_to_update = m_SLIX2Data[FirstBlock + idx];
                                            if (LockVal[idx] == 0x00)
                                            {
                                                item_to_update.LockStatus = "Un-Locked";
                                            }
                                            else
                                            {
                                                item_to_update.LockStatus = "Locked";
                                            }
                                            item_to_update.Color = Brushes.LightGray;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            
                        }
                        else
                        {
                            MessageBox.Show("Accessible blocks for SLIX2 Card type: Block 1 to 80", "ICodeCommand SLIX MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                    }                    
                }
                catch (Exception)
                {                    
                    // Any exception in the lookup or the parsing ends in this one message box.
                    MessageBox.Show("SLIX2: Error in GetMultiBlockSecurityStatus operation.", "ICodeCommand SLIX2",  MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }));
        }
        #endregion
        #endregion

        #region ClearAll
        /// <summary>
        /// ClearAll Button Event
        /// </summary>
        /// <param name="arg"></param>
        private void ClearAll(object arg)
        {
            // Calling function ChkUnaddressed_SetConfig_Command to clear unaddressed mode
            ChkUnaddressed_SetConfig_Command(0x00, 0x02);

            // Default Values of Memory start
            SelStatustxt = "UnAddressed-UnSelected";
            // The status defaults match those the constructor sets when no UID is selected.
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
            // Clears highlights on the old grid before it is replaced below.
            DataGridBackgroundColorTransparent();

            SLIX2_AFI = "00";
            SLIX2_DSFID = "00";
            // These setters pad the EAS ID and mask again, giving "0000".
            SLIX2_EASID = "00";
            SLIX2_EASID_Alarm = "";
            // Transparent hides the alarm indicator until the next alarm request.
            SLIX2_EASAlarmColor = Brushes.Transparent;
            SLIX2_EASMask = "00";
            SLIX2_EASMaskLength = "00";
            SLIX2_EASchk = false;
            // Count for the security status command goes back to its default of 1.
            SLIX2_GetMutiBlockSecuritySettings_BlockNo = 0x01;
            // Null empties the system information fields until the next Get System Information.
            SLIX2_GSI_AFI = null;
            SLIX2_GSI_BlockSize = null;
            SLIX2_GSI_DSFID = null;
            SLIX2_GSI_MemorySize = null;
            // Matches the single-row selection made below, whose setter also sets 1.
            SLIX2_NoOfBlocks = 1;

            // Replaced through the public setters so each new collection raises its notification.
            start = new ObservableCollection<String>();
            // The grid is rebound to an empty list, then filled below.
            ICodeSLIX2Data = new ObservableCollection<SLIX2CardData>();

            for (int loopCount = 0; loopCount <= 79; loopCount++)
            {
                string blockVal = String.Format("{0:X2}", loopCount);

                string lockStatus = "Unknown";
                // Adds through the property getter, which returns the collection just assigned.
                ICodeSLIX2Data.Add(new SLIX2CardData(blockVal, "00000000", lockStatus, Brushes.Transparent, false));
                start.Add(blockVal);
            }

            // list data with first row data selected initially
            SelectedSLIX2Data = new List<SLIX2CardData>() { ICodeSLIX2Data.First<SLIX2CardData>() };

            //list of blocks 80 blocks added to the datagrid
            StartAddrList = new ObservableCollection<string>(start);

            // Lets assume first block is initially selected
            SelectedStartAddr = StartAddrList.First<string>();

            // "#00000000" has zero alpha, so the result background becomes transparent.
            SLIX2_VerifySignatureColor = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00000000"));
        }
        #endregion

        #region Apply ICode Protocol
        /// <summary>
        /// Sets exactly one flag per call, chosen by card type, and returns the protocol service's
        /// reply.
        /// </summary>
        public CardTypeBData ApplyProtocol(CardType type)
        {
            // This first instance is replaced by the service's reply before it is returned.
            CardTypeBData ctData = new CardTypeBData();
            CardTypeBData data = new CardTypeBData();


            if (type == CardType.ICODE_SLI)
            {
                data.ArgumentMap.Add("TYPE_A", new List<object>() { true, typeof(bool) });
            }
            else if (type == CardType.ICODE_SLIX2)
            {
                // SLIX2 maps to the ISO 15693 flag; this is the only type this page passes in.
                data.ArgumentMap.Add("TYPE_ISO15693", new List<object>() { true, typeof(bool) });
            }
            else if (type == CardType.ICODE_EPC)
            {
                data.ArgumentMap.Add("TYPE_EPCUID", new List<object>() { true, typeof(bool) });
            }
            else
            {
                // Any card type not listed above sends the NONE flag.
                data.ArgumentMap.Add("NONE", new List<object>() { true, typeof(bool) });
            }

            // The built map is passed to the service, and its reply is what the caller receives.
            ctData = m_typebService.ApplyPrtocolSettings(data);
            return ctData;
        }
        #endregion

        #region ExecuteReadSignatureCommand
        private void ExecuteSLIX2_ReadSignatureCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Hides the previous validation result before reading.
                SetSigVerifyStatus(false);
                ICodeData data = new ICodeData();

                // Sent with an empty argument map.
                ICodeData returnvalue = m_provider.ExecuteICodeCommand("SLIX2_ReadSignature ", data);

                // Success means status 0 with a non-null Data entry.
                if (returnvalue.Status == 0 && returnvalue.ArgumentMap["Data"][0] != null)
                {
                    byte[] ret = (returnvalue.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                    // A second copy is kept as Signature for the validation command.
                    Signature = (returnvalue.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];

                    // Splits the first 32 bytes into two 16-byte halves for display; Array.Copy
                    // needs at least 32 bytes in the reply.
                    byte[] ret1 = new byte[16];
                    byte[] ret2 = new byte[16];

                    Array.Copy(ret, ret1, 16);
                    Array.Copy(ret, 16, ret2, 0, 16);
                    var display1 = new StringBuilder();

                    // First half on one line, second half on the next.
                    display1.AppendFormat(HexStringConverter.ByteArrayToString2(ret1, MaskType.CMask)+"\n");
                    display1.AppendFormat( HexStringConverter.ByteArrayToString2(ret2, MaskType.CMask));

                    ReadSignatureData = display1.ToString();
                }
                else
                {
                    // A failed read resets the whole page, as an RF reset does.
                    ClearAll(null);
                    return;
                }
            }));
        }
        #endregion

        #region ExecuteValidationCheckCommand
        private void ExecuteSLIX2_ValidationCheckCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ICodeData data = new ICodeData();
                byte[] UID = new byte[8];

                // Selected key text converted to bytes.
                byte[] publicKeyArray = HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.CMask);
                // The selected UID text is converted to bytes, then reversed, so the bytes go out
                // in the opposite order to the text.
                UID = HexStringConverter.StringToByteArray(m_provider.SelectedUid, MaskType.CMask);

                Array.Reverse(UID);

                data.ArgumentMap.Add("UID", new List<object>() { UID, typeof(byte[]) });                

                if (Signature == null)
                {
                    // A missing signature is still added to the map as a null entry.
                    data.ArgumentMap.Add("Signature", new List<object>() { null, typeof(byte[]) });
                }
                else
                {
                    data.ArgumentMap.Add("Signature", new List<object>() { Signature, typeof(byte[]) });
                }

                data.ArgumentMap.Add("PublicKey", new List<object>() { publicKeyArray, typeof(byte[]) });

                // The request is sent only with a signature, a key and a non-empty UID; otherwise
                // nothing changes on screen.
                if (Signature != null && publicKeyArray != null && UID != null && UID.Length > 0)
                {
                    ICodeData retData = m_provider.ExecuteICodeCommand("SLIX2_ValidationCheck", data);

                    // Only a non-null message other than the missing-library text reaches the
                    // result panel; a null message also takes the else branch.
                    if (retData.ErrorMessage != null && !retData.ErrorMessage.Equals(@"libeay32.dll not found"))
                    {
                        SetSigVerifyStatus(true);

                        // Status 0 gives PASS on a green background; any other status gives FAIL
                        // on red.
                        if (retData.Status == 0)
                        {
                            VerifySigStatus = PASS_MSG;
                            SLIX2_VerifySignatureColor = (SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#00FF00"));
                        }
                        else
                        {
                            VerifySigStatus = FAIL_MSG;
                            SLIX2_VerifySignatureColor = (SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#FF0000"));
                        }
                    }
                    else
                    {
                        // libeay32.dll is expected in the application directory; tell the user where to get it
                        string codeBaseDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                        // Strips the URI scheme prefix from CodeBase, using a prefix length kept
                        // in Constants, to get a plain directory path.
                        string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                        string libraryPath = appDirectory + "\\libeay32.dll";
                        // Shows the expected library path; the check is not repeated.
                        MessageBox.Show(libraryPath + " not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                    }
                }
            }));
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Override for BasePage execute function.
        /// </summary>
        public override void Execute()
        { }
        /// <summary>
        /// Serialize and Deserialize are empty, so they neither save nor restore this page's state.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        { }

        public override void Deserialize(Stream stream, IFormatter formatter)
        { }

        #region AL_SetConfig

        /// <summary>
        /// To configure Anticollision Layer
        /// </summary>
        private void ALLayer_SetConfig_Command(ushort ConfigId, ushort ConfigVal)
        {
            // Sends the pair as ushort values and, unlike the unaddressed setup, applies no
            // protocol first.
            ICodeData data = new ICodeData();
            data.ArgumentMap.Add("ConfigId", new List<object>() { ConfigId, typeof(ushort) });
            data.ArgumentMap.Add("ConfigVal", new List<object>() { ConfigVal, typeof(ushort) });

            // The reply is not checked; the multi-block read calls this with id 4, first to set 1
            // and then to set 0.
            m_provider.ExecuteICodeCommand("AL_SetConfig", data);
        }
        #endregion
    }
}
