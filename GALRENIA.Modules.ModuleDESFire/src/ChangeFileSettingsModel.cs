/*
 * Builds a DESFire Change File Settings request from the values the user picks on the page and
 * hands it to the provider. It also saves and restores those values. The constructor fills the
 * choice lists and default selections, and the bound properties raise a notification for each
 * change. When the command fires, the handler packs the current selections into bytes, puts them
 * in a DesData argument map and sends them under the prefixed command name. Serialize and
 * Deserialize write and read the same 13 values in the same order. A saved stream is only readable
 * if that order stays unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System.Text;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Change File Settings, 0x5F
    /// </summary>
    public class ChangeFileSettingsModel : BaseModel, IChangeFileSettingsModel
    {
        #region PrivateMembers

        /// <summary>
        /// Kept so the provider can be resolved. The model holds no other use of it.
        /// </summary>
        private IUnityContainer m_container;
        private IProvider m_provider;
        private ObservableCollection<string> m_ChangeFileSettingsFileID;
        private string m_SelectedChangeFileSettingsFileID;

        private ObservableCollection<string> m_ChangeFileSettingsCommType;
        private string m_SelectedChangeFileSettingsCommType = "";

        private bool? m_ChangeFileSettingsUseEncryption = false;

        private bool? m_IsSecApIdChkd = false;

        private string m_SelectedChangeFileSettingsReadAccess = "";
        private string m_SelectedChangeFileSettingsWriteAccess = "";
        private string m_SelectedChangeFileSettingsReadWriteAccess = "";
        private string m_SelectedChangeFileSettingsChangeAccess = "";

        private ObservableCollection<string> m_NumAddAccRights;
        private string m_SelectedNumAddAccRights;
        private bool? m_IsaddAccRtPrsnt = false;
        /// <summary>
        /// Created on the first read of Cmd_DESChangeFileSettingsCommand and then reused.
        /// </summary>
        private RelayCommand m_Cmd_ChangeFileSettingsCommand;
        private string m_AddAccRights = "";
        /// <summary>
        /// Only the getter of SelectedNumAddAccRights writes this field. The AddAccRightsLength
        /// property computes its value from the string each time.
        /// </summary>
        private int m_AddAccRightsLength;
        // "EV2" for this page; the EV1 page's model sends the command without it.
        private readonly string m_commandPrefix = "EV2";

        #endregion        

        /// <summary>
        /// Initializes a new instance of the ChangeFileSettingsModel class.
        /// ChangeFileSettingsModel.
        /// </summary>
        /// <param name="container">Parent container from which we can resolve</param>
        /// all dependent members
        public ChangeFileSettingsModel(IUnityContainer container)
            : base("Change File Settings ", container)
        {
            m_container = container;
            // Resolved by its registration name "Provider". Both sending the command and the
            // enabled check go through this instance.
            m_provider = m_container.Resolve<IProvider>("Provider");

            // Only file number "00" is offered at first. A restored session can replace the list
            // through Deserialize.
            m_ChangeFileSettingsFileID = new ObservableCollection<string>(new string[] { "00" });
            m_SelectedChangeFileSettingsFileID = this.m_ChangeFileSettingsFileID.First();

            m_ChangeFileSettingsCommType = new ObservableCollection<string>();
            m_ChangeFileSettingsCommType.Add("Plain");
            m_ChangeFileSettingsCommType.Add("Plain + Maced");
            m_ChangeFileSettingsCommType.Add("Fully Encipherd");
            // These display strings must match the literals in ExecuteChangeFileSettingsCommand
            // exactly, or commMode falls back to 0.
            this.m_SelectedChangeFileSettingsCommType = this.m_ChangeFileSettingsCommType.First();

            this.m_SelectedChangeFileSettingsReadAccess = "0E";
            this.m_SelectedChangeFileSettingsWriteAccess = "0E";
            this.m_SelectedChangeFileSettingsReadWriteAccess = "0E";
            // Each access right is one hex digit. With all four at "0E", the handler builds the
            // access bytes {0xEE, 0xEE}.
            this.m_SelectedChangeFileSettingsChangeAccess = "0E";

            m_NumAddAccRights = new ObservableCollection<string>();
            for (byte idx = 1; idx < 8; idx++)
            {
                // Produces "01" through "07". These read the same whether parsed as decimal or as
                // hex.
                m_NumAddAccRights.Add(string.Format("{0:X2}", idx));
            }
            // Set on the field directly rather than through the setter, so no zero string is
            // generated and AddAccRights starts empty.
            this.m_SelectedNumAddAccRights = "00";

            this.m_AddAccRights = "";
        }

        /// <summary>
        /// The same page for another card generation, whose command is sent under the prefixed
        /// name (empty for EV1: "ChangeFileSettings").
        /// </summary>
        protected ChangeFileSettingsModel(IUnityContainer container, string commandPrefix) : this(container)
        {
            // The chained constructor runs first, including the "EV2" field initializer. This
            // assignment then replaces the prefix.
            m_commandPrefix = commandPrefix;
        }

        /// <summary>
        /// Command that sends the Change File Settings request
        /// </summary>
        public ICommand Cmd_DESChangeFileSettingsCommand
        {
            get
            {
                if (this.m_Cmd_ChangeFileSettingsCommand == null)
                {
                    // Enabled state comes from CanExecuteCommand, which asks the provider about
                    // EV2 support for every prefix.
                    this.m_Cmd_ChangeFileSettingsCommand = new RelayCommand(
                        new Action<object>(this.ExecuteChangeFileSettingsCommand), new Predicate<object>(this.CanExecuteCommand));
                }
                return this.m_Cmd_ChangeFileSettingsCommand;
            }
        }
        /// <summary>
        /// Selected file no
        /// </summary>
        public ObservableCollection<String> ChangeFileSettingsFileID
        {
            get { return this.m_ChangeFileSettingsFileID; }
            set
            {
                this.m_ChangeFileSettingsFileID = value;
                this.Notify("ChangeFileSettingsFileID");
            }
        }
        public String SelectedChangeFileSettingsFileID
        {
            get { return this.m_SelectedChangeFileSettingsFileID; }
            set
            {
                this.m_SelectedChangeFileSettingsFileID = value;
                this.Notify("SelectedChangeFileSettingsFileID");
            }
        }

        /// <summary>
        /// Communication modes
        /// </summary>
        public ObservableCollection<String> ChangeFileSettingsCommType
        {
            get { return this.m_ChangeFileSettingsCommType; }
            set
            {
                this.m_ChangeFileSettingsCommType = value;
                this.Notify("ChangeFileSettingsCommType");
            }
        }
        public String SelectedChangeFileSettingsCommType
        {
            get { return this.m_SelectedChangeFileSettingsCommType; }
            set
            {
                this.m_SelectedChangeFileSettingsCommType = value;
                this.Notify("SelectedChangeFileSettingsCommType");
            }
        }

        public bool? ChangeFileSettingsUseEncryption
        {
            get { return this.m_ChangeFileSettingsUseEncryption; }
            set
            {
                this.m_ChangeFileSettingsUseEncryption = value;
                this.Notify("ChangeFileSettingsUseEncryption");
            }
        }

        public bool? IsSecApIdChkd
        {
            get { return this.m_IsSecApIdChkd; }
            set
            {
                this.m_IsSecApIdChkd = value;
                this.Notify("IsSecApIdChkd");
            }
        }

        public bool? IsaddAccRtPrsnt
        {
            get { return this.m_IsaddAccRtPrsnt; }
            set
            {
                this.m_IsaddAccRtPrsnt = value;
                this.Notify("IsaddAccRtPrsnt");
            }
        }

        public String SelectedChangeFileSettingsReadAccess
        {
            get { return this.m_SelectedChangeFileSettingsReadAccess; }
            set
            {
                this.m_SelectedChangeFileSettingsReadAccess = value;
                this.Notify("SelectedChangeFileSettingsReadAccess");
            }
        }
        public String SelectedChangeFileSettingsWriteAccess
        {
            get { return this.m_SelectedChangeFileSettingsWriteAccess; }
            set
            {
                this.m_SelectedChangeFileSettingsWriteAccess = value;
                this.Notify("SelectedChangeFileSettingsWriteAccess");
            }
        }

        public String SelectedChangeFileSettingsReadWriteAccess
        {
            get { return this.m_SelectedChangeFileSettingsReadWriteAccess; }
            set
            {
                this.m_SelectedChangeFileSettingsReadWriteAccess = value;
                this.Notify("SelectedChangeFileSettingsReadWriteAccess");
            }
        }

        public String SelectedChangeFileSettingsChangeAccess
        {
            get { return this.m_SelectedChangeFileSettingsChangeAccess; }
            set
            {
                this.m_SelectedChangeFileSettingsChangeAccess = value;
                this.Notify("SelectedChangeFileSettingsChangeAccess");
            }
        }

        public ObservableCollection<string> NumAddAccRights
        {
            get { return this.m_NumAddAccRights; }
            set
            {
                this.m_NumAddAccRights = value;
                this.Notify("NumAddAccRights");
            }
        }
        public string SelectedNumAddAccRights
        {
            get { return m_SelectedNumAddAccRights; }
            set
            {
                if (this.m_SelectedNumAddAccRights != value)
                {
                    this.m_SelectedNumAddAccRights = value;
                    // Two bytes per additional access right, written as four hex characters. For
                    // example, "03" gives 12 characters of "0", and AddAccRightsLength is then 6.
                    int numBytesNeeded = int.Parse(this.m_SelectedNumAddAccRights) * 4;
                    StringBuilder tmpAdditional0BAccBuilder = new StringBuilder(numBytesNeeded);
                    for (int i = 1; i <= numBytesNeeded; i++)
                    {
                        tmpAdditional0BAccBuilder.Append("0");
                    }

                    // Replaces whatever the user typed with a zero string of the new size. The
                    // field is written directly, so the AddAccRights setter's equality check is
                    // bypassed.
                    this.m_AddAccRights = tmpAdditional0BAccBuilder.ToString();
                    this.m_AddAccRightsLength = this.m_AddAccRights.Length / 2;

                    this.Notify("SelectedNumAddAccRights");
                    // Both dependent properties are notified so that bound views re-read the new
                    // string and its byte count.
                    this.Notify("AddAccRights");
                    this.Notify("AddAccRightsLength");
                }
            }
        }

        public string AddAccRights
        {
            get { return m_AddAccRights; }
            set
            {
                // Only a changed value raises a notification. AddAccRightsLength is not notified
                // here, although its getter reflects the new length.
                if (!this.m_AddAccRights.Equals(value))
                {
                    this.m_AddAccRights = value;
                    this.Notify("AddAccRights");
                }

            }
        }

        public int AddAccRightsLength
        {
            // A byte count computed from the hex text. An odd character count rounds down, so
            // "ABC" gives 1.
            get { return m_AddAccRights.Length / 2; }
        }


        /// <summary>
        /// Executes the operation on receiving the trigger
        /// </summary>
        /// <param name="arg">Command argument</param>
        private void ExecuteChangeFileSettingsCommand(object arg)
        {
            // The request is queued on the dispatcher at Normal priority, so it is built and sent
            // after this handler returns. The properties are read at that later time.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {


                //***************************************************************************
                //** Change File Settings
                //** Option, FileNo., CommMode, RdAcc, WrAcc, RdWrAcc, ChngAcc
                //***************************************************************************
                DesData chageFileSettingData = new DesData();

                byte commMode = 0;
                byte tmpByte = 0;
                byte fileNo = HexStringConverter.StringToByte(this.SelectedChangeFileSettingsFileID, MaskType.Hex);
                byte[] accessBytes = new byte[2];
                byte fileOption = 0;

                fileNo |= (byte)(this.IsSecApIdChkd == true ? 0x80 : 0x00);

                // Only an explicit true counts. A null tri-state value is treated like false.
                if (this.ChangeFileSettingsUseEncryption == true)
                {
                    fileOption = (byte)0x30;
                }
                else
                {
                    fileOption = (byte)0x0;
                }

                // commMode 
                if (SelectedChangeFileSettingsCommType == "Plain")
                {
                    commMode = (byte)0;

                }
                else if (SelectedChangeFileSettingsCommType == "Plain + Maced")
                {
                    // The communication mode sits in bits 4–5: Plain is 0x00, Plain + Maced is
                    // 0x10 and Fully Encipherd is 0x30.
                    commMode = (byte)(0x01 << 4);
                }
                else if (SelectedChangeFileSettingsCommType == "Fully Encipherd")
                {
                    commMode = (byte)(0x03 << 4);
                }
                else commMode = (byte)0;


                
                // Additional access rights present
                if (this.IsaddAccRtPrsnt == true)
                {
                    // Bit 7 marks additional access rights. For example, Fully Encipherd with this
                    // flag gives 0xB0.
                    commMode |= (byte)(0x80);
                }

                tmpByte = HexStringConverter.StringToByte(this.SelectedChangeFileSettingsChangeAccess, MaskType.Hex);
                // The first access byte is RdWr << 4 | Change. Values must stay within 0–F, or the
                // high bits of Change overlap RdWr and the shift drops bits.
                accessBytes[0] = (byte)(accessBytes[0] | tmpByte);

                tmpByte = HexStringConverter.StringToByte(this.SelectedChangeFileSettingsReadWriteAccess, MaskType.Hex);
                tmpByte = (byte)(tmpByte << 4);
                accessBytes[0] = (byte)(accessBytes[0] | tmpByte);


                tmpByte = HexStringConverter.StringToByte(this.SelectedChangeFileSettingsWriteAccess, MaskType.Hex);
                accessBytes[1] = (byte)(accessBytes[1] | tmpByte);

                // The second access byte is Read << 4 | Write. For example, Read "01" and Write
                // "02" give 0x12.
                tmpByte = HexStringConverter.StringToByte(this.SelectedChangeFileSettingsReadAccess, MaskType.Hex);
                tmpByte = (byte)(tmpByte << 4);
                accessBytes[1] = (byte)(accessBytes[1] | tmpByte);



                // Each argument is stored as a list of the value followed by its type. The keys
                // are the names under which the argument map carries the values.
                chageFileSettingData.ArgumentMap.Add("Option", new List<object>() { fileOption, typeof(byte) });
                chageFileSettingData.ArgumentMap.Add("FileID", new List<object>() { fileNo, typeof(byte) });
                chageFileSettingData.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(byte) });
                chageFileSettingData.ArgumentMap.Add("AccessBytes", new List<object>() { accessBytes, typeof(byte[]) });
                // The count is parsed as hex here, while the SelectedNumAddAccRights setter parses
                // it as decimal. The two agree for "00"–"09".
                tmpByte = HexStringConverter.StringToByte(this.SelectedNumAddAccRights, MaskType.Hex);
                chageFileSettingData.ArgumentMap.Add("NumAddAccRgts", new List<object>() { tmpByte, typeof(byte) });
                chageFileSettingData.ArgumentMap.Add("AddARs", new List<object>() { HexStringConverter.StringToByteArray(this.AddAccRights, MaskType.Number), typeof(byte[]) });




                // For this class the command name is "EV2ChangeFileSettings". A subclass that
                // passes an empty prefix sends plain "ChangeFileSettings".
                this.m_provider.ExecuteDESFireCommand(m_commandPrefix + "ChangeFileSettings", chageFileSettingData);

            })); 
        }

        /// <summary>
        /// Execute method
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Checks whether an EV2 command can be executed
        /// </summary>
        /// <param name="arg"></param>
        private bool CanExecuteCommand(object arg)
        {
            // The enabled state does not depend on any field values. It changes only with the
            // provider's answer.
            return m_provider.CanExecuteDESFireEV2Command();
        }

        /// <summary>
        /// Saves internal data structure.
        /// </summary>
        /// <param name="stream">MyData Stream</param>
        /// <param name="formatter">Serializer</param>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            // Thirteen values are written in a fixed sequence. Deserialize must read them back in
            // exactly this order and with these types.
            try
            {
                formatter.Serialize(stream, this.ChangeFileSettingsFileID);
                formatter.Serialize(stream, this.SelectedChangeFileSettingsFileID);

                formatter.Serialize(stream, this.ChangeFileSettingsCommType);
                formatter.Serialize(stream, this.SelectedChangeFileSettingsCommType);

                formatter.Serialize(stream, this.ChangeFileSettingsUseEncryption);
                formatter.Serialize(stream, this.IsSecApIdChkd);

                formatter.Serialize(stream, this.SelectedChangeFileSettingsReadAccess);
                formatter.Serialize(stream, this.SelectedChangeFileSettingsWriteAccess);
                formatter.Serialize(stream, this.SelectedChangeFileSettingsReadWriteAccess);
                formatter.Serialize(stream, this.SelectedChangeFileSettingsChangeAccess);

                // The count is written before the rights string so that restoring can rebuild it
                // in the same order.
                formatter.Serialize(stream, this.SelectedNumAddAccRights);
                formatter.Serialize(stream, this.AddAccRights);
                formatter.Serialize(stream, this.IsaddAccRtPrsnt);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Restores internal data structure.
        /// </summary>
        /// <param name="stream">MyData Stream</param>
        /// <param name="formatter">Formatter</param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Each value is assigned through its property, so each one raises a change
                // notification as it is restored.
                this.ChangeFileSettingsFileID = (ObservableCollection<string>)formatter.Deserialize(stream);
                this.SelectedChangeFileSettingsFileID = (string)formatter.Deserialize(stream);

                this.ChangeFileSettingsCommType = (ObservableCollection<string>)formatter.Deserialize(stream);
                this.SelectedChangeFileSettingsCommType = (string)formatter.Deserialize(stream);

                this.ChangeFileSettingsUseEncryption = (bool?)formatter.Deserialize(stream);
                this.IsSecApIdChkd = (bool?)formatter.Deserialize(stream);

                this.SelectedChangeFileSettingsReadAccess = (String)formatter.Deserialize(stream);
                this.SelectedChangeFileSettingsWriteAccess = (String)formatter.Deserialize(stream);
                this.SelectedChangeFileSettingsReadWriteAccess = (String)formatter.Deserialize(stream);
                this.SelectedChangeFileSettingsChangeAccess = (String)formatter.Deserialize(stream);

                // This must come before AddAccRights. The setter regenerates a zero string when
                // the count changes, and the following line then replaces it with the saved
                // rights.
                this.SelectedNumAddAccRights = (String)formatter.Deserialize(stream);
                this.AddAccRights = (String)formatter.Deserialize(stream);
                this.IsaddAccRtPrsnt = (bool?)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
