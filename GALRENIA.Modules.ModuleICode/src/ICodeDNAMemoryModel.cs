/*
 * A view model for a 64-block tag memory grid and the tag's AFI, DSFID, EAS, system-information
 * and signature functions. The constructor builds 64 grid rows and a matching list of start
 * addresses, then subscribes ClearAll to the RF reset event. Each command handler queues its work
 * on the dispatcher and packs its arguments into an ICodeData ArgumentMap as [value, type] pairs.
 * It then sends a named command through the resolved provider and copies the reply into grid rows
 * or bound display properties. The start address and block count come from the grid selection or
 * from bound inputs. A signature must be read before the validation check has anything to send.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GALRENIA.History;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ProfileManager.Core;
using System.Threading;
using GALRENIA.Resources;
using System.Reflection;
using System.IO;
using Fasterflect;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Exposes bound properties and commands for one memory view. Every property setter raises
    /// Notify with its own name so the view refreshes after each assignment.
    /// </summary>
    public class ICodeDNAMemoryModel : BaseModel, IICodeDNAMemoryModel
    {
        /// <summary>
        /// Resolved by the name "ICodeProvider". Every tag command goes through it, its
        /// CanExecuteICodeCommand result enables or disables all commands, and its SelectedUid is
        /// read both at construction and during signature validation.
        /// </summary>
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Created directly rather than resolved from the container, and used only by
        /// ApplyProtocol.
        /// </summary>
        private readonly ActionService.ITypeBDao m_typebService;

        /// <summary>
        /// Each command field stays null until its property getter first runs, then holds the same
        /// RelayCommand for the life of the model.
        /// </summary>
        private RelayCommand m_DNA_ReadBlockCommand;
        private RelayCommand m_DNA_WriteBlockCommand;
        private RelayCommand m_DNA_LockBlockCommand;
        private RelayCommand m_DNA_WriteAFICommand;
        private RelayCommand m_DNA_LockAFICommand;
        private RelayCommand m_DNA_WriteDSFIDCommand;
        private RelayCommand m_DNA_LockDSFIDCommand;
        private RelayCommand m_DNA_SetEASCommand;
        private RelayCommand m_DNA_ReSetEASCommand;
        private RelayCommand m_DNA_LockEASCommand;
        private RelayCommand m_DNA_WriteEASIDCommand;
        private RelayCommand m_DNA_EASAlarmCommand;
        private RelayCommand m_DNA_GetSystemInformationCommand;
        private RelayCommand m_DNA_GetMultiBlockSecurityStatusCommand;
        private RelayCommand m_DNA_ReadSignatureCommand;
        private RelayCommand m_DNA_ValidationCheckCommand;
        /// <summary>
        /// Set to green or red only after a validation reply arrives.
        /// </summary>
        private SolidColorBrush m_VerifySignatureColor;
        /// <summary>
        /// Holds a single entry, added in the constructor, which also becomes the selected key.
        /// </summary>
        private ObservableCollection<string> m_PublicKeyList;
        private string m_PublicKeySelectedValue;
        private string m_VerifySigStatus = "";
        /// <summary>
        /// Toggled by SetSigVerifyStatus: hidden when a signature read starts and shown when a
        /// validation result is available.
        /// </summary>
        private Visibility m_SigStatusVis;
        private string m_ReadSignatureData;
        /// <summary>
        /// Holds the whole signature reply from the last successful read; the validation check
        /// sends it unchanged.
        /// </summary>
        private byte[] m_Signature;

        /// <summary>
        /// Always filled with 64 rows in block order, so the row at index n is block n. Handlers
        /// index it directly with that rule, e.g. m_DNAData[FirstBlk + i].
        /// </summary>
        private ObservableCollection<DNACardData> m_DNAData;
        private ObservableCollection<string> m_StartAddrList;
        /// <summary>
        /// Built in step with the grid rows so that StartAddrList holds the same two-digit block
        /// labels.
        /// </summary>
        private ObservableCollection<string> start;
        private string m_SelectedStartAddr;
        /// <summary>
        /// Block count for read and write. It starts at 1 and is changed by the grid selection or
        /// by binding.
        /// </summary>
        private byte m_NoofBlocks = 1;
        private string m_EASID;
        private string m_EASID_Alarm;
        private string m_EASMaskLength;
        private string m_EASMask;
        private bool m_EASchk;
        private SolidColorBrush m_EASAlarmColor;
        private string m_GSI_DSFID;
        private string m_GSI_AFI;
        private string m_GSI_MemorySize;
        private string m_GSI_BlockSize;
        /// <summary>
        /// The rows currently selected in the grid. Its count drives DNA_NoOfBlocks through the
        /// SelectedDNAData setter.
        /// </summary>
        private IList m_SelectedDNAData;
        /// <summary>
        /// Block count for the security status request. It is kept apart from DNA_NoOfBlocks, so
        /// the two operations can use different counts.
        /// </summary>
        private byte m_GetMutiBlockSecuritySettings_BlockNo = 1;
        /// <summary>
        /// Texts shown after a signature validation reply, with Status 0 giving PASS and any other
        /// status FAIL.
        /// </summary>
        private const string FAIL_MSG = "Result: FAIL";
        private const string PASS_MSG = "Result: PASS";
        private string m_AFI;
        private string m_DSFID;

        /// <summary>
        /// Resolves the provider, hooks the reset event, builds the grid and start-address list,
        /// and sets the input fields to their zero defaults through their setters.
        /// </summary>
        public ICodeDNAMemoryModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE DNA Memory ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>("ICodeProvider");

            // The handler runs on the UI thread because it rebuilds bound collections. Passing
            // true keeps a strong reference, so the subscription does not depend on this model
            // being held elsewhere.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            start = new ObservableCollection<string>();
            m_typebService = new ActionService.ActionService();

            m_PublicKeyList = new ObservableCollection<string>();
            m_PublicKeyList.Add("048878A2A2D3EEC336B4F261A082BD71F9BE11C4E2E896648B32EFA59CEA6E59F0");
            // Picks the only entry, so validation has a key without any user choice.
            m_PublicKeySelectedValue = m_PublicKeyList.First();

            // intializing dynamic 64 blocks 
            m_DNAData = new ObservableCollection<DNACardData>();

            // Block labels are two uppercase hex digits, so 0 gives "00", 10 gives "0A" and 63
            // gives "3F". Each row starts with eight zero hex digits, which is four bytes, and its
            // lock status is Unknown until a security status read.
            for (int i = 0; i < 64; i++)
            {
                string BlockNo = string.Format("{0:X2}", i);
                string Data = string.Format("Data");
                string LockStatus = "Unknown";
                m_DNAData.Add(new DNACardData(BlockNo, "00000000", LockStatus, Brushes.Transparent, false));
                start.Add(BlockNo);
            }
            // Assigned to the field, not through the setter, so the selection logic does not run
            // here. The start address and count are set separately on the next lines.
            m_SelectedDNAData = new List<DNACardData> { m_DNAData.First() };
            m_StartAddrList = new ObservableCollection<string>(start);
            m_SelectedStartAddr = m_StartAddrList.First();

            // The status texts are set only when the provider has no selected UID. Otherwise they
            // stay null until ClearAll runs.
            if (m_provider.SelectedUid == "")
            {
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = "";
            }

            // Goes through the setter, which pads the value, so DNA_EASID ends up as "0000".
            // DNA_EASMask below gets the same treatment.
            DNA_EASID = "00";
            DNA_EASMask = "00";
            DNA_EASMaskLength = "00";
            DNA_EASchk = false;
            DNA_AFI = "00";

            DNA_DSFID = "00";
        }

        /// <summary>
        /// Tag ICodeDNAData
        /// </summary>
        public ObservableCollection<DNACardData> ICodeDNAData
        {
            // ClearAll replaces this collection instead of emptying it, and the setter notifies
            // the view of the new instance.
            get { return m_DNAData; }
            set
            {
                m_DNAData = value;
                Notify("ICodeDNAData");
            }
        }

        /// <summary>
        /// Getter Setter for tag DNA_GSI_DSFID
        /// </summary>
        public string DNA_GSI_DSFID
        {
            get { return m_GSI_DSFID; }
            set
            {
                m_GSI_DSFID = value;
                Notify("DNA_GSI_DSFID");
            }
        }

        /// <summary>
        /// Getter Setter for tag DNA_GSI_AFI
        /// </summary>
        public string DNA_GSI_AFI
        {
            get { return m_GSI_AFI; }
            set
            {
                m_GSI_AFI = value;
                Notify("DNA_GSI_AFI");
            }
        }

        /// <summary>
        /// Getter Setter for tag DNA_GSI_MemorySize
        /// </summary>
        public string DNA_GSI_MemorySize
        {
            get { return m_GSI_MemorySize; }
            set
            {
                m_GSI_MemorySize = value;
                Notify("DNA_GSI_MemorySize");
            }
        }

        /// <summary>
        /// Getter Setter for tag DNA_GSI_BlockSize
        /// </summary>
        public string DNA_GSI_BlockSize
        {
            get { return m_GSI_BlockSize; }
            set
            {
                m_GSI_BlockSize = value;
                Notify("DNA_GSI_BlockSize");
            }
        }

        /// <summary>
        /// One selected row sets the start address to that row's block and the count to 1. Several
        /// rows set only the count, to the number of rows, and leave the start address from the
        /// last single selection. For example, click 05 and then extend to 07: the start is 05 and
        /// the count is 3. The read and write handlers then act on a contiguous range starting at
        /// that block.
        /// </summary>
        public IList SelectedDNAData
        {
            get { return m_SelectedDNAData; }
            set
            {
                // An empty selection matches neither branch, so the start address and count keep
                // their old values.
                m_SelectedDNAData = value;

                // first selected
                if (m_SelectedDNAData.Count == 1)
                {
                    DNACardData seltag = (DNACardData)m_SelectedDNAData[0];
                    SelectedStartAddr = seltag.Block;
                    DNA_NoOfBlocks = 1;
                }
                // multiple selections
                else if (m_SelectedDNAData.Count > 1)
                {
                    // calculate no of blocks
                    DNA_NoOfBlocks = (byte)(m_SelectedDNAData.Count);
                }

                Notify("SelectedDNAData");

            }
        }

        /// <summary>
        /// Tag StartAddrList
        /// </summary>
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
        /// Tag ICodeDNAEASID
        /// </summary>
        public string DNA_EASID
        {
            get
            {
                return m_EASID;
            }
            set
            {
                m_EASID = value;
                // The value is parsed as a hex integer and padded to four hex digits, so "00"
                // becomes "0000" and "12" becomes "0012". Text that is not a hex number throws
                // FormatException from the setter.
                int num = Convert.ToInt32(m_EASID, 16);
                // X4 sets a minimum width, so a value above four hex digits keeps all of them; for
                // example "12345" stays "12345".
                m_EASID = num.ToString("X4");
                Notify("DNA_EASID");
            }
        }

        /// <summary>
        /// Tag ICodeDNAEASIDAlarm
        /// </summary>
        public string DNA_EASID_Alarm
        {
            get
            {
                return m_EASID_Alarm;
            }
            set
            {
                // Written only by the EAS alarm handler. It shows the two bytes the alarm reply
                // returned, or is cleared when no alarm is reported.
                m_EASID_Alarm = value;
                Notify("DNA_EASID_Alarm");
            }
        }

        /// <summary>
        /// Tag ICodeDNAEASMaskLength
        /// </summary>
        public string DNA_EASMaskLength
        {
            get
            {
                return m_EASMaskLength;
            }
            set
            {
                // Unlike the mask, the length is stored as typed without hex parsing. It is
                // converted to a byte only when the alarm command is sent.
                m_EASMaskLength = value;
                Notify("DNA_EASMaskLength");
            }
        }

        /// <summary>
        /// Tag ICodeDNAEASAlarmColor
        /// </summary>
        public SolidColorBrush DNA_EASAlarmColor
        {
            get
            {
                return m_EASAlarmColor;
            }
            set
            {
                m_EASAlarmColor = value;
                Notify("DNA_EASAlarmColor");
            }
        }

        /// <summary>
        /// Tag ICodeDNAEASchk
        /// </summary>
        public bool DNA_EASchk
        {
            get
            {
                return m_EASchk;
            }
            set
            {
                // Passed as the boolean EASOption argument of the alarm command.
                m_EASchk = value;
                Notify("DNA_EASchk");
            }
        }

        /// <summary>
        /// Tag ICodeDNAEASMask
        /// </summary>
        public string DNA_EASMask
        {
            get
            {
                return m_EASMask;
            }
            set
            {
                m_EASMask = value;
                // The same hex parsing and four-digit padding as for the EAS ID applies to the
                // mask.
                int num = Convert.ToInt32(m_EASMask, 16);
                m_EASMask = num.ToString("X4");
                Notify("DNA_EASMask");
            }
        }

        /// <summary>
        /// Tag Selected StartAddr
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
        /// Tag NoOfBlocks
        /// </summary>
        public byte DNA_NoOfBlocks
        {
            get
            {
                return m_NoofBlocks;
            }
            set
            {
                // Read and write both use this count. A count of 0 makes the read send nothing and
                // the write loop run no iterations.
                m_NoofBlocks = value;
                Notify("DNA_NoOfBlocks");
            }
        }

        /// <summary>
        /// Number of blocks for the multiple block security status request
        /// </summary>
        public byte DNA_GetMutiBlockSecuritySettings_BlockNo
        {
            get { return m_GetMutiBlockSecuritySettings_BlockNo; }
            set
            {
                m_GetMutiBlockSecuritySettings_BlockNo = value;
                Notify("DNA_GetMutiBlockSecuritySettings_BlockNo");
            }
        }
        /// <summary>
        /// Getter Setter for tag AFI
        /// </summary>
        public string DNA_AFI
        {
            get
            {
                return m_AFI;
            }
            set
            {
                // Stored as typed. It is converted to one byte only when Write AFI is sent, so an
                // invalid value fails at that point, not here.
                m_AFI = value;
                Notify("DNA_AFI");
            }
        }

        /// <summary>
        /// Tag DSFID
        /// </summary>
        public string DNA_DSFID
        {
            get
            {
                return m_DSFID;
            }
            set
            {
                m_DSFID = value;
                Notify("DNA_DSFID");
            }
        }

        private string m_selUIDtxt;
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

        private string m_selStatustxt;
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

        private SolidColorBrush m_selStatustxtcolor;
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
        /// <summary>
        /// Tag SigStatusVis
        /// </summary>
        public Visibility SigStatusVis
        {
            get
            {
                return m_SigStatusVis;
            }
            set
            {
                m_SigStatusVis = value;
                Notify("SigStatusVis");
            }
        }

        /// <summary>
        /// SetSigVerifyStatus
        /// </summary>
        /// <param name="status"></param>
        private void SetSigVerifyStatus(bool status)
        {
            // Visibility.Collapsed takes no layout space, so the status line disappears entirely
            // rather than leaving a gap.
            if (status == true)
            {
                SigStatusVis = Visibility.Visible;
            }
            else
            {
                SigStatusVis = Visibility.Collapsed;
            }
        }


        public byte[] Signature
        {
            get
            {
                return m_Signature;
            }

            set
            {
                // Written only by a successful signature read. ClearAll does not reset it, so an
                // earlier signature stays available to validation.
                m_Signature = value;
                Notify("Signature");
            }
        }
        /// <summary>
        /// Gets the ICode DNA_Read Block for individual block command.
        /// </summary>
        public ICommand Cmd_DNA_ReadBlockCommand
        {
            get
            {
                // Every command below shares CanExecuteCommand, so they are all enabled or
                // disabled together by the provider's state.
                return m_DNA_ReadBlockCommand ?? (m_DNA_ReadBlockCommand = new RelayCommand(ExecuteDNA_ReadBlockCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_WriteBlock command.
        /// </summary>
        public ICommand Cmd_DNA_WriteBlockCommand
        {
            get
            {
                return m_DNA_WriteBlockCommand ?? (m_DNA_WriteBlockCommand = new RelayCommand(ExecuteDNA_WriteBlockCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_LockBlock command.
        /// </summary>
        public ICommand Cmd_DNA_LockBlockCommand
        {
            get
            {
                return m_DNA_LockBlockCommand ?? (m_DNA_LockBlockCommand = new RelayCommand(ExecuteDNA_LockBlockCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_WriteAFI command.
        /// </summary>
        public ICommand Cmd_DNA_WriteAFICommand
        {
            get
            {
                return m_DNA_WriteAFICommand ?? (m_DNA_WriteAFICommand = new RelayCommand(ExecuteDNA_WriteAFICommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_LockAFI command.
        /// </summary>
        public ICommand Cmd_DNA_LockAFICommand
        {
            get
            {
                return m_DNA_LockAFICommand ?? (m_DNA_LockAFICommand = new RelayCommand(ExecuteDNA_LockAFICommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_WriteDSFID command.
        /// </summary>
        public ICommand Cmd_DNA_WriteDSFIDCommand
        {
            get
            {
                return m_DNA_WriteDSFIDCommand ?? (m_DNA_WriteDSFIDCommand = new RelayCommand(ExecuteDNA_WriteDSFIDCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_LockDSFID command.
        /// </summary>
        public ICommand Cmd_DNA_LockDSFIDCommand
        {
            get
            {
                return m_DNA_LockDSFIDCommand ?? (m_DNA_LockDSFIDCommand = new RelayCommand(ExecuteDNA_LockDSFIDCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_SetEAS command.
        /// </summary>
        public ICommand Cmd_DNA_SetEASCommand
        {
            get
            {
                return m_DNA_SetEASCommand ?? (m_DNA_SetEASCommand = new RelayCommand(ExecuteDNA_SetEASCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_ReSetEAS command.
        /// </summary>
        public ICommand Cmd_DNA_ReSetEASCommand
        {
            get
            {
                return m_DNA_ReSetEASCommand ?? (m_DNA_ReSetEASCommand = new RelayCommand(ExecuteDNA_ReSetEASCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_LockEAS command.
        /// </summary>
        public ICommand Cmd_DNA_LockEASCommand
        {
            get
            {
                return m_DNA_LockEASCommand ?? (m_DNA_LockEASCommand = new RelayCommand(ExecuteDNA_LockEASCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_Write_EASID command.
        /// </summary>
        public ICommand Cmd_DNA_WriteEASIDCommand
        {
            get
            {
                return m_DNA_WriteEASIDCommand ?? (m_DNA_WriteEASIDCommand = new RelayCommand(ExecuteDNA_WriteEASIDCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_EASAlarm command.
        /// </summary>
        public ICommand Cmd_DNA_EASAlarmCommand
        {
            get
            {
                return m_DNA_EASAlarmCommand ?? (m_DNA_EASAlarmCommand = new RelayCommand(ExecuteDNA_EASAlarmCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_GetSystemInformation command.
        /// </summary>
        public ICommand Cmd_DNA_GetSystemInformationCommand
        {
            get
            {
                return m_DNA_GetSystemInformationCommand ?? (m_DNA_GetSystemInformationCommand = new RelayCommand(ExecuteDNA_GetSystemInformationCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode GetMultiBlockSecurityStatusCommand command.
        /// </summary>
        public ICommand Cmd_DNA_GetMultiBlockSecurityStatusCommand
        {
            get
            {
                return m_DNA_GetMultiBlockSecurityStatusCommand ?? (m_DNA_GetMultiBlockSecurityStatusCommand = new RelayCommand(ExecuteDNA_GetMultiBlockSecurityStatusCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ICode DNA_ReadSignatureCommand command.
        /// </summary>
        public ICommand Cmd_DNA_ReadSignatureCommand
        {
            get
            {
                return m_DNA_ReadSignatureCommand ?? (m_DNA_ReadSignatureCommand = new RelayCommand(ExecuteDNA_ReadSignatureCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Gets the ICode DNA_ValidationCheckCommand command.
        /// </summary>
        public ICommand Cmd_DNA_ValidationCheckCommand
        {
            get
            {
                return m_DNA_ValidationCheckCommand ?? (m_DNA_ValidationCheckCommand = new RelayCommand(ExecuteDNA_ValidationCheckCommand, CanExecuteCommand));
            }
        }

        public ObservableCollection<string> PublicKeyList
        {
            get
            {
                return m_PublicKeyList;
            }
            set
            {
                m_PublicKeyList = value;
                Notify("PublicKey");
            }
        }

        /// <summary>
        /// The hex string is converted to bytes only when validation runs.
        /// </summary>
        public string PublicKeySelectedValue
        {
            get
            {
                return m_PublicKeySelectedValue;
            }
            set
            {
                m_PublicKeySelectedValue = value;
                Notify("PublicKeySelectedValue");
            }
        }

        /// <summary>
        /// Signature verification result text.
        /// </summary>
        public string VerifySigStatus
        {
            get
            {
                return m_VerifySigStatus;
            }
            set
            {
                // Shown only while SigStatusVis is Visible. ClearAll does not reset it.
                m_VerifySigStatus = value;
                Notify("VerifySigStatus");
            }
        }
        public string ReadSignatureData
        {
            get
            {
                return m_ReadSignatureData;
            }
            set
            {
                m_ReadSignatureData = value;
                Notify("ReadSignatureData");
            }
        }
        public SolidColorBrush DNA_VerifySignatureColor
        {
            get
            {
                return m_VerifySignatureColor;
            }
            set
            {
                m_VerifySignatureColor = value;
                Notify("DNA_VerifySignatureColor");
            }
        }
        /// <summary>
        /// Removes the highlight from every row. Operations call this first and then paint
        /// LightGray only the rows they touched, so only the last operation's rows stay
        /// highlighted. The fixed count of 64 matches the number of rows the grid is always built
        /// with.
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {

            for (int i = 0; i < 64; ++i)
            {
                m_DNAData[i].Color = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Determines whether this instance can execute the specified arg.
        /// </summary>
        /// <param name="arg">The arg.</param>
        /// <returns></returns>
        bool CanExecuteCommand(object arg)
        {
            // Delegated entirely to the provider, with the argument ignored.
            return m_provider.CanExecuteICodeCommand();
        }

        /// <summary>
        /// Reads one block or a range into the grid. The work is queued on the dispatcher, so the
        /// command returns before the read runs. Any exception inside, including a reply shorter
        /// than expected, ends in the error message box.
        /// </summary>
        void ExecuteDNA_ReadBlockCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();

                    // creating action service object
                    ActionService.ICodeData data = new ActionService.ICodeData();
                    // Option byte 0 is sent for both the single-block and the multi-block request.
                    byte opt = 0;
                    // get the First Block address frm property and convert to byte
                    byte FirstBlk = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.MaskWhenCopy);
                    byte noblks = DNA_NoOfBlocks;

                    data.ArgumentMap.Add("Option", new List<object>() { opt, typeof(byte) });
                    data.ArgumentMap.Add("FirstBlock", new List<object>() { FirstBlk, typeof(byte) });
                    data.ArgumentMap.Add("NoofBlocks", new List<object>() { noblks, typeof(byte) });

                    // read single block
                    if (noblks == 1)
                    {
                        ActionService.ICodeData returnData = m_provider.ExecuteICodeCommand("DNA_ReadBlock", data);
                        //Checking for return null and exceptions..
                        if (returnData.Status == 0)
                        {
                            if (returnData.ArgumentMap["Data"][0] != null)
                            {
                                //Byte array clone to store complete data frm Card
                                byte[] arrayStoreValue = (byte[])(returnData.ArgumentMap["Data"][0] as byte[]).Clone();

                                // Finds the row by comparing labels without regard to case rather
                                // than by index, so a start address with no matching row leaves
                                // the grid unchanged.
                                DNACardData reader = m_DNAData.Where(item_to_update => item_to_update.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                                // Only the first four bytes, one block, are shown, and any further
                                // reply bytes are ignored. A reply under four bytes throws and is
                                // caught below.
                                byte[] partialData = new byte[4] { arrayStoreValue[0], arrayStoreValue[1], arrayStoreValue[2], arrayStoreValue[3] };

                                if (reader != null)
                                {
                                    reader.Data = HexStringConverter.ByteArrayToString2(partialData, MaskType.MaskWhenCopy);
                                    reader.Color = Brushes.LightGray;
                                }
                            }
                        }
                    }
                    else if (noblks > 1)
                    {

                        // The range must end within the 64 rows. For example, start 0x3E (62) with
                        // 2 blocks gives 64 and is allowed, while 3 blocks gives 65 and shows the
                        // message instead of sending.
                        if (FirstBlk + noblks <= 64)
                        {
                            ActionService.ICodeData returnData = m_provider.ExecuteICodeCommand("DNA_ReadMultipleBlock", data);
                            //Checking for return null and exceptions..

                            if (returnData.Status == 0)
                            {
                                if (returnData.ArgumentMap["Data"][0] != null)
                                {
                                    //Byte array clone to store complete data frm Card
                                    byte[] arrayStoreValue = (byte[])(returnData.ArgumentMap["Data"][0] as byte[]).Clone();
                                    for (int i = 0; i < noblks; i++)
                                    {
                                        // Reply byte i*4 starts block i. For example, with 3
                                        // blocks the bytes 4 to 7 fill row FirstBlk + 1.
                                        int startIndex = i * 4;
                                        // Rows past the end of a short reply are skipped, not
                                        // cleared, so they keep their earlier data.
                                        if (startIndex < arrayStoreValue.Count())
                                        {
                                            DNACardData reader = m_DNAData[FirstBlk + i];
                                            byte[] partialData = new byte[4] { arrayStoreValue[startIndex], arrayStoreValue[startIndex + 1], arrayStoreValue[startIndex + 2], arrayStoreValue[startIndex + 3] };
                                            reader.Data = HexStringConverter.ByteArrayToString2(partialData, MaskType.MaskWhenCopy);     // Block1, ..... Block16
                                            reader.Color = Brushes.LightGray;                                               // Background color LightGray
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Accessible blocks for DNA Card type: Block 1 to 64", "ICodeCommand DNA MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            return;
                        }
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("DNA: Error in Readblock operation.", "ICodeCommand DNA Memory", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }));
        }

        /// <summary>
        /// Writes each block of the range with its own command, taking the data from the grid rows
        /// as the user edited them. There is no rollback: a stop part way leaves earlier blocks
        /// already written on the tag. Exceptions from the provider call are not caught inside this
        /// handler.
        /// </summary>
        void ExecuteDNA_WriteBlockCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();

                // get the Start Block address frm property and convert to byte
                byte fistBlk = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.MaskWhenCopy);
                // get the No Of Blocks frm property
                ushort noblks = DNA_NoOfBlocks;

                // Iterate the grid items and fetch the tag data nd write it into card one by one
                byte[] arrayData = null;

                for (int i = 0; i < noblks; i++)
                {
                    // Blocks before the limit are written before the check fails. For example,
                    // start 62 with a count of 3 writes blocks 62 and 63, then block 64 shows the
                    // message and ends the loop.
                    if (i + fistBlk < 64)
                    {
                        DNACardData writer = m_DNAData[fistBlk + i];
                        byte currentBlock = (byte)(i + fistBlk);
                        try
                        {
                            // Parses the row's hex text into bytes. If parsing fails, the error
                            // box is shown and the remaining blocks are not written.
                            arrayData = HexStringConverter.StringToByteArray(writer.Data, MaskType.MaskWhenCopy);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("DNA: Error in Writeblock operation.", "ICodeCommand DNA Memory", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }

                        ActionService.ICodeData iCodedata = new ActionService.ICodeData();

                        iCodedata.ArgumentMap.Add("Data", new List<object>() { arrayData, typeof(byte[]) });
                        iCodedata.ArgumentMap.Add("PageNo", new List<object>() { currentBlock, typeof(byte) });
                        // Every single-block request carries the full range count, not 1.
                        iCodedata.ArgumentMap.Add("NoofBlocks", new List<object>() { noblks, typeof(ushort) });

                        ActionService.ICodeData returnData = m_provider.ExecuteICodeCommand("DNA_WriteBlock", iCodedata);

                        // A failed status leaves the row transparent, with no message, and the
                        // loop goes on to the next block.
                        if (returnData.Status == 0)
                        {
                            writer.Color = Brushes.LightGray;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Max blocks which can be written for DNA Card type is : 64", "ICodeCommand DNA MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                }
            }));
        }

        /// <summary>
        /// Locks only the start block, whatever the block count or selection. The row is marked
        /// Locked only when Status is 0 and is not highlighted.
        /// </summary>
        void ExecuteDNA_LockBlockCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();

                // creating action service object
                ActionService.ICodeData data = new ActionService.ICodeData();
                byte opt = 0;
                byte BlkNo = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.MaskWhenCopy);

                data.ArgumentMap.Add("Option", new List<object>() { opt, typeof(byte) });
                data.ArgumentMap.Add("BlockNo", new List<object>() { BlkNo, typeof(byte) });

                ActionService.ICodeData returnData = m_provider.ExecuteICodeCommand("DNA_LockBlock", data);

                // The row is looked up by label. If no row matches, reader is null and setting
                // LockStatus throws; this handler has no try/catch.
                DNACardData reader = m_DNAData.Where(item_to_update => item_to_update.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                if (returnData.Status == 0)
                {
                    reader.LockStatus = "Locked";
                }
            }));
        }

        /// <summary>
        /// Sends the AFI byte with option 0. The reply is ignored, so the view shows no success or
        /// failure.
        /// </summary>
        void ExecuteDNA_WriteAFICommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.ICodeData data = new ActionService.ICodeData();
                byte opt = 0;
                byte AFI = HexStringConverter.StringToByte(DNA_AFI, MaskType.MaskWhenCopy);

                data.ArgumentMap.Add("Option", new List<object>() { opt, typeof(byte) });
                data.ArgumentMap.Add("AFI", new List<object>() { AFI, typeof(byte) });

                m_provider.ExecuteICodeCommand("DNA_WriteAFI", data);
            }));
        }

        /// <summary>
        /// Sends only the option byte and ignores the reply, as the DSFID lock below also does.
        /// </summary>
        void ExecuteDNA_LockAFICommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.ICodeData data = new ActionService.ICodeData();
                byte opt = 0;

                data.ArgumentMap.Add("Option", new List<object>() { opt, typeof(byte) });
                m_provider.ExecuteICodeCommand("DNA_LockAFI", data);
            }));
        }

        void ExecuteDNA_WriteDSFIDCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.ICodeData data = new ActionService.ICodeData();
                byte opt = 0;
                // The DSFID field is not normalised by its setter. Its hex text is turned into a
                // single byte here.
                byte DSFID = HexStringConverter.StringToByte(DNA_DSFID, MaskType.MaskWhenCopy);

                data.ArgumentMap.Add("Option", new List<object>() { opt, typeof(byte) });
                data.ArgumentMap.Add("DSFID", new List<object>() { DSFID, typeof(byte) });

                m_provider.ExecuteICodeCommand("DNA_WriteDSFID", data);
            }));
        }

        void ExecuteDNA_LockDSFIDCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // creating action service object
                ActionService.ICodeData data = new ActionService.ICodeData();
                byte opt = 0;

                data.ArgumentMap.Add("Option", new List<object>() { opt, typeof(byte) });
                m_provider.ExecuteICodeCommand("DNA_LockDSFID", data);
            }));
        }

        void ExecuteDNA_SetEASCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Sent with no argument map at all. SetEAS, ResetEAS and LockEAS all ignore their
                // replies.
                m_provider.ExecuteICodeCommand("DNA_SetEAS");
            }));
        }

        void ExecuteDNA_ReSetEASCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                m_provider.ExecuteICodeCommand("DNA_ReSetEAS");
            }));
        }

        void ExecuteDNA_LockEASCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                m_provider.ExecuteICodeCommand("DNA_LockEAS");
            }));
        }

        /// <summary>
        /// Sends the EAS ID as bytes. Because the setter pads it to four hex digits, this is
        /// normally two bytes: "12" becomes "0012", which becomes 00 12. Conversion or provider
        /// errors are caught and shown in a message box.
        /// </summary>
        void ExecuteDNA_WriteEASIDCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    byte[] EASid = null;
                    // creating action service object
                    ActionService.ICodeData data = new ActionService.ICodeData();
                    EASid = HexStringConverter.StringToByteArray(DNA_EASID, MaskType.MaskWhenCopy);

                    data.ArgumentMap.Add("EASID", new List<object>() { EASid, typeof(byte[]) });

                    m_provider.ExecuteICodeCommand("DNA_WriteEASID", data);
                }
                catch (Exception)
                {
                    MessageBox.Show("DNA: Error in Write EASID operation.", "ICodeCommand DNA", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }));
        }

        /// <summary>
        /// Sends the mask length, the mask bytes and the checkbox option, then shows the outcome.
        /// Red means the tag returned data. If that data is exactly two bytes it is shown as the
        /// alarm EAS ID; any other length leaves the previous text in place.
        /// </summary>
        void ExecuteDNA_EASAlarmCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.ICodeData data = new ActionService.ICodeData();
                byte[] mask = null;
                byte masklength = 0;
                masklength = HexStringConverter.StringToByte(DNA_EASMaskLength, MaskType.MaskWhenCopy);
                // The mask has been padded to four hex digits by its setter, so it is normally
                // sent as two bytes.
                mask = HexStringConverter.StringToByteArray(DNA_EASMask, MaskType.MaskWhenCopy);
                bool opt = DNA_EASchk;

                data.ArgumentMap.Add("EASMaskLength", new List<object>() { masklength, typeof(byte) });
                data.ArgumentMap.Add("EASMask", new List<object>() { mask, typeof(byte[]) });
                data.ArgumentMap.Add("EASOption", new List<object>() { opt, typeof(bool) });

                ActionService.ICodeData returnData = m_provider.ExecuteICodeCommand("DNA_EASAlarm", data);

                // A success with no arguments changes no display fields. Otherwise any status other
                // than 0, or a null payload, is shown as no alarm in green.
                if (returnData.ArgumentMap.Count() > 0 || returnData.Status != 0)
                {
                    if ((returnData.Status == 0) && (returnData.ArgumentMap["Data"][0] != null))
                    {
                        byte[] data1;
                        data1 = (byte[])(returnData.ArgumentMap["Data"][0] as byte[]).Clone();
                        DNA_EASAlarmColor = Brushes.Red;
                        if (data1.Count() == 2)
                        {
                            DNA_EASID_Alarm = HexStringConverter.ByteArrayToString2(data1, MaskType.MaskWhenCopy);
                        }
                    }
                    else
                    {
                        DNA_EASAlarmColor = Brushes.Green;
                        DNA_EASID_Alarm = "";
                    }
                }
            }));
        }

        /// <summary>
        /// Reads the system information and fills the four GSI display fields.
        /// </summary>
        void ExecuteDNA_GetSystemInformationCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //======Grid Cleared========//
                DataGridBackgroundColorTransparent();

                ActionService.ICodeData data = new ActionService.ICodeData();
                ActionService.ICodeData returnData = m_provider.ExecuteICodeCommand("DNA_GetSystemInformation", data);
                //Checking for return null and exceptions..
                if (returnData.Status == 0)
                {
                    if (returnData.ArgumentMap["Data"][0] != null)
                    {
                        byte[] outval;
                        outval = (byte[])(returnData.ArgumentMap["Data"][0] as byte[]).Clone();
                        if (outval != null)
                        {
                            // The fixed offsets 9 to 12 assume the reply layout holds DSFID, AFI,
                            // block count and block size at those positions. A shorter reply
                            // throws, and this method has no try/catch.
                            byte temp7 = outval[10];
                            DNA_GSI_AFI = HexStringConverter.ByteToString(temp7, MaskType.MaskWhenCopy);
                            byte temp8 = outval[9];
                            DNA_GSI_DSFID = HexStringConverter.ByteToString(temp8, MaskType.MaskWhenCopy);
                            // The count and size are shown as the stored byte plus one. For
                            // example, 0x3F is shown as "40" and 0x03 as "04". The byte cast
                            // wraps, so 0xFF plus one is shown as "00".
                            byte temp9 = (byte)(outval[11] + 1);
                            DNA_GSI_MemorySize = HexStringConverter.ByteToString(temp9, MaskType.MaskWhenCopy);
                            byte temp10 = (byte)(outval[12] + 1);
                            DNA_GSI_BlockSize = HexStringConverter.ByteToString(temp10, MaskType.MaskWhenCopy);
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Reads lock status for one block or a range and writes Locked or Un-Locked into the rows,
        /// highlighting them. The start block comes from SelectedStartAddr, and the count comes
        /// from its own property rather than DNA_NoOfBlocks. Errors are caught and shown in a
        /// message box.
        /// </summary>
        void ExecuteDNA_GetMultiBlockSecurityStatusCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();

                    ActionService.ICodeData data = new ActionService.ICodeData();

                    byte blocknumber = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.MaskWhenCopy);
                    byte noofblocks = DNA_GetMutiBlockSecuritySettings_BlockNo;

                    data.ArgumentMap.Add("FirstBlock", new List<object>() { blocknumber, typeof(byte) });
                    data.ArgumentMap.Add("NoofBlocks", new List<object>() { noofblocks, typeof(byte) });

                    // A count of 1 takes this branch. A count of 0 matches neither branch, so
                    // nothing is sent.
                    if ((noofblocks == 1) || (noofblocks.ToString()) == string.Empty)
                    {
                        ActionService.ICodeData returnData = m_provider.ExecuteICodeCommand("DNA_GetMultiBlockSecurityStatus", data);

                        if (returnData.Status == 0)
                        {
                            if (returnData.ArgumentMap["Data"][0] != null)
                            {
                                byte[] arrayData = (byte[])(returnData.ArgumentMap["Data"][0] as byte[]).Clone();

                                DNACardData reader = m_DNAData.Where(item_to_update => item_to_update.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                                // A zero status byte marks the block Un-Locked, and any non-zero
                                // value marks it Locked.
                                if (arrayData[0] == (byte)0)//Lock bit
                                {
                                    reader.LockStatus = "Un-Locked";
                                }
                                else
                                {
                                    reader.LockStatus = "Locked";
                                }
                                reader.Color = Brushes.LightGray;
                            }
                        }
                    }

                    else if (noofblocks > 1)
                    {

                        // The range limit works as in the read handler: start plus count may be at
                        // most 64.
                        if ((blocknumber + noofblocks) <= 64)
                        {

                            ActionService.ICodeData returnData = m_provider.ExecuteICodeCommand("DNA_GetMultiBlockSecurityStatus", data);

                            if (returnData.Status == 0)
                            {
                                if (returnData.ArgumentMap["Data"][0] != null)
                                {
                                    byte[] arrayData = (byte[])(returnData.ArgumentMap["Data"][0] as byte[]).Clone();

                                    for (int i = 0; i <= noofblocks; i++)
                                    {
                                        if (i < arrayData.Count())
                                        {

                                            // Reply bytes are matched to rows by position, with
                                            // byte i going to row blocknumber + i. The i < length
                                            // check skips positions the reply does not cover.
                                            DNACardData reader = m_DNAData[blocknumber + i];

                                            if (arrayData[i] == (byte)0)//Lock bit
                                            {
                                                reader.LockStatus = "Un-Locked";
                                            }
                                            else
                                            {
                                                reader.LockStatus = "Locked";
                                            }
                                            reader.Color = Brushes.LightGray;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Accessible blocks for DNA Card type: Block 1 to 64", "ICodeCommand DNA MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);


                            return;
                        }
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("DNA: Error in GetMultiBlockSecurityStatus operation.", "ICodeCommand DNA MemorySize", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }));
        }

        /// <summary>
        /// Reads the signature and stores the full reply in Signature for later validation. It
        /// shows the first 16 bytes as one hex line and the next 16 bytes as a second line. Any
        /// non-zero status or null data resets the whole view through ClearAll.
        /// </summary>
        private void ExecuteDNA_ReadSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Hides the previous verification result so that it is not shown next to a new
                // signature.
                SetSigVerifyStatus(false);
                ActionService.ICodeData data = new ActionService.ICodeData();
                ActionService.ICodeData returnData = m_provider.ExecuteICodeCommand("DNA_ReadSignature ", data);
                //Checking for return null and exceptions..
                if (returnData.Status == 0)
                {
                    if (returnData.ArgumentMap["Data"][0] != null)
                    {
                        byte[] arrayStoreValue = (byte[])(returnData.ArgumentMap["Data"][0] as byte[]).Clone();
                        // Cloned separately from the copy used for display, so later changes to
                        // either array do not affect the other.
                        Signature = (byte[])(returnData.ArgumentMap["Data"][0] as byte[]).Clone();
                        byte[] R = new byte[16];
                        byte[] S = new byte[16];
                        Array.Copy(arrayStoreValue, R, 16);
                        Array.Copy(arrayStoreValue, 16, S, 0, 16);
                        StringBuilder strSb = new StringBuilder();
                        strSb.AppendFormat(HexStringConverter.ByteArrayToString2(R, MaskType.MaskWhenCopy) + "\n");
                        strSb.AppendFormat(HexStringConverter.ByteArrayToString2(S, MaskType.MaskWhenCopy));
                        ReadSignatureData = strSb.ToString();
                        return;
                    }
                }
                // Reached only when no signature was stored. ClearAll does not reset Signature, so
                // a signature from an earlier successful read remains.
                ClearAll(null);
            }));
        }

        /// <summary>
        /// Verifies the read signature against the selected public key.
        /// </summary>
        private void ExecuteDNA_ValidationCheckCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.ICodeData data = new ActionService.ICodeData();

                byte[] arrayPublickey = new byte[8];
                byte[] publickey = HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.MaskWhenCopy);
                // Despite its name, arrayPublickey ends up holding the selected UID as bytes. This
                // replaces the eight-byte array created above.
                arrayPublickey = HexStringConverter.StringToByteArray(m_provider.SelectedUid, MaskType.MaskWhenCopy);
                // Reverses the UID byte order before sending, so bytes 01 02 … 08 go out as 08 …
                // 02 01.
                Array.Reverse(arrayPublickey);

                data.ArgumentMap.Add("UID", new List<object>() { arrayPublickey, typeof(byte[]) });

                if (Signature == null)
                {
                    // on Null passing null to Signature
                    data.ArgumentMap.Add("Signature", new List<object>() { null, typeof(byte[]) });

                }
                else
                {
                    // if not null passing the incoming signature array
                    data.ArgumentMap.Add("Signature", new List<object>() { Signature, typeof(byte[]) });
                }
                // passing public key array
                data.ArgumentMap.Add("PublicKey", new List<object>() { publickey, typeof(byte[]) });

                if ((Signature != null) && (publickey != null) && (arrayPublickey != null) && (arrayPublickey.Length > 0))
                {
                    ActionService.ICodeData returnData = m_provider.ExecuteICodeCommand("DNA_ValidationCheck", data);
                    SolidColorBrush sciBrush = new SolidColorBrush();

                    // A result is shown only when the reply carries an error message that is not
                    // the library-missing text. A null message therefore also leads to the
                    // missing-library box.
                    if ((returnData.ErrorMessage != null) && (!(returnData.ErrorMessage).Equals("libeay32.dll not found")))
                    {
                        SetSigVerifyStatus(true);
                        if (returnData.Status == 0)
                        {
                            VerifySigStatus = PASS_MSG;
                            DNA_VerifySignatureColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FF00");
                        }
                        else
                        {
                            VerifySigStatus = FAIL_MSG;
                            DNA_VerifySignatureColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
                        }
                    }
                    else
                    {
                        string codeBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                        // Strips a fixed number of leading characters,
                        // Constants.CODE_BASE_PREFIX_LENGTH, from the code-base directory to form
                        // the folder where the library file is expected.
                        string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                        string libraryPath = appDirectory + "\\libeay32.dll";
                        MessageBox.Show(libraryPath + " not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                    }
                }
            }));
        }
        /// <summary>
        /// clear all the grid contents.
        /// </summary>
        private void ClearAll(object arg)
        {
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
            // Runs on the old rows just before they are replaced.
            DataGridBackgroundColorTransparent();
            DNA_AFI = "00";
            DNA_DSFID = "00";
            // Goes through the padding setter, so the field becomes "0000". The mask below does
            // the same.
            DNA_EASID = "00";
            DNA_EASID_Alarm = "";
            DNA_EASAlarmColor = Brushes.Transparent;
            DNA_EASMask = "00";
            DNA_EASMaskLength = "00";
            DNA_EASchk = false;
            DNA_GetMutiBlockSecuritySettings_BlockNo = 1;
            DNA_GSI_AFI = null;
            DNA_GSI_BlockSize = null;
            DNA_GSI_DSFID = null;
            DNA_GSI_MemorySize = null;
            DNA_NoOfBlocks = 1;

            start = new ObservableCollection<string>();
            // New collections are assigned through the setters so the view is notified of the
            // replacement. The rows are rebuilt exactly as in the constructor.
            ICodeDNAData = new ObservableCollection<DNACardData>();
            // intializing dynamic 64 blocks 
            for (int i = 0; i < 64; i++)
            {
                string BlockNo = string.Format("{0:X2}", i);
                string Data = string.Format("Data");
                string LockStatus = "Unknown";
                ICodeDNAData.Add(new DNACardData(BlockNo, "00000000", LockStatus, Brushes.Transparent, false));
                start.Add(BlockNo);
            }
            // Goes through the setter, so the single selection sets the start address to "00" and
            // the count to 1.
            SelectedDNAData = new List<DNACardData> { ICodeDNAData.First() };
            StartAddrList = new ObservableCollection<string>(start);
            SelectedStartAddr = StartAddrList.First();
        }

        /// <summary>
        /// Maps the card type to a single flag key set to true and passes it to the protocol
        /// settings service, returning that service's result. TypeB maps to the ISO 15693 key, and
        /// any type other than TypeA, TypeB or Epc sends "NONE".
        /// </summary>
        public ActionService.CardTypeBData ApplyProtocol(CardType type)
        {
            ActionService.CardTypeBData cardTypeBService = new ActionService.CardTypeBData();
            ActionService.CardTypeBData data = new ActionService.CardTypeBData();

            if (type == CardType.TypeA)
            {
                data.ArgumentMap.Add("TYPE_A", new List<object>() { true, typeof(bool) });
            }
            else if (type == CardType.TypeB)
            {
                data.ArgumentMap.Add("TYPE_ISO15693", new List<object>() { true, typeof(bool) });
            }
            else if (type == CardType.Epc)
            {
                data.ArgumentMap.Add("TYPE_EPCUID", new List<object>() { true, typeof(bool) });
            }
            else  // CardType.None
            {
                data.ArgumentMap.Add("NONE", new List<object>() { true, typeof(bool) });
            }

            // Overwrites the object created on entry, so the caller receives only the service's
            // result.
            cardTypeBService = m_typebService.ApplyPrtocolSettings(data);
            return cardTypeBService;
        }

        /// <summary>
        /// Has an empty body, so calling Execute on this model does nothing.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Serialize writes nothing and Deserialize reads nothing, so none of this model's state is
        /// saved or restored through them.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }

        /// <summary>
        /// Sends "GetConfig" with both integers and reads "ConfigVal" back from the reply's first
        /// element. The cast throws if that element is not a boxed int.
        /// </summary>
        private void GetConfig_Command(int ConfigId, int ConfigVal)
        {
            // creating action service object
            ActionService.ICodeData data = new ActionService.ICodeData();

            data.ArgumentMap.Add("ConfigId", new List<object>() { ConfigId, typeof(int) });
            data.ArgumentMap.Add("ConfigVal", new List<object>() { ConfigVal, typeof(int) });

            // send the request
            ActionService.ICodeData returnData = m_provider.ExecuteICodeCommand("GetConfig", data);

            // store the output in config value
            ConfigVal = (int)returnData.ArgumentMap["ConfigVal"][0];
        }
    }
}
