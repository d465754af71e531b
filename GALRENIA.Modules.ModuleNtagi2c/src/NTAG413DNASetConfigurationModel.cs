/*
 * Sends the card a secure messaging configuration built from a single checkbox value. The command
 * is enabled only while IsSecMsgConf is exactly true and the provider is ready. When run, it
 * queues on the dispatcher a two-byte data block together with the option byte. It sends them as
 * "Set Configuration" through the named Ntagi2c provider.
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
    /// The NTAG 413 DNA "Set Configuration " page: the secure messaging configuration, whose one
    /// setting turns chained writing off.
    /// </summary>
    public class NTAG413DNASetConfigurationModel : BaseModel, INTAG413DNASetConfigurationModel
    {
        private const byte OPTION_SEC_MSG_CONFIG = 0x04;

        private readonly IProvider m_provider;
        private RelayCommand m_Cmd_SetConfigurationCommand;
        /// <summary>
        /// Nullable; a null value is treated like false when the data bytes are built.
        /// </summary>
        private bool? m_IsDisableChainedWriting = false;
        private bool? m_IsSecMsgConf = true;

        public NTAG413DNASetConfigurationModel(IUnityContainer container)
            : base("Set Configuration ", container)
        {
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");
        }

        public bool? IsDisableChainedWriting
        {
            get { return m_IsDisableChainedWriting; }
            set { m_IsDisableChainedWriting = value; Notify("IsDisableChainedWriting"); }
        }

        public bool? IsSecMsgConf
        {
            get { return m_IsSecMsgConf; }
            set { m_IsSecMsgConf = value; Notify("IsSecMsgConf"); }
        }

        public ICommand Cmd_SetConfigurationCommand
        {
            get { return m_Cmd_SetConfigurationCommand ?? (m_Cmd_SetConfigurationCommand = new RelayCommand(ExecuteSetConfiguration, CanExecuteCommand)); }
        }

        private bool CanExecuteCommand(object arg)
        {
            // A false or null IsSecMsgConf disables the command whatever the provider reports.
            return IsSecMsgConf == true && m_provider.CanExecuteNtagi2cCommand();
        }

        private void ExecuteSetConfiguration(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // Secure messaging configuration: bit 2 of the second byte turns chained writing off.
                byte[] data = new byte[2];
                // Byte 0 stays zero; checked gives data 00 04, while unchecked or null gives 00
                // 00.
                data[1] = (byte)(IsDisableChainedWriting == true ? 4 : 0);
                Ntagi2cData inputData = new Ntagi2cData();
                inputData.ArgumentMap.Add("Option", new List<object>() { OPTION_SEC_MSG_CONFIG, typeof(byte) });
                inputData.ArgumentMap.Add("Data", new List<object>() { data, typeof(byte[]) });
                // The reply is not read, so the page records nothing from it.
                m_provider.ExecuteNtagi2cCommand("Set Configuration", inputData);
            }));
        }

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
