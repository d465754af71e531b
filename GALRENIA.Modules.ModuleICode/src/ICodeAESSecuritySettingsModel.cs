#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ActionService;
using HelperFunctions;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Resources;
#endregion

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Screen model for the AES security commands. Every command is queued on this model's
    /// dispatcher and sent through the "ICodeProvider" provider. Command results other than random
    /// number, system information, signature and validation are not shown here.
    /// </summary>
    public class ICodeAESSecuritySettingsModel : BaseModel, IICodeAESSecuritySettingsModel
    {
        #region Class Members

        #region Private Field Declarations

        private const string FAIL_MSG = "Result: FAIL";
        private const string PASS_MSG = "Result: PASS";
        private SolidColorBrush m_VerifySignatureColor;
        private ObservableCollection<string> m_PublicKeyList;
        private string m_PublicKeySelectedValue;
        private string m_VerifySigStatus = "";

        [NonSerialized] private Visibility m_SigStatusVis;

        private string m_ReadSignatureData;
        private byte[] m_Signature;

        

        #endregion

        #region Private Readonly Field Declarations

        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        #endregion

        #region Icommand Properties
        private RelayCommand m_AES_GetRandomNumberCommand;
        private RelayCommand m_AES_SetPasswordCommand;
        private RelayCommand m_AES_WritePasswordCommand;
        private RelayCommand m_AES_LockPasswordCommand;
        private RelayCommand m_AES_ProtectPageCommand;
        private RelayCommand m_AES_LockPageProtectionCommand;
        private RelayCommand m_AES_64BitProtectionCommand;
        private RelayCommand m_AES_PasswordProtectCommand;
        private RelayCommand m_AES_EnablePrivacyCommand;
        private RelayCommand m_AES_DestroyCommand;
        private RelayCommand m_AES_GetNXPSystemInformationCommand;
        private RelayCommand m_AES_ReadSignatureCommand;
        private RelayCommand m_AES_ValidationCheckCommand;

        #endregion

        #region Private collection declaration
        private ObservableCollection<AESCardPassword> m_AES_Passwd;
        private ObservableCollection<string> m_pointerAddrList;
        #endregion

        #region Private Object Reference Declaration

        private AESCardPassword m_SelectedICODEAESPasswd;
        private string m_SelStatustxt;
        private SolidColorBrush m_SelStatustxtcolor;
        private string m_selUIDtxt;
        private bool m_PwdChkAFI;
        private bool m_PwdChkEAS;
        private string m_selProtectpageptr;
        private bool m_chkWL_checked;
        private bool m_chkRL_checked;
        private bool m_chkWH_checked;
        private bool m_chkRH_checked;

        #endregion

        #region Private variables for UI properties
      
        private string m_AES_GetRandomNumber;       
        private System.Nullable<bool> m_GetNXPSystemInformation_RL = false;
        private System.Nullable<bool> m_GetNXPSystemInformation_WL = false;
        private System.Nullable<bool> m_GetNXPSystemInformation_RH = false;
        private System.Nullable<bool> m_GetNXPSystemInformation_WH = false;
        private System.Nullable<bool> m_GetNXPSystemInformation_AFILock = false;
        private System.Nullable<bool> m_GetNXPSystemInformation_EASLock = false;
        private System.Nullable<bool> m_GetNXPSystemInformation_DSFIDLock = false;
        private System.Nullable<bool> m_GetNXPSystemInformation_PPPLock = false;
        private string m_AES_PPPointer;
        private byte[] m_AES_GetRandomNumberBytArr;
      
        #endregion
        #endregion
        #region Class Constructors

        public ICodeAESSecuritySettingsModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE AES Security Settings", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            //resolve the i-Code provider (Security Settings require an ICode provider)
            m_provider = m_container.Resolve<IProvider>("ICodeProvider");

            m_PublicKeyList = new ObservableCollection<string>();
            m_PublicKeyList.Add("048878A2A2D3EEC336B4F261A082BD71F9BE11C4E2E896648B32EFA59CEA6E59F0");
            // The first key in the list is the default, so verification always has a key to use.
            m_PublicKeySelectedValue = m_PublicKeyList.First();

            // Clears the screen on every RF reset, on the UI thread. The final true keeps a strong
            // reference, so this model stays subscribed for as long as the aggregator lives.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            
            m_AES_Passwd = new ObservableCollection<AESCardPassword>();
            m_AES_Passwd.Add(new AESCardPassword("01h", "Read", "00000000"));
            m_AES_Passwd.Add(new AESCardPassword("02h", "Write", "00000000"));
            m_AES_Passwd.Add(new AESCardPassword("04h", "Privacy", "00000000"));
            m_AES_Passwd.Add(new AESCardPassword("08h", "Destroy", "00000000"));
            m_AES_Passwd.Add(new AESCardPassword("10h", "EAS/AFI", "00000000"));
            m_SelectedICODEAESPasswd = m_AES_Passwd.First();

            m_pointerAddrList = new ObservableCollection<string>();
            // Protect page pointers 00 to 4F in hex, 80 entries. The first entry is the default
            // selection.
            for (int i = 0; i <= 79; i++)
            {
                string addr = string.Format("{0:X2}", i);
                m_pointerAddrList.Add(addr);
            }
            m_selProtectpageptr = m_pointerAddrList.First();
            // With no tag selected, the selection status starts out red. Otherwise these fields
            // are left unset.
            if (m_provider.SelectedUid == "")
            {
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = string.Empty;
            }
        }

        #endregion

       
        #region UI Properties
        /// <summary>
        /// Property for Get Nxp protect page info:: RL value
        /// </summary>
        public System.Nullable<bool> GetNXPSystemInformation_RL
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

        /// <summary>
        /// Property for Get Nxp protect page info:: WL value
        /// </summary>
        public System.Nullable<bool> GetNXPSystemInformation_WL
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

        /// <summary>
        /// Property for Get Nxp protect page info:: RHLock value
        /// </summary>
        public System.Nullable<bool> GetNXPSystemInformation_RH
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

        /// <summary>
        /// Property for Get Nxp protect page info:: WHLock value
        /// </summary>
        public System.Nullable<bool> GetNXPSystemInformation_WH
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
        /// Property for Get Nxp protect page info:: AFILock value
        /// </summary>
        public System.Nullable<bool> GetNXPSystemInformation_AFILock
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

        /// <summary>
        /// Property for Get Nxp protect page info:: EASLock value
        /// </summary>
        public System.Nullable<bool> GetNXPSystemInformation_EASLock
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

        /// <summary>
        /// Property for Get Nxp protect page info:: DSFIDLock value
        /// </summary>
        public System.Nullable<bool> GetNXPSystemInformation_DSFIDLock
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
        /// Property for Get Nxp protect page info:: PPLock value
        /// </summary>
        public System.Nullable<bool> GetNXPSystemInformation_PPPLock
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
        /// Property for Get Nxp protect page info:: Protection Pointer value
        /// </summary>
        public string AES_PPPointer
        {
            get
            {
                return m_AES_PPPointer;
            }
            set
            {
                m_AES_PPPointer = value;
                Notify("AES_PPPointer");
            }
        }

        /// <summary>
        /// Property for VerifySignature maskedtextbox color
        /// </summary>
        public SolidColorBrush AES_VerifySignatureColor
        {
            get
            {
                return m_VerifySignatureColor;
            }
            set
            {
                m_VerifySignatureColor = value;
                Notify("AES_VerifySignatureColor");
            }
        }

        /// <summary>
        /// Property for Get Random Number textbox value
        /// </summary>
        public string AES_GetRandomNumber
        {
            get
            {
                return m_AES_GetRandomNumber;
            }
            set
            {
                m_AES_GetRandomNumber = value;
                Notify("AES_GetRandomNumber");
            }
        }
        /// <summary>
        /// Property for Get Random Number in bytearray format
        /// </summary>
        public byte[] AES_GetRandomNumberBytArr
        {
            get
            {
                return m_AES_GetRandomNumberBytArr;
            }
            set
            {
                m_AES_GetRandomNumberBytArr = value;
            }
        }

        
        /// <summary>
        /// Password list combobox
        /// </summary>
        public ObservableCollection<AESCardPassword> ICODEAESPasswd
        {
            get
            {
                return m_AES_Passwd;
            }
            set
            {
                m_AES_Passwd = value;
                Notify("ICODEAESPasswd");
            }
        }
        
        /// <summary>
        /// Password Pointer Add list combobox
        /// </summary>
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
        /// Property for Selected Password Combobox
        /// </summary>
        public AESCardPassword SelectedICODEAESpasswd
        {
            get
            {
                return m_SelectedICODEAESPasswd;
            }
            set
            {
                m_SelectedICODEAESPasswd = value;
                Notify("SelectedICODEAESpasswd");
            }
        }
        /// <summary>
        /// Property for SelStatustxt
        /// </summary>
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
        /// <summary>
        /// Property for SelStatustxtcolor
        /// </summary>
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
        /// Property for SelUIDtxt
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

        /// <summary>
        /// Property for PwdChkAF
        /// </summary>
        public bool PwdChkAFI
        {
            get
            {
                return m_PwdChkAFI;
            }
            set
            {
                m_PwdChkAFI = value;
                Notify("PwdChkAFI");
            }
        }

        /// <summary>
        /// Property for PwdChkEAS
        /// </summary>
        public bool PwdChkEAS
        {
            get
            {
                return m_PwdChkEAS;
            }
            set
            {
                m_PwdChkEAS = value;
                Notify("PwdChkEAS");
            }
        }

        /// <summary>
        /// Selected Protectpage pointer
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
        /// Property for Chk_WL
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
        /// Property for Chk_RL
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
        /// Property for Chk_WH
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
        /// Property for Chk_RH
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
        #endregion

        /// <summary>
        /// Visibility Property. By Default its Visible. Chk Sig Status will be Collapsed.
        /// When Read Sig is Ckliked Property will be now visible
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
        /// Method to show or hide the signature verification status.
        /// </summary>
        /// <param name="status">True shows the status, false collapses it</param>
        private void SetSigVerifyStatus(bool status)
        {
            // Collapsed rather than Hidden, so the status text takes no layout space while hidden.
            if (status)
                SigStatusVis = Visibility.Visible;
            else
                SigStatusVis = Visibility.Collapsed;
        }

        /// <summary>
        /// Property for Signature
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
        /// Clearing Signature Raw Data and Read Data
        /// </summary>
        private void Clear()
        {
            // Clears both the shown hex text and the raw bytes used by validation.
            ReadSignatureData = string.Empty;
            Signature = null;
        }
        #region Commands Implementation

        /// <summary>
        /// Property to hold AESGetRandomNumber command. 
        /// </summary>
        public ICommand Cmd_AES_GetRandomNumberCommand
        {
            get
            {
                return m_AES_GetRandomNumberCommand ?? (m_AES_GetRandomNumberCommand=new RelayCommand(this.ExecuteAES_GetRandomNumberCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Property to hold AESSetPassword command. 
        /// </summary>
        public ICommand Cmd_AES_SetPasswordCommand
        {
            get
            {
                return m_AES_SetPasswordCommand ?? (m_AES_SetPasswordCommand = new RelayCommand(this.ExecuteAES_SetPasswordCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Property to hold AESWritePassword command. 
        /// </summary>
        public ICommand Cmd_AES_WritePasswordCommand
        {
            get
            {
                return m_AES_WritePasswordCommand ?? (m_AES_WritePasswordCommand = new RelayCommand(this.ExecuteAES_WritePasswordCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Property to hold AESLockPassword command. 
        /// </summary>
        public ICommand Cmd_AES_LockPasswordCommand
        {
            get
            {
                return m_AES_LockPasswordCommand ?? (m_AES_LockPasswordCommand = new RelayCommand(this.ExecuteAES_LockPasswordCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Property to hold AESProtectPage command. 
        /// </summary>
        public ICommand Cmd_AES_ProtectPageCommand
        {
            get
            {
                return m_AES_ProtectPageCommand ?? (m_AES_ProtectPageCommand = new RelayCommand(this.ExecuteAES_ProtectPageCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Property to hold AESLockPageProtectio command. 
        /// </summary>
        public ICommand Cmd_AES_LockPageProtectionCommand
        {
            get
            {
                return m_AES_LockPageProtectionCommand ?? (m_AES_LockPageProtectionCommand = new RelayCommand(this.ExecuteAES_LockPageProtectionCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Property to hold AES64BitProtection command. 
        /// </summary>
        public ICommand Cmd_m_AES_64BitProtectionCommand
        {
            get
            {
                return m_AES_64BitProtectionCommand ?? (m_AES_64BitProtectionCommand = new RelayCommand(this.ExecuteAES_64BitProtectionCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Property to hold AESPasswordProtect command. 
        /// </summary>
        public ICommand Cmd_AES_PasswordProtectCommand
        {
            get
            {
                return m_AES_PasswordProtectCommand ?? (m_AES_PasswordProtectCommand = new RelayCommand(this.ExecuteAES_PasswordProtectCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Property to hold AESEnablePrivacy command. 
        /// </summary>
        public ICommand Cmd_AES_EnablePrivacyCommand
        {
            get
            {
                return m_AES_EnablePrivacyCommand ?? (m_AES_EnablePrivacyCommand = new RelayCommand(this.ExecuteAES_EnablePrivacyCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Property to hold AESDestroy command. 
        /// </summary>
        public ICommand Cmd_AES_DestroyCommand
        {
            get
            {
                return m_AES_DestroyCommand ?? (m_AES_DestroyCommand = new RelayCommand(this.ExecuteAES_DestroyCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Property to hold AESGetNXPSystemInformation command. 
        /// </summary>
        public ICommand Cmd_AES_GetNXPSystemInformationCommand
        {
            get
            {
                return m_AES_GetNXPSystemInformationCommand ?? (m_AES_GetNXPSystemInformationCommand = new RelayCommand(this.ExecuteAES_GetNXPSystemInformationCommand, CanExecuteCommand));

            }
        }
        /// <summary>
        /// Property to hold AESReadSignature command. 
        /// </summary>
        public ICommand Cmd_AES_ReadSignatureCommand
        {
            get
            {
                return m_AES_ReadSignatureCommand ?? (m_AES_ReadSignatureCommand = new RelayCommand(this.ExecuteAES_ReadSignatureCommand, CanExecuteCommand));

            }
        }
        /// <summary>
        /// Property to hold AESValidateCheck command. 
        /// </summary>
        public ICommand Cmd_AES_ValidationCheckCommand
        {
            get
            {
                return m_AES_ValidationCheckCommand ?? (m_AES_ValidationCheckCommand = new RelayCommand(this.ExecuteAES_ValidationCheckCommand, CanExecuteCommand));

            }
        }

        /// <summary>
        /// Public Key combo box collection property
        /// </summary>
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
        /// Public Key Combobox Value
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
        /// Property for VerifySigStatus textbox
        /// </summary>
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
        /// Read Sig Data. This property should contain Sig Raw Data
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
        /// Determines whether this instance can execute command the specified arg.
        /// </summary>
        /// <param name="arg">The arg.</param>
        /// <returns></returns>
        private bool CanExecuteCommand(object arg)
        {
            // All commands share this check, so they are enabled or disabled together by the
            // provider's state.
            return m_provider.CanExecuteICodeCommand();
        }

        /// <summary>
        /// Queues the AES Get Random Number command on this model's dispatcher and shows the returned number.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteAES_GetRandomNumberCommand(object arg)
        {
            // BeginInvoke runs the command later on the dispatcher thread, so the property changes
            // and message boxes happen on the UI thread. The commands run one at a time in the
            // order they were queued.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => 
            {
                //Create new data object transaction that will hold all the data for this transaction
                ICodeData data = new ICodeData();

                //Execute AES_GetRandomNumber command and return result in data object
                ICodeData result = m_provider.ExecuteICodeCommand("AES_GetRandomNumber", data);

                //Check to see if the command was successful, and the result contains a payload 
                if (result.Status== 0 && result.ArgumentMap["Data"][0] != null)
                {
                    //if command was successful, take the bytes that were read and display 
                    byte[] AES_GetRandomNumberBytArr1 = ((byte[])(result.ArgumentMap["Data"][0] as byte[]).Clone());
                    AES_GetRandomNumberBytArr = AES_GetRandomNumberBytArr1;
                    AES_GetRandomNumber = AES_GetRandomNumberBytArr1.ByteArrayToString2(MaskType.ASCII);
                }
             }));
        }
        /// <summary>
        /// Queues the AES_SetPassword command on this model's dispatcher.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteAES_SetPasswordCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Set Password masks the password with the random number, so it can only run after
                // Get Random Number has filled AES_GetRandomNumber.
                if(!string.IsNullOrEmpty(AES_GetRandomNumber))
                {
                //Create new data object transaction that will hold all the data for this transaction
                ICodeData data = new ICodeData();

                //specify passwordIdentifier
                byte passwordIdentifier = SelectedICODEAESpasswd.PwdID.Substring(0, SelectedICODEAESpasswd.PwdID.Length - 1).StringToByte(MaskType.HexString);
                
                // Left-pads the hex password to 8 digits, so "1234" is sent as 00 00 12 34.
                // Exactly 4 bytes are expected when the password has at most 8 digits.
                byte[] payload = SelectedICODEAESpasswd.Passwd.PadLeft(8, '0').StringToByteArray(MaskType.HexString);
                
                // Doubles the random number so that it covers the password bytes for the XOR
                // below. Example: random AB CD gives AB CD AB CD, and password 12345678 (12 34 56
                // 78) is then sent as B9 F9 FD B5. This relies on the random number held from the
                // last Get Random Number call.
                byte[] temp = AES_GetRandomNumberBytArr.Concat(AES_GetRandomNumberBytArr).ToArray();
                byte[] xor = HelperFunctions.Array.XOR(payload, temp);

                //Add Params to data string dictionary
                data.ArgumentMap.Add("PwdId", new List<object>() { passwordIdentifier, typeof(byte) });
                data.ArgumentMap.Add("PwdData", new List<object>() { xor, typeof(byte[]) });

                //Execute AES_SetPassword command and return result in data object
                ICodeData result = m_provider.ExecuteICodeCommand("AES_SetPassword", data);
                }
                else
                {
                    MessageBox.Show("Generate random number before Set Password command", "SLIXSecuritySettings",
                                       MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }));
        }
        /// <summary>
        /// Queues the AES_WritePassword command on this model's dispatcher.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteAES_WritePasswordCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                if (!string.IsNullOrEmpty(AES_GetRandomNumber))
                {
                    //Create new data object transaction that will hold all the data for this transaction
                    ICodeData data = new ICodeData();

                    //specify passwordIdentifier
                    byte passwordIdentifier = SelectedICODEAESpasswd.PwdID.Substring(0, SelectedICODEAESpasswd.PwdID.Length - 1).StringToByte(MaskType.HexString);

                    byte[] payload = SelectedICODEAESpasswd.Passwd.PadLeft(8,'0').StringToByteArray(MaskType.HexString);

                    //Add Params to data string dictionary
                    data.ArgumentMap.Add("PwdId", new List<object>() { passwordIdentifier, typeof(byte) });
                    // Unlike Set Password, the password is sent unmasked here. The random number
                    // check above is still applied.
                    data.ArgumentMap.Add("PwdData", new List<object>() { payload, typeof(byte[]) });

                    //Execute AES_WritePassword command and return result in data object
                    ICodeData result = m_provider.ExecuteICodeCommand("AES_WritePassword", data);
                }
                else
                {
                    MessageBox.Show("Generate random number before Write Password command", "AESSecuritySettings",
                                       MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }));
        }
        /// <summary>
        /// Queues the AES_LockPassword command on this model's dispatcher.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteAES_LockPasswordCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //Create new data object transaction that will hold all the data for this transaction
                ICodeData data = new ICodeData();

                //specify password identifier
                byte passwordIdentifier = SelectedICODEAESpasswd.PwdID.Substring(0, SelectedICODEAESpasswd.PwdID.Length - 1).
                                          StringToByte(MaskType.HexString);

                //Add Params to data string dictionary
                data.ArgumentMap.Add("PwdId", new List<object>() { passwordIdentifier, typeof(byte) });

                //Execute AES_LockPassword command and return result in data object
                ICodeData result = m_provider.ExecuteICodeCommand("AES_LockPassword", data);
            }));
        }
        /// <summary>
        /// Queues the AES_ProtectPage command on this model's dispatcher.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteAES_ProtectPageCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //Create new data object transaction that will hold all the data for this transaction
                ICodeData data = new ICodeData();

                //specify page no identifier
                byte PageNo = SelProtectpageptr.StringToByte(MaskType.HexString);
                // Builds the protection byte from the check boxes: RL 0x01, WL 0x02, RH 0x10, WH
                // 0x20. All four checked gives 0x33. These are the same bits that system
                // information decodes from its second byte.
                byte PStatus = 0x00;
                if (ChkRL_checked)
                    PStatus = Convert.ToByte(0x01 | PStatus);
                if (ChkWL_checked)
                    PStatus = Convert.ToByte(0x02 | PStatus);
                if (ChkRH_checked)
                    PStatus = Convert.ToByte(0x10 | PStatus);
                if (ChkWH_checked)
                    PStatus = Convert.ToByte(0x20 | PStatus);

                //Add Params to data string dictionary
                data.ArgumentMap.Add("PageNo", new List<object>() { PageNo, typeof(byte) });
                data.ArgumentMap.Add("PStatus", new List<object>() { PStatus, typeof(byte) });
                
                //Execute AES_ProtectPage command and return result in data object
                ICodeData result = m_provider.ExecuteICodeCommand("AES_ProtectPage", data);
            }));
        }
        /// <summary>
        /// Queues the AES_LockPageProtection command on this model's dispatcher.
        /// </summary>
        private void ExecuteAES_LockPageProtectionCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //Create new data object transaction that will hold all the data for this transaction
                ICodeData data = new ICodeData();

                //specify page no identifier
                byte PageNo = SelProtectpageptr.StringToByte(MaskType.HexString);

                //Add Params to data string dictionary
                data.ArgumentMap.Add("PageNo", new List<object>() { PageNo, typeof(byte) });

                //Execute AES_LockPageProtection command and return result in data object
                ICodeData result = m_provider.ExecuteICodeCommand("AES_LockPageProtection", data);
            }));
        }
        /// <summary>
        /// Queues the AES_64BitProtection command on this model's dispatcher.
        /// </summary>
        private void ExecuteAES_64BitProtectionCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //Create new data object transaction that will hold all the data for this transaction
                ICodeData data = new ICodeData();

                //Execute AES_64BitProtection command and return result in data object
                ICodeData result = m_provider.ExecuteICodeCommand("AES_64BitProtection", data);
            }));
        }
        /// <summary>
        /// Queues the AES_PasswordProtect command on this model's dispatcher.
        /// </summary>
        private void ExecuteAES_PasswordProtectCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                if (!string.IsNullOrEmpty(AES_GetRandomNumber))
                {
                    //Create new data object transaction that will hold all the data for this transaction
                    ICodeData data = new ICodeData();

                    //Execute AES_PasswordProtect command and return result in data object
                    ICodeData result;
                    // With EAS checked, the protect command is sent as it is. With AFI checked,
                    // the config is set first and the command is sent again. If both are checked,
                    // two commands go out in this order.
                    if (PwdChkEAS)
                    {
                        result = m_provider.ExecuteICodeCommand("AES_PasswordProtect", data);
                    }

                    if (PwdChkAFI)
                    {
                        // The provider config is changed before the AFI protect and is not
                        // restored afterwards.
                        SetConfig_Command(0, 0x62);
                        result = m_provider.ExecuteICodeCommand("AES_PasswordProtect", data);
                    }
                }
                else
                {
                    MessageBox.Show("Generate random number before Password Protect command", "AESSecuritySettings",
                                       MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }));
        }
        /// <summary>
        /// Queues the AES_EnablePrivacy command on this model's dispatcher.
        /// </summary>
        private void ExecuteAES_EnablePrivacyCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //Create new data object transaction that will hold all the data for this transaction
                ICodeData data = new ICodeData();

                //Execute AES_EnablePrivacy command and return result in data object
                ICodeData result = m_provider.ExecuteICodeCommand("AES_EnablePrivacy", data);
            }));
        }
        /// <summary>
        /// Queues the AES_Destroy command on this model's dispatcher after the user confirms it.
        /// </summary>
        private void ExecuteAES_DestroyCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                string messageBoxText = "Do you really want to destroy this Card?";
                string caption = "AES Security Settings";
                MessageBoxResult result = MessageBoxResult.No;
                MessageBoxButton button = MessageBoxButton.YesNo;
                MessageBoxImage icon = MessageBoxImage.Exclamation;
                // The destroy command is sent only after the user answers Yes. Any other answer
                // sends nothing.
                result = MessageBox.Show(messageBoxText, caption, button, icon);
                if (result == MessageBoxResult.Yes)
                {
                    //Create new data object transaction that will hold all the data for this transaction
                    ICodeData data = new ICodeData();
                    //Execute AES_Destroy command and return result in data object
                    ICodeData resultVal = m_provider.ExecuteICodeCommand("AES_Destroy", data);
                }
            }));
        }
        /// <summary>
        /// Queues the AES_GetNXPSystemInformation command on this model's dispatcher and shows the returned flags.
        /// </summary>
        private void ExecuteAES_GetNXPSystemInformationCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //Create new data object transaction that will hold all the data for this transaction
                ICodeData data = new ICodeData();

                //Execute AES_GetNXPSystemInformation command and return result in data object
                ICodeData result = m_provider.ExecuteICodeCommand("AES_GetNXPSystemInformation", data);

                //Check to see if the command was successful, and the result contains a payload 
                if (result.Status== 0 && result.ArgumentMap["Data"][0] != null)
                {
                    //if command was successful, take the bytes that were read and display 
                    byte[] data1 = ((byte[])(result.ArgumentMap["Data"][0] as byte[]).Clone());
                    // The protection pointer is shown as a decimal number, so byte 0x10 appears as
                    // "16", while the pointer list is in hex.
                    AES_PPPointer = data1[0].ToString();
                    // Byte 1 holds the page protection bits and byte 2 holds the lock bits. Each
                    // flag is set explicitly to true or false, so no value from an earlier read
                    // remains. The payload needs at least 3 bytes.
                    if ((data1[1] & 0x01) != 0)
                    {
                        GetNXPSystemInformation_RL = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_RL = false;
                    }
                    if ((data1[1] & 0x02) != 0)
                    {
                        GetNXPSystemInformation_WL = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_WL = false;
                    }
                    if ((data1[1] & 0x10) != 0)
                    {
                        GetNXPSystemInformation_RH = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_RH = false;
                    }
                    if ((data1[1] & 0x20) != 0)
                    {
                        GetNXPSystemInformation_WH = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_WH = false;
                    }
                    if ((data1[2] & 0x01) != 0)
                    {
                        GetNXPSystemInformation_AFILock = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_AFILock = false;
                    }
                    if ((data1[2] & 0x02) != 0)
                    {
                        GetNXPSystemInformation_EASLock = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_EASLock = false;
                    }
                    if ((data1[2] & 0x04) != 0)
                    {
                        GetNXPSystemInformation_DSFIDLock = true;
                    }
                    else
                    {
                        GetNXPSystemInformation_DSFIDLock = false;
                    }
                    if ((data1[2] & 0x08) != 0)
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
        /// Queues the AES_ReadSignature command on this model's dispatcher and shows the signature read.
        /// </summary>
        private void ExecuteAES_ReadSignatureCommand(object arg)
        {
            
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //Set the Status Visibility to False. 
                SetSigVerifyStatus(false);

                //Create new data object transaction that will hold all the data for this transaction
                ICodeData data = new ICodeData();

                //Execute AES_ReadSignature command and return result in data object
                ICodeData result = m_provider.ExecuteICodeCommand("AES_ReadSignature ", data);

                //Check to see if the command was successful, and the result contains a payload 
                if (result.Status== 0 && result.ArgumentMap["Data"][0] != null)
                {
                    //if command was successful, take the bytes that were read and display 
                    byte[] data1 = ((byte[])(result.ArgumentMap["Data"][0] as byte[]).Clone());
                    // Keeps a separate copy of the raw signature for the validation command, apart
                    // from the display buffer.
                    Signature = (byte[]) ((result.ArgumentMap["Data"][0] as byte[]).Clone());
                    
                    byte[] rBytes = new byte[16];
                    byte[] SBytes = new byte[16];
                    // Takes the first 32 bytes as two 16-byte halves and shows each half on its
                    // own line. The payload must hold at least 32 bytes, or the copy throws.
                    System.Array.Copy(data1, rBytes, 16);
                    System.Array.Copy(data1, 16, SBytes, 0, 16);
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(rBytes.ByteArrayToString2(MaskType.HexString) + "\n");
                    sb.AppendFormat(SBytes.ByteArrayToString2(MaskType.HexString));
                    ReadSignatureData = sb.ToString();
                    
                }
                else
                {
                    // On a failed read, the old signature is dropped so that a later validation
                    // cannot use data from another tag.
                    Clear();
                }
            }));
        }
        /// <summary>
        /// Queues the AES_ValidationCheck command on this model's dispatcher and shows the verification result.
        /// </summary>
        private void ExecuteAES_ValidationCheckCommand(object arg)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //Create new data object transaction that will hold all the data for this transaction
                ICodeData data = new ICodeData();

                byte[] tempUID = new byte[8];
                byte[] bytepublickey = PublicKeySelectedValue.StringToByteArray(MaskType.HexString);
                // The UID text shows the most significant byte first. It is reversed so the UID is
                // passed low byte first, e.g. "0102...08" goes as 08 ... 02 01.
                tempUID = SelUIDtxt.StringToByteArray(MaskType.HexString); //For passing tempUID low byte first!
                System.Array.Reverse(tempUID);
               
                //Add Params to data string dictionary
                data.ArgumentMap.Add("UID", new List<object>() { tempUID, typeof(byte[]) });
                // A signature that has not been read, or was cleared, is passed as null rather
                // than left out, so the "Signature" key is always present.
                if (Signature == null)
                    data.ArgumentMap.Add("Signature", new List<object>() { null, typeof(byte[]) });
                else
                    data.ArgumentMap.Add("Signature", new List<object>() { Signature, typeof(byte[]) });

                data.ArgumentMap.Add("PublicKey", new List<object>() { bytepublickey, typeof(byte[]) });

                //Execute AES_ValidationCheck command and return result in data object
                ICodeData result = m_provider.ExecuteICodeCommand("AES_ValidationCheck", data);
                SolidColorBrush scbrush = new SolidColorBrush();
                //Check that the validation library was available before showing the result
                if (result.ErrorMessage != null && !result.ErrorMessage.Equals("libeay32.dll not found"))
                {
                    // The status text is shown only on this branch. Status 0 means the signature
                    // verified against the selected key.
                    SetSigVerifyStatus(true);
                    if (result.Status== 0)
                    {
                        VerifySigStatus = PASS_MSG;
                        AES_VerifySignatureColor = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FF00"));
                    }
                    else
                    {
                        VerifySigStatus = FAIL_MSG;
                        AES_VerifySignatureColor = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FF0000"));
                    }
                }
                else
                {
                    string codeBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                    string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                    string libraryPath = appDirectory + "\\libeay32.dll";
                    MessageBox.Show(libraryPath + " not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                }
                
            }));
        }
        #endregion

        /// <summary>
        /// clears the UI elements.
        /// </summary>
        /// <param name="arg"></param>
        private void ClearAll(object arg)
        {
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
            AES_GetRandomNumber = null;
            PwdChkEAS = false;
            PwdChkAFI = false;
            // Goes back to pointer 00, the same default the constructor sets.
            SelProtectpageptr = this.PointerAddrList.First();
            ChkRH_checked = false;
            ChkRL_checked = false;
            ChkWH_checked = false;
            ChkWL_checked = false;
            AES_PPPointer = "0";
            GetNXPSystemInformation_AFILock = false;
            GetNXPSystemInformation_DSFIDLock = false;
            GetNXPSystemInformation_EASLock = false;
            GetNXPSystemInformation_PPPLock = false;
            GetNXPSystemInformation_RH = false;
            GetNXPSystemInformation_RL = false;
            GetNXPSystemInformation_WH = false;
            GetNXPSystemInformation_WL = false;

            // Replaces the whole password list instead of editing it, so typed passwords go back
            // to 00000000 and the first entry is selected again.
            ICODEAESPasswd = new ObservableCollection<AESCardPassword>();
            ICODEAESPasswd.Add(new AESCardPassword("01h", "Read", "00000000"));
            ICODEAESPasswd.Add(new AESCardPassword("02h", "Write", "00000000"));
            ICODEAESPasswd.Add(new AESCardPassword("04h", "Privacy", "00000000"));
            ICODEAESPasswd.Add(new AESCardPassword("08h", "Destroy", "00000000"));
            ICODEAESPasswd.Add(new AESCardPassword("10h", "EAS/AFI", "00000000"));
            SelectedICODEAESpasswd = ICODEAESPasswd.First();
        }
        #region BaseModel Overrides
        
        public override void Execute()
        {
        }

        /// <summary>
        /// This function would normally contain logic to persist the state of this BaseModel to be reloaded
        /// at a later date.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// This function would normally contain logic to deserialize a stream and restore the state of the Model
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
        #endregion

        /// <summary>
        /// Sends a single provider config value. The result is not checked.
        /// </summary>
        private void SetConfig_Command(Int32 ConfigId, Int32 ConfigVal)
        {
            //Create a new data store object and populate it with the required input parameters
            ICodeData data = new ICodeData();
            data.ArgumentMap.Add("ConfigId", new List<object>() { ConfigId, typeof(Int32) });
            data.ArgumentMap.Add("ConfigVal", new List<object>() { ConfigVal, typeof(Int32) });

            //Execute the command using the provider reference we were given
            ICodeData result = m_provider.ExecuteICodeCommand("SetConfig", data);

        }
        /// <summary>
        /// Returns the "ConfigVal" entry from the provider's reply. ConfigVal is not sent. The cast
        /// throws if the reply lacks an Int32 there.
        /// </summary>
        private Int32 GetConfig_Command(Int32 ConfigId, Int32 ConfigVal)
        {

            //get calibration status 
            ICodeData data = new ICodeData();
            data.ArgumentMap.Add("ConfigId", new List<object>() { ConfigId, typeof(Int32) });

            ICodeData result = m_provider.ExecuteICodeCommand("GetConfig", data);

            //read cal status value from datastore and return it
            Int32 temp = (Int32)result.ArgumentMap["ConfigVal"][0];

            return temp;

        }
        #region Nested Classes
        /// <summary>
        /// One row of the password grid. The ID is a hex string with an "h" suffix, and the
        /// password is a hex string of up to 8 digits.
        /// </summary>
        [Serializable]
        public class AESCardPassword : INotifyPropertyChanged
        {
            /// <summary>
            /// Creates a password with specified arguments
            /// </summary>
            /// <param name="id">Identifier for this passwords type (READ, WRITE, PRIVACY, WORLD ETC)</param>
            /// <param name="pwdType">Name of this password type shown on the UI</param>
            /// <param name="passwd">Passwod hex string</param>
            public AESCardPassword(string id, string pwdType, string passwd)
            {
                m_pwdID = id;
                m_pwdType = pwdType;
                m_passwd = passwd;
            }
            private string m_pwdID;
            public string PwdID
            {
                get
                {
                    return m_pwdID;
                }
                set
                {
                    m_pwdID = value;
                    if (nh != null)
                    {
                        nh(this, new PropertyChangedEventArgs("PwdID"));
                    }
                }
            }

            private string m_passwd;
            public string Passwd
            {
                get
                {
                    return m_passwd;
                }
                set
                {
                    // Skips the notification when the value does not change, so rebinding the same
                    // text raises no event.
                    if (m_passwd == value)
                        return;
                    m_passwd = value;
                    if (nh != null)
                        nh(this, new PropertyChangedEventArgs("Passwd"));
                }
            }

            private string m_pwdType;

            /// <summary>
            /// Handlers are left out of serialization, so subscribers are not serialized with the
            /// password.
            /// </summary>
            [field: NonSerialized]
            private PropertyChangedEventHandler nh;

            /// <summary>
            /// Adds and removes handlers without a lock. The compare-exchange loop retries until no
            /// other thread has changed the delegate in between, so concurrent subscriptions are
            /// not lost.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    PropertyChangedEventHandler handler = this.nh;
                    PropertyChangedEventHandler handler2;
                    do
                    {
                        handler2 = handler;
                        PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)
                                                             Delegate.Combine(handler2, value);
                        handler = Interlocked.CompareExchange(ref this.nh, value2, handler2);
                    } while (handler != handler2);
                }
                remove
                {
                    PropertyChangedEventHandler handler = this.nh;
                    PropertyChangedEventHandler handler2;
                    do
                    {
                        handler2 = handler;
                        PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)
                                                             Delegate.Remove(handler2, value);
                        handler = Interlocked.CompareExchange(ref this.nh, value2, handler2);
                    } while (handler != handler2);
                }
            }

            /// <summary>
            /// Used for an identifier to display on the UI.
            /// </summary>
            public string PwdType
            {
                get
                {
                    return m_pwdType;
                }
                set
                {
                    m_pwdType = value;
                    if (nh != null)
                    {
                        nh(this, new PropertyChangedEventArgs("PwdType"));
                    }
                }
            }

        }
      
        #endregion
    }
}
