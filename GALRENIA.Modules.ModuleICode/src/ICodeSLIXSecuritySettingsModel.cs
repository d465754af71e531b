/*
 * A WPF view model for ICODE SLIX password operations that sends named commands to the provider
 * resolved as "ICodeProvider". The user first runs the random-number command, which keeps the
 * returned bytes both raw and as spaced text. The set, write, lock and protect commands refuse to
 * run until that text is non-empty, and set-password XORs the padded password with the random
 * bytes repeated twice. Each command body is queued on the dispatcher and turns any exception into
 * a message box and a log entry. A reset event rebuilds the single default password row and clears
 * the random number, checkboxes and selection status.
 */
namespace GALRENIA.Modules.ModuleICode
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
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
    using GALRENIA.Log;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Modules.ModuleICode.Core;
    using GALRENIA.Modules.ModuleISOlayers.Core;
    using GALRENIA.Resources;

    /// <summary>
    /// Bound state is exposed through properties that raise Notify. The five commands share one
    /// can-execute check and read SelectedICODESLIXpasswd inside their queued bodies, so they act
    /// on whichever row is selected when that work actually runs.
    /// </summary>
    public class ICodeSLIXSecuritySettingsModel : BaseModel, IICodeSLIXSecuritySettingsModel
    {
        /// <summary>
        /// Resolved once in the constructor; every command, and the can-execute check, goes through
        /// this one instance.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private RelayCommand m_SLIX_GetRandomNumberCommand;
        private RelayCommand m_SLIX_SetPasswordCommand;
        private RelayCommand m_SLIX_WritePasswordCommand;
        private RelayCommand m_SLIX_LockPasswordCommand;
        private RelayCommand m_SLIX_PasswordProtectCommand;

        private ObservableCollection<SLIXCardPassword> m_SLIX_Passwd;
        private SLIXCardPassword m_SelectedICODESLIXPasswd;
        private string m_SelStatustxt;
        private SolidColorBrush m_SelStatustxtcolor; 
        private string m_selUIDtxt;
        private string m_SLIX_GetRandomNumber;
        /// <summary>
        /// Raw bytes of the last random number, used as the XOR mask. The guards in the other
        /// commands test the text field above, not this array.
        /// </summary>
        private Byte[] m_SLIX_GetRandomNumber1;
        private bool m_PwdChkAFI;
        private bool m_PwdChkEAS;

        public ICodeSLIXSecuritySettingsModel(IUnityContainer container, IEventAggregator eventAggregator) : base("ICODE SLIX Security Settings", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Resolved by name, so the model depends on a registration under exactly
            // "ICodeProvider"; a failed resolution throws out of the constructor.
            m_provider = m_container.Resolve<IProvider>("ICodeProvider");
            // With Prism's Subscribe, passing true keeps a strong reference to this model, so
            // ClearAll runs on the UI thread for every RF reset for as long as the event lives.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);

            m_SLIX_Passwd = new ObservableCollection<SLIXCardPassword>();
            // Same default row that ClearAll rebuilds; keep both in step if it changes.
            m_SLIX_Passwd.Add(new SLIXCardPassword("10h", "EAS/AFI", "00000000"));
            m_SelectedICODESLIXPasswd = m_SLIX_Passwd.First();

            // Only an exactly empty UID sets the status fields here; when the provider already has
            // a UID they stay null until the first reset.
            if (m_provider.SelectedUid == "")
            {
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = string.Empty;
            }
        }

        public String SLIX_GetRandomNumber
        {
            get
            {
                return m_SLIX_GetRandomNumber;
            }
            set
            {
                m_SLIX_GetRandomNumber = value;
                Notify("SLIX_GetRandomNumber");
            }
        }

        /// <summary>
        /// Raises no change notification; only the random-number command sets it, and nothing binds
        /// to it for display.
        /// </summary>
        public Byte[] SLIX_GetRandomNumber1
        {
            get
            {
                return m_SLIX_GetRandomNumber1;                
            }
            set
            {
                m_SLIX_GetRandomNumber1 = value;
            }
        }

        /// <summary>
        /// The setter is used by ClearAll to swap in a new collection, and the notification lets
        /// bound lists pick up the replacement.
        /// </summary>
        public ObservableCollection<SLIXCardPassword> ICODESLIXPasswd
        { 
            get
            {
                return m_SLIX_Passwd;
            }
            set
            {
                m_SLIX_Passwd = value;
                Notify("ICODESLIXPasswd"); 
            }
        }

        public SLIXCardPassword SelectedICODESLIXpasswd
        {
            get
            {
                return m_SelectedICODESLIXPasswd;
            }
            set
            {
                m_SelectedICODESLIXPasswd = value;
                Notify("SelectedICODESLIXpasswd");
            }
        }

        public String SelStatustxt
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

        public String SelUIDtxt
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

        public Boolean PwdChkAFI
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

        public Boolean PwdChkEAS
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

        public ICommand Cmd_SLIX_GetRandomNumberCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command; all
                // five commands share CanExecuteCommand.
                return m_SLIX_GetRandomNumberCommand ??
                       (m_SLIX_GetRandomNumberCommand =
                        new RelayCommand(ExecuteSLIX_GetRandomNumberCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_SetPasswordCommand
        {
            get
            {
                return m_SLIX_SetPasswordCommand ??
                        (m_SLIX_SetPasswordCommand =
                        new RelayCommand(ExecuteSLIX_SetPasswordCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_WritePasswordCommand
        {
            get
            {
                return m_SLIX_WritePasswordCommand ??
                        (m_SLIX_WritePasswordCommand =
                        new RelayCommand(ExecuteSLIX_WritePasswordCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_LockPasswordCommand
        {
            get
            {
                return m_SLIX_LockPasswordCommand ??
                        (m_SLIX_LockPasswordCommand =
                        new RelayCommand(ExecuteSLIX_LockPasswordCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_SLIX_PasswordProtectCommand
        {
            get
            {
                return m_SLIX_PasswordProtectCommand ??
                        (m_SLIX_PasswordProtectCommand =
                        new RelayCommand(ExecuteSLIX_PasswordProtectCommand, CanExecuteCommand));
            }
        }

        #region Private Methods

        /// <summary>
        /// Empty body; the call in the set-password command changes nothing.
        /// </summary>
        void DataGridBackgroundColorTransparent()
        {
        }

        /// <summary>
        /// Defers entirely to the provider, so all five buttons enable and disable together.
        /// </summary>
        bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteICodeCommand();
        }

        void ExecuteSLIX_GetRandomNumberCommand(object arg)
        {
            // BeginInvoke returns at once and the body runs later on the dispatcher, so the caller
            // never sees errors; they surface only through the catch below.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                try
                {
                    var data = new ICodeData();
                    var retData = m_provider.ExecuteICodeCommand("SLIX_GetRandomNumber", data);

                    // The && short-circuits, so Data is read only on success; a failed status or a
                    // null first element leaves the previous random number in place.
                    if (retData.Status == Status.Success && retData.ArgumentMap["Data"][0] != null)
                    {
                        // Clone gives the model its own copy of the array rather than sharing the
                        // reference held in the provider's result.
                        var clone = ((byte[])((byte[])retData.ArgumentMap["Data"][0]).Clone());
                        SLIX_GetRandomNumber1 = clone;
                        // The text form is shown in the UI and is the value the other four
                        // commands check before running.
                        SLIX_GetRandomNumber = clone.ByteArrayToString2(MaskType.Space);
                    }
                }
                catch (Exception exp)
                {
                    // Any exception from the provider or the conversions ends here; it is shown
                    // and logged but not rethrown.
                    MessageBox.Show(string.Format("Exception Message : {0}", exp.Message), StaticViewModel.GetExecutingMethodName(exp),
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                    SingletonLogger.Instance.Error(String.Format("Exception Message: {0}: {1}",
                                                                 StaticViewModel.GetExecutingMethodName(exp),
                                                                 exp.Message));
                }
            }));
        }

        void ExecuteSLIX_SetPasswordCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                try
                {
                    DataGridBackgroundColorTransparent();
                    // After ClearAll this text is null, so a fresh random number must be fetched
                    // before setting a password again.
                    if (!String.IsNullOrEmpty(SLIX_GetRandomNumber))
                    {
                        var data = new ICodeData();

                        // Drops the last character of the ID before converting it to one byte, so
                        // "10h" becomes "10".
                        var pwdId =
                            SelectedICODESLIXpasswd.PwdID.Substring(0, SelectedICODESLIXpasswd.PwdID.Length - (1))
                                                   .StringToByte(MaskType.Hash);
                        // PadLeft adds leading zeros up to eight characters, e.g. "1234" becomes
                        // "00001234"; longer strings are passed on unchanged.
                        var pwd = SelectedICODESLIXpasswd.Passwd.PadLeft(8, '0').StringToByteArray(MaskType.Hash);
                        // The random bytes are repeated to build the mask, e.g. 12 34 becomes 12
                        // 34 12 34.
                        var randNum = SLIX_GetRandomNumber1.Concat(SLIX_GetRandomNumber1).ToArray();

                        // Each password byte is XORed with the mask byte at the same position,
                        // e.g. 00 00 12 34 with mask 12 34 12 34 gives 12 34 00 00.
                        var encryptedPwd = HelperFunctions.Array.XOR(pwd, randNum);

                        // Each argument entry pairs the value with its type in a two-element list.
                        data.ArgumentMap.Add("PwdId", new List<Object> { pwdId, typeof(byte) });
                        data.ArgumentMap.Add("PwdData", new List<Object> { encryptedPwd, typeof(byte[]) });

                        // The returned status is not inspected, so a failed set-password shows no
                        // message here.
                        m_provider.ExecuteICodeCommand("SLIX_SetPassword", data);
                    }
                    else
                    {
                        MessageBox.Show(String.Format("Generate random number before Set Password command"),
                                        "SLIXSecuritySettings", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                catch (Exception exp)
                {
                    MessageBox.Show(string.Format("Exception Message : {0}", exp.Message), StaticViewModel.GetExecutingMethodName(exp),
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                    SingletonLogger.Instance.Error(String.Format("Exception Message: {0}: {1}",
                                                                 StaticViewModel.GetExecutingMethodName(exp),
                                                                 exp.Message));
                }
            }));
        }

        void ExecuteSLIX_WritePasswordCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                try
                {
                    // Only the presence of a random number is checked; its bytes are not used by
                    // this command.
                    if (!String.IsNullOrEmpty(SLIX_GetRandomNumber))
                    {
                        var data = new ICodeData();

                        byte pwdID =
                            SelectedICODESLIXpasswd.PwdID.Substring(0, SelectedICODESLIXpasswd.PwdID.Length - (1))
                                .StringToByte(MaskType.Hash);
                        // The padded password is sent as converted, without the XOR step used by
                        // set-password.
                        byte[] pwd = SelectedICODESLIXpasswd.Passwd.PadLeft(8, '0').StringToByteArray(MaskType.Hash);

                        data.ArgumentMap.Add("PwdId", new List<Object> {pwdID, typeof (byte)});
                        data.ArgumentMap.Add("PwdData", new List<Object> {pwd, typeof (byte[])});

                        m_provider.ExecuteICodeCommand("SLIX_WritePassword", data);
                    }
                    else
                    {
                        MessageBox.Show(String.Format("Generate random number before Write Password command"),
                                        "SLIXSecuritySettings", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                catch (Exception exp)
                {
                    MessageBox.Show(string.Format("Exception Message : {0}", exp.Message), StaticViewModel.GetExecutingMethodName(exp),
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                    SingletonLogger.Instance.Error(String.Format("Exception Message: {0}: {1}",
                                                                 StaticViewModel.GetExecutingMethodName(exp),
                                                                 exp.Message));
                }
            }));
        }

        void ExecuteSLIX_LockPasswordCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                try
                {
                    // Lock sends only the ID byte derived from the selected row.
                    if (!String.IsNullOrEmpty(SLIX_GetRandomNumber))
                    {
                        var data = new ICodeData();

                        byte pwdID =
                            SelectedICODESLIXpasswd.PwdID.Substring(0, SelectedICODESLIXpasswd.PwdID.Length - (1))
                                .StringToByte(MaskType.Hash);

                        // Same ID derivation as set and write, so "10h" is sent as the byte parsed
                        // from "10".
                        data.ArgumentMap.Add("PwdId", new List<Object> {pwdID, typeof (byte)});

                        m_provider.ExecuteICodeCommand("SLIX_LockPassword", data);
                    }
                    else
                    {
                        MessageBox.Show(String.Format("Generate random number before Lock Password command"),
                                        "SLIXSecuritySettings", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                catch (Exception exp)
                {
                    MessageBox.Show(string.Format("Exception Message : {0}", exp.Message), StaticViewModel.GetExecutingMethodName(exp),
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                    SingletonLogger.Instance.Error(String.Format("Exception Message: {0}: {1}",
                                                                 StaticViewModel.GetExecutingMethodName(exp),
                                                                 exp.Message));
                }
            }));
        }

        void ExecuteSLIX_PasswordProtectCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                try
                {
                    // Both checkbox branches reuse the same empty ICodeData instance.
                    if (!String.IsNullOrEmpty(SLIX_GetRandomNumber))
                    {
                        var data = new ICodeData();

                        // Each checked feature causes a separate SLIX_PasswordProtect call with
                        // the same empty ICodeData. If both boxes are checked, the command is sent
                        // twice, EAS first, so it goes out before the AFI configuration is set.
                        if (PwdChkEAS == true)
                            m_provider.ExecuteICodeCommand("SLIX_PasswordProtect", data);

                        // On the AFI path, SetConfig runs first, and only when no UID is shown,
                        // before protect is sent.
                        if (PwdChkAFI == true)
                        {
                            // Passes config id 0x00 and value 0x62 unchanged to the helper below.
                            ChkUnaddressed_SetConfig_Command(0x00, 0x62);
                            m_provider.ExecuteICodeCommand("SLIX_PasswordProtect", data);
                        }
                    }
                    else
                    {
                        MessageBox.Show(String.Format("Generate random number before Password Protect command"),
                                        "SLIXSecuritySettings", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                catch (Exception exp)
                {
                    MessageBox.Show(string.Format("Exception Message : {0}", exp.Message), StaticViewModel.GetExecutingMethodName(exp),
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                    SingletonLogger.Instance.Error(String.Format("Exception Message: {0}: {1}",
                                                                 StaticViewModel.GetExecutingMethodName(exp),
                                                                 exp.Message));
                }
            }));
        }        

        void ChkUnaddressed_SetConfig_Command(int ConfigId, int ConfigVal)
        {
            // Compares with "" exactly, so a null SelUIDtxt (the constructor path where the
            // provider already had a UID) skips SetConfig as well.
            if (SelUIDtxt == "")
            {
                var data = new ICodeData();

                data.ArgumentMap.Add("ConfigId", new List<Object> { ConfigId, typeof(int) });
                data.ArgumentMap.Add("ConfigVal", new List<Object> { ConfigVal, typeof(int) });

                // Like the other calls, the result is ignored; failures show only if the provider
                // throws.
                m_provider.ExecuteICodeCommand("SetConfig", data);
            }
        }

        /// <summary>
        /// Handler for RfResetEvent; the argument is ignored. It returns the view to the
        /// constructor's no-UID state and also clears the random text and both checkboxes.
        /// </summary>
        void ClearAll(object arg)
        {
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
            // Only the text is cleared; the raw bytes stay, but the guards test the text, so
            // commands are blocked until a new random number arrives.
            SLIX_GetRandomNumber = null;
            PwdChkEAS = false;
            PwdChkAFI = false;
            // A new collection is built instead of clearing the old one, so the previous row
            // object is dropped and the selection is re-pointed below.
            ICODESLIXPasswd = new ObservableCollection<SLIXCardPassword>();
            ICODESLIXPasswd.Add(new SLIXCardPassword("10h", "EAS/AFI", "00000000"));
            SelectedICODESLIXpasswd = ICODESLIXPasswd.First();
        }
        #endregion

        /// <summary>
        /// Empty override; all work happens through the five commands.
        /// </summary>
        public override void Execute()
        {
        }

        #region ISerializable

        /// <summary>
        /// Writes nothing and the matching Deserialize reads nothing, so this model's state does
        /// not survive a serialize round-trip.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }
        #endregion ISerializable

        #region Nested Types

        /// <summary>
        /// One password row shown in the grid: ID text, type label and password text, each raising
        /// PropertyChanged when set.
        /// </summary>
        [Serializable]
        public class SLIXCardPassword : INotifyPropertyChanged
        {
            private String m_pwdID;
            private String m_passwd;
            private String m_pwdType;
            /// <summary>
            /// Stores the values directly without raising PropertyChanged, since no one is
            /// subscribed yet.
            /// </summary>
            public SLIXCardPassword(string id, string pwdType, string passwd)
            {
                m_pwdID = id;
                m_pwdType = pwdType;
                m_passwd = passwd;
            }

            public String PwdID
            {
                get 
                {
                    return m_pwdID;
                }
                set
                {
                    // Raises PropertyChanged on every set, even when the value is unchanged,
                    // unlike Passwd.
                    m_pwdID = value;
                    if(PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("PwdID"));
                }
            }

            public String Passwd
            {
                get 
                {
                    return m_passwd;
                }
                set
                {
					// An equal value returns early so no event fires and bindings are not
					// refreshed needlessly.
					if (m_passwd == value)
                        return;

					m_passwd = value;
                    if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Passwd"));
                }
            }

            public String PwdType
            {
                get 
                {
                    return m_pwdType;
                }
                set
                {
                    // Like PwdID, notifies on every set without comparing the old value.
                    m_pwdType = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("PwdType"));
                }
            }

            /// <summary>
            /// The field: target puts NonSerialized on the event's backing field, so subscribers
            /// such as bound views are left out when a row is serialized.
            /// </summary>
            [field: NonSerialized]
            public event PropertyChangedEventHandler PropertyChanged;
        }
        #endregion Nested Types
    }
}
