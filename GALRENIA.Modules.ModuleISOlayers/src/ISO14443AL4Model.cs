/*
 * Backs the ISO 14443-A layer 4 panel: it holds the user's protocol choices (CID, FSDI, DRI, DSI,
 * send data, bit count, CRC flags) and a table of fifteen card entries, one per CID. Each command
 * copies the current choices into an IsoLayersData ArgumentMap and hands it to the provider under
 * a command name such as "GetATS", "PPS", "RATS+PPS", "Deselect" or "ExchangeL4". When the
 * returned Status is 0, the matching table entry is updated. Activation moves CurrentL3UID from
 * the layer 3 model's list into the entry, and deselect hands that UID back. SelectedCID and
 * SelectedISODataItem keep each other in step, and Serialize and Deserialize must process the ten
 * saved values in the same order.
 */
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleISOlayers
{
    public class ISO14443AL4Model : BaseModel, IISO14443AL4Model
    {
        #region "Composite Framework Variables"
        /// <summary>
        /// Used for the RF reset subscription and for publishing ClearDESProductNameEvent after a
        /// full activation.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Resolved from the container under the name "Provider"; it carries out every card command
        /// and also decides whether commands are enabled.
        /// </summary>
        private readonly IProvider m_provider;
        #endregion

        /// <summary>
        /// Kept so the layer 3 model can be resolved by name at the moment a command needs it,
        /// instead of being held as a field.
        /// </summary>
        private readonly IUnityContainer m_container;

        #region "Member Variables"
        /// <summary>
        /// Keys are two-digit hex labels and values are the CID bytes 0 to 14; for example j = 10
        /// gives the pair ("0A", 10). This range matches the CIDs in ISODataContainer, so a CID
        /// lookup in either direction finds a partner.
        /// </summary>
        Dictionary<string, byte> m_CIDContainer;
        /// <summary>
        /// The value byte is sent as "Cid", picks the table entry that a successful command
        /// updates, and is also used directly as an index into ISODataContainer.
        /// </summary>
        KeyValuePair<string, byte> m_SelectedCID;
        /// <summary>
        /// Keys are display labels and values are the byte codes 0 to 8; only the value is sent, as
        /// "Fsdi".
        /// </summary>
        Dictionary<string, byte> m_FSDIContainer;
        KeyValuePair<string, byte> m_SelectedFSDI;
        /// <summary>
        /// DRI and DSI share the same four labels; the byte value is sent to the provider, while
        /// the string key is what gets stored in ISOData.
        /// </summary>
        Dictionary<string, byte> m_DRIContainer;
        KeyValuePair<string, byte> m_SelectedDRI;
        Dictionary<string, byte> m_DSIContainer;
        KeyValuePair<string, byte> m_SelectedDSI;
        /// <summary>
        /// One entry per CID; InitializeISODataContainer places each entry at the index equal to
        /// its CID.
        /// </summary>
        ObservableCollection<ISOData> m_ISODataContainer;
        ISOData m_SelectedISODataItem;
        /// <summary>
        /// Bit counts "1" to "7". They are parsed only when UseIncompleteBytes is true.
        /// </summary>
        List<string> m_BitsCollection;
        string m_SelectedBits;
        /// <summary>
        /// Each element is a hex string that HexStringConverter turns into the TX payload of
        /// ExchangeL4.
        /// </summary>
        ObservableCollection<string> m_SendDataCollection;
        string m_SelectedSendData;
        /// <summary>
        /// Nullable because it is bound to a checkbox; the code compares it with == true, so null
        /// counts as false.
        /// </summary>
        Nullable<bool> m_RX_CRC = true;
        Nullable<bool> m_TX_CRC = true;
        Nullable<bool> m_UseIncompleteBytes = false;
        /// <summary>
        /// Hex text of the last ExchangeL4 response; it is emptied on every RfResetEvent.
        /// </summary>
        string m_RxData = "";
        /// <summary>
        /// UID handed over from layer 3; a successful activation copies it into the selected entry
        /// and then sets it to null.
        /// </summary>
        byte[] m_CurrentL3UID;
        #endregion

        #region "ISO14443 Layer 4 data Structures"

        /// <summary>
        /// enum PICC State
        /// </summary>
        public enum State { Unknown, ActiveL4, Halted };

        /// <summary>
        /// Structure to hold Card data after L3 activation.
        /// </summary>
        public class ISOData : System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// Starts as Unknown, the first enum member, until an activation sets ActiveL4 or a
            /// deselect sets Halted.
            /// </summary>
            State m_state;
            /// <summary>
            /// Like every ISOData property, the setter raises PropertyChanged on each assignment,
            /// even when the value is the same.
            /// </summary>
            public State State
            {
                get { return m_state; }
                set
                {
                    m_state = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("State"));
                }
            }
            /// <summary>
            /// Null until GetATS or RATS+PPS succeeds for this CID; it then holds a clone of the
            /// returned ATS bytes, so later changes to the provider's buffer do not reach it.
            /// </summary>
            byte[] m_ATS;
            public byte[] ATS
            {
                get { return m_ATS; }
                set
                {
                    m_ATS = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ATS"));
                }
            }
            /// <summary>
            /// Null until an activation moves CurrentL3UID in. ExecuteDeselectCommand marks the
            /// entry Halted only when this is non-null.
            /// </summary>
            byte[] m_UID;
            public byte[] UID
            {
                get { return m_UID; }
                set
                {
                    m_UID = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UID"));
                }
            }
            
            /// <summary>
            /// Holds the dictionary label (for example "212k"), not the byte code that was sent to
            /// the card.
            /// </summary>
            string m_DSI;
            public string DSI
            {
                get { return m_DSI; }
                set
                {
                    m_DSI = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DSI"));
                }
            }
            string m_DRI;
            public string DRI
            {
                get { return m_DRI; }
                set
                {
                    m_DRI = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DRI"));
                }
            }
            /// <summary>
            /// Fixed when InitializeISODataContainer builds the entry; commands look entries up by
            /// this value.
            /// </summary>
            byte m_CID;
            public byte CID
            {
                get { return m_CID; }
                set
                {
                    m_CID = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CID"));
                }
            }
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        }
        #endregion

        #region "Public Properties"
        public Dictionary<string, byte> CIDContainer
        {
            get { return m_CIDContainer; }
            set
            {
                m_CIDContainer = value;
                Notify("CIDContainer");
            }
        }

        public KeyValuePair<string, byte> SelectedCID
        {
            get { return m_SelectedCID; }
            set
            {
                // The equality guard ends the round trip with SelectedISODataItem. Choosing "03"
                // selects the entry with CID 3; that setter finds the pair ("03", 3) and assigns
                // SelectedCID again, which returns here because the value is equal.
                if (m_SelectedCID.Equals(value))
                    return;
                m_SelectedCID = value;
                Notify("SelectedCID");
                // If no entry has this CID, the selected item stays as it was.
                ISOData value2 = (from iso_data_item in m_ISODataContainer
                                  where m_SelectedCID.Value.Equals(iso_data_item.CID)
                                  select iso_data_item).FirstOrDefault<ISOData>();
                if (value2 != null)
                {
                    SelectedISODataItem = value2;
                }
            }
        }

        public Dictionary<string, byte> FSDIContainer
        {
            get { return m_FSDIContainer; }
            set
            {
                m_FSDIContainer = value;
                Notify("FSDIContainer");
            }
        }

        /// <summary>
        /// Unlike SelectedCID, this setter has no equality guard, so it notifies on every
        /// assignment.
        /// </summary>
        public KeyValuePair<string, byte> SelectedFSDI
        {
            get { return m_SelectedFSDI; }
            set
            {
                m_SelectedFSDI = value;
                Notify("SelectedFSDI");
            }
        }

        public Dictionary<string, byte> DRIContainer
        {
            get { return m_DRIContainer; }
            set
            {
                m_DRIContainer = value;
                Notify("DRIContainer");
            }
        }

        public KeyValuePair<string, byte> SelectedDRI
        {
            get { return m_SelectedDRI; }
            set
            {
                m_SelectedDRI = value;
                Notify("SelectedDRI");
            }
        }

        public Dictionary<string, byte> DSIContainer
        {
            get { return m_DSIContainer; }
            set
            {
                m_DSIContainer = value;
                Notify("DSIContainer");
            }
        }

        public KeyValuePair<string, byte> SelectedDSI
        {
            get { return m_SelectedDSI; }
            set
            {
                m_SelectedDSI = value;
                Notify("SelectedDSI");
            }
        }

        public ObservableCollection<ISOData> ISODataContainer
        {
            get { return m_ISODataContainer; }
            set
            {
                m_ISODataContainer = value;
                Notify("ISODataContainer");
            }
        }

        public ISOData SelectedISODataItem
        {
            get { return m_SelectedISODataItem; }
            set
            {
                // Reference comparison; assigning the same ISOData object does nothing.
                if (m_SelectedISODataItem == value)
                    return;
                m_SelectedISODataItem = value;
                Notify("SelectedISODataItem");
                if (m_SelectedISODataItem != null)
                {
                    // When no pair matches, FirstOrDefault on KeyValuePair returns the default
                    // pair, whose Key is null; that is what the check below tests.
                    KeyValuePair<string, byte> key = m_CIDContainer.Where(cid_number => cid_number.Value.Equals(m_SelectedISODataItem.CID)).FirstOrDefault();
                    //If data item CID is in CIDContainer
                    if (key.Key != null)
                    {
                        SelectedCID = key;
                    }
                }
            }
        }

        public List<string> BitsCollection
        {
            get { return m_BitsCollection; }
            set
            {
                m_BitsCollection = value;
                Notify("BitsCollection");
            }
        }

        public string SelectedBits
        {
            get { return m_SelectedBits; }
            set
            {
                m_SelectedBits = value;
                Notify("SelectedBits");
            }
        }

        public ObservableCollection<String> SendDataCollection
        {
            get { return m_SendDataCollection; }
            set
            {
                m_SendDataCollection = value;
                Notify("SendDataCollection");
            }
        }

        public string SelectedSendData
        {
            get { return m_SelectedSendData; }
            set
            {
                m_SelectedSendData = value;
                Notify("SelectedSendData");
            }
        }

        public Nullable<bool> RX_CRC
        {
            get { return m_RX_CRC; }
            set
            {
                m_RX_CRC = value;
                Notify("RX_CRC");
            }
        }

        public Nullable<bool> TX_CRC
        {
            get { return m_TX_CRC; }
            set
            {
                m_TX_CRC = value;
                Notify("TX_CRC");
            }
        }

        public Nullable<bool> UseIncompleteBytes
        {
            get { return m_UseIncompleteBytes; }
            set
            {
                m_UseIncompleteBytes = value;
                Notify("UseIncompleteBytes");
            }
        }

        /// <summary>
        /// Read by the GetATS and RATS+PPS paths, which clone it into the selected entry and then
        /// clear it.
        /// </summary>
        public byte[] CurrentL3UID
        {
            get { return m_CurrentL3UID; }
            set
            {
                m_CurrentL3UID = value;
                Notify("CurrentL3UID");
            }
        }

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
        #endregion

      
        /// <summary>
        /// Returns false when either array is null, so two nulls do not count as equal. Otherwise
        /// it compares the lengths and then every byte in order.
        /// </summary>
        Func<byte[], byte[], bool> EqualBytes = (b1, b2) =>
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

        /// <summary>
        /// The event payload is ignored; any RF reset clears the displayed response.
        /// </summary>
        private void ReSetRXBuffer(object obj)
        {
            RxData = string.Empty;
        }

        /// <summary>
        /// The steps run in order because InitializeISODataContainer reads m_SelectedDRI and
        /// m_SelectedDSI. Both must therefore be set before it is called.
        /// </summary>
        public ISO14443AL4Model(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ISO14443A Layer 4", container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("Provider");
            m_eventAggregator = eventAggregator;

            m_CIDContainer = new Dictionary<string, byte>();
            // The counter is a byte and the bound is inclusive, so this adds fifteen entries, "00"
            // through "0E".
            for (byte j = 0; j <= 14; j++)
                m_CIDContainer.Add(string.Format("{0:X2}", j), j);
            // CID selection starts at the first pair the dictionary enumerates.
            m_SelectedCID = m_CIDContainer.First();

            m_FSDIContainer = new Dictionary<string, byte> { { "16", 0 }, { "24", 1 }, { "32", 2 }, { "40", 3 }, { "48", 4 }, { "64", 5 }, { "96", 6 }, { "128", 7 }, { "256", 8 } };
            // FSDI starts at the last pair the dictionary enumerates, not the first.
            m_SelectedFSDI = m_FSDIContainer.Last();

            m_DRIContainer = new Dictionary<string, byte> { { "106k", 0 }, { "212k", 1 }, { "424k", 2 }, { "848k", 3 } };
            m_SelectedDRI = m_DRIContainer.First();

            m_DSIContainer = new Dictionary<string, byte> { { "106k", 0 }, { "212k", 1 }, { "424k", 2 }, { "848k", 3 } };
            m_SelectedDSI = m_DSIContainer.First();

            InitializeISODataContainer();

            m_BitsCollection = new List<string> { "1", "2", "3", "4", "5", "6", "7" };
            m_SelectedBits = m_BitsCollection.First();

            // Each of the 256 passes appends two hex characters, so each string ends up 512
            // characters long and encodes 256 bytes.
            string Data255ZeroBytes = "";
            string Data255FFBytes = "";
            //Populate 256 byte collection elements with 'FF' & '00'
            for (int j = 0; j < 256; j++)
            {
                Data255ZeroBytes = Data255ZeroBytes + "00";
                Data255FFBytes = Data255FFBytes + "FF";
            }
            m_SendDataCollection = new ObservableCollection<string>() {"00",Data255ZeroBytes,Data255FFBytes};
            m_SelectedSendData = m_SendDataCollection.First();

            ISODataContainer.CollectionChanged += delegate(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
            };

            // The third argument makes Prism keep a strong reference to this handler.
            // ThreadOption.UIThread delivers the reset on the UI thread, where RxData is bound.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ReSetRXBuffer, ThreadOption.UIThread, true);
        }

        #region "Command Properties"
        RelayCommand m_GetATSCommand;
        /// <summary>
        /// Every command is created on first read and then reused. All of them share
        /// CanExecuteCommand, so they are enabled or disabled together.
        /// </summary>
        public ICommand GetATSCommand
        {
            get
            {
                if (null == m_GetATSCommand)
                    m_GetATSCommand = new RelayCommand(ExecuteGetATSCommand, CanExecuteCommand);
                return m_GetATSCommand;
            }
        }


        RelayCommand m_ActivateCardCommand;
        public ICommand PPSCommand
        {
            get
            {
                if (null == m_PPSCommand)
                    m_PPSCommand = new RelayCommand(ExecutePPSCommand, CanExecuteCommand);
                return m_PPSCommand;
            }
        }
        RelayCommand m_PPSCommand;
        public ICommand ActivateCardCommand
        {
            get
            {
                if (null == m_ActivateCardCommand)
                    m_ActivateCardCommand = new RelayCommand(ExecuteActivateCardCommand, CanExecuteCommand);
                return m_ActivateCardCommand;
            }
        }

        RelayCommand m_DeselectCommand;
        public ICommand DeselectCommand
        {
            get
            {
                if (null == m_DeselectCommand)
                    m_DeselectCommand = new RelayCommand(ExecuteDeselectCommand, CanExecuteCommand);
                return m_DeselectCommand;
            }
        }

        RelayCommand m_ExchangeCommand;
        public ICommand ExchangeCommand
        {
            get
            {
                if (null == m_ExchangeCommand)
                    m_ExchangeCommand = new RelayCommand(ExecuteExchangeCommand, CanExecuteCommand);
                return m_ExchangeCommand;
            }
        } 
        
        RelayCommand m_ActivateIdleGetATSCommand;
        /// <summary>
        /// Chains the layer 3 idle activation with GetATS.
        /// </summary>
        public ICommand ActivateIdleGetATSCommand
        {
            get
            {
                if (null == m_ActivateIdleGetATSCommand)
                    m_ActivateIdleGetATSCommand = new RelayCommand(ExecuteActivateIdleGetATSCommand, CanExecuteCommand);
                return m_ActivateIdleGetATSCommand;
            }
        }

          RelayCommand m_ActivateWakeupGetATSCommand;
        /// <summary>
        /// Chains the layer 3 card activation with GetATS.
        /// </summary>
        public ICommand ActivateWakeupGetATSCommand
        {
            get
            {
                if (null == m_ActivateWakeupGetATSCommand)
                    m_ActivateWakeupGetATSCommand = new RelayCommand(ExecuteActivateWakeupGetATSCommand, CanExecuteCommand);
                return m_ActivateWakeupGetATSCommand;
            }
        }
        #endregion

        #region"Serialization"
        /// <summary>
        /// Only the selections, the send-data list and the three flags are written. The containers
        /// and the card table are rebuilt by the constructor, so they are not saved.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedCID);
                formatter.Serialize(stream, SelectedFSDI);
                formatter.Serialize(stream, SelectedDRI);
                formatter.Serialize(stream, SelectedDSI);
                formatter.Serialize(stream, SelectedBits);
                formatter.Serialize(stream, SendDataCollection);
                formatter.Serialize(stream, SelectedSendData);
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
        /// Values are read back in exactly the order Serialize wrote them; any change to one method
        /// must be made to the other. Assigning through the properties raises notifications, and
        /// SelectedCID also moves SelectedISODataItem.
        /// </summary>
        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                SelectedCID = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedFSDI = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedDRI = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedDSI = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedBits = (string)formatter.Deserialize(stream);
                SendDataCollection = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedSendData = (string)formatter.Deserialize(stream);
                RX_CRC = (Nullable<bool>)formatter.Deserialize(stream);
                TX_CRC = (Nullable<bool>)formatter.Deserialize(stream);
                UseIncompleteBytes = (Nullable<bool>)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        public override void Execute()
        {
        }

        /// <summary>
        /// Replacing the collection through the property raises a change notification. Each new
        /// entry gets the current DRI and DSI labels, a null ATS and UID, and State Unknown. Entry
        /// i has CID i, which is what lets the commands index by SelectedCID.Value.
        /// </summary>
        void InitializeISODataContainer()
        {
            ISODataContainer = new ObservableCollection<ISOData>
                {
                    new ISOData { CID = 0, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 1, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 2, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 3, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 4, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 5, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 6, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 7, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 8, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 9, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 10, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 11, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 12, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 13, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null },
                    new ISOData { CID = 14, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                };
        }

        /// <summary>
        /// Resets the existing entries in place, so the objects and their CIDs survive. Unlike
        /// InitializeISODataContainer, it takes DRI and DSI from the first pair of each container,
        /// not from the current selections.
        /// </summary>
        public void ClearISODataContainer()
        {

            for (int i = 0; i < m_ISODataContainer.Count; i++)
            {
                m_ISODataContainer[i].State = State.Unknown;
                m_ISODataContainer[i].ATS = null;
                m_ISODataContainer[i].DRI = m_DRIContainer.First().Key;
                m_ISODataContainer[i].DSI = m_DSIContainer.First().Key;
                m_ISODataContainer[i].UID = null;
            }
        }

        /// <summary>
        /// When a PC/SC reader name other than "Not Used" is selected, commands also need pcscMode
        /// to be ExecuteISOCommand. Otherwise the provider's check alone decides.
        /// </summary>
        bool CanExecuteCommand(object arg)
        {
            if (CommObjects.Instance.m_SelectedPCSCReader != "Not Used")
            {
                m_container.Resolve<PCSCModel>();
                return (m_provider.CanExecuteISOlayersCommand() && CommObjects.Instance.pcscMode == PCSC_MODE.ExecuteISOCommand);
            }
            else
                return (m_provider.CanExecuteISOlayersCommand());
        }

        #region "Command Actions"
        /// <summary>
        /// Unlike the other commands, the exchange runs synchronously on the calling thread. This
        /// lets ExecuteActivateIdleGetATSCommand run layer 3 activation and GetATS back to back.
        /// The reply's ATS is cloned into the entry whose CID matches the selection, and that
        /// entry's DRI and DSI are set to the current selections.
        /// </summary>
        void ExecuteGetATSCommand(object arg)
        {
            IsoLayersData ISO14443L4_ = new IsoLayersData();

            byte fsdi = SelectedFSDI.Value;
            byte cid = SelectedCID.Value;

            ISO14443L4_.ArgumentMap.Add("Fsdi", new List<object>() { fsdi, typeof(byte) });
            ISO14443L4_.ArgumentMap.Add("Cid", new List<object>() { cid, typeof(byte) });
            IsoLayersData RetDataObj = m_provider.ExecuteISOlayersCommand("GetATS", ISO14443L4_);

            if ((RetDataObj != null) && (RetDataObj.Status == 0))
            {
                if (RetDataObj.Status == 0)
                {
                    ISOData IsoDataItem = ISODataContainer.Where(iso_data_item => iso_data_item.CID.Equals(SelectedCID.Value)).FirstOrDefault();
                    if (IsoDataItem != null)
                    {
                        IsoDataItem.DRI = SelectedDRI.Key;
                        IsoDataItem.DSI = SelectedDSI.Key;
                        IsoDataItem.ATS = (byte[])((byte[])RetDataObj.ArgumentMap["Ats"][0]).Clone();
                    }
                    // Invoke blocks until the dispatcher is idle and then queues the state update
                    // at Normal priority. The entry is therefore marked active only after the work
                    // already waiting on the dispatcher has been processed.
                    Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new DispatcherOperationCallback(delegate(object param)
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                        {
                            ISODataContainer[SelectedCID.Value].State = State.ActiveL4;
                            // Without a handed-over UID the entry is still marked ActiveL4, but
                            // its UID keeps its previous value.
                            if (CurrentL3UID == null)
                                return;
                            // The UID is cloned before RemoveUIDFromList is given the same array
                            // and CurrentL3UID is set to null. This way the entry keeps its own
                            // copy.
                            ISODataContainer[SelectedCID.Value].UID = CurrentL3UID.Clone() as byte[];
                            ISO14443AL3Model L3Controller = m_container.Resolve<ISO14443AL3Model>("ISO14443A Layer 3");
                            L3Controller.RemoveUIDFromList(CurrentL3UID);
                            CurrentL3UID = null;
                        });
                        return null;
                    }), this);
                }
            }
        }

        /// <summary>
        /// The whole exchange is queued on the dispatcher. Only "Dri" and "Dsi" are sent; the CID
        /// serves only to find the entry, and only that entry's DRI and DSI labels change on
        /// success.
        /// </summary>
        void ExecutePPSCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                    IsoLayersData ISO14443L4_ = new IsoLayersData();
                    byte cid = SelectedCID.Value;
                    byte dri = SelectedDRI.Value;
                    byte dsi = SelectedDSI.Value;

                    ISO14443L4_.ArgumentMap.Add("Dri", new List<object>() { dri, typeof(byte) });
                    ISO14443L4_.ArgumentMap.Add("Dsi", new List<object>() { dsi, typeof(byte) });
                    IsoLayersData RetDataObj = m_provider.ExecuteISOlayersCommand("PPS", ISO14443L4_);

                    if ((RetDataObj != null) && (RetDataObj.Status == 0))
                    {
                        ISOData IsoDataItem = (from iso_data_item in ISODataContainer where iso_data_item.CID.Equals(cid) select iso_data_item).FirstOrDefault<ISOData>();
                        if (IsoDataItem != null)
                        {
                            IsoDataItem.DRI = SelectedDRI.Key;
                            IsoDataItem.DSI = SelectedDSI.Key;
                        }
                    }

            });
        }

        /// <summary>
        /// Sends all four parameters under "RATS+PPS". On success it stores the ATS and marks the
        /// entry ActiveL4 in the same dispatcher callback, rather than deferring the state change
        /// as GetATS does.
        /// </summary>
        void ExecuteActivateCardCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                IsoLayersData ISO14443L4_ = new IsoLayersData();
                byte fsdi = SelectedFSDI.Value;
                byte cid = SelectedCID.Value;
                byte dri = SelectedDRI.Value;
                byte dsi = SelectedDSI.Value;

                ISO14443L4_.ArgumentMap.Add("Fsdi", new List<object>() { fsdi, typeof(byte) });
                ISO14443L4_.ArgumentMap.Add("Cid", new List<object>() { cid, typeof(byte) });
                ISO14443L4_.ArgumentMap.Add("Dri", new List<object>() { dri, typeof(byte) });
                ISO14443L4_.ArgumentMap.Add("Dsi", new List<object>() { dsi, typeof(byte) });
                IsoLayersData RetDataObj = m_provider.ExecuteISOlayersCommand("RATS+PPS", ISO14443L4_);

                if ((RetDataObj != null) && (RetDataObj.Status == 0))
                {
                    ISOData IsoDataItem = (from iso_data_item in ISODataContainer where iso_data_item.CID.Equals(cid) select iso_data_item).FirstOrDefault<ISOData>();
                    if (IsoDataItem != null)
                    {
                        IsoDataItem.DRI = SelectedDRI.Key;
                        IsoDataItem.DSI = SelectedDSI.Key;
                        IsoDataItem.ATS = (byte[])((byte[])RetDataObj.ArgumentMap["Ats"][0]).Clone();

                    }

                    ISODataContainer[SelectedCID.Value].State = State.ActiveL4;
                    // This early return also skips the ClearDESProductNameEvent below, so the
                    // event is published only when a layer 3 UID was handed over.
                    if (CurrentL3UID == null)
                        return;
                    ISODataContainer[SelectedCID.Value].UID = CurrentL3UID.Clone() as byte[];
                    ISO14443AL3Model L3_Controller = m_container.Resolve<ISO14443AL3Model>("ISO14443A Layer 3");
                    L3_Controller.RemoveUIDFromList(CurrentL3UID);
                    CurrentL3UID = null;

                    m_eventAggregator.GetEvent<ClearDESProductNameEvent>().Publish(new object());
                }
            });
        }

        /// <summary>
        /// After a successful "Deselect", the selected entry's UID goes back into the layer 3
        /// model's list through SetUIDInList, whatever its value. The entry becomes Halted only if
        /// it had a UID; otherwise its state is left unchanged.
        /// </summary>
        void ExecuteDeselectCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                IsoLayersData ISO14443L4_ = new IsoLayersData();
                byte cid = SelectedCID.Value;

                ISO14443L4_.ArgumentMap.Add("Cid", new List<object>() { cid, typeof(byte) });
                IsoLayersData RetDataObj = m_provider.ExecuteISOlayersCommand("Deselect", ISO14443L4_);

                if ((RetDataObj != null) && (RetDataObj.Status == 0))
                {
                    ISOData IsoDataItem = (from iso_data_item in ISODataContainer where iso_data_item.CID.Equals(cid) select iso_data_item).FirstOrDefault<ISOData>();
                    if (IsoDataItem != null)
                    {
                        ISO14443AL3Model L3Controller = m_container.Resolve<ISO14443AL3Model>("ISO14443A Layer 3");
                        L3Controller.SetUIDInList(ISODataContainer[SelectedCID.Value].UID);
                        if (IsoDataItem.UID != null)
                            IsoDataItem.State = State.Halted;
                    }
                }
            });
        }

        /// <summary>
        /// Builds the ExchangeL4 request from the selected CID, the two CRC flags (null counts as
        /// false), a bit count and the parsed send data.
        /// </summary>
        void ExecuteExchangeCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                IsoLayersData ISO14443L4_ = new IsoLayersData();

                // The bit count stays 0 unless UseIncompleteBytes is true; only then is
                // SelectedBits parsed.
                byte NoOfBits = 0;
                if (UseIncompleteBytes == true)
                    NoOfBits = HexStringConverter.StringToByte(SelectedBits, MaskType.HLSB);

                byte cid = SelectedCID.Value;
                byte[] TxData = HexStringConverter.StringToByteArray(SelectedSendData, MaskType.HLSB);

                ISO14443L4_.ArgumentMap.Add("Cid", new List<object>() { cid, typeof(byte) });
                ISO14443L4_.ArgumentMap.Add("RXCRC", new List<object>() { (RX_CRC == true), typeof(bool) });
                ISO14443L4_.ArgumentMap.Add("TXCRC", new List<object>() { (TX_CRC == true), typeof(bool) });
                ISO14443L4_.ArgumentMap.Add("NoOfBits", new List<object>() { NoOfBits, typeof(byte) });
                ISO14443L4_.ArgumentMap.Add("TxData", new List<object>() { TxData, typeof(byte[]) });

                IsoLayersData RetDataObj = m_provider.ExecuteISOlayersCommand("ExchangeL4", ISO14443L4_);

                // RxData is replaced only for a successful reply that carries data, so on failure
                // the previous response stays on screen.
                if ((RetDataObj != null) && (RetDataObj.Status == 0) && (RetDataObj.ArgumentMap["RxData"][0] != null))
                {
                    // The reply bytes are cloned before being converted to hex text for display.
                    byte[] RxBytes = (byte[])((byte[])RetDataObj.ArgumentMap["RxData"][0]).Clone();
                    RxData = HexStringConverter.ByteArrayToString(RxBytes, MaskType.HLSB);
                }
            });
        }


        /// <summary>
        /// The two steps are checked separately, so GetATS is still attempted when the layer 3
        /// activation could not execute. Because GetATS is synchronous, it runs straight after the
        /// activation call.
        /// </summary>
        void ExecuteActivateIdleGetATSCommand(object arg)
        {
            ISO14443AL3Model L3Controller = m_container.Resolve<ISO14443AL3Model>("ISO14443A Layer 3");
            if (L3Controller.ActivateIdleCommand.CanExecute(null))
                L3Controller.ActivateIdleCommand.Execute(null);

            if (GetATSCommand.CanExecute(null))
                GetATSCommand.Execute(null);
        }

        /// <summary>
        /// Layer 3 is asked whether it can activate using the UID stored in the selected CID's
        /// entry; GetATS then follows under the same separate check.
        /// </summary>
        void ExecuteActivateWakeupGetATSCommand(object arg)
        {
            ISO14443AL3Model L3Controller = m_container.Resolve<ISO14443AL3Model>("ISO14443A Layer 3");
            if (L3Controller.ActivateCardCommand.CanExecute(ISODataContainer[SelectedCID.Value].UID))
                L3Controller.ActivateCardCommand.Execute(null);

            if (GetATSCommand.CanExecute(null))
                GetATSCommand.Execute(null);
        }

        RelayCommand m_ClearListCommand;
        public ICommand ClearListCommand
        {
            get
            {
                if (null == m_ClearListCommand)
                    m_ClearListCommand = new RelayCommand(ExecuteClearListCommand, CanExecuteCommand);
                return m_ClearListCommand;
            }
        }

        /// <summary>
        /// Rebuilds the table with fresh entries, using the current DRI and DSI selections, only
        /// when it already exists and is not empty. ClearISODataContainer is the method that resets
        /// entries in place.
        /// </summary>
        void ExecuteClearListCommand(object arg)
        {
            if ((ISODataContainer != null) && (ISODataContainer.Count > 0))
                InitializeISODataContainer();
        }
        #endregion

    }
}
