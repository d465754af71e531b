/*
 * Builds and sends one DESFire Light SetConfiguration command from the page's check boxes,
 * choosing a single option byte and its data. The flags inherited from the EV2 page and the five
 * added here are tested in a fixed order, and the first true flag decides; options are never
 * merged. Six options take their bytes from the shared ConfigurationData text, while the rest are
 * built from check boxes. The command is queued on the Dispatcher, and its result is not read.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The DESFire Light " Set Configuration " page. It keeps the EV2 page's settings (PICC
    /// configuration with the random ID flag, user ATS, secure messaging with chained writing,
    /// capability data) and adds the Light's application, value file, file, failed
    /// authentication counter and hardware configuration, whose bytes are given in
    /// ConfigurationData. One option is sent per command.
    /// </summary>
    public class DESLightSetConfigurationModel : EV2SetConfigurationModel, IDESLightSetConfigurationModel
    {
        // The option byte of each configuration part.
        private const byte OPTION_PICC_CONFIG = 0x00;
        private const byte OPTION_USER_ATS = 0x02;
        private const byte OPTION_SEC_MSG_CONFIG = 0x04;
        private const byte OPTION_CAPABILITY_DATA = 0x05;
        private const byte OPTION_APP_CONFIG = 0x06;
        private const byte OPTION_VALUE_FILE_CONFIG = 0x07;
        private const byte OPTION_FILE_CONFIG = 0x08;
        private const byte OPTION_FAILED_AUTH_CONFIG = 0x0A;
        private const byte OPTION_HW_CONFIG = 0x0B;

        /// <summary>
        /// Resolved here under "Provider" for this class's own command.
        /// </summary>
        private readonly IProvider m_provider;
        private RelayCommand m_Cmd_DESLightSetConfiguration;
        /// <summary>
        /// These flags are nullable like the inherited ones; only true selects an option, so null
        /// counts as unchecked.
        /// </summary>
        private bool? m_SetAppCfgData = false;
        private bool? m_SetValueFileCfgData = false;
        private bool? m_SetFileCfgData = false;
        private bool? m_SetFailedAuthCfgData = false;
        private bool? m_SetHWCfgData = false;
        private string m_ConfigurationData = "";

        public DESLightSetConfigurationModel(IUnityContainer container)
            : base(container)
        {
            m_provider = container.Resolve<IProvider>("Provider");
        }

        public bool? SetAppCfgData
        {
            get { return m_SetAppCfgData; }
            set { m_SetAppCfgData = value; Notify("SetAppCfgData"); }
        }

        public bool? SetValueFileCfgData
        {
            get { return m_SetValueFileCfgData; }
            set { m_SetValueFileCfgData = value; Notify("SetValueFileCfgData"); }
        }

        public bool? SetFileCfgData
        {
            get { return m_SetFileCfgData; }
            set { m_SetFileCfgData = value; Notify("SetFileCfgData"); }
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

        /// <summary>
        /// The data bytes (hex) of the capability, application, value file, file, failed
        /// authentication and hardware configuration.
        /// </summary>
        public string ConfigurationData
        {
            get { return m_ConfigurationData; }
            set { m_ConfigurationData = value; Notify("ConfigurationData"); }
        }

        public ICommand Cmd_DESLightSetConfiguration
        {
            get { return m_Cmd_DESLightSetConfiguration ?? (m_Cmd_DESLightSetConfiguration = new RelayCommand(ExecuteSetConfiguration, CanExecuteCommand)); }
        }

        /// <summary>
        /// Gated on the provider's DESFire Light check.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireLightCommand();
        }

        private void ExecuteSetConfiguration(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                byte option;
                byte[] data;

                // User ATS takes priority over every other flag; its bytes come from the inherited
                // SelectedUserATSValues text.
                if (SetUserATS == true)
                {
                    option = OPTION_USER_ATS;
                    data = SelectedUserATSValues.StringToByteArray();
                }
                else if (SetSecMsgConf == true)
                {
                    option = OPTION_SEC_MSG_CONFIG;
                    // Two bytes: byte 0 stays 0, and byte 1 is 0x04 when chained writing is
                    // checked and 0x00 otherwise.
                    data = new byte[2];
                    data[1] = (byte)(IschkdisChainedWrt == true ? 4 : 0);
                }
                else if (SetVCData == true || SetAppCfgData == true || SetValueFileCfgData == true || SetFileCfgData == true
                    || SetFailedAuthCfgData == true || SetHWCfgData == true)
                {
                    // The first true flag wins, in the order capability, application, value file,
                    // file, failed authentication. The last arm, hardware, is reached only when
                    // SetHWCfgData is the one true flag of the six. For example, with
                    // SetAppCfgData and SetHWCfgData both true, option 0x06 is sent.
                    option = (SetVCData == true) ? OPTION_CAPABILITY_DATA : (SetAppCfgData == true) ? OPTION_APP_CONFIG
                        : (SetValueFileCfgData == true) ? OPTION_VALUE_FILE_CONFIG : (SetFileCfgData == true) ? OPTION_FILE_CONFIG
                        : (SetFailedAuthCfgData == true) ? OPTION_FAILED_AUTH_CONFIG : OPTION_HW_CONFIG;
                    // All six options read the same ConfigurationData, so it must hold the bytes
                    // for whichever option is chosen.
                    data = ConfigurationData.StringToByteArray();
                }
                else
                {
                    // PICC configuration: bit 1 turns the random ID on.
                    option = OPTION_PICC_CONFIG;
                    // Reached only when no other flag is true. For example, if everything else is
                    // unchecked and the random ID box is checked, the data is the single byte
                    // 0x02.
                    data = new byte[] { (byte)(IsISORndIdChkd == true ? 1 << 1 : 0) };
                }
                DesData inputData = new DesData();
                // Option and data go to the provider as an argument map, with each value paired
                // with its type.
                inputData.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                inputData.ArgumentMap.Add("Data", new List<object>() { data, typeof(byte[]) });
                // The returned DesData is not kept or inspected.
                m_provider.ExecuteDESFireCommand("DESLightSetConfiguration", inputData);
            }));
        }
    }
}
