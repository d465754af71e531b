/*
 * Backs the Ultralight toolbar with four commands that pass their work to RF-layer models resolved
 * from the Unity container, and keeps the displayed UID text in step with reader events. The
 * constructor subscribes handlers that run on a background thread. Activation fills the UID from
 * the provider, and reset or field-off clear it, but only while the navigator is in an Ultralight
 * module. Closing a profile always clears it. A UID request event sends a direct PC/SC exchange
 * whose reply fills both the raw receive text and the UID.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;

using ActionService;

using Fasterflect;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;

#endregion

namespace GALRENIA.Modules.ModuleUlc
{
    public class UlcToolBarModel: BaseModel, IUlcToolBarModel
    {
        #region Fields (5) 

        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// This service is created directly rather than resolved from the container, and only
        /// DisplayUID uses it.
        /// </summary>
        private readonly IRwdDao m_RwdService;
       
       private RelayCommand m_resetCommand;
       private RelayCommand m_FieldOffCommand;
       private RelayCommand m_FieldOnCommand;
       private RelayCommand m_ActivateIdleCommand;
       /// <summary>
       /// These backing fields are written both by UI actions and by the background-thread event
       /// handlers.
       /// </summary>
       private string m_selUIDtxt;

       private string m_RXBuffer;
        #endregion Fields 

        #region Constructors (1) 
		
        public UlcToolBarModel(IUnityContainer container, IEventAggregator eventAggregator) : base("Ulc Toolbar", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_RwdService = new ActionService.ActionService();

            // keepSubscriberReferenceAlive is true, so the aggregator holds strong references and
            // this model stays subscribed; handlers run off the UI thread.
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(UpdateUlcUID, ThreadOption.BackgroundThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearUlcUID, ThreadOption.BackgroundThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearUlcUID, ThreadOption.BackgroundThread, true);
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearUID, ThreadOption.BackgroundThread, true);
            m_eventAggregator.GetEvent<GetUIDEvent>().Subscribe(DisplayUID, ThreadOption.BackgroundThread, true);

            }

        #endregion Constructors 

        #region Properties (.) 
     
       
        
        /// <summary>
        /// Each command is built on first read and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public ICommand ResetCommand
        {
            get
            {
                // Unlike the other three commands, reset uses the PC/SC-aware check, so it stays
                // enabled whenever a PC/SC reader is selected.
                return m_resetCommand ?? (m_resetCommand = new RelayCommand(
                  ExecuteReset, CanExecutePCSCCommand));
            }
        }

       

        public ICommand FieldOffCommand
        {
            get
            {
                return m_FieldOffCommand ?? (m_FieldOffCommand = new RelayCommand(
                  ExecuteFieldOff, CanExecuteCommand));
            }
        }

        public ICommand FieldOnCommand
        {
            get
            {
                return m_FieldOnCommand ?? (m_FieldOnCommand = new RelayCommand(
                  ExecuteFieldOn, CanExecuteCommand));
            }
        }

        public ICommand ActivateIdleCommand
        {
            get
            {
                return m_ActivateIdleCommand ?? (m_ActivateIdleCommand = new RelayCommand(
                  ExecuteActivateIdle, CanExecuteCommand));
            }
        }
		
        public String SelUIDtxt
        {
            get
            {
                return m_selUIDtxt;
            }
            set
            {
                m_selUIDtxt = value;
                Notify("SelUIDtxt");
            }
        }

        public String RXBuffer
        {
            get
            {
                return m_RXBuffer;
            }
            set
            {
                m_RXBuffer = value;
                Notify("RXBuffer");
            }
        }
        #endregion Properties 

        #region Methods 

        /// <summary>
        /// Returns true exactly when the MICORE controller's RF reset can run; the controller is
        /// resolved again on every query.
        /// </summary>
        private bool CanExecuteCommand(Object arg)
        {
            IMICOREModel controller = m_container.Resolve<IMICOREModel>();
            return controller.Cmd_RfResetCommand.CanExecute(null);
        }

        private bool CanExecutePCSCCommand(Object arg)
        {
            // Any reader name other than the literal "Not Used" counts as a selected PC/SC reader.
            if (CommObjects.Instance.m_SelectedPCSCReader != "Not Used")
                return true;
            else
            {
                IMICOREModel controller = m_container.Resolve<IMICOREModel>();
                return controller.Cmd_RfResetCommand.CanExecute(null);
            }
        }

        private void ExecuteReset(object arg)
        {
            IISO14443AL3Model controller = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");
            ProfileModel prLMfInstance = m_container.Resolve<ProfileModel>();
            // A reset closes and reopens PC/SC, with a 300 ms pause between, only when a reader is
            // selected in SCM mode. Otherwise the layer 3 RF reset runs if it is enabled. Both
            // models are resolved before this branch.
            if (CommObjects.Instance.m_SelectedPCSCReader != "Not Used" && CommObjects.Instance.pcscMode == PCSC_MODE.PCSC_MODE_SCM)
            {
                prLMfInstance.ClosePCSC();
                Thread.Sleep(300);
                prLMfInstance.OpenPCSC();
            }
            else
                if (controller.RFResetCommand.CanExecute(null))
                    controller.RFResetCommand.Execute(null);
        }

        private void ExecuteFieldOff(object arg)
        {
            IMICOREModel controller = m_container.Resolve<IMICOREModel>();
            if (controller.Cmd_FieldOffCommand.CanExecute(null))
                controller.Cmd_FieldOffCommand.Execute(null);
        }

        private void ExecuteFieldOn(object arg)
        {
            IMICOREModel controller = m_container.Resolve<IMICOREModel>();
            if (controller.Cmd_FieldOnCommand.CanExecute(null))
                controller.Cmd_FieldOnCommand.Execute(null);
        }

        private void ExecuteActivateIdle(object arg)
        {
            IISO14443AL3Model controller = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");
            if (controller.ActivateIdleCommand.CanExecute(null))
                controller.ActivateIdleCommand.Execute(null);
        }

       

        public override void Execute()
        {}

        public override void Serialize(Stream stream, IFormatter formatter)
        {}

        public override void Deserialize(Stream stream, IFormatter formatter)
        {}

        private void DisplayUID(object obj)
        {
            RwdData rwdData = new RwdData();

            // This five-byte command goes in as the transmit buffer, and the reply comes back
            // under the "RxBuffer" key.
            byte[] Buffer = { 0xFF, 0xCA, 0x00, 0x00, 0x00 };              
            rwdData.ArgumentMap.Add("TxBuffer", new List<object> { Buffer, typeof(byte) });
            rwdData = m_RwdService.PCSCExchange(rwdData);

            // On a failed status or a null reply nothing is assigned, so the previous UID text
            // stays shown.
            if (rwdData.Status == (int)ErrCodesType.NO_ERROR && rwdData.ArgumentMap["RxBuffer"][0] != null)
            {
                // The reply is cloned before conversion, so later changes to the service's array
                // cannot alter the text.
                byte[] value = (byte[])(rwdData.ArgumentMap["RxBuffer"][0] as byte[]).Clone();
                RXBuffer = HexStringConverter.ByteArrayToString2(value, MaskType.MASK_TYPE_NONE);

                // Drops the last four characters of the hex text to get the UID, e.g.
                // "04A1B2C39000" becomes "04A1B2C3". Text shorter than four characters makes
                // Remove throw.
                string uidRwd = RXBuffer.Remove((RXBuffer.Length - 4));
                SelUIDtxt = uidRwd;
            }
        }

        private void UpdateUlcUID(object obj)
        {
            // This acts only when the current module name contains "ULTRALIGHT" in any letter
            // case, so activation in other modules leaves the text unchanged.
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("ULTRALIGHT"))
            {
                // The "Provider" registration holds the UID of the card selected by activation.
                GALRENIA.Modules.ModuleISOlayers.IProvider provider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");

                SelUIDtxt = HexStringConverter.ByteArrayToString2(provider.SelectedUid, MaskType.MASK_TYPE_NONE);
            }
        }

        private void ClearUlcUID(object obj)
        {
            // Uses the same module guard as UpdateUlcUID, so reset and field-off clear the UID
            // only in Ultralight modules.
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("ULTRALIGHT"))
            {
                SelUIDtxt = "";
            }
        }

        /// <summary>
        /// There is no module check here, so closing a profile empties the UID whichever module is
        /// active.
        /// </summary>
        private void ClearUID(object obj)
        {
            SelUIDtxt = "";
        }

        #endregion Methods 

    }
}
