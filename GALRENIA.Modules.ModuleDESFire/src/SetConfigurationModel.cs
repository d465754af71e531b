using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System.Runtime.Serialization;

namespace GALRENIA.Modules.ModuleDESFire

{
    ///<summary>
    ///    Implements the interaction part of the Data Model <see cref="BaseModel" /> for the command <see cref="SetConfiguration"/>
    ///    that contains the Logic what to do if the command will be committed
    ///</summary>
    ///<remarks>
    ///</remarks>
    public class SetConfigurationModel
        : BaseModel, ISetConfigurationModel
    {
        /// <summary>
        /// Kept only long enough to resolve the provider in the constructor.
        /// </summary>
        private IUnityContainer m_container;
        /// <summary>
        /// Resolved once under the name "Provider"; every card command and the can-execute check go
        /// through it.
        /// </summary>
        private IProvider m_provider;
        private ObservableCollection<string> m_SetDefaultKeyValues;
        private ObservableCollection<string> m_UserATSValues;
        private ObservableCollection<string> m_UserSAKValues;
        /// <summary>
        /// The five Set* flags form one radio group. The selection handler keeps exactly one of
        /// them true, and PICC configuration is the default.
        /// </summary>
        private Nullable<Boolean> m_SetPiccConfig = true;
        private Nullable<Boolean> m_SetDefaultKeyVer = false;
        private Nullable<Boolean> m_SetUserATS = false;
        private Nullable<Boolean> m_SetUserSAK = false;
        private Nullable<Boolean> m_SetSecMsgConf = false;
        private Nullable<Boolean> m_IsActErCodeBlndngChkd = false;
        private Nullable<Boolean> m_IsSetPrxChkd = false;
        private Nullable<Boolean> m_IsDisCmdFmtChkd = false;
        private Nullable<Boolean> m_IsISORndIdChkd = false;
        /// <summary>
        /// Enable and not-enable RndId are a second radio group that starts on "enable"; they only
        /// matter while the ISO RndId box is checked.
        /// </summary>
        private Nullable<Boolean> m_IsEnbRndIdChkd = true;
        private Nullable<Boolean> m_IsEnbNRndIdChkd = false;
        private Nullable<Boolean> m_IsDisEv1MsgChkd = false;
        private Nullable<Boolean> m_IsDisD40MsgChkd = false;
        private RelayCommand m_ChangeRadioButtonSelectionCommandSetConf;
        private RelayCommand m_ChangeRadioButtonSelectionCommandIsoRndId;
        private RelayCommand m_Cmd_SetConfiguration;
        private string m_SelectedSetDefaultKeyValues = "";
        private string m_SelectedUserATSValues = "";
        private string m_SelectedUserSAKValues = "";

        ///<summary>
        ///    Initializes a new instance of the <see cref="SetConfigurationModel" /> class.
        ///</summary>
        ///<param name="container">
        ///    The container.
        ///</param>
        ///<returns>
        ///</returns>
        ///<remarks>
        ///</remarks>
        public SetConfigurationModel(IUnityContainer container)
            : base("Set Configuration", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");
            // Each selectable list is seeded with an all-zero and an all-F hex entry, and its
            // selection starts on the first entry. A restored stream can replace both the list and
            // the selection.
            m_SetDefaultKeyValues = new ObservableCollection<string>() { "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };
            m_SelectedSetDefaultKeyValues = m_SetDefaultKeyValues.First();
            m_UserATSValues = new ObservableCollection<string>() { "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };
            m_SelectedUserATSValues = m_UserATSValues.First();
            // SAK entries are two bytes of hex, while the key and ATS entries are sixteen bytes.
            m_UserSAKValues = new ObservableCollection<string>() { "0000", "FFFF" };
            m_SelectedUserSAKValues = m_UserSAKValues.First();
        }

        #region Properties
        ///<summary>
        ///    Commit radio button selection
        ///</summary>
        ///<param name="arg">
        ///</param>
        ///<returns>
        ///</returns>
        ///<remarks>
        ///</remarks>
        public ICommand ChangeRadioButtonSelectionCommandSetConf
        {
            // Created on first access and then reused, so bindings always see the same command
            // instance.
            get { return m_ChangeRadioButtonSelectionCommandSetConf ?? (m_ChangeRadioButtonSelectionCommandSetConf = new RelayCommand(p => ExecuteRadioButtonCommandSetConf(p))); }
        }
        ///<summary>
        ///    Commit radio button selection
        ///</summary>
        ///<param name="arg">
        ///</param>
        ///<returns>
        ///</returns>
        ///<remarks>
        ///</remarks>
        public ICommand ChangeRadioButtonSelectionCommandIsoRndId
        {
            get { return m_ChangeRadioButtonSelectionCommandIsoRndId ?? (m_ChangeRadioButtonSelectionCommandIsoRndId = new RelayCommand(p => ExecuteRadioButtonCommandIsoRndId(p))); }
        }

        ///<summary>
        ///    Gets the command to commit the action <see cref="SetConfiguration" />.
        ///</summary>
        ///<value>
        ///    The command to commit the action <see cref="SetConfiguration" />.
        ///</value>
        ///<remarks>
        ///</remarks>
        public ICommand Cmd_SetConfiguration
        {
            // Enabled only while the provider reports that an EV2 command can run. Without this,
            // the Set Configuration button would not follow the card state.
            get { return m_Cmd_SetConfiguration ?? (m_Cmd_SetConfiguration = new RelayCommand(p => ExecuteSetConfiguration(p), p => CanExecuteCommand(p))); }
        }

        ///<summary>
        ///    Gets or sets the set default values.
        ///</summary>
        ///<value>
        ///    The set default values.
        ///</value>
        ///<remarks>
        ///</remarks>
        public ObservableCollection<string> SetDefaultKeyValues
        {
            get { return m_SetDefaultKeyValues; }
            set
            {
                m_SetDefaultKeyValues = value;
                Notify("SetDefaultKeyValues");
            }
        }
        ///<summary>
        ///    Gets or sets the selected set default key values.
        ///</summary>
        ///<value>
        ///    The selected set default key values.
        ///</value>
        ///<remarks>
        ///</remarks>
        public string SelectedSetDefaultKeyValues
        {
            get { return m_SelectedSetDefaultKeyValues; }
            set
            {
                m_SelectedSetDefaultKeyValues = value;
                Notify("SelectedSetDefaultKeyValues");
            }
        }

        ///<summary>
        ///    Gets or sets the selected user ats values.
        ///</summary>
        ///<value>
        ///    The selected user ats values.
        ///</value>
        ///<remarks>
        ///</remarks>
        public ObservableCollection<string> UserATSValues
        {
            get { return m_UserATSValues; }
            set
            {
                m_UserATSValues = value;
                Notify("UserATSValues");
            }
        }
        ///<summary>
        ///    Gets or sets the selected user ats values.
        ///</summary>
        ///<value>
        ///    The selected user ats values.
        ///</value>
        ///<remarks>
        ///</remarks>
        public string SelectedUserATSValues
        {
            get { return m_SelectedUserATSValues; }
            set
            {
                m_SelectedUserATSValues = value;
                Notify("SelectedUserATSValues");
            }
        }

        ///<summary>
        ///    Gets or sets the selected user SAK values.
        ///</summary>
        ///<value>
        ///    The selected user SAK values.
        ///</value>
        ///<remarks>
        ///</remarks>
        public ObservableCollection<string> UserSAKValues
        {
            get { return m_UserSAKValues; }
            set
            {
                m_UserSAKValues = value;
                Notify("UserSAKValues");
            }
        }
        ///<summary>
        ///    Gets or sets the selected user ats values.
        ///</summary>
        ///<value>
        ///    The selected user ats values.
        ///</value>
        ///<remarks>
        ///</remarks>
        public string SelectedUserSAKValues
        {
            get { return m_SelectedUserSAKValues; }
            set
            {
                m_SelectedUserSAKValues = value;
                Notify("SelectedUserSAKValues");
            }
        }

        ///<summary>
        ///    Gets or sets the set PICC configuration values.
        ///</summary>
        ///<value>
        ///    The set PICC configuration values.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> SetPiccConfig
        {
            get { return m_SetPiccConfig; }
            set
            {
                m_SetPiccConfig = value;
                Notify("SetPiccConfig");
            }
        }

        ///<summary>
        ///    Gets or sets the set default values.
        ///</summary>
        ///<value>
        ///    The set default values.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> SetDefaultKeyVer
        {
            get { return m_SetDefaultKeyVer; }
            set
            {
                m_SetDefaultKeyVer = value;
                Notify("SetDefaultKeyVer");
            }
        }

        ///<summary>
        ///    Gets or sets the set user ats.
        ///</summary>
        ///<value>
        ///    The set user ats.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> SetUserATS
        {
            get { return m_SetUserATS; }
            set
            {
                m_SetUserATS = value;
                Notify("SetUserATS");
            }
        }
        ///<summary>
        ///    Gets or sets the set user SAK.
        ///</summary>
        ///<value>
        ///    The set user SAK.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> SetUserSAK
        {
            get { return m_SetUserSAK; }
            set
            {
                m_SetUserSAK = value;
                Notify("SetUserSAK");
            }
        }

        ///<summary>
        ///    Gets or sets the set secure message configuration.
        ///</summary>
        ///<value>
        ///    The set secure message configuration.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> SetSecMsgConf
        {
            get { return m_SetSecMsgConf; }
            set
            {
                m_SetSecMsgConf = value;
                Notify("SetSecMsgConf");
            }
        }

        ///<summary>
        ///    Gets or sets the act error code blending.
        ///</summary>
        ///<value>
        ///    The act error code blending.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> IsActErCodeBlndngChkd
        {
            get { return m_IsActErCodeBlndngChkd; }
            set
            {
                m_IsActErCodeBlndngChkd = value;
                Notify("IsActErCodeBlndngChkd");
            }
        }

        ///<summary>
        ///    Gets or sets the set parallel activation.
        ///</summary>
        ///<value>
        ///    The set parallel activation.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> IsSetPrxChkd
        {
            get { return m_IsSetPrxChkd; }
            set
            {
                m_IsSetPrxChkd = value;
                Notify("IsSetPrxChkd");
            }
        }

        ///<summary>
        ///    Gets or sets the bool value for the full Enable RndId
        ///</summary>
        ///<value>
        ///    The enable RndId.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> IsEnbRndIdChkd
        {
            get { return m_IsEnbRndIdChkd; }
            set
            {
                m_IsEnbRndIdChkd = value;
                Notify("IsEnbRndIdChkd");
            }
        }

        ///<summary>
        ///    Sets the bool value for the Not Enble for ISO RndId
        ///</summary>
        ///<value>
        ///    The  N enable RndId value.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> IsEnbNRndIdChkd
        {
            get { return m_IsEnbNRndIdChkd; }
            set
            {
                m_IsEnbNRndIdChkd = value;
                Notify("IsEnbNRndIdChkd");
            }
        }


        ///<summary>
        ///    Gets or sets the disable command formatting.
        ///</summary>
        ///<value>
        ///    The disable command formatting.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> IsDisCmdFmtChkd
        {
            get { return m_IsDisCmdFmtChkd; }
            set
            {
                m_IsDisCmdFmtChkd = value;
                Notify("IsDisCmdFmtChkd");
            }
        }

        ///<summary>
        ///    Gets or sets the disable EV1 message.
        ///</summary>
        ///<value>
        ///    The disable EV1 message.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> IsDisEv1MsgChkd
        {
            get { return m_IsDisEv1MsgChkd; }
            set
            {
                m_IsDisEv1MsgChkd = value;
                Notify("IsDisEv1MsgChkd");
            }
        }

        ///<summary>
        ///    Gets or sets the disable D40 message.
        ///</summary>
        ///<value>
        ///    The disable D40 message.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> IsDisD40MsgChkd
        {
            get { return m_IsDisD40MsgChkd; }
            set
            {
                m_IsDisD40MsgChkd = value;
                Notify("IsDisD40MsgChkd");
            }
        }

        ///<summary>
        ///    Gets or sets the IsISO RndId.
        ///</summary>
        ///<value>
        ///    The ISO RndId.
        ///</value>
        ///<remarks>
        ///</remarks>
        public Nullable<Boolean> IsISORndIdChkd
        {
            get { return m_IsISORndIdChkd; }
            set
            {
                m_IsISORndIdChkd = value;
                Notify("IsISORndIdChkd");
            }
        }
        #endregion

        /// <summary>
        /// Builds the Option byte and Data bytes for the selected configuration and sends
        /// "EV2SetConfiguration". Only the first true flag in the chain is used, so the radio-group
        /// invariant decides the option.
        /// </summary>
        private void ExecuteSetConfiguration(object arg)
        {
            // The work is queued on the dispatcher, so the command returns before the data is
            // built or sent.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                ActionService.DesData arguments = new ActionService.DesData();
                Byte _Option = 0;
                // One zero byte is the default. If no flag is true, the call still goes out with
                // Option 0 and Data {0x00}.
                Byte[] _Data = new Byte[1];

                // "== true" on a bool? is already false for null, so the extra null test changes
                // nothing.
                if ((SetPiccConfig == true) && (SetPiccConfig != null))
                {
                    _Option = 0x00;
                    Byte temp = 0x00;

                    // The PICC configuration byte is an OR of independent bits: error-code
                    // blending 0x10, proximity 0x08, RndId choice 0x04 or 0x02, command formatting
                    // 0x01. Example: blending plus command formatting gives 0x11.
                    temp |= (byte)((IsActErCodeBlndngChkd == true) ? 0x10 : 0x00);
                    temp |= (byte)((IsSetPrxChkd == true) ? 0x08 : 0x00);

                    // This tests the backing field, while the inner checks use properties. Both
                    // read the same value, because the setter only stores and notifies.
                    if ((m_IsISORndIdChkd == true) && (IsISORndIdChkd != null))
                    {
                        // The not-enable choice is tested first, so 0x02 wins if both RndId flags
                        // are somehow true. When ISO RndId is unchecked, neither 0x02 nor 0x04 is
                        // set.
                        if ((IsEnbNRndIdChkd == true) && (IsEnbNRndIdChkd != null))
                        {
                            temp |= 0x02;
                        }
                        else if ((IsEnbRndIdChkd == true) && (IsEnbRndIdChkd != null))
                        {
                            temp |= 0x04;
                        }
                    }
                    
                    temp |= (byte)((IsDisCmdFmtChkd == true) ? 0x01 : 0x00);

                    // PICC configuration always sends exactly one data byte.
                    _Data[0] = temp;
                }
                else if ((SetDefaultKeyVer == true) && (SetDefaultKeyVer != null))
                {
                    _Option = 0x01;
                    // The data length follows the selected hex string: 32 hex characters give 16
                    // bytes. Parsing rules for odd or bad input belong to HexStringConverter.
                    _Data = HexStringConverter.StringToByteArray(SelectedSetDefaultKeyValues, MaskType.Normal);
                }
                else if ((SetUserATS == true) && (SetUserATS != null))
                {
                    _Option = 0x02;
                    _Data = HexStringConverter.StringToByteArray(SelectedUserATSValues, MaskType.Normal);
                }
                else if ((SetUserSAK == true) && (SetUserSAK != null))
                {
                    _Option = 0x03;
                    // "0000" or "FFFF" become two bytes, for example {0x00, 0x00}.
                    _Data = HexStringConverter.StringToByteArray(SelectedUserSAKValues, MaskType.Normal);
                }
                else if ((SetSecMsgConf == true) && (SetSecMsgConf != null))
                {
                    _Option = 0x04;
                    // Secure messaging sends two bytes. The EV1 bit 0x02 goes into the second byte
                    // and the D40 bit 0x01 into the first. Example: both checked gives {0x01,
                    // 0x02}.
                    _Data = new Byte[2];
                    _Data[1] |= (byte)((IsDisEv1MsgChkd == true) ? 0x02 : 0x00);
                    _Data[0] |= (byte)((IsDisD40MsgChkd == true) ? 0x01 : 0x00);
                }

                // Each argument is a list holding the value and then its type. The key names and
                // this pairing are what the provider receives for "EV2SetConfiguration".
                arguments.ArgumentMap.Add("Option", new List<object>() { _Option, typeof(Byte) });
                arguments.ArgumentMap.Add("Data", new List<object>() { _Data, typeof(Byte[]) });
                m_provider.ExecuteDESFireCommand("EV2SetConfiguration", arguments);
            }));
        }

