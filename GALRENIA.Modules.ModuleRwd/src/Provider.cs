/*
 * Routes named reader commands to an ActionService instance and records each run. A caller passes
 * a command name and optional RwdData. ExecuteRwdCommand looks the name up in a table of delegates
 * that InitProvider builds during construction, runs the matching service call, stamps the result
 * with the model's ModeOfTime and writes a history entry. Around each run it publishes status-bar
 * text and progress values through the event aggregator. The service object and the command table
 * are shared by all calls, and the table must be filled before any command runs, which the
 * constructor guarantees.
 */
using System;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using Checksum = GALRENIA.Resources.Utility.Checksum;
using EndianBitConverter = GALRENIA.Resources.Utility.EndianBitConverter;
using Keystore = GALRENIA.Modules.KeyStore.KeystoreModel;
using GALRENIA.History;
using GALRENIA.Log;
using GALRENIA.Modules.StatusBar.Core;
using ActionService;
using System.Collections.Generic;
using System.Linq;

namespace GALRENIA.Modules.ModuleRwd
{
    public class Provider : IProvider
    {


        /// <summary>
        /// Used for status-bar events and also handed to the history and logger singletons on every
        /// command run.
        /// </summary>
        readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Resolves IMICOREModel on each command run and is assigned to the history and logger
        /// singletons.
        /// </summary>
        readonly IUnityContainer m_container;
        /// <summary>
        /// Backs both capability checks and every delegate in the command table.
        /// </summary>
        readonly IRwdDao m_rwdService;

        /// <summary>
        /// When true, ExecuteRwdCommand skips the lookup and the service call, returns null, and
        /// the history entry gets PreviewMode status instead of Fail.
        /// </summary>
        private bool PreviewMode = false;
        /// <summary>
        /// Maps the exact display name a caller passes to the service call it triggers; string keys
        /// compare case-sensitively, so "Write Key to reader" only matches with that exact casing.
        /// </summary>
        private Dictionary<string, Func<RwdData, RwdData>> m_rwdCommands;


        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="container"></param>
        public Provider(IEventAggregator eventAggregator, IUnityContainer container)
        {
            m_eventAggregator = eventAggregator;
            m_container = container;
            // The service is created here rather than resolved from the container, so each
            // Provider owns its own ActionService.
            m_rwdService = new ActionService.ActionService();

            // Must run before any ExecuteRwdCommand call, because the lookup reads m_rwdCommands.
            InitProvider();
        }
        #endregion

        #region IRwdProvider Members

        /// <summary>
        /// Both capability checks simply ask the service and keep no state here.
        /// </summary>
        public bool CanExecuteRwdCommand()
        {
            return m_rwdService.CanExecuteCommands();
        }

        public bool CanExecutePCSCCommands()
        {
            return m_rwdService.CanExecutePCSCCommands();
        }

        public RwdData ExecuteRwdCommand(string commandName)
        {
            // Forwards with no input data; the chain ends in the three-argument overload with
            // showMessage set to true.
            return ExecuteRwdCommand(commandName, null);
        }

        public RwdData ExecuteRwdCommand(string commandName, RwdData sendData)
        {
            return ExecuteRwdCommand(commandName, sendData, true);
        }

        public RwdData ExecuteRwdCommand(string commandName, RwdData sendData, bool showMessage)
        {
            // Progress is set to a fixed 50 before the work and to 100 after the history entry; it
            // is not measured from the command's actual progress.
            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Processing data...");
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(50);

            RwdData receivedData = null;

            if (!PreviewMode)
            {
                // Selecting the Func value makes FirstOrDefault return null for a missing name,
                // since Func is a reference type; this scans all entries instead of using a hashed
                // lookup.
                var command = (from c in m_rwdCommands where c.Key == commandName select c.Value).FirstOrDefault();

                // An unknown or null name throws here, before the singletons are set or any
                // history entry is written.
                if (command == null)
                    throw new ApplicationException("ExecuteRwdCommand: Command to execute not found.");

                // sendData may be null, as the one-argument overload passes; each delegate hands
                // it to the service unchanged.
                receivedData = command(sendData);
            }

            //register event aggregator and container
            SingletonHistory.Instance.EventAggregator = m_eventAggregator;
            // Set again on every call, so the singletons hold this provider's aggregator and
            // container before ShowMessage is called.
            SingletonHistory.Instance.UnityContainer = m_container;
            SingletonLogger.Instance.EventAggregator = m_eventAggregator;
            SingletonLogger.Instance.UnityContainer = m_container;

            // Resolved per call, so the label is the model's ModeOfTime at the moment the result
            // comes back.
            var model = m_container.Resolve<IMICOREModel>();

            // A null result gets no label. In the history entry below it is reported as
            // PreviewMode when preview is on and as Fail otherwise, with empty strings for
            // message, time, label and response. A non-null result's Status is cast straight to
            // HistoryStatus, so the two enums' numeric values must correspond.
            if (receivedData != null)
                receivedData.ProcessingLabel = model.ModeOfTime;

            //show record in history view
            SingletonHistory.Instance.ShowMessage(
                            receivedData == null ? (PreviewMode ? HistoryStatus.PreviewMode : HistoryStatus.Fail) : (HistoryStatus)receivedData.Status,
                            receivedData == null ? string.Empty : receivedData.ErrorMessage,
                            "RWD",
                            commandName,
                            receivedData == null ? string.Empty : receivedData.ProcessingTime,
                            receivedData == null ? string.Empty : receivedData.ProcessingLabel,
                            sendData == null ? string.Empty : sendData.ToArgumentsNameValuePairString(),
                            receivedData == null ? string.Empty : receivedData.ToArgumentsNameValuePairString()
                        );

            // Reached only when no exception was thrown; returns the status bar to its idle text
            // and full progress.
            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Ready");
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(100);

            // May be null, either in preview mode or when the service call returned nothing, so
            // callers must check before use.
            return receivedData;
        }
        #endregion

