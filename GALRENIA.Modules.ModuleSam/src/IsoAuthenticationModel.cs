/*
 * Holds the hex text of the SAM's challenge and of both cryptograms, and sends them to the SAM
 * through the provider registered as "SAMProvider". GetChallenge sends the chosen length and
 * writes the reply into Rnd_PICC1. External authenticate sends the chosen key number and version
 * with the bytes of ekNo1 and keeps no reply. Internal authenticate sends the bytes of Rnd_PCD2
 * and writes the reply into ekNo2. No call order is enforced here: the fields link the steps only
 * through what the user reads and types, and all three commands share one enable check and queue
 * their work on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// View model for the ISO authentication with the SAM: the SAM's challenge (Rnd_PICC1), the
    /// host's answer to it (ekNo1, external authenticate), and the host's challenge (Rnd_PCD2)
    /// with the SAM's answer (ekNo2, internal authenticate).
    /// </summary>
    public class IsoAuthenticationModel : BaseModel, IIsoAuthenticationModel
    {
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        private Dictionary<string, byte> m_NoOfRndBytes;
        private KeyValuePair<string, byte> m_SelectedNoOfRndBytes;
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private Dictionary<string, byte> m_KeyVersions;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private string m_ekNo1 = string.Empty;
        private string m_ekNo2 = string.Empty;
        private string m_Rnd_PICC1 = string.Empty;
        private string m_Rnd_PCD2 = string.Empty;
        private RelayCommand m_Cmd_SAM_GetChallengeCommand;
        private RelayCommand m_Cmd_SAM_IsoExternalAuthenticateCommand;
        private RelayCommand m_Cmd_SAM_IsoInternalAuthenticateCommand;

        public IsoAuthenticationModel(IUnityContainer container)
            : base("ISOAuthentication", container)
        {
            m_container = container;
            // Resolving by name needs a registration under exactly "SAMProvider"; without one,
            // Unity throws and the model is not built.
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            RndPICC1Mask = MaskType.Hexa;
            RndPCD2Mask = MaskType.Hexa;
            ekNo1Mask = MaskType.Hexa;
            ekNo2Mask = MaskType.Hexa;

            // An 8-byte challenge for DES keys, 16 bytes for AES keys.
            m_NoOfRndBytes = new Dictionary<string, byte> { { "8", 8 }, { "16", 16 } };
            m_SelectedNoOfRndBytes = m_NoOfRndBytes.First();

            m_KeyNumbers = new Dictionary<string, byte>();
            // A byte counter can end here because 127 + 1 still fits in a byte. The version loop
            // below uses int, since a byte compared with <= 255 never becomes false. This loop
            // gives 128 keys; for example i = 10 gives "0x0A".
            for (byte i = 0; i <= 127; i++)
            {
                m_KeyNumbers.Add(string.Format("0x{0:X2}", i), i);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            m_KeyVersions = new Dictionary<string, byte>();
            for (int i = 0; i <= 255; i++)
            {
                // This gives 256 entries, "0x00" to "0xFF". The cast loses nothing because i never
                // passes 255.
                m_KeyVersions.Add(string.Format("0x{0:X2}", i), (byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersions.First();
        }

        #region Properties

        public Dictionary<string, byte> NoOfRndBytes
        {
            get { return m_NoOfRndBytes; }
        }

        public KeyValuePair<string, byte> SelectedNoOfRndBytes
        {
            get { return m_SelectedNoOfRndBytes; }
            // Each setter raises its change notice with a literal name, which must keep matching
            // the property name or bound controls will not refresh.
            set { m_SelectedNoOfRndBytes = value; Notify("SelectedNoOfRndBytes"); }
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

        public string ekNo1
        {
            get { return m_ekNo1; }
            set { m_ekNo1 = value; Notify("ekNo1"); }
        }

        public string ekNo2
        {
            get { return m_ekNo2; }
            set { m_ekNo2 = value; Notify("ekNo2"); }
        }

        public string Rnd_PICC1
        {
            get { return m_Rnd_PICC1; }
            set { m_Rnd_PICC1 = value; Notify("Rnd_PICC1"); }
        }

        public string Rnd_PCD2
        {
            get { return m_Rnd_PCD2; }
            set { m_Rnd_PCD2 = value; Notify("Rnd_PCD2"); }
        }

        /// <summary>
        /// These plain auto-properties raise no notice, so a mask changed after construction is not
        /// pushed to the view. In this class only ekNo1Mask and RndPCD2Mask also steer the
        /// hex-to-byte conversion.
        /// </summary>
        public MaskType RndPICC1Mask { get; set; }
        public MaskType RndPCD2Mask { get; set; }
        public MaskType ekNo1Mask { get; set; }
        public MaskType ekNo2Mask { get; set; }

        #endregion

        #region Commands

        public ICommand Cmd_SAM_GetChallengeCommand
        {
            get
            {
                // The command is built on first read and reused after that; all three commands
                // share CanExecuteCommand.
                return m_Cmd_SAM_GetChallengeCommand
                    ?? (m_Cmd_SAM_GetChallengeCommand = new RelayCommand(ExecuteCmd_SAM_GetChallengeCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_SAM_IsoExternalAuthenticateCommand
        {
            get
            {
                return m_Cmd_SAM_IsoExternalAuthenticateCommand
                    ?? (m_Cmd_SAM_IsoExternalAuthenticateCommand = new RelayCommand(ExecuteCmd_SAM_IsoExternalAuthenticateCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_SAM_IsoInternalAuthenticateCommand
        {
            get
            {
                return m_Cmd_SAM_IsoInternalAuthenticateCommand
                    ?? (m_Cmd_SAM_IsoInternalAuthenticateCommand = new RelayCommand(ExecuteCmd_SAM_IsoInternalAuthenticateCommand, CanExecuteCommand));
            }
        }

        private bool CanExecuteCommand(object arg)
        {
            // Each query asks the provider again, so the answer follows its current readiness and
            // mode. In AV3 mode all three commands are disabled.
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        private void ExecuteCmd_SAM_GetChallengeCommand(object arg)
        {
            // BeginInvoke queues the work and returns, so the command handler finishes before the
            // SAM call runs. The queued lambda reads the selections when it runs, not when the
            // button was pressed.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                SamData data = new SamData();
                // Each argument is a two-item list of the value and its type; here the value is
                // the byte 8 or 16.
                data.ArgumentMap.Add("NumRndBytes", new List<object>() { SelectedNoOfRndBytes.Value, typeof(byte) });
                SamData result = m_provider.ExecuteSamCommand("SAM_GetChallenge", data);
                // On a null result (the provider returns null in preview mode or when the service
                // returns none) or on a nonzero status, Rnd_PICC1 keeps its old text.
                if (result != null && result.Status == 0)
                {
                    // A reply without "RndBytes" would throw KeyNotFoundException inside the
                    // queued lambda.
                    Rnd_PICC1 = HexStringConverter.ByteArrayToString((byte[])result.ArgumentMap["RndBytes"][0]);
                }
            }));
        }

        private void ExecuteCmd_SAM_IsoExternalAuthenticateCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                SamData data = new SamData();
                data.ArgumentMap.Add("KeyNo", new List<object>() { SelectedKeyNumber.Value, typeof(byte) });
                data.ArgumentMap.Add("KeyV", new List<object>() { SelectedKeyVersion.Value, typeof(byte) });
                data.ArgumentMap.Add("EncRnd", new List<object>() { HexStringConverter.StringToByteArray(ekNo1, ekNo1Mask), typeof(byte[]) });
                // The result is not read; success or failure shows only in the history entry and
                // status that the provider publishes.
                m_provider.ExecuteSamCommand("SAM_IsoExternalAuthenticate", data);
            }));
        }

        private void ExecuteCmd_SAM_IsoInternalAuthenticateCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                SamData data = new SamData();
                data.ArgumentMap.Add("RPcd2", new List<object>() { HexStringConverter.StringToByteArray(Rnd_PCD2, RndPCD2Mask), typeof(byte[]) });
                SamData result = m_provider.ExecuteSamCommand("SAM_IsoInternalAuthenticate", data);
                if (result != null && result.Status == 0)
                {
                    // Same rule as for the challenge: ekNo2 changes only on a non-null result with
                    // status 0.
                    ekNo2 = HexStringConverter.ByteArrayToString((byte[])result.ArgumentMap["EncResp"][0]);
                }
            }));
        }

        #endregion

        #region BaseModel

        /// <summary>
        /// These overrides are empty, so running, saving or loading this model does nothing, and
        /// the typed values are not kept.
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
