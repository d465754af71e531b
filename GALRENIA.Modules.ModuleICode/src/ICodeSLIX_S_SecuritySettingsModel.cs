/*
 * Drives the security commands of an ICODE SLI(X)-S card from a WPF screen: bindable properties
 * hold the password table, page selections and last random number, and lazily built RelayCommands
 * run the card commands. Each Execute method queues its work on the Dispatcher, packs an ICodeData
 * argument map from the current selections, and passes it by command name to the IProvider
 * resolved as "ICodeProvider". GetRandomNumber must run first. Its stored bytes are mixed into the
 * password for SetPassword, EnablePrivacy and Destroy, and several commands refuse to run while
 * its display string is empty. An RfResetEvent runs ClearAll, which drops that random number and
 * restores the default password table and selections.
 */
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
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// View model behind the SLI(X)-S security settings screen; the base constructor receives the
    /// display title and the container.
    /// </summary>
    public class ICodeSLIX_S_SecuritySettingsModel : BaseModel, IICodeSLIX_S_SecuritySettingsModel
    {
        /// <summary>
        /// Runs every card command by its string name; resolved once in the constructor and shared
        /// by all commands.
        /// </summary>
        [NonSerialized] private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private const string FAIL_MSG = "Result: FAIL";
        private const string PASS_MSG = "Result: PASS";
        private RelayCommand m_SLIX_S_GetRandomNumberCommand;
        private RelayCommand m_SLIX_S_SetPasswordCommand;
        private RelayCommand m_SLIX_S_WritePasswordCommand;
        private RelayCommand m_SLIX_S_LockPasswordCommand;
        private RelayCommand m_SLIX_S_ProtectPageCommand;
        private RelayCommand m_SLIX_S_LockPageProtectionCommand;
        private RelayCommand m_SLIX_S_PasswordProtectCommand;
        private RelayCommand m_SLIX_S_EnablePrivacyCommand;
        private RelayCommand m_SLIX_S_DestroyCommand;
        private RelayCommand m_SLIX_S_64BitProtectionCommand;
        /// <summary>
        /// Password table rows: PwdID is hex with a trailing 'h' that the commands strip, and
        /// Passwd is up to eight hex digits, that is four bytes.
        /// </summary>
        private ObservableCollection<SLIX_S_CardPassword> m_SLIX_S_Passwd;
        /// <summary>
        /// Page pointers offered for Protect Page, filled in the constructor with "00" through
        /// "09".
        /// </summary>
        private ObservableCollection<string> m_pointerAddrList;
        /// <summary>
        /// Protection status values offered for Protect Page; the chosen string is parsed as hex
        /// when the command runs.
        /// </summary>
        private ObservableCollection<string> m_protectpageValue;
        private SLIX_S_CardPassword m_SelectedICODESLIX_S_Passwd;
        private string m_SelStatustxt;
        private SolidColorBrush m_SelStatustxtcolor;
        private string m_selUIDtxt;
        private string m_selProtectpageptr;
        private string m_selProtectpageValue;
        private string m_SLIX_S_GetRandomNumber;
        /// <summary>
        /// Raw bytes of the last random number, used as the mask for SetPassword, EnablePrivacy and
        /// Destroy.
        /// </summary>
        private byte[] m_SLIX_S_GetRandomNumberBytArr;
        /// <summary>
        /// Set by the AFI check box; when true, Password Protect first sends a SetConfig call and
        /// then the protect command.
        /// </summary>
        private bool m_PwdChkAFI;
        /// <summary>
        /// Set by the EAS check box; when true, Password Protect sends the protect command without
        /// a SetConfig call.
        /// </summary>
        private bool m_PwdChkEAS;

        public ICodeSLIX_S_SecuritySettingsModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE SLI(X)-S Security Settings", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>("ICodeProvider");
            // ThreadOption.UIThread runs ClearAll on the UI thread. Passing true keeps a strong
            // reference in the event aggregator, so the model stays subscribed for as long as the
            // aggregator lives.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_SLIX_S_Passwd = new ObservableCollection<SLIX_S_CardPassword>();
            // Default rows; ClearAll rebuilds exactly the same five, so any change here must be
            // repeated there.
            m_SLIX_S_Passwd.Add(new SLIX_S_CardPassword("01h", "Read", "00000000"));
            m_SLIX_S_Passwd.Add(new SLIX_S_CardPassword("02h", "Write", "00000000"));
            m_SLIX_S_Passwd.Add(new SLIX_S_CardPassword("04h", "Privacy", "0F0F0F0F"));
            m_SLIX_S_Passwd.Add(new SLIX_S_CardPassword("08h", "Destroy SLIX-S", "0F0F0F0F"));
            m_SLIX_S_Passwd.Add(new SLIX_S_CardPassword("10h", "EAS/AFI", "00000000"));
            // Starts on the first row, password ID "01h".
            m_SelectedICODESLIX_S_Passwd = m_SLIX_S_Passwd.First();

            m_pointerAddrList = new ObservableCollection<string>();
            // The X2 format pads each value to two uppercase hex digits, giving ten entries from
            // "00" to "09".
            for (var ptr = 0x00; ptr <= 0x9; ptr++)
            {
                string result = String.Format("{0:X2}", ptr);
                m_pointerAddrList.Add(result);
            }
            // Selections begin at the first entry of each list, the same values ClearAll restores.
            m_selProtectpageptr = m_pointerAddrList.First();
            m_protectpageValue = new ObservableCollection<string>();
            m_protectpageValue.Add("0x00");
            m_protectpageValue.Add("0x01");
            m_protectpageValue.Add("0x10");
            m_protectpageValue.Add("0x11");
            m_selProtectpageValue = m_protectpageValue.First();

            // The status text is set only when the provider has no UID selected as an empty
            // string. Otherwise, and also for a null UID, the status, color and UID fields stay
            // null until ClearAll runs.
            if (m_provider.SelectedUid == "")
            {
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = string.Empty;
            }
        }

        /// <summary>
        /// Hex text of the last random number. Whether it is empty is what the password commands
        /// check before they run, so setting it to null or empty blocks them again.
        /// </summary>
        public string SLIX_S_GetRandomNumber
        {
            get { return m_SLIX_S_GetRandomNumber; }
            set
            {
                m_SLIX_S_GetRandomNumber = value;
                Notify("SLIX_S_GetRandomNumber");
            }
        }

        /// <summary>
        /// The setter raises no change notification, so these bytes serve only as command input.
        /// </summary>
        public byte[] SLIX_S_GetRandomNumberBytArr
        {
            get { return m_SLIX_S_GetRandomNumberBytArr; }
            set
            {
                m_SLIX_S_GetRandomNumberBytArr = value;
            }
        }

        public ObservableCollection<SLIX_S_CardPassword> ICODESLIX_S_Passwd
        {
            get { return m_SLIX_S_Passwd; }
            set
            {
                m_SLIX_S_Passwd = value;
                Notify("ICODESLIX_S_Passwd");
            }
        }
        public ObservableCollection<string> PointerAddrList
        {
            get { return m_pointerAddrList; }
            set
            {
                m_pointerAddrList = value;
                Notify("PointerAddrList");
            }
        }
        public ObservableCollection<string> ProtectpageValue
        {
            get { return m_protectpageValue; }
            set
            {
                m_protectpageValue = value;
                Notify("ProtectpageValue");
            }
        }
        public SLIX_S_CardPassword SelectedICODESLIX_S_passwd
        {
            get { return m_SelectedICODESLIX_S_Passwd; }
            set
            {
                m_SelectedICODESLIX_S_Passwd = value;
                Notify("SelectedICODESLIX_S_passwd");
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

        public string SelProtectpageptr
        {
            get { return m_selProtectpageptr; }
            set
            {
                m_selProtectpageptr = value;
                Notify("SelProtectpageptr");
            }
        }

        public string SelProtectpageValue
        {
            get { return m_selProtectpageValue; }
            set
            {
                m_selProtectpageValue = value;
                Notify("SelProtectpageValue");
            }
        }
        /// <summary>
        /// Each command is created on the first get and then cached. All ten share
        /// CanExecuteCommand, so they are enabled or disabled together.
        /// </summary>
        public ICommand Cmd_SLIX_S_GetRandomNumberCommand
        {
            get { return m_SLIX_S_GetRandomNumberCommand ?? (m_SLIX_S_GetRandomNumberCommand = new RelayCommand(ExecuteSLIX_S_GetRandomNumberCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX_S_SetPasswordCommand
        {
            get { return m_SLIX_S_SetPasswordCommand ?? (m_SLIX_S_SetPasswordCommand = new RelayCommand(ExecuteSLIX_S_SetPasswordCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX_S_WritePasswordCommand
        {
            get { return m_SLIX_S_WritePasswordCommand ?? (m_SLIX_S_WritePasswordCommand = new RelayCommand(ExecuteSLIX_S_WritePasswordCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX_S_LockPasswordCommand
        {
            get { return m_SLIX_S_LockPasswordCommand ?? (m_SLIX_S_LockPasswordCommand = new RelayCommand(ExecuteSLIX_S_LockPasswordCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX_S_ProtectPageCommand
        {
            get { return m_SLIX_S_ProtectPageCommand ?? (m_SLIX_S_ProtectPageCommand = new RelayCommand(ExecuteSLIX_S_ProtectPageCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX_S_LockPageProtectionCommand
        {
            get { return m_SLIX_S_LockPageProtectionCommand ?? (m_SLIX_S_LockPageProtectionCommand = new RelayCommand(ExecuteSLIX_S_LockPageProtectionCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX_S_PasswordProtectCommand
        {
            get { return m_SLIX_S_PasswordProtectCommand ?? (m_SLIX_S_PasswordProtectCommand = new RelayCommand(ExecuteSLIX_S_PasswordProtectCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX_S_EnablePrivacyCommand
        {
            get { return m_SLIX_S_EnablePrivacyCommand ?? (m_SLIX_S_EnablePrivacyCommand = new RelayCommand(ExecuteSLIX_S_EnablePrivacyCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX_S_DestroyCommand
        {
            get { return m_SLIX_S_DestroyCommand ?? (m_SLIX_S_DestroyCommand = new RelayCommand(ExecuteSLIX_S_DestroyCommand, CanExecuteCommand)); }
        }
        /// <summary>
        /// The binding must use this exact property name, including the "m_" part.
        /// </summary>
        public ICommand Cmd_m_SLIX_S_64BitProtectionCommand
        {
            get { return m_SLIX_S_64BitProtectionCommand ?? (m_SLIX_S_64BitProtectionCommand = new RelayCommand(ExecuteSLIX_S_64BitProtectionCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Ignores the command parameter and leaves the decision to the provider for every command
        /// in this class.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteICodeCommand();
        }

        /// <summary>
        /// Runs asynchronously at Normal priority. If the status is not Success or the first Data
        /// item is null, the previous random number and its text stay as they were.
        /// </summary>
        private void ExecuteSLIX_S_GetRandomNumberCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                   new ThreadStart(() =>
                                   {
                                       var data = new ICodeData();
                                       ICodeData resulticodedata = m_provider.ExecuteICodeCommand("SLIX_S_GetRandomNumber", data);
                                       if (resulticodedata.Status == Status.Success)
                                       {
                                           if (resulticodedata.ArgumentMap["Data"][0] != null)
                                           {
                                               // Clone gives the model its own copy of the returned
                                               // bytes, so a later change to the provider's array
                                               // cannot alter the stored mask.
                                               byte[] Data = (byte[])(resulticodedata.ArgumentMap["Data"][0] as byte[]).Clone();
                                               SLIX_S_GetRandomNumberBytArr = Data;
                                               // Setting the text last makes the gated commands
                                               // usable only after the byte array is already in
                                               // place.
                                               SLIX_S_GetRandomNumber=HexStringConverter.ByteArrayToString2(Data, MaskType.uid);
                                           }
                                       }
                                   }));
        }
        /// <summary>
        /// Sends the selected password masked with the random number; without a random number it
        /// shows a warning and sends nothing.
        /// </summary>
        private void ExecuteSLIX_S_SetPasswordCommand(object arg)
        {
             Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,new ThreadStart(() =>
                                       {
                                           if (!string.IsNullOrEmpty(SLIX_S_GetRandomNumber))
                                           {                                               
                                               var data = new ICodeData();
                                               // Removes the trailing 'h' before parsing, so "04h"
                                               // becomes "04" and then byte 0x04.
                                               byte PwdID = HexStringConverter.StringToByte(SelectedICODESLIX_S_passwd.PwdID.Substring(0, SelectedICODESLIX_S_passwd.PwdID.Length - 1), MaskType.Hex);
                                               // Left padding keeps the password at eight hex
                                               // digits, so "F0F" becomes "00000F0F", four bytes.
                                               byte[] PwdData = HexStringConverter.StringToByteArray(SelectedICODESLIX_S_passwd.Passwd.PadLeft(8, '0'), MaskType.Hex);
                                               byte[] randomnumer = SLIX_S_GetRandomNumberBytArr;
                                               // The random number is repeated to cover the
                                               // password. For example, 12 34 becomes 12 34 12 34
                                               // before it is passed to HelperFunctions.Array.XOR
                                               // with the four password bytes.
                                               var randomnum = randomnumer.Concat(randomnumer).ToArray();
                                               byte[] XData = HelperFunctions.Array.XOR(PwdData, randomnum);
                                               // Each argument is a list holding the value followed
                                               // by its Type, the shape every command here gives
                                               // the provider.
                                               data.ArgumentMap.Add("PwdId", new List<object> { PwdID, typeof(byte) });
                                               data.ArgumentMap.Add("PwdData", new List<object> { XData, typeof(byte[]) });
                                               m_provider.ExecuteICodeCommand("SLIX_S_SetPassword", data);
                                           }
                                           else
                                           {
                                               MessageBox.Show("Generate random number before Set Password command", "SLIXSecuritySettings", MessageBoxButton.OK, MessageBoxImage.Warning);
                                           }

                                       }));

        }
        /// <summary>
        /// Unlike SetPassword, this sends the password bytes without the random-number mask, though
        /// it still requires a random number to have been fetched.
        /// </summary>
        private void ExecuteSLIX_S_WritePasswordCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,new ThreadStart(() =>
                                       {
                                           if (!string.IsNullOrEmpty(SLIX_S_GetRandomNumber))
                                           {      
                                               var data = new ICodeData();
                                               byte PwdID = HexStringConverter.StringToByte(SelectedICODESLIX_S_passwd.PwdID.Substring(0, SelectedICODESLIX_S_passwd.PwdID.Length - 1), MaskType.Hex);
                                               byte[] PwdData = HexStringConverter.StringToByteArray(SelectedICODESLIX_S_passwd.Passwd.PadLeft(8, '0'), MaskType.Hex);
                                               data.ArgumentMap.Add("PwdId", new List<object> { PwdID, typeof(byte) });
                                               data.ArgumentMap.Add("PwdData", new List<object> { PwdData, typeof(byte[]) });
                                               m_provider.ExecuteICodeCommand("SLIX_S_WritePassword", data);
                                           }
                                           else
                                           {
                                               MessageBox.Show("Generate random number before Write Password command", "SLIX_SSecuritySettings", MessageBoxButton.OK, MessageBoxImage.Warning);
                                           }

                                       }));

        }
        /// <summary>
        /// Sends only the password ID of the selected row and has no random-number check.
        /// </summary>
        private void ExecuteSLIX_S_LockPasswordCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,new ThreadStart(() =>
                                      {
                                          var data = new ICodeData();
                                          byte PwdID = HexStringConverter.StringToByte(SelectedICODESLIX_S_passwd.PwdID.Substring(0, SelectedICODESLIX_S_passwd.PwdID.Length - 1), MaskType.Hex);
                                          data.ArgumentMap.Add("PwdId", new List<object> { PwdID, typeof(byte) });
                                          m_provider.ExecuteICodeCommand("SLIX_S_LockPassword", data);
                                      }));
        }
        /// <summary>
        /// Parses the selected pointer, for example "05" to 0x05, and the selected status string,
        /// then sends both with no random-number check.
        /// </summary>
        private void ExecuteSLIX_S_ProtectPageCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,new ThreadStart(() =>
                                      {
                                          var data = new ICodeData();
                                          byte PageNo = HexStringConverter.StringToByte(SelProtectpageptr, MaskType.Hex);
                                          byte pStatus = HexStringConverter.StringToByte(SelProtectpageValue, MaskType.Hex);
                                          data.ArgumentMap.Add("PageNo", new List<object> { PageNo, typeof(byte) });
                                          data.ArgumentMap.Add("PStatus", new List<object> { pStatus, typeof(byte) });
                                          m_provider.ExecuteICodeCommand("SLIX_S_ProtectPage", data);
                                      }));
        }
        /// <summary>
        /// The page number is fixed at 0, so the Protect Page pointer selection has no effect here.
        /// </summary>
        private void ExecuteSLIX_S_LockPageProtectionCommand(object arg)
        {
             Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,new ThreadStart(() =>
                                       {
                                           if (!string.IsNullOrEmpty(SLIX_S_GetRandomNumber))
                                           {                                               
                                               var data = new ICodeData();
                                               byte PageNo = 0;
                                               data.ArgumentMap.Add("PageNo", new List<object> { PageNo, typeof(byte) });
                                               m_provider.ExecuteICodeCommand("SLIX_S_LockPageProtection", data);
                                           }
                                           else
                                           {
                                               MessageBox.Show("Execute Set Password before LockPageProtection command", "SLIX_S_SecuritySettings", MessageBoxButton.OK, MessageBoxImage.Warning);
                                           }

                                       }));

        }
        /// <summary>
        /// Sends an empty argument map and has no random-number check.
        /// </summary>
        private void ExecuteSLIX_S_64BitProtectionCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,new ThreadStart(() =>
            {
                var data = new ICodeData();
                m_provider.ExecuteICodeCommand("SLIX_S_64BitProtection", data);
            }));
        }
        /// <summary>
        /// With both boxes checked, the command is sent twice, EAS first and then AFI after the
        /// SetConfig call. With neither checked, nothing is sent.
        /// </summary>
        private void ExecuteSLIX_S_PasswordProtectCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,new ThreadStart(() =>
                                       {
                                           if (!string.IsNullOrEmpty(SLIX_S_GetRandomNumber))
                                           {                                               
                                               var data = new ICodeData();
                                               if (PwdChkEAS)
                                                   m_provider.ExecuteICodeCommand("SLIX_S_PasswordProtect", data);
                                               if (PwdChkAFI)
                                               {
                                                   // Config ID 0x00 is set to 98 just before the AFI
                                                   // variant of the command; the same empty data object
                                                   // is reused for both sends.
                                                   SetConfig_Command(0x00, 98);
                                                   m_provider.ExecuteICodeCommand("SLIX_S_PasswordProtect", data);
                                               }
                                           }
                                           else
                                           {
                                               MessageBox.Show("Generate random number before Password Protect command", "SLIX_S_SecuritySettings", MessageBoxButton.OK, MessageBoxImage.Warning);
                                           }

                                       }));

        }
        /// <summary>
        /// Masks the selected password the same way SetPassword does. Without a random number it
        /// returns without sending anything or showing a warning.
        /// </summary>
        private void ExecuteSLIX_S_EnablePrivacyCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,new ThreadStart(() =>
                                      {
                                          if (!string.IsNullOrEmpty(SLIX_S_GetRandomNumber))
                                          {
                                              byte[] PwdData = HexStringConverter.StringToByteArray(SelectedICODESLIX_S_passwd.Passwd.PadLeft(8, '0'), MaskType.Hex);
                                              var randomnum = SLIX_S_GetRandomNumberBytArr.Concat(SLIX_S_GetRandomNumberBytArr).ToArray();
                                              byte[] XPwd = HelperFunctions.Array.XOR(PwdData, randomnum);                                              
                                              var data = new ICodeData();
                                              // For a card whose family label is exactly "ICODE
                                              // SLI-S", a null value goes under "XPwd" in place of
                                              // the masked password. The mask is still computed
                                              // first, so the stored random bytes must be present.
                                              if (StaticViewModel.GetCardFamilyLabel(m_provider.SelectedUid) == "ICODE SLI-S")
                                                  XPwd = null;
                                              data.ArgumentMap.Add("XPwd", new List<object> { XPwd, typeof(byte[]) });
                                              m_provider.ExecuteICodeCommand("SLIX_S_EnablePrivacy", data);
                                          }


                                      }));


        }
        /// <summary>
        /// An irreversible command, guarded twice: first by the random-number check, then by a
        /// Yes/No prompt. Only Yes sends the command.
        /// </summary>
        private void ExecuteSLIX_S_DestroyCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,new ThreadStart(() =>
                                      {
                                          if (string.IsNullOrEmpty(SLIX_S_GetRandomNumber))
                                          {
                                              MessageBox.Show("Generate random number before Destroy command", "SLIX_S Security Settings", MessageBoxButton.OK, MessageBoxImage.Warning);
                                              return;
                                          }
                                          string msg = "Command is irreversible, are you sure you want to destroy this Card?";
                                          const string caption = "SLIX_S Security Settings";
                                          MessageBoxResult result = MessageBoxResult.No;
                                          result = MessageBox.Show(msg, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                                          if (result == MessageBoxResult.Yes)
                                          {                                             
                                              HexStringConverter.StringToByte(SelectedICODESLIX_S_passwd.PwdID.Substring(0, SelectedICODESLIX_S_passwd.PwdID.Length - 1), MaskType.Hex);
                                              // Uses the password of whichever row is selected. In
                                              // the default table, the "Destroy SLIX-S" row is ID
                                              // "08h".
                                              byte[] PwdData = HexStringConverter.StringToByteArray(SelectedICODESLIX_S_passwd.Passwd.PadLeft(8, '0'), MaskType.Hex);
                                              // The check at the start of this method ensures Get
                                              // Random Number has run since the last reset.
                                              var randomnum = SLIX_S_GetRandomNumberBytArr.Concat(SLIX_S_GetRandomNumberBytArr).ToArray();
                                              byte[] XPwd = HelperFunctions.Array.XOR(PwdData, randomnum);
                                              var data = new ICodeData();
                                              // Same family-label rule as EnablePrivacy: a card
                                              // labeled "ICODE SLI-S" gets a null XPwd.
                                              if (StaticViewModel.GetCardFamilyLabel(m_provider.SelectedUid) == "ICODE SLI-S")
                                                  XPwd = null;

                                              data.ArgumentMap.Add("XPwd", new List<object> { XPwd, typeof(byte[]) });
                                              m_provider.ExecuteICodeCommand("SLIX_S_Destroy", data);
                                          }
                                      }));



        }
        /// <summary>
        /// Handler for RfResetEvent; it returns every selection and the cached random number to its
        /// starting state.
        /// </summary>
        private void ClearAll(object arg)
        {
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
            // Clearing the display string makes the password commands demand a new random number.
            // The byte array is cleared as well.
            SLIX_S_GetRandomNumber = null;
            SLIX_S_GetRandomNumberBytArr = null;
            // Both protect check boxes are cleared so that a later Password Protect sends nothing
            // until one is checked again.
            PwdChkEAS = false;
            PwdChkAFI = false;

            //SLIX_S Password
            ICODESLIX_S_Passwd = new ObservableCollection<SLIX_S_CardPassword>();
            ICODESLIX_S_Passwd.Add(new SLIX_S_CardPassword("01h", "Read", "00000000"));
            ICODESLIX_S_Passwd.Add(new SLIX_S_CardPassword("02h", "Write", "00000000"));
            ICODESLIX_S_Passwd.Add(new SLIX_S_CardPassword("04h", "Privacy", "0F0F0F0F"));
            ICODESLIX_S_Passwd.Add(new SLIX_S_CardPassword("08h", "Destroy SLIX-S", "0F0F0F0F"));
            ICODESLIX_S_Passwd.Add(new SLIX_S_CardPassword("10h", "EAS/AFI", "00000000"));
            SelectedICODESLIX_S_passwd = ICODESLIX_S_Passwd.First();
            // The pointer and value lists are kept; only their selections go back to the first
            // entries.
            SelProtectpageptr = PointerAddrList.First();
            SelProtectpageValue = ProtectpageValue.First();
        }

        /// <summary>
        /// Does nothing for this model; all work happens through the commands.
        /// </summary>
        public override void Execute()
        {
        }
        /// <summary>
        /// Writes nothing, so none of this model's state is saved to the stream.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// Reads nothing; the model keeps whatever state it had.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// Sends both values boxed as int with typeof(int). The provider's result is not examined.
        /// </summary>
        private void SetConfig_Command(int ConfigId, int ConfigVal)
        {
            var data = new ICodeData();
            data.ArgumentMap.Add("ConfigId", new List<object> { ConfigId, typeof(int) });
            data.ArgumentMap.Add("ConfigVal", new List<object> { ConfigVal, typeof(int) });
            m_provider.ExecuteICodeCommand("SetConfig", data);
        }
        /// <summary>
        /// Sends only ConfigId and reads the first "ConfigVal" item from the result. The cast
        /// throws InvalidCastException if that item is not a boxed int.
        /// </summary>
        private int GetConfig_Command(int ConfigId, int ConfigVal)
        {
            var data = new ICodeData();
            data.ArgumentMap.Add("ConfigId", new List<object> { ConfigId, typeof(int) });
            var resulticodedata = m_provider.ExecuteICodeCommand("GetConfig", data);
            int tempConfigVal = (int)resulticodedata.ArgumentMap["ConfigVal"][0];
            return tempConfigVal;
        }
    }
}
