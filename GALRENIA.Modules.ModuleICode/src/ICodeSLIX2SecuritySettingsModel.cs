/*
 * Backs a tag security screen with bound properties for passwords, page-protection flags,
 * signature text and read-back status, and one command per tag operation. Each command builds an
 * ICodeData argument map and passes it to the named-resolved provider by command name, always from
 * a job queued on the dispatcher. The password commands first need a random number fetched by the
 * random-number command, which is stored as both bytes and text. Several of them XOR the 4-byte
 * password with that number written twice. The signature read stores raw bytes that the validation
 * command later sends with the parsed UID and the chosen public key. ClearAll runs on an RF reset,
 * rebuilds the password list and pointer selection as the constructor does, and empties the other
 * fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Resources;
using ActionService;
using System.Reflection;
using System.ComponentModel;
using System.Linq;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// View model for the SLIX2 security screen. Each tag command is queued on the dispatcher and
    /// sent through the "ICodeProvider" provider resolved from the container. An RF reset event
    /// returns every field to its default.
    /// </summary>
    public class ICodeSLIX2SecuritySettingsModel : BaseModel, IICodeSLIX2SecuritySettingsModel
    {
        /// <summary>
        /// Banner texts for a finished validation. ClearAll sets the banner text back to an empty
        /// string rather than either of these.
        /// </summary>
        private const string FAIL_MSG = "Result: FAIL";
        private const string PASS_MSG = "Result: PASS";

        #region declaration

        /// <summary>
        /// Brush for the banner text. It is null until the first validation result or ClearAll sets
        /// it, then green for a pass, red for a fail and transparent after a reset.
        /// </summary>
        private SolidColorBrush m_VerifySignatureColor;

        /// <summary>
        /// Holds the single key entry the constructor adds. Validation parses the selected entry as
        /// hex, so any entry put here must be plain hex text.
        /// </summary>
        private ObservableCollection<string> m_PublicKeyList;
        private string m_PublicKeySelectedValue;
        /// <summary>
        /// Starts empty, so the banner shows no text before any validation has run.
        /// </summary>
        private string m_VerifySigStatus = "";

        /// <summary>
        /// With no initializer this field holds the enum default Visibility.Visible. The banner is
        /// therefore visible, with empty text, until SetSigVerifyStatus first runs.
        /// </summary>
        [NonSerialized]
        private Visibility m_SigStatusVis;

        /// <summary>
        /// Two-line hex text built by the signature read. Clear sets it to an empty string and
        /// ClearAll sets it to null.
        /// </summary>
        private string m_ReadSignatureData;
        /// <summary>
        /// Raw signature bytes from the last successful read. The validation command reads this
        /// field directly, and a null value stops validation from sending anything.
        /// </summary>
        private byte[] m_Signature;

        /// <summary>
        /// Resolved once in the constructor. Every tag command, the shared CanExecute gate and the
        /// constructor's SelectedUid check all go through this one provider.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        //Commands
        private RelayCommand m_SLIX2_GetRandomNumberCommand;
        /// <summary>
        /// Each command field stays null until its Cmd_ property is first read, and that read
        /// creates and caches the RelayCommand.
        /// </summary>
        private RelayCommand m_SLIX2_SetPasswordCommand;
        private RelayCommand m_SLIX2_WritePasswordCommand;
        private RelayCommand m_SLIX2_LockPasswordCommand;
        private RelayCommand m_SLIX2_ProtectPageCommand;
        private RelayCommand m_SLIX2_LockPageProtectionCommand;
        private RelayCommand m_SLIX2_64BitProtectionCommand;
        private RelayCommand m_SLIX2_PasswordProtectCommand;
        private RelayCommand m_SLIX2_EnablePrivacyCommand;
        private RelayCommand m_SLIX2_DestroyCommand;
        private RelayCommand m_SLIX2_GetNXPSystemInformationCommand;
        private RelayCommand m_SLIX2_ReadSignatureCommand;
        private RelayCommand m_SLIX2_ValidationCheckCommand;
        
        // properties
        private ObservableCollection<SLIX2CardPassword> m_SLIX2_Passwd;
        /// <summary>
        /// Two-digit uppercase hex page pointers. ProtectPage and LockPageProtection parse the
        /// selected entry back into a byte.
        /// </summary>
        private ObservableCollection<string> m_pointerAddrList;

        private SLIX2CardPassword m_SelectedICODESLIX2Passwd;
        private string m_SelStatustxt;
        private SolidColorBrush m_SelStatustxtcolor;
        private string m_selUIDtxt;
        /// <summary>
        /// Choose which PasswordProtect calls go out. With neither flag set, the command sends
        /// nothing even when a random number exists.
        /// </summary>
        private bool m_PwdChkAFI;
        private bool m_PwdChkEAS;
        private string m_selProtectpageptr;
        /// <summary>
        /// Page-protection checkboxes. ProtectPage turns them into the PStatus bits RL 0x01, WL
        /// 0x02, RH 0x10 and WH 0x20.
        /// </summary>
        private bool m_chkWL_checked;
        private bool m_chkRL_checked;
        private bool m_chkWH_checked;
        private bool m_chkRH_checked;

        /// <summary>
        /// Text form of the random number. Being non-empty is the gate that the set, write,
        /// protect, privacy and destroy commands check.
        /// </summary>
        private string m_SLIX2_GetRandomNumber;
        private string m_SLIX2_PPPointer;
        /// <summary>
        /// Byte form of the same random number. The masking commands double it and XOR it with the
        /// password.
        /// </summary>
        private byte[] m_SLIX2_GetRandomNumberBytArr;

        /// <summary>
        /// Read-back flags filled by the system-information command. This class only ever assigns
        /// true or false to them, so a null state comes only from outside.
        /// </summary>
        private bool? m_GetNXPSystemInformation_RL = false;
        private bool? m_GetNXPSystemInformation_WL = false;
        private bool? m_GetNXPSystemInformation_RH = false;
        private bool? m_GetNXPSystemInformation_WH = false;
        private bool? m_GetNXPSystemInformation_AFILock = false;
        private bool? m_GetNXPSystemInformation_EASLock = false;
        private bool? m_GetNXPSystemInformation_DSFIDLock = false;
        private bool? m_GetNXPSystemInformation_PPPLock = false;
        
        #endregion declaration

        #region constructor

        /// <summary>
        /// Resolves the provider, builds the key, password and pointer lists with their first
        /// entries selected, and subscribes to RF reset before checking whether a tag UID is
        /// already selected.
        /// </summary>
        public ICodeSLIX2SecuritySettingsModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE SLIX2 Security Settings", container)
        {                        
            m_container = container;
            m_eventAggregator = eventAggregator;

            // The provider is looked up by the registration name "ICodeProvider", so a provider
            // registered under a different name is not found here.
            m_provider = m_container.Resolve<IProvider>("ICodeProvider");

            m_PublicKeyList = new ObservableCollection<string>();

            m_PublicKeyList.Add("048878A2A2D3EEC336B4F261A082BD71F9BE11C4E2E896648B32EFA59CEA6E59F0");
            // Selects the only entry so that validation has a key without any user choice.
            m_PublicKeySelectedValue = m_PublicKeyList.First();

            // The handler runs on the UI thread, and keepSubscriberReferenceAlive is true. The
            // aggregator therefore holds a strong reference and keeps this model alive while
            // subscribed.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);

            // initial the component to pass

            m_SLIX2_Passwd = new ObservableCollection<SLIX2CardPassword>();
            // These default entries must match the ones rebuilt in ClearAll, so that a reset
            // returns the same list.
            m_SLIX2_Passwd.Add(new SLIX2CardPassword(@"01h", "Read", "00000000"));
            m_SLIX2_Passwd.Add(new SLIX2CardPassword(@"02h", "Write", "00000000"));
            m_SLIX2_Passwd.Add(new SLIX2CardPassword(@"04h", "Privacy", "0F0F0F0F"));
            m_SLIX2_Passwd.Add(new SLIX2CardPassword(@"08h", "Destroy", "0F0F0F0F"));
            m_SLIX2_Passwd.Add(new SLIX2CardPassword(@"10h", "EAS/AFI", "00000000"));
            // The default selection is the "01h" Read entry, so the password commands act on slot
            // 0x01 until the user picks another row.
            m_SelectedICODESLIX2Passwd = m_SLIX2_Passwd.First();

            m_pointerAddrList = new ObservableCollection<string>();
            // The list runs from 0x00 to 0x4F, giving 80 entries shown as "00" to "4F". The
            // ProtectPage commands parse the selected entry back to a byte.
            for (int i = 0; i <= 0x4F; i++)
            {
                string strHex = string.Format("{0:X2}", i);
                m_pointerAddrList.Add(strHex);
            }
            // Starts at pointer "00", the same value ClearAll restores.
            m_selProtectpageptr = m_pointerAddrList.First();


            // make sure tag selected is reseted if no Rf driver is plugged in
            if (m_provider.SelectedUid == "")
            {
                // Only an exact empty string takes this branch. When the provider already has a
                // UID, the status text, brush and UID text keep their null defaults, because
                // nothing here copies the provider's UID.
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = string.Empty;
            }
        }

        #endregion

        #region members
        /// <summary>
        /// Read lock flag for the protected pages, set from bit 0x01 of the second returned byte.
        /// Like the other read-back properties, its setter always raises a change notification,
        /// even when the value is unchanged.
        /// </summary>
        public bool? GetNXPSystemInformation_RL
        {
            get
            {
                return m_GetNXPSystemInformation_RL;
            }
            set
            {
                m_GetNXPSystemInformation_RL = value;
                Notify("GetNXPSystemInformation_RL");
            }
        }
        public bool? GetNXPSystemInformation_WL
        {
            get
            {
                return m_GetNXPSystemInformation_WL;
            }
            set
            {
                m_GetNXPSystemInformation_WL = value;
                Notify("GetNXPSystemInformation_WL");
            }
        }
        public bool? GetNXPSystemInformation_RH
        {
            get
            {
                return m_GetNXPSystemInformation_RH;
            }
            set
            {
                m_GetNXPSystemInformation_RH = value;
                Notify("GetNXPSystemInformation_RH");
            }
        }
        public bool? GetNXPSystemInformation_WH
        {
            get
            {
                return m_GetNXPSystemInformation_WH;
            }
            set
            {
                m_GetNXPSystemInformation_WH = value;
                Notify("GetNXPSystemInformation_WH");
            }
        }
        /// <summary>
        /// AFI lock flag, taken from bit 0x01 of the third returned byte.
        /// </summary>
        public bool? GetNXPSystemInformation_AFILock
        {
            get
            {
                return m_GetNXPSystemInformation_AFILock;
            }
            set
            {
                m_GetNXPSystemInformation_AFILock = value;
                Notify("GetNXPSystemInformation_AFILock");
            }
        }
        public bool? GetNXPSystemInformation_EASLock
        {
            get
            {
                return m_GetNXPSystemInformation_EASLock;
            }
            set
            {
                m_GetNXPSystemInformation_EASLock = value;
                Notify("GetNXPSystemInformation_EASLock");
            }
        }
        public bool? GetNXPSystemInformation_DSFIDLock
        {
            get
            {
                return m_GetNXPSystemInformation_DSFIDLock;
            }
            set
            {
                m_GetNXPSystemInformation_DSFIDLock = value;
                Notify("GetNXPSystemInformation_DSFIDLock");
            }
        }
        /// <summary>
        /// Protection-pointer lock flag, taken from bit 0x08 of the third returned byte.
        /// </summary>
        public bool? GetNXPSystemInformation_PPPLock
        {
            get
            {
                return m_GetNXPSystemInformation_PPPLock;
            }
            set
            {
                m_GetNXPSystemInformation_PPPLock = value;
                Notify("GetNXPSystemInformation_PPPLock");
            }
        }
        /// <summary>
        /// Pointer read back from the tag as decimal text. It is null until the first
        /// system-information read or ClearAll, which sets it to "0".
        /// </summary>
        public string SLIX2_PPPointer
        {
            get { return m_SLIX2_PPPointer; }
            set { m_SLIX2_PPPointer = value; Notify("SLIX2_PPPointer"); }
        }

        public SolidColorBrush SLIX2_VerifySignatureColor
        {
            get { return m_VerifySignatureColor; }
            set { m_VerifySignatureColor = value; Notify("SLIX2_VerifySignatureColor"); }
        }

        /// <summary>
        /// Setting this to null or an empty string is what blocks the masked password commands
        /// until a new fetch.
        /// </summary>
        public string SLIX2_GetRandomNumber
        {
            get { return m_SLIX2_GetRandomNumber; }
            set { m_SLIX2_GetRandomNumber = value; Notify("SLIX2_GetRandomNumber"); }
        }
        /// <summary>
        /// This setter raises no change notification, unlike the text form. The commands read the
        /// bytes directly when they run.
        /// </summary>
        public byte[] SLIX2_GetRandomNumberBytArr
        {
            get { return m_SLIX2_GetRandomNumberBytArr; }
            set { m_SLIX2_GetRandomNumberBytArr = value; }
        }

        /// <summary>
        /// ClearAll replaces the whole collection through this setter, so bindings receive one
        /// property change rather than per-item changes.
        /// </summary>
        public ObservableCollection<SLIX2CardPassword> ICODESLIX2Passwd
        {
            get
            {
                return m_SLIX2_Passwd;
            }
            set
            {
                m_SLIX2_Passwd = value;
                Notify("ICODESLIX2Passwd");
            }
        }

        public ObservableCollection<string> PointerAddrList
        {
            get
            {
                return m_pointerAddrList;
            }
            set
            {
                m_pointerAddrList = value;
                Notify("PointerAddrList");
            }
        }

        /// <summary>
        /// The password commands read PwdID and Passwd from this entry without a null check, so an
        /// entry must stay selected whenever they run.
        /// </summary>
        public SLIX2CardPassword SelectedICODESLIX2passwd
        {
            get
            {
                return m_SelectedICODESLIX2Passwd;
            }
            set
            {
                m_SelectedICODESLIX2Passwd = value;
                Notify("SelectedICODESLIX2passwd");
            }
        }

        public string SelStatustxt
        {
            get
            {
                return m_SelStatustxt;
            }
            set
            {
                m_SelStatustxt = value;
                Notify("SelStatustxt");
            }
        }

        public SolidColorBrush SelStatustxtcolor
        {
            get
            {
                return m_SelStatustxtcolor;
            }
            set
            {
                m_SelStatustxtcolor = value;
                Notify("SelStatustxtcolor");
            }
        }
        /// <summary>
        /// Validation parses this text as hex to build the UID. The constructor and ClearAll empty
        /// it.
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

        public bool PwdChkAFI
        {
            get
            {
                return m_PwdChkAFI;
            }
            set { m_PwdChkAFI = value; Notify("PwdChkAFI"); }
        }

        public bool PwdChkEAS
        {
            get
            {
                return m_PwdChkEAS;
            }
            set { m_PwdChkEAS = value; Notify("PwdChkEAS"); }
        }


        /// <summary>
        /// Holds one of the PointerAddrList strings, for example "1A", which the page commands
        /// parse to 0x1A.
        /// </summary>
        public string SelProtectpageptr
        {
            get
            {
                return m_selProtectpageptr;
            }
            set
            {
                m_selProtectpageptr = value;
                Notify("SelProtectpageptr");
            }
        }

        /// <summary>
        /// Adds 0x02 to the PStatus byte that ProtectPage sends.
        /// </summary>
        public bool ChkWL_checked
        {
            get
            {
                return m_chkWL_checked;
            }
            set
            {
                m_chkWL_checked = value;
                Notify("ChkWL_checked");
            }
        }

        /// <summary>
        /// Adds 0x01 to the PStatus byte that ProtectPage sends.
        /// </summary>
        public bool ChkRL_checked
        {
            get
            {
                return m_chkRL_checked;
            }
            set
            {
                m_chkRL_checked = value;
                Notify("ChkRL_checked");
            }
        }

        /// <summary>
        /// Adds 0x20 to the PStatus byte that ProtectPage sends.
        /// </summary>
        public bool ChkWH_checked
        {
            get
            {
                return m_chkWH_checked;
            }
            set
            {
                m_chkWH_checked = value;
                Notify("ChkWH_checked");
            }
        }

        /// <summary>
        /// Adds 0x10 to the PStatus byte that ProtectPage sends.
        /// </summary>
        public bool ChkRH_checked
        {
            get
            {
                return m_chkRH_checked;
            }
            set
            {
                m_chkRH_checked = value;
                Notify("ChkRH_checked");
            }
        }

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
        /// The signature read calls this with false, and validation calls it with true once it has
        /// a result to show.
        /// </summary>
        private void SetSigVerifyStatus(bool status)
        {
            // Visible only after a verification result has been produced. Collapsed removes the
            // banner from layout.
            if (true == status)
                SigStatusVis = Visibility.Visible;
            else
                SigStatusVis = Visibility.Collapsed;
        }

        /// <summary>
        /// The validation command reads the backing field rather than this property. Assigning
        /// through it still notifies any view bound to the bytes.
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
        /// Used when a signature read fails, so the display and the validation input are emptied
        /// together.
        /// </summary>
        private void Clear()
        {
            // An empty string is used here, while ClearAll uses null. Both leave the signature
            // display blank.
            ReadSignatureData = string.Empty;
            Signature = null;
        }
        #endregion

        #region commands

        /// <summary>
        /// All thirteen commands share CanExecuteCommand, and each handler only queues its work, so
        /// none of them blocks the caller.
        /// </summary>
        public ICommand Cmd_SLIX2_GetRandomNumberCommand
        {
            get { return m_SLIX2_GetRandomNumberCommand ?? (m_SLIX2_GetRandomNumberCommand = new RelayCommand(ExecuteSLIX2_GetRandomNumberCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX2_SetPasswordCommand
        {
            get { return m_SLIX2_SetPasswordCommand ?? (m_SLIX2_SetPasswordCommand = new RelayCommand(ExecuteSLIX2_SetPasswordCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX2_WritePasswordCommand
        {
            get { return m_SLIX2_WritePasswordCommand ?? (m_SLIX2_WritePasswordCommand = new RelayCommand(ExecuteSLIX2_WritePasswordCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX2_LockPasswordCommand
        {
            get { return m_SLIX2_LockPasswordCommand ?? (m_SLIX2_LockPasswordCommand = new RelayCommand(ExecuteSLIX2_LockPasswordCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX2_ProtectPageCommand
        {
            get { return m_SLIX2_ProtectPageCommand ?? (m_SLIX2_ProtectPageCommand = new RelayCommand(ExecuteSLIX2_ProtectPageCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX2_LockPageProtectionCommand
        {
            get { return m_SLIX2_LockPageProtectionCommand ?? (m_SLIX2_LockPageProtectionCommand = new RelayCommand(ExecuteSLIX2_LockPageProtectionCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_m_SLIX2_64BitProtectionCommand
        {
            get { return m_SLIX2_64BitProtectionCommand ?? (m_SLIX2_64BitProtectionCommand = new RelayCommand(ExecuteSLIX2_64BitProtectionCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX2_PasswordProtectCommand
        {
            get { return m_SLIX2_PasswordProtectCommand ?? (m_SLIX2_PasswordProtectCommand = new RelayCommand(ExecuteSLIX2_PasswordProtectCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX2_EnablePrivacyCommand
        {
            get { return m_SLIX2_EnablePrivacyCommand ?? (m_SLIX2_EnablePrivacyCommand = new RelayCommand(ExecuteSLIX2_EnablePrivacyCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX2_DestroyCommand
        {
            get { return m_SLIX2_DestroyCommand ?? (m_SLIX2_DestroyCommand = new RelayCommand(ExecuteSLIX2_DestroyCommand, CanExecuteCommand)); }
        }
        /// <summary>
        /// The handler bound to this property is ExecuteSLIX2_GetNXPSystemInformationCommand. Views
        /// bind by the property name shown here.
        /// </summary>
        public ICommand Cmd_SLIX2_GetOBSARIASystemInformationCommand
        {
            get { return m_SLIX2_GetNXPSystemInformationCommand ?? (m_SLIX2_GetNXPSystemInformationCommand = new RelayCommand(ExecuteSLIX2_GetNXPSystemInformationCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX2_ReadSignatureCommand
        {
            get { return m_SLIX2_ReadSignatureCommand ?? (m_SLIX2_ReadSignatureCommand = new RelayCommand(ExecuteSLIX2_ReadSignatureCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX2_ValidationCheckCommand
        {
            get { return m_SLIX2_ValidationCheckCommand ?? (m_SLIX2_ValidationCheckCommand = new RelayCommand(ExecuteSLIX2_ValidationCheckCommand, CanExecuteCommand)); }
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
        /// Validation parses this value as hex each time it runs, so changing the selection affects
        /// the next check immediately.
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
        /// Filled only by a status-0 signature read that returns data. Its layout is two 16-byte
        /// hex lines separated by "\n".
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
        /// Every command shares this gate, so they are all enabled or disabled together by the
        /// provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            // The command argument is ignored, and the answer comes only from the provider.
            return m_provider.CanExecuteICodeCommand();
        }

        private void ExecuteSLIX2_GetRandomNumberCommand(object arg)
        {
            // BeginInvoke queues the work, so this method returns before the tag command runs. The
            // same pattern is used by every command below.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {                
                    // No arguments are added, because the command takes nothing from the screen.
                    ICodeData iCodeData = new ICodeData();

                    // Only a Status of 0 with a non-null first data item updates the random
                    // number. Any other result leaves the previous value in place.
                    ICodeData returnData = (ICodeData)m_provider.ExecuteICodeCommand("SLIX2_GetRandomNumber", iCodeData);

                    if (returnData.Status == 0)
                    {
                        // The provider's "Data" entry is a list whose first item is expected to be
                        // a byte array. A missing key or a wrong item type throws inside the
                        // queued job.
                        if (((IList)returnData.ArgumentMap["Data"])[0] != null)
                        {
                            // The raw bytes are kept for masking, and the spaced hex string is
                            // kept for display and for the fetched check.
                            byte[] data = (byte[])((byte[])((IList)returnData.ArgumentMap["Data"])[0]).Clone();
                            // The bytes are stored before the text, so by the time the text
                            // becomes non-empty the matching bytes are already in place for the
                            // masking commands.
                            SLIX2_GetRandomNumberBytArr = data;
                            SLIX2_GetRandomNumber = HexStringConverter.ByteArrayToString2(data, MaskType.WithSpace);
                        }

                    }
                }));
        }

        private void ExecuteSLIX2_SetPasswordCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    // A non-empty random-number string is the only sign that a random number was
                    // fetched. ClearAll sets it to null, so after an RF reset the random number
                    // must be fetched again before this command runs.
                    if (!String.IsNullOrEmpty(SLIX2_GetRandomNumber))
                    {
                        // Runs only after the random-number gate. Because all commands are queued
                        // on the same dispatcher, a fetch queued earlier completes before this
                        // check.
                        ICodeData iCodeData = new ICodeData();
                        // PwdID entries have the form "01h". Dropping the last character leaves
                        // "01", which parses to 0x01. An ID without the trailing letter would lose
                        // a real hex digit here.
                        byte passwordID = HexStringConverter.StringToByte(SelectedICODESLIX2passwd.PwdID.Substring(0, SelectedICODESLIX2passwd.PwdID.Length - 1), MaskType.Normal);
                        // The password is left-padded to 8 hex characters, so it always parses to
                        // 4 bytes. For example, "F0F" becomes "00000F0F", which is 00 00 0F 0F.
                        byte[] passWord = HexStringConverter.StringToByteArray(SelectedICODESLIX2passwd.Passwd.PadLeft(8, '0'), MaskType.Normal);
                        // The random number is written twice in a row so its length can match the
                        // 4-byte password. For a 2-byte value 12 34 this gives 12 34 12 34. XOR
                        // with password 0F0F0F0F then gives 1D 3B 1D 3B, and only that masked
                        // value goes to the tag.
                        byte[] RND2 = SLIX2_GetRandomNumberBytArr.Concat(SLIX2_GetRandomNumberBytArr).ToArray();
                        byte[] EncryptedPass = HelperFunctions.Array.XOR(passWord, RND2);
                        // Each argument is a two-item list holding the value and its type. Here
                        // that is one ID byte and the 4 masked password bytes.
                        iCodeData.ArgumentMap.Add("PwdId", new List<object> { passwordID, typeof(byte) });
                        iCodeData.ArgumentMap.Add("PwdData", new List<object> { EncryptedPass, typeof(byte[]) });
                        // The provider's return value is not inspected, so this screen shows no
                        // pass or fail for a password change.
                        m_provider.ExecuteICodeCommand("SLIX2_SetPassword", iCodeData);
                    }
                    else
                    {
                        // This lambda runs on the dispatcher thread, so the message box opens from
                        // the UI thread.
                        MessageBox.Show("Generate random number before Set Password command", "SLIXSecuritySettings", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        private void ExecuteSLIX2_WritePasswordCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    if (!String.IsNullOrEmpty(SLIX2_GetRandomNumber))
                    {
                        // Builds the same PwdId byte as SetPassword, for example "02h" gives 0x02
                        // for the Write slot.
                        ICodeData iCodeData = new ICodeData();
                        byte passwordID = HexStringConverter.StringToByte(SelectedICODESLIX2passwd.PwdID.Substring(0, SelectedICODESLIX2passwd.PwdID.Length - 1), MaskType.Normal);
                        byte[] passWord = HexStringConverter.StringToByteArray(SelectedICODESLIX2passwd.Passwd.PadLeft(8, '0'), MaskType.Normal);
                        iCodeData.ArgumentMap.Add("PwdId", new List<object> { passwordID, typeof(byte) });
                        // Unlike SetPassword, the password is passed unmasked. The random-number
                        // check above still has to pass before the command is sent.
                        iCodeData.ArgumentMap.Add("PwdData", new List<object> { passWord, typeof(byte[]) });
                        m_provider.ExecuteICodeCommand("SLIX2_WritePassword", iCodeData);
                    }
                    else
                    {
                        MessageBox.Show("Generate random number before Write Password command", "SLIX2SecuritySettings", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        private void ExecuteSLIX2_LockPasswordCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    ICodeData iCodeData = new ICodeData();

                    // Only the slot ID is sent. This command has no random-number gate, unlike the
                    // set and write commands.
                    byte param = HexStringConverter.StringToByte(SelectedICODESLIX2passwd.PwdID.Substring(0, SelectedICODESLIX2passwd.PwdID.Length - 1), MaskType.Normal);
                    iCodeData.ArgumentMap.Add("PwdId", new List<Object> { param, typeof(byte) });

                    m_provider.ExecuteICodeCommand("SLIX2_LockPassword", iCodeData);
                }));
        }

        private void ExecuteSLIX2_ProtectPageCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    ICodeData iCodeData = new ICodeData();

                    // Parses the selected pointer text, for example "4F" gives 0x4F, the last
                    // entry in the list.
                    byte param1 = HexStringConverter.StringToByte(SelProtectpageptr, MaskType.Normal);
                    // The flags are ORed into this byte. For example, RL and WH checked give 0x01
                    // | 0x20 = 0x21, and with no box checked 0x00 is sent.
                    byte param2 = 0x00;

                    //bit7 - bit5 RFU
                    if (ChkRL_checked)
                        param2 = System.Convert.ToByte(0x01 | param2);
                    if (ChkWL_checked)
                        param2 = System.Convert.ToByte(0x02 | param2);
                    if (ChkRH_checked)
                        param2 = System.Convert.ToByte(0x10 | param2);
                    if (ChkWH_checked)
                        param2 = System.Convert.ToByte(0x20 | param2);

                    iCodeData.ArgumentMap.Add("PageNo", new List<Object> { param1, typeof(byte) });
                    iCodeData.ArgumentMap.Add("PStatus", new List<Object> { param2, typeof(byte) });

                    m_provider.ExecuteICodeCommand("SLIX2_ProtectPage", iCodeData);
                }));
        }

        private void ExecuteSLIX2_LockPageProtectionCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    ICodeData iCodeData = new ICodeData();
                    // Sends only the page pointer and none of the checkbox flags.
                    byte param1 = HexStringConverter.StringToByte(SelProtectpageptr, MaskType.Normal);

                    iCodeData.ArgumentMap.Add("PageNo", new List<Object> { param1, typeof(byte) });

                    m_provider.ExecuteICodeCommand("SLIX2_LockPageProtection", iCodeData);
                }));
        }

        private void ExecuteSLIX2_64BitProtectionCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    // An empty argument map, so this command depends on no screen state at all.
                    ICodeData iCodeData = new ICodeData();

                    m_provider.ExecuteICodeCommand("SLIX2_64BitProtection", iCodeData);
                }));
        }

        private void ExecuteSLIX2_PasswordProtectCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    if (!String.IsNullOrEmpty(SLIX2_GetRandomNumber))
                    {
                        // One empty map serves both calls. Neither call carries a password or the
                        // random number, even though the gate above requires one to have been
                        // fetched.
                        ICodeData iCodeData = new ICodeData();
                        if (PwdChkEAS == true)
                            m_provider.ExecuteICodeCommand("SLIX2_PasswordProtect", iCodeData);
                        if (PwdChkAFI == true)
                        {
                            // The configuration write runs only on the AFI path, just before the
                            // second PasswordProtect call. When both boxes are checked, the EAS
                            // call goes out first with no configuration change.
                            SetConfig_Command(0x00, 0x62);
                            m_provider.ExecuteICodeCommand("SLIX2_PasswordProtect", iCodeData);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Generate random number before Password Protect command", "SLIX2SecuritySettings", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }));
        }

        private void ExecuteSLIX2_EnablePrivacyCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    if (!String.IsNullOrEmpty(SLIX2_GetRandomNumber))
                    {
                        // The selected password entry is used whatever its type, so the privacy
                        // password row has to be selected first.
                        byte[] passWord = HexStringConverter.StringToByteArray(SelectedICODESLIX2passwd.Passwd.PadLeft(8, '0'), MaskType.Normal);
                        // Same masking as SetPassword. Doubling a 2-byte number 12 34 gives 12 34
                        // 12 34 before the XOR with the padded password.
                        byte[] RND2 = SLIX2_GetRandomNumberBytArr.Concat(SLIX2_GetRandomNumberBytArr).ToArray();
                        byte[] EncryptedPass = HelperFunctions.Array.XOR(passWord, RND2);


                        // Without a fetched random number this command returns silently, unlike
                        // SetPassword, which shows a message.
                        ICodeData iCodeData = new ICodeData();
                        iCodeData.ArgumentMap.Add("XPwd", new List<Object> { EncryptedPass, typeof(byte[]) });
                        m_provider.ExecuteICodeCommand("SLIX2_EnablePrivacy", iCodeData);
                    }
                }));

        }

        private void ExecuteSLIX2_DestroyCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    // No means no action. The dialog is modal, so nothing below runs until the
                    // user answers.
                    MessageBoxResult result = MessageBoxResult.No;
                    string message = "Command is irreversible, are you sure you want to destroy this Card?";
                    string caption = "SLIX2 Security Settings";
                    result = MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    // The user must confirm before anything else runs. Even after a Yes, nothing
                    // is sent unless a random number was fetched.
                    if (result == MessageBoxResult.Yes && !String.IsNullOrEmpty(SLIX2_GetRandomNumber))
                    {
                        ICodeData iCodeData = new ICodeData();
                        // Uses the selected row's password, so the Destroy row must be selected
                        // for its "0F0F0F0F" default to be the one masked.
                        byte[] passWord = HexStringConverter.StringToByteArray(SelectedICODESLIX2passwd.Passwd.PadLeft(8, '0'), MaskType.Normal);
                        byte[] RND2 = SLIX2_GetRandomNumberBytArr.Concat(SLIX2_GetRandomNumberBytArr).ToArray();
                        byte[] EncryptedPass = HelperFunctions.Array.XOR(passWord, RND2);
                        iCodeData.ArgumentMap.Add("XPwd", new List<Object> { EncryptedPass, typeof(byte[]) });
                        m_provider.ExecuteICodeCommand("SLIX2_Destroy", iCodeData);
                    }
                }));
        }

        private void ExecuteSLIX2_GetNXPSystemInformationCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    ICodeData iCodeData = new ICodeData();

                    // An empty map is sent, and the reply carries the pointer, protection byte and
                    // lock byte together.
                    ICodeData returnData = (ICodeData)m_provider.ExecuteICodeCommand("SLIX2_GetNXPSystemInformation", iCodeData);

                    if (returnData.Status == 0)
                    {
                        if (((IList)returnData.ArgumentMap["Data"])[0] != null)
                        {
                            // The reply must hold at least 3 bytes, because bytes 0, 1 and 2 are
                            // indexed. A non-zero status leaves every read-back field unchanged.
                            byte[] data = (byte[])((byte[])((IList)returnData.ArgumentMap["Data"])[0]).Clone();

                            // The pointer is shown in decimal, so a byte of 0x10 displays as "16".
                            // The pointer picker list uses two-digit hex instead.
                            SLIX2_PPPointer = data[0].ToString();

                            // Byte 1 is read with the same bit layout that ProtectPage writes, so
                            // the read-back flags line up with the four checkboxes.
                            if ((data[1] & 0x01) != 0)
                                GetNXPSystemInformation_RL = true;
                            else
                                GetNXPSystemInformation_RL = false;

                            if ((data[1] & 0x02) != 0)
                                GetNXPSystemInformation_WL = true;
                            else
                                GetNXPSystemInformation_WL = false;

                            if ((data[1] & 0x10) != 0)
                                GetNXPSystemInformation_RH = true;
                            else
                                GetNXPSystemInformation_RH = false;

                            if ((data[1] & 0x20) != 0)
                                GetNXPSystemInformation_WH = true;
                            else
                                GetNXPSystemInformation_WH = false;

                            // Byte 2 holds the lock bits: AFI 0x01, EAS 0x02, DSFID 0x04 and
                            // protection-pointer 0x08.
                            if ((data[2] & 0x01) != 0)
                                GetNXPSystemInformation_AFILock = true;
                            else
                                GetNXPSystemInformation_AFILock = false;

                            if ((data[2] & 0x02) != 0)
                                GetNXPSystemInformation_EASLock = true;
                            else
                                GetNXPSystemInformation_EASLock = false;

                            if ((data[2] & 0x04) != 0)
                                GetNXPSystemInformation_DSFIDLock = true;
                            else
                                GetNXPSystemInformation_DSFIDLock = false;

                            if ((data[2] & 0x08) != 0)
                                GetNXPSystemInformation_PPPLock = true;
                            else
                                GetNXPSystemInformation_PPPLock = false;

                        }
                    }
                }));
        }

        private void ExecuteSLIX2_ReadSignatureCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    // The pass/fail banner is hidden as soon as a new read starts, so an old
                    // verification result is never shown next to a new signature.
                    SetSigVerifyStatus(false);

                    ICodeData iCodeData = new ICodeData();

                    // The command name is sent exactly as written, including its trailing space,
                    // so the provider sees that exact string.
                    ICodeData returnData = (ICodeData)m_provider.ExecuteICodeCommand("SLIX2_ReadSignature ", iCodeData);

                    // A non-zero status runs Clear. A zero status with a null first data item
                    // leaves the previous signature and text in place.
                    if (returnData.Status == 0)
                    {
                        if (((IList)returnData.ArgumentMap["Data"])[0] != null)
                        {
                            byte[] data = (byte[])((byte[])((IList)returnData.ArgumentMap["Data"])[0]).Clone();

                            // The signature bytes are cloned so that later reuse of the provider's
                            // buffer cannot change the stored signature. Validation reads this
                            // stored signature.
                            Signature = (byte[])((byte[])((IList)returnData.ArgumentMap["Data"])[0]).Clone();

                            // The signature is shown as two lines of 16 bytes each. Data shorter
                            // than 32 bytes makes Array.Copy throw.
                            byte[] SigPart1 = new byte[16];
                            byte[] SigPart2 = new byte[16];

                            // Example: for 32 bytes, indexes 0 to 15 form the first line and
                            // indexes 16 to 31 form the second.
                            Array.Copy(data, SigPart1, 16);
                            Array.Copy(data, 16, SigPart2, 0, 16);

                            StringBuilder sb = new StringBuilder();
                            // Each part is turned into hex text, and the two parts are joined with
                            // a newline so the view shows two rows.
                            sb.AppendFormat(HexStringConverter.ByteArrayToString2(SigPart1, MaskType.Normal) + "\n");
                            sb.AppendFormat(HexStringConverter.ByteArrayToString2(SigPart2, MaskType.Normal));

                            ReadSignatureData = sb.ToString();
                        }
                    }
                    else
                        Clear();
                }));
        }

        private void ExecuteSLIX2_ValidationCheckCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    // This 8-byte buffer is replaced by the parsed UID text on the next
                    // assignment, so the UID length follows the text and not this size.
                    byte[] uid = new byte[8];

                    ICodeData iCodeData = new ICodeData();

                    // The selected key text is parsed fresh on every check. A null publicKey
                    // result stops the send below.
                    byte[] publicKey = HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.Normal);

                    uid = HexStringConverter.StringToByteArray(SelUIDtxt, MaskType.Normal);

                    // The UID is reversed after parsing, so its byte order in the command is the
                    // opposite of the order in the UID text.
                    System.Array.Reverse(uid);

                    // The map is filled in before the gate below. If the gate fails, the map is
                    // discarded without being sent.
                    iCodeData.ArgumentMap.Add("UID", new List<object> { uid, typeof(byte[]) });

                    // invalid signature at this point
                    if (m_Signature == null)
                    {
                        // A null entry is recorded, but the gate below never sends a map with a
                        // null signature.
                        iCodeData.ArgumentMap.Add("Signature", new List<object> { null, typeof(byte[]) });
                    }
                    else
                    {
                        iCodeData.ArgumentMap.Add("Signature", new List<object> { m_Signature, typeof(byte[]) });
                    }
                    iCodeData.ArgumentMap.Add("PublicKey", new List<object> { publicKey, typeof(byte[]) });

                    // The validation command is sent only after a signature has been read and a
                    // non-empty UID parsed. Otherwise the button does nothing.
                    if (m_Signature != null && publicKey != null && uid != null && uid.Length > 0)
                    {
                        // This call runs synchronously inside the queued job, so the banner
                        // updates right after the provider returns.
                        ICodeData returnData = (ICodeData)m_provider.ExecuteICodeCommand("SLIX2_ValidationCheck", iCodeData);

                        SolidColorBrush MessageColor;
                        MessageColor = new SolidColorBrush();

                        // A result is shown only when the provider returns a non-null
                        // ErrorMessage. That message must also differ from the missing-library
                        // text, which triggers the path notice instead.
                        if (returnData.ErrorMessage != null && returnData.ErrorMessage.Equals("libeay32.dll not found") == false)
                        {

                            // The banner is shown only on this path. When the missing-library
                            // notice is shown instead, the banner keeps its earlier state.
                            SetSigVerifyStatus(true);

                            if (returnData.Status == 0)
                            {
                                //Verification success
                                VerifySigStatus = PASS_MSG;
                                // The brush is parsed from a hex colour string by BrushConverter:
                                // "#00FF00" for a pass and "#FF0000" for a fail.
                                SLIX2_VerifySignatureColor = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FF00"));
                            }
                            else
                            {
                                //Verification Fail
                                VerifySigStatus = FAIL_MSG;
                                SLIX2_VerifySignatureColor = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FF0000"));
                            }
                        }
                        else
                        {
                            // This branch runs when ErrorMessage is null or equals the
                            // missing-library text. It builds the application directory from the
                            // assembly code base to show where the library was expected.
                            var sCurrentExecutableFile = Assembly.GetExecutingAssembly().GetName().CodeBase;
                            var sPath = Path.GetDirectoryName(sCurrentExecutableFile);
                            // Remove the file:/ from codebase to get the path of the dll
                            var appDirectory = sPath.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                            var strMessage = appDirectory + "\\libeay32.dll not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe";
                            MessageBox.Show(strMessage);
                        }
                    }
                }));
        }

        /// <summary>
        /// The event argument is ignored. Because the subscription uses ThreadOption.UIThread,
        /// these setters raise their notifications on the UI thread.
        /// </summary>
        private void ClearAll(object arg)
        {
            // Same unselected status text and red brush that the constructor sets when no UID is
            // selected.
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;

            // Clearing the random number forces a new fetch before any masked password command is
            // sent after a reset.
            SLIX2_GetRandomNumber = null;
            // The random-number bytes are not cleared, but the null text above blocks every
            // command that checks the gate.
            PwdChkEAS = false;
            PwdChkAFI = false;
            // Restores "00", the first pointer, matching the constructor's selection.
            SelProtectpageptr = PointerAddrList.First();
            ChkRH_checked = false;
            ChkRL_checked = false;
            ChkWH_checked = false;
            ChkWL_checked = false;
            // "0" matches the decimal format GetNXPSystemInformation uses for the pointer.
            SLIX2_PPPointer = "0";
            GetNXPSystemInformation_AFILock = false;
            GetNXPSystemInformation_DSFIDLock = false;
            GetNXPSystemInformation_EASLock = false;
            GetNXPSystemInformation_PPPLock = false;
            GetNXPSystemInformation_RH = false;
            GetNXPSystemInformation_RL = false;
            GetNXPSystemInformation_WH = false;
            GetNXPSystemInformation_WL = false;

            // A new collection is assigned through the property rather than cleared in place. This
            // raises the property change, so bound lists rebind, and it resets any passwords the
            // user edited.
            ICODESLIX2Passwd = new ObservableCollection<SLIX2CardPassword>();
            ICODESLIX2Passwd.Add(new SLIX2CardPassword(@"01h", "Read", "00000000"));
            ICODESLIX2Passwd.Add(new SLIX2CardPassword(@"02h", "Write", "00000000"));
            ICODESLIX2Passwd.Add(new SLIX2CardPassword(@"04h", "Privacy", "0F0F0F0F"));
            ICODESLIX2Passwd.Add(new SLIX2CardPassword(@"08h", "Destroy", "0F0F0F0F"));
            ICODESLIX2Passwd.Add(new SLIX2CardPassword(@"10h", "EAS/AFI", "00000000"));
            // Selects the "01h" Read entry again, as the constructor does.
            SelectedICODESLIX2passwd = ICODESLIX2Passwd.First();

            // The signature is cleared so validation cannot send a signature read before the
            // reset. SigStatusVis is left unchanged, but the banner text becomes empty.
            ReadSignatureData = null;
            Signature = null;
            // Transparent hides any leftover pass or fail colour until the next validation sets
            // green or red.
            SLIX2_VerifySignatureColor = System.Windows.Media.Brushes.Transparent;
            VerifySigStatus = "";
        }
        #endregion

        #region methods
        /// <summary>
        /// Execute, Serialize and Deserialize are empty overrides, so nothing in this model is run,
        /// written or read through them.
        /// </summary>
        public override void Execute()
        {
        }
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// Runs synchronously on the caller's thread. In PasswordProtect that is inside the queued
        /// job, so the configuration write finishes before the following PasswordProtect call.
        /// </summary>
        private void SetConfig_Command(int ConfigId, int ConfigVal)
        {
            ICodeData iCodeData = new ICodeData();

            // Both values are sent as int, each paired with typeof(int) in the map.
            iCodeData.ArgumentMap.Add("ConfigId", new List<object> { ConfigId, typeof(int) });
            iCodeData.ArgumentMap.Add("ConfigVal", new List<object> { ConfigVal, typeof(int) });

            m_provider.ExecuteICodeCommand("SetConfig", iCodeData);
        }

        /// <summary>
        /// Sends only the ConfigId and returns the value the provider reports under "ConfigVal".
        /// </summary>
        private Int32 GetConfig_Command(Int32 ConfigId, Int32 ConfigVal)
        {
            ICodeData iCodeData = new ICodeData();

            iCodeData.ArgumentMap.Add("ConfigId", new List<object> { ConfigId, typeof(int) });

            ICodeData returnData = (ICodeData)m_provider.ExecuteICodeCommand("GetConfig", iCodeData);

            // The provider result must contain a "ConfigVal" entry whose first item is a boxed
            // int, or this cast throws.
            var result = (Int32)returnData.ArgumentMap["ConfigVal"][0];
            return result;
        }
        #endregion

        /// <summary>
        /// One password slot. PwdID is a hex text ending in 'h', and Passwd is up to 8 hex
        /// characters, left-padded before use.
        /// </summary>
        [Serializable]
        public class SLIX2CardPassword : INotifyPropertyChanged
        {
            /// <summary>
            /// Stores the three values directly, so no PropertyChanged event is raised during
            /// construction.
            /// </summary>
            public SLIX2CardPassword(string id, string pwdType, string passwd)
            {
                m_pwdID = id;
                m_pwdType = pwdType;
                m_passwd = passwd;
            }

            private string m_pwdID;
            private string m_passwd;
            private string m_pwdType;

            /// <summary>
            /// This setter always raises PwdID, even for an unchanged value. The commands strip its
            /// last character before parsing, so "10h" gives 0x10.
            /// </summary>
            public string PwdID
            {
                get { return m_pwdID; }
                set
                {
                    m_pwdID = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("PwdID"));
                    }
                }
            }

            /// <summary>
            /// Edited from the grid. The commands left-pad it to 8 characters, so an empty value
            /// becomes "00000000".
            /// </summary>
            public string Passwd
            {
                get { return m_passwd; }
                set
                {                    
                    // An unchanged value returns early, so no change notification is raised.
                    if(m_passwd == value)
                    {
                        return;
                    }

                    m_passwd = value;

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Passwd"));
                    }
                }
            }

            /// <summary>
            /// Label only. None of the commands read PwdType when building their arguments.
            /// </summary>
            public string PwdType
            {
                get { return m_pwdType; }
                set
                {
                    m_pwdType = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("PwdType"));
                    }
                }
            }
            /// <summary>
            /// The event field is excluded from serialization, so subscribers are not carried along
            /// with a serialized password entry.
            /// </summary>
            [field: NonSerialized]
            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
