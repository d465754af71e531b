/*
 * Backs a WPF security-settings view for ICODE SLIX-L tags. Each bound command queues its work on
 * the dispatcher, builds an ICodeData argument map and passes a named command to the ICode
 * provider resolved from the Unity container. The random-number command must run first: it stores
 * the card's random number as both a hex string and a byte array. The set-password, enable-privacy
 * and destroy commands XOR the selected password with that number repeated twice, and every other
 * command refuses to run while the hex string is empty. A three-row password table supplies the
 * password ID and value, and an RfResetEvent restores that table, the status fields and the check
 * boxes to their starting values.
 */
#region Using Directives

using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using ByteArray=HelperFunctions.Array;
using System.Reflection;
using Microsoft.Win32;
using Microsoft.Practices.Composite.Events;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;
using ActionService;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Resources;


#endregion


namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Holds the state that the commands share: the selected password row, the last random number
    /// and the two protection check boxes. Every card operation goes through the one provider
    /// field.
    /// </summary>
    public class ICodeSLIX_L_SecuritySettingsModel : BaseModel, IICodeSLIX_L_SecuritySettingsModel
    {
        #region Private Fields

        /// <summary>
        /// Provider registered under the name ICodeProvider; every card operation, the CanExecute
        /// check and the selected UID come from it.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;      

        /// <summary>
        /// Each command object is created on the first read of its Cmd_ property and cached here,
        /// so every binding gets the same instance.
        /// </summary>
        private RelayCommand m_SLIX_L_GetRandomNumberCommand;
        private RelayCommand m_SLIX_L_SetPasswordCommand;
        private RelayCommand m_SLIX_L_WritePasswordCommand;                
        private RelayCommand m_SLIX_L_LockPasswordCommand;
        private RelayCommand m_SLIX_L_PasswordProtectCommand;
        private RelayCommand m_SLIX_L_EnablePrivacyCommand;
        private RelayCommand m_SLIX_L_DestroyCommand;

        /// <summary>
        /// Password rows shown in the view; the constructor and ClearAll fill it with the same
        /// three rows and select the first.
        /// </summary>
        private ObservableCollection<SLIXCardPassword> m_SLIX_L_Passwd;
        private SLIXCardPassword m_SelectedICODESLIX_L_Passwd;

        private string m_SelStatustxt;
        private SolidColorBrush m_SelStatustxtcolor;
        private string m_selUIDtxt; 

        /// <summary>
        /// Hex text of the last random number; the other commands test this string, not the byte
        /// array, to decide whether a random number exists.
        /// </summary>
        private string m_SLIX_L_GetRandomNumber;
        /// <summary>
        /// Raw random bytes used to build the XOR mask; ClearAll resets the hex string but leaves
        /// this array as it was.
        /// </summary>
        private byte[] m_SLIX_L_GetRandomNumberBytArr = null;
         
        /// <summary>
        /// Check-box states that the password-protect command reads to choose which protection
        /// steps to send.
        /// </summary>
        private bool m_PwdChkAFI;
        private bool m_PwdChkEAS;
        #endregion


        #region Constructors

        public ICodeSLIX_L_SecuritySettingsModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE SLI(X)-L Security Settings", container)
        {                       
            m_container       = container;
            m_eventAggregator = eventAggregator;            
            // Resolved by name, so the provider must be registered as ICodeProvider for
            // construction to succeed.
            m_provider = container.Resolve<IProvider>("ICodeProvider");

            // A reset runs ClearAll on the UI thread; the true argument keeps a strong reference
            // to the handler, so the subscription does not depend on anyone else holding this
            // model.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);

            // Each row holds an ID ending in h, a label and an eight-character password; the
            // commands strip the h suffix before parsing the ID.
            m_SLIX_L_Passwd = new System.Collections.ObjectModel.ObservableCollection<SLIXCardPassword>();
            m_SLIX_L_Passwd.Add(new SLIXCardPassword("04h", "Privacy", "0F0F0F0F"));            
            m_SLIX_L_Passwd.Add(new SLIXCardPassword("08h", "Destroy SLIX-L", "0F0F0F0F"));
            m_SLIX_L_Passwd.Add(new SLIXCardPassword("10h", "EAS/AFI", "00000000"));            
            m_SelectedICODESLIX_L_Passwd = m_SLIX_L_Passwd.First();
                        
            // The status fields are set only when the selected UID is exactly the empty string;
            // otherwise they remain null here.
            if (m_provider.SelectedUid == "")
            {
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = string.Empty;
            }
        }

        #endregion
      

        #region Public Properties 

        /// <summary>
        /// Setting raises a change notification; the byte array is set separately, and the
        /// random-number command sets both together.
        /// </summary>
        public string SLIX_L_GetRandomNumber
        {
            get
            {
                return m_SLIX_L_GetRandomNumber;
            }
            set
            {
                m_SLIX_L_GetRandomNumber = value;
                Notify("SLIX_L_GetRandomNumber");

            }
        }

        /// <summary>
        /// The setter raises no change notification.
        /// </summary>
        public byte[] SLIX_L_GetRandomNumberBytArr
        {
            get
            {
                return m_SLIX_L_GetRandomNumberBytArr;
            }
            set
            {
                m_SLIX_L_GetRandomNumberBytArr = value;
            }
        }

        /// <summary>
        /// Replacing the collection, as ClearAll does, raises a notification so the view rebinds to
        /// the new rows.
        /// </summary>
        public ObservableCollection<SLIXCardPassword> ICODESLIX_L_Passwd
        {
            get
            {
                return m_SLIX_L_Passwd;

            }
            set
            {
                m_SLIX_L_Passwd = value;
                Notify("ICODESLIX_L_Passwd");
            }
        }

        /// <summary>
        /// The set, write, lock, privacy and destroy commands read this row's ID and password; if
        /// it is null, those commands throw inside their try blocks and show their error box.
        /// </summary>
        public SLIXCardPassword SelectedICODESLIX_L_passwd
        {
            get
            {
                return m_SelectedICODESLIX_L_Passwd;

            }
            set
            {
                m_SelectedICODESLIX_L_Passwd = value;
                Notify("SelectedICODESLIX_L_passwd");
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
        /// When true, password protect sends a SetConfig command and then SLIX_L_PasswordProtect.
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
        /// When true, password protect sends SLIX_L_PasswordProtect with an empty argument map.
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
        #endregion

        #region Commands

        /// <summary>
        /// All seven commands share CanExecuteCommand, so they are enabled and disabled together.
        /// </summary>
        public ICommand Cmd_SLIX_L_GetRandomNumberCommand
        {
            get
            {
                return m_SLIX_L_GetRandomNumberCommand ?? (m_SLIX_L_GetRandomNumberCommand = new RelayCommand(ExecuteSLIX_L_GetRandomNumberCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_L_SetPasswordCommand
        {
            get
            {
                return m_SLIX_L_SetPasswordCommand ?? (m_SLIX_L_SetPasswordCommand = new RelayCommand(ExecuteSLIX_L_SetPasswordCommand, CanExecuteCommand));
            }
        }  

        public ICommand Cmd_SLIX_L_WritePasswordCommand
        {
            get
            {
                return m_SLIX_L_WritePasswordCommand ?? (m_SLIX_L_WritePasswordCommand = new RelayCommand(ExecuteSLIX_L_WritePasswordCommand, CanExecuteCommand));
            }
        }        

        public ICommand Cmd_SLIX_L_LockPasswordCommand
        {
            get
            {
                return m_SLIX_L_LockPasswordCommand ?? (m_SLIX_L_LockPasswordCommand = new RelayCommand(ExecuteSLIX_L_LockPasswordCommand, CanExecuteCommand));
            }
        }        

        public ICommand Cmd_SLIX_L_PasswordProtectCommand
        {
            get
            {
                return m_SLIX_L_PasswordProtectCommand ?? (m_SLIX_L_PasswordProtectCommand = new RelayCommand(ExecuteSLIX_L_PasswordProtectCommand, CanExecuteCommand));
            }
        }        

        public ICommand Cmd_SLIX_L_EnablePrivacyCommand
        {
            get
            {
                return m_SLIX_L_EnablePrivacyCommand ?? (m_SLIX_L_EnablePrivacyCommand = new RelayCommand(ExecuteSLIX_L_EnablePrivacyCommand, CanExecuteCommand));
            }
        }        

        public ICommand Cmd_SLIX_L_DestroyCommand
        {
            get
            {
                return m_SLIX_L_DestroyCommand ?? (m_SLIX_L_DestroyCommand = new RelayCommand(ExecuteSLIX_L_DestroyCommand, CanExecuteCommand));
            }
        }        
        
        #endregion

        #region Private Methods     

        //Convience Methods
        private void DataGridBackgroundColorTransparent()
        {                                  
        }

        /// <summary>
        /// Defers to the provider, so whether a command is available depends on provider state, not
        /// on anything in this model.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteICodeCommand();
        }

        /// <summary>
        /// Queues the read on the dispatcher and returns at once; failures inside the queued work
        /// show up only as a message box.
        /// </summary>
        private void ExecuteSLIX_L_GetRandomNumberCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();

                    ICodeData inputData = new ICodeData();
                    // Status 0 marks success; any other status leaves the stored random number
                    // unchanged.
                    ICodeData result = m_provider.ExecuteICodeCommand("SLIX_L_GetRandomNumber", inputData);
                    
                    if (result.Status == 0)
                    {
                        // Read the data from the card
                        if (((result.ArgumentMap)["Data"][0]) != null)
                        {
                            // Clone gives the model its own copy of the card data before it is
                            // stored.
                            byte[] dataArr = (byte[])((result.ArgumentMap)["Data"][0] as byte[]).Clone();                                                            

                            SLIX_L_GetRandomNumberBytArr = dataArr;                           

                            // Setting this hex text is what lets the other commands pass their
                            // random-number check.
                            SLIX_L_GetRandomNumber = HexStringConverter.ByteArrayToString2(dataArr, MaskType.Hex);
                        }
                    }
                     
                }
                catch (Exception)
                {
                    // Any exception from the provider or the conversion ends here, and the stored
                    // values are left as they were.
                    MessageBox.Show("SLIX-L: Error in GetRandomNumber operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                return;
            }));
        }

        private void ExecuteSLIX_L_SetPasswordCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    // Without a random number there is no XOR mask, so the command is refused with
                    // a prompt.
                    if (!string.IsNullOrEmpty(SLIX_L_GetRandomNumber))
                    {
                        ICodeData inputData = new ICodeData();

                        // Example: the ID "04h" loses its last character to become "04" before
                        // parsing, and a password "F0F" is padded on the left to "00000F0F".
                        byte PwdID = HexStringConverter.StringToByte(SelectedICODESLIX_L_passwd.PwdID.Substring(0, SelectedICODESLIX_L_passwd.PwdID.Length - 1), MaskType.DecimalKeepZero);
                        byte[] Password = HexStringConverter.StringToByteArray(SelectedICODESLIX_L_passwd.Passwd.PadLeft(8, '0'), MaskType.DecimalKeepZero);

                        //XOR of Random Number and Password
                        byte[] curXPwdArr = SLIX_L_GetRandomNumberBytArr.Concat(SLIX_L_GetRandomNumberBytArr).ToArray();                                                
                        // The random bytes are doubled before the XOR, so random bytes AB CD
                        // become the mask AB CD AB CD, which covers a password twice as long as
                        // the random number.
                        byte[] passwdArr = ByteArray.XOR(Password, curXPwdArr);

                        // Each argument entry is a list holding the value followed by its type.
                        inputData.ArgumentMap.Add("PwdId", new List<object> { PwdID, typeof(byte) });
                        inputData.ArgumentMap.Add("PwdData", new List<object> { passwdArr, typeof(byte[]) });

                        // The result status is not read here; a failure shows up only as an
                        // exception caught below.
                        m_provider.ExecuteICodeCommand("SLIX_L_SetPassword", inputData);
                    } 
                    else
                    {
                        MessageBox.Show("Generate random number before Set Password command", "SLIX_L_SecuritySettings", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("SLIX-L: Error in Set Password operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                return;
            }));
        }

        private void ExecuteSLIX_L_WritePasswordCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                try
                {
                    // The check requires a random number even though this command does not use it.
                    if (!string.IsNullOrEmpty(SLIX_L_GetRandomNumber))
                    {
                        ICodeData inputData = new ICodeData();

                        byte PwdID = HexStringConverter.StringToByte(SelectedICODESLIX_L_passwd.PwdID.Substring(0, SelectedICODESLIX_L_passwd.PwdID.Length - 1), MaskType.DecimalKeepZero);
                        byte[] Password = HexStringConverter.StringToByteArray(SelectedICODESLIX_L_passwd.Passwd.PadLeft(8, '0'), MaskType.DecimalKeepZero);
                        
                        inputData.ArgumentMap.Add("PwdId", new List<object> { PwdID, typeof(byte) });
                        // Unlike set password, the password bytes are sent exactly as parsed, with
                        // no XOR.
                        inputData.ArgumentMap.Add("PwdData", new List<object> { Password, typeof(byte[]) });

                        m_provider.ExecuteICodeCommand("SLIX_L_WritePassword", inputData);
                    }
                    else
                    {
                        MessageBox.Show("Generate random number before Write Password command", "SLIX_L_SecuritySettings", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("SLIX-L: Error in Write Password operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                return;
            }));
        }        

        private void ExecuteSLIX_L_LockPasswordCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                try
                {
                    // Only the password ID is sent; the password value is not read.
                    if (!string.IsNullOrEmpty(SLIX_L_GetRandomNumber))
                    {
                        ICodeData inputData = new ICodeData();

                        byte PwdID = HexStringConverter.StringToByte(SelectedICODESLIX_L_passwd.PwdID.Substring(0, SelectedICODESLIX_L_passwd.PwdID.Length - 1), MaskType.DecimalKeepZero);                        
                       
                        inputData.ArgumentMap.Add("PwdId", new List<object> { PwdID, typeof(byte) });
                        
                        m_provider.ExecuteICodeCommand("SLIX_L_LockPassword", inputData);
                    }
                    else
                    {
                        MessageBox.Show("Generate random number before Lock Password command", "SLIX_L_SecuritySettings", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                } 
                catch (Exception)
                {
                    MessageBox.Show("SLIX-L: Error in GetRandomNumber operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                return;
            }));
        }        

        private void ExecuteSLIX_L_PasswordProtectCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                try
                {
                    if (!string.IsNullOrEmpty(SLIX_L_GetRandomNumber))
                    {
                        ICodeData inputData = new ICodeData();

                        // Both boxes can be checked: the EAS protect command is sent first, then
                        // the config change and a second protect command. With neither box
                        // checked, nothing is sent.
                        if (PwdChkEAS)
                        {
                            m_provider.ExecuteICodeCommand("SLIX_L_PasswordProtect", inputData);
                        }

                        if (PwdChkAFI)
                        {
                            // SetConfig is sent and returns before the following protect command
                            // is sent.
                            SetConfig_Command(0, 98);
                            m_provider.ExecuteICodeCommand("SLIX_L_PasswordProtect", inputData);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Generate random number before Password Protect command", "SLIX_L_SecuritySettings", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("SLIX-L: Error in Password Protect operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                return;
            }));
        }        

        private void ExecuteSLIX_L_EnablePrivacyCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                try
                {
                    if (!string.IsNullOrEmpty(SLIX_L_GetRandomNumber))
                    {
                        // Privacy uses only the selected row's password, not its ID, so whichever
                        // row is selected supplies the key.
                        byte[] Password = HexStringConverter.StringToByteArray(SelectedICODESLIX_L_passwd.Passwd.PadLeft(8, '0'), MaskType.DecimalKeepZero);                        

                        //XOR of Random Number and Password
                        byte[] curXPwdArr = SLIX_L_GetRandomNumberBytArr.Concat(SLIX_L_GetRandomNumberBytArr).ToArray();                        
                        byte[] passwdArr = ByteArray.XOR(Password, curXPwdArr);                        

                        ICodeData inputData = new ICodeData();

                        // For cards labelled ICODE SLI-L, the XPwd entry carries null instead of
                        // the masked password; the mask is still computed first.
                        if (StaticViewModel.GetCardFamilyLabel(m_provider.SelectedUid) == "ICODE SLI-L")
                        {
                            passwdArr = null;
                        }  

                        // The XPwd key is added in both cases, so the provider always receives it,
                        // possibly holding null.
                        inputData.ArgumentMap.Add("XPwd", new List<object> { passwdArr, typeof(byte[]) });

                        m_provider.ExecuteICodeCommand("SLIX_L_EnablePrivacy", inputData);
                    }
                    else
                    {
                        MessageBox.Show("Generate random number before Password Protect command", "SLIX_L_SecuritySettings", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("SLIX-L: Error in Password Protect operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                return;
            }));
        }        

        private void ExecuteSLIX_L_DestroyCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                try
                {
                    // The confirmation comes before the random-number check, so the user can
                    // confirm and then be told to fetch a random number first.
                    string msg = "Card will be destroyed and cannot be reverted back. Do you you wish to proceed";
                    string caption = "SLIX-L Security Settings";
                    MessageBoxResult result = new MessageBoxResult();
                    result = result = MessageBoxResult.No;
                    MessageBoxButton button = MessageBoxButton.YesNo;
                    MessageBoxImage icon = MessageBoxImage.Warning;

                    result = MessageBox.Show(msg, caption, button, icon);

                    // Only a Yes answer sends anything; with No, the queued work ends without
                    // touching the card.
                    if (result == MessageBoxResult.Yes)
                    {
                        if (!string.IsNullOrEmpty(SLIX_L_GetRandomNumber))
                        {
                            ICodeData inputData = new ICodeData();

                            byte PwdID = HexStringConverter.StringToByte(SelectedICODESLIX_L_passwd.PwdID.Substring(0, SelectedICODESLIX_L_passwd.PwdID.Length - 1), MaskType.DecimalKeepZero);
                            byte[] Password = HexStringConverter.StringToByteArray(SelectedICODESLIX_L_passwd.Passwd.PadLeft(8, '0'), MaskType.DecimalKeepZero);

                            //XOR of Random Number and Password
                            byte[] curXPwdArr = SLIX_L_GetRandomNumberBytArr.Concat(SLIX_L_GetRandomNumberBytArr).ToArray();
                            byte[] passwdArr = ByteArray.XOR(Password, curXPwdArr);

                            // The same SLI-L rule as enable privacy applies: the XPwd entry is
                            // null for that card family.
                            if (StaticViewModel.GetCardFamilyLabel(m_provider.SelectedUid) == "ICODE SLI-L")
                            {
                                passwdArr = null;
                            }  

                            inputData.ArgumentMap.Add("XPwd", new List<object> { passwdArr, typeof(byte[]) });

                            m_provider.ExecuteICodeCommand("SLIX_L_Destroy", inputData);
                        } 
                        else
                        {
                            MessageBox.Show("Generate random number before Password Protect command", "SLIX_L_SecuritySettings", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("SLIX-L: Error in Destroy operation. Contact application team.", "ICodeCommand SLIX-L", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                return;
            }));

        }     

        /// <summary>
        /// Runs on the UI thread through the reset subscription; clearing the hex random number
        /// makes every gated command prompt for a new random number.
        /// </summary>
        private void ClearAll(object arg)
        {
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
                        
            SLIX_L_GetRandomNumber = null;
            PwdChkEAS = false;
            PwdChkAFI = false;

            // A fresh collection discards any edits to the passwords, restores the three defaults
            // and selects the first row.
            ICODESLIX_L_Passwd = new System.Collections.ObjectModel.ObservableCollection<SLIXCardPassword>();
            ICODESLIX_L_Passwd.Add(new SLIXCardPassword("04h", "Privacy", "0F0F0F0F"));
            ICODESLIX_L_Passwd.Add(new SLIXCardPassword("08h", "Destroy SLIX-L", "0F0F0F0F"));
            ICODESLIX_L_Passwd.Add(new SLIXCardPassword("10h", "EAS/AFI", "00000000"));
            SelectedICODESLIX_L_passwd = ICODESLIX_L_Passwd.First();    
        }

        #endregion

        #region IModel Implementation

        /// <summary>
        /// Execute, Serialize and Deserialize have empty bodies, so nothing in this model is run or
        /// persisted through them.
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
        #endregion

        /// <summary>
        /// Sends SetConfig with an ID and a value and does not read the result; any exception
        /// passes to the caller, where password protect's handler catches it.
        /// </summary>
        private void SetConfig_Command(int ConfigId, int ConfigVal)
        {
            ICodeData inputData = new ICodeData();
            inputData.ArgumentMap.Add("ConfigId", new List<object> { ConfigId, typeof(int) });
            inputData.ArgumentMap.Add("ConfigVal", new List<object> { ConfigVal, typeof(int) });                        
            m_provider.ExecuteICodeCommand("SetConfig", inputData);
        }

        /// <summary>
        /// Sends only ConfigId and returns the first element of the result's ConfigVal entry; a
        /// value that is not a boxed int makes the cast throw.
        /// </summary>
        private int GetConfig_Command(int ConfigId, int ConfigVal) 
        {
            ICodeData inputData = new ICodeData();
            inputData.ArgumentMap.Add("ConfigId", new List<object> { ConfigId, typeof(int) });

            ICodeData result = m_provider.ExecuteICodeCommand("GetConfig", inputData);
            int configDataVal = (int)result.ArgumentMap["ConfigVal"][0];

            return configDataVal;            
        }
    }
}
