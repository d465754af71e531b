/*
 * Holds the settings for a DESFire SetConfiguration command and sends them through the IProvider
 * resolved from the container. Three exclusive modes, ConfByte, DefaultKeyVer and UserATS, are
 * switched together by the radio-button command. The Set Configuration command reads whichever
 * mode is true, builds an option byte and a payload, and hands them to the provider as named
 * entries of a DesData argument map. Serialize and Deserialize handle eight values in one fixed
 * order, and both sides must stay matched. The send command is enabled only while the provider
 * reports that it can execute DESFire commands.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class EV1SetConfigurationModel : BaseModel, IEV1SetConfigurationModel
    {
        #region Private Members

        /// <summary>
        /// Resolved by the name "Provider" and used both to decide whether the command is enabled
        /// and to send it.
        /// </summary>
        private readonly IProvider          m_provider;
        private readonly IUnityContainer    m_container;

        /// <summary>
        /// The choices for the hex value sent in options 1 and 2. It starts with two 32-digit hex
        /// strings, each of which converts to 16 bytes.
        /// </summary>
        private ObservableCollection<string> m_SetConfKeyATS = null;
        private string          m_SelectedSetConfKeyATS;

        private RelayCommand    m_ChangeRadioButtonSelectionCommandSetConf;

        /// <summary>
        /// The starting flags match the "CONF_BYTE" branch of the radio command, so a fresh model
        /// sends option 0.
        /// </summary>
        private Nullable<bool>  m_ConfByte              = true;
        private Nullable<bool>  m_DefaultKeyVer         = false;
        private Nullable<bool>  m_UserATS               = false;
        private Nullable<bool>  m_SetConfFormatCardDis  = false;
        private Nullable<bool>  m_SetConfRandomIDEn     = false;
        /// <summary>
        /// Set true in the two modes that take their payload from SelectedSetConfKeyATS. It is not
        /// read when the command is built.
        /// </summary>
        private Nullable<bool>  m_KeyVerUserATS         = false;
        /// <summary>
        /// Created on first access of Cmd_DESSetConfigurationCommand and reused after that.
        /// </summary>
        private RelayCommand    m_Cmd_SetConfigurationCommand = null;

        #endregion

        #region Construction
        public EV1SetConfigurationModel(IUnityContainer container)
            : base("Set Configuration", container)
        {
            m_container = container;
            
            m_provider = container.Resolve<IProvider>("Provider");

            m_SetConfKeyATS = new ObservableCollection<string>{"00000000000000000000000000000000",
                                                               "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"};

            // Preselects the first entry, so options 1 and 2 have a value before the user picks
            // one.
            m_SelectedSetConfKeyATS = m_SetConfKeyATS.First();

        }
        #endregion

        #region Properties

        public Nullable<bool> SetConfFormatCardDis
        {
            get { return this.m_SetConfFormatCardDis; }
            set
            {
                this.m_SetConfFormatCardDis = value;
                this.Notify("SetConfFormatCardDis");
            }
        }

        public Nullable<bool> SetConfRandomIDEn
        {
            get { return this.m_SetConfRandomIDEn; }
            set
            {
                this.m_SetConfRandomIDEn = value;
                this.Notify("SetConfRandomIDEn");
            }
        }

        public Nullable<bool> KeyVerUserATS
        {
            get { return this.m_KeyVerUserATS; }
            set
            {
                this.m_KeyVerUserATS = value;
                this.Notify("KeyVerUserATS");
            }
        }

        public ObservableCollection<string> SetConfKeyATS
        {
            get { return this.m_SetConfKeyATS; }
            set
            {
                this.m_SetConfKeyATS = value;
                this.Notify("SetConfKeyATS");
            }
        }

        public string SelectedSetConfKeyATS
        {
            get { return this.m_SelectedSetConfKeyATS; }
            set
            {
                this.m_SelectedSetConfKeyATS = value;
                this.Notify("SelectedSetConfKeyATS");
            }
        }


        public Nullable<bool> ConfByte
        {
            get { return this.m_ConfByte; }
            set
            {
                this.m_ConfByte = value;
                this.Notify("ConfByte");
            }
        }

        public Nullable<bool> DefaultKeyVer
        {
            get { return this.m_DefaultKeyVer; }
            set
            {
                this.m_DefaultKeyVer = value;
                this.Notify("DefaultKeyVer");
            }
        }

        public Nullable<bool> UserATS
        {
            get { return this.m_UserATS; }
            set
            {
                this.m_UserATS = value;
                this.Notify("UserATS");
            }
        }

        #endregion

        #region BaseModel

        /// <summary>
        /// The order of these writes defines the stream layout. Deserialize reads the same eight
        /// values back in the same order.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SetConfKeyATS);
                // With no selection, the last list entry is written instead, so a string is always
                // stored in this slot.
                formatter.Serialize(stream, (SelectedSetConfKeyATS == null) ? SetConfKeyATS.Last() : SelectedSetConfKeyATS);
                formatter.Serialize(stream, SetConfFormatCardDis);
                formatter.Serialize(stream, SetConfRandomIDEn);
                formatter.Serialize(stream, ConfByte);
                formatter.Serialize(stream, DefaultKeyVer);
                formatter.Serialize(stream, UserATS);
                formatter.Serialize(stream, KeyVerUserATS);
            }
            catch (Exception)
            {
                // A bare throw rethrows the exception and keeps its original stack trace.
                throw;
            }
        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Values are assigned through the properties, so each one raises Notify. A stream
                // written in a different order fails here with InvalidCastException.
                SetConfKeyATS = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedSetConfKeyATS = (string)formatter.Deserialize(stream);
                SetConfFormatCardDis = (Nullable<bool>)formatter.Deserialize(stream);
                SetConfRandomIDEn = (Nullable<bool>)formatter.Deserialize(stream);
                ConfByte = (Nullable<bool>)formatter.Deserialize(stream);
                DefaultKeyVer = (Nullable<bool>)formatter.Deserialize(stream);
                UserATS = (Nullable<bool>)formatter.Deserialize(stream);
                KeyVerUserATS = (Nullable<bool>)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Commands

        public ICommand ChangeRadioButtonSelectionCommandSetConf
        {
            get
            {
                // Created lazily once and then reused. It has no CanExecute predicate, so it is
                // always enabled.
                return m_ChangeRadioButtonSelectionCommandSetConf ?? (m_ChangeRadioButtonSelectionCommandSetConf = new RelayCommand(ExecuteRadioButtonCommandSetConf));
            }
        }

        public ICommand Cmd_DESSetConfigurationCommand
        {
            get
            {
                return m_Cmd_SetConfigurationCommand ?? (m_Cmd_SetConfigurationCommand = new RelayCommand(ExecuteSetConfigurationCommand, CanExecuteCommand));
            }
        }

        #endregion

        /// <summary>
        /// Does nothing. The command is sent only through Cmd_DESSetConfigurationCommand.
        /// </summary>
        public override void Execute()
        {
        }

        void ExecuteRadioButtonCommandSetConf(object arg)
        {
            // The flag changes are queued with BeginInvoke at Normal priority, so they take effect
            // after this handler returns.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // The argument is cast to string, so a non-string argument throws. A null string
                // falls through to the default branch.
                switch ((string)arg)
                {
                    case "CONF_BYTE":
                        ConfByte = true;
                        DefaultKeyVer = false;
                        UserATS = false;
                        KeyVerUserATS = false;
                        break;

                    case "DEFAULTKEY_VER":
                        ConfByte = false;
                        DefaultKeyVer = true;
                        UserATS = false;
                        KeyVerUserATS = true;
                        break;

                    case "USER_ATS":
                        ConfByte = false;
                        DefaultKeyVer = false;
                        UserATS = true;
                        KeyVerUserATS = true;
                        break;

                    // Any unrecognised name falls back to the same flags as "CONF_BYTE".
                    default:
                        ConfByte = true;
                        DefaultKeyVer = false;
                        UserATS = false;
                        KeyVerUserATS = false;
                        break;
                }
            }));
        }

        private bool CanExecuteCommand(object arg)
        {
            // The button's enabled state depends only on the provider's answer and not on the
            // model's fields.
            return m_provider.CanExecuteDESFireCommand();
        }

        private void ExecuteSetConfigurationCommand(object arg)
        {
            // The whole argument build and send is queued on the dispatcher rather than run inside
            // the command call.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData args = new DesData();
                byte           l_Option     = 0;
                byte[]         l_ConfKeyATS = null;
                byte           l_length     = 0;

                // Send Command
                if (ConfByte == true) // Option 0
                {
                    // The mode flags are compared with == true, so a null flag counts as not
                    // selected.
                    l_Option = 0;
                    // Builds a one-byte bit field. Bit 0 (value 1) holds SetConfFormatCardDis and
                    // bit 1 (value 2) holds SetConfRandomIDEn. Both set gives 3, and only the
                    // second set gives 2.
                    l_ConfKeyATS = new byte[1];
                    l_ConfKeyATS[0] |= (byte)((Nullable<bool>)SetConfFormatCardDis == true ? 1 : 0);
                    l_ConfKeyATS[0] |= (byte)((Nullable<bool>)SetConfRandomIDEn    == true ? 2 : 0);
                }
                else if (DefaultKeyVer == true)
                { //  Option 1
                    l_Option = 1;
                    // The selected hex string is converted with no mask. A 32-digit entry yields a
                    // 16-byte payload. Option 2 uses the same source string.
                    l_ConfKeyATS = HexStringConverter.StringToByteArray(SelectedSetConfKeyATS, MaskType.None);
                }
                else if (UserATS == true) // Option 2
                { 
                    l_Option = 2;
                    l_ConfKeyATS = HexStringConverter.StringToByteArray(SelectedSetConfKeyATS, MaskType.None);
                }

                // DataLen is the payload length cast to a byte: 1 for option 0, or 16 for a
                // 32-digit hex string.
                l_length = (byte)l_ConfKeyATS.Length;
                // Each map entry is a list holding the value followed by its Type, keyed by the
                // argument name.
                args.ArgumentMap.Add("Option", new System.Collections.Generic.List<object> { l_Option, typeof(byte) });
                args.ArgumentMap.Add("ConfKeyATS", new System.Collections.Generic.List<object> { l_ConfKeyATS, typeof(byte[]) });
                args.ArgumentMap.Add("DataLen", new System.Collections.Generic.List<object> { l_length, typeof(byte) });
                // The three arguments are passed under the command name "SetConfiguration".
                m_provider.ExecuteDESFireCommand("SetConfiguration", args);
            }));
        }
    }
}
