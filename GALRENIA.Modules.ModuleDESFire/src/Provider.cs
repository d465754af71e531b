/*
 * Routes DESFire commands from the screen models to one action service instance and reports each
 * call. ExecuteDESFireCommand publishes busy status and half progress, then finds the product name
 * from the page view. Unless PreviewMode is set, it looks up the command name in the table built
 * by InitProvider and runs that delegate with the caller's DesData. It then points the History and
 * Logger singletons at this container and aggregator, writes one History entry with the request
 * and response arguments, and resets status and progress. The four CanExecute methods all ask the
 * same service whether commands can run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.History;
using GALRENIA.Log;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The DESFire page's way to the card: each command name the models pass maps to one DESFire
    /// DAO call of the action service, and every call writes its line to the History.
    /// </summary>
    public class Provider : IProvider
    {
        // Fields.
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Used to publish status and progress messages, and handed to the History and Logger
        /// singletons on every command.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// The single service that every command delegate and every CanExecute check calls. The
        /// constructor creates it directly with new instead of resolving it from the container, so
        /// each Provider has its own instance.
        /// </summary>
        private readonly IDesDao m_desService;
        /// <summary>
        /// Defaults to false. When true, ExecuteDESFireCommand skips the lookup and the card call,
        /// returns null, and History records Success with empty result fields. Being protected, it
        /// can be set by a derived class.
        /// </summary>
        protected bool PreviewMode;
        /// <summary>
        /// Command name to delegate. InitProvider fills it once through a collection initializer,
        /// which calls Add, so a key written twice there throws ArgumentException while the
        /// Provider is being constructed.
        /// </summary>
        private Dictionary<string, Func<DesData, DesData>> m_desCommands;

        // Constructors.
        public Provider(IUnityContainer container, IEventAggregator eventAggregator)
        {
            // Also handed to the History and Logger singletons on every command, so they resolve
            // what they need from this container.
            m_container = container;
            m_eventAggregator = eventAggregator;
            // This instance is the one the CanExecute methods query. The delegates in the table
            // read the field each time they run.
            m_desService = new ActionService.ActionService();
            // Builds the command table in the constructor, so m_desCommands is never null by the
            // time ExecuteDESFireCommand runs.
            InitProvider();
        }

        // Methods.
        /// <summary>
        /// The EV1, EV2, Light and ISO layer pages all need a reader that can run card commands.
        /// </summary>
        public Boolean CanExecuteDESFireCommand()
        {
            // Whether the page's commands are enabled comes straight from the service. Nothing
            // about the selected page or card type is checked here.
            return m_desService.CanExecuteCommands();
        }

        /// <summary>
        /// Same check as CanExecuteDESFireCommand. The EV2 page gets no extra condition.
        /// </summary>
        public Boolean CanExecuteDESFireEV2Command()
        {
            return m_desService.CanExecuteCommands();
        }

        /// <summary>
        /// Same check again. DESFire Light commands are enabled under exactly the same condition as
        /// EV1 ones.
        /// </summary>
        public Boolean CanExecuteDESFireLightCommand()
        {
            return m_desService.CanExecuteCommands();
        }

        /// <summary>
        /// Same check again, for the ISO layer commands.
        /// </summary>
        public Boolean CanExecuteISOLayersCommand()
        {
            return m_desService.CanExecuteCommands();
        }

        /// <summary>
        /// For commands that take no input, such as GetVersion or GetAppIDs in the table.
        /// </summary>
        public DesData ExecuteDESFireCommand(String commandName)
        {
            // The delegate receives null as its argument, and History records an empty request
            // string, because the sendData null test in ShowMessage picks string.Empty.
            return ExecuteDESFireCommand(commandName, null);
        }

        /// <summary>
        /// Returns the service's DesData unchanged apart from ProcessingLabel, or null in preview
        /// mode. SecurityModel callers read Status and ArgumentMap entries from the returned
        /// object.
        /// </summary>
        public DesData ExecuteDESFireCommand(String commandName, DesData sendData)
        {
            // Status and progress are reset to 100 and "Ready" only at the end; an unknown command
            // throws and leaves them at "Processing data...".
            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Processing data...");
            // Half progress is shown before the card exchange, so a slow command leaves the bar at
            // 50 until the final reset.
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(50);
            // Stays null only when PreviewMode skips the call. Every later null test depends on
            // that.
            DesData desData = null;
            // The History names the product of the page the command came from (DES EV1, DES EV2
            // or DES Light), which the page view keeps; "DESFire" when it has none.
            var productName = m_container.Resolve<ModuleDESFireView>().productNameInhistory;
            // IsNullOrEmpty covers both a page that never set a name and one that set it to an
            // empty string.
            if (string.IsNullOrEmpty(productName))
            {
                // Only the History product column changes. The command itself runs the same way.
                productName = "DESFire";
            }
            // In preview mode nothing reaches the card. Control goes straight to the History and
            // status steps.
            if (!PreviewMode)
            {
                // The lookup matches keys exactly, spaces included ("GetVersion " is the EV1 one).
                var command = m_desCommands.Where(command1 => command1.Key == commandName).Select(command1 => command1.Value).FirstOrDefault();
                // FirstOrDefault over a sequence of delegates gives null when no key matches.
                // Because keys are unique, the result is the same as a direct dictionary lookup,
                // only found by a linear scan.
                if (command == null)
                {
                    // Thrown after status and progress were published but before the History step,
                    // so an unknown name leaves no History entry.
                    throw new ApplicationException("ExecuteDESFireCommand: Command to execute not found.");
                }
                // An exception from the service call ends the method the same way, with no History
                // entry and no reset of status or progress. History records commandName as passed,
                // not the DAO method. AuthEV2First and AuthEV2NonFirst therefore stay apart in
                // History although both run EV2First_OR_NonFirstAuthenticate.
                desData = command(sendData);
            }

            // The singletons are pointed at this provider's aggregator and container on every
            // call, just before ShowMessage. This way History and Logger publish through the same
            // aggregator as the status messages, whichever Provider ran last.
            SingletonHistory.Instance.EventAggregator = m_eventAggregator;
            SingletonHistory.Instance.UnityContainer = m_container;
            // The Logger gets the same pair as History, although only History is written to here.
            SingletonLogger.Instance.EventAggregator = m_eventAggregator;
            SingletonLogger.Instance.UnityContainer = m_container;
            // Resolved on each call, so the label reflects the mode of time set when the command
            // finished, not when the Provider was built.
            var viewModel = m_container.Resolve<IMICOREModel>();
            // No result in preview mode, so there is no label to set and History receives an empty
            // label.
            if (desData != null)
            {
                // Overwrites whatever label the service put on the result. History then shows this
                // mode, and the caller receives the changed object.
                desData.ProcessingLabel = viewModel.ModeOfTime;
            }
            // With no result, the status is Success in preview mode and Error otherwise; a result's
            // Status is cast to HistoryStatus (0 Ok, -1 Fail, 0x71 Chaining).
            SingletonHistory.Instance.ShowMessage(desData == null ?
                (PreviewMode ? HistoryStatus.Success : HistoryStatus.Error) :
                (HistoryStatus)desData.Status,
                desData == null ? string.Empty : desData.ErrorMessage,
                productName,
                commandName,
                desData == null ? string.Empty : desData.ProcessingTime,
                desData == null ? string.Empty : desData.ProcessingLabel,
                sendData == null ? string.Empty : sendData.ToArgumentsNameValuePairString(),
                desData == null ? string.Empty : desData.ToArgumentsNameValuePairString());
            // Full progress and "Ready" are published only after History has been written. A
            // failure anywhere before this point leaves the busy status in place.
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(100);
            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Ready");
            // The same object History summarized, including the overwritten ProcessingLabel. It is
            // null only in preview mode.
            return desData;
        }

        // Provider Helpers.
        private void InitProvider()
        {
            // Keys are the command names the models pass, each mapped to one DAO call whose result
            // is returned unchanged. Names that differ from the DAO's: AuthEV2First/NonFirst share
            // EV2First_OR_NonFirstAuthenticate (the arguments say which), EV2DeActivateTMICol is
            // EV2ActivateTMICol with its option, "GetVersion " is the EV1 page's GetVersion and
            // "DESLightX" is the Light DAO's LightX.
            m_desCommands = new Dictionary<string, Func<DesData, DesData>>
            {
                // DESFire EV1
                {"Abort", delegate(DesData sendData) { return m_desService.Abort(sendData); }},
                {"AuthenticateAES", delegate(DesData sendData) { return m_desService.AuthenticateAES(sendData); }},
                {"AuthenticateISO", delegate(DesData sendData) { return m_desService.AuthenticateISO(sendData); }},
                {"AuthenticateNative", delegate(DesData sendData) { return m_desService.AuthenticateNative(sendData); }},
                {"ChangeFileSettings", delegate(DesData sendData) { return m_desService.ChangeFileSettings(sendData); }},
                {"ChangeKey", delegate(DesData sendData) { return m_desService.ChangeKey(sendData); }},
                {"ClearRecord", delegate(DesData sendData) { return m_desService.ClearRecord(sendData); }},
                {"Commit", delegate(DesData sendData) { return m_desService.Commit(sendData); }},
                {"CreateApp", delegate(DesData sendData) { return m_desService.CreateApp(sendData); }},
                {"CreateBackupDataFile", delegate(DesData sendData) { return m_desService.CreateBackupDataFile(sendData); }},
                {"CreateCyclicRecordFile", delegate(DesData sendData) { return m_desService.CreateCyclicRecordFile(sendData); }},
                {"CreateLinearRecordFile", delegate(DesData sendData) { return m_desService.CreateLinearRecordFile(sendData); }},
                {"CreateStdDataFile", delegate(DesData sendData) { return m_desService.CreateStdDataFile(sendData); }},
                {"CreateValueFile", delegate(DesData sendData) { return m_desService.CreateValueFile(sendData); }},
                {"Credit", delegate(DesData sendData) { return m_desService.Credit(sendData); }},
                {"Debit", delegate(DesData sendData) { return m_desService.Debit(sendData); }},
                {"DeleteApp", delegate(DesData sendData) { return m_desService.DeleteApp(sendData); }},
                {"DeleteFile", delegate(DesData sendData) { return m_desService.DeleteFile(sendData); }},
                {"EV1ResetAuth", delegate(DesData sendData) { return m_desService.EV1ResetAuth(sendData); }},
                {"FormatPICC", delegate(DesData sendData) { return m_desService.FormatPICC(sendData); }},
                {"FreeMem", delegate(DesData sendData) { return m_desService.FreeMem(sendData); }},
                {"GetAppIDs", delegate(DesData sendData) { return m_desService.GetAppIDs(sendData); }},
                {"GetCardUID", delegate(DesData sendData) { return m_desService.GetCardUID(sendData); }},
                {"GetDFNames", delegate(DesData sendData) { return m_desService.GetDFNames(sendData); }},
                {"GetFileIDs", delegate(DesData sendData) { return m_desService.GetFileIDs(sendData); }},
                {"GetFileSettings", delegate(DesData sendData) { return m_desService.GetFileSettings(sendData); }},
                {"GetISOFileIDs", delegate(DesData sendData) { return m_desService.GetISOFileIDs(sendData); }},
                {"GetKeySettings", delegate(DesData sendData) { return m_desService.GetKeySettings(sendData); }},
                {"GetKeyVer", delegate(DesData sendData) { return m_desService.GetKeyVer(sendData); }},
                {"GetValue", delegate(DesData sendData) { return m_desService.GetValue(sendData); }},
                {"GetVersion", delegate(DesData sendData) { return m_desService.GetVersion(sendData); }},
                {"GetVersion ", delegate(DesData sendData) { return m_desService.GetVersion(sendData); }},
                {"ISOAppendRecord", delegate(DesData sendData) { return m_desService.ISOAppendRecord(sendData); }},
                {"ISOAuth", delegate(DesData sendData) { return m_desService.ISOAuth(sendData); }},
                {"ISOExternalAuth", delegate(DesData sendData) { return m_desService.ISOExternalAuth(sendData); }},
                {"ISOGetChallenge", delegate(DesData sendData) { return m_desService.ISOGetChallenge(sendData); }},
                {"ISOInternalAuth", delegate(DesData sendData) { return m_desService.ISOInternalAuth(sendData); }},
                {"ISOReadBinary", delegate(DesData sendData) { return m_desService.ISOReadBinary(sendData); }},
                {"ISOReadRecords", delegate(DesData sendData) { return m_desService.ISOReadRecords(sendData); }},
                {"ISOSelectFile", delegate(DesData sendData) { return m_desService.ISOSelectFile(sendData); }},
                {"ISOUpdateBinary", delegate(DesData sendData) { return m_desService.ISOUpdateBinary(sendData); }},
                {"ISOUpdateRecord", delegate(DesData sendData) { return m_desService.ISOUpdateRecord(sendData); }},
                {"LimitedCredit", delegate(DesData sendData) { return m_desService.LimitedCredit(sendData); }},
                {"ReadData", delegate(DesData sendData) { return m_desService.ReadData(sendData); }},
                {"ReadRecord", delegate(DesData sendData) { return m_desService.ReadRecord(sendData); }},
                {"SelectApp", delegate(DesData sendData) { return m_desService.SelectApp(sendData); }},
                {"SetConfiguration", delegate(DesData sendData) { return m_desService.SetConfiguration(sendData); }},
                {"SetKeySettings", delegate(DesData sendData) { return m_desService.SetKeySettings(sendData); }},
                {"WriteData", delegate(DesData sendData) { return m_desService.WriteData(sendData); }},
                {"WriteRecord", delegate(DesData sendData) { return m_desService.WriteRecord(sendData); }},
                // DESFire EV2
                {"AuthEV2First", delegate(DesData sendData) { return m_desService.EV2First_OR_NonFirstAuthenticate(sendData); }},
                {"AuthEV2NonFirst", delegate(DesData sendData) { return m_desService.EV2First_OR_NonFirstAuthenticate(sendData); }},
                {"EV2Abort", delegate(DesData sendData) { return m_desService.EV2Abort(sendData); }},
                {"EV2ActivateTMICol", delegate(DesData sendData) { return m_desService.EV2ActivateTMICol(sendData); }},
                {"EV2AuthenticateAES", delegate(DesData sendData) { return m_desService.EV2AuthenticateAES(sendData); }},
                {"EV2AuthenticateISO", delegate(DesData sendData) { return m_desService.EV2AuthenticateISO(sendData); }},
                {"EV2AuthenticateNative", delegate(DesData sendData) { return m_desService.EV2AuthenticateNative(sendData); }},
                {"EV2CalculateTMV", delegate(DesData sendData) { return m_desService.EV2CalculateTMV(sendData); }},
                {"EV2ChangeFileSettings", delegate(DesData sendData) { return m_desService.EV2ChangeFileSettings(sendData); }},
                {"EV2ChangeKey", delegate(DesData sendData) { return m_desService.EV2ChangeKey(sendData); }},
                {"EV2ChangeKeyEV2", delegate(DesData sendData) { return m_desService.EV2ChangeKeyV2(sendData); }},
                {"EV2ChangeKeySettings", delegate(DesData sendData) { return m_desService.EV2ChangeKeySettings(sendData); }},
                {"EV2ClearRecord", delegate(DesData sendData) { return m_desService.EV2ClearRecord(sendData); }},
                {"EV2Commit", delegate(DesData sendData) { return m_desService.EV2Commit(sendData); }},
                {"EV2CommitReaderId", delegate(DesData sendData) { return m_desService.EV2CommitReaderId(sendData); }},
                {"EV2CreateApp", delegate(DesData sendData) { return m_desService.EV2CreateApp(sendData); }},
                {"EV2CreateBackupDataFile", delegate(DesData sendData) { return m_desService.EV2CreateBackupDataFile(sendData); }},
                {"EV2CreateCyclicRecordFile", delegate(DesData sendData) { return m_desService.EV2CreateCyclicRecordFile(sendData); }},
                {"EV2CreateDegatedApp", delegate(DesData sendData) { return m_desService.EV2CreateDegatedApp(sendData); }},
                {"EV2CreateLinearRecordFile", delegate(DesData sendData) { return m_desService.EV2CreateLinearRecordFile(sendData); }},
                {"EV2CreateStdDataFile", delegate(DesData sendData) { return m_desService.EV2CreateStdDataFile(sendData); }},
                {"EV2CreateTranMacFile", delegate(DesData sendData) { return m_desService.EV2CreateTranMacFile(sendData); }},
                {"EV2CreateValueFile", delegate(DesData sendData) { return m_desService.EV2CreateValueFile(sendData); }},
                {"EV2Credit", delegate(DesData sendData) { return m_desService.EV2Credit(sendData); }},
                {"EV2DeActivateTMICol", delegate(DesData sendData) { return m_desService.EV2ActivateTMICol(sendData); }},
                {"EV2Debit", delegate(DesData sendData) { return m_desService.EV2Debit(sendData); }},
                {"EV2DecryptReaderId", delegate(DesData sendData) { return m_desService.EV2DecryptReaderId(sendData); }},
                {"EV2DeleteApp", delegate(DesData sendData) { return m_desService.EV2DeleteApp(sendData); }},
                {"EV2DeleteFile", delegate(DesData sendData) { return m_desService.EV2DeleteFile(sendData); }},
                {"EV2FinalizeKeySet", delegate(DesData sendData) { return m_desService.EV2FinalizeKeySet(sendData); }},
                {"EV2FormatPICC", delegate(DesData sendData) { return m_desService.EV2FormatPICC(sendData); }},
                {"EV2FreeMem", delegate(DesData sendData) { return m_desService.EV2FreeMem(sendData); }},
                {"EV2GenerateDAMENCKey", delegate(DesData sendData) { return m_desService.EV2GenerateDAMENCKey(sendData); }},
                {"EV2GenerateDAMMAC", delegate(DesData sendData) { return m_desService.EV2GenerateDAMMAC(sendData); }},
                {"EV2GetAppIDs", delegate(DesData sendData) { return m_desService.EV2GetAppIDs(sendData); }},
                {"EV2GetCardUID", delegate(DesData sendData) { return m_desService.EV2GetCardUID(sendData); }},
                {"EV2GetDFNames", delegate(DesData sendData) { return m_desService.EV2GetDFNames(sendData); }},
                {"EV2GetDelegatedInfo", delegate(DesData sendData) { return m_desService.GetDelegatedInfo(sendData); }},
                {"EV2GetFileIDs", delegate(DesData sendData) { return m_desService.EV2GetFileIDs(sendData); }},
                {"EV2GetFileSettings", delegate(DesData sendData) { return m_desService.EV2GetFileSettings(sendData); }},
                {"EV2GetISOFileIDs", delegate(DesData sendData) { return m_desService.EV2GetISOFileIDs(sendData); }},
                {"EV2GetKeySettings", delegate(DesData sendData) { return m_desService.EV2GetKeySettings(sendData); }},
                {"EV2GetKeyVer", delegate(DesData sendData) { return m_desService.EV2GetKeyVersion(sendData); }},
                {"EV2GetTMI", delegate(DesData sendData) { return m_desService.EV2GetTMI(sendData); }},
                {"EV2GetValue", delegate(DesData sendData) { return m_desService.EV2GetValue(sendData); }},
                {"EV2GetVersion", delegate(DesData sendData) { return m_desService.EV2GetVersion(sendData); }},
                {"EV2ISOAppendRecord", delegate(DesData sendData) { return m_desService.EV2ISOAppendRecord(sendData); }},
                {"EV2ISOAuth", delegate(DesData sendData) { return m_desService.EV2ISOAuth(sendData); }},
                {"EV2ISOExternalAuth", delegate(DesData sendData) { return m_desService.EV2ISOExternalAuth(sendData); }},
                {"EV2ISOGetChallenge", delegate(DesData sendData) { return m_desService.EV2ISOGetChallenge(sendData); }},
                {"EV2ISOInternalAuth", delegate(DesData sendData) { return m_desService.EV2ISOInternalAuth(sendData); }},
                {"EV2ISOReadBinary", delegate(DesData sendData) { return m_desService.EV2ISOReadBinary(sendData); }},
                {"EV2ISOReadRecords", delegate(DesData sendData) { return m_desService.EV2ISOReadRecords(sendData); }},
                {"EV2ISOSelectFile", delegate(DesData sendData) { return m_desService.EV2ISOSelectFile(sendData); }},
                {"EV2ISOUpdateBinary", delegate(DesData sendData) { return m_desService.EV2ISOUpdateBinary(sendData); }},
                {"EV2ISOUpdateRecord", delegate(DesData sendData) { return m_desService.EV2ISOUpdateRecord(sendData); }},
                {"EV2InitKeySet", delegate(DesData sendData) { return m_desService.EV2InitKeySet(sendData); }},
                {"EV2LimitedCredit", delegate(DesData sendData) { return m_desService.EV2LimitedCredit(sendData); }},
                {"EV2ReadData", delegate(DesData sendData) { return m_desService.EV2ReadData(sendData); }},
                {"EV2ReadRecord", delegate(DesData sendData) { return m_desService.EV2ReadRecord(sendData); }},
                {"EV2ResetAuth", delegate(DesData sendData) { return m_desService.EV2ResetAuth(sendData); }},
                {"EV2RollKeySet", delegate(DesData sendData) { return m_desService.EV2RollKeySet(sendData); }},
                {"EV2SelectApp", delegate(DesData sendData) { return m_desService.EV2SelectApp(sendData); }},
                {"EV2SetConfGenerateDAMMAC", delegate(DesData sendData) { return m_desService.EV2SetConfGenerateDAMMAC(sendData); }},
                {"EV2SetConfiguration", delegate(DesData sendData) { return m_desService.EV2SetConfiguration(sendData); }},
                {"EV2UpdateRecord", delegate(DesData sendData) { return m_desService.EV2UpdateRecord(sendData); }},
                {"EV2UtilitiesGetConfig", delegate(DesData sendData) { return m_desService.EV2UtilitiesGetConfig(sendData); }},
                {"EV2UtilitiesSetConfig", delegate(DesData sendData) { return m_desService.EV2UtilitiesSetConfig(sendData); }},
                {"EV2VcaProximityCheck", delegate(DesData sendData) { return m_desService.EV2VcaProximityCheck(sendData); }},
                {"EV2WriteData", delegate(DesData sendData) { return m_desService.EV2WriteData(sendData); }},
                {"EV2WriteRecord", delegate(DesData sendData) { return m_desService.EV2WriteRecord(sendData); }},
                {"ISO External Auth", delegate(DesData sendData) { return m_desService.EV2VcaISOExternalAuth(sendData); }},
                {"ISO Select", delegate(DesData sendData) { return m_desService.EV2VcaISOSelect(sendData); }},
                {"Read Signature", delegate(DesData sendData) { return m_desService.EV2ReadSignature(sendData); }},
                {"VCA Set Conf", delegate(DesData sendData) { return m_desService.EV2VcaSetConf(sendData); }},
                {"Verify Signature", delegate(DesData sendData) { return m_desService.EV2VerifySignature(sendData); }},
                // DESFire Light
                {"DESLightAbort", delegate(DesData sendData) { return m_desService.LightAbort(sendData); }},
                {"DESLightActivateTMICol", delegate(DesData sendData) { return m_desService.LightActivateTMICol(sendData); }},
                {"DESLightAuthEV2First", delegate(DesData sendData) { return m_desService.EV2First_OR_NonFirstAuthenticateLight(sendData); }},
                {"DESLightAuthEV2NonFirst", delegate(DesData sendData) { return m_desService.EV2First_OR_NonFirstAuthenticateLight(sendData); }},
                {"DESLightAuthLRPFirst", delegate(DesData sendData) { return m_desService.LRPFirst_OR_NonFirstAuthenticate(sendData); }},
                {"DESLightAuthLRPNonFirst", delegate(DesData sendData) { return m_desService.LRPFirst_OR_NonFirstAuthenticate(sendData); }},
                {"DESLightCalculateTMV", delegate(DesData sendData) { return m_desService.LightCalculateTMV(sendData); }},
                {"DESLightChangeFileSettings", delegate(DesData sendData) { return m_desService.LightChangeFileSettings(sendData); }},
                {"DESLightChangeKey", delegate(DesData sendData) { return m_desService.LightChangeKey(sendData); }},
                {"DESLightClearRecord", delegate(DesData sendData) { return m_desService.LightClearRecord(sendData); }},
                {"DESLightCommit", delegate(DesData sendData) { return m_desService.LightCommit(sendData); }},
                {"DESLightCommitReaderId", delegate(DesData sendData) { return m_desService.LightCommitReaderId(sendData); }},
                {"DESLightCreateTranMacFile", delegate(DesData sendData) { return m_desService.LightCreateTranMacFile(sendData); }},
                {"DESLightCredit", delegate(DesData sendData) { return m_desService.LightCredit(sendData); }},
                {"DESLightDebit", delegate(DesData sendData) { return m_desService.LightDebit(sendData); }},
                {"DESLightDecryptReaderId", delegate(DesData sendData) { return m_desService.LightDecryptReaderId(sendData); }},
                {"DESLightDeleteFile", delegate(DesData sendData) { return m_desService.LightDeleteFile(sendData); }},
                {"DESLightGetCardUID", delegate(DesData sendData) { return m_desService.LightGetCardUID(sendData); }},
                {"DESLightGetFileIDs", delegate(DesData sendData) { return m_desService.LightGetFileIDs(sendData); }},
                {"DESLightGetFileSettings", delegate(DesData sendData) { return m_desService.LightGetFileSettings(sendData); }},
                {"DESLightGetISOFileIDs", delegate(DesData sendData) { return m_desService.LightGetISOFileIDs(sendData); }},
                {"DESLightGetKeyVer", delegate(DesData sendData) { return m_desService.LightGetKeyVer(sendData); }},
                {"DESLightGetTMI", delegate(DesData sendData) { return m_desService.LightGetTMI(sendData); }},
                {"DESLightGetValue", delegate(DesData sendData) { return m_desService.LightGetValue(sendData); }},
                {"DESLightGetVersion", delegate(DesData sendData) { return m_desService.LightGetVersion(sendData); }},
                {"DESLightISOReadBinary", delegate(DesData sendData) { return m_desService.LightISOReadBinary(sendData); }},
                {"DESLightISOSelectFile", delegate(DesData sendData) { return m_desService.LightISOSelectFile(sendData); }},
                {"DESLightISOUpdateBinary", delegate(DesData sendData) { return m_desService.LightISOUpdateBinary(sendData); }},
                {"DESLightLimitedCredit", delegate(DesData sendData) { return m_desService.LightLimitedCredit(sendData); }},
                {"DESLightRead Signature", delegate(DesData sendData) { return m_desService.LightReadSignature(sendData); }},
                {"DESLightReadData", delegate(DesData sendData) { return m_desService.LightReadData(sendData); }},
                {"DESLightReadRecord", delegate(DesData sendData) { return m_desService.LightReadRecord(sendData); }},
                {"DESLightResetAuth", delegate(DesData sendData) { return m_desService.LightResetAuth(sendData); }},
                {"DESLightSetConfiguration", delegate(DesData sendData) { return m_desService.LightSetConfiguration(sendData); }},
                {"DESLightUpdateRecord", delegate(DesData sendData) { return m_desService.LightUpdateRecord(sendData); }},
                {"DESLightUtilitiesGetConfig", delegate(DesData sendData) { return m_desService.LightUtilitiesGetConfig(sendData); }},
                {"DESLightUtilitiesSetConfig", delegate(DesData sendData) { return m_desService.LightUtilitiesSetConfig(sendData); }},
                {"DESLightVerify Signature", delegate(DesData sendData) { return m_desService.LightVerifySignature(sendData); }},
                {"DESLightWriteData", delegate(DesData sendData) { return m_desService.LightWriteData(sendData); }},
                {"DESLightWriteRecord", delegate(DesData sendData) { return m_desService.LightWriteRecord(sendData); }},
            };
        }
    }
}
