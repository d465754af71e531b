/*
 * View model behind a SAM toolbar. It keeps the AV1/AV2 radio state, a logical channel picked from
 * 0x00 to 0x03, and timeout settings that are read and written straight through to the
 * IMFRC52XModel. It also exposes relay commands that are built on first use. The "SAMProvider"
 * IProvider is resolved once in the constructor, while the other models are resolved from the
 * Unity container on every access. Three commands are enabled only while NewProfileSamModel
 * reports the reader as not open, and each one forwards to a command on another model unless the
 * SAM runs in SAM_MODE_3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;

using System.IO;
using System.Runtime.Serialization;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

using Microsoft.Practices.Unity;
using ActionService;
using System.Windows.Controls.Primitives;
using GALRENIA.Modules.ProfileManager.Core;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Most members are bound from the toolbar view, and each setter calls Notify with its own
    /// property name right after storing the value.
    /// </summary>
    public class SamToolBarModel : BaseModel, ISamToolBarModel
    {
        #region Class SamCommandsModel

        // Inner class that holds Sam commands
        public class SamCommandsModel
        {
            /// <summary>
            /// Text shown as the menu item content, returned unchanged by MenuItemContent.
            /// </summary>
            private string m_SamCommandName;
            private ISamToolBarModel m_SamToolBarModel;

            public SamCommandsModel(string SamCommandName, ISamToolBarModel SamToolBarModel)
            {
                m_SamCommandName = SamCommandName;
                // Keep the mother container reference so the commands can access any other data/logic inside
                m_SamToolBarModel = SamToolBarModel;
            }

            public string MenuItemContent
            {
                get { return m_SamCommandName; }
            }
        }
        #endregion

        #region Data members

        /// <summary>
        /// Named registration "SAMProvider"; ChangeLogicalChannel sends the SetLogicalChannel
        /// command through it.
        /// </summary>
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;

        // AV1 is selected by default
        private System.Nullable<bool> m_AV1ModeChecked = new System.Nullable<bool>(true);
        /// <summary>
        /// ExecuteRadioButtonCommand always sets this and m_AV1ModeChecked together, so exactly one
        /// of them is true after any radio button command.
        /// </summary>
        private System.Nullable<bool> m_AV2ModeChecked = new System.Nullable<bool>(false);

        /// <summary>
        /// Set only by SetLogicalChannelFromLibrary, and read and cleared by ChangeLogicalChannel,
        /// so that a channel set by the library is not sent back to the provider.
        /// </summary>
        private bool m_LogicalChannelUpdatedFromLibrary;
        private List<byte> m_LogicalChannel;
        private byte m_SelectedLogicalChannel;

        private ObservableCollection<string> m_TimeoutListTB;
        private string m_SelectedTimeoutTB;

        private ObservableCollection<SamCommandsModel> m_SelectedSamCommands;

        private RelayCommand m_ChangeRadioButtonSelectionCommand;
        private RelayCommand m_ActivateIdleCommand;
        private RelayCommand m_RCInitCommand;
        private RelayCommand m_RCRFControlCommand;

        #endregion

        #region Ctor

        public SamToolBarModel(IUnityContainer container)
            : base("SamToolBarModel", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            // Four selectable channels, 0x00 to 0x03; ChangeLogicalChannel refuses any selection
            // above 0x03.
            m_LogicalChannel = new List<byte> { 0x00, 0x01, 0x02, 0x03 };
            m_SelectedLogicalChannel = m_LogicalChannel.First();

            // Default timeout list with a single hexadecimal string, paired with the Hex input
            // mask set just below.
            m_TimeoutListTB = new ObservableCollection<string> { "0x0400" };
            m_SelectedTimeoutTB = m_TimeoutListTB.First<string>();
            TimeoutMaskTB = MaskType.Hex;
        }

        #endregion

        #region Timeout (TB-time) - Combobox

        public ObservableCollection<string> TimeoutListTB
        {
            get 
            { 
                // No copy is kept here: every get and set resolves IMFRC52XModel again and works
                // on its TimeoutList.
                var rc = m_container.Resolve<IMFRC52XModel>();
                return rc.TimeoutList;
            }
            set 
            { 
                var rc = m_container.Resolve<IMFRC52XModel>();
                rc.TimeoutList = value;
            }
        }

        public String SelectedTimeoutTB
        {
            get
            {
                // Works the same way as TimeoutListTB, forwarding to
                // IMFRC52XModel.SelectedTimeout.
                var rc = m_container.Resolve<IMFRC52XModel>();
                return rc.SelectedTimeout;
            }
            set
            {
                var rc = m_container.Resolve<IMFRC52XModel>();
                rc.SelectedTimeout = value;
            }
        }

        #endregion

        #region Av1/AV2 - ComboBox
        /// <summary>
        /// Gets or sets whether the AV1 mode is selected.
        /// </summary>
        public System.Nullable<bool> AV1ModeChecked
        {
            get { return m_AV1ModeChecked; }
            set
            {
                m_AV1ModeChecked = value;
                Notify("AV1ModeChecked");
            }
        }


        /// <summary>
        /// Gets or sets whether the AV2 mode is selected.
        /// </summary>
        public System.Nullable<bool> AV2ModeChecked
        {
            get { return m_AV2ModeChecked; }
            set
            {
                m_AV2ModeChecked = value;
                Notify("AV2ModeChecked");
            }
        }
        #endregion

        #region Logical Channel
        public List<byte> LogicalChannel
        {
            get
            {
                return m_LogicalChannel;
            }
            set
            {
                m_LogicalChannel = value;
                Notify("LogicalChannel");
            }
        }


        public byte SelectedLogicalChannel
        {
            get
            {
                return m_SelectedLogicalChannel;
            }
            set
            {
                m_SelectedLogicalChannel = value;
                Notify("SelectedLogicalChannel");
            }
        }


        public byte SetLogicalChannelFromLibrary
        {
            get { return SelectedLogicalChannel; }
            // Setting this marks the new channel as coming from the library before
            // SelectedLogicalChannel changes, so the next ChangeLogicalChannel call skips sending
            // it.
            set
            {
                // The flag is raised before the value changes, so that any ChangeLogicalChannel
                // call caused by the change already sees it.
                m_LogicalChannelUpdatedFromLibrary = true;
                SelectedLogicalChannel = value;
                Notify("SetLogicalChannelFromLibrary");
            }
        }
        #endregion

        #region ISamToolBarModel members

        /// <summary>
        /// Contains a collection of Sam Commands
        /// </summary>
        public ObservableCollection<SamCommandsModel> SelectedSamCommands
        {
            get
            {
                return m_SelectedSamCommands;
            }
            set
            {
                m_SelectedSamCommands = value;
                Notify("SelectedSamCommands");
            }
        }

        public ICommand ChangeRadioButtonSelectionCommand
        {
            // Created on the first get and cached afterwards; no CanExecute predicate is passed,
            // unlike the three commands below.
            get { return m_ChangeRadioButtonSelectionCommand ?? (m_ChangeRadioButtonSelectionCommand = new RelayCommand(new Action<Object>(ExecuteRadioButtonCommand))); }
        }

        public ICommand ActivateIdleCommand
        {
            // Gated by CanExecuteCommand, so it is enabled only while the reader is not open.
            get { return m_ActivateIdleCommand ?? (m_ActivateIdleCommand = new RelayCommand(new Action<Object>(ExecuteActivateIdle), new Predicate<Object>(CanExecuteCommand))); }
        }

        public ICommand RCInitCommand
        {
            get { return m_RCInitCommand ?? (m_RCInitCommand = new RelayCommand(new Action<Object>(ExecuteRCInit), new Predicate<Object>(CanExecuteCommand))); }
        }

        public ICommand RCRFControlCommand
        {
            get { return m_RCRFControlCommand ?? (m_RCRFControlCommand = new RelayCommand(new Action<Object>(ExecuteRCRFControl), new Predicate<Object>(CanExecuteCommand))); }
        }

        public MaskType TimeoutMaskTB { get; set; }

        #endregion

        // Decides if a command can be executed
        private bool CanExecuteCommand(Object arg)
        {
            // NewProfileSamModel is resolved on each query, and the method returns true only when
            // its ReaderOpen is false.
            var pmodel = m_container.Resolve<NewProfileSamModel>();
            return (!pmodel.ReaderOpen);
        }

        /// <summary>
        /// Method is also called by library when a command is selected
        /// </summary>
        public void ChangeLogicalChannel()
        {
            // Example: the library sets channel 2 through SetLogicalChannelFromLibrary, so the
            // flag is true; this call clears the flag and sends nothing. A later user pick of
            // channel 1 then reaches the provider as SetLogicalChannel with 1.
            if (m_SelectedLogicalChannel > 0x03 || m_LogicalChannelUpdatedFromLibrary)    // not yet initialized or updated from library
            {
                m_LogicalChannelUpdatedFromLibrary = false;
                return;
            }

            // Only LogicalChannel is filled in SamData before the "SetLogicalChannel" command goes
            // to the SAM provider.
            var data = new SamData();
            data.LogicalChannel = SelectedLogicalChannel;
            m_provider.ExecuteSamCommand("SetLogicalChannel", data);
        }

        public void ChangeAVMode()
        {
        }

        #region Model's abstract methods

        // These methods are from BaseModel class.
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

        #region Execute Commands

        // The following methods update the UI, after the radiobuttons change state

        private void ExecuteRadioButtonCommand(Object arg)
        {
            // Wait until combobox gets updated, before updating the UI
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    // arg must be a string. "AV1Mode" and "AV2Mode" pick the matching mode, while
                    // null or any other string falls back to AV1. A non-string arg throws an
                    // InvalidCastException inside the dispatched delegate.
                    switch ((string)arg)
                    {
                        case "AV1Mode":
                            AV1ModeChecked = new System.Nullable<bool>(true);
                            AV2ModeChecked = new System.Nullable<bool>(false);
                            break;
                        case "AV2Mode":
                            AV1ModeChecked = new System.Nullable<bool>(false);
                            AV2ModeChecked = new System.Nullable<bool>(true);
                            break;
                        default:
                            AV1ModeChecked = new System.Nullable<bool>(true);
                            AV2ModeChecked = new System.Nullable<bool>(false);
                            break;
                    }                    
                }));
        }

        private void ExecuteActivateIdle(Object arg)
        {
            // In SAM_MODE_3 the command does nothing. ExecuteRCInit and ExecuteRCRFControl use the
            // same guard.
            if (CommObjects.Instance.samMode == SAM_MODE.SAM_MODE_3)
                return;

            var Cmd_X_ISO14443_3_TC = m_container.Resolve<IISO14443_3Model>();
            // The target command's own CanExecute is checked first, so its gating still applies
            // when it is started from the toolbar.
            if (Cmd_X_ISO14443_3_TC.Cmd_X_ISO14443_3_ActivateIdleCommand.CanExecute(null))
            {
                Cmd_X_ISO14443_3_TC.Cmd_X_ISO14443_3_ActivateIdleCommand.Execute(null);
            }
        }

        private void ExecuteRCInit(Object arg)
        {
            if (CommObjects.Instance.samMode == SAM_MODE.SAM_MODE_3)
                return;

            // IMFRC52XModel is resolved anew and its RC init command runs only if it reports it
            // can execute.
            var Cmd_X_RC_Init = m_container.Resolve<IMFRC52XModel>();
            if (Cmd_X_RC_Init.Cmd_RC_InitCommand.CanExecute(null))
            {
                Cmd_X_RC_Init.Cmd_RC_InitCommand.Execute(null);
            }
        }

        private void ExecuteRCRFControl(Object arg)
        {
            if (CommObjects.Instance.samMode == SAM_MODE.SAM_MODE_3)
                return;

            // This uses the same IMFRC52XModel pattern as ExecuteRCInit, but with the RF control
            // command.
            var Cmd_X_RC_RFControl = m_container.Resolve<IMFRC52XModel>();
            if (Cmd_X_RC_RFControl.Cmd_RC_RFControlCommand.CanExecute(null))
            {
                Cmd_X_RC_RFControl.Cmd_RC_RFControlCommand.Execute(null);
            }
        }
        #endregion
    }
}
