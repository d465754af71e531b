/*
 * Backs a DESFire toolbar with six commands that forward to ISO 14443A layer 3 and layer 4 models,
 * the MICORE model and the profile model, all resolved from the Unity container when called. It
 * also keeps status texts for the selected UID, the selected application, the authentication
 * target and the last reader reply, and each setter raises a change notification through Notify.
 * Handlers subscribed in the constructor fill and clear these texts on card, field, profile,
 * application and authentication events. Every handler ignores its payload and reads the other
 * modules' models instead, so those models must be updated before their events are published.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using System.Runtime.Serialization;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ProfileManager.Core;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Contains the call to each command of the toolbar
    /// </summary>
    public class DESFireToolBarModel : BaseModel, IDESFireToolBarModel
    {
        /// <summary>
        /// Used to resolve the other modules' models on every call, both in command methods and in
        /// event handlers, rather than keeping them in fields.
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Own service instance created in the constructor; only DisplayUID uses it, for a direct
        /// reader exchange.
        /// </summary>
        private readonly ActionService.IRwdDao m_RwdService;


        #region Private data members

        /// <summary>
        /// Backing fields for the command properties below; each stays null until its property is
        /// first read, then holds the same command for later reads.
        /// </summary>
        GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_resetCommand;
        GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_FieldOffCommand;
        GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_FieldOnCommand;
        GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_ActivateIdleCommand;
        GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_RATSPPSCommand;
        GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_ActivateCardCommand;
        private string m_selUIDtxt;
        /// <summary>
        /// Public backing field of SelAppSelectedtxt; assigning it directly bypasses both the
        /// change notification and the copy into SelectedApp_txt that the property setter performs.
        /// </summary>
        public string m_SelAppSelectedtxt;
        private string m_SelAuthTotxt;
        String m_RXBuffer;
        /// <summary>
        /// Mirror of the last value assigned through the SelAppSelectedtxt setter, written after
        /// its notification.
        /// </summary>
        public String SelectedApp_txt;
        
        /// <summary>
        /// Variable to set the visibility for the ISO Auth control.
        /// </summary>
        public Visibility m_DESFireShowOrCollapseCtrl;

        #endregion

        /// <summary>
        /// Creates the toolbar model and subscribes to the card events
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        public DESFireToolBarModel(IUnityContainer container, IEventAggregator eventAggregator)
            :
            base("DES ToolBar", container)    
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Every subscription below uses a background thread, so handlers and the notifications
            // they raise run on a background thread rather than the UI thread.
            // keepSubscriberReferenceAlive holds this model strongly, so its subscriptions last as
            // long as the aggregator.
            m_RwdService = new ActionService.ActionService();
            #region Event Suscriptions
            //UpdateDesUID
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(UpdateDesUID, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            // RF reset and field off both clear the UID text through the same handler; closing a
            // profile clears it through ClearUID, which does the same.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesUID, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesUID, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearUID, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);

            //UpdateDesAPPID
            m_eventAggregator.GetEvent<GetAppSelectedEvent>().Subscribe(UpdateAppID, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesAPPID, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesAPPID, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearAPPID, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            // Deleting an EV1 application clears the selected application text here and, further
            // down, the authentication target.
            m_eventAggregator.GetEvent<DeleteAppEventEV1>().Subscribe(ClearDesAPPID, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);

            //UpdateDesAPPIDEV2
            m_eventAggregator.GetEvent<GetAppSelectedEventEV2>().Subscribe(UpdateAppIDEV2, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesAPPIDEV2, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesAPPIDEV2, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearAPPIDEV2, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            // The EV2 clear handler also blanks the ISO application id held by the EV2 ISO select
            // file model, so RF reset, field off and EV2 delete reset that model too.
            m_eventAggregator.GetEvent<DeleteAppEventEV2>().Subscribe(ClearDesAPPIDEV2, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);


            //UpdateISoAppIDEV2
            m_eventAggregator.GetEvent<GetISOAppSelectedEventEv2>().Subscribe(UpdateISOAppIDEV2, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            // ISO select events update the application text only when the chosen model holds a
            // non-empty id.
            m_eventAggregator.GetEvent<GetISOAppSelectedEventEv1>().Subscribe(UpdateISOAppIDEV1, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);

            //UpdateAuthTo
            m_eventAggregator.GetEvent<AuthNativeEvent>().Subscribe(UpdateAuthTo, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            // Native, ISO and AES authentication all recompute the target through one handler,
            // which reads the models' flags rather than which event fired.
            m_eventAggregator.GetEvent<AuthISOEvent>().Subscribe(UpdateAuthTo, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<AuthAESEvent>().Subscribe(UpdateAuthTo, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);

            //UpdateAuthToEV2
            m_eventAggregator.GetEvent<AuthNativeEventEV2>().Subscribe(UpdateAuthToEV2, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<AuthISOEventEV2>().Subscribe(UpdateAuthToEV2, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<AuthAESEventEV2>().Subscribe(UpdateAuthToEV2, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            // First and non-first EV2 authentication also use the EV2 handler.
            m_eventAggregator.GetEvent<AuthEV2FirstEvent>().Subscribe(UpdateAuthToEV2, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<AuthEV2NonFirstEvent>().Subscribe(UpdateAuthToEV2, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);


            //CloseAuthTo
           
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesAuthTo, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesAuthTo, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearAuthTo, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            // Getting the application ids clears the selected application text.
            m_eventAggregator.GetEvent<GetAppIDs>().Subscribe(ClearDesAPPID, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<DeleteAppEventEV1>().Subscribe(ClearDesAuthTo, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            m_eventAggregator.GetEvent<DeleteAppEventEV2>().Subscribe(ClearDesAuthTo, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);

            //RXBuffertxt
            m_eventAggregator.GetEvent<GetUIDEvent>().Subscribe(DisplayUID, ThreadOption.BackgroundThread, keepSubscriberReferenceAlive: true);
            #endregion
        }

        #region Public Properties

        public ICommand ResetCommand
        {
            get
            {
                // Created once on first read. Reset is enabled by CanExecutePCSCCommand, unlike
                // the other five commands, so a selected PC/SC reader enables it even when the RF
                // reset command is disabled.
                return m_resetCommand
                    ?? (m_resetCommand = new RelayCommand(ExecuteReset, CanExecutePCSCCommand));
            }
        }

        /// <summary>
        /// The remaining commands share CanExecuteCommand, so they are enabled exactly when the
        /// MICORE model's RF reset command is.
        /// </summary>
        public ICommand ActivateIdleCommand
        {
            get
            {
                return m_ActivateIdleCommand
                    ?? (m_ActivateIdleCommand = new RelayCommand(ExecuteActivateIdle, CanExecuteCommand));
            }
        }

        public ICommand RATSPPSCommand
        {
            get
            {
                return m_RATSPPSCommand
                    ?? (m_RATSPPSCommand = new RelayCommand(ExecuteRATSPPS, CanExecuteCommand));
            }
        }

        public ICommand FieldOffCommand
        {
            get
            {
                return m_FieldOffCommand
                    ?? (m_FieldOffCommand = new RelayCommand(ExecuteFieldOff, CanExecuteCommand));
            }
        }

        public ICommand FieldOnCommand
        {
            get
            {
                return m_FieldOnCommand
                    ?? (m_FieldOnCommand = new RelayCommand(ExecuteFieldOn, CanExecuteCommand));
            }
        }

        public ICommand ActivateCardCommand
        {
            get
            {
                return m_ActivateCardCommand
                    ?? (m_ActivateCardCommand = new RelayCommand(ExecuteActivateCard, CanExecuteCommand));
            }
        }

      
        #endregion

        #region Public Information Properties

        /// <summary>
        /// Formatted reply of the last successful UID exchange in DisplayUID; nothing else in this
        /// class assigns it.
        /// </summary>
        public string RXBuffer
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
        /// <summary>
        /// UID text shown in the toolbar; set from the provider's selected UID or from DisplayUID,
        /// and emptied by the clear handlers.
        /// </summary>
        public string SelUIDtxt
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

        /// <summary>
        /// Selected application text. The authentication handlers compare it with empty text, so a
        /// null value passes their non-empty checks.
        /// </summary>
        public string SelAppSelectedtxt
        {
            get
            {
                return m_SelAppSelectedtxt;

            }
            set
            {
                m_SelAppSelectedtxt = value;
                Notify("SelAppSelectedtxt");
                SelectedApp_txt = value;
            }

        }

        /// <summary>
        /// Authentication target text: an application id, the literal 000-PICC for an
        /// authentication without a selected application, or empty.
        /// </summary>
        public string SelAuthTotxt
        {
            get
            {
                return m_SelAuthTotxt;

            }
            set
            {
                m_SelAuthTotxt = value;
                Notify("SelAuthTotxt");
            }

        }

        /// <summary>
        /// Visibility exposed with change notification; nothing in this class assigns it.
        /// </summary>
        public Visibility DESFireShowOrCollapseCtrl
        {
            get
            {
                return m_DESFireShowOrCollapseCtrl;
               
            }
            set
            {
                m_DESFireShowOrCollapseCtrl = value;
                Notify("DESFireShowOrCollapseCtrl");

            }
        }
        #endregion


        #region Command Methodes

        /// <summary>
        /// Resolves the MICORE model on each query and returns its RF reset command's CanExecute.
        /// </summary>
        bool CanExecuteCommand(object arg)
        {
            var resetModel = m_container.Resolve<IMICOREModel>();
            return resetModel.Cmd_RfResetCommand.CanExecute(null);
        }
        bool CanExecutePCSCCommand(object arg)
        {
            // Any reader name other than the literal Not Used counts as a selected PC/SC reader
            // and enables the command without consulting the MICORE model.
            if ((ActionService.CommObjects.Instance.m_SelectedPCSCReader) != "Not Used")
            {
                return true;
            }
            else
            { 
            var resetModel = m_container.Resolve<IMICOREModel>();
            return resetModel.Cmd_RfResetCommand.CanExecute(null);
            }
        }
        /// <summary>
        /// Resets the card in one of two ways: through the profile model's PC/SC connection, or
        /// through the layer 3 RF reset command.
        /// </summary>
        void ExecuteReset(object arg)
        {
            var rfResetModel = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");

            var rfCloseProfile = m_container.Resolve<ProfileManager.ProfileModel>();
            m_container.Resolve<PCSCModel>();
            // Only a selected PC/SC reader in contactless mode takes the close and reopen path; a
            // selected reader in another mode falls through to the RF reset command.
            if (ActionService.CommObjects.Instance.m_SelectedPCSCReader != "Not Used" && ActionService.CommObjects.Instance.pcscMode == ActionService.PCSC_MODE.CONTACTLESS)
            {
                rfCloseProfile.ClosePCSC();
                // Pause of 300 ms between closing and reopening the PC/SC connection; it blocks
                // the calling thread for that time.
                System.Threading.Thread.Sleep(300);
                rfCloseProfile.OpenPCSC();

            }
            else
            {
                // Checked first, so the call is skipped rather than attempted when the RF reset
                // command is disabled.
                if (rfResetModel.RFResetCommand.CanExecute(null))
                {
                    rfResetModel.RFResetCommand.Execute(null);
                }
            }

        }

        /// <summary>
        /// Forwards to the layer 3 activate idle command when it can run; otherwise does nothing.
        /// </summary>
        void ExecuteActivateIdle(object arg)
        {
            var activateIdleModel = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");
            if (activateIdleModel.ActivateIdleCommand.CanExecute(null))
            {
                activateIdleModel.ActivateIdleCommand.Execute(null);
            }
        }

        /// <summary>
        /// Runs get ATS and then PPS on the layer 4 model, each guarded by its own CanExecute.
        /// </summary>
        void ExecuteRATSPPS(object arg)
        {
            var GetATSModel = m_container.Resolve<IISO14443AL4Model>("ISO14443A Layer 4");

            if (GetATSModel.GetATSCommand.CanExecute(null))
            {
                GetATSModel.GetATSCommand.Execute(null);
            }
            // Evaluated after get ATS has run, so PPS still runs when get ATS was disabled, as
            // long as PPS itself can execute.
            if (GetATSModel.PPSCommand.CanExecute(null))
            {
                GetATSModel.PPSCommand.Execute(null);
            }
        }

        /// <summary>
        /// Forwards to the MICORE field off command when it can run; field on below works the same
        /// way with its own command.
        /// </summary>
        void ExecuteFieldOff(object arg)
        {
            var fieldOffModel = m_container.Resolve<IMICOREModel>();
            if (fieldOffModel.Cmd_FieldOffCommand.CanExecute(null))
            {
                fieldOffModel.Cmd_FieldOffCommand.Execute(null);
            }
        }

        void ExecuteFieldOn(object arg)
        {
            var fieldOnModel = m_container.Resolve<IMICOREModel>();
            if (fieldOnModel.Cmd_FieldOnCommand.CanExecute(null))
            {
                fieldOnModel.Cmd_FieldOnCommand.Execute(null);
            }
        }

        /// <summary>
        /// Activates the card through the layer 4 model and then announces the activation.
        /// </summary>
        void ExecuteActivateCard(object arg)
        {

            var GetActivateCard = m_container.Resolve<IISO14443AL4Model>("ISO14443A Layer 4");
            if (GetActivateCard.ActivateCardCommand.CanExecute(null))
            {
                GetActivateCard.ActivateCardCommand.Execute(null);
                // Published only after the activate command ran, with an empty object as payload;
                // a disabled command publishes nothing.
                m_eventAggregator.GetEvent<RATSPPSEvent>().Publish(new object());
            }

        }
        #endregion

        /// <summary>
        /// Empty overrides of BaseModel: the toolbar has no action of its own and reads or writes
        /// nothing to the stream.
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









        /// <summary>
        /// Handles GetUIDEvent by sending a fixed command buffer through the PC/SC exchange. The
        /// reply is shown in RXBuffer and, with its last four characters removed, in SelUIDtxt.
        /// </summary>
        private void DisplayUID(object obj)
        {
            ActionService.RwdData data = new ActionService.RwdData();
            byte[] TxBufferGetUID = { 0xFF, 0xCA, 0x00, 0x00, 0x00 };
            // The buffer is passed with its element type as a second list entry; PCSCExchange
            // returns the data object that carries the status and the reply.
            data.ArgumentMap.Add("TxBuffer", new List<Object> { TxBufferGetUID, typeof(byte) });
            data = m_RwdService.PCSCExchange(data);
            // Both status 0 and a non-null first reply element are required; on any other result
            // both texts keep their previous values.
            if (data.Status == 0 && data.ArgumentMap["RxBuffer"][0] != null)
            {
                // Copies the reply before formatting. The first element must be a byte array,
                // because as yields null for anything else and the Clone call would then throw.
                byte[] RxBufferClone = (byte[])((data.ArgumentMap["RxBuffer"][0]) as byte[]).Clone();
                RXBuffer = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(RxBufferClone, GALRENIA.Resources.MaskType.DATA_FROM_CARD);
                // Removes the last four characters of the formatted text for the UID display; a
                // text shorter than four characters would make Remove throw
                // ArgumentOutOfRangeException.
                string Length = RXBuffer.Remove(RXBuffer.Length - 4);
                SelUIDtxt = Length;
             
            }
        }


        


        /// <summary>
        /// Formats the provider model's selected UID as the UID text when an idle activation is
        /// announced.
        /// </summary>
        private void UpdateDesUID(object obj)
        {
            var providerModel = m_container.Resolve<ModuleISOlayers.IProvider>("Provider");
          
            SelUIDtxt = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(providerModel.SelectedUid, GALRENIA.Resources.MaskType.DATA_FROM_CARD);
        }

        /// <summary>
        /// Copies the EV1 application model's current id into the selected application text.
        /// </summary>
        private void UpdateAppID(object obj)
        {


            // The registration name without a trailing space selects the EV1 model; the EV2
            // handlers use names ending in a space.
            var App_GetSelDelModel= m_container.Resolve<UIDAndAppIDModel>("App [Get, Select & Delete]");
           SelAppSelectedtxt = App_GetSelDelModel.AppId;

        }

        /// <summary>
        /// Recomputes the EV1 authentication target from the flags of the resolved models. The
        /// branches are tested in order and the first match wins; when none matches, the previous
        /// text stays.
        /// </summary>
        private void UpdateAuthTo(object obj)
        {
            var AuthenticationModel = m_container.Resolve<AuthenticationModel>("Authentication");
            var AppGetSelDelModel = m_container.Resolve<UIDAndAppIDModel>("App [Get, Select & Delete]");
           var EV1ISOSelectFileModel= m_container.Resolve<EV1ISOSelectFileModel>("ISO Select File");
           var EV1ISOAuthenticationModel = m_container.Resolve<EV1ISOAuthenticationModel>("ISO Authentication");
            
            // Example: IsAuth true and IsAppSelected true gives the application id; IsAuth true
            // without a selected application stops at the next branch with 000-PICC.
            if (AuthenticationModel.IsAuth==true && AppGetSelDelModel.IsAppSelected==true)
            {
                SelAuthTotxt = AppGetSelDelModel.AppId;
            }
            else if(AuthenticationModel.IsAuth == true)
            {
                SelAuthTotxt = "000-PICC";
            }
            else if(EV1ISOAuthenticationModel.IsAuthISOEV1 == true && SelAppSelectedtxt != "")
            {
                // Reached only when native authentication is not true; an ISO EV1 authentication
                // then takes the selected application text, which passes the check even when null.
                SelAuthTotxt = SelAppSelectedtxt;
            }
            else if ( AuthenticationModel.IsAuth== true  && SelAppSelectedtxt != "")
            {
                SelAuthTotxt = SelAppSelectedtxt;
            }
            else if(AuthenticationModel.IsAuth == false || AppGetSelDelModel.AppId == null)
            {
                // Clears the target when native authentication is false or the application model
                // has no id.
                SelAuthTotxt = string.Empty;
            }
            else if (EV1ISOSelectFileModel.ISOAppIdEV1 != null && SelAppSelectedtxt != "" && EV1ISOSelectFileModel.ISOAppIdEV1 != "")
           {
                SelAuthTotxt = EV1ISOSelectFileModel.ISOAppIdEV1;
            }
            
          



        }

        /// <summary>
        /// EV2 counterpart of UpdateAuthTo, with the same branch order but using the EV2 models and
        /// flags.
        /// </summary>
        private void UpdateAuthToEV2(object obj)
        {
            // These registration names end in a space and must match their registrations character
            // for character.
            var AuthenticationModel = m_container.Resolve<EV2AuthenticationModel>("Authentication ");
            var AppGetSelDelModel = m_container.Resolve<AppGetSelDelModel>("App [Get, Select & Delete] ");
            var ISOSelectFileModel = m_container.Resolve<ISOSelectFileModel>("ISO Select File ");
            var ISOAuthenticationModel = m_container.Resolve<ISOAuthenticationModel>("ISO Authentication ");

            // Example: IsAuthEV2 true with an application selected gives AppIdEV2; IsAuthEV2 true
            // alone gives 000-PICC.
            if (AuthenticationModel.IsAuthEV2 == true && AppGetSelDelModel.IsAppSelected == true)
            {
                SelAuthTotxt = AppGetSelDelModel.AppIdEV2;
            }
            else if (AuthenticationModel.IsAuthEV2 == true)
            {
                SelAuthTotxt = "000-PICC";
            }
            else if (ISOAuthenticationModel.IsAuthISO == true && SelAppSelectedtxt != "")
            {
                SelAuthTotxt = SelAppSelectedtxt;
            }
            else if (AuthenticationModel.IsAuthEV2 == true && SelAppSelectedtxt != "")
            {
                SelAuthTotxt = SelAppSelectedtxt;
            }
            else if (AuthenticationModel.IsAuthEV2 == false || AppGetSelDelModel.AppIdEV2 == null || ISOAuthenticationModel.IsAuthISO == true)
            {
                // An ISO authentication with an empty selected application text also ends here and
                // clears the target, a condition the EV1 handler does not have.
                SelAuthTotxt = string.Empty;
            }
            else if (ISOSelectFileModel.ISOAppIdEV2 != null && SelAppSelectedtxt != "" && ISOSelectFileModel.ISOAppIdEV2!="")
            {
                SelAuthTotxt = ISOSelectFileModel.ISOAppIdEV2;
            }


        }

        /// <summary>
        /// Copies the EV2 application model's id into the selected application text.
        /// </summary>
        private void UpdateAppIDEV2(object obj)
        {
            var App_GetSelDelModel = m_container.Resolve<AppGetSelDelModel>("App [Get, Select & Delete] ");
            SelAppSelectedtxt = App_GetSelDelModel.AppIdEV2;
    
        }

        private void UpdateISOAppIDEV2(object obj)
        {
            var ISOSelectFileModel = m_container.Resolve<ISOSelectFileModel>("ISO Select File ");
            // A null or empty ISO id leaves the current selected application text unchanged.
            if (ISOSelectFileModel.ISOAppIdEV2 != null && ISOSelectFileModel.ISOAppIdEV2!="")
            {
                SelAppSelectedtxt = ISOSelectFileModel.ISOAppIdEV2;
            }

        }

        private void UpdateISOAppIDEV1(object obj)
        {
            var EV1ISOSelectFileModel = m_container.Resolve<EV1ISOSelectFileModel>("ISO Select File");
            // Same guard for the EV1 ISO select file model, resolved by the name without a
            // trailing space.
            if (EV1ISOSelectFileModel.ISOAppIdEV1 != null && EV1ISOSelectFileModel.ISOAppIdEV1 != "")
            {
                SelAppSelectedtxt = EV1ISOSelectFileModel.ISOAppIdEV1;
            }

        }


        //Clear Methodes
        private void ClearDesUID(object obj)
        {
            // ClearDesUID and ClearUID both empty the UID text; the first serves RF reset and
            // field off, the second serves profile close.
            SelUIDtxt = "";
        }

        private void ClearUID(object obj)
        {
            SelUIDtxt = "";
        }

        private void ClearDesAPPID(object obj)
        {
            // Used for RF reset, field off, EV1 application delete and the application id listing.
            SelAppSelectedtxt = "";
        }

        private void ClearAPPID(object obj)
        {
            // Profile close clears the application text here.
            SelAppSelectedtxt = "";
        }

        private void ClearDesAPPIDEV2(object obj)
        {
            SelAppSelectedtxt = "";
            var ISOSelectFileModel = m_container.Resolve<ISOSelectFileModel>("ISO Select File ");
            // Also blanks the EV2 ISO application id, so a later ISO select event or EV2
            // authentication does not bring back the old id. ClearAPPIDEV2, used on profile close,
            // leaves that id as it is.
            ISOSelectFileModel.ISOAppIdEV2 = "";
        }

        private void ClearAPPIDEV2(object obj)
        {
            SelAppSelectedtxt = "";
        }


        private void ClearDesAuthTo(object obj)
        {
            // Empties the authentication target on RF reset, field off and application delete for
            // either card generation.
            SelAuthTotxt = "";
        }

        private void ClearAuthTo(object obj)
        {
            // Profile close empties the authentication target here.
            SelAuthTotxt = "";
        }

    }
}
