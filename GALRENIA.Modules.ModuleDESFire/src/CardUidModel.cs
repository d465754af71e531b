/*
 * Shows a DESFire card UID in the UI. A lazily built command asks the provider to run
 * "EV2GetCardUID" on the dispatcher and, when the status is 0, stores the returned bytes as a hex
 * string in CardUID, which raises a change notification. Four aggregator events clear the value,
 * but only while the navigator's module name contains DESFIRE. The command's enabled state comes
 * from the provider's EV2 check. Execute, Serialize and Deserialize have empty bodies.
 */
using System;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;
using ActionService;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Linq;
using System.Windows;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using System.IO;
using System.Threading;
using System.Runtime.Serialization;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// DESFire UI Model user control associated with the card UID element.
    /// </summary>
    public class CardUidModel : BaseModel, ICardUidModel
    {
        #region Package Attributes

        private IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private IProvider m_provider;
        private RelayCommand m_Cmd_GetCardUIDCommand;
        private string m_CardUID = "";

        #endregion

        #region Constructor(s)
        /// <summary>
        /// Construct a DESFire card UID user control.
        /// </summary>
        ///
        /// <param name="container">The IUnityContainer instance.</param>
        /// <param name="eventAggregator">The IEventAggregator instance.</param>
        public CardUidModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Get Card UID ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Resolved once under the registration name "Provider" and shared by the command and
            // its can-execute check.
            m_provider = m_container.Resolve<IProvider>("Provider");

            // initialize events
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearDesCardUID, ThreadOption.UIThread, true);
            // Each subscription runs ClearDesCardUID on the UI thread, and passing true makes the
            // event keep a strong reference to this model.
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(ClearDesCardUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesCardUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesCardUID, ThreadOption.UIThread, true); 
        }
        #endregion

        #region Properties
        public ICommand Cmd_DESGetCardUIDCommand
        {
            get
            {
                // Built on first read and then reused, so every binding gets the same command
                // instance.
                if (m_Cmd_GetCardUIDCommand == null)
                {
                    m_Cmd_GetCardUIDCommand = new RelayCommand(ExecuteGetCardUIDCommand, CanExecuteCommand);
                }

                return m_Cmd_GetCardUIDCommand;
            }
        }

        public string CardUID
        {
            get
            {
                return m_CardUID;
            }
            set
            {
                m_CardUID = value;
                // Raised on every assignment, even when the value is unchanged, so bound views
                // refresh after each read or clear.
                Notify("CardUID");
            }
        }
        #endregion

        #region Command implementation
        /// <summary>
        /// Sends a GetCardUID command to the NXP library.
        /// </summary>
        ///
        /// <param name="arg">Not used.</param>
        private void ExecuteGetCardUIDCommand(object arg)
        {
            // Queued on the model's dispatcher at Normal priority, so the command handler returns
            // at once and the provider call later runs on the dispatcher thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                DesData functionInput = new DesData();
                DesData functionOutput = m_provider.ExecuteDESFireCommand("EV2GetCardUID", functionInput);
                
                // A nonzero status leaves the previous CardUID in place and reports nothing.
                if (functionOutput.Status == 0)
                {
                    if (functionOutput.ArgumentMap["CardUID"][0] != null)
                    {
                        // Builds the string from a cloned copy rather than from the array held in
                        // the argument map.
                        byte[] tmp = (byte[])((byte[])functionOutput.ArgumentMap["CardUID"][0]).Clone();
                        CardUID = HexStringConverter.ByteArrayToString2(tmp, MaskType.ChecksumNoSpace);
                    }
                }
            }
            );
        }
        
        private void ClearDesCardUID(object arg)
        {
            // The null check guards ToUpper, and the upper-cased match makes the test
            // case-insensitive. For example, "ModuleDESFire" clears the UID, while any other
            // module keeps it.
            if (NavigatorModule.moduleName != null && (NavigatorModule.moduleName.ToUpper()).Contains("DESFIRE"))
            {
                CardUID = string.Empty;
            }
        }
        #endregion

        #region Inherited Public Methods
        /// <summary>
        /// Does nothing. The UID is read only through the command.
        /// </summary>
        public override void Execute()
        {
               
        }
        #endregion

        #region Private Methods
        private bool CanExecuteCommand(object arg)
        {
            // The UI queries this to enable or disable the command, so it follows whatever the
            // provider reports at that moment.
            return m_provider.CanExecuteDESFireEV2Command();
        } 
        #endregion

        #region Persistence Methods
        /// <summary>
        /// Nothing is written, so the UID is not persisted with the profile.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            
        }

        /// <summary>
        /// Reads nothing, matching Serialize.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            
        }
        #endregion
    }
}
