/*
 * Provider runs named Ultralight-family card commands through an action service and records each
 * outcome in the shared history. The constructor fills a name-to-delegate table once, and
 * ExecuteUlcCommand is the single path through it. That method publishes a busy status at 50%
 * progress and picks a product label from the resolved view. It then looks up and runs the
 * delegate unless PreviewMode is set, writes one history entry and finally publishes "Ready" at
 * 100%. Lookup is by exact, case-sensitive name, so "Read Counter" and "Read Counter " (with a
 * trailing space) are two different commands.
 */
#region Resources

using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;
using ActionService;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.History;
#endregion

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Implements IProvider by dispatching command names to ActionService calls and reporting every
    /// call to the status bar and the history.
    /// </summary>
    public class Provider : IProvider
    {
        #region "Member"

        /// <summary>
        /// Used to publish the status-bar text and progress values, and handed to the history
        /// singleton on each command.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Resolves the view, which supplies the product label, and the reader model, which
        /// supplies the processing label, on every command.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Every delegate in the command table calls this one service instance.
        /// </summary>
        private readonly IUlcDao m_ulcService;

        /// <summary>
        /// When true, no delegate runs; outData stays null, and history still records the call with
        /// Successful status and empty result fields.
        /// </summary>
        protected bool PreviewMode = false;

        #region Dictionary

        /// <summary>
        /// Filled once by InitProvider, then only read; a null value here would make every
        /// ExecuteUlcCommand call throw.
        /// </summary>
        private Dictionary<string, Func<UlcData, UlcData>> m_ulcCommands;

        #endregion

        #endregion

        #region "constructor"

        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        public Provider(IUnityContainer container, IEventAggregator eventAggregator)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // The service is created directly here, not resolved from the container, so every
            // Provider has its own ActionService.
            m_ulcService = new ActionService.ActionService();

            // Must run before any ExecuteUlcCommand call, because the command table does not exist
            // until this returns.
            InitProvider();
        }

        #endregion

        #region "method"

        /// <summary>
        /// Can Execute UL - Commands
        /// </summary>
        /// <returns></returns>
        public bool CanExecuteUlcCommand()
        {
            // Both conditions must hold, and the reader check is a case-sensitive substring test.
            // For example, a reader type containing "SAM" anywhere disables commands, but one
            // containing only "sam" does not.
            return m_ulcService.CanExecuteCommands() && !ProfileManager.ProfileModel.ReaderType.Contains("SAM");
        }
        /// <summary>
        /// Excecute UL - Commands
        /// </summary>
        /// <param name="commandName"></param>
        public UlcData ExecuteUlcCommand(string commandName)
        {
            // Passes a null sendData, which the delegate receives as is; the history then logs
            // empty argument text.
            return ExecuteUlcCommand(commandName, null);
        }
        /// <param name="commandName"></param>
        /// <param name="sendData"></param>
        public UlcData ExecuteUlcCommand(string commandName, UlcData sendData)
        {
            // Forwards with showMessage set to true; the delegates and the history receive
            // sendData exactly as given.
            return ExecuteUlcCommand(commandName, sendData, true);
        }
        /// <param name="commandName"></param>
        /// <param name="sendData"></param>
        /// <param name="showMessage"></param>
        public UlcData ExecuteUlcCommand(string commandName, UlcData sendData, bool showMessage)
        {
            // Busy status and 50% progress are published before any card work, and they stay on
            // screen if the lookup below throws.
            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Processing data...");
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(50);

            UlcData outData = null;
            // The view's productNameInhistory chooses the product label written to history and has
            // no effect on which delegate runs.
            ModuleUlcView moduleUlc = m_container.Resolve<ModuleUlcView>();
            string productUlc=null;
            // Only the three exact strings keep their own label; anything else, including null or
            // "UL EV1 " with a trailing space, is logged as "ULC".
            if (moduleUlc.productNameInhistory == "UL EV1")
                productUlc = "UL EV1";
            else if(moduleUlc.productNameInhistory == "NTAG21x")
                productUlc = "NTAG21x";
            else if (moduleUlc.productNameInhistory == "UL NANO")
                productUlc = "UL NANO";
            else
                productUlc = "ULC";
            // In preview mode the lookup and the service call are skipped entirely, so even an
            // unknown command name does not throw.
            if (!PreviewMode)
            {
                // A linear search over the table that yields the single exact key match, or null
                // when none matches. Because keys are unique, this gives the same result as an
                // indexed lookup.
                Func<UlcData, UlcData> cmdcallback =
                    m_ulcCommands.Where(command => command.Key == commandName).Select(command => command.Value).
                        FirstOrDefault();

                // An unknown name throws before the history entry is written and before
                // "Ready"/100 is published.
                if (cmdcallback == null)
                    throw new ApplicationException("ExecuteMfcCommand: Command to execute not found.");

                // The delegate may return null, and the history below then records the call as
                // Failed.
                outData = cmdcallback(sendData);
            }


            //History
            SingletonHistory.Instance.EventAggregator = m_eventAggregator;
            // The container is set on the history singleton again for every command, together with
            // the aggregator above.
            SingletonHistory.Instance.UnityContainer = this.m_container;
            // The reader model's ModeOfTime replaces any ProcessingLabel that the service set on
            // the result.
            IMICOREModel rwmodel = this.m_container.Resolve<IMICOREModel>();
            if (outData != null)
                outData.ProcessingLabel = rwmodel.ModeOfTime;
            // The status is taken from outData when it exists. Otherwise it is Successful in
            // preview mode and Failed otherwise, and every other outData or sendData field becomes
            // an empty string.
            SingletonHistory.Instance.ShowMessage((HistoryStatus) (outData == null
                                             ? (PreviewMode ? (int) HistoryStatus.Successful : (int) HistoryStatus.Failed)
                                             : (int) outData.Status), outData == null ? string.Empty : outData.ErrorMessage,
                                                  productUlc, commandName, outData == null ? string.Empty : outData.ProcessingTime, outData == null ? string.Empty : outData.ProcessingLabel,
                                              sendData == null ? string.Empty : sendData.ToArgumentsNameValuePairString(),
                outData == null ? string.Empty : outData.ToArgumentsNameValuePairString()
                );

            // This point is reached only when no exception was thrown, so a failed lookup leaves
            // the status at "Processing data..." and 50%.
            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Ready");
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(100);
            // The caller may receive null, either in preview mode or when the service returned
            // nothing.
            return outData;

        }
        #endregion

        #region "helper methods"

        /// <summary>
        /// initialize the provider
        /// </summary>
        private void InitProvider()
        {

            // A collection initializer calls Add for each entry, so a repeated key would throw
            // ArgumentException during construction. Each delegate passes sendData unchanged to
            // one service method and returns that method's result.
            m_ulcCommands = new Dictionary<string, Func<UlcData, UlcData>>
            {
            #region "Ultralight C Commands"

                {"Authenticate", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.Authenticate(sendData);

                    return outData;
                }},
                {"UlcRead", (sendData) =>
                {
                    // The "Ulc"-prefixed keys reach the UltralightC service methods, while the
                    // unprefixed "Read", "Write" and "WriteComp" keys reach the plain Ultralight
                    // ones.
                    UlcData outData = null;
                    outData = m_ulcService.UltralightCRead(sendData);

                    return outData;
                }},
                {"UlcWrite", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightCWrite(sendData);

                    return outData;
                }},
                {"UlcWriteComp", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightCWriteComp(sendData);

                    return outData;
                }},
                {"Read", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightRead(sendData);

                    return outData;
                }},
                {"Write", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightWrite(sendData);

                    return outData;
                }},
                {"WriteComp", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightWriteComp(sendData);

                    return outData;
                }},
            #endregion
                {"Password Authentication", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightPasswdAuth(sendData);

                    return outData;
                }},
                {"Increment Counter", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightIncrementCntr(sendData);

                    return outData;
                }},
                {"Read Counter", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightReadCntr(sendData);

                    return outData;
                }},
                {"Read Counter ", (sendData) =>
                {
                    // The key differs from "Read Counter" only by its trailing space, and it is
                    // the only one routed to the NTAG counter read.
                    UlcData outData = null;
                    outData = m_ulcService.NTAGReadCntr(sendData);

                    return outData;
                }},
                {"Check Tearing Event", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightCheckTearingEvent(sendData);

                    return outData;
                }},
                {"Get Version", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightGetVersion(sendData);

                    return outData;
                }},
                {"Fast Read", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightFastRead(sendData);

                    return outData;
                }},
                {"Read Signature", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightReadSignature(sendData);

                    return outData;
                }},
                {"Verify Signature", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightVerifySignature(sendData);

                    return outData;
                }},
            #region "NANO Commands"
                {"ULNANO Read", (sendData) =>
                {
                    // Every "ULNANO" key is routed to the matching UltralightNANO service method.
                    UlcData outData = null;
                    outData = m_ulcService.UltralightNANORead(sendData);

                    return outData;
                }},
                {"ULNANO Write", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightNANOWrite(sendData);

                    return outData;
                }},
                {"ULNANO WriteComp", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightNANOWriteComp(sendData);

                    return outData;
                }},
                {"ULNANO Get Version", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightNANOGetVersion(sendData);

                    return outData;
                }},
                {"ULNANO Read Signature", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightNANOReadSignature(sendData);

                    return outData;
                }},
                {"ULNANO Write Signature", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightNANOWriteSignature(sendData);

                    return outData;
                }},
                {"ULNANO Lock Signature", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightNANOLockSignature(sendData);

                    return outData;
                }},
                {"ULNANO Virtual Card Select", (sendData) =>
                {
                    UlcData outData = null;
                    outData = m_ulcService.UltralightNANOVirtualCardSelect(sendData);

                    return outData;
                }}
            #endregion
            };
        }

        #endregion


    }
}
