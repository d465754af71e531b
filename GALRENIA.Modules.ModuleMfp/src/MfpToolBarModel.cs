/*
 * Backs a toolbar of reader and card commands. Each ICommand is built lazily as a RelayCommand
 * whose action resolves the ISO 14443A layer 3 model, the layer 4 model or the MICORE model from
 * the Unity container, and runs that model's matching command only when that command can execute.
 * Every command except reset takes its enablement from the MICORE model's RF reset command. The
 * constructor subscribes to aggregated events, so the selected UID text is filled on idle
 * activation and cleared on RF reset, field off or profile close. On a UID request, the UID is
 * read from the PC/SC reader. SelUIDtxt and RXBuffer raise change notifications for bindings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Practices.Unity;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ModuleISOlayers;
using System.IO;
using System.Runtime.Serialization;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.Navigator;
using ActionService;


namespace GALRENIA.Modules.ModuleMfp
{
    public class MfpToolBarModel : BaseModel, IMfpToolBarModel
    {
        private RelayCommand m_resetCommand;
        private RelayCommand m_FieldOffCommand;
        private RelayCommand m_FieldOnCommand;
        private RelayCommand m_ActivateIdleCommand;
        private RelayCommand m_RATSPPSCommand;
        private RelayCommand m_ActivateCardCommand;
        /// <summary>
        /// Hex UID text shown for the selected card; it is set from the provider on idle
        /// activation, set from a PC/SC reply in DisplayUID, and emptied by ClearUID.
        /// </summary>
        private string m_selUIDtxt;
        /// <summary>
        /// Hex text of the whole PC/SC reply last received in DisplayUID, before its last four
        /// characters are trimmed off.
        /// </summary>
        private string m_RXBuffer;

        #region Private Fields

        /// <summary>
        /// The Unity container for creating and resolving objects
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Service that DisplayUID uses for the PC/SC exchange; it is constructed directly here
        /// instead of being resolved from the container.
        /// </summary>
        private readonly IRwdDao m_RwdService;
        private readonly GALRENIA.Modules.ModuleRwd.IProvider m_provider;

        #endregion

        /// <summary>
        /// Constructor for the Mfp
        /// </summary>
        /// <param name="container">The UnityContainer</param>
        public MfpToolBarModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Mfp ToolBar", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_RwdService = new ActionService.ActionService();
            // Resolved by the registration name "RwdProvider", so that named registration must
            // exist in the container.
            m_provider = m_container.Resolve<GALRENIA.Modules.ModuleRwd.IProvider>("RwdProvider");

            //Event Subscription
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(UpdateMfpUID, ThreadOption.UIThread, true);
            // Handlers run on the UI thread, and passing true makes the aggregator keep a strong
            // reference to each subscription; RF reset, field off and profile close all share the
            // same clearing handler.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<GetUIDEvent>().Subscribe(DisplayUID, ThreadOption.UIThread, true);
        }

        /// <summary>
        /// Command to Reset PCSC Reader
        /// </summary>
        public ICommand ResetCommand
        {
            get
            {
                // Created on first access and then cached, so bindings always receive the same
                // instance; reset is the only command gated by the PCSC-aware check.
                return m_resetCommand ??
                    (m_resetCommand = new RelayCommand(
                        ExecuteReset,
                        CanExecutePCSCCommand
                        ));
            }
        }

        /// <summary>
        /// Commnad to Aactivate Idle
        /// </summary>
        public ICommand ActivateIdleCommand
        {
            get
            {
                // Uses the same lazy pattern as the other commands; enablement follows the MICORE
                // RF reset command.
                return m_ActivateIdleCommand ??
                    (m_ActivateIdleCommand = new RelayCommand(
                        ExecuteActivateIdle,
                        CanExecuteCommand
                        ));
            }
        }

        /// <summary>
        /// Command to Pefrom RATS and PPS
        /// </summary>
        public ICommand RATSPPSCommand
        {
            get
            {
                return m_RATSPPSCommand ??
                    (m_RATSPPSCommand = new RelayCommand(
                        ExecuteRATSPPS,
                        CanExecuteCommand
                        ));
            }
        }

        /// <summary>
        /// Command to Turn off the RF-Field
        /// </summary>
        public ICommand FieldOffCommand
        {
            get
            {
                return m_FieldOffCommand ??
                    (m_FieldOffCommand = new RelayCommand(
                        ExecuteFieldOff,
                        CanExecuteCommand
                        ));
            }
        }

        /// <summary>
        /// Command to Turn on the RF-Field
        /// </summary>
        public ICommand FieldOnCommand
        {
            get
            {
                return m_FieldOnCommand ??
                    (m_FieldOnCommand = new RelayCommand(
                        ExecuteFieldOn,
                        CanExecuteCommand
                        ));
            }
        }

        /// <summary>
        /// Command to Activate Card
        /// </summary>
        public ICommand ActivateCardCommand
        {
            get
            {
                return m_ActivateCardCommand ??
                    (m_ActivateCardCommand = new RelayCommand(
                        ExecuteActivateCard,
                        CanExecuteCommand
                        ));
            }
        }

        public string RXBuffer
        {
            get { return m_RXBuffer; }
            set
            {
                m_RXBuffer = value;
                // Notifies on every assignment, even when the value is unchanged.
                Notify("RXBuffer");
            }
        }

        public string SelUIDtxt
        {
            get { return m_selUIDtxt; }
            set
            {
                m_selUIDtxt = value;
                Notify("SelUIDtxt");
            }
        }

        public override void Execute()
        {

        }

        /// <summary>
        /// Serialization of the MfpToolBarModel
        /// </summary>
        /// <param name="stream">the stream to serialize to</param>
        /// <param name="formatter">the formatter to serialize with</param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// Deserialization of the MfpToolBarModel
        /// </summary>
        /// <param name="stream">the stream to deserialize from</param>
        /// <param name="formatter">the formatter to deserialize with</param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #region Private Methods

        private bool CanExecutePCSCCommand(object arg)
        {

            // Any selected reader name other than "Not Used" enables reset regardless of the
            // MICORE state.
            if (CommObjects.Instance.m_SelectedPCSCReader != "Not Used")
            { return true; }
            else
            {
                // Otherwise reset is allowed exactly when the MICORE RF reset command is; the
                // model is resolved again on each query.
                IMICOREModel mIcore = m_container.Resolve<IMICOREModel>();
                return mIcore.Cmd_RfResetCommand.CanExecute(null);
            } 
   
        }
        /// <summary>
        /// Shared enablement check for every command except reset.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            IMICOREModel mIcore = m_container.Resolve<IMICOREModel>();
            return mIcore.Cmd_RfResetCommand.CanExecute(null);
        }

        private void ExecuteReset(object arg)
        {
            IISO14443AL3Model l3 = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");
            ProfileModel prof = m_container.Resolve<ProfileModel>();
            PCSCModel PCSC = m_container.Resolve<PCSCModel>();


            // The PC/SC path needs both a selected reader and contactless mode; in that case the
            // profile closes the reader connection, waits 300 ms, then reopens it.
            if (CommObjects.Instance.m_SelectedPCSCReader != "Not Used" && CommObjects.Instance.pcscMode == PCSC_MODE.CL)
            {
                prof.ClosePCSC();
                System.Threading.Thread.Sleep(300);
                prof.OpenPCSC();
            }
            else
            {

                // Without a contactless PC/SC reader, the layer 3 RF reset runs only if it reports
                // that it can execute; otherwise nothing happens.
                if (l3.RFResetCommand.CanExecute(null))
                {
                    l3.RFResetCommand.Execute(null);
                }
            }

        }

        private void ExecuteActivateIdle(object arg)
        {
            IISO14443AL3Model l3 = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");

            if (l3.ActivateIdleCommand.CanExecute(null))
            {
                l3.ActivateIdleCommand.Execute(null);
            }
        }

        private void ExecuteRATSPPS(object arg)
        {
            IISO14443AL4Model l4 = m_container.Resolve<IISO14443AL4Model>("ISO14443A Layer 4");

            // ATS and PPS are checked separately, so PPS is still attempted when ATS cannot run,
            // and its CanExecute is evaluated after ATS has already run.
            if (l4.GetATSCommand.CanExecute(null))
            {
                l4.GetATSCommand.Execute(null);
            }


            if (l4.PPSCommand.CanExecute(null))
            {
                l4.PPSCommand.Execute(null);
            }
        }

        private void ExecuteFieldOff(object arg)
        {
            IMICOREModel mIcore = m_container.Resolve<IMICOREModel>();

            if (mIcore.Cmd_FieldOffCommand.CanExecute(null))
            {
                mIcore.Cmd_FieldOffCommand.Execute(null);
            }
        }

        private void ExecuteFieldOn(object arg)
        {
            IMICOREModel mIcore = m_container.Resolve<IMICOREModel>();

            if (mIcore.Cmd_FieldOnCommand.CanExecute(null))
            {
                mIcore.Cmd_FieldOnCommand.Execute(null);
            }
        }

        private void ExecuteActivateCard(object arg)
        {
            IISO14443AL4Model l4 = m_container.Resolve<IISO14443AL4Model>("ISO14443A Layer 4");
            // RATSPPSEvent is published only after the activation command ran; subscribers receive
            // a bare object as the payload.
            if (l4.ActivateCardCommand.CanExecute(null))
            {
                l4.ActivateCardCommand.Execute(null);
                m_eventAggregator.GetEvent<RATSPPSEvent>().Publish(new object());
            }
        }

        /// <summary>
        /// Update Mfp UID
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateMfpUID(object obj)
        {
            // Acts only when the navigator's module name contains PLUS in any letter case, e.g.
            // "Mifare Plus" becomes "MIFARE PLUS" and matches; a null name skips the update.
            if ((NavigatorModule.moduleName != null) && (NavigatorModule.moduleName.ToUpper().Contains("PLUS")))
            {
                GALRENIA.Modules.ModuleISOlayers.IProvider prov = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
                // Shows the provider's selected UID as hex text without separators.
                SelUIDtxt = HexStringConverter.ByteArrayToString2(prov.SelectedUid, MaskType.NoSpace);
            }
        }

        /// <summary>
        /// Clear Mfp UID
        /// </summary>
        /// <param name="obj"></param>
        private void ClearUID(object obj)
        {
            SelUIDtxt = "";
        }

        private void DisplayUID(object obj)
        {
            RwdData rwddata = new RwdData();
            // Fixed command bytes are stored under "TxBuffer" together with their element type.
            byte[] TxBuffer = { 0xFF, 0xCA, 0x00, 0x00, 0x00 };
            rwddata.ArgumentMap.Add("TxBuffer", new List<Object>() { TxBuffer, typeof(byte) });

            rwddata = m_RwdService.PCSCExchange(rwddata);

            // Proceeds only when the status is 0 and the first RxBuffer entry is not null;
            // otherwise the UID text and provider are left untouched.
            if ((rwddata.Status == 0) && (rwddata.ArgumentMap["RxBuffer"][0] != null))
            {
                // The reply array is cloned before conversion, so UID_out does not share storage
                // with the reply.
                byte[] UID_out = (byte[])(((byte[])rwddata.ArgumentMap["RxBuffer"][0])).Clone();
                this.RXBuffer = HexStringConverter.ByteArrayToString2(UID_out, MaskType.NoSpace);
                // Drops the last four characters of the hex text, e.g. a 12-character reply leaves
                // 8 characters of UID; the text must be at least four characters long for Remove
                // to succeed.
                string SelUID = RXBuffer.Remove((RXBuffer.Length - 4));
                this.SelUIDtxt = SelUID;

                GALRENIA.Modules.ModuleISOlayers.IProvider prov = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
                // Parses the trimmed hex text back into bytes for the ISO layers provider, so the
                // provider and the displayed text hold the same UID.
                prov.SelectedUid = HexStringConverter.StringToByteArray(SelUIDtxt, MaskType.NoSpace);
            }
        }
        #endregion
    }
}
