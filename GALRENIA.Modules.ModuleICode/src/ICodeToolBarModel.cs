/*
 * Keeps the toolbar's selected-tag UID and status in step with the inventory through four
 * aggregator events, all handled on the UI thread. Select and Ready copy both values from the
 * ICODE provider, StayQuiet changes only the status, and RfReset blanks both. The four commands
 * are created lazily and forward to the reader model or the named ISO14443A layer 3 model, which
 * are resolved from the container on every call. All four share one CanExecute that mirrors
 * whether the reader's RF reset can run. The Execute, Serialize and Deserialize overrides do
 * nothing, so no toolbar state is saved or restored.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// The ICODE toolbar: the UID and state of the tag the inventory selected or reset to ready,
    /// and the reader's reset, field and activate-idle commands. An RF reset clears the tag.
    /// </summary>
    public class ICodeToolBarModel : BaseModel, IICodeToolBarModel
    {
        #region Data Members

        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private RelayCommand m_resetCommand;
        private RelayCommand m_FieldOffCommand;
        private RelayCommand m_FieldOnCommand;
        private RelayCommand m_ActivateIdleCommand;
        private string m_selUIDtxt;
        private string m_selStatustxt;

        #endregion

        #region Constructor

        public ICodeToolBarModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(ICodeCommandNames.ICode_ToolBar, container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;

            // The final true keeps a strong reference to this subscriber in the aggregator, so the
            // handlers stay subscribed as long as the aggregator holds them. UIThread dispatching
            // lets the setters raise Notify on the dispatcher thread.
            m_eventAggregator.GetEvent<SelectEvent>().Subscribe(ShowSelectedTag, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<ReadyEvent>().Subscribe(ShowSelectedTag, ThreadOption.UIThread, true);
            // Only the status changes, so the UID of the tag that went quiet stays on the toolbar.
            m_eventAggregator.GetEvent<StayQuiet>().Subscribe(obj => SelStatustxt = "Quiet", ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearTag, ThreadOption.UIThread, true);
        }

        #endregion

        #region Properties

        public ICommand ResetCommand
        {
            // The ?? operator creates the command on first read and stores it, so every binding
            // gets the same instance afterwards.
            get { return m_resetCommand ?? (m_resetCommand = new RelayCommand(ExecuteReset, CanExecuteCommand)); }
        }

        public ICommand FieldOffCommand
        {
            get { return m_FieldOffCommand ?? (m_FieldOffCommand = new RelayCommand(ExecuteFieldOff, CanExecuteCommand)); }
        }

        public ICommand FieldOnCommand
        {
            get { return m_FieldOnCommand ?? (m_FieldOnCommand = new RelayCommand(ExecuteFieldOn, CanExecuteCommand)); }
        }

        public ICommand ActivateIdleCommand
        {
            get { return m_ActivateIdleCommand ?? (m_ActivateIdleCommand = new RelayCommand(ExecuteActivateIdle, CanExecuteCommand)); }
        }

        public string SelUIDtxt
        {
            get { return m_selUIDtxt; }
            set
            {
                // There is no equality check, so Notify fires even when the same value is set
                // again, for example when the same tag is selected twice.
                m_selUIDtxt = value;
                Notify("SelUIDtxt");
            }
        }

        public string SelStatustxt
        {
            get { return m_selStatustxt; }
            set
            {
                m_selStatustxt = value;
                Notify("SelStatustxt");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The reader commands can run while the reader's RF reset can.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            // Resolving on each call uses whatever IMICOREModel the container returns at that
            // moment, rather than an instance stored at construction.
            IMICOREModel micore = m_container.Resolve<IMICOREModel>();
            return micore.Cmd_RfResetCommand.CanExecute(null);
        }

        /// <summary>
        /// The protocol layer's RF reset, which tells every page that the field was reset.
        /// </summary>
        private void ExecuteReset(object arg)
        {
            // Resolved by its registration name. If the layer's command cannot run, the click is
            // skipped without running it or reporting anything.
            IISO14443AL3Model l3 = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");
            if (l3.RFResetCommand.CanExecute(null))
                l3.RFResetCommand.Execute(null);
        }

        private void ExecuteFieldOff(object arg)
        {
            IMICOREModel micore = m_container.Resolve<IMICOREModel>();
            if (micore.Cmd_FieldOffCommand.CanExecute(null))
                micore.Cmd_FieldOffCommand.Execute(null);
        }

        private void ExecuteFieldOn(object arg)
        {
            IMICOREModel micore = m_container.Resolve<IMICOREModel>();
            if (micore.Cmd_FieldOnCommand.CanExecute(null))
                micore.Cmd_FieldOnCommand.Execute(null);
        }

        private void ExecuteActivateIdle(object arg)
        {
            IISO14443AL3Model l3 = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");
            if (l3.ActivateIdleCommand.CanExecute(null))
                l3.ActivateIdleCommand.Execute(null);
        }

        /// <summary>
        /// The tag the Provider holds after the inventory's Select or Reset to Ready.
        /// </summary>
        private void ShowSelectedTag(object obj)
        {
            // The values are copied at the moment the event arrives, so later changes in the
            // provider do not appear until the next Select or Ready event.
            IProvider provider = m_container.Resolve<IProvider>("ICodeProvider");
            SelUIDtxt = provider.SelectedUid;
            SelStatustxt = provider.SelStatus;
        }

        private void ClearTag(object obj)
        {
            // Both values are set to empty strings rather than null.
            SelUIDtxt = "";
            SelStatustxt = "";
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Left empty; the toolbar state lives only in memory, and after a restart it stays blank
        /// until the next Select or Ready event.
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
