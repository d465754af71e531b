/*
 * Drives ISO 14443A layer 3 card operations from bound UI commands and tracks each card seen in a
 * pool of ISOData slots. Each handler builds a DesData argument map, sends a named command through
 * the provider, and on a zero status updates the slots and the private ATQA, cascade-part and UID
 * fields that later commands read. Anticollision finds its slot by the ATQA the last Request
 * stored, Select rebuilds its parts from the UI selection, and Halt finds its slot by the last
 * UID. Select, ActivateIdle, ActivateCard, Halt and RF reset also set or clear the layer 4 model's
 * CurrentL3UID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Threading;
using Fasterflect;
using Microsoft.Practices.Composite.Events;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleDESFire.Core;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ModuleISOlayers;
using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// ISO14443 Layer 3 Model
    /// </summary>
    public class ISO14443AL3Model : BaseModel, IISO14443AL3Model
    {
        # region Member Variable

        /// <summary>
        /// Event bus used to publish ClearDESProductNameEvent after an RF reset and when
        /// ActivateIdle fills a new slot.
        /// </summary>
        [NonSerialized]
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// ISO14443 Layer 3 Status
        /// </summary>
        public enum Status : int
        {
            /// <summary>
            /// Default enum value, so a freshly built ISOData is Unknown; the code treats Unknown
            /// slots as free and takes the first one when a card needs a slot.
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// Marks the current card. Request, ActivateIdle and ActivateCard first demote every
            /// Active slot to Halt, while Select sets Active without demoting others.
            /// </summary>
            Active = 1,
            /// <summary>
            /// A known card that is not current; SetUIDInList, Halt and the demotions set it, and
            /// ActivateCard accepts only a slot in this state.
            /// </summary>
            Halt = 2
        }
        /// <summary>
        /// Sends every named card command. It is resolved from the container under the name
        /// Provider and also answers CanExecute for every command except ActivateCard.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept to resolve the MICORE model on RF reset and the layer 4 model registered as
        /// ISO14443A Layer 4, whose CurrentL3UID this class keeps in step.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Hex strings offered as cascade levels; only the first byte parsed from the chosen string
        /// is sent as CascadeLevel.
        /// </summary>
        private ObservableCollection<string> m_cascadeTagCollection;
        /// <summary>
        /// Tags used by the first, second and third anticollision and select buttons; the
        /// constructor sets them to 93, 95 and 97.
        /// </summary>
        private string m_cascadeTag0;
        private string m_cascadeTag1;
        private string m_cascadeTag2;

        /// <summary>
        /// Choices 1 to 7 for the bit count, which Exchange parses as hex and sends only when
        /// UseIncompleteBytes is true.
        /// </summary>
        private ObservableCollection<string> m_bitsCollection;
        private string m_noOfBits;

        /// <summary>
        /// Preset payloads for Exchange; the whole collection is replaced on deserialization, while
        /// SendData holds the text actually sent.
        /// </summary>
        private ObservableCollection<string> m_sendDataCollection;
        private string m_sendData;

        /// <summary>
        /// Pool of card slots bound to the UI. Slots are reset and reused rather than removed, and
        /// every lookup matches on ATQA or UID bytes through EqualBytes.
        /// </summary>
        private ObservableCollection<ISOData> m_ISODataContainer;
        /// <summary>
        /// Slot picked in the UI. Select rebuilds its cascade parts from this slot's UID,
        /// ActivateCard acts on it, and CanExecuteActivateCardCommand may overwrite it.
        /// </summary>
        private ISOData m_SelectedISODataItem;

        /// <summary>
        /// Nullable so a three-state check box can bind; Exchange sends true only when the value is
        /// exactly true, so null counts as false.
        /// </summary>
        private bool? m_RX_CRC;
        private bool? m_TX_CRC;
        private bool? m_UseIncompleteBytes;

        /// <summary>
        /// ATQA from the last successful Request. Anticollision uses it to pick the slot that
        /// receives the UID, so before any Request it is null and no slot matches.
        /// </summary>
        private byte[] m_ATQA;
        /// <summary>
        /// UID parts for cascade levels one to three, normally 4 bytes each. Anticollision clears
        /// the higher parts when it stores a lower one, and Select and ActivateIdle rebuild all of
        /// them from a full UID.
        /// </summary>
        private byte[] m_UID_CL0;
        private byte[] m_UID_CL1;
        private byte[] m_UID_CL2;
        /// <summary>
        /// UID of the current card as last recorded; Halt finds its slot by these bytes.
        /// </summary>
        private byte[] m_UID;
        /// <summary>
        /// SAK from the last successful Select; its 0x04 bit decides whether the slot becomes
        /// Active.
        /// </summary>
        private byte m_SAK;

        # endregion Member Variable

        #region Private Methods

        /// <summary>
        /// Byte-by-byte equality used by every slot lookup. A null on either side gives false, so a
        /// slot with a null UID or ATQA never matches, not even a null search value.
        /// </summary>
        private Func<byte[], byte[], bool> EqualBytes =
            (b1, b2) =>
            {
                if (b1 == null || b2 == null)
                    return false;

                if (b1.Length != b2.Length)
                    return false;

                for (int i = 0; i < b1.Length; i++)
                {
                    if (b1[i] != b2[i])
                        return false;
                }
                return true;
            };

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of IISO14443 Layer 3 Model
        /// </summary>
        /// <param name="container"></param>
        public ISO14443AL3Model(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ISO14443A Layer 3",container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");
            m_eventAggregator = eventAggregator;
            // Six cascade level strings; indexes 1, 3 and 4 give the defaults 93, 95 and 97 for
            // the three levels.
            m_cascadeTagCollection = new ObservableCollection<string>()
                                   {
                                       "92",
                                       "93",
                                       "94",
                                       "95",
                                       "97",
                                       "98"
                                   };

            m_cascadeTag0 = m_cascadeTagCollection[1];
            m_cascadeTag1 = m_cascadeTagCollection[3];
            m_cascadeTag2 = m_cascadeTagCollection[4];

            m_bitsCollection = new ObservableCollection<string>()
                                   {
                                       "1",
                                       "2",
                                       "3",
                                       "4",
                                       "5",
                                       "6",
                                       "7"
                                   };
            // The bit count starts at 1, though it is only sent once UseIncompleteBytes is
            // switched on.
            m_noOfBits = m_bitsCollection.First();

            // Builds two 256-byte payloads as 512-character hex strings, one all 00 and one all
            // FF, offered after a single 00 byte; SendData starts at that single 00.
            string sendDataString = string.Empty;
            string sendDataStringFF = string.Empty;
            for (int i = 0; i < 256; i++)
            {
                sendDataString += "00";
                sendDataStringFF += "FF";
            }
            m_sendDataCollection = new ObservableCollection<string>()
                                   {
                                       "00",
                                       sendDataString,
                                       sendDataStringFF
                                   };
            m_sendData = m_sendDataCollection.First();

            // Fifteen empty slots, each Unknown because that is the enum default.
            m_ISODataContainer = new ObservableCollection<ISOData>();
            for (int i = 0; i < 15; i++)
            {
                m_ISODataContainer.Add(new ISOData());
            }


            // Both CRC options start on and incomplete-byte mode off, so by default Exchange sends
            // whole bytes with CRC.
            m_RX_CRC = true;
            m_TX_CRC = true;
            m_UseIncompleteBytes = false;
            

        }

      

        #endregion

        #region Internal Methods

        /// <summary>
        /// Set Active UID in List
        /// </summary>
        /// <param name="uid"></param>
        internal void SetUIDInList(byte[] uid)
        {
            // Claims the first free (Unknown) slot, marks it Halt and stores a copy of the UID if
            // one is given. With no free slot nothing happens; with a null uid the slot still
            // becomes Halt but keeps a null UID, so UID lookups cannot find it.
            var firstItem = m_ISODataContainer.Where(iso_data_item=>iso_data_item.State.Equals(Status.Unknown)).FirstOrDefault();
            if (firstItem != null)
            {
                firstItem.State = Status.Halt;
                if (uid != null)
                {
                    firstItem.UID = uid.Clone() as byte[];
                }
            }            
        }

        /// <summary>
        /// Remove UID from List
        /// </summary>
        /// <param name="uid"></param>
        internal void RemoveUIDFromList(byte[] uid)
        {
            // Resets the first slot whose UID equals the given bytes to a free Unknown slot with
            // no ATQA, SAK or UID; a null or unknown UID changes nothing.
            var item = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, uid)).FirstOrDefault();
            if (item != null)
            {
                item.ATQA = null;
                item.SAK = null;
                item.State = Status.Unknown;
                item.UID = null;
            }
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Get or Set Cascade Tag Collection
        /// </summary>
        public ObservableCollection<string> CascadeTagCollection
        {
            get { return m_cascadeTagCollection; }
            set
            {
                // Each property setter here stores the value without checks and calls Notify with
                // the property name so bound controls refresh.
                m_cascadeTagCollection = value;
                Notify("CascadeTagCollection");
            }
        }

        /// <summary>
        /// Get or Set Cascade Tag 0
        /// </summary>
        public string CascadeTag0
        {
            get { return m_cascadeTag0; }
            set
            {
                m_cascadeTag0 = value;
                Notify("CascadeTag0");
            }
        }

        /// <summary>
        /// Get or Set Cascade Tag 1
        /// </summary>
        public string CascadeTag1
        {
            get { return m_cascadeTag1; }
            set
            {
                m_cascadeTag1 = value;
                Notify("CascadeTag1");
            }
        }

        /// <summary>
        /// Get or Set Cascade Tag 2
        /// </summary>
        public string CascadeTag2
        {
            get { return m_cascadeTag2; }
            set
            {
                m_cascadeTag2 = value;
                Notify("CascadeTag2");
            }
        }

        /// <summary>
        /// Get or Set Bits Collection
        /// </summary>
        public ObservableCollection<string> BitsCollection
        {
            get { return m_bitsCollection; }
            set
            {
                m_bitsCollection = value;
                Notify("BitsCollection");
            }
        }

        /// <summary>
        /// Get or Set No Of Bits
        /// </summary>
        public string NoOfBits
        {
            get { return m_noOfBits; }
            set
            {
                // Kept as text; Exchange parses it as hex only when UseIncompleteBytes is true,
                // and sends 0 otherwise.
                m_noOfBits = value;
                Notify("NoOfBits");
            }
        }

        /// <summary>
        /// Get or Set Send Data Collection
        /// </summary>
        public ObservableCollection<string> SendDataCollection
        {
            get { return m_sendDataCollection; }
            set
            {
                m_sendDataCollection = value;
                Notify("SendDataCollection");
            }
        }

        /// <summary>
        /// Get or Set Send Data
        /// </summary>
        public string SendData
        {
            get { return m_sendData; }
            set
            {
                // Hex text that Exchange converts to bytes only at send time.
                m_sendData = value;
                Notify("SendData");
            }
        }


        /// <summary>
        /// Get or Set ISO14443 UID List
        /// </summary>
        public ObservableCollection<ISOData> ISODataContainer
        {
            get { return m_ISODataContainer; }
            set
            {
                // Assigning a new collection swaps the whole pool; ClearISODataContainer clears
                // and refills whatever collection is current at that time.
                m_ISODataContainer = value;
                Notify("ISODataContainer");
            }
        }

        /// <summary>
        /// Get or Set Selected Data Item
        /// </summary>
        public ISOData SelectedISODataItem
        {
            get { return m_SelectedISODataItem; }
            set
            {
                // Select and ActivateCard read this value when they run, so changing it redirects
                // the next of those commands to another slot.
                m_SelectedISODataItem = value;
                Notify("SelectedISODataItem");
            }
        }

        /// <summary>
        /// Get or Set RX CRC
        /// </summary>
        public bool? RX_CRC
        {
            get { return m_RX_CRC; }
            set
            {
                m_RX_CRC = value;
                Notify("RX_CRC");
            }
        }

        /// <summary>
        /// Get or Set TX CRC
        /// </summary>
        public bool? TX_CRC
        {
            get { return m_TX_CRC; }
            set
            {
                m_TX_CRC = value;
                Notify("TX_CRC");

            }
        }

        public bool? UseIncompleteBytes
        {
            get { return m_UseIncompleteBytes; }
            set
            {
                // When true, Exchange sends the parsed NoOfBits value as the bit count; false or
                // null sends 0.
                m_UseIncompleteBytes = value;
                Notify("UseIncompleteBytes");
            }
        }

        # endregion Public Methods

        #region Command Event Handler Registration

        private RelayCommand m_RFResetCommand;
        public System.Windows.Input.ICommand RFResetCommand
        {
            get
            {
                // Each command is built on first access and cached, so bindings always get the
                // same instance; every command but ActivateCard uses CanExecuteCommand.
                if (m_RFResetCommand != null) return m_RFResetCommand;
                m_RFResetCommand = new RelayCommand(ExecuteRFResetCommand, CanExecuteCommand);
                return m_RFResetCommand;
            }
        }

        private RelayCommand m_RequestACommand;
        public System.Windows.Input.ICommand RequestACommand
        {
            get
            {
                if (m_RequestACommand != null) return m_RequestACommand;
                m_RequestACommand = new RelayCommand(ExecuteRequestACommand, CanExecuteCommand);
                return m_RequestACommand;
            }
        }

        private RelayCommand m_AnticollisionCommand;
        public System.Windows.Input.ICommand AnticollisionCommand
        {
            get
            {
                if (m_AnticollisionCommand != null) return m_AnticollisionCommand;
                m_AnticollisionCommand = new RelayCommand(ExecuteAnticollisionCommand, CanExecuteCommand);
                return m_AnticollisionCommand;
            }
        }

        private RelayCommand m_AnticollisionCommand1;
        public System.Windows.Input.ICommand AnticollisionCommand1
        {
            get
            {
                if (m_AnticollisionCommand1 != null) return m_AnticollisionCommand1;
                m_AnticollisionCommand1 = new RelayCommand(ExecuteAnticollisionCommand1, CanExecuteCommand);
                return m_AnticollisionCommand1;
            }
        }

        private RelayCommand m_AnticollisionCommand2;
        public System.Windows.Input.ICommand AnticollisionCommand2
        {
            get
            {
                if (m_AnticollisionCommand2 != null) return m_AnticollisionCommand2;
                m_AnticollisionCommand2 = new RelayCommand(ExecuteAnticollisionCommand2, CanExecuteCommand);
                return m_AnticollisionCommand2;
            }
        }




        private RelayCommand m_SelectCommand;
        public System.Windows.Input.ICommand SelectCommand
        {
            get
            {
                if (m_SelectCommand != null) return m_SelectCommand;
                m_SelectCommand = new RelayCommand(ExecuteSelectCommand, CanExecuteCommand);
                return m_SelectCommand;
            }
        }

        private RelayCommand m_SelectCommand1;
        public System.Windows.Input.ICommand SelectCommand1
        {
            get
            {
                if (m_SelectCommand1 != null) return m_SelectCommand1;
                m_SelectCommand1 = new RelayCommand(ExecuteSelectCommand1, CanExecuteCommand);
                return m_SelectCommand1;
            }
        }

        private RelayCommand m_SelectCommand2;
        public System.Windows.Input.ICommand SelectCommand2
        {
            get
            {
                if (m_SelectCommand2 != null) return m_SelectCommand2;
                m_SelectCommand2 = new RelayCommand(ExecuteSelectCommand2, CanExecuteCommand);
                return m_SelectCommand2;
            }
        }

        private RelayCommand m_ActivateIdleCommand;
        public System.Windows.Input.ICommand ActivateIdleCommand
        {
            get
            {
                if (m_ActivateIdleCommand != null) return m_ActivateIdleCommand;
                m_ActivateIdleCommand = new RelayCommand(ExecuteActivateIdleCommand, CanExecuteCommand);
                return m_ActivateIdleCommand;
            }
        }

        private RelayCommand m_HaltCommand;
        public System.Windows.Input.ICommand HaltCommand
        {
            get
            {
                if (m_HaltCommand != null) return m_HaltCommand;
                m_HaltCommand = new RelayCommand(ExecuteHaltCommand, CanExecuteCommand);
                return m_HaltCommand;
            }
        }

        private RelayCommand m_WakeupCommand;
        public System.Windows.Input.ICommand WakeupCommand
        {
            get
            {
                if (m_WakeupCommand != null) return m_WakeupCommand;
                m_WakeupCommand = new RelayCommand(ExecuteWakeupCommand, CanExecuteCommand);
                return m_WakeupCommand;
            }
        }

        private RelayCommand m_ActivateCardCommand;
        public System.Windows.Input.ICommand ActivateCardCommand
        {
            get
            {
                if (m_ActivateCardCommand != null) return m_ActivateCardCommand;
                // ActivateCard has its own CanExecute, which checks that the selected or the given
                // card is in Halt.
                m_ActivateCardCommand = new RelayCommand(ExecuteActivateCardCommand, CanExecuteActivateCardCommand);
                return m_ActivateCardCommand;
            }
        }

        private RelayCommand m_ExchangeCommand;
        public System.Windows.Input.ICommand ExchangeCommand
        {
            get
            {
                if (m_ExchangeCommand != null) return m_ExchangeCommand;
                m_ExchangeCommand = new RelayCommand(ExecuteExchangeCommand, CanExecuteCommand);
                return m_ExchangeCommand;
            }
        }

        private RelayCommand m_ClearListCommand;
        public System.Windows.Input.ICommand ClearListCommand
        {
            get
            {
                if (m_ClearListCommand != null) return m_ClearListCommand;
                m_ClearListCommand = new RelayCommand(ExecuteClearListCommand, CanExecuteCommand);
                return m_ClearListCommand;
            }
        }

       

        #endregion

        # region Serialization

        /// <summary>
        /// Serializes an instance of ISO Layer 3 Model
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Serialize(System.IO.Stream stream, IFormatter formatter)
        {
            try
            {
                // Writes nine user settings in a fixed order; Deserialize must read them back in
                // the same order and types. The cascade and bits collections and the card slots
                // are not written, so they keep their constructor values.
                formatter.Serialize(stream, CascadeTag0);
                formatter.Serialize(stream, CascadeTag1);
                formatter.Serialize(stream, CascadeTag2);
                formatter.Serialize(stream, NoOfBits);
                formatter.Serialize(stream, SendDataCollection);
                formatter.Serialize(stream, SendData);
                formatter.Serialize(stream, RX_CRC);
                formatter.Serialize(stream, TX_CRC);
                formatter.Serialize(stream, UseIncompleteBytes);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deserializes an instance of ISO Layer 3 Model
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Deserialize(System.IO.Stream stream, IFormatter formatter)
        {
            try
            {
                // Reads values in exactly the order Serialize wrote them, assigning through the
                // properties so Notify fires; a stream holding other types at these positions
                // makes a cast throw.
                CascadeTag0 = (string)formatter.Deserialize(stream);
                CascadeTag1 = (string)formatter.Deserialize(stream);
                CascadeTag2 = (string)formatter.Deserialize(stream);
                NoOfBits = (string)formatter.Deserialize(stream);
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

        # endregion Serialization

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute()
        {

        }

        #region Private

        /// <summary>
        /// Determine if the specified command can execute
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanExecuteCommand(object arg)
        {
            // Ignores its argument and leaves the decision to the provider.
            return m_provider.CanExecuteISOLayersCommand();
        }

        /// <summary>
        /// Execute the RF Reset Command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteRFResetCommand(object arg)
        {
            // Queued on the dispatcher at Normal priority, so the command handler returns at once
            // and the reset runs later.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                {
                    IMICOREModel m_micoreModel = m_container.Resolve<IMICOREModel>();
                    // The reset and all clearing below happen only when the MICORE model's own
                    // reset command allows it; otherwise nothing changes.
                    if (m_micoreModel.Cmd_RfResetCommand.CanExecute(null))
                    {
                        m_micoreModel.Cmd_RfResetCommand.Execute(null);
                        // After the field reset, the product name is cleared through the event,
                        // this model's slots are refilled, and the layer 4 model loses its current
                        // UID and its list, since no card stays selected.
                        m_eventAggregator.GetEvent<ClearDESProductNameEvent>().Publish(new object());
                        ClearISODataContainer();

                        var iso14443_4a_model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                        iso14443_4a_model.CurrentL3UID = null;
                        iso14443_4a_model.ClearISODataContainer();
                    }
                }
            }));
        }
        /// <summary>
        /// Execute the Request A Command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteRequestACommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Sends Request with no arguments; on a zero status the ATQA bytes are the first
                // element of the ATQA entry in the reply.
                var receivedData = m_provider.ExecuteDESFireCommand("Request");
                if (receivedData != null)
                {
                    if (receivedData.Status == 0)
                    {
                        // Kept so that a later Anticollision can find the slot that belongs to
                        // this answer.
                        m_ATQA = (receivedData.ArgumentMap["ATQA"][0]) as byte[];

                        // No slot stays Active once a new Request has succeeded.
                        IEnumerable<ISOData> data = m_ISODataContainer.Where(
                                                        iso_data_item => iso_data_item.State.Equals(Status.Active));
                        foreach (ISOData item in data)
                        {
                            item.State = Status.Halt;
                        }

                        // If a slot already holds equal ATQA bytes it gets a fresh copy and the
                        // handler stops, so no new slot is claimed; matching is by ATQA alone.
                        ISOData activeItem = m_ISODataContainer.Where(
                                                        iso_data_item => EqualBytes(iso_data_item.ATQA,
                                                                               receivedData.ArgumentMap["ATQA"][0] as byte[])).FirstOrDefault();
                        if (activeItem != null)
                        {
                            activeItem.ATQA = (receivedData.ArgumentMap["ATQA"][0] as byte[]).Clone() as byte[];
                            return;
                        }
                        // Otherwise the first free slot takes a copy of the ATQA but stays
                        // Unknown. With no free slot the ATQA is still kept in m_ATQA, yet no slot
                        // records it.
                        ISOData item1 = m_ISODataContainer.Where(item => item.State.Equals(Status.Unknown)).FirstOrDefault();
                        if (item1 != null)
                            item1.ATQA = (receivedData.ArgumentMap["ATQA"][0] as byte[]).Clone() as byte[];

                    }
                }
            }));
        }
       
        /// <summary>
        /// Execute the Anticollision command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteAnticollisionCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Parses the chosen hex tag, so 93 becomes the single byte 0x93, and runs
                // anticollision at that level.
                Anticollision(HexStringConverter.StringToByteArray(CascadeTag0, GALRENIA.Resources.MaskType.HexString));
            }));            
        }

        /// <summary>
        /// Execute the Anticollision command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteAnticollisionCommand1(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Anticollision(HexStringConverter.StringToByteArray(CascadeTag1, GALRENIA.Resources.MaskType.HexString));
            }));
        }

        /// <summary>
        /// Execute the Anticollision command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteAnticollisionCommand2(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Anticollision(HexStringConverter.StringToByteArray(CascadeTag2, GALRENIA.Resources.MaskType.HexString));
            }));
        }

        /// <summary>
        /// Anticollision
        /// </summary>
        /// <param name="CascadeTag"></param>
        private void Anticollision(byte[] CascadeTag)
        {
            // Sends Anticollision with the level byte, NVB 0 and no UID bytes, then stores the
            // returned UID part at that level and writes the joined UID into the slot matched by
            // m_ATQA.
            var receivedData = new ActionService.DesData();
            byte cascadeLevel = CascadeTag[0];
            byte NVB = 0x00;
            byte[] UID = null;
            receivedData.ArgumentMap.Add("CascadeLevel", new List<object> { cascadeLevel, typeof(byte) });
            receivedData.ArgumentMap.Add("UID", new List<object> { UID, typeof(byte[]) });
            receivedData.ArgumentMap.Add("NVB", new List<object> { NVB, typeof(byte) });

            var responseData = m_provider.ExecuteDESFireCommand("Anticollision", receivedData);
            if (responseData != null)
            {
                // Continues only on a zero status and a non-null UID in the reply; any other
                // answer leaves the parts and slots as they were.
                if (responseData.Status == 0 && responseData.Status == 0 && (byte[])responseData.ArgumentMap["UID"][0] != 
                    null)
                {
                    byte[] uid = (byte[])responseData.ArgumentMap["UID"][0];

                    // 0x92 or 0x93 stores the first part and clears the two higher ones, 0x94 or
                    // 0x95 stores the second and clears the third, and 0x97 or 0x98 stores the
                    // third. Any other byte stores nothing, though the join below still runs.
                    if (cascadeLevel == 0x92 || cascadeLevel == 0x93)
                    {
                        m_UID_CL0 = uid;
                        m_UID_CL1 = null;
                        m_UID_CL2 = null;
                    }
                    else if (cascadeLevel == 0x94 || cascadeLevel == 0x95)
                    {
                        m_UID_CL1 = uid;
                        m_UID_CL2 = null;
                    }
                    else if (cascadeLevel == 0x97 || cascadeLevel == 0x98)
                    {
                        m_UID_CL2 = uid;
                    }
                    // Joins the stored parts in level order into the cascaded form that the slots
                    // keep.
                    byte[] tmpUID = HelperFunctions.Array.concatBytes(new ArrayList { m_UID_CL0, m_UID_CL1, m_UID_CL2 });
                    
                    // The joined UID goes to the slot whose ATQA equals the last Request's ATQA;
                    // m_UID changes only when such a slot exists.
                    var item = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.ATQA, m_ATQA)).FirstOrDefault();
                    if (item != null)
                    {
                        item.UID = tmpUID.Clone() as byte[];
                        m_UID = tmpUID.Clone() as byte[];
                    }
                }
            }

        }

        /// <summary>
        /// Execute Select Command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteSelectCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Parses the tag as Anticollision does, then runs Select for the first configured
                // level.
                Select(HexStringConverter.StringToByteArray(CascadeTag0, GALRENIA.Resources.MaskType.HexString));
            }));
        }

        private void ExecuteSelectCommand1(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Select(HexStringConverter.StringToByteArray(CascadeTag1, GALRENIA.Resources.MaskType.HexString));
            }));
        }

        private void ExecuteSelectCommand2(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Select(HexStringConverter.StringToByteArray(CascadeTag2, GALRENIA.Resources.MaskType.HexString));
            }));
        }

        /// <summary>
        /// Chooses the UID part for the requested level, sends Select, and on success records the
        /// SAK and the cascaded UID in the matching slot and in the layer 4 model.
        /// </summary>
        private void Select(byte[] CascadeTag)
        {
            var receivedData = new ActionService.DesData();
            byte cascadeLevel = CascadeTag[0];
            byte[] UID = null;

            // When the UI selection holds a UID, the cascade parts are first rebuilt from it, so
            // Select targets that card rather than the last anticollision result. Lengths other
            // than 4, 7, 8, 10 or 12 leave the parts as they were.
            ISOData iso_data_item = SelectedISODataItem;
            if ((iso_data_item!=null) && (iso_data_item.UID != null) && (iso_data_item.UID.Count() != 0))
            {
                if (iso_data_item.UID.Count() == 4)
                {
                    if (m_UID_CL0 == null)
                    {
                        m_UID_CL0 = new byte[4];
                    }
                    // A 4-byte UID fills one level, so the higher parts are cleared.
                    m_UID_CL0 = iso_data_item.UID.Clone() as byte[];
                    m_UID_CL1 = null;
                    m_UID_CL2 = null;
                }
                else if (iso_data_item.UID.Count() == 7)
                {
                    // A plain 7-byte UID is split with 0x88 leading the first part: 04 A1 B2 C3 D4
                    // E5 F6 gives 88 04 A1 B2 and C3 D4 E5 F6. Existing part arrays are written in
                    // place, and new ones are made only for null parts.
                    if (m_UID_CL0 == null)
                    {
                        m_UID_CL0 = new byte[4];
                    }
                    if (m_UID_CL1 == null)
                    {
                        m_UID_CL1 = new byte[4];
                    }
                    m_UID_CL0[0] = 0x88;
                    m_UID_CL0[1] = iso_data_item.UID[0];
                    m_UID_CL0[2] = iso_data_item.UID[1];
                    m_UID_CL0[3] = iso_data_item.UID[2];
                    m_UID_CL1[0] = iso_data_item.UID[3];
                    m_UID_CL1[1] = iso_data_item.UID[4];
                    m_UID_CL1[2] = iso_data_item.UID[5];
                    m_UID_CL1[3] = iso_data_item.UID[6];
                    m_UID_CL2 = null;
                }
                else if (iso_data_item.UID.Count() == 8)
                {
                    // An 8-byte UID is taken as already holding its 0x88 marker and is split
                    // unchanged into two 4-byte parts.
                    if (m_UID_CL0 == null)
                    {
                        m_UID_CL0 = new byte[4];
                    }
                    if (m_UID_CL1 == null)
                    {
                        m_UID_CL1 = new byte[4];
                    }
                    m_UID_CL0[0] = iso_data_item.UID[0];
                    m_UID_CL0[1] = iso_data_item.UID[1];
                    m_UID_CL0[2] = iso_data_item.UID[2];
                    m_UID_CL0[3] = iso_data_item.UID[3];
                    m_UID_CL1[0] = iso_data_item.UID[4];
                    m_UID_CL1[1] = iso_data_item.UID[5];
                    m_UID_CL1[2] = iso_data_item.UID[6];
                    m_UID_CL1[3] = iso_data_item.UID[7];
                    m_UID_CL2 = null;
                }
                else if (iso_data_item.UID.Count() == 10)
                {
                    // A plain 10-byte UID becomes three parts, with 0x88 leading the first two:
                    // 0x88 plus bytes 0-2, 0x88 plus bytes 3-5, then bytes 6-9.
                    if (m_UID_CL0 == null)
                    {
                        m_UID_CL0 = new byte[4];
                    }
                    if (m_UID_CL1 == null)
                    {
                        m_UID_CL1 = new byte[4];
                    }
                    if (m_UID_CL2 == null)
                    {
                        m_UID_CL2 = new byte[4];
                    }
                    m_UID_CL0[0] = 0x88;
                    m_UID_CL0[1] = iso_data_item.UID[0];
                    m_UID_CL0[2] = iso_data_item.UID[1];
                    m_UID_CL0[3] = iso_data_item.UID[2];
                    m_UID_CL1[0] = 0x88;
                    m_UID_CL1[1] = iso_data_item.UID[3];
                    m_UID_CL1[2] = iso_data_item.UID[4];
                    m_UID_CL1[3] = iso_data_item.UID[5];
                    m_UID_CL2[0] = iso_data_item.UID[6];
                    m_UID_CL2[1] = iso_data_item.UID[7];
                    m_UID_CL2[2] = iso_data_item.UID[8];
                    m_UID_CL2[3] = iso_data_item.UID[9];
                }
                else if (iso_data_item.UID.Count() == 12)
                {
                    // A 12-byte UID is taken as already cascaded and split unchanged into three
                    // 4-byte parts.
                    if (m_UID_CL0 == null)
                    {
                        m_UID_CL0 = new byte[4];
                    }
                    if (m_UID_CL1 == null)
                    {
                        m_UID_CL1 = new byte[4];
                    }
                    if (m_UID_CL2 == null)
                    {
                        m_UID_CL2 = new byte[4];
                    }
                    m_UID_CL0[0] = iso_data_item.UID[0];
                    m_UID_CL0[1] = iso_data_item.UID[1];
                    m_UID_CL0[2] = iso_data_item.UID[2];
                    m_UID_CL0[3] = iso_data_item.UID[3];
                    m_UID_CL1[0] = iso_data_item.UID[4];
                    m_UID_CL1[1] = iso_data_item.UID[5];
                    m_UID_CL1[2] = iso_data_item.UID[6];
                    m_UID_CL1[3] = iso_data_item.UID[7];
                    m_UID_CL2[0] = iso_data_item.UID[8];
                    m_UID_CL2[1] = iso_data_item.UID[9];
                    m_UID_CL2[2] = iso_data_item.UID[10];
                    m_UID_CL2[3] = iso_data_item.UID[11];
                }
            }

            // Picks the part for the level; if that part is null, or the byte is not one of the
            // six known levels, a single zero byte is sent as the UID.
            if ((cascadeLevel == 0x92) || (cascadeLevel == 0x93))
            {
                if (m_UID_CL0 != null)
                {
                    UID = m_UID_CL0.Clone() as byte[];
                }
                else
                {
                    UID = new byte[1];
                }
            }
            else if ((cascadeLevel == 0x94) || (cascadeLevel == 0x95))
            {
                if (m_UID_CL1 != null)
                {
                    UID = m_UID_CL1.Clone() as byte[];
                }
                else
                {
                    UID = new byte[1];
                }
            }
            else if ((cascadeLevel == 0x97) || (cascadeLevel == 0x98))
            {
                if (m_UID_CL2 != null)
                {
                    UID = m_UID_CL2.Clone() as byte[];
                }
                else
                {
                    UID = new byte[1];
                }
            }
            else
            {
                UID = new byte[1];
            }

            // Select carries only the level and the UID part; no NVB is added here.
            receivedData.ArgumentMap.Add("CascadeLevel", new List<object> { cascadeLevel, typeof(byte) });
            receivedData.ArgumentMap.Add("UID", new List<object> { UID, typeof(byte[]) });

            var responseData = m_provider.ExecuteDESFireCommand("Select", receivedData);
            if ((responseData != null) && (responseData.Status == 0))
            {
                byte[] uid_7_byte = new byte[7];
                byte[] uid_10_byte = new byte[10];
                
                bool bUID_7_Byte = false;
                bool bUID_10_Byte = false;

                // The SAK is unboxed from the first element of its entry, so the reply must hold a
                // boxed byte there.
                m_SAK = (byte)responseData.ArgumentMap["SAK"][0];
                // Joins all three parts again to get the cascaded UID used for the slot lookup.
                ArrayList list = new ArrayList();
                list.Add(m_UID_CL0);
                list.Add(m_UID_CL1);
                list.Add(m_UID_CL2);
                byte[] tmpUID = HelperFunctions.Array.concatBytes(list);

                // An 8-byte join whose first byte is 0x88 yields the plain 7-byte form: 88 04 A1
                // B2 C3 D4 E5 F6 gives 04 A1 B2 C3 D4 E5 F6. The flag is set for any 8-byte join.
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
                    bUID_7_Byte = true;
                }
                else if (tmpUID.Count() == 12)
                {
                    // A 12-byte join drops the 0x88 at bytes 0 and 4 to give the plain 10-byte
                    // form: bytes 1-3, then bytes 5-11.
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
                    bUID_10_Byte = true;
                }

                // The slot is found by the cascaded form first and then by the plain 7- or 10-byte
                // form, so a slot holding the plain UID is found as well.
                ISOData item = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, tmpUID)).FirstOrDefault();
                if (item == null && bUID_7_Byte != false)
                    item = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, uid_7_byte)).FirstOrDefault();
                else if (item == null)
                {
                    if (bUID_10_Byte)
                        item = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, uid_10_byte)).FirstOrDefault();
                }
                if (item != null)
                {
                    // SAK bit tested below; the slot becomes Active only when this bit is clear.
                    byte SAKCascadeBit = 0x04;
                    
                    // The slot's UID is overwritten with the cascaded form, so later lookups that
                    // use the plain bytes no longer match it. The layer 4 model receives its own
                    // copy.
                    item.UID = tmpUID.Clone() as byte[];
                    item.SAK = m_SAK;
                    m_UID = tmpUID.Clone() as byte[];
                    var iso14443__4a_model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                    iso14443__4a_model.CurrentL3UID = (byte[])tmpUID.Clone();

                    // With the 0x04 bit set, the slot keeps its previous state and only its UID
                    // and SAK change.
                    if ((m_SAK & SAKCascadeBit) == 0)
                    {
                        item.State = Status.Active;
                        // If more than one slot now holds this cascaded UID, the last one is reset
                        // to a free slot and the first one remains.
                        var itemData = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, tmpUID)).ToList();
                        if (itemData != null)
                        {
                            if (itemData.Count > 1)
                            {
                                itemData.Last().State = Status.Unknown;
                                itemData.Last().ATQA = null;
                                itemData.Last().SAK = null;
                                itemData.Last().UID = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Execute the Activate Idle Command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteActivateIdleCommand(object arg)
        {
            // Runs synchronously in the handler, unlike the dispatched commands, and sends
            // ActivateIdle with no arguments.
            var receivedData = new ActionService.DesData();
            var responseData = m_provider.ExecuteDESFireCommand("ActivateIdle", receivedData);
            if ((responseData != null) && (responseData.Status == 0))
            {

                // Every Active slot is demoted to Halt before the card that answered is marked.
                IEnumerable<ISOData> data = m_ISODataContainer.Where(iso_data_item => iso_data_item.State.Equals(Status.Active));

                foreach (ISOData dataItem in data)
                {
                    dataItem.State = Status.Halt;
                }


                // A slot already holding the returned UID bytes becomes Active. In that case
                // m_UID, the cascade parts and the layer 4 UID are left unchanged.
                var item = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, responseData.ArgumentMap["UID"][0] as byte[])).FirstOrDefault();

                if (item != null)
                {
                    item.State = Status.Active;
                }
                else
                {
                    // Otherwise the first free slot takes the UID, the SAK and the Active state;
                    // with no free slot nothing is recorded.
                    item = m_ISODataContainer.Where(iso_data_item => iso_data_item.State == Status.Unknown).FirstOrDefault();
                    if (item != null)
                    {
                        item.State = Status.Active;
                        item.UID = (responseData.ArgumentMap["UID"][0] as byte[]).Clone() as byte[];
                        item.SAK = ((byte)responseData.ArgumentMap["SAK"][0]);
                        m_UID = (responseData.ArgumentMap["UID"][0] as byte[]).Clone() as byte[];

                        // The cascade parts are rebuilt from the plain UID for 4, 7 and 10 bytes,
                        // in the same way as Select, so a later per-level Select sends the right
                        // part; other lengths leave the parts unchanged.
                        if (m_UID.Count() == 4)
                        {
                            m_UID_CL0 = m_UID.Clone() as byte[];
                            m_UID_CL1 = null;
                            m_UID_CL2 = null;
                        }
                        else if (m_UID.Count() == 7)
                        {
                            if (m_UID_CL0 == null)
                            {
                                m_UID_CL0 = new byte[4];
                            }
                            if (m_UID_CL1 == null)
                            {
                                m_UID_CL1 = new byte[4];
                            }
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
                            if (m_UID_CL0 == null)
                            {
                                m_UID_CL0 = new byte[4];
                            }
                            if (m_UID_CL1 == null)
                            {
                                m_UID_CL1 = new byte[4];
                            }
                            if (m_UID_CL2 == null)
                            {
                                m_UID_CL2 = new byte[4];
                            }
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

                        // The layer 4 model gets a copy of the plain UID, and the product name is
                        // cleared through the event.
                        var iso14443__4a_model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                        iso14443__4a_model.CurrentL3UID = (byte[])m_UID.Clone();
                        m_eventAggregator.GetEvent<ClearDESProductNameEvent>().Publish(new object());
                    }
                }
            }
        }



        /// <summary>
        /// Execute the Halt Command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteHaltCommand(object arg)
        {
            // Sends Halt and, on a zero status, marks the slot matching m_UID as Halt and clears
            // the layer 4 UID. m_UID and the cascade parts are kept.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var receivedData = new ActionService.DesData();
                var responseData = m_provider.ExecuteDESFireCommand("Halt", receivedData);
                if (responseData != null)
                {
                    if (responseData.Status == 0)
                    {
                        // m_UID holds whatever the last Anticollision, Select, ActivateIdle,
                        // ActivateCard or CanExecuteActivateCardCommand stored. If no slot has
                        // equal bytes, the halt is still sent but nothing is recorded.
                        var item = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID,m_UID)).FirstOrDefault();
                        if (item != null)
                        {
                            item.State = Status.Halt;
                            var iso14443__4a_model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                            iso14443__4a_model.CurrentL3UID = null; 
                        }
                    }
                }
            }));
        }



        /// <summary>
        /// Execute the Wakeup Command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteWakeupCommand(object arg)
        {
            // Sends WakeupA and ignores the reply; no slot state changes, so a woken card still
            // shows Halt until a later Select or activation.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var receivedData = new ActionService.DesData();
                m_provider.ExecuteDESFireCommand("WakeupA", receivedData);
            }));
        }

        /// <summary>
        /// Determine if the specified command can execute
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanExecuteActivateCardCommand(object arg)
        {
            // With no argument the check uses the UI selection, which must exist, be in Halt and
            // hold at least one UID byte.
            if (arg == null)
            {
                if (SelectedISODataItem == null)
                {
                    return false;
                }
                var isoDataItem = SelectedISODataItem;
                if (isoDataItem.State != Status.Halt)
                {
                    return false;
                }
                if (isoDataItem.UID.Length <= 0)
                {
                    return false;
                }
            }
            else
            {
                // With a UID argument the check has side effects: it copies the UID into m_UID
                // and, when a Halt slot holds those bytes, makes that slot the selection that
                // ExecuteActivateCardCommand then uses.
                m_UID = (arg as byte[]).Clone() as byte[];
                ISOData item = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, m_UID) && (iso_data_item.State == Status.Halt)).FirstOrDefault();
                if (item != null)
                {
                    SelectedISODataItem = item;
                }
                else
                {
                    return false;
                }

            }
            return true;

        }

        /// <summary>
        /// Execute the ActivateCard Command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteActivateCardCommand(object arg)
        {
            // Sends ActivateCardL3 with the selected slot's UID in plain form. 8-byte and 12-byte
            // cascaded forms lose their 0x88 markers, and any other length is sent unchanged.
            byte[] UID_7byte = new byte[7];
            byte[] UID_10byte = new byte[10];
            bool b7ByteUID = false;
            bool b10ByteUID = false;

            // Reads the UI selection directly; CanExecuteActivateCardCommand is what checks that a
            // selection exists and is in Halt.
            byte[] UID = SelectedISODataItem.UID;

            // Marker removal matches Select: 88 04 A1 B2 C3 D4 E5 F6 gives 04 A1 B2 C3 D4 E5 F6,
            // and the flag is set for any 8-byte UID.
            if (UID.Count() == 8)
            {
                if (UID[0] == 0x88)
                {
                    UID_7byte[0] = UID[1];
                    UID_7byte[1] = UID[2];
                    UID_7byte[2] = UID[3];
                    UID_7byte[3] = UID[4];
                    UID_7byte[4] = UID[5];
                    UID_7byte[5] = UID[6];
                    UID_7byte[6] = UID[7];
                }
                b7ByteUID = true;
            }
            else if (UID.Count() == 12)
            {
                // For 12 bytes the markers at positions 0 and 4 are dropped, leaving bytes 1-3 and
                // then bytes 5-11.
                if (UID[0] == 0x88)
                {
                    UID_10byte[0] = UID[1];
                    UID_10byte[1] = UID[2];
                    UID_10byte[2] = UID[3];
                }
                if (UID[4] == 0x88)
                {
                    UID_10byte[3] = UID[5];
                    UID_10byte[4] = UID[6];
                    UID_10byte[5] = UID[7];
                    UID_10byte[6] = UID[8];
                    UID_10byte[7] = UID[9];
                    UID_10byte[8] = UID[10];
                    UID_10byte[9] = UID[11];
                }
                b10ByteUID = true;
            }

            var receivedData = new ActionService.DesData();

            if (b7ByteUID)
            {
                receivedData.ArgumentMap.Add("UID", new List<object> { UID_7byte, typeof(byte[]) });
            }
            else if (b10ByteUID)
            {
                receivedData.ArgumentMap.Add("UID", new List<object> { UID_10byte, typeof(byte[]) });
            }
            else
            {
                receivedData.ArgumentMap.Add("UID", new List<object> { UID, typeof(byte[]) });
            }
            // Only a zero status changes slot states; any other status leaves the list as it was.
            var responseData = m_provider.ExecuteDESFireCommand("ActivateCardL3", receivedData);
            if (responseData != null)
            {
                if (responseData.Status == 0)
                {
                    // Every Active slot goes to Halt, then the selected slot becomes Active.
                    var item = m_ISODataContainer.Where(iso_data_item => iso_data_item.State.Equals(Status.Active));

                    foreach (ISOData data in item)
                    {
                        data.State = Status.Halt;
                    }

                    SelectedISODataItem.State = Status.Active;
                    // m_UID and the layer 4 UID receive the slot's UID as stored, which may be the
                    // cascaded form rather than the plain bytes that were sent.
                    m_UID = UID.Clone() as byte[];
                    var iso14443__4a_model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                    iso14443__4a_model.CurrentL3UID = (byte[])UID.Clone();
                }
            }
        }

        /// <summary>
        /// Execute the Exchange command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteExchangeCommand(object arg)
        {
            // Sends raw data with the chosen CRC and bit-count options; the reply is not read and
            // no slot changes.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                {
                    var receivedData = new ActionService.DesData();
                    byte NoOfBits = 0x00;
                    // The bit count is 0 unless incomplete-byte mode is on; then the NoOfBits text
                    // is parsed as hex, so 7 becomes 0x07.
                    if (UseIncompleteBytes == true)
                    {
                        NoOfBits = HexStringConverter.StringToByte(this.NoOfBits, GALRENIA.Resources.MaskType.HexString);
                    }
                    // The SendData hex becomes the payload; the preset all-zero string gives 256
                    // zero bytes.
                    byte[] TxData = HexStringConverter.StringToByteArray(SendData, GALRENIA.Resources.MaskType.HexString);

                    // CRC settings that are null or false are both sent as false.
                    receivedData.ArgumentMap.Add("RXCRC", new List<object> { RX_CRC == true ? true : false, typeof(bool) });
                    receivedData.ArgumentMap.Add("TXCRC", new List<object> { TX_CRC == true ? true : false, typeof(bool) });

                    receivedData.ArgumentMap.Add("NoOfBits", new List<object> { NoOfBits, typeof(byte) });
                    receivedData.ArgumentMap.Add("TxData", new List<object> { TxData, typeof(byte[]) });

                    m_provider.ExecuteDESFireCommand("ExchangeL3", receivedData);
                }
            }));
        }

        /// <summary>
        /// Execute the Clear List command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteClearListCommand(object arg)
        {
            // Only the slots are reset; the cascade parts, m_ATQA, m_UID and the layer 4 model are
            // untouched.
            ClearISODataContainer();
        }

        /// <summary>
        /// When the pool holds any slots, it is cleared and refilled with 14 new Unknown slots; an
        /// empty or null pool is left as it is. Clearing in place keeps the same collection bound
        /// to the UI.
        /// </summary>
        private void ClearISODataContainer()
        {
            if (ISODataContainer != null)
            {
                if (ISODataContainer.Count > 0)
                {
                    ISODataContainer.Clear();
                    for (int i = 0; i < 14; i++)
                    {
                        ISODataContainer.Add(new ISOData());
                    }
                }
            }

        }

        #endregion

        #region ISO Data Member Variables

        /// <summary>
        /// Class to store ISO Response
        /// </summary>
        public class ISOData : INotifyPropertyChanged
        {
            /// <summary>
            /// One card slot. The state defaults to Unknown, so a new instance is free, and SAK
            /// starts null until a Select or ActivateIdle stores one.
            /// </summary>
            private Status m_Status;
            private byte[] m_ATQA;
            private byte[] m_UID;
            private byte? m_SAK = null;

            /// <summary>
            /// Get or Set State of the item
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
                    // Each setter raises PropertyChanged with its own property name so bound list
                    // rows refresh, even when the value is unchanged.
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("State"));
                    }
                }
            }

            /// <summary>
            /// Get or Set ATQA of the item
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
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("ATQA"));
                    }
                }
            }

            /// <summary>
            /// Get or Set UID of the item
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
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("UID"));
                    }
                }
            }

            /// <summary>
            /// Get or Set SAK of the item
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
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("SAK"));
                    }
                }
            }

            #region Notify Change of Properties Implementation

            /// <summary>
            /// Raised by every setter of this slot; with no subscribers the setters skip raising
            /// it.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            #endregion
        }

        #endregion
    }
}
