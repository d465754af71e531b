/*
 * View model for resetting authentication on a DESFire card, driven in two ways: a relay command
 * the user triggers, and an RfResetEvent from the event aggregator. The command queues one
 * EV2ResetAuth call on the dispatcher with an empty argument map. The event handler, only when the
 * profile's SamReaderFlag is 0, sends EV2ResetAuth and then EV1ResetAuth. Serialization writes and
 * reads nothing.
 */
using System;
using ActionService;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Menu.Core;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using System.Windows.Threading;
using System.Threading;
using GALRENIA.Modules.ModuleISOlayers.Core;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class ResetAuthenticationModel : BaseModel, IResetAuthenticationModel
    {
        private IUnityContainer m_container;
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;

        public ResetAuthenticationModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Reset Authentication", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>("Provider");

            // Subscribes on the UI thread. The final true keeps a strong reference to the handler,
            // so the subscription does not depend on anything else holding this model.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe((obj) =>
            {
                ResetAuth(obj);
            }
            , ThreadOption.UIThread, true);
        }

        #region ICommand Public Properties

        private RelayCommand m_Cmd_ResetAuthCommand;
        public ICommand Cmd_ResetAuthCommand
        {
            get
            {
                // Created on first access and reused afterwards, and enabled only while the
                // provider can run EV2 commands.
                return m_Cmd_ResetAuthCommand ?? (m_Cmd_ResetAuthCommand = new RelayCommand(ExecuteResetAuthCommand, CanExecuteCommand));
            }
        }
        #endregion

        #region Reset Authentication Methods

        /// <summary>
        /// Queued on the model's Dispatcher at normal priority, so the command returns before the
        /// reset is sent.
        /// </summary>
        private void ExecuteResetAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                var data = new ActionService.DesData();
                m_provider.ExecuteDESFireCommand("EV2ResetAuth", data); // zero byte response only
            });
        }

        private void ResetAuth(object obj)
        {
            try
            {
                // When SamReaderFlag is non-zero, the event is ignored and nothing is sent to the
                // card.
                if (ProfileManager.ProfileModel.SamReaderFlag == 0) // if hardware
                {
                    // The global disable-log and disable-history commands run before the resets
                    // and are executed again after them.
                    GlobalCommands.DisableLogCommand.Execute(null, null);
                    GlobalCommands.DisableHistoryCommand.Execute(null, null);

                    var data = new ActionService.DesData();

                    // Sends the EV2 reset first and the EV1 reset second, both with the same empty
                    // DesData, and neither response is checked.
                    m_provider.ExecuteDESFireCommand("EV2ResetAuth", data); // zero byte response only
                    m_provider.ExecuteDESFireCommand("EV1ResetAuth", data); // zero byte response only                
                    GlobalCommands.DisableLogCommand.Execute(null, null);
                    GlobalCommands.DisableHistoryCommand.Execute(null, null);
                }               
            }
            catch (Exception ex)
            {
                // Any exception from the provider or the global commands is shown in a message box
                // titled "ERROR" instead of leaving the event handler.
                System.Windows.MessageBox.Show(ex.Message, "ERROR");
            }
        }

        public override void Execute()
        {
            // do nothing!
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireEV2Command();
        }
        #endregion

        #region Serialize/Deserialize Methods

        /// <summary>
        /// Nothing is persisted for this model, so Serialize and Deserialize write and read no
        /// data.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            // do nothing!
        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            // do nothing!
        }

        #endregion
    }
}
