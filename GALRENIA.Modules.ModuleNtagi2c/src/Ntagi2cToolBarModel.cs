/*
 * Backs the NTAG page's toolbar buttons. Each button is a lazily built RelayCommand that resolves
 * a model from the Unity container on every click and runs one or two of its commands. Every
 * command on a resolved model is checked with CanExecute first, so an unavailable step is skipped
 * silently. All six buttons share one enable rule, taken from the MICORE model's RF reset command.
 * Card activation also publishes RATSPPSEvent.
 */
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The NTAG page's toolbar: RF field and card activation through the NTAG page's own
    /// ISO14443-3 and -4 models.
    /// </summary>
    public class Ntagi2cToolBarModel : INtagi2cToolBarModel
    {
        /// <summary>
        /// Used on every click and CanExecute query to resolve the MICORE model and the named
        /// ISO14443A layer 3 and 4 models, so the latest registrations are always used.
        /// </summary>
        readonly IUnityContainer m_container;
        /// <summary>
        /// Used only by ExecuteActivateCard to publish RATSPPSEvent.
        /// </summary>
        readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Each command is null until its property is first read, then kept for the toolbar's
        /// lifetime.
        /// </summary>
        private RelayCommand m_resetCommand;
        private RelayCommand m_FieldOffCommand;
        private RelayCommand m_FieldOnCommand;
        private RelayCommand m_ActivateIdleCommand;
        private RelayCommand m_RATSPPSCommand;
        private RelayCommand m_ActivateCardCommand;

        public Ntagi2cToolBarModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
        }


        public ICommand ResetCommand
        {
            get { return m_resetCommand ?? (m_resetCommand = new RelayCommand(ExecuteReset, CanExecuteCommand)); }

        }

        public ICommand ActivateIdleCommand
        {
            get { return m_ActivateIdleCommand ?? (m_ActivateIdleCommand = new RelayCommand(ExecuteActivateIdle, CanExecuteCommand)); }
        }

        public ICommand RATSPPSCommand
        {
            get { return m_RATSPPSCommand ?? (m_RATSPPSCommand = new RelayCommand(ExecuteRATSPPS, CanExecuteCommand)); }
        }

        public ICommand FieldOffCommand
        {
            get { return m_FieldOffCommand ?? (m_FieldOffCommand = new RelayCommand(ExecuteFieldOff, CanExecuteCommand)); }
        }
        public ICommand FieldOnCommand
        {
            get { return m_FieldOnCommand ?? (m_FieldOnCommand = new RelayCommand(ExecuteFieldOn, CanExecuteCommand)); }
        }


        public ICommand ActivateCardCommand
        {
            get { return m_ActivateCardCommand ?? (m_ActivateCardCommand = new RelayCommand(ExecuteActivateCard, CanExecuteCommand)); }
        }



        #region Command Handling



        /// <summary>
        /// Every toolbar button is enabled by this one check: whether the MICORE model's RF reset
        /// command can execute. The argument is ignored.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            var model = m_container.Resolve<IMICOREModel>();
            // Resolves the model again on every query instead of caching it.
            return model.Cmd_RfResetCommand.CanExecute(null);
        }

        /// <summary>
        /// The enable check looks at the MICORE reset command, but the click runs the layer 3
        /// model's RFResetCommand.
        /// </summary>
        private void ExecuteReset(object arg)
        {
            // The name must match the container registration exactly, or Resolve will not return
            // the layer 3 model the toolbar expects.
            var model = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");

            if (model.RFResetCommand.CanExecute(null))
                model.RFResetCommand.Execute(null);
        }

        private void ExecuteActivateIdle(object arg)
        {
            var model = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");

            if (model.ActivateIdleCommand.CanExecute(null))
                model.ActivateIdleCommand.Execute(null);
        }

        /// <summary>
        /// Runs GetATS and then PPS on the layer 4 model. Each step has its own CanExecute check.
        /// </summary>
        private void ExecuteRATSPPS(object arg)
        {
            IISO14443AL4Model model = m_container.Resolve<IISO14443AL4Model>("ISO14443A Layer 4");

            if (model.GetATSCommand.CanExecute(null))
                model.GetATSCommand.Execute(null);

            // Checked on its own, so PPS is still attempted even if GetATS was skipped.
            if (model.PPSCommand.CanExecute(null))
                model.PPSCommand.Execute(null);
        }

        /// <summary>
        /// Field off and field on go to the MICORE model, not to the ISO14443A layer models.
        /// </summary>
        private void ExecuteFieldOff(object arg)
        {
            var model = m_container.Resolve<IMICOREModel>();
            if (model.Cmd_FieldOffCommand.CanExecute(null))
                model.Cmd_FieldOffCommand.Execute(null);
        }

        private void ExecuteFieldOn(object arg)
        {
            var model = m_container.Resolve<IMICOREModel>();
            if (model.Cmd_FieldOnCommand.CanExecute(null))
                model.Cmd_FieldOnCommand.Execute(null);
        }


        /// <summary>
        /// Activates the card through the layer 4 model and publishes RATSPPSEvent only if
        /// activation was allowed.
        /// </summary>
        private void ExecuteActivateCard(object arg)
        {
            var model = m_container.Resolve<IISO14443AL4Model>("ISO14443A Layer 4");

            if (model.ActivateCardCommand.CanExecute(null))
            {
                model.ActivateCardCommand.Execute(null);

                // Published after Execute returns, with a new empty object as the payload, so
                // subscribers learn only that an activation was started.
                m_eventAggregator.GetEvent<RATSPPSEvent>().Publish(new object());
            }
        }
        #endregion
    }
}
