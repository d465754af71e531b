using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// specifies the PowerSaving model
    /// </summary>
    public class PowerSavingModel : BaseModel, IPowerSavingModel
    {
         /// <summary>
        /// specifies the SAM Provider Object used in this plugin 
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// specifies the container for unity IoC framework
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// specifies the SAM_Sleep Command for the Sleep Button in the UI
        /// </summary>
        private RelayCommand m_Cmd_SAM_SleepCommand;

        /// <summary>
        /// constructor for the model
        /// </summary>
        /// <param name="container">specifies the container</param>
        public PowerSavingModel(IUnityContainer container)
            : base("PowerSaving", container)
        {
            m_container = container;
            // The provider is resolved by the name "SAMProvider", so that name must stay in step
            // with the name it is registered under in the container.
            m_provider = m_container.Resolve<IProvider>("SAMProvider");
        }
        
        /// <summary>
        /// getter and setter for the SAM_Sleep Command.
        /// </summary>
        public ICommand Cmd_SAM_SleepCommand
        {
            get
            {
                return m_Cmd_SAM_SleepCommand ?? (m_Cmd_SAM_SleepCommand = new RelayCommand(ExecuteCmd_SAM_SleepCommand, CanExecuteCommand));
            }
        }

        #region Methods

        /// <summary>
        /// specifies the Execute method of the model
        /// </summary>
        public override void Execute()
        {

        }

        /// <summary>
        /// Descrialize the Object
        /// </summary>
        /// <param name="stream">stream to read from</param>
        /// <param name="formatter">specifies the formatter to use</param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// Serialize the Object
        /// </summary>
        /// <param name="stream">stream to write to</param>
        /// <param name="formatter">specifies the formatter to use</param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// can Execute Commands
        /// </summary>
        /// <param name="arg">specifies the command argument</param>
        /// <returns>true if can Execute the Command</returns>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// Executes SAM_SleepCommand from the provider
        /// </summary>
        /// <param name="arg">meta data for the command execution</param>
        private void ExecuteCmd_SAM_SleepCommand(object arg)
        {
            // The provider call is queued on the dispatcher and so runs on the UI thread, in the
            // same way as the commands on the MFRC52X screen.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // SAM_Sleep is sent with an empty argument map, because the command takes no
                // parameters from this screen.
                SamData data = new SamData();
                m_provider.ExecuteSamCommand("SAM_Sleep", data);

            }));
        }

        #endregion
    }
}