        /// <summary>
        /// Builds ten entries. Each is a thin wrapper that passes its input to one ActionService
        /// method and returns that method's result. Adding a command means adding a key here with
        /// the exact name callers will pass.
        /// </summary>
        private void InitProvider()
        {
            m_rwdCommands = new Dictionary<string, Func<RwdData, RwdData>>()
            {
                { "Reset", new Func<RwdData, RwdData>(
                                    delegate (RwdData sendData)
                                    {
                                        RwdData receivedData = null;
                                        // Every delegate has this same shape; the local only holds
                                        // the service result before it is returned.
                                        receivedData = m_rwdService.RFReset(sendData);
                                        return receivedData;

                                    })  
                },
                { "Field Off", new Func<RwdData, RwdData>(
                                    delegate (RwdData sendData)
                                    {
                                        RwdData receivedData = null;
                                        receivedData = m_rwdService.RFFieldOff(sendData);
                                        return receivedData;

                                    })  
                },
                { "Field On", new Func<RwdData, RwdData>(
                                    delegate (RwdData sendData)
                                    {
                                        RwdData receivedData = null;
                                        receivedData = m_rwdService.RFFieldOn(sendData);
                                        return receivedData;

                                    })  
                },
                { "Read Register", new Func<RwdData, RwdData>(
                                    delegate (RwdData sendData)
                                    {
                                        RwdData receivedData = null;
                                        receivedData = m_rwdService.ReadRegister (sendData);
                                        return receivedData;

                                    }) 
                },
                { "Write Register", new Func<RwdData, RwdData>(
                                    delegate (RwdData sendData)
                                    {
                                        RwdData receivedData = null;
                                        receivedData = m_rwdService.WriteRegister (sendData);
                                        return receivedData;

                                    }) 
                },
                { "Write Key to reader", new Func<RwdData, RwdData>(
                                    delegate (RwdData sendData)
                                    {
                                        RwdData receivedData = null;
                                        receivedData = m_rwdService.WriteKeyToReader (sendData);
                                        return receivedData;

                                    })  
                },
                { "Exchange", new Func<RwdData, RwdData>(
                                    delegate (RwdData sendData)
                                    {
                                        RwdData receivedData = null;
                                        // Exchange and Set Configuration go to the PCSC methods of
                                        // the service; the other entries call the reader methods
                                        // on the same object.
                                        receivedData = m_rwdService.PCSCExchange(sendData); 
                                        return receivedData;

                                    })  
                },
                { "Set Configuration", new Func<RwdData, RwdData>(
                                    delegate (RwdData sendData)
                                    {
                                        RwdData receivedData = null;
                                        receivedData = m_rwdService.PCSCSetConfiguration(sendData);
                                        return receivedData;

                                    })  
                },
                { "Load Register", new Func<RwdData, RwdData>(
                                    delegate (RwdData sendData)
                                    {
                                        RwdData receivedData = null;
                                        receivedData = m_rwdService.LoadRegister(sendData);
                                        return receivedData;

                                    }) 
                },
                { "Store Register", new Func<RwdData, RwdData>(
                                    delegate (RwdData sendData)
                                    {
                                        RwdData receivedData = null;
                                        receivedData = m_rwdService.StoreRegister(sendData);
                                        return receivedData;
                                    }) 
                }
            };
        }
     }
}
