using System;
using System.Text;
using System.Collections.Generic;
using ActionService;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleRwd;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Threading;
using GALRENIA.Resources;
using GALRENIA.Modules.ModuleICode;
namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// A page model that passes a display name and the container to BaseModel. The Dispatcher
    /// property that every handler queues its work on comes from that base. The model exposes
    /// bindable properties and lazily created commands for the view, and keeps all per-tag state in
    /// the fields below.
    /// </summary>
    public class NTAG5GPIOMemoryModel : BaseModel, INTAG5GPIOMemoryModel, INTAG5MemoryModel
    {
        #region Private Variables

        /// <summary>
        /// Both result strings are shown through VerifySigStatus. The validation check chooses
        /// between them only when the provider reports that the check ran.
        /// </summary>
        private const string FAIL_MSG = "Result: FAIL";
        private const string PASS_MSG = "Result: PASS";
        /// <summary>
        /// Every tag command, the enabled state of every command button and the selected UID go
        /// through this provider. The constructor fills it from the container before anything else
        /// uses it.
        /// </summary>
        private readonly IProvider m_provider ;
        private readonly IUnityContainer m_container ;
        /// <summary>
        /// The aggregator is used once, in the constructor, to subscribe ClearAll to the RF reset
        /// event.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// ApplyProtocol is the only user of this service. It is created with new in the
        /// constructor, not resolved from the container.
        /// </summary>
        private readonly ITypeBDao m_typebService;
        /// <summary>
        /// The command fields start null. Each Cmd_ property creates its RelayCommand on first read
        /// and then returns that same instance, so bindings share one command object per button.
        /// </summary>
        ICommand m_Plutus_ReadBlockCommand;
        ICommand m_Plutus_WriteBlockCommand;
        ICommand m_Plutus_LockBlockCommand;
        ICommand m_Plutus_WriteAFICommand;
        ICommand m_Plutus_LockAFICommand;
        ICommand m_Plutus_WriteDSFIDCommand;
        ICommand m_Plutus_LockDSFIDCommand;
        ICommand m_Plutus_SetEASCommand;
        ICommand m_Plutus_ReSetEASCommand ;
        ICommand m_Plutus_LockEASCommand;
        ICommand m_Plutus_WriteEASIDCommand;
        ICommand m_Plutus_EASAlarmCommand;
        ICommand m_Plutus_GetSystemInformationCommand;
        ICommand m_Plutus_GetMultiBlockSecurityStatusCommand;
        ICommand m_Plutus_ReadSignatureCommand;
        ICommand m_Plutus_ValidationCheckCommand;
        ICommand m_Plutus_ReadSRAMCommand;
        ICommand m_Plutus_WriteSRAMCommand;
        ICommand m_Plutus_ReadI2CCommand;
        ICommand m_Plutus_WriteI2CCommand;
        ICommand m_Plutus_FastReadCommand;
        /// <summary>
        /// This brush is the PASS/FAIL colour that the validation check sets. Before the first
        /// check it is null.
        /// </summary>
        SolidColorBrush m_VerifySignatureColor;
        ObservableCollection<string> m_PublicKeyList;
        string m_PublicKeySelectedValue;
        /// <summary>
        /// It starts empty instead of null, so the PASS/FAIL text box has a value before any check
        /// runs.
        /// </summary>
        string m_VerifySigStatus="";
        Visibility m_SigStatusVis;
        string m_ReadSignatureData;
        /// <summary>
        /// These are the raw signature bytes from the last successful read. The field stays null
        /// until then, and the validation check runs only once it is non-null.
        /// </summary>
        byte[] m_Signature;
        /// <summary>
        /// This is the grid's backing collection, one PlutusCardData per block in address order, so
        /// row i is block i. Handlers index it directly with startAddr + k.
        /// </summary>
        ObservableCollection<PlutusCardData> m_PlutusData;
        ObservableCollection<PlutusCardData> m_NTAG5Data;
        ObservableCollection<string> m_StartAddrList;
        /// <summary>
        /// These are the address strings for the start-address list, built in the same loop as the
        /// grid rows so that each entry equals a row's Block text.
        /// </summary>
        ObservableCollection<string> start;
        ObservableCollection<string> NTAG5start;
        ObservableCollection<string> m_SRAMAddrList;
        /// <summary>
        /// This collection holds the 64 SRAM address strings, "00" to "3F". The constructor copies
        /// it into m_SRAMAddrList.
        /// </summary>
        ObservableCollection<string> SRAMstart;
        /// <summary>
        /// This is the start address as hex text. Handlers parse it to a byte or ushort for the
        /// command, and they also compare it as text against row Block values to find the single
        /// row to update.
        /// </summary>
        string m_SelectedStartAddr;
        /// <summary>
        /// This one address string serves the SRAM read and write as the start address and the I2C
        /// read and write as the low bits of the address byte.
        /// </summary>
        string m_SRAMSelectedStartAddr;
        /// <summary>
        /// Both counts default to 1, so a command issued before any input covers exactly one block
        /// or byte.
        /// </summary>
        byte m_NoofBlocks = 1;
        byte m_NoofBytes = 1;
        string m_EASID;
        string m_EASID_Alarm;
        string m_EASMaskLength;
        string m_EASMask;
        bool m_EASchk;
        bool m_Extendedchk;
        bool m_EGMBSSchk;
        SolidColorBrush m_EASAlarmColor;
        string m_GSI_DSFID;
        string m_GSI_AFI;
        string m_GSI_MemorySize;
        string m_GSI_BlockSize;
        string m_Plutus_I2CData;
        /// <summary>
        /// When this is set, 0x80 is ORed into the I2C address byte for both the read and the
        /// write.
        /// </summary>
        bool m_IsStopCondition;
        /// <summary>
        /// The security-status commands use this count in place of Plutus_NoOfBlocks, so the two
        /// can differ on the page.
        /// </summary>
        byte m_GetMutiBlockSecuritySettings_BlockNo = 1;
        /// <summary>
        /// The grid's multi-selection arrives as a non-generic IList. The setter casts its first
        /// item to PlutusCardData, so the list is expected to hold only grid rows.
        /// </summary>
        System.Collections.IList  m_SelectedPlutusData;
        string m_AFI;
        string m_DSFID;
        /// <summary>
        /// These three fields back the addressing status line. This class sets them only in the
        /// constructor and in ClearAll.
        /// </summary>
        string m_selUIDtxt;
        string m_selStatustxt;
        SolidColorBrush m_selStatustxtcolor;
        #endregion

        #region Constructors

        /// <summary>
        /// The order matters: the provider must be resolved before the SelectedUid check, and the
        /// grid rows must exist before the first row is selected. The closing property assignments
        /// go through their setters, so they notify the view and normalise the EAS values.
        /// </summary>
        public NTAG5GPIOMemoryModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("NTAG5 GPIO Memory ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // The provider comes from a named registration, so this page depends on
            // "Ntagi2cProvider" being registered in the container.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
            // Subscribes ClearAll to RF reset on the UI thread with a strong reference. Every
            // reader reset therefore wipes this page and the inventory settings, and the model is
            // kept alive by the event.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);

            // The three address collections are filled by the loops below. Only start and
            // SRAMstart receive entries in this constructor.
            start = new ObservableCollection<string>();
            NTAG5start = new ObservableCollection<string>();
            SRAMstart = new ObservableCollection<string>();

            // The SRAM address list holds 64 entries, "00" to "3F". The SRAM write handler
            // enforces the same 64-entry bound.
            for (int i = 0; i < 64; i++)
            {
                // With i below 64, "{0:X2}" always gives two upper-case digits. For example, 10
                // becomes "0A" and 63 becomes "3F".
                var vari1 = string.Format("{0:X2}", i);
                SRAMstart.Add(vari1);
            }
           
            // The protocol service is created directly instead of through the container, so
            // ApplyProtocol always uses this concrete ActionService.
            m_typebService = new ActionService.ActionService();
            m_PublicKeyList = new ObservableCollection<string>();
            // The list holds one fixed hex string. It is parsed to bytes only when the validation
            // check runs, never here.
            m_PublicKeyList.Add("048878A2A2D3EEC336B4F261A082BD71F9BE11C4E2E896648B32EFA59CEA6E59F0");
            // The list holds exactly the one entry just added, so First() selects it and the
            // validation check has a key without any user choice.
            m_PublicKeySelectedValue = m_PublicKeyList.First();
            m_PlutusData = new ObservableCollection<PlutusCardData>();

            // The grid always has exactly 512 rows, one per block, and the read, write and
            // highlight loops index it directly by block number. Addresses are formatted "{0:X2}",
            // so rows 256 and above read "100" to "1FF".
            for (int i = 0; i < 512; i++)
            {
                // The row address is the block number in hex, padded to at least two digits. Block
                // 10 gives "0A" and block 300 gives "12C". The same string goes into the grid row
                // and the start list.
                string addr = string.Format("{0:X2}", i);
                var vari2 = string.Format("Data", i);
                string lockst = "Unknown";
                // Every row starts with data "00000000", lock status "Unknown" and a transparent
                // background, so grey rows always mean the last command touched them.
                m_PlutusData.Add(new PlutusCardData(addr, "00000000", lockst, System.Windows.Media.Brushes.Transparent,false));
                start.Add(addr);
            }
            // The first row is selected initially, so the start address and block count are valid
            // before any user input.
            m_SelectedPlutusData = new List<PlutusCardData>() { m_PlutusData.First() };
            // The bound list is a new collection built from start. Adding to start later does not
            // change StartAddrList.
            m_StartAddrList = new ObservableCollection<string>(start);
            m_SRAMAddrList = new ObservableCollection<string>(SRAMstart);
            // Both selections start at "00", the first entry of each list.
            m_SelectedStartAddr = m_StartAddrList.First();
            m_SRAMSelectedStartAddr = m_SRAMAddrList.First();

            // An empty selected UID means no tag is addressed, so the status shows red
            // "UnAddressed-UnSelected" until it changes.
            if (m_provider.SelectedUid == "")
            {
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = "";
            }

            // These go through the setters, so Plutus_EASID and Plutus_EASMask are stored as
            // "0000". AFI, DSFID and the mask length stay "00" because their setters do not pad.
            Plutus_EASID = "00";
            Plutus_EASMask = "00";
            Plutus_EASMaskLength = "00";
            Plutus_EASchk = false;
            Plutus_AFI = "00";
            Plutus_DSFID = "00";
        }

        #endregion

        #region Public Members

        /// <summary>
        /// The setter replaces the whole grid collection and notifies the view. ClearAll relies on
        /// this to rebind a fresh set of 512 rows. The handlers read m_PlutusData, so they see the
        /// new collection immediately.
        /// </summary>
        public ObservableCollection<PlutusCardData> ICodePlutusData
        {
            get
            {
                return m_PlutusData;
            }
            set
            {
                m_PlutusData = value;
                Notify("ICodePlutusData");
            }
        }

        /// <summary>
        /// The four system-information fields hold hex text written by the system-information
        /// handler. ClearAll sets them to null, which empties the displayed values.
        /// </summary>
        public string Plutus_GSI_DSFID
        {
            get
            {
                return m_GSI_DSFID;
            }
            set
            {
                m_GSI_DSFID = value;
                Notify("Plutus_GSI_DSFID");
            }
        }

        public string Plutus_GSI_AFI
        {
            get
            {
                return m_GSI_AFI;
            }
            set
            {
                m_GSI_AFI = value;
                Notify("Plutus_GSI_AFI");
            }
        }

        public string Plutus_GSI_MemorySize
        {
            get
            {
                return m_GSI_MemorySize;
            }
            set
            {
                m_GSI_MemorySize = value;
                Notify("Plutus_GSI_MemorySize");
            }
        }

        public string Plutus_GSI_BlockSize
        {
            get
            {
                return m_GSI_BlockSize;
            }
            set
            {
                m_GSI_BlockSize = value;
                Notify("Plutus_GSI_BlockSize");
            }
        }

        /// <summary>
        /// The grid's selection feeds the block commands through this setter. An empty selection
        /// changes neither the start address nor the count and only raises the notification.
        /// </summary>
        public System.Collections. IList SelectedPlutusData
        {
            get
            {
                return m_SelectedPlutusData;
            }
            set
            {
                m_SelectedPlutusData = value;
                if (m_SelectedPlutusData.Count == 1)
                {
                    // A single selected row drives both the start address and a block count of 1,
                    // so clicking a row retargets every block command.
                    PlutusCardData item = (PlutusCardData)m_SelectedPlutusData[0];
                    // Block holds the row's address text in the same format as StartAddrList, so
                    // the start-address selector finds a matching entry.
                    SelectedStartAddr = item.Block;
                    Plutus_NoOfBlocks = 1;
                }
                else if(m_SelectedPlutusData.Count>1)
                {
                     // With more than one grid row selected, the block count is set to the
                     // selection size. Five selected rows give 5. The start address is
                     // left as it was.
                     Plutus_NoOfBlocks = (byte)(m_SelectedPlutusData.Count);
                }
                Notify("SelectedPlutusData");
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

        public ObservableCollection<string> SRAMAddrList
        {
            get
            {
                return m_SRAMAddrList;
            }
            set
            {
                m_SRAMAddrList = value;
                Notify("SRAMAddrList");
            }
        }

        /// <summary>
        /// The EAS ID is stored normalised, so the write handler always converts a four-digit
        /// string into two bytes.
        /// </summary>
        public string Plutus_EASID
        {
            get
            {
                return m_EASID;
            }
            set
            {
                m_EASID = value;
                // The value is parsed as hex, as the write sends it, and re-padded to four
                // digits, so "00" is stored as "0000" and "AB" as "00AB". Text that is not hex
                // makes Convert.ToInt32 throw a FormatException out of the setter.
                int i = Convert.ToInt32(m_EASID, 16);
                // "X4" sets a minimum of four digits, not a maximum, so a value above 0xFFFF keeps
                // its full length. "12345" stays "12345" and would then convert to more than two
                // bytes.
                m_EASID = i.ToString("X4");
                Notify("Plutus_EASID");
            }
        }

        /// <summary>
        /// The I2C read fills this with the reply as hex text. The I2C write parses whatever text
        /// it holds, so a read followed by a write sends back the same bytes.
        /// </summary>
        public string Plutus_I2CData
        {
            get
            {
                return m_Plutus_I2CData;
            }
            set
            {
                m_Plutus_I2CData = value;
                Notify("Plutus_I2CData");
            }
        }

        /// <summary>
        /// The EAS alarm handler writes this. It holds the two-byte ID from an alarm reply, or an
        /// empty string after a non-zero status.
        /// </summary>
        public string Plutus_EASID_Alarm
        {
            get
            {
                return m_EASID_Alarm;
            }
            set
            {
                m_EASID_Alarm = value;
                Notify("Plutus_EASID_Alarm");
            }
        }

        /// <summary>
        /// Unlike the mask and the ID, the mask length is kept exactly as typed. It is parsed as a
        /// single hex byte only when the alarm command is sent.
        /// </summary>
        public string Plutus_EASMaskLength
        {
            get
            {
                return m_EASMaskLength;
            }
            set
            {
                m_EASMaskLength = value;
                Notify("Plutus_EASMaskLength");
            }
        }

        /// <summary>
        /// The alarm indicator is red after a reply that carries data, green after a failing
        /// status, and transparent after ClearAll.
        /// </summary>
        public System.Windows.Media.SolidColorBrush Plutus_EASAlarmColor
        {
            get
            {
                return m_EASAlarmColor;
            }
            set
            {
                m_EASAlarmColor = value;
                Notify("Plutus_EASAlarmColor");
            }
        }

        /// <summary>
        /// This bool is passed unchanged as the "EASOption" argument of the alarm command.
        /// </summary>
        public bool Plutus_EASchk
        {
            get
            {
                return m_EASchk;
            }
            set
            {
                m_EASchk = value;
                Notify("Plutus_EASchk");
            }
        }

        /// <summary>
        /// This flag picks the extended or standard variant for block read, fast read, block write
        /// and block lock. The extended variants receive ushort addresses and counts, so they can
        /// reach blocks above 0xFF.
        /// </summary>
        public bool Plutus_Extendedchk
        {
            get
            {
                return m_Extendedchk;
            }
            set
            {
                m_Extendedchk = value;
                Notify("Plutus_Extendedchk");
            }
        }

        /// <summary>
        /// This separate flag selects the extended security-status command. It has no effect on the
        /// read, write or lock commands.
        /// </summary>
        public bool Plutus_EGMBSSchk
        {
            get
            {
                return m_EGMBSSchk;
            }
            set
            {
                m_EGMBSSchk = value;
                Notify("Plutus_EGMBSSchk");
            }
        }

        public string Plutus_EASMask
        {
            get
            {
                return m_EASMask;
            }
            set
            {
                m_EASMask = value;
                // Same hex parse and four-digit padding as Plutus_EASID. "7" becomes "0007".
                int i = Convert.ToInt32(m_EASMask, 16);
                m_EASMask = i.ToString("X4");
                Notify("Plutus_EASMask");
            }
        }

        /// <summary>
        /// Grid selection and the start-address selector both write this value. Each block handler
        /// reads it when its queued work runs, not when the button is pressed.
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
        /// The SRAM read and write use this value as the start address, and both I2C commands use
        /// it as the low bits of the address byte.
        /// </summary>
        public string SRAMSelectedStartAddr
        {
            get
            {
                return m_SRAMSelectedStartAddr;
            }
            set
            {
                m_SRAMSelectedStartAddr = value;
                Notify("SRAMSelectedStartAddr");
            }
        }

        /// <summary>
        /// As a byte, the count tops out at 255. A count of 0 matches none of the read branches, so
        /// nothing is sent, and the write loops run zero times.
        /// </summary>
        public byte Plutus_NoOfBlocks
        {
            get
            {
                return m_NoofBlocks;
            }
            set
            {
                m_NoofBlocks = value;
                Notify("Plutus_NoOfBlocks");
            }
        }

        /// <summary>
        /// This is the byte count sent with the I2C read.
        /// </summary>
        public byte Plutus_NoOfBytes
        {
            get
            {
                return m_NoofBytes;
            }
            set
            {
                m_NoofBytes = value;
                Notify("Plutus_NoOfBytes");
            }
        }

        /// <summary>
        /// Only the two security-status handlers read this count. ClearAll puts it back to 1.
        /// </summary>
        public byte Plutus_GetMutiBlockSecuritySettings_BlockNo
        {
            get
            {
                return m_GetMutiBlockSecuritySettings_BlockNo;
            }
            set
            {
                m_GetMutiBlockSecuritySettings_BlockNo = value;
                Notify("Plutus_GetMutiBlockSecuritySettings_BlockNo");
            }
        }

        /// <summary>
        /// AFI and DSFID are kept as typed, without normalisation, and each is parsed as one hex
        /// byte when its write command is sent.
        /// </summary>
        public string Plutus_AFI
        {
            get
            {
                return m_AFI;
            }
            set
            {
                m_AFI = value;
                Notify("Plutus_AFI");
            }
        }

        public string Plutus_DSFID
        {
            get
            {
                return m_DSFID;
            }
            set
            {
                m_DSFID = value;
                Notify("Plutus_DSFID");
            }
        }

        /// <summary>
        /// The UID and status text, together with its colour, show the addressing state. The
        /// constructor and ClearAll set it to "UnAddressed-UnSelected" in red with an empty UID.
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

        public System.Windows.Media.SolidColorBrush SelStatustxtcolor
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
        /// Until the signature read first runs, this holds the enum default, Visibility.Visible,
        /// while VerifySigStatus is still an empty string.
        /// </summary>
        public System.Windows.Visibility SigStatusVis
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
        /// Shows the PASS/FAIL area only after a check has produced a result.
        /// </summary>
        private void SetSigVerifyStatus(bool status)
        {
            if (status) SigStatusVis = Visibility.Visible;
            else SigStatusVis = Visibility.Collapsed;
        }

        /// <summary>
        /// The signature read sets this, and the validation check passes it along unchanged. It is
        /// never cleared in this class, ClearAll included, so it persists across resets.
        /// </summary>
        public byte[] Signature
        {
            get
            {
                return m_Signature;
            }
            set
            {
                m_Signature = value;
                Notify("Signature");
            }
        }

        /// <summary>
        /// This is the bound stop-condition checkbox. It is read when an I2C command runs, and
        /// ClearAll leaves it unchanged.
        /// </summary>
        public bool IsStopCondition
        {
            get
            {
                return m_IsStopCondition;
            }
            set
            {
                m_IsStopCondition = value;
                Notify("IsStopCondition");
            }
        }

        /// <summary>
        /// Each Cmd_ property binds a button to its ExecutePlutus_ handler. All of them share
        /// CanExecuteCommand, so the provider enables or disables the whole page at once.
        /// </summary>
        public ICommand Cmd_Plutus_ReadBlockCommand
        {
            get 
            {
                return m_Plutus_ReadBlockCommand ?? (m_Plutus_ReadBlockCommand = new RelayCommand(ExecutePlutus_ReadBlockCommand,CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_WriteBlockCommand
        {
            get
            {
                return m_Plutus_WriteBlockCommand ?? (m_Plutus_WriteBlockCommand = new RelayCommand(ExecutePlutus_WriteBlockCommand,CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_ReadSRAMCommand
        {
            get
            {
                return m_Plutus_ReadSRAMCommand ?? (m_Plutus_ReadSRAMCommand = new RelayCommand(ExecutePlutus_ReadSRAMCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_WriteSRAMCommand
        {
            get
            {
                return m_Plutus_WriteSRAMCommand ?? (m_Plutus_WriteSRAMCommand = new RelayCommand(ExecutePlutus_WriteSRAMCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_ReadI2CCommand
        {
            get
            {
                return m_Plutus_ReadI2CCommand ?? (m_Plutus_ReadI2CCommand = new RelayCommand(ExecutePlutus_ReadI2CCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_WriteI2CCommand
        {
            get
            {
                return m_Plutus_WriteI2CCommand ?? (m_Plutus_WriteI2CCommand = new RelayCommand(ExecutePlutus_WriteI2CCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// The fast-read button runs ExecutePlutus_FastReadCommand, which passes non-extended
        /// requests on to FastReadCommand.
        /// </summary>
        public ICommand Cmd_Plutus_FastReadCommand
        {
            get
            {
                return m_Plutus_FastReadCommand ?? (m_Plutus_FastReadCommand = new RelayCommand(ExecutePlutus_FastReadCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_LockBlockCommand
        {
            get
            {
                return m_Plutus_LockBlockCommand ?? (m_Plutus_LockBlockCommand = new RelayCommand(ExecutePlutus_LockBlockCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_WriteAFICommand
        {
            get
            {
                return m_Plutus_WriteAFICommand ?? (m_Plutus_WriteAFICommand = new RelayCommand(ExecutePlutus_WriteAFICommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_LockAFICommand
        {
            get
            {
                return m_Plutus_LockAFICommand ?? (m_Plutus_LockAFICommand = new RelayCommand(ExecutePlutus_LockAFICommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_WriteDSFIDCommand
        {
            get
            {
                return m_Plutus_WriteDSFIDCommand ?? (m_Plutus_WriteDSFIDCommand = new RelayCommand(ExecutePlutus_WriteDSFIDCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_LockDSFIDCommand
        {
            get
            {
                return m_Plutus_LockDSFIDCommand ?? (m_Plutus_LockDSFIDCommand = new RelayCommand(ExecutePlutus_LockDSFIDCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_SetEASCommand
        {
            get
            {
                return m_Plutus_SetEASCommand ?? (m_Plutus_SetEASCommand = new RelayCommand(ExecutePlutus_SetEASCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_ReSetEASCommand
        {
            get
            {
                return m_Plutus_ReSetEASCommand ?? (m_Plutus_ReSetEASCommand = new RelayCommand(ExecutePlutus_ReSetEASCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_LockEASCommand
        {
            get
            {
                return m_Plutus_LockEASCommand ?? (m_Plutus_LockEASCommand = new RelayCommand(ExecutePlutus_LockEASCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_WriteEASIDCommand
        {
            get
            {
                return m_Plutus_WriteEASIDCommand ?? (m_Plutus_WriteEASIDCommand = new RelayCommand(ExecutePlutus_WriteEASIDCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_EASAlarmCommand
        {
            get
            {
                return m_Plutus_EASAlarmCommand ?? (m_Plutus_EASAlarmCommand = new RelayCommand(ExecutePlutus_EASAlarmCommand,CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_GetSystemInformationCommand
        {
            get
            {
                return m_Plutus_GetSystemInformationCommand ?? (m_Plutus_GetSystemInformationCommand = new RelayCommand(ExecutePlutus_GetSystemInformationCommand,CanExecuteCommand));
            }
        }

        /// <summary>
        /// The security-status button uses Plutus_GetMutiBlockSecuritySettings_BlockNo as its
        /// count, not the general block count.
        /// </summary>
        public ICommand Cmd_Plutus_GetMultiBlockSecurityStatusCommand
        {
            get
            {
                return m_Plutus_GetMultiBlockSecurityStatusCommand ?? (m_Plutus_GetMultiBlockSecurityStatusCommand = new RelayCommand(ExecutePlutus_GetMultiBlockSecurityStatusCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Reading the signature and checking it are separate buttons. The check uses the bytes
        /// stored by the most recent successful read.
        /// </summary>
        public ICommand Cmd_Plutus_ReadSignatureCommand
        {
            get
            {
                return m_Plutus_ReadSignatureCommand ?? (m_Plutus_ReadSignatureCommand = new RelayCommand(ExecutePlutus_ReadSignatureCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_Plutus_ValidationCheckCommand
        {
            get
            {
                return m_Plutus_ValidationCheckCommand ?? (m_Plutus_ValidationCheckCommand = new RelayCommand(ExecutePlutus_ValidationCheckCommand, CanExecuteCommand));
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
        /// The constructor sets this to the only entry in PublicKeyList. The validation check
        /// parses the current value at the time it runs.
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

        public string VerifySigStatus
        {
            get
            {
                return m_VerifySigStatus;
            }
            set
            {
                m_VerifySigStatus = value;
                Notify("VerifySigStatus");
            }
        }

        /// <summary>
        /// The signature read sets this to two lines of hex, each holding 16 bytes of the
        /// signature.
        /// </summary>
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

        /// <summary>
        /// The validation check sets this to a green or red brush, built from a hex colour string
        /// through BrushConverter.
        /// </summary>
        public SolidColorBrush Plutus_VerifySignatureColor
        {
            get
            {
                return m_VerifySignatureColor;
            }
            set
            {
                m_VerifySignatureColor = value;
                Notify("Plutus_VerifySignatureColor");
            }
        }

        /// <summary>
        /// This assumes the grid holds at least 512 rows and clears the highlight left by the
        /// previous command. Every handler calls it first so that only the blocks it touches end up
        /// grey.
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            // Only the Color of each row is reset. Data and lock status stay as they were, so
            // earlier results remain visible without a highlight.
            for (int i = 0; i < 512; i++)
            {
                m_PlutusData[i].Color = System.Windows.Media.Brushes.Transparent;
            }
        }

        #endregion
        #region Private command handlers
        /// <summary>
        /// Whether any command button is enabled depends only on the provider, not on anything on
        /// this page.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            // The command argument is ignored. Enabling depends entirely on the provider's current
            // state.
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// This is the standard (non-extended) read. One block uses the single-block command; more
        /// than one uses the multiple-block command. It is queued on the dispatcher, so when called
        /// from another handler it runs after that handler finishes.
        /// </summary>
        private void ReadBlock()
        {
            // Tag I/O runs on the UI thread at Normal priority, so the grid and properties can be
            // updated directly without further marshalling.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    // The argument map is keyed by name. Each entry is a two-item list of the
                    // value and its Type, which lets the provider know the intended width of each
                    // argument.
                    Ntagi2cData data = new Ntagi2cData();
                    byte Option = 0x00;
                    // The start address is parsed as one hex byte here, matching the typeof(byte)
                    // entries that the standard commands receive.
                    byte startAddr = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.Hex);
                    byte noOfBlocks = Plutus_NoOfBlocks;
                    data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                    data.ArgumentMap.Add("FirstBlock", new List<object> { startAddr, typeof(byte) });
                    data.ArgumentMap.Add("NoofBlocks", new List<object>{ noOfBlocks,typeof(byte)});
                  byte [] p;
                    if (noOfBlocks == 1)
                    {
                        // The single-block command returns its bytes as element 0 of the "Data"
                        // entry. Status 0 counts as success here, as in every other handler in
                        // this class.
                        var result = m_provider.ExecuteNtagi2cCommand("NTAG5_ReadBlock", data);
                        if(result.Status==0 && result.ArgumentMap["Data"][0] != null)
                        {
                            // The reply is cloned, so later changes by the provider to its own
                            // buffer do not affect the bytes shown.
                            byte[] b = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                            // The row is found by text, not by index. A case-insensitive
                            // comparison means a typed "0a" still matches the row "0A".
                            PlutusCardData item_to_update = m_PlutusData.Where(item_to_update1 => item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            // Only the first 4 bytes of the reply are shown, since one grid row
                            // holds one 4-byte block.
                            p =new byte []{b[0], b[1], b[2], b[3]};
                            if (item_to_update != null)
                            {
                                item_to_update.Data = HexStringConverter.ByteArrayToString2(p, MaskType.Hex);
                                item_to_update.Color = System.Windows.Media.Brushes.LightGray;
                            }
                        }
                    }
                    else if (noOfBlocks > 1)
                    { 
                        // Reads that would run past the 512-row grid are skipped without a message
                        // on this path. Start 0x1FE with 3 blocks gives 0x201 > 512 and sends
                        // nothing.
                        if(startAddr+noOfBlocks<=512)
                        {
                            var result = m_provider.ExecuteNtagi2cCommand( "NTAG5_ReadMultipleBlock", data);
                            
                            if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                            {
                                byte[] uidbytes = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                                // The loop runs once per requested block. For example, start 0x10
                                // with 3 blocks fills rows 0x10, 0x11 and 0x12 from reply bytes
                                // 0-3, 4-7 and 8-11.
                                for (int k = 0; k < noOfBlocks; k++)
                                {
                                    // Each block is 4 bytes, so block k starts at offset k*4.
                                    // Block 2 of a reply is bytes 8 to 11.
                                    int i = k * 4;
                                    if (i < uidbytes.Count())
                                    {
                                        // Rows are indexed by absolute block number, so the reply
                                        // lands on the rows starting at the selected address.
                                        PlutusCardData pldata = m_PlutusData[startAddr + k];
                                        p = new byte[] { uidbytes[i], uidbytes[i + 1], uidbytes[i + 2], uidbytes[i + 3] };
                                        pldata.Data = HexStringConverter.ByteArrayToString2(p, MaskType.Hex);
                                        pldata.Color = System.Windows.Media.Brushes.LightGray;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception in the queued work, such as a missing "Data" entry or a short
                    // reply, ends with this message, and the grid keeps whatever was written
                    // before the failure.
                    MessageBox.Show("Plutus: Error in Readblock operation. Contact application development team.", "ICodeCommand Plutus Memory", MessageBoxButton.OK, MessageBoxImage.Hand);

                }
            }));
        }

        /// <summary>
        /// This is the read button handler. It builds ushort arguments for the extended variants,
        /// and the standard variants are handled by ReadBlock, which reads the same selection state
        /// again when its own queued work runs.
        /// </summary>
        private void ExecutePlutus_ReadBlockCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    Ntagi2cData data = new Ntagi2cData();
                    byte Option = 0x00;
                    // The ushort parse allows start addresses up to 0x1FF, which reach the upper
                    // grid rows through the extended commands.
                    ushort startAddr = HexStringConverter.StringToUShort(SelectedStartAddr, MaskType.Hex);
                    ushort noOfBlocks = Plutus_NoOfBlocks;
                    data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                    data.ArgumentMap.Add("FirstBlock", new List<object> { startAddr, typeof(ushort) });
                    data.ArgumentMap.Add("NoofBlocks", new List<object> { noOfBlocks, typeof(ushort) });
                    byte[] p;
                    // The extended flag and block count choose the command. The extended single
                    // and multiple reads run here. Both non-extended cases are handed to
                    // ReadBlock, which rebuilds its own byte-sized arguments.
                    if (noOfBlocks == 1 && Plutus_Extendedchk)
                    {
                        // The extended single-block read returns its data the same way as the
                        // standard read, so the same first-four-bytes display follows.
                        var result = m_provider.ExecuteNtagi2cCommand("NTAG5_ExtendedReadSingleBlock", data);
                        if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                        {
                            byte[] b = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                            PlutusCardData item_to_update = m_PlutusData.Where(item_to_update1 => item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            p = new byte[] { b[0], b[1], b[2], b[3] };
                            if (item_to_update != null)
                            {
                                item_to_update.Data = HexStringConverter.ByteArrayToString2(p, MaskType.Hex);
                                item_to_update.Color = System.Windows.Media.Brushes.LightGray;
                            }
                        }
                    }
                    else if (noOfBlocks == 1 && !Plutus_Extendedchk)
                    {
                        // ReadBlock queues a second dispatcher item. It runs only after this
                        // handler returns and clears the highlight again before sending.
                        ReadBlock();
                    }
                    else if (noOfBlocks > 1 && !Plutus_Extendedchk)
                    {
                        ReadBlock();
                    }
                    else if (noOfBlocks > 1 && Plutus_Extendedchk)
                    {
                        // Same 512-row bound as the standard read, except that here an
                        // out-of-range request shows a message instead of being dropped silently.
                        if (startAddr + noOfBlocks <= 512)
                        {
                            // The bound allows the last grid row. Start 0x1F0 (496) with 16 blocks
                            // gives 512, which passes and fills rows 496 to 511; 17 blocks would
                            // show the message instead.
                            var result = m_provider.ExecuteNtagi2cCommand("NTAG5_ExtendedReadMultipleBlock", data);
                            if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                            {
                                byte[] uidbytes = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                                for (int k = 0; k < noOfBlocks; k++)
                                {
                                    int i = k * 4;
                                    if (i < uidbytes.Count())
                                    {
                                        // Because startAddr is a ushort, rows above 0xFF are
                                        // addressed directly. Start 0x120 with 2 blocks fills rows
                                        // 0x120 and 0x121.
                                        PlutusCardData pldata = m_PlutusData[startAddr + k];
                                        p = new byte[] { uidbytes[i], uidbytes[i + 1], uidbytes[i + 2], uidbytes[i + 3] };
                                        pldata.Data = HexStringConverter.ByteArrayToString2(p, MaskType.Hex);
                                        pldata.Color = System.Windows.Media.Brushes.LightGray;
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Accessible blocks for Plutus Card type: Block 1 to 512", "ICodeCommand Plutus MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                        }
                    }

                }
                catch (Exception)
                {
                    MessageBox.Show("Plutus: Error in Readblock operation. Contact application development team.", "ICodeCommand Plutus Memory", MessageBoxButton.OK, MessageBoxImage.Hand);

                }
            }));
        }

        /// <summary>
        /// This reads SRAM starting at the SRAM address, with Plutus_NoOfBlocks as the count, and
        /// shows the first four reply bytes on the grid.
        /// </summary>
        private void ExecutePlutus_ReadSRAMCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    Ntagi2cData data = new Ntagi2cData();
                    byte Option = 0x00;
                    // The SRAM start address comes from the SRAM list ("00" to "3F"), parsed as
                    // one hex byte.
                    byte startAddr = HexStringConverter.StringToByte(SRAMSelectedStartAddr, MaskType.Hex);
                    byte noOfBlocks = Plutus_NoOfBlocks;
                    data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                    data.ArgumentMap.Add("FirstBlock", new List<object> { startAddr, typeof(byte) });
                    data.ArgumentMap.Add("NoofBlocks", new List<object> { noOfBlocks, typeof(byte) });
                    var result = m_provider.ExecuteNtagi2cCommand( "NTAG5_ReadSRAM", data);
                    if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                    {
                        byte[] b = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                        // The reply is shown on the row matching SelectedStartAddr, not the SRAM
                        // address. Only its first 4 bytes are used.
                        PlutusCardData item_to_update = m_PlutusData.Where(item_to_update1 => item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                        byte[] p = new byte[] { b[0], b[1], b[2], b[3] };
                        if (item_to_update != null)
                        {
                            item_to_update.Data = HexStringConverter.ByteArrayToString2(p, MaskType.Hex);
                            item_to_update.Color = System.Windows.Media.Brushes.LightGray;
                        }
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Plutus: Error in SRAM Read operation. Contact application development team.", "ICodeCommand Plutus Memory", MessageBoxButton.OK, MessageBoxImage.Hand);

                }
            }));
        }

        /// <summary>
        /// The I2C read sends an address-configuration byte and a byte count, and shows the whole
        /// reply as hex text in Plutus_I2CData instead of in the grid.
        /// </summary>
        private void ExecutePlutus_ReadI2CCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    Ntagi2cData data = new Ntagi2cData();

                    byte addressBits = HexStringConverter.StringToByte(SRAMSelectedStartAddr, MaskType.Hex);
                    // The I2C address byte carries the stop-condition flag in its top bit (0x80),
                    // ORed over the start address from the SRAM list. For example, address "05"
                    // with the stop condition checked is sent as 0x85; unchecked it stays 0x05.
                    // The list only runs 00 to 3F, so the address never reaches the flag bit
                    // itself.
                    addressBits = (byte)(addressBits | (IsStopCondition ? 0x80 : 0x00));

                    // This count is the only length sent with the read. How many bytes come back
                    // is whatever the reply holds, and all of it is displayed.
                    byte noOfBytes = Plutus_NoOfBytes;
                    data.ArgumentMap.Add("AddrsConfig", new List<object> { addressBits, typeof(byte) });
                    data.ArgumentMap.Add("NoofBytes", new List<object> { noOfBytes, typeof(byte) });

                    var result = m_provider.ExecuteNtagi2cCommand( "NTAG5_ReadI2C", data);
                    if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                    {
                        byte[] bytearray = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                        // Only a successful reply changes the text. After a failure,
                        // Plutus_I2CData keeps its previous value.
                        Plutus_I2CData = HexStringConverter.ByteArrayToString(bytearray, MaskType.Hex);
                    }
                }
                catch (Exception)
                {
                }
            }));
        }

        /// <summary>
        /// This is the non-extended fast read. A single block falls back to the ordinary
        /// single-block read command; several blocks use the fast-read command with the same
        /// 4-bytes-per-block layout.
        /// </summary>
        private void FastReadCommand()
        {
            // The standard fast-read path, queued by ExecutePlutus_FastReadCommand. It reads
            // SelectedStartAddr, Plutus_NoOfBlocks and the extended flag when it runs.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    Ntagi2cData data = new Ntagi2cData();
                    byte Option = 0x00;
                    byte startAddr = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.Hex);
                    byte noOfBlocks = Plutus_NoOfBlocks;
                    // The flag is captured once. Both branches below require it to be clear, so
                    // with the flag set this method sends nothing.
                    bool extendedFastRead = Plutus_Extendedchk;
                    data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                    data.ArgumentMap.Add("FirstBlock", new List<object> { startAddr, typeof(byte) });
                    data.ArgumentMap.Add("NoofBlocks", new List<object> { noOfBlocks, typeof(byte) });
                  byte [] p;
                    if (noOfBlocks == 1 && !extendedFastRead)
                    {
                        // A one-block fast read uses the standard single-block command, so its
                        // result matches what the read button shows for that block.
                        var result = m_provider.ExecuteNtagi2cCommand("NTAG5_ReadBlock", data);
                        if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                        {
                            byte[] b = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                            PlutusCardData item_to_update = m_PlutusData.Where(item_to_update1 => item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            p = new byte[] { b[0], b[1], b[2], b[3] };
                            if (item_to_update != null)
                            {
                                item_to_update.Data = HexStringConverter.ByteArrayToString2(p, MaskType.Hex);
                                item_to_update.Color = System.Windows.Media.Brushes.LightGray;
                            }
                        }
                    }
                    else if (noOfBlocks > 1 && !extendedFastRead)
                    {
                        if (startAddr + noOfBlocks <= 512)
                        {
                            // The fast-read reply uses the same layout as the multiple-block read,
                            // four bytes per block in order, so the same loop spreads it over
                            // consecutive rows.
                            var result = m_provider.ExecuteNtagi2cCommand( "NTAG5_FastRead", data);
                            if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                            {
                                byte[] uidbytes = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                                for (int k = 0; k < noOfBlocks; k++)
                                {
                                    int i = k * 4;
                                    if (i < uidbytes.Count())
                                    {
                                        PlutusCardData pldata = m_PlutusData[startAddr + k];
                                        p = new byte[] { uidbytes[i], uidbytes[i + 1], uidbytes[i + 2], uidbytes[i + 3] };
                                        pldata.Data = HexStringConverter.ByteArrayToString2(p, MaskType.Hex);
                                        pldata.Color = System.Windows.Media.Brushes.LightGray;
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Accessible blocks for Plutus Card type: Block 1 to 512", "ICodeCommand Plutus MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                        }
                    }   
                }
                catch (Exception)
                {
                    MessageBox.Show("Plutus: Error in Readblock operation. Contact application development team.", "ICodeCommand Plutus Memory", MessageBoxButton.OK, MessageBoxImage.Hand);

                }
            }));
        }

        /// <summary>
        /// This is the fast-read button handler. It builds ushort arguments for the extended
        /// variant and passes the standard cases to FastReadCommand.
        /// </summary>
        private void ExecutePlutus_FastReadCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    Ntagi2cData data = new Ntagi2cData();
                    byte Option = 0x00;
                    ushort startAddr = HexStringConverter.StringToUShort(SelectedStartAddr, MaskType.Hex);
                    ushort noOfBlocks = Plutus_NoOfBlocks;
                    bool extendedFastRead = Plutus_Extendedchk;
                    data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                    data.ArgumentMap.Add("FirstBlock", new List<object> { startAddr, typeof(ushort) });
                    data.ArgumentMap.Add("NoofBlocks", new List<object> { noOfBlocks, typeof(ushort) });
                    // Non-extended requests are delegated to FastReadCommand. Only the extended
                    // case with more than one block is sent from here.
                    if (noOfBlocks == 1 && !extendedFastRead)
                    {
                       FastReadCommand();
                    }
                    else if (noOfBlocks > 1 && !extendedFastRead)
                    {
                        FastReadCommand();
                    }
                    else if (noOfBlocks > 1 && extendedFastRead)
                    {
                        if (startAddr + noOfBlocks <= 512)
                        {
                            // The extended fast read sends the ushort start and count, so it can
                            // reach the rows above 0xFF.
                            var result = m_provider.ExecuteNtagi2cCommand( "NTAG5_ExtendedFastRead", data);
                            if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                            {
                                byte[] uidbytes = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                                for (int k = 0; k < noOfBlocks; k++)
                                {
                                    int i = k * 4;
                                    if (i < uidbytes.Count())
                                    {
                                        PlutusCardData pldata = m_PlutusData[startAddr + k];
                                        // Each reply slice is written as the row's data and the
                                        // row is shaded, so only the rows covered by this reply
                                        // end up grey.
                                        var p = new byte[] { uidbytes[i], uidbytes[i + 1], uidbytes[i + 2], uidbytes[i + 3] };
                                        pldata.Data = HexStringConverter.ByteArrayToString2(p, MaskType.Hex);
                                        pldata.Color = System.Windows.Media.Brushes.LightGray;
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Accessible blocks for Plutus Card type: Block 1 to 512", "ICodeCommand Plutus MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                        }
                    }

                }
                catch (Exception)
                {
                    MessageBox.Show("Plutus: Error in Readblock operation. Contact application development team.", "ICodeCommand Plutus Memory", MessageBoxButton.OK, MessageBoxImage.Hand);

                }
            }));
        }

        /// <summary>
        /// This is the standard block write. Each block is sent as its own command, built from that
        /// row's hex text, and the row turns grey only when the tag reports status 0. When the
        /// extended flag is set, it sends nothing.
        /// </summary>
        private void WriteBlock()
        {
            // Unlike the read handlers, this has no try/catch. A row whose text is not valid hex
            // makes the conversion throw inside the dispatcher callback.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();
                byte startAddr = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.Hex);
                // The count is widened to ushort only so it can go into the "NoofBlocks" entry of
                // each single-block write. Every command still writes one block.
                ushort noOfBlocks = Plutus_NoOfBlocks;
                byte[] data = null;
                bool m_extendedWrite = Plutus_Extendedchk;

                // Blocks are written one at a time from start upward. A failing status leaves that
                // row transparent, and the loop goes on with the next block.
                for (int i = 0; i < noOfBlocks; i++)
                {
                    // Writing stops at block 511, the last grid row. The message and return
                    // abandon the remaining blocks, but blocks already written stay written.
                    if(i+startAddr<512)
                    {
                        PlutusCardData datarec = m_PlutusData[startAddr + i];
                        // The block address is narrowed to a byte for the standard write command.
                        // Rows above 0xFF wrap (0x100 becomes 0x00).
                        byte blockAddress = (byte)(i + startAddr);
                        // The row text must be valid hex. The tag receives whatever byte count it
                        // parses to, so "00000000" gives four zero bytes.
                        data = HexStringConverter.StringToByteArray(datarec.Data, MaskType.Hex);
                        Ntagi2cData write = new Ntagi2cData();
                        // The data comes from the row's current Data text, so editing a grid cell
                        // and then pressing write sends the edited value to that block.
                        write.ArgumentMap.Add("Data", new List<object> { data, typeof(byte[]) });
                        write.ArgumentMap.Add("PageNo", new List<object> { blockAddress, typeof(byte) });
                        write.ArgumentMap.Add("NoofBlocks", new List<object> { noOfBlocks,typeof(ushort)});
                        if (!m_extendedWrite)
                        {
                            // Each block is written with its own command and checked on its own,
                            // so a partial success shows as a mix of grey and transparent rows.
                            var result = m_provider.ExecuteNtagi2cCommand("NTAG5_WriteBlock", write);
                            if (result.Status == 0)
                                datarec.Color = System.Windows.Media.Brushes.LightGray;
                        }

                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Max blocks which can be written for Plutus Card type is : 512", "ICodeCommand Plutus MemorySize", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                        return;
                    }
                }
            }));
        }

        /// <summary>
        /// This is the write button handler. In extended mode it writes each block directly with a
        /// ushort block number; otherwise it queues WriteBlock.
        /// </summary>
        private void ExecutePlutus_WriteBlockCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();
                ushort startAddr = HexStringConverter.StringToUShort(SelectedStartAddr, MaskType.Hex);
                ushort noOfBlocks = Plutus_NoOfBlocks;
                byte[] data = null;
                bool m_extendedWrite = Plutus_Extendedchk;

                for (int i = 0; i < noOfBlocks; i++)
                {
                    if(i+startAddr<512)
                    {
                        PlutusCardData datarec = m_PlutusData[startAddr + i];
                        // As a ushort, the block address keeps the full row number. Row 0x1F0 goes
                        // out as 0x1F0 instead of wrapping.
                        ushort blockAddress = (ushort)(i + startAddr);
                        data = HexStringConverter.StringToByteArray(datarec.Data, MaskType.Hex);
                        Ntagi2cData write = new Ntagi2cData();
                        write.ArgumentMap.Add("Data", new List<object> { data, typeof(byte[]) });
                        write.ArgumentMap.Add("PageNo", new List<object> { blockAddress, typeof(ushort) });
                        write.ArgumentMap.Add("NoofBlocks", new List<object> { noOfBlocks,typeof(ushort)});
                        // In non-extended mode, WriteBlock is queued once per loop pass. Each of
                        // those queued calls then writes the full range itself.
                        if (!m_extendedWrite)
                        {
                            WriteBlock();
                        }
                        else if (m_extendedWrite)
                        {
                            // An extended write sends one single-block command per block and
                            // shades that row only on status 0. Start 0x1FE with 4 blocks writes
                            // 0x1FE and 0x1FF, then shows the limit message and stops.
                            var result = m_provider.ExecuteNtagi2cCommand("NTAG5_ExtendedWriteSingleBlock", write);
                            if (result.Status == 0)
                                datarec.Color = System.Windows.Media.Brushes.LightGray;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Max blocks which can be written for Plutus Card type is : 512", "ICodeCommand Plutus MemorySize", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                        return;
                    }
                }
            }));
        }

        /// <summary>
        /// This writes SRAM block by block, using the SRAM start address and taking the data from
        /// the grid rows with matching indexes.
        /// </summary>
        private void ExecutePlutus_WriteSRAMCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();
                byte startAddr = HexStringConverter.StringToByte(SRAMSelectedStartAddr, MaskType.Hex);
                byte noOfBlocks = Plutus_NoOfBlocks;
                byte[] data = null;

                for (int i = 0; i < noOfBlocks; i++)
                {
                    // SRAM writes are bounded by the 64 SRAM addresses. The data is taken from the
                    // grid row with the same index as the SRAM address.
                    if(i+startAddr<64)
                    {
                        // With a start of "3E" and 4 blocks, rows 0x3E and 0x3F are written. The
                        // third pass hits the 64 bound, shows the message and returns.
                        PlutusCardData datarec = m_PlutusData[startAddr + i];
                        byte blockAddress = (byte)(i + startAddr);
                        data = HexStringConverter.StringToByteArray(datarec.Data, MaskType.Hex);
                        Ntagi2cData write = new Ntagi2cData();
                        write.ArgumentMap.Add("Data", new List<object> { data, typeof(byte[]) });
                        write.ArgumentMap.Add("PageNo", new List<object> { blockAddress, typeof(byte) });
                        write.ArgumentMap.Add("NoofBlocks", new List<object> { noOfBlocks,typeof(byte)});
                        // Every SRAM block goes as its own command, and a failed status leaves
                        // that row unshaded without stopping the loop.
                        var result = m_provider.ExecuteNtagi2cCommand("NTAG5_WriteSRAM", write);
                        if (result.Status == 0)
                            datarec.Color = System.Windows.Media.Brushes.LightGray;
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Max blocks which can be written for Plutus Card type is : 512", "ICodeCommand Plutus MemorySize", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                        return;
                    }
                }
            }));
        }

        /// <summary>
        /// This sends the parsed hex text from Plutus_I2CData together with the
        /// address-configuration byte. No try/catch surrounds it, so text that is not hex throws
        /// inside the queued callback.
        /// </summary>
        private void ExecutePlutus_WriteI2CCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();
                byte addressBits = HexStringConverter.StringToByte(SRAMSelectedStartAddr, MaskType.Hex);
                // Same encoding as the I2C read: the top bit (0x80) is the stop-condition flag,
                // the low bits are the chosen SRAM address. "3F" with stop becomes 0xBF.
                addressBits = (byte)(addressBits | (IsStopCondition ? 0x80 : 0x00));
                byte noOfBytes = Plutus_NoOfBytes;
                byte[] data = null;
                // A null I2C data box shows the limit message and sends nothing. Any non-null text
                // is parsed as hex and sent as is.
                if (Plutus_I2CData != null)
                {
                    data = HexStringConverter.StringToByteArray(Plutus_I2CData, MaskType.Hex);
                    Ntagi2cData write = new Ntagi2cData();
                    write.ArgumentMap.Add("Data", new List<object> { data, typeof(byte[]) });
                    write.ArgumentMap.Add("AddrsConfig", new List<object> { addressBits, typeof(byte) });
                    // The write's result is not examined, so the page shows no success or failure.
                    var result = m_provider.ExecuteNtagi2cCommand( "NTAG5_WriteI2C", write);
                }
                else
                {
                    System.Windows.MessageBox.Show("Max blocks(For I2C) which can be written for Plutus Card type is : 128", "ICodeCommand Plutus MemorySize", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                }
            }));
        }

        /// <summary>
        /// This is the standard block lock. It applies only when the extended flag is clear, and it
        /// marks the row "Locked" only on status 0. A lock is permanent on the tag, so the row is
        /// never reset to unlocked here.
        /// </summary>
        private void LockBlockCommand()
        {
            // The standard lock handles one block, the one at SelectedStartAddr, parsed as a byte.
            // No count is sent.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                    DataGridBackgroundColorTransparent();
                    Ntagi2cData data = new Ntagi2cData();
                    byte Option = 0x00;
                    byte blockNo = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.Hex);
                    bool extendedWrite = Plutus_Extendedchk;
                    data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                    data.ArgumentMap.Add("BlockNo", new List<object> { blockNo, typeof(byte) });
                    if (!extendedWrite)
                    {
                        // The lookup happens after the command returns. On a non-zero status the
                        // row's lock text stays as it was.
                        Ntagi2cData result = m_provider.ExecuteNtagi2cCommand( "NTAG5_LockBlock", data);
                        // This looks up the row whose text equals the selected address, ignoring
                        // case. The lookup assumes the row exists; a missing row gives null, which
                        // throws when LockStatus is set.
                        PlutusCardData item_to_update = m_PlutusData.Where(item_to_update1 => item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                        if (result.Status == 0)
                        {
                            item_to_update.LockStatus = "Locked";
                        }
                    }
            }));
        }

        /// <summary>
        /// This is the lock button handler. It always locks the single block at SelectedStartAddr,
        /// whatever the selection size or Plutus_NoOfBlocks.
        /// </summary>
        private void ExecutePlutus_LockBlockCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                    DataGridBackgroundColorTransparent();
                    Ntagi2cData data = new Ntagi2cData();
                    byte Option = 0x00;
                    ushort blockNo = HexStringConverter.StringToUShort(SelectedStartAddr, MaskType.Hex);
                    bool extendedWrite = Plutus_Extendedchk;
                    data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                    data.ArgumentMap.Add("BlockNo", new List<object> { blockNo, typeof(ushort) });
                    // The standard lock is delegated to LockBlockCommand. Only the extended lock,
                    // with its ushort block number, is sent directly.
                    if (!extendedWrite)
                    {
                        LockBlockCommand();
                    }
                    else if (extendedWrite)
                    {
                        // The extended lock sends the ushort block number, so it can lock blocks
                        // above 0xFF. The row is marked the same way as in the standard lock.
                        Ntagi2cData result = m_provider.ExecuteNtagi2cCommand( "NTAG5_ExtendedLockBlock", data);
                        PlutusCardData item_to_update = m_PlutusData.Where(item_to_update1 => item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                        if (result.Status == 0)
                        {
                            item_to_update.LockStatus = "Locked";
                        }
                    }
            }));
        }

        /// <summary>
        /// AFI and DSFID each have a write handler and a lock handler. None of the four updates the
        /// page, and all pass Option 0x00.
        /// </summary>
        private void ExecutePlutus_WriteAFICommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Ntagi2cData data = new Ntagi2cData();
                byte Option = 0x00;
                // AFI and DSFID are single hex bytes taken from their text boxes. The reply status
                // is not shown to the user.
                byte AFI = HexStringConverter.StringToByte(Plutus_AFI, MaskType.Hex);
                data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                data.ArgumentMap.Add("AFI", new List<object> { AFI, typeof(byte) });
                // The result is discarded. To see the new AFI, run system information again, which
                // shows it in Plutus_GSI_AFI.
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand( "NTAG5_WriteAFI", data);
            }));
        }

        /// <summary>
        /// The AFI lock takes only the option byte; it uses no value from the page.
        /// </summary>
        private void ExecutePlutus_LockAFICommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Ntagi2cData data = new Ntagi2cData();
                byte Option = 0x00;
                data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand( "NTAG5_LockAFI", data);
            }));
        }

        private void ExecutePlutus_WriteDSFIDCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Ntagi2cData data = new Ntagi2cData();
                byte Option = 0x00;
                // DSFID is parsed the same way as AFI, as one hex byte from the bound text.
                byte DSFID = HexStringConverter.StringToByte(Plutus_DSFID, MaskType.Hex);
                data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                data.ArgumentMap.Add("DSFID", new List<object> { DSFID, typeof(byte) });
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand( "NTAG5_WriteDSFID", data);
            }));
        }

        /// <summary>
        /// Like the AFI lock, the DSFID lock sends only the option byte.
        /// </summary>
        private void ExecutePlutus_LockDSFIDCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Ntagi2cData data = new Ntagi2cData();
                byte Option = 0x00;
                data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand( "NTAG5_LockDSFID", data);
            }));
        }

        private void ExecutePlutus_SetEASCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // The EAS set, reset and lock commands take no arguments. Their results are
                // discarded, so nothing on the page changes afterwards.
                Ntagi2cData data = m_provider.ExecuteNtagi2cCommand("NTAG5_SetEAS");
            }));
        }

        /// <summary>
        /// Reset EAS is sent by command name alone, with no argument map.
        /// </summary>
        private void ExecutePlutus_ReSetEASCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Ntagi2cData data = m_provider.ExecuteNtagi2cCommand("NTAG5_ReSetEAS");
            }));
        }

        /// <summary>
        /// The EAS lock is sent by command name alone.
        /// </summary>
        private void ExecutePlutus_LockEASCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Ntagi2cData data = m_provider.ExecuteNtagi2cCommand("NTAG5_LockEAS");
            }));
        }

        /// <summary>
        /// The EAS ID write wraps its work in a try/catch, so a conversion or provider exception
        /// ends in a message box instead of escaping the dispatcher callback.
        /// </summary>
        private void ExecutePlutus_WriteEASIDCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    byte[] tempData=null;
                    Ntagi2cData data = new Ntagi2cData();
                    // The four-digit EAS ID string is read as hex here, giving two bytes. "0012"
                    // becomes {0x00, 0x12}.
                    tempData = HexStringConverter.StringToByteArray(Plutus_EASID, MaskType.Hex);
                    // The ID goes as a byte array, not a single byte, because the normalised
                    // string can be longer than two digits.
                    data.ArgumentMap.Add("EASID", new List<object> { tempData, typeof(byte[]) });
                    Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG5_WriteEASID", data);
                }
                catch (Exception)
                {
                    MessageBox.Show("Plutus: Error in Write EASID operation. Contact application development team.", "ICodeCommand Plutus", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }));
        }

        /// <summary>
        /// This sends the alarm request built from the mask length, the mask and the option flag,
        /// and then reflects the reply in the indicator colour and the alarm ID.
        /// </summary>
        private void ExecutePlutus_EASAlarmCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Ntagi2cData data = new Ntagi2cData();
                byte[] tempData = null;
                byte maskLength = 0;
                // The mask length is parsed as one hex byte from its raw text, so "10" is sent as
                // 0x10.
                maskLength = HexStringConverter.StringToByte(Plutus_EASMaskLength, MaskType.Hex);
                // The mask is held as the four-digit string produced by its setter, so it always
                // converts to two bytes. "0000" becomes {0x00, 0x00}.
                tempData = HexStringConverter.StringToByteArray(Plutus_EASMask, MaskType.Hex);
                bool option = Plutus_EASchk;
                data.ArgumentMap.Add("EASMaskLength", new List<object> { maskLength, typeof(byte) });
                data.ArgumentMap.Add("EASMask", new List<object> { tempData, typeof(byte[]) });
                data.ArgumentMap.Add("EASOption", new List<object> { option, typeof(bool) });
                // The reply is checked only through its argument map and status. Any exception
                // here, such as a missing "Data" key, escapes this handler.
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand( "NTAG5_EASAlarm", data);

                // An alarm reply that carries data turns the indicator red. When that data is
                // exactly 2 bytes it is shown as the EAS ID. Any non-zero status turns the
                // indicator green and clears the ID. An empty argument map leaves both unchanged.
                if (result.ArgumentMap.Count() > 0)
                {
                    if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                    {
                        byte[] b = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                        Plutus_EASAlarmColor = System.Windows.Media.Brushes.Red;
                        if (b.Count() == 2)
                        {
                            Plutus_EASID_Alarm = HexStringConverter.ByteArrayToString2(b, MaskType.Hex);
                        }
                    }
                    else
                    {
                        Plutus_EASAlarmColor = System.Windows.Media.Brushes.Green;
                        Plutus_EASID_Alarm = "";
                    }
                }
            }));
        }

        /// <summary>
        /// This reads system information and fills the four GSI text fields. It shades no grid
        /// rows.
        /// </summary>
        private void ExecutePlutus_GetSystemInformationCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();
                Ntagi2cData data = new Ntagi2cData();
                var result = m_provider.ExecuteNtagi2cCommand("NTAG5_GetSystemInformation", data);
                // The reply must contain a "Data" entry, because ArgumentMap["Data"] is indexed
                // before the null check.
                if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                {
                    byte[] info = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                    if (info != null)
                    {
                        // Fixed offsets into the system-information reply: byte 9 is DSFID, 10 is
                        // AFI, 11 is memory size and 12 is block size. A reply shorter than 13
                        // bytes throws an IndexOutOfRangeException here, which this handler does
                        // not catch.
                        byte AFI = info[10];
                        Plutus_GSI_AFI = HexStringConverter.ByteToString(AFI, MaskType.Hex);
                        byte DSFID = info[9];
                        Plutus_GSI_DSFID = HexStringConverter.ByteToString(DSFID, MaskType.Hex);
                        // The tag reports the memory size one less than the real count, so one is
                        // added before display. A reported 0x7F shows as 0x80. The sum is cast
                        // back to a byte, so a reported 0xFF wraps to 0x00.
                        byte MemorySize = (byte)(info[11] + 1);
                        Plutus_GSI_MemorySize = HexStringConverter.ByteToString(MemorySize, MaskType.Hex);
                        // Block size is also reported minus one. A reported 0x03 shows as 0x04
                        // bytes per block.
                        byte BlockSize = (byte)(info[12] + 1);
                        Plutus_GSI_BlockSize = HexStringConverter.ByteToString(BlockSize, MaskType.Hex);
                    }
                }
            }));
        }

        /// <summary>
        /// This is the standard security-status read. The tag returns one status byte per block;
        /// 0x00 means unlocked and any other value means locked.
        /// </summary>
        private void GetMultiBlockSecurityStatusCommand()
        {
            // The standard security-status read, queued by
            // ExecutePlutus_GetMultiBlockSecurityStatusCommand. It reads SelectedStartAddr and the
            // security block count when it runs, with a byte-sized start.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    Ntagi2cData data = new Ntagi2cData();
                    byte firstblock = HexStringConverter.StringToByte(SelectedStartAddr, MaskType.Hex);
                    byte Noofblock = Plutus_GetMutiBlockSecuritySettings_BlockNo;
                    bool extended = Plutus_EGMBSSchk;
                    data.ArgumentMap.Add("FirstBlock", new List<object> { firstblock, typeof(byte) });
                    data.ArgumentMap.Add("NoofBlocks", new List<object> { Noofblock, typeof(byte) });
                    if (Noofblock == 1 || Noofblock.ToString() == string.Empty)
                    {
                        // One block and several blocks use the same command name. Only the
                        // "NoofBlocks" argument differs.
                        var result = m_provider.ExecuteNtagi2cCommand("NTAG5_GetMultiBlockSecurityStatus", data);
                        if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                        {
                            byte[] b = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                            PlutusCardData item_to_update = m_PlutusData.Where(item_to_update1 => item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            if (b[0] == 0x00)
                            {
                                item_to_update.LockStatus = "Un-Locked";
                            }
                            else
                            {
                                item_to_update.LockStatus = "Locked";
                            }
                            // The row is shaded whatever the lock value, so grey here means the
                            // status was read, not that the block is locked.
                            item_to_update.Color = System.Windows.Media.Brushes.LightGray;
                        }
                    }
                    else if (Noofblock > 1)
                    {
                        // Requests that would run past the 512 grid rows show a message instead of
                        // being sent.
                        if (firstblock + Noofblock <= 512)
                        {
                            var result = m_provider.ExecuteNtagi2cCommand( "NTAG5_GetMultiBlockSecurityStatus", data);
                            if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                            {
                                byte[] b = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                                // The loop writes at most as many rows as there are status bytes
                                // in the reply, starting from the first requested block.
                                for (int k = 0; k <= Noofblock; k++)
                                {
                                    if (k < b.Count())
                                    {
                                        // Rows are indexed from the first requested block. First
                                        // block 0x10 with reply {0x00, 0x01, 0x00} gives 0x10
                                        // Un-Locked, 0x11 Locked and 0x12 Un-Locked.
                                        PlutusCardData pldata = m_PlutusData[firstblock + k];
                                        if (b[k] == 0x00)
                                        {
                                            pldata.LockStatus = "Un-Locked";
                                        }
                                        else
                                        {
                                            pldata.LockStatus = "Locked";
                                        }
                                        pldata.Color = System.Windows.Media.Brushes.LightGray;
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Accessible blocks for Plutus Card type: Block 1 to 512", "ICodeCommand Plutus MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                        }
                    }

                }
                catch (Exception)
                {
                    MessageBox.Show("Plutus: Error in GetMultiBlockSecurityStatus operation. Contact application development team.", "ICodeCommand Plutus MemorySize", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }));
        }

        /// <summary>
        /// This is the security-status button handler. It uses ushort arguments for the extended
        /// command and passes the standard case to GetMultiBlockSecurityStatusCommand.
        /// </summary>
        private void ExecutePlutus_GetMultiBlockSecurityStatusCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    Ntagi2cData data = new Ntagi2cData();
                    ushort firstblock = HexStringConverter.StringToUShort(SelectedStartAddr, MaskType.Hex);
                    ushort Noofblock = Plutus_GetMutiBlockSecuritySettings_BlockNo;
                    data.ArgumentMap.Add("FirstBlock", new List<object> { firstblock, typeof(ushort) });
                    data.ArgumentMap.Add("NoofBlocks", new List<object> { Noofblock, typeof(ushort) });
                    // The extended flag selects the extended command for one or many blocks. With
                    // the flag clear, any count of one or more is delegated to
                    // GetMultiBlockSecurityStatusCommand.
                    if ((Noofblock == 1 || Noofblock.ToString() == string.Empty) && Plutus_EGMBSSchk)
                    {
                        // The extended single-block reply is read the same way as the standard
                        // one. Byte 0 decides the lock text of the selected row.
                        Ntagi2cData result = m_provider.ExecuteNtagi2cCommand( "NTAG5_ExtendedGetMultiBlockSecurityStatus", data);
                        if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                        {
                            byte[] b = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                            PlutusCardData item_to_update = m_PlutusData.Where(item_to_update1 => item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            if (b[0] == 0x00)
                            {
                                item_to_update.LockStatus = "Un-Locked";
                            }
                            else
                            {
                                item_to_update.LockStatus = "Locked";
                            }
                            item_to_update.Color = System.Windows.Media.Brushes.LightGray;
                        }
                    }
                    else if (Noofblock > 1 && Plutus_EGMBSSchk)
                    {
                        if (firstblock + Noofblock <= 512)
                        {
                            // The extended multi-block reply also gives one status byte per block,
                            // written to consecutive rows from firstblock, including rows above
                            // 0xFF.
                            var result = m_provider.ExecuteNtagi2cCommand( "NTAG5_ExtendedGetMultiBlockSecurityStatus", data);
                            if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                            {
                                byte[] b = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                                for (int k = 0; k <= Noofblock; k++)
                                {
                                    if (k < b.Count())
                                    {
                                        PlutusCardData pldata = m_PlutusData[firstblock + k];
                                        if (b[k] == 0x00)
                                        {
                                            pldata.LockStatus = "Un-Locked";
                                        }
                                        else
                                        {
                                            pldata.LockStatus = "Locked";
                                        }
                                        pldata.Color = System.Windows.Media.Brushes.LightGray;
                                    }
                                }
                            }
                        }
                    }
                    else if ((Noofblock > 1 || Noofblock == 1) && !Plutus_EGMBSSchk)
                    {
                        GetMultiBlockSecurityStatusCommand();
                    }

                }
                catch (Exception)
                {
                    MessageBox.Show("Plutus: Error in GetMultiBlockSecurityStatus operation. Contact application development team.", "ICodeCommand Plutus MemorySize", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }));
        }

        /// <summary>
        /// This reads the signature, keeps its raw bytes for the check, and shows them as two hex
        /// lines. Any other outcome resets the page.
        /// </summary>
        private void ExecutePlutus_ReadSignatureCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                      // The previous verify result is hidden before reading, so a stale PASS/FAIL
                      // is never shown next to a new signature.
                      SetSigVerifyStatus(false);
                      Ntagi2cData data = new Ntagi2cData();
                      Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG5_ReadSignature ", data);
                      if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                      {
                          // One clone is used for display and a second, separate clone is stored
                          // in Signature, so the two arrays never share storage.
                          byte[] SigData = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                          // This keeps a separate copy of the raw reply for the validation check,
                          // so editing the display text does not touch the bytes that get
                          // verified.
                          Signature = (result.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                          byte[] b1 = new byte[16];
                          byte[] b2 = new byte[16];

                          // The signature is split into two 16-byte halves, shown on two lines.
                          // This needs at least 32 bytes in the reply. A shorter reply makes
                          // Array.Copy throw, and this handler has no try/catch.
                          Array.Copy(SigData, b1, 16);
                          Array.Copy(SigData, 16, b2, 0, 16);
                          StringBuilder dtop = new StringBuilder();
                          dtop.AppendFormat(HexStringConverter.ByteArrayToString2(b1, MaskType.Hex) + "\n");
                          dtop.AppendFormat(HexStringConverter.ByteArrayToString2(b2, MaskType.Hex));
                          // Setting ReadSignatureData raises the notification that refreshes the
                          // two-line signature display.
                          ReadSignatureData = dtop.ToString();
                      }
                      else
                      {
                          // A failed or empty signature read resets the whole page, including the
                          // grid and the inventory settings.
                          ClearAll(null);
                      }
            }));
        }

        /// <summary>
        /// The check sends the UID, the stored signature and the selected public key, and shows
        /// PASS or FAIL only when the provider reports that the check ran.
        /// </summary>
        private void ExecutePlutus_ValidationCheckCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                    Ntagi2cData data = new Ntagi2cData();
                    byte[] uidbyte = new byte[8];
                    // The public key is the selected hex string parsed to bytes. The list holds a
                    // single entry, which the constructor selects.
                    byte[] PublicKey = HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.Hex);
                    // The UID comes from the provider's selected UID string, so the check verifies
                    // against whichever tag the provider currently has selected.
                    uidbyte = HexStringConverter.StringToByteArray(m_provider.SelectedUid, MaskType.Hex);
                    // The UID hex string is held in the opposite byte order to the one passed to
                    // the validation check, so the bytes are reversed in place. Parsed "E004..01"
                    // becomes {0x01, ..., 0x04, 0xE0}.
                    Array.Reverse(uidbyte);

                    data.ArgumentMap.Add("UID", new List<object> { uidbyte, typeof(byte[]) });
                    if (Signature == null)
                    {
                        data.ArgumentMap.Add("Signature", new List<object> { null, typeof(byte[]) });
                    }
                    else
                    {
                        data.ArgumentMap.Add("Signature", new List<object> { Signature, typeof(byte[]) });
                    }
                    // All three arguments go into the map before the precondition check. When the
                    // check fails, the map is built and then thrown away.
                    data.ArgumentMap.Add("PublicKey", new List<object> { PublicKey, typeof(byte[]) });
                    // The validation check runs only after a signature has been read and a UID is
                    // available. Otherwise the button does nothing visible.
                    if (Signature != null && PublicKey != null && uidbyte != null && uidbyte.Length > 0)
                    {
                        // The provider reports whether the check ran through ErrorMessage, and
                        // whether it passed through Status.
                        Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG5_ValidationCheck", data);
                        var color = new SolidColorBrush();
                        // A non-null error message that is not the missing-library text means the
                        // check actually ran. In that case Status alone decides PASS or FAIL. A
                        // null message, or the missing-library text, falls through to the path
                        // message below.
                        if (result.ErrorMessage != null && !(result.ErrorMessage.Equals("libeay32.dll not found")))
                        {
                            SetSigVerifyStatus(true);
                            if (result.Status == 0)
                            {
                                VerifySigStatus = PASS_MSG;
                                // "#00FF00" converts to pure green for PASS, and "#FF0000" below
                                // to pure red for FAIL.
                                Plutus_VerifySignatureColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FF00");
                            }
                            else
                            {
                                VerifySigStatus = FAIL_MSG;
                                Plutus_VerifySignatureColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
                            }
                        }
                        else
                        {
                            // CodeBase is a URI, so the directory comes back with a "file:\"
                            // prefix. The next line strips those six characters to get a plain
                            // Windows path for the message.
                            var codeBaseDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                            // The codebase directory has the fixed-length prefix removed, which
                            // leaves a plain folder path; the expected library file name is then
                            // appended to it.
                            String appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                            String libraryPath = appDirectory + "\\libeay32.dll";
                            System.Windows.MessageBox.Show(libraryPath + " not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                        }
                    }
            }));
        }

        // Clear all controls to default value.
        private void ClearAll(object arg)
        {
            // ClearAll runs synchronously on its caller's thread. The RF reset subscription
            // delivers it on the UI thread, and the signature handler calls it from inside its own
            // dispatcher callback.
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
            // The old rows are unshaded before the collection is replaced, so any view still bound
            // to the old rows also shows no highlight.
            DataGridBackgroundColorTransparent();
            Plutus_AFI = "00";
            Plutus_DSFID = "00";
            // These pass through the normalising setters, so the EAS ID and mask become "0000"
            // again.
            Plutus_EASID = "00";
            Plutus_EASID_Alarm = "";
            Plutus_EASAlarmColor = Brushes.Transparent;
            Plutus_EASMask = "00";
            Plutus_EASMaskLength = "00";
            Plutus_EASchk = false;
            // Several values are left unchanged here: the SRAM address, the I2C data and stop
            // flag, the byte count, the extended flags, the stored signature and the verify
            // status.
            Plutus_GetMutiBlockSecuritySettings_BlockNo = 1;
            Plutus_GSI_AFI = null;
            Plutus_GSI_BlockSize = null;
            Plutus_GSI_DSFID = null;
            Plutus_GSI_MemorySize = null;
            Plutus_NoOfBlocks = 1;
            start = new ObservableCollection<string>();
            // The rows are rebuilt as in the constructor. Setting ICodePlutusData also replaces
            // m_PlutusData, so the handlers afterwards index the new rows.
            ICodePlutusData = new ObservableCollection<PlutusCardData>();
            for (int i = 0; i < 512; i++)
            {
                string addr = string.Format("{0:X2}", i);
                var vari2 = string.Format("Data", i);
                string lockst = "Unknown";
                ICodePlutusData.Add(new PlutusCardData(addr, "00000000", lockst, System.Windows.Media.Brushes.Transparent,false));
                start.Add(addr);
            }
            // This goes through the SelectedPlutusData setter. A single row sets SelectedStartAddr
            // to "00" and Plutus_NoOfBlocks to 1.
            SelectedPlutusData = new List<PlutusCardData>() { ICodePlutusData.First() };
            // A new StartAddrList is built from the freshly filled start list and published
            // through its setter, and then its first entry is selected.
            StartAddrList = new ObservableCollection<string>(start);
            SelectedStartAddr = StartAddrList.First();
            // Clearing also resets the inventory model registered under "Inventory": it empties
            // its list and restores first block 0, one block and AFI 00.
            ICodeInventoryModel mm = m_container.Resolve<ICodeInventoryModel>("Inventory");
            mm.ICodeInventoryContainer.Clear();
            mm.InvFirstBlock = "0";
            mm.InvNoOfBlock = "1";
            mm.AFIVal = "00";

        }

        /// <summary>
        /// This maps the card type to a single flag entry for the protocol settings call. Any type
        /// not listed is sent as "NONE".
        /// </summary>
        public CardTypeBData ApplyProtocol(CardType type)
        {
            // result starts as an empty object. It is replaced by the service's reply, which is
            // what the method returns.
            CardTypeBData result = new CardTypeBData();
            CardTypeBData data = new CardTypeBData();
            if (type == CardType.TYPE_A)
            {
                data.ArgumentMap.Add("TYPE_A", new List<object> { true, typeof(bool) });
            }
            else if (type == CardType.ISO_LAYER)
            {
                data.ArgumentMap.Add("TYPE_ISO15693", new List<object> { true, typeof(bool) });
            }
            else if (type == CardType.EPC_UID)
            {
                data.ArgumentMap.Add("TYPE_EPCUID", new List<object> { true, typeof(bool) });
            }
            else
            {
                data.ArgumentMap.Add("NONE", new List<object> { true, typeof(bool) });
            }
            // The flag map goes to ApplyPrtocolSettings, and that call's reply is returned
            // unchanged to the caller.
            result = m_typebService.ApplyPrtocolSettings(data);
            return result;
        }

        #endregion

        #region IBaseModel implementations

        /// <summary>
        /// This page does no work on Execute and persists nothing through Serialize or Deserialize.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Serialize writes nothing to the stream, so saved state holds nothing from this page.
        /// </summary>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }

        /// <summary>
        /// Deserialize reads nothing, so none of this page's settings are restored from a stream.
        /// </summary>
        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }

        #endregion
        /// <summary>
        /// This passes ConfigVal in and replaces it with the value in the reply. The reply must
        /// hold an int under "ConfigVal", or the cast throws.
        /// </summary>
        private void GetConfig_Command(int ConfigId, ref int ConfigVal)
        {
            Ntagi2cData data = new Ntagi2cData();
            data.ArgumentMap.Add("ConfigId", new List<object> { ConfigId, typeof(int) });
            // The current ConfigVal goes out with the ConfigId, and the value returned under the
            // same key replaces it through the ref parameter.
            data.ArgumentMap.Add("ConfigVal", new List<object> { ConfigVal, typeof(int) });
            // This command is sent under the plain name "GetConfig", without the "NTAG5_" prefix
            // the other commands here use.
            var result = m_provider.ExecuteNtagi2cCommand("GetConfig", data);
            ConfigVal = (int)result.ArgumentMap["ConfigVal"][0];
        }
    }
}
