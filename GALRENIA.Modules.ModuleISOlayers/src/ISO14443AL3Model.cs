/*
 * Drives the ISO/IEC 14443 Type A layer 3 steps (request, anticollision, select, halt, wake-up,
 * activation and raw frame exchange) from a WPF view model and keeps a fixed table of card entries
 * that the view shows. Each command packs its arguments into an IsoLayersData map of name to
 * {value, type}, passes it with a command name to the resolved provider, and treats Status 0 as
 * success. The commands share state: the last ATQA, three 4-byte cascade parts, the current UID
 * and the last SAK. Request must run before Anticollision can attach a UID to an entry, and
 * Anticollision or a selected entry feeds Select. Each UID that becomes current is also pushed to
 * the layer 4 model so later layer 4 steps target the same card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Menu.Core;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Resources;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;

using Fasterflect;

using GALRENIA.Modules.ModuleRwd;
using System.Collections.ObjectModel;
using ActionService;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Represents the L3 of the ISO14443A classic parts.
    /// </summary>
    public class ISO14443AL3Model : BaseModel, IISO14443AL3Model
    {
        /// <summary>
        /// Defines the possible statees of an ISO data item.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Marks a free slot; slot searches (SetUIDInList, Request, ActivateIdle) take the
            /// first entry in this state.
            /// </summary>
            Unknown,
            /// <summary>
            /// Only one entry is meant to be Active: Request, ActivateIdle and ActivateCard demote
            /// every Active entry to Halt before promoting another.
            /// </summary>
            Active,
            Halt
        }

        /// <summary>
        /// Defines an anonymous method that compares an array of bytes with another for equality.
        /// </summary>
        private Func<byte[], byte[], bool> EqualBytes = (b1, b2) =>
        {
            // Two null arrays compare as unequal, so an entry with no UID never matches a null
            // m_UID; in Halt, for example, nothing is updated while no card is current.
            if (b1 == null || b2 == null) return false;

            if (b1.Length != b2.Length) return false;

            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i]) return false;
            }

            return true;
        };

        /// <summary>
        /// Represents an ISO Data item associated with an Id and bytes.
        /// </summary>
        public class ISOData : INotifyPropertyChanged
        {
            /// <summary>
            /// Initializes a new instance of the ISOData class.
            /// </summary>
            public ISOData()
            {
            }

            /// <summary>
            /// Each setter below stores the value and then raises PropertyChanged with no equality
            /// check, so assigning an equal value still refreshes the bound view.
            /// </summary>
            private Status m_Status;
            /// <summary>
            /// Gets or sets a value indicating whether the item is already halted.
            /// </summary>
            public Status State
            {
                get
                {
                    return m_Status;
                }
                set
                {
                    m_Status = value;

                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("State"));
                }
            }

            /// <summary>
            /// The array is stored by reference; the model assigns clones so later changes to a
            /// received buffer do not alter the shown entry.
            /// </summary>
            private byte[] m_ATQA;
            /// <summary>
            /// Gets or sets the bytes.
            /// </summary>
            public byte[] ATQA
            {
                get
                {
                    return m_ATQA;
                }
                set
                {
                    m_ATQA = value;

                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("ATQA"));
                }
            }

            private byte[] m_UID;
            /// <summary>
            /// Gets or sets the bytes.
            /// </summary>
            public byte[] UID
            {
                get
                {
                    return m_UID;
                }
                set
                {
                    m_UID = value;

                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("UID"));
                }
            }

            /// <summary>
            /// Null is the free-slot value; RemoveUIDFromList and the duplicate cleanup in Select
            /// set it back to null.
            /// </summary>
            private byte? m_SAK = null;
            /// <summary>
            /// Gets or sets the byte.
            /// </summary>
            public byte? SAK
            {
                get
                {
                    return m_SAK;
                }
                set
                {
                    m_SAK = value;

                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("SAK"));
                }
            }

            #region INotifyPropertyChanged Members

            public event PropertyChangedEventHandler PropertyChanged;

            #endregion
        }

        [NonSerialized]
        readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Every card command goes through this provider; it is resolved once by the registration
        /// name "Provider", and the constructor fails if that name is not registered.
        /// </summary>
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;

        /// <summary>
        /// Initializes a new instance of ISO14443AL3Model class.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        public ISO14443AL3Model(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ISO14443A Layer 3", container)
        {
            m_container = container;
            m_provider = (IProvider)m_container.Resolve(typeof(IProvider), "Provider");

            m_eventAggregator = eventAggregator;

            // The tag strings are hex; only their first byte is used as the cascade level byte
            // that Anticollision and Select compare against 0x92/0x93, 0x94/0x95 and 0x97/0x98.
            m_cascadeTagCollection = new ObservableCollection<string>() { "92", "93", "94", "95", "97", "98" };
            // Defaults are taken by index: 1, 3 and 4 give "93", "95" and "97", one tag per
            // cascade level.
            m_cascadeTag0 = m_cascadeTagCollection[1];
            m_cascadeTag1 = m_cascadeTagCollection[3];
            m_cascadeTag2 = m_cascadeTagCollection[4];

            // Bit counts 1 to 7 for a last incomplete byte; Exchange uses the chosen value only
            // when UseIncompleteBytes is true.
            m_bitsCollection = new ObservableCollection<string>() { "1", "2", "3", "4", "5", "6", "7" };
            m_noOfBits = m_bitsCollection.First();

            string strMaxSendData = "";
            string maxRxData = "";
            // Each pass appends one hex byte, so after 256 passes each string holds 512
            // characters, meaning 256 bytes of 0x00 or of 0xFF as ready-made large payloads.
            for (int i = 0; i < 256; i++)
            {
                strMaxSendData += "00";
                maxRxData += "FF";
            }
            m_sendDataCollection = new ObservableCollection<string>() { "00", strMaxSendData, maxRxData };
            m_sendData = m_sendDataCollection.First();

            m_ISODataContainer = new ObservableCollection<ISOData>();
            // The table starts with 15 free slots; ClearISODataContainer refills it with 14.
            for (int i = 0; i < 15; i++)
                m_ISODataContainer.Add(new ISOData());

            m_RX_CRC = true;
            m_TX_CRC = true;
            m_Parity = true;
            m_UseIncompleteBytes = false;

            // The subscription runs on the UI thread and keeps a strong reference to this handler;
            // since this model also publishes RfResetEvent, its own RF reset clears RxData as
            // well.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ReSetRXBuffer, ThreadOption.UIThread, true);
        }

        /// <summary>
        /// State shared between commands: m_ATQA comes from Request and is used by Anticollision to
        /// find the entry, and the three cascade parts are filled by Anticollision, Select or
        /// ActivateIdle and consumed by Select.
        /// </summary>
        byte[] m_ATQA = null;
        byte[] m_UID_CL0 = null;
        byte[] m_UID_CL1 = null;
        byte[] m_UID_CL2 = null;
        /// <summary>
        /// Holds the UID of the card last touched by Anticollision, Select, ActivateIdle,
        /// ActivateCard or the ActivateCard query; Halt looks up the entry by this value.
        /// </summary>
        public byte[] m_UID = null;
        public string m_RxData = null;
        byte m_SAK;

        /// <summary>
        /// Takes the first free slot and marks it Halt; with a null uid the slot is still taken but
        /// has no UID, and when every slot is in use nothing changes.
        /// </summary>
        internal void SetUIDInList(byte[] uid)
        {
            ISOData isoData = ISODataContainer.Where(iso_data_item => iso_data_item.State.Equals(Status.Unknown)).FirstOrDefault();

            if (isoData != null)
            {
                isoData.State = Status.Halt;

                if (uid != null)
                    isoData.UID = uid.Clone() as byte[];
            }
        }

        internal void RemoveUIDFromList(byte[] uid)
        {
            // Only the first entry with an equal UID is freed; a null uid matches nothing, because
            // EqualBytes rejects null.
            ISOData isoData = ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, uid)).FirstOrDefault();

            if (isoData != null)
            {
                isoData.ATQA = null;
                isoData.SAK = null;
                isoData.State = Status.Unknown;
                isoData.UID = null;
            }
        }

        #region GUI

        private ObservableCollection<string> m_cascadeTagCollection;
        public ObservableCollection<string> CascadeTagCollection
        {
            get
            {
                return m_cascadeTagCollection;
            }
            set
            {
                m_cascadeTagCollection = value;
                Notify("CascadeTagCollection");
            }
        }
        private string m_cascadeTag0;
        /// <summary>
        /// Read as a hex string by the level 1 Anticollision and Select commands; each must parse
        /// to at least one byte, because index 0 is read.
        /// </summary>
        public string CascadeTag0
        {
            get
            {
                return m_cascadeTag0;
            }
            set
            {
                m_cascadeTag0 = value;
                Notify("CascadeTag0");
            }
        }
        private string m_cascadeTag1;
        public string CascadeTag1
        {
            get
            {
                return m_cascadeTag1;
            }
            set
            {
                m_cascadeTag1 = value;
                Notify("CascadeTag1");
            }
        }
        private string m_cascadeTag2;
        public string CascadeTag2
        {
            get
            {
                return m_cascadeTag2;
            }
            set
            {
                m_cascadeTag2 = value;
                Notify("CascadeTag2");
            }
        }

        private ObservableCollection<string> m_bitsCollection;
        public ObservableCollection<string> BitsCollection
        {
            get
            {
                return m_bitsCollection;
            }
            set
            {
                m_bitsCollection = value;
                Notify("BitsCollection");
            }
        }
        private string m_noOfBits;
        /// <summary>
        /// Parsed with StringToByte and sent as NoOfBits by Exchange, but only while
        /// UseIncompleteBytes is true; otherwise 0 is sent.
        /// </summary>
        public string NoOfBits
        {
            get
            {
                return m_noOfBits;
            }
            set
            {
                m_noOfBits = value;
                Notify("NoOfBits");
            }
        }

        private ObservableCollection<string> m_sendDataCollection;
        public ObservableCollection<string> SendDataCollection
        {
            get
            {
                return m_sendDataCollection;
            }
            set
            {
                m_sendDataCollection = value;
                Notify("SendDataCollection");
            }
        }

        private string m_sendData;
        /// <summary>
        /// Converted from hex to the TxData bytes of Exchange each time that command runs.
        /// </summary>
        public string SendData
        {
            get
            {
                return m_sendData;
            }
            set
            {
                m_sendData = value;
                Notify("SendData");
            }
        }

        private ObservableCollection<ISOData> m_ISODataContainer;
        /// <summary>
        /// The methods below read both this property and its backing field; both refer to the same
        /// collection, and the setter replaces it outright.
        /// </summary>
        public ObservableCollection<ISOData> ISODataContainer
        {
            get
            {
                return m_ISODataContainer;
            }
            set
            {
                m_ISODataContainer = value;
                Notify("ISODataContainer");
            }
        }
        private ISOData m_SelectedISODataItem;
        /// <summary>
        /// Select splits this entry's UID into cascade parts and ActivateCard activates it; the
        /// ActivateCard query can also set it when given a UID.
        /// </summary>
        public ISOData SelectedISODataItem
        {
            get
            {
                return m_SelectedISODataItem;
            }
            set
            {
                m_SelectedISODataItem = value;
                Notify("SelectedISODataItem");
            }
        }

        private bool? m_RX_CRC;
        /// <summary>
        /// The nullable flags below are sent as "== true", so a null value is sent as false.
        /// </summary>
        public bool? RX_CRC
        {
            get
            {
                return m_RX_CRC;
            }
            set
            {
                m_RX_CRC = value;
                Notify("RX_CRC");
            }
        }

        private bool? m_TX_CRC;
        public bool? TX_CRC
        {
            get
            {
                return m_TX_CRC;
            }
            set
            {
                m_TX_CRC = value;
                Notify("TX_CRC");
            }
        }

        private bool? m_Parity;
        public bool? Parity
        {
            get
            {
                return m_Parity;
            }
            set
            {
                m_Parity = value;
                Notify("Parity");
            }
        }

        private bool? m_UseIncompleteBytes=false;
        public bool? UseIncompleteBytes
        {
            get
            {
                return m_UseIncompleteBytes;
            }
            set
            {
                m_UseIncompleteBytes = value;
                Notify("UseIncompleteBytes");
            }
        }

        /// <summary>
        /// Gets or sets the RX buffer
        /// </summary>
        public string RxData
        {
            get
            {
                return m_RxData;
            }
            set
            {
                m_RxData = value;
                Notify("RxData");
            }
        }

        #region Commands

        private RelayCommand m_RFResetCommand;
        private RelayCommand m_RequestACommand;
        private RelayCommand m_AnticollisionCommand;
        private RelayCommand m_AnticollisionCommand1;
        private RelayCommand m_AnticollisionCommand2;
        private RelayCommand m_SelectCommand;
        private RelayCommand m_SelectCommand1;
        private RelayCommand m_SelectCommand2;
        private RelayCommand m_ActivateIdleCommand;
        private RelayCommand m_HaltCommand;
        private RelayCommand m_WakeupCommand;
        private RelayCommand m_ActivateCardCommand;
        private RelayCommand m_ExchangeCommand;
        private RelayCommand m_ClearListCommand;

        /// <summary>
        /// Each command is created on first access and cached; all but ActivateCard share
        /// CanExecuteCommand, so they are enabled and disabled together.
        /// </summary>
        public ICommand RFResetCommand
        {
            get
            {
                return m_RFResetCommand ?? (m_RFResetCommand = new RelayCommand(ExecuteRFResetCommand, CanExecuteCommand));
            }
        }

        public ICommand RequestACommand
        {
            get
            {
                return m_RequestACommand ?? (m_RequestACommand = new RelayCommand(ExecuteRequestACommand, CanExecuteCommand));
            }
        }

        public ICommand AnticollisionCommand
        {
            get
            {
                return m_AnticollisionCommand ?? (m_AnticollisionCommand = new RelayCommand(ExecuteAnticollisionCommand, CanExecuteCommand));
            }
        }

        public ICommand AnticollisionCommand1
        {
            get
            {
                return m_AnticollisionCommand1 ?? (m_AnticollisionCommand1 = new RelayCommand(ExecuteAnticollisionCommand1, CanExecuteCommand));
            }
        }

        public ICommand AnticollisionCommand2
        {
            get
            {
                return m_AnticollisionCommand2 ?? (m_AnticollisionCommand2 = new RelayCommand(ExecuteAnticollisionCommand2, CanExecuteCommand));
            }
        }

        public ICommand SelectCommand
        {
            get
            {
                return m_SelectCommand ?? (m_SelectCommand = new RelayCommand(ExecuteSelectCommand, CanExecuteCommand));
            }
        }

        public ICommand SelectCommand1
        {
            get
            {
                return m_SelectCommand1 ?? (m_SelectCommand1 = new RelayCommand(ExecuteSelectCommand1, CanExecuteCommand));
            }
        }

        public ICommand SelectCommand2
        {
            get
            {
                return m_SelectCommand2 ?? (m_SelectCommand2 = new RelayCommand(ExecuteSelectCommand2, CanExecuteCommand));
            }
        }

        public ICommand ActivateIdleCommand
        {
            get
            {
                return m_ActivateIdleCommand ?? (m_ActivateIdleCommand = new RelayCommand(ExecuteActivateIdleCommand, CanExecuteCommand));
            }
        }

        public ICommand HaltCommand
        {
            get
            {
                return m_HaltCommand ?? (m_HaltCommand = new RelayCommand(ExecuteHaltCommand, CanExecuteCommand));
            }
        }

        public ICommand WakeupCommand
        {
            get
            {
                return m_WakeupCommand ?? (m_WakeupCommand = new RelayCommand(ExecuteWakeupCommand, CanExecuteCommand));
            }
        }

        public ICommand ActivateCardCommand
        {
            get
            {
                // Activation has its own check, which needs a halted entry with a UID instead of
                // only a ready provider.
                return m_ActivateCardCommand ?? (m_ActivateCardCommand = new RelayCommand(ExecuteActivateCardCommand, CanExecuteActivateCardCommand));
            }
        }

        public ICommand ExchangeCommand
        {
            get
            {
                return m_ExchangeCommand ?? (m_ExchangeCommand = new RelayCommand(ExecuteExchangeCommand, CanExecuteCommand));
            }
        }

        public ICommand ClearListCommand
        {
            get
            {
                return m_ClearListCommand ?? (m_ClearListCommand = new RelayCommand(ExecuteClearListCommand, CanExecuteCommand));
            }
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes nine values in a fixed order that Deserialize reads back in the same order;
        /// adding or reordering one value needs the same change in both methods, or the casts there
        /// fail on old data.
        /// </summary>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, CascadeTag0);
                formatter.Serialize(stream, CascadeTag1);
                formatter.Serialize(stream, CascadeTag2);
                formatter.Serialize(stream, NoOfBits);
                formatter.Serialize(stream, SendDataCollection);
                formatter.Serialize(stream, SendData);
                formatter.Serialize(stream, RX_CRC);
                formatter.Serialize(stream, TX_CRC);
                // Parity, the bits and cascade tag lists and the card table are not written, so
                // they keep their current values after loading.
                formatter.Serialize(stream, UseIncompleteBytes);
            }
            catch (Exception)
            {
                // Rethrowing with a bare throw passes any formatter error on with its original
                // stack.
                throw;
            }
        }

        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                CascadeTag0 = (string)formatter.Deserialize(stream);
                CascadeTag1 = (string)formatter.Deserialize(stream);
                CascadeTag2 = (string)formatter.Deserialize(stream);
                NoOfBits = (string)formatter.Deserialize(stream);
                // The whole preset list is restored, replacing the one built by the constructor.
                SendDataCollection = (ObservableCollection<string>)formatter.Deserialize(stream);
                SendData = (string)formatter.Deserialize(stream);
                RX_CRC = (bool?)formatter.Deserialize(stream);
                TX_CRC = (bool?)formatter.Deserialize(stream);
                UseIncompleteBytes = (bool?)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Private Methods

        private void ReSetRXBuffer(object obj)
        {
            // The event argument is ignored; any RF reset, from this model or another publisher,
            // empties the shown response.
            RxData = string.Empty;
        }

        /// <summary>
        /// Do anything here when this Model is selected.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Determines whether the command can be executed.
        /// </summary>
        /// <param name="arg">Argument given by the invoker</param>
        /// <returns>True if the requery is to be executed, otherwise false</returns>
        private bool CanExecuteCommand(object arg)
        {
            // When a PC/SC reader is chosen (any value other than "Not Used"), the PC/SC mode must
            // also be READY; otherwise only the provider decides.
            if (CommObjects.Instance.m_SelectedPCSCReader != "Not Used")
            {
                PCSCModel pcsc = m_container.Resolve<PCSCModel>();

                return m_provider.CanExecuteISOlayersCommand() && CommObjects.Instance.pcscMode == PCSC_MODE.READY;
            }
            else
                return m_provider.CanExecuteISOlayersCommand();
        }

        private void ExecuteRFResetCommand(object arg)
        {
            // The work is queued on the Dispatcher, so the command returns before the reset runs.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                IMICOREModel imicoreModel = m_container.Resolve<IMICOREModel>();

                // Only a reset the core model accepts clears anything; if its command cannot run,
                // the table, RxData and layer 4 stay as they are.
                if (imicoreModel.Cmd_RfResetCommand.CanExecute(null))
                {
                    imicoreModel.Cmd_RfResetCommand.Execute(null);

                    // The layer 3 table is cleared before RfResetEvent goes out, so subscribers
                    // see an empty table; layer 4 then loses its current UID and its own list.
                    ClearISODataContainer();
                    m_eventAggregator.GetEvent<RfResetEvent>().Publish(new object());

                    m_eventAggregator.GetEvent<ClearDESProductNameEvent>().Publish(new object());

                    ISO14443AL4Model l4 = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                    l4.CurrentL3UID = null;
                    l4.ClearISODataContainer();
                }
            }));
        }

        private void ExecuteRequestACommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                // Request takes no arguments; on failure or a null reply nothing changes, m_ATQA
                // included.
                IsoLayersData receivedData = m_provider.ExecuteISOlayersCommand("Request");

                if (receivedData != null && receivedData.Status == 0)
                {
                    // Kept so a following Anticollision can find the entry that this ATQA was
                    // recorded in.
                    m_ATQA = (byte[])receivedData.ArgumentMap["ATQA"][0];

                    //change state of active L3 -> halt in ParameterList
                    IEnumerable<ISOData> activeIsoDataItems = m_ISODataContainer.Where((iso_data_item) => iso_data_item.State.Equals(Status.Active));
                    // Demoted before an entry is chosen, so after a request no entry stays Active.
                    foreach (ISOData activItem in activeIsoDataItems)
                        activItem.State = Status.Halt;

                    // An entry with the same ATQA is reused, otherwise the first free slot is
                    // taken; two cards with equal ATQA therefore share one entry.
                    ISOData isoData = m_ISODataContainer
                        .Where(iso_data_item => EqualBytes(iso_data_item.ATQA, (byte[])receivedData.ArgumentMap["ATQA"][0]))
                        .FirstOrDefault();

                    if (isoData != null)
                    {
                        // Reassigning equal bytes still raises PropertyChanged, which refreshes
                        // the view.
                        isoData.ATQA = ((byte[])receivedData.ArgumentMap["ATQA"][0] as byte[]).Clone() as byte[];
                    }
                    else
                    {
                        // When no slot is free, the ATQA is not listed, but m_ATQA is still set
                        // and RequestAEvent is still published.
                        isoData = m_ISODataContainer.Where((item) => item.State.Equals(Status.Unknown)).FirstOrDefault();

                        if (isoData != null)
                        {
                            isoData.ATQA = ((byte[])receivedData.ArgumentMap["ATQA"][0] as byte[]).Clone() as byte[];
                        }
                    }

                    m_eventAggregator.GetEvent<RequestAEvent>().Publish(new object());
                }
            }));
        }

        private void ExecuteAnticollisionCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                // With the default tag "93" the level byte is 0x93; the result goes into the first
                // cascade part.
                Anticollision(HexStringConverter.StringToByteArray(CascadeTag0));
            }));
        }

        private void ExecuteAnticollisionCommand1(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                Anticollision(HexStringConverter.StringToByteArray(CascadeTag1));
            }));
        }

        private void ExecuteAnticollisionCommand2(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                Anticollision(HexStringConverter.StringToByteArray(CascadeTag2));
            }));
        }

        /// <summary>
        /// Sends the level byte with no UID and NVB 0, so the card is asked for its whole part of
        /// the UID at that level; the parts gathered so far are then joined and stored in the entry
        /// found by the last ATQA.
        /// </summary>
        private void Anticollision(byte[] CascadeTag)
        {
            IsoLayersData sendData = new IsoLayersData();

            // An empty tag string gives an empty array, and reading index 0 then throws.
            byte cascadelevel = CascadeTag[0];
            byte NVB = 0x00;
            byte[] UIDn = null;

            sendData.ArgumentMap.Add("CascadeLevel", new List<object> { cascadelevel, typeof(byte) });
            sendData.ArgumentMap.Add("UID", new List<object> { UIDn, typeof(byte[]) });
            sendData.ArgumentMap.Add("NVB", new List<object> { NVB, typeof(byte) });

            IsoLayersData receivedData = m_provider.ExecuteISOlayersCommand("Anticollision", sendData);

            if (receivedData != null && receivedData.Status == 0)
            {
                if (receivedData.Status == 0)
                {
                    if ((byte[])receivedData.ArgumentMap["UID"][0] != null)
                    {
                        byte[] recData = (byte[])receivedData.ArgumentMap["UID"][0];

                        // A lower level clears the parts above it, so running 93 then 95 builds a
                        // two-part UID, and running 93 again drops the old second part instead of
                        // appending it.
                        if (cascadelevel == 0x92 || cascadelevel == 0x93)
                        {
                            m_UID_CL0 = recData;
                            m_UID_CL1 = null;
                            m_UID_CL2 = null;
                        }
                        else if (cascadelevel == 0x94 || cascadelevel == 0x95)
                        {
                            m_UID_CL1 = recData;
                            m_UID_CL2 = null;
                        }
                        else if (cascadelevel == 0x97 || cascadelevel == 0x98)
                        {
                            m_UID_CL2 = recData;
                        }

                        // The parts are joined in level order, so the tagged form (0x88 in front
                        // of each part that is not the last) is what the entry and m_UID hold.
                        ArrayList cascadedUID = new ArrayList() { m_UID_CL0, m_UID_CL1, m_UID_CL2 };
                        byte[] resultUID = HelperFunctions.Array.concatBytes(cascadedUID);

                        // The entry is found by m_ATQA from the last Request, not by UID; without
                        // a prior successful Request, or when the ATQA was never listed, neither
                        // the entry nor m_UID is updated.
                        ISOData isoData = m_ISODataContainer
                            .Where(iso_data_item => EqualBytes(iso_data_item.ATQA, this.m_ATQA))
                            .FirstOrDefault();

                        if (isoData != null)
                        {
                            isoData.UID = (byte[])resultUID.Clone();
                            this.m_UID = (byte[])resultUID.Clone();
                        }
                    }
                }
            }
        }

        private void ExecuteSelectCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                Select(HexStringConverter.StringToByteArray(CascadeTag0));
            }));
        }

        private void ExecuteSelectCommand1(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                Select(HexStringConverter.StringToByteArray(CascadeTag1));
            }));
        }

        private void ExecuteSelectCommand2(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                Select(HexStringConverter.StringToByteArray(CascadeTag2));
            }));
        }

        /// <summary>
        /// Sends Select for one cascade level using the matching 4-byte part, then stores the
        /// joined UID and SAK in the entry that holds this UID in tagged or plain form; with no
        /// usable selected entry the parts left by Anticollision or ActivateIdle are used.
        /// </summary>
        private void Select(byte[] CascadeTag)
        {
            IsoLayersData sendData = new IsoLayersData();

            byte cascadelevel = CascadeTag[0];

            byte[] uid = null;

            ISOData selectedIsoData = this.SelectedISODataItem;
            if (selectedIsoData != null && selectedIsoData.UID != null && selectedIsoData.UID.Count() != 0)
            {
                // The selected entry is split into the 4 byte parts sent per cascade level. A UID
                // of 4, 7 or 10 bytes is stored without tags, so 0x88 is put in front of each
                // level that is not the last. A UID of 8 or 12 bytes already carries its tags and
                // is copied as it stands. For example, 7 bytes U0..U6 gives 88 U0 U1 U2 and U3
                // GALRENIA U5 U6.
                if (selectedIsoData.UID.Count() == 4)
                {
                    if (m_UID_CL0 == null) m_UID_CL0 = new byte[4];
                    m_UID_CL0 = selectedIsoData.UID.Clone() as byte[];
                    m_UID_CL1 = null;
                    m_UID_CL2 = null;
                }
                else if (selectedIsoData.UID.Count() == 7)
                {
                    if (m_UID_CL0 == null) m_UID_CL0 = new byte[4];
                    if (m_UID_CL1 == null) m_UID_CL1 = new byte[4];
                    m_UID_CL0[0] = 0x88;
                    m_UID_CL0[1] = selectedIsoData.UID[0];
                    m_UID_CL0[2] = selectedIsoData.UID[1];
                    m_UID_CL0[3] = selectedIsoData.UID[2];

                    m_UID_CL1[0] = selectedIsoData.UID[3];
                    m_UID_CL1[1] = selectedIsoData.UID[4];
                    m_UID_CL1[2] = selectedIsoData.UID[5];
                    m_UID_CL1[3] = selectedIsoData.UID[6];

                    m_UID_CL2 = null;
                }
                else if (selectedIsoData.UID.Count() == 8)
                {
                    if (m_UID_CL0 == null) m_UID_CL0 = new byte[4];
                    if (m_UID_CL1 == null) m_UID_CL1 = new byte[4];
                    m_UID_CL0[0] = selectedIsoData.UID[0];
                    m_UID_CL0[1] = selectedIsoData.UID[1];
                    m_UID_CL0[2] = selectedIsoData.UID[2];
                    m_UID_CL0[3] = selectedIsoData.UID[3];

                    m_UID_CL1[0] = selectedIsoData.UID[4];
                    m_UID_CL1[1] = selectedIsoData.UID[5];
                    m_UID_CL1[2] = selectedIsoData.UID[6];
                    m_UID_CL1[3] = selectedIsoData.UID[7];

                    m_UID_CL2 = null;
                }
                else if (selectedIsoData.UID.Count() == 10) // special case
                {
                    if (m_UID_CL0 == null) m_UID_CL0 = new byte[4];
                    if (m_UID_CL1 == null) m_UID_CL1 = new byte[4];
                    if (m_UID_CL2 == null) m_UID_CL2 = new byte[4];
                    m_UID_CL0[0] = 0x88;
                    m_UID_CL0[1] = selectedIsoData.UID[0];
                    m_UID_CL0[2] = selectedIsoData.UID[1];
                    m_UID_CL0[3] = selectedIsoData.UID[2];

                    m_UID_CL1[0] = 0x88;
                    m_UID_CL1[1] = selectedIsoData.UID[3];
                    m_UID_CL1[2] = selectedIsoData.UID[4];
                    m_UID_CL1[3] = selectedIsoData.UID[5];

                    m_UID_CL2[0] = selectedIsoData.UID[6];
                    m_UID_CL2[1] = selectedIsoData.UID[7];
                    m_UID_CL2[2] = selectedIsoData.UID[8];
                    m_UID_CL2[3] = selectedIsoData.UID[9];
                }
                else if (selectedIsoData.UID.Count() == 12)
                {
                    if (m_UID_CL0 == null) m_UID_CL0 = new byte[4];
                    if (m_UID_CL1 == null) m_UID_CL1 = new byte[4];
                    if (m_UID_CL2 == null) m_UID_CL2 = new byte[4];
                    m_UID_CL0[0] = selectedIsoData.UID[0];
                    m_UID_CL0[1] = selectedIsoData.UID[1];
                    m_UID_CL0[2] = selectedIsoData.UID[2];
                    m_UID_CL0[3] = selectedIsoData.UID[3];

                    m_UID_CL1[0] = selectedIsoData.UID[4];
                    m_UID_CL1[1] = selectedIsoData.UID[5];
                    m_UID_CL1[2] = selectedIsoData.UID[6];
                    m_UID_CL1[3] = selectedIsoData.UID[7];

                    m_UID_CL2[0] = selectedIsoData.UID[8];
                    m_UID_CL2[1] = selectedIsoData.UID[9];
                    m_UID_CL2[2] = selectedIsoData.UID[10];
                    m_UID_CL2[3] = selectedIsoData.UID[11];
                }
            }

            // A level with no part sends one 0x00 byte; for example "97" after a 7-byte UID sends
            // {0x00}, since the third part was cleared.
            if (cascadelevel == 0x92 || cascadelevel == 0x93)
            {
                if (m_UID_CL0 != null)
                    uid = m_UID_CL0.Clone() as byte[];
                else
                    uid = new byte[1] { 0x00 };
            }
            else if (cascadelevel == 0x94 || cascadelevel == 0x95)
            {
                if (m_UID_CL1 != null)
                    uid = m_UID_CL1.Clone() as byte[];
                else
                    uid = new byte[1] { 0x00 };
            }
            else if (cascadelevel == 0x97 || cascadelevel == 0x98)
            {
                if (m_UID_CL2 != null)
                    uid = m_UID_CL2.Clone() as byte[];
                else
                    uid = new byte[1] { 0x00 };
            }
            else
                uid = new byte[1] { 0x00 };

            sendData.ArgumentMap.Add("CascadeLevel", new List<object> { cascadelevel, typeof(byte) });
            sendData.ArgumentMap.Add("UID", new List<object> { uid, typeof(byte[]) });

            IsoLayersData receivedData = m_provider.ExecuteISOlayersCommand("Select", sendData);

            if (receivedData != null && receivedData.Status == 0)
            {
                byte[] uid_10_byte = new byte[10];
                byte[] uid_7_byte = new byte[7];

                bool uid_7_receivedBefore = false;
                bool uid_10_receivedBefore = false;

                // The SAK must be boxed as a byte, or this unboxing cast throws.
                m_SAK = (byte)receivedData.ArgumentMap["SAK"][0];

                ArrayList cascadedUID = new ArrayList();
                cascadedUID.Add(this.m_UID_CL0);
                cascadedUID.Add(this.m_UID_CL1);
                cascadedUID.Add(this.m_UID_CL2);
                // The joined parts are the tagged form sent to the card, whichever path filled
                // them.
                byte[] tmpUID = HelperFunctions.Array.concatBytes(cascadedUID);

                // Tagged forms are turned back into plain UIDs so entries written by ActivateIdle,
                // which stores plain UIDs, can be found; for example 88 11 22 33 44 55 66 77 gives
                // 11 22 33 44 55 66 77.
                if (tmpUID.Count() == 8)
                {
                    if (tmpUID[0] == 0x88)
                    {
                        uid_7_byte[0] = tmpUID[1];
                        uid_7_byte[1] = tmpUID[2];
                        uid_7_byte[2] = tmpUID[3];
                        uid_7_byte[3] = tmpUID[4];
                        uid_7_byte[4] = tmpUID[5];
                        uid_7_byte[5] = tmpUID[6];
                        uid_7_byte[6] = tmpUID[7];
                    }
                    // The flag is set even when the first byte is not 0x88; uid_7_byte then stays
                    // all zero.
                    uid_7_receivedBefore = true;
                }
                else if (tmpUID.Count() == 12)
                {
                    // For example 88 A B C 88 D E F G H I J gives A B C D E F G H I J: bytes 1 to
                    // 3, then bytes 5 to 11.
                    if (tmpUID[0] == 0x88)
                    {
                        uid_10_byte[0] = tmpUID[1];
                        uid_10_byte[1] = tmpUID[2];
                        uid_10_byte[2] = tmpUID[3];
                    }
                    if (tmpUID[4] == 0x88)
                    {
                        uid_10_byte[3] = tmpUID[5];
                        uid_10_byte[4] = tmpUID[6];
                        uid_10_byte[5] = tmpUID[7];
                        uid_10_byte[6] = tmpUID[8];
                        uid_10_byte[7] = tmpUID[9];
                        uid_10_byte[8] = tmpUID[10];
                        uid_10_byte[9] = tmpUID[11];
                    }
                    uid_10_receivedBefore = true;
                }

                // The tagged form is tried first, then the plain 7- or 10-byte form; the else-if
                // means the 10-byte search only runs when no 7-byte form was built.
                ISOData isoData = m_ISODataContainer
                    .Where(iso_data_item => EqualBytes(iso_data_item.UID, tmpUID))
                    .FirstOrDefault();

                if (isoData == null && uid_7_receivedBefore != false)
                {
                    isoData = m_ISODataContainer
                        .Where(iso_data_item => EqualBytes(iso_data_item.UID, uid_7_byte))
                        .FirstOrDefault();
                }
                else if (isoData == null)
                {
                    if (uid_10_receivedBefore == true)
                    {
                        isoData = m_ISODataContainer
                            .Where(iso_data_item => EqualBytes(iso_data_item.UID, uid_10_byte))
                            .FirstOrDefault();
                    }
                }

                if (isoData != null)
                {
                    byte saktest = (byte)0x04;
                    // The entry now holds the tagged form, which is why Select's split and
                    // ActivateCard also handle 8 and 12 bytes.
                    isoData.UID = tmpUID.Clone() as byte[];
                    isoData.SAK = m_SAK;

                    m_UID = tmpUID.Clone() as byte[];

                    ISO14443AL4Model l4 = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                    // Layer 4 gets the UID even when the SAK says more levels follow.
                    l4.CurrentL3UID = (byte[])tmpUID.Clone();

                    // In ISO/IEC 14443-3 SAK bit 0x04 set means the UID is not complete; only a
                    // cleared bit makes the entry Active, and otherwise its state is left
                    // unchanged.
                    if ((m_SAK & saktest) == 0x00)
                    {
                        isoData.State = Status.Active;

                        List<ISOData> getL3Entrys = m_ISODataContainer
                            .Where(iso_data_item => EqualBytes(iso_data_item.UID, tmpUID))
                            .ToList();

                        // If Anticollision and ActivateIdle listed the same card in two slots, the
                        // first stays and the last is freed; with three copies only the last is
                        // cleared.
                        if (getL3Entrys != null && getL3Entrys.Count > 1)
                        {
                            getL3Entrys.Last().State = Status.Unknown;

                            getL3Entrys.Last().ATQA = null;
                            getL3Entrys.Last().SAK = null;
                            getL3Entrys.Last().UID = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike most commands this runs at once on the caller's thread rather than being queued
        /// on the Dispatcher.
        /// </summary>
        private void ExecuteActivateIdleCommand(object arg)
        {
            var sendData = new IsoLayersData();
            var receivedData = m_provider.ExecuteISOlayersCommand("ActivateIdle", sendData);

            if (receivedData != null && receivedData.Status == 0)
            {
                IEnumerable<ISOData> activeIsoDataItems = this.m_ISODataContainer.Where((iso_data_item) => iso_data_item.State.Equals(Status.Active));
                // Demoted first so that only the woken card is Active afterwards.
                foreach (ISOData activItem in activeIsoDataItems)
                    activItem.State = Status.Halt;


                // When the UID is already listed, that entry is reused; otherwise the card fills a
                // free slot. Either way the entry, m_UID, the cascade parts and layer 4 are
                // updated.
                ISOData isoData = m_ISODataContainer
                    .Where(iso_data_item => EqualBytes(iso_data_item.UID, (byte[])receivedData.ArgumentMap["UID"][0]))
                    .FirstOrDefault();

                if (isoData == null)
                {
                    isoData =
                        m_ISODataContainer.Where(iso_data_item => iso_data_item.State == Status.Unknown).FirstOrDefault();
                }

                {

                    // When the UID is not listed and no slot is free, nothing is recorded: m_UID,
                    // the parts and layer 4 keep their old values and no event is published.
                    if (isoData != null)
                    {
                        isoData.State = Status.Active;

                        isoData.UID = ((byte[])receivedData.ArgumentMap["UID"][0] as byte[]).Clone() as byte[];
                        isoData.SAK = (byte)receivedData.ArgumentMap["SAK"][0];

                        // The ATQA arrives here as a hex string, not as bytes as in Request, and
                        // is converted before it is stored.
                        string strATQA = (string)receivedData.ArgumentMap["ATQA"][0];

                        isoData.ATQA = HexStringConverter.StringToByteArray(strATQA);

                        m_UID = ((byte[])receivedData.ArgumentMap["UID"][0] as byte[]).Clone() as byte[];
                        // Only 4, 7 and 10 bytes are split; any other length leaves the previous
                        // parts, which Select would then send.
                        if (m_UID.Count() == 4)
                        {
                            m_UID_CL0 = (byte[])m_UID.Clone();
                            m_UID_CL1 = null;
                            m_UID_CL2 = null;
                        }
                        else if (m_UID.Count() == 7)
                        {
                            // When the parts already exist, they are overwritten in place rather
                            // than replaced.
                            if (m_UID_CL0 == null) m_UID_CL0 = new byte[4];
                            if (m_UID_CL1 == null) m_UID_CL1 = new byte[4];
                            m_UID_CL0[0] = 0x88;
                            m_UID_CL0[1] = m_UID[0];
                            m_UID_CL0[2] = m_UID[1];
                            m_UID_CL0[3] = m_UID[2];

                            m_UID_CL1[0] = m_UID[3];
                            m_UID_CL1[1] = m_UID[4];
                            m_UID_CL1[2] = m_UID[5];
                            m_UID_CL1[3] = m_UID[6];

                            m_UID_CL2 = null;
                        }
                        else if (m_UID.Count() == 10)
                        {
                            if (m_UID_CL0 == null) m_UID_CL0 = new byte[4];
                            if (m_UID_CL1 == null) m_UID_CL1 = new byte[4];
                            if (m_UID_CL2 == null) m_UID_CL2 = new byte[4];
                            m_UID_CL0[0] = 0x88;
                            m_UID_CL0[1] = m_UID[0];
                            m_UID_CL0[2] = m_UID[1];
                            m_UID_CL0[3] = m_UID[2];

                            m_UID_CL1[0] = 0x88;
                            m_UID_CL1[1] = m_UID[3];
                            m_UID_CL1[2] = m_UID[4];
                            m_UID_CL1[3] = m_UID[5];

                            m_UID_CL2[0] = m_UID[6];
                            m_UID_CL2[1] = m_UID[7];
                            m_UID_CL2[2] = m_UID[8];
                            m_UID_CL2[3] = m_UID[9];
                        }

                        m_eventAggregator.GetEvent<ActivateIdleEvent>().Publish(new object());

                        m_eventAggregator.GetEvent<ClearDESProductNameEvent>().Publish(new object());

                        // set the L3 UID also in L4, because its possible to perform DF-Select and GetDESAdata without further
                        // select on L3 or any anticollision
                        ISO14443AL4Model l4 = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                        l4.CurrentL3UID = (byte[])this.m_UID.Clone();
                    }
                }
            }
        }

        private void ExecuteHaltCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                IsoLayersData sendData = new IsoLayersData();

                IsoLayersData receivedData = m_provider.ExecuteISOlayersCommand("Halt", sendData);

                // On failure nothing changes; on success without a matching entry layer 4 keeps
                // its UID.
                if (receivedData != null && receivedData.Status == 0)
                {
                    // The current card is found by m_UID, which holds the tagged form after Select
                    // and the plain form after ActivateIdle, matching what each wrote to the
                    // entry.
                    ISOData isoData = m_ISODataContainer
                        .Where(iso_data_item => EqualBytes(iso_data_item.UID, m_UID))
                        .FirstOrDefault();

                    if (isoData != null)
                    {
                        isoData.State = Status.Halt;

                        ISO14443AL4Model l4 = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                        l4.CurrentL3UID = null;
                    }
                }
            }));
        }

        private void ExecuteWakeupCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                // WUP_A
                IsoLayersData sendData = new IsoLayersData();

                // The reply is not examined, so a wake-up changes neither the table nor the shared
                // state.
                IsoLayersData receivedData = m_provider.ExecuteISOlayersCommand("WakeupA", sendData);
            }));
        }

        /// <summary>
        /// With no argument the view's selection must be a halted entry with a UID. With a UID
        /// argument the halted entry holding it is looked up and selected.
        /// </summary>
        private bool CanExecuteActivateCardCommand(object arg)
        {
            if (arg == null)
            {
                if (this.SelectedISODataItem == null) return false;

                ISOData isoData = this.SelectedISODataItem;

                if (isoData.State != Status.Halt) return false;

                // A halted entry from SetUIDInList(null) has no UID, so Length is read from null
                // here.
                if (isoData.UID.Length <= 0) return false;
            }
            else
            {
                // m_UID is set before the lookup, so even a query that returns false changes the
                // current UID.
                this.m_UID = (byte[])(arg as byte[]).Clone();

                ISOData isoData = m_ISODataContainer
                    .Where(iso_data_item => EqualBytes(iso_data_item.UID, m_UID) && iso_data_item.State == Status.Halt)
                    .FirstOrDefault();

                if (isoData != null)
                {
                    // Being a query with side effects, each re-evaluation with a UID moves the
                    // selection to the matching entry.
                    this.SelectedISODataItem = (ISOData)isoData;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Always activates SelectedISODataItem; the argument is not read here.
        /// </summary>
        private void ExecuteActivateCardCommand(object arg)
        {
            byte[] uid_7_byte = new byte[7];
            byte[] uid_10_byte = new byte[10];

            bool uid_7_byte_used = false;
            bool uid_10_byte_used = false;

            // The entry holds the tagged form after Select, so 8 and 12 bytes are turned back into
            // plain 7 and 10 bytes; other lengths are sent as stored.
            byte[] entry = this.SelectedISODataItem.UID;
            // For example 88 11 22 33 44 55 66 77 is sent as 11 22 33 44 55 66 77; without a
            // leading 0x88 seven zero bytes are sent.
            if (entry.Count() == 8)
            {
                if (entry[0] == 0x88)
                {
                    uid_7_byte[0] = entry[1];
                    uid_7_byte[1] = entry[2];
                    uid_7_byte[2] = entry[3];
                    uid_7_byte[3] = entry[4];
                    uid_7_byte[4] = entry[5];
                    uid_7_byte[5] = entry[6];
                    uid_7_byte[6] = entry[7];
                }
                uid_7_byte_used = true;
            }
            else if (entry.Count() == 12)
            {
                if (entry[0] == 0x88)
                {
                    uid_10_byte[0] = entry[1];
                    uid_10_byte[1] = entry[2];
                    uid_10_byte[2] = entry[3];
                }
                if (entry[4] == 0x88)
                {
                    uid_10_byte[3] = entry[5];
                    uid_10_byte[4] = entry[6];
                    uid_10_byte[5] = entry[7];
                    uid_10_byte[6] = entry[8];
                    uid_10_byte[7] = entry[9];
                    uid_10_byte[8] = entry[10];
                    uid_10_byte[9] = entry[11];
                }
                uid_10_byte_used = true;
            }

            IsoLayersData sendData = new IsoLayersData();

            if (uid_7_byte_used)
                sendData.ArgumentMap.Add("UID", new List<object> { uid_7_byte, typeof(byte[]) });
            else if (uid_10_byte_used)
                sendData.ArgumentMap.Add("UID", new List<object> { uid_10_byte, typeof(byte[]) });
            else
                sendData.ArgumentMap.Add("UID", new List<object> { entry, typeof(byte[]) });

            // Runs on the caller's thread; on failure the table and layer 4 are left as they were.
            IsoLayersData receivedData = m_provider.ExecuteISOlayersCommand("ActivateCardL3", sendData);

            if (receivedData != null && receivedData.Status == 0)
            {
                // set the state of all L3's to Halt first
                IEnumerable<ISOData> activeIsoDataItems = this.m_ISODataContainer.Where((iso_data_item) => iso_data_item.State.Equals(Status.Active));
                foreach (ISOData activItem in activeIsoDataItems)
                    activItem.State = Status.Halt;

                this.SelectedISODataItem.State = Status.Active;
                // Both m_UID and layer 4 get the stored form, which can be tagged, rather than the
                // plain bytes sent to the card.
                this.m_UID = (byte[])entry.Clone();
                ISO14443AL4Model l4 = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                l4.CurrentL3UID = (byte[])entry.Clone();
            }
        }

        private void ExecuteExchangeCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                IsoLayersData sendData = new IsoLayersData();

                // With incomplete bytes off, 0 is sent as the bit count.
                byte noOfBits = 0x00;
                if (UseIncompleteBytes == true)
                {
                    noOfBits = HexStringConverter.StringToByte(this.NoOfBits);
                }
                byte[] txData = HexStringConverter.StringToByteArray(this.SendData);

                // set send parameter data
                sendData.ArgumentMap.Add("RXCRC", new List<object>() { RX_CRC == true, typeof(bool) });
                sendData.ArgumentMap.Add("TXCRC", new List<object>() { TX_CRC == true, typeof(bool) });
                sendData.ArgumentMap.Add("Parity", new List<object>() { Parity == true, typeof(bool) });
                sendData.ArgumentMap.Add("NoOfBits", new List<object>() { noOfBits, typeof(byte) });
                sendData.ArgumentMap.Add("TxData", new List<object>() { txData, typeof(byte[]) });

                IsoLayersData receivedData = m_provider.ExecuteISOlayersCommand("ExchangeL3", sendData);

                // Because | binds tighter than &&, this reads (Status 0 or 114) and RxData not
                // null; any other result leaves the shown response unchanged.
                if (receivedData.Status == 0 | receivedData.Status == 114 && ((byte[])receivedData.ArgumentMap["RxData"][0]) != null)
                {
                    // The reply is copied and shown as hex, replacing the previous response.
                    byte[] rxData = (byte[])(receivedData.ArgumentMap["RxData"][0] as byte[]).Clone();

                    RxData = HexStringConverter.ByteArrayToString(rxData);
                }
            }));
        }

        private void ExecuteClearListCommand(object arg)
        {
            // Runs at once; only the table is emptied, while m_UID, the cascade parts, the
            // selection and layer 4 keep their values.
            ClearISODataContainer();
        }

        private void ClearISODataContainer()
        {
            // An already empty table stays empty, and a filled one is refilled with 14 free slots,
            // one fewer than the constructor creates.
            if (ISODataContainer != null && ISODataContainer.Count > 0)
            {
                ISODataContainer.Clear();
                for (int i = 0; i < 14; i++)
                {
                    ISODataContainer.Add(new ISOData());
                }
            }
        }

        #endregion
    }
}
