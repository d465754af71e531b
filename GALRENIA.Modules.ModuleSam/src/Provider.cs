/*
 * Maps command names to calls on a SAM service object that it creates itself, and wraps every call
 * with status events and a history entry. The constructor fills the name table, then hooks the
 * service's interface-opened event. View models ask CanExecuteSamAV1AV2Command or
 * CanExecuteSamAV3Command to enable their buttons, then call an ExecuteSamCommand overload; the
 * two shorter overloads forward to the three-argument one. That method publishes a busy state,
 * finds and runs the delegate unless PreviewMode is set, stamps the timing label from
 * IMICOREModel, writes the history entry, publishes ready, and returns the service result or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActionService;
using Fasterflect;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.History;
using GALRENIA.Log;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ModuleSam.Core;
using GALRENIA.Modules.StatusBar.Core;

namespace GALRENIA.Modules.ModuleSam
{

    #region Provider Class

    /// <summary>
    /// Front end for the hardware service. It turns a command name into a service call, publishes
    /// busy and ready status around it, and logs each outcome with its timing to the history.
    /// </summary>
    public class Provider : IProvider
    {

        #region Members

        /// <summary>
        /// Carries the progress and status events published around each command.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Typed as ISamDao, so table entries can call only members that this interface declares.
        /// The event hookup in the constructor is the one place that uses the concrete type.
        /// </summary>
        private readonly ISamDao m_samService;

        
        
        /// <summary>
        /// When true, ExecuteSamCommand skips the hardware call and returns null, and it logs a
        /// NONE entry instead of a failure.
        /// </summary>
        protected bool PreviewMode;
        public int LogicalChannel;
        

        /// <summary>
        /// SAM Commands
        /// </summary>
        private Dictionary<string, Func<SamData, SamData>> m_samCommands;
        #endregion

        #region  Constructors

        public Provider(IEventAggregator eventAggregator, IUnityContainer container)
        {

            // Kept for the progress and status events and for the history setup inside
            // ExecuteSamCommand.
            m_eventAggregator = eventAggregator;
            m_container = container;
            
            // The service is built here and not taken from the container. The event subscription
            // below casts it back to the concrete type, so it must stay an
            // ActionService.ActionService.
            m_samService = new ActionService.ActionService();
            
            // Fills the command table before the event handler is attached. The table is ready
            // before any command can be run.
            InitProvider();
            
            //Subscribe on Sam-initialization event
            ((ActionService.ActionService)m_samService).SamInterfaceOpenedEvent += delegate
                                                                                  {
                                                                                      // The toolbar model is resolved each time the event
                                                                                      // fires, not in the constructor, so the container
                                                                                      // needs to supply it only when the interface opens.
                                                                                      // Every open resets the logical channel shown on the
                                                                                      // toolbar to 0.
                                                                                      var setLogicalChannelToToolBar = m_container.Resolve<ISamToolBarModel>();
                                                                                      setLogicalChannelToToolBar.SetLogicalChannelFromLibrary = 0;
                                                                                  };

        }

        #endregion

        #region Methods

        /// <summary>
        /// True only when the service can take commands and the module is in AV1 or AV2 mode. In
        /// AV3 mode it returns false.
        /// </summary>
        public bool CanExecuteSamAV1AV2Command()
        
        {

            // The mode is not checked until the service reports that it can run commands, so an
            // AV1 or AV2 mode alone never enables a command.
            if (m_samService.CanExecuteCommands())
            {
                // SAM_AV1 = 1,
                // SAM_AV2 = 2,
                // SAM_AV3 = 3
                if (CommObjects.Instance.samMode == SAM_MODE.SAM_AV1 || CommObjects.Instance.samMode == SAM_MODE.SAM_AV2)
                    return true;
            }

            // Reached when the service is not ready, or when the mode is anything other than AV1
            // or AV2, AV3 included.
            return false;
        
        }

        /// <summary>
        /// The AV3 counterpart of the check above. For any one mode, at most one of the two methods
        /// returns true.
        /// </summary>
        public bool CanExecuteSamAV3Command()
        {
            
            // Both checks read samMode from the shared CommObjects instance at call time, so a
            // mode switch made elsewhere is seen on the next query.
            if (m_samService.CanExecuteCommands())
            {
                if (CommObjects.Instance.samMode == SAM_MODE.SAM_AV3)
                    return true;
            }
            
            // The same false path as above, taken for every mode but AV3 or when the service is
            // not ready.
            return false;
       
        }

        /// <summary>
        /// Execute Command
        /// </summary>
        /// <param name="commandName">string</param>
        /// <returns>SamData</returns>
        public SamData ExecuteSamCommand(string commandName)
        {
            // sendData is null here, so the history logs empty send arguments, and the service
            // gets a null argument.
            return ExecuteSamCommand(commandName, null);
        }

        /// <summary>
        /// Execute Command
        /// </summary>
        /// <param name="commandName">string</param>
        /// <param name="sendData">SamData</param>
        /// <returns>SamData</returns>
        public SamData ExecuteSamCommand(string commandName, SamData sendData)
        {
            // Both shorter overloads pass true for showMessage.
            return ExecuteSamCommand(commandName, sendData, true);
        }

        /// <summary>
        /// Execute Command
        /// </summary>
        /// <param name="commandName">string</param>
        /// <param name="sendData">SamData</param>
        /// <param name="showMessage">bool</param>
        /// <returns>SamData</returns>
        public SamData ExecuteSamCommand(string commandName, SamData sendData, bool showMessage)
        {
            // The origin tag written with every history entry from this provider.
            const string messageOrigin = "SAM";
            // Stays null in preview mode, and also when the service returns null; the history
            // status below tells the two cases apart.
            SamData receiveData = null;

            // The progress value 50 marks the busy state. Callers only see a return value, so any
            // status handling must happen inside this method.
            m_eventAggregator.GetEvent < AppProgressMessageEvent>().Publish(50);
            // Published before the lookup, so even an unknown name first sets "Busy...".
            m_eventAggregator.GetEvent < AppStatusMessageEvent>().Publish("Busy...");

            // In preview mode no command runs and no name is checked, so an unknown name does not
            // throw. receiveData stays null, and the call still logs a NONE entry and returns
            // null.
            if (!PreviewMode)
            {
                // This is a linear search over every pair, not a dictionary lookup, but the
                // outcome for an exact key is the same: the first match, or null when none
                // matches. Only a missing name reaches the exception below, because no delegate
                // stored in the table is null.
                var possibleCommand = m_samCommands.Where(command => command.Key == commandName)
                    .Select(command => command.Value)
                    .FirstOrDefault();
                // An unknown name throws before the history entry is written and before the
                // "Ready" status is published. The progress stays at 50 and the status stays
                // "Busy..." until the next command runs.
                if (possibleCommand == null)
                   throw new ApplicationException("ExecuteSamCommand: Command to execute not found.");
                // An exception from the service call also leaves here, skipping the history entry
                // and the "Ready" status. Only a null return, not a throw, is logged as a failed
                // result.
                receiveData = possibleCommand(sendData);

            }

            // The history and logger singletons take their aggregator and container on every call
            // instead of once. ShowMessage below depends on them, so they must be set before it
            // runs.
            SingletonHistory.Instance.EventAggregator = m_eventAggregator;
            SingletonHistory.Instance.UnityContainer = m_container;
            SingletonLogger.Instance.EventAggregator = m_eventAggregator;
            SingletonLogger.Instance.UnityContainer = m_container;


            // The container must be able to resolve IMICOREModel on every call, preview mode
            // included. A failed resolve throws after the command has already run, so the history
            // entry is lost.
            var rwdPreferences = m_container.Resolve<IMICOREModel>();
            // The timing label is stamped on the result before it is logged, so the history shows
            // the current ModeOfTime setting. A null result gets no label.
            if (receiveData != null)
                receiveData.ProcessingLabel = rwdPreferences.ModeOfTime;
            // The history entry is always written, even when no command ran. A null result becomes
            // NONE in preview mode and RESULT_FAIL otherwise, and every missing text field is
            // logged as an empty string. The send arguments are logged from sendData, so they
            // still show when the command returned null.
            SingletonHistory.Instance.ShowMessage(receiveData == null ? (PreviewMode ? HistoryStatus.NONE : HistoryStatus.RESULT_FAIL) : (HistoryStatus)receiveData.Status, receiveData == null ? string.Empty : receiveData.ErrorMessage, messageOrigin, commandName, receiveData == null ? string.Empty : receiveData.ProcessingTime, receiveData == null ? string.Empty : receiveData.ProcessingLabel, sendData == null ? string.Empty : sendData.ToArgumentsNameValuePairString(), receiveData == null ? string.Empty : receiveData.ToArgumentsNameValuePairString());

            // Progress is reset to 100 and "Ready" only after a normal return. See the exception
            // paths above.
            m_eventAggregator.GetEvent < AppProgressMessageEvent>().Publish(100);
            m_eventAggregator.GetEvent < AppStatusMessageEvent>().Publish("Ready");

            // The caller gets the service result unchanged. Callers such as IsoAuthenticationModel
            // test for null and for Status 0 before reading its arguments.
            return receiveData;
        }

        /// <summary>
        /// Initial
        /// </summary>
        private void InitProvider()
        {
            // Table of command names to service calls. Keys are matched exactly and are
            // case-sensitive, so a name passed to ExecuteSamCommand must be spelled as it is here.
            // The collection initializer calls Add, so a duplicate key would throw
            // ArgumentException while the constructor runs and no Provider would be built. A key
            // does not have to match its method name: "ExchangeData" calls Cmd_SAM_ExchangeData
            // and "X_ISO14443_3_Activate_Card" calls Cmd_X_ISO14443_3_ActivateIdle, so renaming a
            // service method changes no key.
            m_samCommands = new Dictionary<string, Func<SamData, SamData>>
                                {
                        {"Reset", (sendData) =>
                                 {
                                     // Every entry follows one shape: sam starts as null and is
                                     // overwritten by the service call before it is returned. The
                                     // entry therefore hands back exactly what the service
                                     // returned, null included, and ExecuteSamCommand turns that
                                     // null into a RESULT_FAIL history entry. sendData is passed
                                     // on as received, which is null when the one-argument
                                     // overload was used.
                                     SamData sam = null;

                                     // Another key that differs from its method: "Reset" calls the
                                     // reader-reset method, so callers pass the key text, not the
                                     // method name.
                                     sam = m_samService.Cmd_DESFireResetReader(sendData);
                                     return sam;
                                 }
                        },

                        {"SetLogicalChannel", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // This entry only forwards to the service. It writes neither
                                     // the provider's LogicalChannel field nor the toolbar's
                                     // channel; the constructor's event handler sets the toolbar's
                                     // channel to 0 on each open.
                                     sam = m_samService.Cmd_DESFireSelectLogicalChannel(sendData);
                                     return sam;
                                 }
                        },
                
                        {"DESFireAuthenticatePICC", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // The table holds several authentication paths under
                                     // different keys, such as this one and the
                                     // SAM_AuthenticatePICC_Part1 and Part2 pair further down. The
                                     // name passed in is all that picks which service method runs.
                                     sam = m_samService.Cmd_DESFireAuthenticatePICC(sendData);
                                     return sam;
                                 }
                        },

                        {"DESFireChangeKeyPICC", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Separate from "SAM_ChangeKeyPICC" below. The two keys reach
                                     // two different service methods, and nothing here turns one
                                     // request into the other.
                                     sam = m_samService.Cmd_DESFireChangeKeyPICC(sendData);
                                     return sam;
                                 }
                        },

                        {"DESFireReadX", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // The same SamData reference goes to the service and is
                                     // logged afterwards. If the service changes its arguments,
                                     // the history's send column shows the changed values, not the
                                     // ones the caller built.
                                     sam = m_samService.Cmd_DESFireReadX(sendData);
                                     return sam;
                                 }
                        },

                        {"DESFireWriteX", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Like every entry, this one runs on the thread that called
                                     // ExecuteSamCommand; the table adds no dispatching of its
                                     // own.
                                     sam = m_samService.Cmd_DESFireWriteX(sendData);
                                     return sam;
                                 }
                        },

                        {"MFAuthenticate", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Keys use an uppercase "MF" where the service methods use
                                     // "Mf". Because matching is case-sensitive, passing
                                     // "MfAuthenticate" finds nothing and throws
                                     // ApplicationException.
                                     sam = m_samService.Cmd_MfAuthenticate(sendData);
                                     return sam;
                                 }
                        },

                        {"MFAuthenticateRead", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Read and write after authentication have their own keys.
                                     // Each is a single service call, and the provider holds no
                                     // authentication state between this entry and
                                     // "MFAuthenticate"; any link between them lives in the
                                     // service or in sendData.
                                     sam = m_samService.Cmd_MfAuthenticateRead(sendData);
                                     return sam;
                                 }
                        },
                
                        {"MFAuthenticateWrite", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_MfAuthenticateWrite(sendData);
                                     return sam;
                                 }
                        },

                        {"MFChangeKey", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Distinct from "SAM_ChangeKeyMIFARE"; which one runs depends
                                     // only on the key the caller passes.
                                     sam = m_samService.Cmd_MfChangeKey(sendData);
                                     return sam;
                                 }
                        },
                        
                        {"MFDecrement", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Decrement and increment are single calls, and the table
                                     // does not follow them with "MFRestore" or any other entry.
                                     // Each further step needs its own ExecuteSamCommand call,
                                     // which writes its own history entry and status events.
                                     sam = m_samService.Cmd_MfDecrement(sendData);
                                     return sam;
                                 }
                        },

                        {"MFIncrement", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_MfIncrement(sendData);
                                     return sam;
                                 }
                        },

                        {"MFPAuthenticate", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // MFP authentication has both this key and the two-part
                                     // "SAM_AuthenticateMfpPart1" and "SAM_AuthenticateMfpPart2"
                                     // keys, and they reach different service methods.
                                     sam = m_samService.Cmd_MfpAuthenticate(sendData);
                                     return sam;
                                 }
                        },
                
                        {"MFPChangeKey", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Likewise separate from the "SAM_ChangeKeyMfpCommand" and
                                     // "SAM_ChangeKeyMfpResponse" keys below.
                                     sam = m_samService.Cmd_MfpChangeKey(sendData);
                                     return sam;
                                 }
                        },

                        {"MFPCombinedRead", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Combined read and write exist under "MFPCombinedRead" and
                                     // "MFPCombinedWrite" and also under "SAM_CombinedReadMfp" and
                                     // "SAM_CombinedWriteMfp": four keys and four service methods.
                                     sam = m_samService.Cmd_MfpCombinedRead(sendData);
                                     return sam;
                                 }
                        },
                        
                        {"MFPCombinedWrite", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_MfpCombinedWrite(sendData);
                                     return sam;
                                 }
                        },

                        {"MFPProximityCheck", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // A single call here, while "SAM_ProximityCheckMfp_Part1" and
                                     // "SAM_ProximityCheckMfp_Part2" below are two separate
                                     // entries.
                                     sam = m_samService.Cmd_MfpProximityCheck(sendData);
                                     return sam;
                                 }
                        },
                
                        {"MFPSelectVirtualCard", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Word order differs between the two families:
                                     // "MFPSelectVirtualCard" here and "SAM_SelectVirtualCardMfp"
                                     // below. A caller mixing the forms, such as
                                     // "SAM_MFPSelectVirtualCard", gets the not-found exception.
                                     sam = m_samService.Cmd_MfpSelectVirtualCard(sendData);
                                     return sam;
                                 }
                        },

                        {"MFPVirtualCardSupport", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Same pattern as above: the SAM family spells this
                                     // "SAM_VirtualCardSupportMfp".
                                     sam = m_samService.Cmd_MfpVirtualCardSupport(sendData);
                                     return sam;
                                 }
                        },

                        {"MFPWritePerso", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_MfpWritePerso(sendData);
                                     return sam;
                                 }
                        },
                
                        {"MFRead", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // sendData is not checked for null in any entry, so whatever
                                     // the service does with a null argument applies.
                                     sam = m_samService.Cmd_MfRead(sendData);
                                     return sam;
                                 }
                        },

                        {"MFRestore", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_MfRestore(sendData);
                                     return sam;
                                 }
                        },
                        
                        {"MFValueWrite", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_MfValueWrite(sendData);
                                     return sam;
                                 }
                        },

                        {"MFWrite", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // The plain write and "MFValueWrite" above are separate keys
                                     // calling separate methods.
                                     sam = m_samService.Cmd_MfWrite(sendData);
                                     return sam;
                                 }
                        },

                        {"PKI_CreateKeyPair", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // For every PKI entry the service method name is "Cmd_" plus
                                     // the key, so in this group each can be found from the other.
                                     sam = m_samService.Cmd_PKI_CreateKeyPair(sendData);
                                     return sam;
                                 }
                        },
                
                        {"PKI_ExportPrivateKey", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Private and public export are separate keys, and the
                                     // provider does not pair them.
                                     sam = m_samService.Cmd_PKI_ExportPrivateKey(sendData);
                                     return sam;
                                 }
                        },

                        {"PKI_ExportPublicKey", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_PKI_ExportPublicKey(sendData);
                                     return sam;
                                 }
                        },
                        
                        {"PKI_GenerateHash", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Hash, signature generation, sending and verification are
                                     // four independent entries. A signature flow needs one
                                     // ExecuteSamCommand per step, and each step logs and
                                     // publishes status on its own.
                                     sam = m_samService.Cmd_PKI_GenerateHash(sendData);
                                     return sam;
                                 }
                        },

                        {"PKI_GenerateSignature", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_PKI_GenerateSignature(sendData);
                                     return sam;
                                 }
                        },

                        {"PKI_ImportKey", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_PKI_ImportKey(sendData);
                                     return sam;
                                 }
                        },
                
                        {"PKI_SendSignature", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_PKI_SendSignature(sendData);
                                     return sam;
                                 }
                        },

                        {"PKI_UpdateKeyEntries", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // In this table the PKI update of key entries is unrelated to
                                     // "SAM_ChangeKeyEntry"; the two keys call different service
                                     // methods.
                                     sam = m_samService.Cmd_PKI_UpdateKeyEntries(sendData);
                                     return sam;
                                 }
                        },

                        {"PKI_VerifySignature", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_PKI_VerifySignature(sendData);
                                     return sam;
                                 }
                        },

                        {"RC_Init", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // The RC group follows the same rule as the PKI group: the
                                     // method name is "Cmd_" plus the key.
                                     sam = m_samService.Cmd_RC_Init(sendData);
                                     return sam;
                                 }
                        },
                
                        {"RC_LoadRegisterValueSet", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Register load, read and write are separate entries, and
                                     // none of them reads the result of another.
                                     sam = m_samService.Cmd_RC_LoadRegisterValueSet(sendData);
                                     return sam;
                                 }
                        },

                        {"RC_ReadRegister", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_RC_ReadRegister(sendData);
                                     return sam;
                                 }
                        },
                        
                        {"RC_RFControl", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_RC_RFControl(sendData);
                                     return sam;
                                 }
                        },

                        {"RC_WriteRegister", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_RC_WriteRegister(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_ActivateOfflineKey", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_ActivateOfflineKey(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_AuthenticateHost", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Host authentication runs as one call here. Its outcome
                                     // reaches callers only through the returned SamData and the
                                     // history entry.
                                     sam = m_samService.Cmd_SAM_AuthenticateHost(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_AuthenticateMfpPart1", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Two-part operations are two independent entries. The
                                     // provider keeps nothing between part 1 and part 2, so any
                                     // data part 2 needs must come in its own sendData, and
                                     // nothing here stops part 2 from running after a failed part
                                     // 1.
                                     sam = m_samService.Cmd_SAM_AuthenticateMfpPart1(sendData);
                                     return sam;
                                 }
                        },
                        
                        {"SAM_AuthenticateMfpPart2", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_AuthenticateMfpPart2(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_AuthenticateMifarePart1", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // The same holds for the MIFARE pair: each part is looked up,
                                     // run and logged as its own history entry.
                                     sam = m_samService.Cmd_SAM_AuthenticateMifarePart1(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_AuthenticateMifarePart2", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_AuthenticateMifarePart2(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_AuthenticatePICC_Part1", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Two PICC pairs exist: this one and the
                                     // "SAM_IsoAuthenticatePICC_Part1" and
                                     // "SAM_IsoAuthenticatePICC_Part2" pair. Parts from different
                                     // pairs reach different service methods.
                                     sam = m_samService.Cmd_SAM_AuthenticatePICC_Part1(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_AuthenticatePICC_Part2", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_AuthenticatePICC_Part2(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_ChangeKeyEntry", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Online and offline variants of a change are separate keys,
                                     // such as this one and "SAM_ChangeKeyEntryOffline". The
                                     // offline choice is made by the key the caller passes, not by
                                     // anything in sendData read here.
                                     sam = m_samService.Cmd_SAM_ChangeKeyEntry(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_ChangeKeyEntryOffline", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_ChangeKeyEntryOffline(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_ChangeKeyMfpCommand", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Command and response are separate entries with no stored
                                     // link, like the part 1 and part 2 pairs.
                                     sam = m_samService.Cmd_SAM_ChangeKeyMfpCommand(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_ChangeKeyMfpResponse", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_ChangeKeyMfpResponse(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_ChangeKeyMIFARE", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // The MIFARE change-key interface names its command
                                     // "SAM_ChangeKeyMIFARE" too. Text passed in that exact
                                     // spelling, with MIFARE in capitals, lands here.
                                     sam = m_samService.Cmd_SAM_ChangeKeyMIFARE(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_ChangeKeyPICC", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_ChangeKeyPICC(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_ChangeKeyUsageCounter", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // The usage-counter change also has an offline key just
                                     // below.
                                     sam = m_samService.Cmd_SAM_ChangeKeyUsageCounter(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_ChangeKeyUsageCounterOffline", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_ChangeKeyUsageCounterOffline(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_CombinedReadMfp", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_CombinedReadMfp(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_CombinedWriteMfp", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_CombinedWriteMfp(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_DecipherData", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_DecipherData(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_DecipherOfflineData", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_DecipherOfflineData(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_DisableCrypto", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_DisableCrypto(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_DisableKeyEntry", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Disabling a key entry, like changing one, has an offline
                                     // twin below.
                                     sam = m_samService.Cmd_SAM_DisableKeyEntry(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_DisableKeyEntryOffline", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_DisableKeyEntryOffline(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_DumpSecretKey", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Secret-key and session-key dumps are separate keys. The
                                     // table adds no check of its own before either, so any limit
                                     // comes from the service or the SAM.
                                     sam = m_samService.Cmd_SAM_DumpSecretKey(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_DumpSessionKey", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_DumpSessionKey(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_EncipherData", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Encipher and decipher each have an online key and an
                                     // "Offline" key, so the table holds four distinct entries for
                                     // them.
                                     sam = m_samService.Cmd_SAM_EncipherData(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_EncipherOfflineData", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_EncipherOfflineData(sendData);
                                     return sam;
                                 }
                        },
                
                        {"ExchangeData", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Only "ExchangeData" reaches this method. A caller that
                                     // writes "SAM_ExchangeData", following the prefix of its
                                     // neighbours, gets the not-found exception.
                                     sam = m_samService.Cmd_SAM_ExchangeData(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_GenerateMAC", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // MAC generation and "SAM_VerifyMAC" further down are
                                     // independent entries.
                                     sam = m_samService.Cmd_SAM_GenerateMAC(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_GetChallenge", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // IsoAuthenticationModel calls this key with a "NumRndBytes"
                                     // byte argument and reads the reply's "RndBytes" array. The
                                     // entry itself passes both through without looking at them.
                                     sam = m_samService.Cmd_SAM_GetChallenge(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_GetKeyEntry", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_GetKeyEntry(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_GetKeyUsageCounter", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_GetKeyUsageCounter(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_GetVersion", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Like every entry, a call made in preview mode never reaches
                                     // this lambda, so the result is null while PreviewMode is
                                     // set.
                                     sam = m_samService.Cmd_SAM_GetVersion(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_IsoAuthenticatePICC_Part1", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_IsoAuthenticatePICC_Part1(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_IsoAuthenticatePICC_Part2", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_IsoAuthenticatePICC_Part2(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_IsoExternalAuthenticate", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // IsoAuthenticationModel sends "KeyNo", "KeyV" and "EncRnd"
                                     // here, and nothing of the reply is used except the history
                                     // entry.
                                     sam = m_samService.Cmd_SAM_IsoExternalAuthenticate(sendData);
                                     return sam;
                                 }
                        },
                        
                        {"SAM_IsoInternalAuthenticate", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // IsoAuthenticationModel reads the reply from "EncResp", and
                                     // only when the result is non-null with status 0.
                                     sam = m_samService.Cmd_SAM_IsoInternalAuthenticate(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_KillAuthentication", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_KillAuthentication(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_LoadInitVector", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_LoadInitVector(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_LockUnlock", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_LockUnlock(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_ProximityCheckMfp_Part1", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_ProximityCheckMfp_Part1(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_ProximityCheckMfp_Part2", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_ProximityCheckMfp_Part2(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_SelectApplication", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_SelectApplication(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_SelectVirtualCardMfp", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_SelectVirtualCardMfp(sendData);
                                     return sam;
                                 }
                        },

                        {"SAM_Sleep", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // The provider tracks no SAM state after this call.
                                     // CanExecuteSamAV1AV2Command and CanExecuteSamAV3Command
                                     // still ask only the service and the stored mode.
                                     sam = m_samService.Cmd_SAM_Sleep(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_VerifyMAC", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_VerifyMAC(sendData);
                                     return sam;
                                 }
                        },
                
                        {"SAM_VirtualCardSupportMfp", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_SAM_VirtualCardSupportMfp(sendData);
                                     return sam;
                                 }
                        },

                        {SamCommandNames.Cmd_ULCAuthenticatePICC, (sendData) =>
                                 {
                                     SamData sam = null;

                                     // This is the one key taken from a constant instead of a
                                     // literal; its text is whatever
                                     // SamCommandNames.Cmd_ULCAuthenticatePICC holds. Callers that
                                     // pass the same constant stay in step with it, and if its
                                     // value ever equals another key, the duplicate rule above
                                     // stops the constructor.
                                     sam = m_samService.Cmd_ULCAuthenticatePICC(sendData);
                                     return sam;
                                 }
                        },

                        {"X_ISO14443_3_Activate_Card", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_X_ISO14443_3_ActivateIdle(sendData);
                                     return sam;
                                 }
                        },
                
                        {"X_ISO14443_3_ActivateWakeUp", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Spelled "WakeUp" here but "Wakeup" in
                                     // "X_ISO14443_3_RequestA_Wakeup" below. With case-sensitive
                                     // matching, each must be passed exactly as written.
                                     sam = m_samService.Cmd_X_ISO14443_3_ActivateWakeUp(sendData);
                                     return sam;
                                 }
                        },
                
                        {"X_ISO14443_3_AnticollisionSelect", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_X_ISO14443_3_AnticollisionSelect(sendData);
                                     return sam;
                                 }
                        },

                        {"X_ISO14443_3_HaltA", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // HaltA and the other ISO 14443-3 keys share the
                                     // "X_ISO14443_3_" prefix, but not every one maps to "Cmd_"
                                     // plus the key.
                                     sam = m_samService.Cmd_X_ISO14443_3_HaltA(sendData);
                                     return sam;
                                 }
                        },
                
                        {"X_ISO14443_3_RequestA_Wakeup", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_X_ISO14443_3_RequestA_Wakeup(sendData);
                                     return sam;
                                 }
                        },
                
                        {"X_ISO14443_3_TransparentExchange", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // Raw data paths are spread over four keys: this transparent
                                     // exchange, "X_ISO14443_4_Exchange", "ExchangeData" and
                                     // "SAM_RawExchange". Each calls its own service method.
                                     sam = m_samService.Cmd_X_ISO14443_3_TransparentExchange(sendData);
                                     return sam;
                                 }
                        },
                
                        {"X_ISO14443_4_Deselect", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // The ISO 14443-4 entries keep the "X_ISO14443_4_" prefix,
                                     // and each maps to "Cmd_" plus its key.
                                     sam = m_samService.Cmd_X_ISO14443_4_Deselect(sendData);
                                     return sam;
                                 }
                        },

                        {"X_ISO14443_4_Exchange", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_X_ISO14443_4_Exchange(sendData);
                                     return sam;
                                 }
                        },

                        {"X_ISO14443_4_FreeCid", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_X_ISO14443_4_FreeCid(sendData);
                                     return sam;
                                 }
                        },
                
                        {"X_ISO14443_4_Init", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_X_ISO14443_4_Init(sendData);
                                     return sam;
                                 }
                        },
                
                        {"X_ISO14443_4_PresenceCheck", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_X_ISO14443_4_PresenceCheck(sendData);
                                     return sam;
                                 }
                        },
                
                        {"X_ISO14443_4_RATS_PPS", (sendData) =>
                                 {
                                     SamData sam = null;

                                     sam = m_samService.Cmd_X_ISO14443_4_RATS_PPS(sendData);
                                     return sam;
                                 }
                        },
                        
                        {"SAM_RawExchange", (sendData) =>
                                 {
                                     SamData sam = null;

                                     // The last entry ends with a comma, which the collection
                                     // initializer allows. A new entry needs a key not used above
                                     // and a method that ISamDao declares, since m_samService is
                                     // typed as that interface.
                                     sam = m_samService.Cmd_SAM_RawExchange(sendData);
                                     return sam;
                                 }
                        },

                    };
        }

        #endregion

    }

    #endregion
}