        /// <summary>
        /// Sets the option radio group from the button tag. A null or unknown tag falls back to
        /// PICC configuration, so exactly one Set* flag stays true.
        /// </summary>
        private void ExecuteRadioButtonCommandSetConf(object arg)
        {
            // The flag updates are queued on the dispatcher, so the bound properties change after
            // this call returns.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                if (arg != null)
                {
                    // A non-string argument throws InvalidCastException inside the queued
                    // delegate, not in this method.
                    switch ((string)arg)
                    {
                        case "PICC_CONF": SetPiccConfig = true;
                            SetDefaultKeyVer = false;
                            SetUserATS = false;
                            SetUserSAK = false;
                            SetSecMsgConf = false;
                            break;
                        case "DEFAULTKEY_VER": SetPiccConfig = false;
                            SetDefaultKeyVer = true;
                            SetUserATS = false;
                            SetUserSAK = false;
                            SetSecMsgConf = false;
                            break;
                        case "USER_ATS": SetPiccConfig = false;
                            SetDefaultKeyVer = false;
                            SetUserATS = true;
                            SetUserSAK = false;
                            SetSecMsgConf = false;
                            break;
                        case "USER_SAK": SetPiccConfig = false;
                            SetDefaultKeyVer = false;
                            SetUserATS = false;
                            SetUserSAK = true;
                            SetSecMsgConf = false;
                            break;
                        case "SEC_MSG_CFG": SetPiccConfig = false;
                            SetDefaultKeyVer = false;
                            SetUserATS = false;
                            SetUserSAK = false;
                            SetSecMsgConf = true;
                            break;
                        default: SetPiccConfig = true;
                            SetDefaultKeyVer = false;
                            SetUserATS = false;
                            SetUserSAK = false;
                            SetSecMsgConf = false;
                            break;
                    }
                }
                else
                {
                    SetPiccConfig = true;
                    SetDefaultKeyVer = false;
                    SetUserATS = false;
                    SetUserSAK = false;
                    SetSecMsgConf = false;
                }
            }));
        }

        /// <summary>
        /// Sets the RndId radio pair from the tag. A null or unknown tag selects "enable", so
        /// exactly one of the pair is true.
        /// </summary>
        private void ExecuteRadioButtonCommandIsoRndId(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                if (arg != null)
                {
                    switch ((string)arg)
                    {
                        case "ISO_RND_ID":
                            IsEnbRndIdChkd = true;
                            IsEnbNRndIdChkd = false;
                            break;
                        case "N_ISO_RND_ID":
                            IsEnbRndIdChkd = false;
                            IsEnbNRndIdChkd = true;
                            break;
                        default:
                            IsEnbRndIdChkd = true;
                            IsEnbNRndIdChkd = false;
                            break;
                    }
                }
                else
                {
                    IsEnbRndIdChkd = true;
                    IsEnbNRndIdChkd = false;
                }
            }));
        }

        ///<summary>
        ///    This is the method that should has to be called by the main object if the Command is confirmed by the user.
        ///</summary>
        ///<param name="arg">
        ///</param>
        ///<returns>
        ///</returns>
        ///<remarks>
        ///</remarks>
        public override  void Execute()
        {
        }

        ///<summary>
        ///    Only if this Method returns TRUE, the Command could be executed
        ///</summary>
        ///<param name="arg">
        ///</param>
        ///<returns>
        ///</returns>
        ///<remarks>
        ///</remarks>
        private bool CanExecuteCommand(object arg)
        {
            // Asked by the command manager whenever it requeries, so this should stay quick and
            // free of side effects.
            return m_provider.CanExecuteDESFireEV2Command();
        }

        ///<summary>
        ///    Called when the module is to be serialized. This is the place where you could Serialize the Model-Data in the
        ///    Stream automatically -
        ///</summary>
        ///<param name="stream">
        ///    The stream that will be writtten too.
        ///</param>
        ///<param name="formatter">
        ///    A formatter (Binary, XML,etc..) that should be used for seralization.
        ///</param>
        ///<returns>
        ///</returns>
        ///<remarks>
        ///</remarks>
        public override  void Serialize(Stream stream, IFormatter formatter)
        {
            // The write order defines the stream layout. Deserialize must read the same 19 values
            // in the same order, or the casts fail or values land in the wrong fields.
            try
            {
                // The bool? values are written one per call; a null flag is stored as null and
                // read back as null.
                formatter.Serialize(stream, SetPiccConfig);
                formatter.Serialize(stream, SetDefaultKeyVer);
                formatter.Serialize(stream, SetUserATS);
                formatter.Serialize(stream, SetUserSAK);
                formatter.Serialize(stream, SetSecMsgConf);
                formatter.Serialize(stream, IsActErCodeBlndngChkd);
                formatter.Serialize(stream, IsSetPrxChkd);
                formatter.Serialize(stream, IsDisCmdFmtChkd);
                formatter.Serialize(stream, IsISORndIdChkd);
                formatter.Serialize(stream, IsEnbRndIdChkd);
                formatter.Serialize(stream, IsEnbNRndIdChkd);
                formatter.Serialize(stream, IsDisEv1MsgChkd);
                formatter.Serialize(stream, IsDisD40MsgChkd);
                // The whole list goes before its selected entry, so a restore brings back
                // user-added hex entries along with the choice.
                formatter.Serialize(stream, SetDefaultKeyValues);
                formatter.Serialize(stream, SelectedSetDefaultKeyValues);
                formatter.Serialize(stream, UserATSValues);
                formatter.Serialize(stream, SelectedUserATSValues);
                formatter.Serialize(stream, UserSAKValues);
                formatter.Serialize(stream, SelectedUserSAKValues);
            }
            catch (Exception)
            {
                throw;
            }
        }

        ///<summary>
        ///    Called when the module is to be deserialized. You should Deserialize your Model-Data from the Stream.
        ///</summary>
        ///<param name="stream">
        ///    The stream containing the data that should be loaded.
        ///</param>
        ///<param name="formatter">
        ///    A formatter (Binary, XML,etc..) that should be used for deseralization.
        ///</param>
        ///<returns>
        ///</returns>
        ///<remarks>
        ///</remarks>
        public override  void Deserialize(Stream stream, IFormatter formatter)
        {
            // Reads the values in exactly the order Serialize wrote them. A shorter or reordered
            // stream throws on a cast or at end of stream, after the earlier properties have
            // already been set.
            try
            {
                // Each assignment goes through the property setter, so every restored value raises
                // its change notification. The view refreshes without a rebind.
                SetPiccConfig = (bool?)formatter.Deserialize(stream);
                SetDefaultKeyVer = (bool?)formatter.Deserialize(stream);
                SetUserATS = (bool?)formatter.Deserialize(stream);
                SetUserSAK = (bool?)formatter.Deserialize(stream);
                SetSecMsgConf = (bool?)formatter.Deserialize(stream);
                IsActErCodeBlndngChkd = (bool?)formatter.Deserialize(stream);
                IsSetPrxChkd = (bool?)formatter.Deserialize(stream);
                IsDisCmdFmtChkd = (bool?)formatter.Deserialize(stream);
                IsISORndIdChkd = (bool?)formatter.Deserialize(stream);
                IsEnbRndIdChkd = (bool?)formatter.Deserialize(stream);
                IsEnbNRndIdChkd = (bool?)formatter.Deserialize(stream);
                IsDisEv1MsgChkd = (bool?)formatter.Deserialize(stream);
                IsDisD40MsgChkd = (bool?)formatter.Deserialize(stream);
                // Replacing a collection changes the list instance, so bindings follow the new
                // list through the notification.
                SetDefaultKeyValues = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedSetDefaultKeyValues = (string)formatter.Deserialize(stream);
                UserATSValues = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedUserATSValues = (string)formatter.Deserialize(stream);
                UserSAKValues = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedUserSAKValues = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
