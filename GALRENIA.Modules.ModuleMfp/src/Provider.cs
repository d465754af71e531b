/*
 * Maps command names to calls on an ActionService instance and records each call in the shared
 * history. The constructor attaches the history file observer, stores the container and
 * aggregator, creates the service, and then fills the name-to-delegate table through InitProvider.
 * ExecuteMfpCommand is the single entry point for running a command. It publishes status and
 * progress, looks up the delegate by name and runs it with the caller's MfpData. It then stamps
 * the result's label and writes one history entry before publishing "Ready". The two CanExecute
 * methods gate command buttons on the selected PC/SC reader, the service's readiness and the
 * profile's reader type. PreviewMode skips the service call but still writes a history entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.History;
using GALRENIA.Log;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Each instance creates its own ActionService and command table in the constructor, and this
    /// class never replaces either of them afterwards.
    /// </summary>
    public class Provider : IProvider
    {
        // Fields.
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Used for the status and progress events around every command. It is also handed to the
        /// history and logger singletons on each call.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Every delegate in m_mfpCommands calls this service. Both gate methods also ask it
        /// whether commands can run.
        /// </summary>
        private readonly IMfpDao m_mfpService;
        /// <summary>
        /// Holds the array reference it was given, not a copy. A caller that later changes those
        /// bytes also changes what SelectedUid returns.
        /// </summary>
        private byte[] m_selectedUid;
        /// <summary>
        /// Defaults to false and is not set anywhere in this class. When it is true,
        /// ExecuteMfpCommand returns null without calling the service, and the history records
        /// Success.
        /// </summary>
        protected bool PreviewMode;
        /// <summary>
        /// Keys are compared with ==, so the match is ordinal and case-sensitive. For example,
        /// "read ev1" does not find "Read EV1".
        /// </summary>
        private Dictionary<string, Func<MfpData, MfpData>> m_mfpCommands;

        // Constructors.
        public Provider(IUnityContainer container, IEventAggregator eventAggregator)
        {
            // The one file observer of the shared history singleton, which every module's
            // provider writes to.
            SingletonHistory.Instance.Attach(new ObserverHistoryToFile(Strings.APP_DATA_PATH + "\\RFIDDiscover.history"));
            m_container = container;
            m_eventAggregator = eventAggregator;
            // The service is created directly rather than resolved from the container, so it
            // cannot be replaced through Unity registration.
            m_mfpService = new ActionService.ActionService();
            // The table is filled last. Its delegates read m_mfpService when they are invoked, not
            // when they are created.
            InitProvider();
        }

        // Properties.
        public byte[] SelectedUid
        {
            // Returns the stored reference itself, so callers see the same array that was
            // assigned.
            get { { return m_selectedUid; } }
            set
            {
                // A reference comparison, so a new array with the same bytes is still assigned.
                if (m_selectedUid == value) { return; }
                // Null is accepted and simply clears the selection.
                m_selectedUid = value;
            }
        }

        // Methods.
        public bool CanExecuteMfpCommand()
        {
            // Plain commands are refused whenever a PC/SC reader other than "Not Used" is
            // selected. Those readers go through CanExecuteMfpPCSCCommand, which skips this check.
            if (CommObjects.Instance.m_SelectedPCSCReader != "Not Used" && CommObjects.Instance.m_SelectedPCSCReader != null)
                return false;
            else
                return m_mfpService.CanExecuteCommands() && !ProfileManager.ProfileModel.ReaderType.Contains("SAM");
        }
        /// <summary>
        /// Unlike CanExecuteMfpCommand, this ignores which PC/SC reader is selected. It is
        /// therefore the gate for pages whose commands may run through such a reader.
        /// </summary>
        public bool CanExecuteMfpPCSCCommand()
        {
            // Readers whose type contains "SAM" are refused on both paths, even when the service
            // could execute commands.
            return m_mfpService.CanExecuteCommands() && !ProfileManager.ProfileModel.ReaderType.Contains("SAM");
        }
        /// <summary>
        /// Passes no input data. The delegate and service receive null, and the history logs an
        /// empty argument string for the input.
        /// </summary>
        public MfpData ExecuteMfpCommand(string commandName)
        {
            return ExecuteMfpCommand(commandName, null);
        }
        /// <summary>
        /// Delegates with showMessage set to true.
        /// </summary>
        public MfpData ExecuteMfpCommand(string commandName, MfpData sendData)
        {
            return ExecuteMfpCommand(commandName, sendData, true);
        }
        /// <summary>
        /// Steps run in a fixed order: status and progress, product name, the command itself,
        /// singleton rebinding, label overwrite, history entry, and finally the Ready status. The
        /// returned object is the one the service produced, with only ProcessingLabel changed.
        /// </summary>
        public MfpData ExecuteMfpCommand(string commandName, MfpData sendData, bool showMessage)
        {
            // Status and progress are set here and reset to 100 and "Ready" only at the end. If
            // the command throws, including the not-found case, the status bar stays at
            // "Processing data..." and 50.
            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Processing data...");
            // Progress jumps straight from 50 to 100 at the end, with no intermediate updates
            // while the service runs.
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(50);
            // Stays null in preview mode. It is also null if the service itself returns null, and
            // the history then records Error.
            MfpData mfpData = null;
            // This initial value is always overwritten by one of the two branches below.
            var productName = "MFP";
            // The view is resolved from the container only to read the product name shown in
            // history. "MFP" is used when that name is null or empty.
            var moduleMfpView = m_container.Resolve<ModuleMfpView>();
            // To Avoid Null exception. We dont Set any productname
            if (string.IsNullOrEmpty(moduleMfpView.productNameInhistory))
            {
                productName = "MFP";
            }
            else
            {
                productName = moduleMfpView.productNameInhistory;
            }
            // Try execute desired mfp command.
            if (!PreviewMode)
            {
                // The lookup matches keys exactly, trailing spaces included, so "Proximity Check
                // EV1 " is only found with its trailing space. An unknown name throws rather than
                // returning null, so callers never get a silent no-op for a misspelt command.
                var command = m_mfpCommands.Where(command1 => command1.Key == commandName).Select(command1 => command1.Value).FirstOrDefault();
                // FirstOrDefault yields null when no key matches, because the projected Func is a
                // reference type. Dictionary keys are unique, so at most one entry can match.
                if (command == null)
                {
                    // The exception leaves before any history entry is written and before the
                    // singletons are rebound.
                    throw new ApplicationException("ExecuteMfpCommand: Command to execute not found.");
                }
                // An exception from the service propagates the same way, so no history entry is
                // written for a call that throws.
                mfpData = command(sendData);
            }

            // The history and logger singletons are rebound to this provider's aggregator and
            // container on every call, before ShowMessage uses them.
            SingletonHistory.Instance.EventAggregator = m_eventAggregator;
            SingletonHistory.Instance.UnityContainer = m_container;
            SingletonLogger.Instance.EventAggregator = m_eventAggregator;
            SingletonLogger.Instance.UnityContainer = m_container;
            // Resolved on every call, even when there is no result and its ModeOfTime is not used.
            var viewModel = m_container.Resolve<IMICOREModel>();
            // ProcessingLabel is overwritten with the model's ModeOfTime, so any label set by the
            // service is lost before it reaches the history and the caller.
            if (mfpData != null)
            {
                mfpData.ProcessingLabel = viewModel.ModeOfTime;
            }
            // Show History Results.
            if (commandName != "Originality Check ( MFC1C14_x )")
            {
                // With no result, the status is Success in preview mode and Error otherwise. A
                // non-null result's Status is cast straight to HistoryStatus, so the two enums
                // must keep matching values. A null sendData or result logs empty strings for its
                // fields.
                SingletonHistory.Instance.ShowMessage(mfpData == null ?
                    (PreviewMode ? HistoryStatus.Success : HistoryStatus.Error) :
                    (HistoryStatus)mfpData.Status,
                    mfpData == null ? string.Empty : mfpData.ErrorMessage,
                    productName,
                    commandName,
                    mfpData == null ? string.Empty : mfpData.ProcessingTime,
                    mfpData == null ? string.Empty : mfpData.ProcessingLabel,
                    sendData == null ? string.Empty : sendData.ToArgumentsNameValuePairString(),
                    mfpData == null ? string.Empty : mfpData.ToArgumentsNameValuePairString());
            }
            else
            {
                // For the originality check the history records the arguments of an empty MfpData
                // instead of the caller's sendData, so the input passed to this command never
                // appears in the log.
                var mfpData1 = new MfpData();
                // mfpData1 has just been created, so the argument string logged for the input
                // always comes from an empty MfpData. The result's own arguments are still logged
                // in full.
                SingletonHistory.Instance.ShowMessage(mfpData == null ?
                                 (PreviewMode ? HistoryStatus.Success : HistoryStatus.Error) :
                                 (HistoryStatus)mfpData.Status,
                                 mfpData == null ? string.Empty : mfpData.ErrorMessage,
                                 productName,
                                 commandName,
                                 mfpData == null ? string.Empty : mfpData.ProcessingTime,
                                 mfpData == null ? string.Empty : mfpData.ProcessingLabel,
                                 mfpData1 == null ? string.Empty : mfpData1.ToArgumentsNameValuePairString(),
                                 mfpData == null ? string.Empty : mfpData.ToArgumentsNameValuePairString());               
            }
            // Reached only when neither the lookup nor the service threw. Progress is completed
            // only after the history entry has been written.
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(100);
            // "Ready" is the last event published, so listeners see it after the history entry
            // exists.
            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Ready");
            // Returns null in preview mode. Otherwise it returns whatever the service gave back,
            // which callers that read Status must not receive as null.
            return mfpData;
        }
        
        // Provider Helpers.
        private void InitProvider()
        {
            // Keys are the command names callers pass to ExecuteMfpCommand, and each maps to a
            // single service call whose result is returned unchanged. The activate and deactivate
            // TMI collection entries call the same service method, so the sendData contents must
            // tell them apart. A duplicate key in this initializer throws at construction.
            m_mfpCommands = new Dictionary<string, Func<MfpData, MfpData>>
            {
                {"FirstAuthenticate", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.FirstAuthenticate( sendData ); return mfpData;}},
                {"FirstAuthenticateSL1", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.FirstAuthenticateSL1( sendData ); return mfpData;}},
                {"FollowingAuthenticate", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.FollowingAuthenticate( sendData ); return mfpData;}},
                {"FollowingAuthenticateSL1", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.FollowingAuthenticateSL1( sendData ); return mfpData;}},
                {"ReseteAuthenticate", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.ResetAuthenticate( sendData ); return mfpData;}},
                {"WritePerso", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.WritePerso( sendData ); return mfpData;}},
                {"CommitPerso", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.CommitPerso( sendData ); return mfpData;}},
                {"MFC Authenticate", delegate(MfpData sendData) { MfpData mfpData = null; mfpData = m_mfpService.MifareAuthenticate( sendData ); return mfpData;}},
                {"MFC Read", delegate(MfpData sendData) { MfpData mfpData = null; mfpData = m_mfpService.MifareRead( sendData ); return mfpData;}},
                {"MFC Write", delegate(MfpData sendData) { MfpData mfpData = null; mfpData = m_mfpService.MifareWrite( sendData ); return mfpData;}},
                {"MFC Value Write", delegate(MfpData sendData) { MfpData mfpData = null; mfpData = m_mfpService.MifareValueWrite( sendData ); return mfpData;}},
                {"MFC Increment", delegate(MfpData sendData) { MfpData mfpData = null; mfpData = m_mfpService.MifareIncrement( sendData ); return mfpData;}},
                {"MFC Decrement", delegate(MfpData sendData) { MfpData mfpData = null; mfpData = m_mfpService.MifareDecrement( sendData ); return mfpData;}},
                {"MFC Restore", delegate(MfpData sendData) { MfpData mfpData = null; mfpData = m_mfpService.MifareRestore( sendData ); return mfpData;}},
                {"MFC Transfer", delegate(MfpData sendData) { MfpData mfpData = null; mfpData = m_mfpService.MifareTransfer( sendData ); return mfpData;}},
                {"Exchange", delegate(MfpData sendData) { MfpData mfpData = null; mfpData = m_mfpService.PCSCExchange( sendData ); return mfpData;}},
                {"FirstAuthenticateSL2", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.FirstAuthenticateSL2( sendData ); return mfpData;}},
                {"FollowingAuthenticateSL2", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.FollowingAuthenticateSL2( sendData ); return mfpData;}},
                {"MFC Authenticate SL2", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.AuthenticateClassicSL2( sendData ); return mfpData;}},
                {"MultiBlockRead", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.MFPMultiBlockRead( sendData ); return mfpData;}},
                {"MultiBlockWrite", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.MFPMultiBlockWrite( sendData ); return mfpData;}},
                {"FirstAuthenticateSL3", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.FirstAuthenticateSL3( sendData ); return mfpData;}},
                {"FollowingAuthenticateSL3", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.FollowingAuthenticateSL3( sendData ); return mfpData;}},
                {"Read", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MFPRead( sendData ); return mfpData;}},
                {"Write", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MFPWrite( sendData ); return mfpData;}},
                {"Increment", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MFPIncrement( sendData ); return mfpData;}},
                {"Decrement", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MFPDecrement( sendData ); return mfpData;}},
                {"Increment Transfer", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MFPIncrementTransfer( sendData ); return mfpData;}},
                {"Decrement Transfer", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MFPDecrementTransfer( sendData ); return mfpData;}},
                {"Restore", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MfpRestore( sendData ); return mfpData;}},
                {"Transfer", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MfpTransfer( sendData ); return mfpData;}},
                {"Virtual Card Support", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MfpVcaVCS( sendData ); return mfpData;}},
                {"Virtual Card Support Last", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MfpVcaVCSL( sendData ); return mfpData;}},
                {"Select Virtual Card", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MfpVcaSelectVc( sendData ); return mfpData;}},
                {"Deselect Virtual Card", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MfpVcaDeselectVc( sendData ); return mfpData;}},
                {"Proximity Check", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MfpVcaProximityCheck( sendData ); return mfpData;}},
                {"PersonalizeUID", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MifarePersonalize( sendData ); return mfpData;}},
                // Mifare Plus EV1 Commands
                {"WritePerso MFPEV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.WritePersoEv1( sendData ); return mfpData;}},
                {"CommitPerso MFPEV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.CommitPersoEv1( sendData ); return mfpData;}},
                {"FirstAuthenticate MFPEV1", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.FirstAuthenticateEv1( sendData ); return mfpData;}},
                {"FollowingAuthenticate MFPEV1", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.FollowingAuthenticateEv1( sendData ); return mfpData;}},
                {"ReseteAuthenticate MFPEV1", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.ResetAuthenticateEV1( sendData ); return mfpData;}},
                {"MFC AuthenticateSL1 MFPEV1",delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.MFCAuthKeyAKeyBSL1EV1( sendData ); return mfpData;}},
                {"FirstAuthenticateSL1 MFPEV1",delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.FirstAuthenticateSL1EV1( sendData ); return mfpData;}},
                {"FollowingAuthenticateSL1 MFPEV1",delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.FollowingAuthenticateSL1EV1( sendData ); return mfpData;}},
                {"AuthenticatePDC MFPEV1", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.AuthenticatePDCEV1( sendData ); return mfpData;}},
                {"PersonalizeUID MFPEV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MifarePersonalizeEV1( sendData ); return mfpData;}},
                {"ActivateTMICollection MFPEV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.ActivateDeactivateTMICol( sendData ); return mfpData;}},
                {"DeActivateTMICollection MFPEV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.ActivateDeactivateTMICol( sendData ); return mfpData;}},
                // Mifare Plus Level 3 EV1 Commands
                {"Write MFPEV1", delegate(MfpData sendData) { MfpData mfpData = null;mfpData = m_mfpService.EV1MFPWrite( sendData ); return mfpData;}},
                {"FirstAuthenticateSL3 EV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1FirstAuthenticateSL3( sendData ); return mfpData;}},
                {"FollowingAuthenticateSL3 EV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1FollowingAuthenticateSL3( sendData ); return mfpData;}},
                {"Read EV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1SL3Read( sendData ); return mfpData;}},
                {"Special Read EV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1SL1SplRead( sendData ); return mfpData;}},
                {"Write EV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1SL3Write( sendData ); return mfpData;}},
                {"Increment EV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1SL3Increment( sendData ); return mfpData;}},
                {"Decrement EV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1SL3Decrement( sendData ); return mfpData;}},
                {"Restore EV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1SL3Restore( sendData ); return mfpData;}},
                {"Increment Transfer EV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1SL3IncrementTransfer( sendData ); return mfpData;}},
                {"Decrement Transfer EV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1SL3DecrementTransfer( sendData ); return mfpData;}},
                {"Transfer EV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1SL3Transfer( sendData ); return mfpData;}},
                {"GetVersion EV1", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1GetVersion( sendData ); return mfpData;}},
                {"Change Key", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1ChangeKey( sendData ); return mfpData;}},
                {"SSAuth", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1SSAuth( sendData ); return mfpData;}},
                // Mfp Vca EV1 Commands
                {"Proximity Check EV1 ", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1MfpVcaProximityCheck( sendData ); return mfpData;}},
                {"ISO External Auth", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1MfpVcaISOExternalAuth( sendData ); return mfpData;}},
                {"ISO Select", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1MfpVcaISOSelect( sendData ); return mfpData;}},
                {"VCA Set Conf", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1MfpVcaSetConf( sendData ); return mfpData;}},
                {"VCSupportLastISOL3", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1MfpVCSupportLastISOL3( sendData ); return mfpData;}},
                // Mfp SL1 Commands
                {"SL1 Set Conf", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1MfpSL1SetConf(sendData);return mfpData;}},
                {"Decrypt ReaderID", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1DecryptReaderId(sendData);return mfpData;}},
                // Mfp Utilities
                {"GetTMI", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1GetTMI(sendData);return mfpData;}},
                {"CalculateTMV", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1CalculateTMV(sendData); return mfpData;}},
                {"UtilitiesSetConfig", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1UtilitiesSetConf(sendData);return mfpData;}},
                {"UtilitiesGetConfig", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1UtilitiesGetConf(sendData);return mfpData;}},
                // Originality Check 
                {"Read Signature", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1ReadSignature(sendData);return mfpData;}},
                {"Verify Signature", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.EV1VerifySignature(sendData);return mfpData;}},
                {"MfpEV1CommitReaderId", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MfpEV1CommitReaderId(sendData);return mfpData;}},
                {"Originality Check ( MFC1C14_x )", delegate(MfpData sendData) {MfpData mfpData = null;mfpData = m_mfpService.MfcVerifySignature(sendData);return mfpData;}}       
            };
        }
    }
}
