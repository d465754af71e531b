/*
 * Turns a command name into a call on the action service and reports the outcome.
 * ExecuteISOlayersCommand looks the name up in the table InitProvider builds at construction,
 * publishes "Processing data..." at 50% progress, runs the delegate, labels the result with the
 * MICORE model's ModeOfTime and writes a history record, then publishes "Ready" at 100%. A null
 * result is still recorded, with status Fail. The two activation entries pass their result through
 * KeepUid, which keeps SelectedUid up to date.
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

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Runs the protocol layer commands the models name through the action service and records
    /// every outcome in the history view.
    /// </summary>
    public class Provider : IProvider
    {
        #region Fields

        private readonly IEventAggregator m_eventAggregator;
        private readonly IUnityContainer m_container;
        private readonly IIsoLayersDao m_isoLayersService;
        /// <summary>
        /// Null until an activation succeeds. It is set by KeepUid and cleared again by a failed
        /// activation, or set directly through SelectedUid.
        /// </summary>
        private byte[] m_selectedUid;
        /// <summary>
        /// Keyed by the command names the models pass; the lookup is exact.
        /// </summary>
        private Dictionary<string, Func<IsoLayersData, IsoLayersData>> m_isoLayersCommands;

        #endregion

        #region Constructor

        public Provider(IEventAggregator eventAggregator, IUnityContainer container)
        {
            m_eventAggregator = eventAggregator;
            m_container = container;
            // Each Provider creates and owns its own action service instance.
            m_isoLayersService = new ActionService.ActionService();
            // The table is filled here, so it exists before any ExecuteISOlayersCommand call. Its
            // delegates read m_isoLayersService only when they run.
            InitProvider();
        }

        #endregion

        #region IProvider Members

        public byte[] SelectedUid
        {
            get { return m_selectedUid; }
            set { m_selectedUid = value; }
        }

        public bool CanExecuteISOlayersCommand()
        {
            // Goes straight to the service; the Provider keeps no state for this.
            return m_isoLayersService.CanExecuteCommands();
        }

        public IsoLayersData ExecuteISOlayersCommand(String commandName)
        {
            // The delegate receives a null sendData as is, and the history record shows an empty
            // argument string for it.
            return ExecuteISOlayersCommand(commandName, null);
        }

        public IsoLayersData ExecuteISOlayersCommand(String commandName, IsoLayersData sendData)
        {
            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Processing data...");
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(50);

            // An unknown name throws rather than doing nothing.
            var command = (from c in m_isoLayersCommands where c.Key == commandName select c.Value).FirstOrDefault();

            // The name must match a key exactly and with case. For example, "request" finds
            // nothing, FirstOrDefault yields a null delegate, and the call throws before any
            // history is written.
            if (command == null)
                throw new ApplicationException("ExecuteISOlayersCommand: Command to execute not found.");

            // If the delegate throws, nothing after this runs. The status stays "Processing
            // data..." at 50% and no history record is written.
            IsoLayersData receivedData = command(sendData);

            //register event aggregator and container
            SingletonHistory.Instance.EventAggregator = m_eventAggregator;
            // The logging singletons get the aggregator and container on every call, before
            // ShowMessage below uses them.
            SingletonHistory.Instance.UnityContainer = m_container;
            SingletonLogger.Instance.EventAggregator = m_eventAggregator;
            SingletonLogger.Instance.UnityContainer = m_container;

            // Resolved on each call; its ModeOfTime becomes the result's ProcessingLabel.
            var model = m_container.Resolve<IMICOREModel>();

            // A null result gets no label. Its history record has status Fail and empty message,
            // time, label and result arguments.
            if (receivedData != null)
                receivedData.ProcessingLabel = model.ModeOfTime;

            //show record in history view
            SingletonHistory.Instance.ShowMessage(
                            receivedData == null ? HistoryStatus.Fail : (HistoryStatus)receivedData.Status,
                            receivedData == null ? string.Empty : receivedData.ErrorMessage,
                            "ISO",
                            commandName,
                            receivedData == null ? string.Empty : receivedData.ProcessingTime,
                            receivedData == null ? string.Empty : receivedData.ProcessingLabel,
                            sendData == null ? string.Empty : sendData.ToArgumentsNameValuePairString(),
                            receivedData == null ? string.Empty : receivedData.ToArgumentsNameValuePairString()
                        );

            // These are reached only on a normal return, so they are the end of the progress pair
            // published above.
            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Ready");
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(100);

            return receivedData;
        }

        #endregion

        #region Provider Helpers

        private void InitProvider()
        {
            // Each name the models send maps to one service call whose result is returned
            // unchanged.
            m_isoLayersCommands = new Dictionary<string, Func<IsoLayersData, IsoLayersData>>
            {
                // ISO14443-3A
                {"Request", delegate(IsoLayersData sendData) { return m_isoLayersService.RequestA(sendData); }},
                {"WakeupA", delegate(IsoLayersData sendData) { return m_isoLayersService.WakeupA(sendData); }},
                {"Anticollision", delegate(IsoLayersData sendData) { return m_isoLayersService.Anticollsion(sendData); }},
                {"Select", delegate(IsoLayersData sendData) { return m_isoLayersService.Select(sendData); }},
                {"Halt", delegate(IsoLayersData sendData) { return m_isoLayersService.HaltA(sendData); }},
                {"ActivateIdle", delegate(IsoLayersData sendData) { return KeepUid(m_isoLayersService.ActivateIdle(sendData)); }},
                {"ActivateCardL3", delegate(IsoLayersData sendData) { return KeepUid(m_isoLayersService.ActivateCardL3(sendData)); }},
                {"ExchangeL3", delegate(IsoLayersData sendData) { return m_isoLayersService.ExchangeL3(sendData); }},
                // ISO14443-4A
                {"GetATS", delegate(IsoLayersData sendData) { return m_isoLayersService.RATS(sendData); }},
                {"PPS", delegate(IsoLayersData sendData) { return m_isoLayersService.PPS(sendData); }},
                {"RATS+PPS", delegate(IsoLayersData sendData) { return m_isoLayersService.ActivateCard(sendData); }},
                {"Deselect", delegate(IsoLayersData sendData) { return m_isoLayersService.Deselect(sendData); }},
                {"ExchangeL4", delegate(IsoLayersData sendData) { return m_isoLayersService.ExchangeL4(sendData); }},
                // ISO15693
                {"ISO15693_Exchange", delegate(IsoLayersData sendData) { return m_isoLayersService.ISO15693_Exchange(sendData); }}
            };
        }

        /// <summary>
        /// Status 0 keeps the UID the activation returned, in the card's byte order; any other
        /// status clears it.
        /// </summary>
        private IsoLayersData KeepUid(IsoLayersData receivedData)
        {
            // An activation with status 0 stores the first value of its "UID" argument as a byte
            // array. This runs inside the delegate, before the history record, so SelectedUid is
            // already updated when ExecuteISOlayersCommand returns.
            SelectedUid = receivedData.Status == 0 ? (byte[])receivedData.ArgumentMap["UID"][0] : null;
            return receivedData;
        }

        #endregion
    }
}
