/*
 * View model for a security-settings panel that sends card commands through a provider and shows
 * their results in bindable properties. Each button-bound command queues its work on the
 * Dispatcher, fills an ICodeData argument map with value and type pairs, and calls
 * m_provider.ExecuteICodeCommand by command name. Reply bytes are unpacked into flags, hex text
 * and a signature buffer. The validation command can run only after a successful signature read
 * has stored Signature, and it also needs the selected public key and the provider's selected UID.
 * An RF reset event clears most of the panel state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using System.Windows.Media;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Resources;
using System.Security.Cryptography.X509Certificates;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Threading;
using System.Reflection;
using System.Text;

namespace GALRENIA.Modules.ModuleICode
{
    #region IICodeDNASecuritySettingsModel

    /// <summary>
    /// Holds panel state and commands. Every command's CanExecute defers to the provider, so all
    /// buttons enable and disable together.
    /// </summary>
    public class ICodeDNASecuritySettingsModel : BaseModel, IICodeDNASecuritySettingsModel
    {
        /// <summary>
        /// Status texts put into VerifySigStatus after a validation check, paired with a green or
        /// red brush.
        /// </summary>
        const string FAIL_MSG = "Result: FAIL";
        const string PASS_MSG = "Result: PASS";

        /// <summary>
        /// Starts empty, so nothing shows until the first validation check that reaches the
        /// provider.
        /// </summary>
        private string m_VerifySigStatus = "";
        private System.Windows.Media.SolidColorBrush m_VerifySignatureColor;
        /// <summary>
        /// Hex strings for the public-key picker; the selected entry is parsed into bytes for the
        /// validation check.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<string> m_PublicKeyList;
        private string m_PublicKeySelectedValue;
        [NonSerialized()]
        private Visibility m_SigStatusVis;

        /// <summary>
        /// Display form of the last signature read: two 16-byte hex lines. m_Signature holds the
        /// raw bytes actually sent for validation.
        /// </summary>
        private string m_ReadSignatureData;
        private byte[] m_Signature;
        /// <summary>
        /// Every card operation in this class goes through this provider, resolved once in the
        /// constructor.
        /// </summary>
        readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;





        /// <summary>
        /// These mirror the bit flags from the last system-information reply. They start false, and
        /// ClearAll sets them back to false rather than null.
        /// </summary>
        private Nullable<bool>
            m_GetNXPSystemInformation_RL = false,
            m_GetNXPSystemInformation_WL = false,
            m_GetNXPSystemInformation_RH = false,
            m_GetNXPSystemInformation_WH = false,
            m_GetNXPSystemInformation_AFILock = false,
            m_GetNXPSystemInformation_EASLock = false,
            m_GetNXPSystemInformation_DSFIDLock = false,
            m_GetNXPSystemInformation_PPPLock = false;
        /// <summary>
        /// Commands are built lazily on first access by their public getters and reused afterwards.
        /// </summary>
        private RelayCommand m_DNA_GetRandomNumberCommand;
        private RelayCommand m_DNA_ProtectPageCommand;
        private RelayCommand m_DNA_LockPageProtectionCommand;
        private RelayCommand m_DNA_PasswordProtectCommand;
        private RelayCommand m_DNA_GetNXPSystemInformationCommand;
        private RelayCommand m_DNA_ReadSignatureCommand;
        private RelayCommand m_DNA_ValidationCheckCommand;
        /// <summary>
        /// Hex page-pointer choices offered for the protect and lock-protection commands.
        /// </summary>
        private ObservableCollection<string> m_pointerAddrList;
        private string m_SelStatustxt;
        private SolidColorBrush m_SelStatustxtcolor;
        private string m_selUIDtxt;

        /// <summary>
        /// When set, each of these makes the password command send one password-protect request.
        /// </summary>
        private bool m_PwdChkAFI;
        private bool m_PwdChkEAS;
        /// <summary>
        /// Hex text of the chosen page pointer, parsed to one byte before it is sent.
        /// </summary>
        private string m_selProtectpageptr;

        /// <summary>
        /// Each checkbox sets one bit in the protection status byte built by the protect-page
        /// command.
        /// </summary>
        private bool m_chkWL_checked;
        private bool m_chkRL_checked;
        private bool m_chkWH_checked;
        private bool m_chkRH_checked;

        /// <summary>
        /// Sets up the provider, the single public-key choice, the reset subscription and the
        /// pointer list before any command can run.
        /// </summary>
        public ICodeDNASecuritySettingsModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE DNA Security Settings", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Uses the named registration, so the container must hold an IProvider registered
            // under this exact name.
            m_provider = container.Resolve<IProvider>("ICodeProvider");


            m_PublicKeyList = new ObservableCollection<string>();
            // The key list gets exactly one entry here, so First() below always finds a value.
            m_PublicKeyList.Add("048878A2A2D3EEC336B4F261A082BD71F9BE11C4E2E896648B32EFA59CEA6E59F0");
            m_PublicKeySelectedValue = m_PublicKeyList.First();
            // ClearAll runs on the UI thread, and the final true makes the aggregator keep a
            // strong reference to this subscriber.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);


            m_pointerAddrList = new ObservableCollection<string>();

            // The bound is inclusive, so this adds 63 entries, "00" through "3E", each formatted
            // as two uppercase hex digits.
            for (var i = 0; i <= 0x3E; i++)
            {
                var val = string.Format("{0:X2}", i);
                m_pointerAddrList.Add(val);
            }
            m_selProtectpageptr = m_pointerAddrList.First();

            // Status fields are set only when no UID is selected; otherwise they stay null until
            // something else sets them.
            if (m_provider.SelectedUid == "")
            {
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = string.Empty;
            }
        }

        /// <summary>
        /// Each of these properties raises a change notification with its own name, so bindings
        /// refresh when the reply parser writes them.
        /// </summary>
        public Nullable<bool> GetNXPSystemInformation_RL
        {
            get { return m_GetNXPSystemInformation_RL; }
            set { m_GetNXPSystemInformation_RL = value; Notify("GetNXPSystemInformation_RL"); }
        }

        public Nullable<bool> GetNXPSystemInformation_WL
        {
            get { return m_GetNXPSystemInformation_WL; }
            set { m_GetNXPSystemInformation_WL = value; Notify("GetNXPSystemInformation_WL"); }
        }

        public Nullable<bool> GetNXPSystemInformation_RH
        {
            get { return m_GetNXPSystemInformation_RH; }
            set { m_GetNXPSystemInformation_RH = value; Notify("GetNXPSystemInformation_RH"); }
        }
        public Nullable<bool> GetNXPSystemInformation_WH
        {
            get { return m_GetNXPSystemInformation_WH; }
            set
            {
                m_GetNXPSystemInformation_WH = value; Notify("GetNXPSystemInformation_WH");
            }
        }

        public Nullable<bool> GetNXPSystemInformation_AFILock
        {
            get { return m_GetNXPSystemInformation_AFILock; }
            set
            {
                m_GetNXPSystemInformation_AFILock = value; Notify("GetNXPSystemInformation_AFILock");
            }
        }
        public Nullable<bool> GetNXPSystemInformation_EASLock
        {
            get { return m_GetNXPSystemInformation_EASLock; }
            set
            {
                m_GetNXPSystemInformation_EASLock = value; Notify("GetNXPSystemInformation_EASLock");
            }
        }
        public Nullable<bool> GetNXPSystemInformation_DSFIDLock
        {
            get { return m_GetNXPSystemInformation_DSFIDLock; }
            set { m_GetNXPSystemInformation_DSFIDLock = value; Notify("GetNXPSystemInformation_DSFIDLock"); }
        }

        public Nullable<bool> GetNXPSystemInformation_PPPLock
        {
            get { return m_GetNXPSystemInformation_PPPLock; }
            set { m_GetNXPSystemInformation_PPPLock = value; Notify("GetNXPSystemInformation_PPPLock"); }
        }
        //Data
        private string m_DNA_PPPointer;
        /// <summary>
        /// Hex text of the first reply byte from the system-information command; ClearAll resets it
        /// to "0".
        /// </summary>
        public string DNA_PPPointer
        {
            get { return m_DNA_PPPointer; }
            set { m_DNA_PPPointer = value; Notify("DNA_PPPointer"); }
        }

        public System.Windows.Media.SolidColorBrush DNA_VerifySignatureColor
        {
            get { return m_VerifySignatureColor; }
            set { m_VerifySignatureColor = value; Notify("DNA_VerifySignatureColor"); }
        }
        private string m_DNA_GetRandomNumber;
        public string DNA_GetRandomNumber
        {
            get { return m_DNA_GetRandomNumber; }
            set { m_DNA_GetRandomNumber = value; Notify("DNA_GetRandomNumber"); }
        }

        private byte[] m_DNA_GetRandomNumberBytArr = null;
        /// <summary>
        /// Raw bytes of the last random number. The setter raises no notification, so bindings to
        /// it do not refresh.
        /// </summary>
        public byte[] DNA_GetRandomNumberBytArr
        {
            get { return m_DNA_GetRandomNumberBytArr; }
            set { m_DNA_GetRandomNumberBytArr = value; }
        }

        /// <summary>
        /// Replacing the list does not reset SelProtectpageptr, which may then hold a value that is
        /// not in the new list.
        /// </summary>
        public ObservableCollection<string> PointerAddrList
        {
            get { return m_pointerAddrList; }
            set
            {
                m_pointerAddrList = value;
                Notify("PointerAddrList");
            }
        }

        public string SelStatustxt
        {
            get { return m_SelStatustxt; }
            set
            {
                m_SelStatustxt = value;
                Notify("SelStatustxt");
            }
        }

        public SolidColorBrush SelStatustxtcolor
        {
            get { return m_SelStatustxtcolor; }
            set
            {
                m_SelStatustxtcolor = value;
                Notify("SelStatustxtcolor");
            }
        }

        public string SelUIDtxt
        {
            get { return m_selUIDtxt; }
            set
            {
                m_selUIDtxt = value;
                Notify("SelUIDtxt");
            }
        }



        public bool PwdChkAFI
        {
            get { return m_PwdChkAFI; }
            set
            {
                m_PwdChkAFI = value;
                Notify("PwdChkAFI");
            }
        }

        public bool PwdChkEAS
        {
            get { return m_PwdChkEAS; }
            set
            {
                m_PwdChkEAS = value;
                Notify("PwdChkEAS");
            }
        }

        /// <summary>
        /// ClearAll resets this to the first pointer entry, "00".
        /// </summary>
        public string SelProtectpageptr
        {
            get { return m_selProtectpageptr; }
            set
            {
                m_selProtectpageptr = value;
                Notify("SelProtectpageptr");
            }
        }

        public bool ChkWL_checked
        {
            get { return m_chkWL_checked; }
            set
            {
                m_chkWL_checked = value;
                Notify("ChkWL_checked");
            }
        }

        public bool ChkRL_checked
        {
            get { return m_chkRL_checked; }
            set
            {
                m_chkRL_checked = value;
                Notify("ChkRL_checked");
            }
        }

        public bool ChkWH_checked
        {
            get { return m_chkWH_checked; }
            set
            {
                m_chkWH_checked = value;
                Notify("ChkWH_checked");
            }
        }

        public bool ChkRH_checked
        {
            get { return m_chkRH_checked; }
            set
            {
                m_chkRH_checked = value;
                Notify("ChkRH_checked");
            }
        }

        /// <summary>
        /// Controls whether the verification result is shown; it changes only through
        /// SetSigVerifyStatus.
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
        /// A new signature read hides the result, and it is shown again only when a validation
        /// reply comes back from the provider.
        /// </summary>
        private void SetSigVerifyStatus(bool status)
        {
            if (status)
            {
                SigStatusVis = Visibility.Visible;
            }
            else
            {
                SigStatusVis = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Non-null only after a successful signature read; Clear sets it back to null, which stops
        /// the validation command from calling the provider.
        /// </summary>
        public byte[] Signature
        {
            get { return m_Signature; }
            set { m_Signature = value; Notify("Signature"); }
        }

        /// <summary>
        /// Runs when a signature read fails, so an older signature cannot be validated against the
        /// current card.
        /// </summary>
        void Clear()
        {
            ReadSignatureData = String.Empty;
            Signature = null;
        }

        /// <summary>
        /// The ?? assignment creates the command once, and later calls return the same instance.
        /// </summary>
        public ICommand Cmd_DNA_GetRandomNumberCommand
        {
            get
            {
                return m_DNA_GetRandomNumberCommand ??
                    (m_DNA_GetRandomNumberCommand = new RelayCommand(
                        ExecuteDNA_GetRandomNumberCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DNA_ProtectPageCommand
        {
            get
            {
                return m_DNA_ProtectPageCommand ??
                    (m_DNA_ProtectPageCommand = new RelayCommand(
                        ExecuteDNA_ProtectPageCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DNA_LockPageProtectionCommand
        {
            get
            {
                return m_DNA_LockPageProtectionCommand ??
                    (m_DNA_LockPageProtectionCommand = new RelayCommand(
                        ExecuteDNA_LockPageProtectionCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DNA_PasswordProtectCommand
        {
            get
            {
                return m_DNA_PasswordProtectCommand ??
                    (m_DNA_PasswordProtectCommand = new RelayCommand(
                        ExecuteDNA_PasswordProtectCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// The public name differs from the field and handler, but it is bound to the
        /// system-information handler below.
        /// </summary>
        public ICommand Cmd_DNA_GetOBSARIASystemInformationCommand
        {
            get
            {
                return m_DNA_GetNXPSystemInformationCommand ??
                    (m_DNA_GetNXPSystemInformationCommand = new RelayCommand(
                        ExecuteDNA_GetNXPSystemInformationCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DNA_ReadSignatureCommand
        {
            get
            {
                return m_DNA_ReadSignatureCommand ??
                    (m_DNA_ReadSignatureCommand = new RelayCommand(
                        ExecuteDNA_ReadSignatureCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DNA_ValidationCheckCommand
        {
            get
            {
                return m_DNA_ValidationCheckCommand ??
                    (m_DNA_ValidationCheckCommand = new RelayCommand(
                        ExecuteDNA_ValidationCheckCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Replacing the list leaves PublicKeySelectedValue unchanged.
        /// </summary>
        public ObservableCollection<string> PublicKeyList
        {
            get { return m_PublicKeyList; }
            set
            {
                m_PublicKeyList = value;
                Notify("PublicKey");
            }
        }

        public string PublicKeySelectedValue
        {
            get { return m_PublicKeySelectedValue; }
            set
            {
                m_PublicKeySelectedValue = value;
                Notify("PublicKeySelectedValue");
            }
        }

        public string VerifySigStatus
        {
            get { return m_VerifySigStatus; }
            set
            {
                m_VerifySigStatus = value;
                Notify("VerifySigStatus");
            }
        }

        public string ReadSignatureData
        {
            get { return m_ReadSignatureData; }
            set
            {
                m_ReadSignatureData = value;
                Notify("ReadSignatureData");
            }
        }

        /// <summary>
        /// Shared CanExecute for all seven commands; the argument is ignored.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteICodeCommand();
        }

        /// <summary>
        /// Requests a random number from the card and stores it both as a byte array and as display
        /// text.
        /// </summary>
        private void ExecuteDNA_GetRandomNumberCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ICodeData data = new ICodeData();

                ICodeData result = m_provider.ExecuteICodeCommand("DNA_GetRandomNumber", data);
                // Both checks are needed: a failed status and a null first data element each leave
                // the previous values in place.
                if (result.Status == Status.Success && result.ArgumentMap["Data"][0] != null)
                {
                    // Cloned so later changes to the provider's buffer do not reach the stored
                    // value.
                    byte[] dat = ((result.ArgumentMap["Data"][0]) as byte[]).Clone() as byte[];

                    DNA_GetRandomNumberBytArr = dat;

                    DNA_GetRandomNumber = HexStringConverter.ByteArrayToString2(dat, MaskType.Int);
                }
            }));
        }

        /// <summary>
        /// Sends one page pointer and one status byte built from the four checkboxes, and ignores
        /// the reply.
        /// </summary>
        private void ExecuteDNA_ProtectPageCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ICodeData data = new ICodeData();

                byte byt_Pageaddr = HexStringConverter.StringToByte(SelProtectpageptr, MaskType.Hex);
                byte dat = 0;

                // RL gives 0x01, WL 0x02, RH 0x10, WH 0x20. For example, RL and WH checked give
                // 0x01 | 0x20 = 0x21, and no boxes checked sends 0x00.
                if (ChkRL_checked)
                    dat = Convert.ToByte(0x01 | dat);

                if (ChkWL_checked)
                    dat = Convert.ToByte(0x02 | dat);

                if (ChkRH_checked)
                    dat = Convert.ToByte(0x10 | dat);

                if (ChkWH_checked)
                    dat = Convert.ToByte(0x20 | dat);

                // Each argument is a two-element list: the value first, then its type.
                data.ArgumentMap.Add("PageNo", new List<object> { (byte)byt_Pageaddr, typeof(byte) });
                data.ArgumentMap.Add("PStatus", new List<object> { (byte)dat, typeof(byte) });

                ICodeData result = m_provider.ExecuteICodeCommand("DNA_ProtectPage", data);
            }));
        }

        /// <summary>
        /// Sends only the currently selected page pointer.
        /// </summary>
        private void ExecuteDNA_LockPageProtectionCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ICodeData data = new ICodeData();
                byte byt_Pageaddr = HexStringConverter.StringToByte(SelProtectpageptr, MaskType.Hex);

                data.ArgumentMap.Add("PageNo", new List<object> { (byte)byt_Pageaddr, typeof(byte) });

                ICodeData result = m_provider.ExecuteICodeCommand("DNA_LockPageProtection", data);
            }));
        }

        /// <summary>
        /// Each checked option makes its own call, with an empty argument map each time. With both
        /// checked, the EAS call goes first, then the configuration write, then the second call.
        /// </summary>
        private void ExecuteDNA_PasswordProtectCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ICodeData data = new ICodeData();

                if (PwdChkEAS == true)
                {
                    ICodeData result = m_provider.ExecuteICodeCommand("DNA_PasswordProtect", data);
                }
                if (PwdChkAFI == true)
                {
                    // SetConfig_Command runs synchronously, so the configuration is written before
                    // the AFI password request is sent.
                    SetConfig_Command(0x00, 0x62); // afi psk
                    ICodeData AFIresult = m_provider.ExecuteICodeCommand("DNA_PasswordProtect", data);
                }
            }));
        }

        /// <summary>
        /// Reads the system information and spreads the first three reply bytes across the pointer
        /// text and eight flags; the reply must hold at least three bytes.
        /// </summary>
        private void ExecuteDNA_GetNXPSystemInformationCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ICodeData data = new ICodeData();

                ICodeData result = m_provider.ExecuteICodeCommand("DNA_GetNXPSystemInformation", data);

                if (result.Status == Status.Success && result.ArgumentMap["Data"][0] != null)
                {
                    byte[] dat = ((result.ArgumentMap["Data"][0]) as byte[]).Clone() as byte[];

                    // Byte 0 becomes the page-pointer text, formatted as hex.
                    DNA_PPPointer = HexStringConverter.ByteToString(dat[0], MaskType.Hex);

                    // Byte 1 uses the same bit positions as the protect-page status byte. For
                    // example, 0x12 sets WL and RH to true and RL and WH to false.
                    if ((dat[1] & 0x01) != 0)
                    {
                        GetNXPSystemInformation_RL = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_RL = false;
                    }

                    if ((dat[1] & 0x02) != 0)
                    {
                        GetNXPSystemInformation_WL = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_WL = false;
                    }

                    if ((dat[1] & 0x10) != 0)
                    {
                        GetNXPSystemInformation_RH = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_RH = false;
                    }

                    if ((dat[1] & 0x20) != 0)
                    {
                        GetNXPSystemInformation_WH = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_WH = false;
                    }

                    // Byte 2 carries four lock flags in its low bits, 0x01 through 0x08. Every
                    // flag is written on each reply, so stale values never remain.
                    if ((dat[2] & 0x01) != 0)
                    {
                        GetNXPSystemInformation_AFILock = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_AFILock = false;
                    }

                    if ((dat[2] & 0x02) != 0)
                    {
                        GetNXPSystemInformation_EASLock = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_EASLock = false;
                    }

                    if ((dat[2] & 0x04) != 0)
                    {
                        GetNXPSystemInformation_DSFIDLock = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_DSFIDLock = false;
                    }

                    if ((dat[2] & 0x08) != 0)
                    {
                        GetNXPSystemInformation_PPPLock = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_PPPLock = false;
                    }
                }
            }));
        }

        /// <summary>
        /// Reads the signature, keeps the raw bytes for validation and shows them as two hex lines.
        /// On failure, the stored signature is cleared.
        /// </summary>
        private void ExecuteDNA_ReadSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {

                // Hides the previous verification result so it is not shown next to a new
                // signature.
                SetSigVerifyStatus(false);

                ICodeData data = new ICodeData();

                ICodeData result = m_provider.ExecuteICodeCommand("DNA_ReadSignature ", data);

                if (result.Status == Status.Success && result.ArgumentMap["Data"][0] != null)
                {
                    byte[] dat = ((result.ArgumentMap["Data"][0]) as byte[]).Clone() as byte[];

                    // A separate clone is stored, so Signature keeps every returned byte while
                    // only the first 32 are formatted below.
                    Signature = ((result.ArgumentMap["Data"][0]) as byte[]).Clone() as byte[];

                    // Format
                    byte[] sigParam0 = new byte[16];
                    byte[] sigParam1 = new byte[16];

                    // The formatting needs at least 32 reply bytes: bytes 0–15 make the first line
                    // and bytes 16–31 the second.
                    Array.Copy(dat, sigParam0, 16);
                    Array.Copy(dat, 16, sigParam1, 0, 16);

                    var myStringBuilder = new StringBuilder();
                    myStringBuilder.AppendFormat(HexStringConverter.ByteArrayToString2(sigParam0, MaskType.Hex) + "\n");
                    myStringBuilder.AppendFormat(HexStringConverter.ByteArrayToString2(sigParam1, MaskType.Hex));

                    ReadSignatureData = myStringBuilder.ToString();
                }
                else
                {
                    Clear();
                }
            }));
        }

        /// <summary>
        /// Checks the stored signature against the card UID and the selected public key, then shows
        /// PASS or FAIL in green or red.
        /// </summary>
        private void ExecuteDNA_ValidationCheckCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ICodeData data = new ICodeData();

                byte[] uid = new byte[8];

                // The selected key's hex text becomes the PublicKey argument bytes.
                byte[] pk = HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.Hex);
                uid = HexStringConverter.StringToByteArray(m_provider.SelectedUid, MaskType.Hex);
                // The UID bytes are reversed before sending, so the last byte of the hex text goes
                // first.
                Array.Reverse(uid);

                data.ArgumentMap.Add("UID", new List<object> { uid, typeof(byte[]) });

                // The Signature entry is always added, as null when no signature is stored.
                if (Signature == null)
                {
                    data.ArgumentMap.Add("Signature", new List<object> { null, typeof(byte[]) });
                }
                else
                {
                    data.ArgumentMap.Add("Signature", new List<object> { Signature, typeof(byte[]) });
                }

                data.ArgumentMap.Add("PublicKey", new List<object> { pk, typeof(byte[]) });

                // If any input is missing, the provider is never called and the previous status
                // and visibility stay as they were.
                if (Signature != null && pk != null && uid != null && uid.Length > 0)
                {
                    ICodeData result = m_provider.ExecuteICodeCommand("DNA_ValidationCheck", data);
                    SolidColorBrush brush = new SolidColorBrush();

                    // A non-null error message other than the missing-library text shows PASS or
                    // FAIL based on Status. A null message or the missing-library text takes the
                    // other branch.
                    if (result.ErrorMessage != null && !result.ErrorMessage.Equals("libeay32.dll not found"))
                    {
                        SetSigVerifyStatus(true);

                        if (result.Status == Status.Success)
                        {
                            VerifySigStatus = PASS_MSG;
                            // Pure green for pass; the failure branch uses pure red.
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
                        // Builds the expected library location from the executing assembly's
                        // CodeBase URI, which includes a URI scheme that must be stripped.
                        var codeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;
                        var path = Path.GetDirectoryName(codeBase);

                        // remove the file:\ prefix from the path returned
                        path = path.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);

                        string libraryPath = path + "\\libeay32.dll";

                        // Tells the user where libeay32.dll was expected; the verification status
                        // is left unchanged.
                        MessageBox.Show(libraryPath + " not found.\n" +
                            "Please install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe" );
                    }
                }
            }));
        }

        /// <summary>
        /// Reset handler for the RF reset event. It puts the selection text, checkboxes, pointer
        /// and flags back to defaults but leaves Signature, ReadSignatureData and VerifySigStatus
        /// unchanged.
        /// </summary>
        private void ClearAll(object arg)
        {
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
            DNA_GetRandomNumber = null;
            PwdChkEAS = false;
            PwdChkAFI = false;
            // The list always holds at least one entry from the constructor, unless
            // PointerAddrList was replaced with an empty list.
            SelProtectpageptr = PointerAddrList.First();
            ChkRH_checked = false;
            ChkRL_checked = false;
            ChkWH_checked = false;
            ChkWL_checked = false;
            DNA_PPPointer = "0";

            GetNXPSystemInformation_AFILock = false;
            GetNXPSystemInformation_DSFIDLock = false;
            GetNXPSystemInformation_EASLock = false;
            GetNXPSystemInformation_PPPLock = false;
            GetNXPSystemInformation_RH = false;
            GetNXPSystemInformation_RL = false;
            GetNXPSystemInformation_WH = false;
            GetNXPSystemInformation_WL = false;
        }

        /// <summary>
        /// Does nothing; all work happens in the command handlers.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Writes nothing to the stream, so none of this model's state is persisted; Deserialize
        /// likewise reads nothing.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(System.IO.Stream stream, IFormatter formatter)
        {
        }


        #region ICommand

        /// <summary>
        /// Sends a configuration id and value, and ignores the reply. Unlike the command handlers,
        /// this runs on the caller's thread without queuing.
        /// </summary>
        private void SetConfig_Command(int ConfigId, int ConfigVal)
        {
            ICodeData data = new ICodeData();

            data.ArgumentMap.Add("ConfigId", new List<object> { ConfigId, typeof(int) });

            data.ArgumentMap.Add("ConfigVal", new List<object> { ConfigVal, typeof(int) });

            ICodeData result = m_provider.ExecuteICodeCommand("SetConfig", data);
        }

        /// <summary>
        /// Sends only the id and returns the value the provider puts under ConfigVal in the reply.
        /// </summary>
        private int GetConfig_Command(int ConfigId, int ConfigVal)
        {
            ICodeData data = new ICodeData();

            data.ArgumentMap.Add("ConfigId", new List<object> { ConfigId, typeof(int) });

            ICodeData result = m_provider.ExecuteICodeCommand("GetConfig", data);

            // The unboxing cast throws if the reply has no ConfigVal entry or if its first element
            // is not a boxed int.
            int test = (int)result.ArgumentMap["ConfigVal"][0];

            return test;

        }

        #endregion
        /// <summary>
        /// Serializable holder for a password id, type and value that raises change notifications
        /// for each property.
        /// </summary>
        [Serializable()]
        public class DNACardPassword : System.ComponentModel.INotifyPropertyChanged
        {
            string m_pwdID;
            string m_passwd;
            string m_pwdType;

            public DNACardPassword(string id, string pwdType, string passwd)
            {
                this.m_pwdID = id;
                this.m_pwdType = pwdType;
                this.m_passwd = passwd;
            }
            public string PwdID
            {
                get { return m_pwdID; }
                set
                {
                    m_pwdID = value;
                    if (PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PwdID"));
                }
            }
            public string Passwd
            {
                get
                {
                    return m_passwd;
                }
                set
                {
                    // Only the password setter skips equal values; the id and type setters notify
                    // on every assignment.
                    if (m_passwd == value)
                        return;
                    m_passwd = value;
                    if (PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Passwd"));
                }
            }
            public string PwdType
            {
                get { return m_pwdType; }
                set
                {
                    m_pwdType = value;
                    if (PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PwdType"));
                }
            }

            /// <summary>
            /// The field is marked non-serialized so that event subscribers are not serialized with
            /// the object.
            /// </summary>
            [field: NonSerialized()]
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        }

        #endregion
    }
}
