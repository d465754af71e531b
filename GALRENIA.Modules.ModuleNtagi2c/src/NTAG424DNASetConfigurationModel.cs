/*
 * Sends one NTAG 424 DNA Set Configuration command built from the page's check boxes.
 * ExecuteSetConfiguration picks a single option byte in a fixed order of preference: secure
 * messaging first, then capability, failed authentication and hardware configuration. It falls
 * back to PICC configuration when none of these is checked, builds the matching data bytes and
 * passes both to the provider. The work is queued on the dispatcher, and the command runs only
 * while the provider allows commands.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The NTAG 424 DNA "Set Configuration" pages: PICC configuration with the random ID flag,
    /// secure messaging with chained writing, and the capability, failed authentication counter
    /// and hardware configuration, whose bytes are given in ConfigurationData. One option is sent
    /// per command.
    /// </summary>
    public class NTAG424DNASetConfigurationModel : BaseModel, INTAG424DNASetConfigurationModel
    {
        // The option byte of each configuration part.
        private const byte OPTION_PICC_CONFIG = 0x00;
        /// <summary>
        /// Only one option is sent per command, so setting several parts takes several runs.
        /// </summary>
        private const byte OPTION_SEC_MSG_CONFIG = 0x04;
        private const byte OPTION_CAPABILITY_DATA = 0x05;
        private const byte OPTION_FAILED_AUTH_CONFIG = 0x0A;
        private const byte OPTION_HW_CONFIG = 0x0B;

        private readonly IProvider m_provider;
        private RelayCommand m_Cmd_NTAG424DNASetConfiguration;
        private bool? m_SetPiccConfig = true;
        private bool? m_SetSecMsgConf = false;
        private bool? m_SetVCData = false;
        private bool? m_SetFailedAuthCfgData = false;
        private bool? m_SetHWCfgData = false;
        /// <summary>
        /// Nullable booleans for three-state check boxes; the code treats only true as set.
        /// </summary>
        private bool? m_IsISORndIdChkd = false;
        private bool? m_IsDisableChainedWriting = false;
        private string m_ConfigurationData = "";

        public NTAG424DNASetConfigurationModel(IUnityContainer container)
            : base("Set Configuration", container)
        {
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");
        }

        public bool? SetPiccConfig
        {
            get { return m_SetPiccConfig; }
            set { m_SetPiccConfig = value; Notify("SetPiccConfig"); }
        }

        public bool? SetSecMsgConf
        {
            get { return m_SetSecMsgConf; }
            set { m_SetSecMsgConf = value; Notify("SetSecMsgConf"); }
        }

        public bool? SetVCData
        {
            get { return m_SetVCData; }
            set { m_SetVCData = value; Notify("SetVCData"); }
        }

        public bool? SetFailedAuthCfgData
        {
            get { return m_SetFailedAuthCfgData; }
            set { m_SetFailedAuthCfgData = value; Notify("SetFailedAuthCfgData"); }
        }

        public bool? SetHWCfgData
        {
            get { return m_SetHWCfgData; }
            set { m_SetHWCfgData = value; Notify("SetHWCfgData"); }
        }

        public bool? IsISORndIdChkd
        {
            get { return m_IsISORndIdChkd; }
            set { m_IsISORndIdChkd = value; Notify("IsISORndIdChkd"); }
        }

        public bool? IsDisableChainedWriting
        {
            get { return m_IsDisableChainedWriting; }
            set { m_IsDisableChainedWriting = value; Notify("IsDisableChainedWriting"); }
        }

        /// <summary>
        /// The data bytes (hex) of the capability, failed authentication and hardware configuration.
        /// </summary>
        public string ConfigurationData
        {
            get { return m_ConfigurationData; }
            set { m_ConfigurationData = value; Notify("ConfigurationData"); }
        }

        public ICommand Cmd_NTAG424DNASetConfiguration
        {
            // Created once on first use, so the binding keeps one command whose enabled state
            // follows CanExecuteCommand.
            get { return m_Cmd_NTAG424DNASetConfiguration ?? (m_Cmd_NTAG424DNASetConfiguration = new RelayCommand(ExecuteSetConfiguration, CanExecuteCommand)); }
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        private void ExecuteSetConfiguration(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                byte option;
                byte[] data;

                // Secure messaging wins over every other box: with it checked, the capability,
                // authentication and hardware boxes and ConfigurationData are ignored.
                if (SetSecMsgConf == true)
                {
                    option = OPTION_SEC_MSG_CONFIG;
                    data = new byte[2];
                    // Two data bytes, the first always zero; the second is 0x04 (bit 2) when
                    // chained writing is disabled, otherwise zero.
                    data[1] = (byte)(IsDisableChainedWriting == true ? 4 : 0);
                }
                else if (SetVCData == true || SetFailedAuthCfgData == true || SetHWCfgData == true)
                {
                    // Among the three data-driven parts the first checked wins, capability over
                    // failed authentication over hardware configuration, and all of them send the
                    // same ConfigurationData bytes.
                    option = (SetVCData == true) ? OPTION_CAPABILITY_DATA : (SetFailedAuthCfgData == true) ? OPTION_FAILED_AUTH_CONFIG
                        : OPTION_HW_CONFIG;
                    // The hex text is sent as typed; its length is not checked here.
                    data = ConfigurationData.StringToByteArray();
                }
                else
                {
                    // PICC configuration: bit 1 turns the random ID on.
                    option = OPTION_PICC_CONFIG;
                    // With random ID checked the byte is 1 << 1 = 0x02, otherwise 0x00.
                    data = new byte[] { (byte)(IsISORndIdChkd == true ? 1 << 1 : 0) };
                }
                Ntagi2cData inputData = new Ntagi2cData();
                // Each argument is the value followed by its type.
                inputData.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                inputData.ArgumentMap.Add("Data", new List<object>() { data, typeof(byte[]) });
                m_provider.ExecuteNtagi2cCommand("NTAG424DNA Set Configuration", inputData);
            }));
        }

        /// <summary>
        /// Execute, Serialize and Deserialize do nothing: the page acts only through its command,
        /// and it writes and reads none of its settings when serialized.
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
    }
}
