/*
 * Sends two SAM commands through the "SAMProvider" provider. SAM_DumpSessionKey is built from a
 * logical channel and the Encrypt flag. SAM_DumpSecretKey is built from the Encrypt and
 * DiversifyKey flags, a key number, a key version and an optional diversification input. Encrypt
 * is shared, so one checkbox sets the encryption option of both dumps. Each command fills a
 * SamData argument map of value and type pairs and runs queued on the Dispatcher, reading the
 * selections current at that time. Both commands are enabled by the provider's SAM AV1/AV2 check,
 * and neither reads the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using static BraviNor.Hal.SamAV2;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// View model for dumping the session key of a logical channel, or a secret key of a key
    /// entry, plain or encrypted.
    /// </summary>
    public class DumpSessionKeyModel : BaseModel, IDumpSessionKeyModel
    {
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Nullable checkbox state. Only "== true" counts, so null behaves like false.
        /// </summary>
        private bool? m_Encrypt = false;
        private ObservableCollection<string> m_LogicalChannelList;
        private string m_SelectedLogicalChannel;
        /// <summary>
        /// Key numbers 0x00 to 0x7F (128 entries) and key versions 0x00 to 0xFF (256 entries), each
        /// mapping a hex label to its byte.
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private Dictionary<string, byte> m_KeyVersions;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        /// <summary>
        /// When true, the secret key dump parses and sends SelectedDivInp and sets the diversified
        /// flag. Otherwise it sends a null input.
        /// </summary>
        private bool? m_DiversifyKey = false;
        private ObservableCollection<string> m_DivInpList;
        private string m_SelectedDivInp;
        /// <summary>
        /// Both commands are created on first read of their properties and then reused.
        /// </summary>
        private RelayCommand m_Cmd_SAM_DumpSessionKeyCommand;
        private RelayCommand m_Cmd_SAM_DumpSecretKeyCommand;

        public DumpSessionKeyModel(IUnityContainer container)
            : base("DumpKeys", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            // Applied only to the diversification input. The logical channel is parsed with Hexa,
            // fixed in code.
            DivInputMask = MaskType.FixedLength;

            // The four logical channels of the SAM toolbar.
            m_LogicalChannelList = new ObservableCollection<string> { "0x00", "0x01", "0x02", "0x03" };
            m_SelectedLogicalChannel = m_LogicalChannelList.First();

            m_KeyNumbers = new Dictionary<string, byte>();
            // A byte counter is safe here because it stops at 127.
            for (byte i = 0; i <= 127; i++)
            {
                m_KeyNumbers.Add(string.Format("0x{0:X2}", i), i);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            m_KeyVersions = new Dictionary<string, byte>();
            // An int counter, since a byte compared with 255 would wrap to 0 and loop forever.
            for (int i = 0; i <= 255; i++)
            {
                m_KeyVersions.Add(string.Format("0x{0:X2}", i), (byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersions.First();

            // One default input, selected, used only when DiversifyKey is true.
            m_DivInpList = new ObservableCollection<string> { "0x00000000000000000000000000000000000000000000000000000000000000" };
            m_SelectedDivInp = m_DivInpList.First();
        }

        #region Properties

        public bool? Encrypt
        {
            get { return m_Encrypt; }
            set { m_Encrypt = value; Notify("Encrypt"); }
        }

        public ObservableCollection<string> LogicalChannelList
        {
            get { return m_LogicalChannelList; }
            set { m_LogicalChannelList = value; Notify("LogicalChannelList"); }
        }

        public string SelectedLogicalChannel
        {
            get { return m_SelectedLogicalChannel; }
            set { m_SelectedLogicalChannel = value; Notify("SelectedLogicalChannel"); }
        }

        public Dictionary<string, byte> KeyNumbers
        {
            get { return m_KeyNumbers; }
        }

        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set { m_SelectedKeyNumber = value; Notify("SelectedKeyNumber"); }
        }

        public Dictionary<string, byte> KeyVersions
        {
            get { return m_KeyVersions; }
        }

        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set { m_SelectedKeyVersion = value; Notify("SelectedKeyVersion"); }
        }

        public bool? DiversifyKey
        {
            get { return m_DiversifyKey; }
            set { m_DiversifyKey = value; Notify("DiversifyKey"); }
        }

        public ObservableCollection<string> DivInpList
        {
            get { return m_DivInpList; }
            set { m_DivInpList = value; Notify("DivInpList"); }
        }

        public string SelectedDivInp
        {
            get { return m_SelectedDivInp; }
            set { m_SelectedDivInp = value; Notify("SelectedDivInp"); }
        }

        public MaskType DivInputMask { get; set; }

        #endregion

        #region Commands

        public ICommand Cmd_SAM_DumpSessionKeyCommand
        {
            get
            {
                return m_Cmd_SAM_DumpSessionKeyCommand
                    ?? (m_Cmd_SAM_DumpSessionKeyCommand = new RelayCommand(ExecuteCmd_SAM_DumpSessionKeyCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_SAM_DumpSecretKeyCommand
        {
            get
            {
                return m_Cmd_SAM_DumpSecretKeyCommand
                    ?? (m_Cmd_SAM_DumpSecretKeyCommand = new RelayCommand(ExecuteCmd_SAM_DumpSecretKeyCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Both dump commands share this check, so they are enabled together.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        private void ExecuteCmd_SAM_DumpSessionKeyCommand(object arg)
        {
            // Queued with BeginInvoke, so the call returns at once and the channel and flag are
            // read when the lambda runs.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DumpSessionKey_Crypto crypto = new DumpSessionKey_Crypto();
                crypto.encrypt = Encrypt == true;
                // The selected label is parsed back to its byte, for example "0x02" gives 2, with
                // the Hexa mask fixed in code.
                crypto.logicalChannelNo = HexStringConverter.StringToByte(SelectedLogicalChannel, MaskType.Hexa);

                SamData data = new SamData();
                data.ArgumentMap.Add("Crypto", new List<object>() { crypto, typeof(DumpSessionKey_Crypto) });
                // The returned SamData is not read here.
                m_provider.ExecuteSamCommand("SAM_DumpSessionKey", data);
            }));
        }

        private void ExecuteCmd_SAM_DumpSecretKeyCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DumpSecretKey_Crypto crypto = new DumpSecretKey_Crypto();
                // Both flags mirror their checkboxes, so diversifiedDump is true exactly when
                // divInput below is parsed and not null.
                crypto.encryptedDump = Encrypt == true;
                crypto.diversifiedDump = DiversifyKey == true;

                // Stays null unless DiversifyKey is true. The entry below is added either way,
                // with its type.
                byte[] divInput = null;
                if (DiversifyKey == true)
                {
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInp, DivInputMask);
                }

                SamData data = new SamData();
                data.ArgumentMap.Add("Crypto", new List<object>() { crypto, typeof(DumpSecretKey_Crypto) });
                // Only the Value bytes of the selected pairs are sent. The version goes under the
                // key "KeyV", and these keys are plain strings, so renaming one changes what the
                // provider receives.
                data.ArgumentMap.Add("KeyNo", new List<object>() { SelectedKeyNumber.Value, typeof(byte) });
                data.ArgumentMap.Add("KeyV", new List<object>() { SelectedKeyVersion.Value, typeof(byte) });
                data.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(byte[]) });
                // The returned SamData is not read here.
                m_provider.ExecuteSamCommand("SAM_DumpSecretKey", data);
            }));
        }

        #endregion

        #region BaseModel

        /// <summary>
        /// Execute, Serialize and Deserialize are empty, so these selections are not saved or
        /// restored.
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
    }
}
