/*
 * Runs ISO/IEC 14443A layer 3 card commands through the resolved Ntagi2c provider: request,
 * anticollision, select, halt, wake-up, activation, raw exchange and RF reset. It shows their
 * results in a fixed list of ISOData rows bound to the view. Most handlers queue their work on the
 * Dispatcher and pass the provider an ArgumentMap of named values. On Status 0 they update list
 * rows, the per-level UID fields and the shared CommObjectsISO UID record. The fields m_ATQA,
 * m_UID_CL0 to m_UID_CL2 and m_UID carry state between commands, so a Request comes before
 * Anticollision, and anticollision or a selected row fills the level parts before Select. Select
 * and the activation commands can hand the UID to the layer 4 model from the container, while RF
 * reset and a matched Halt clear it there.
 */
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Resources;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Each command property builds its RelayCommand once, on first read. All of them except
    /// ActivateCardCommand share CanExecuteCommand, which asks the provider whether Ntagi2c
    /// commands can run at all.
    /// </summary>
    public class ISO14443AL3Model : BaseModel, IISO14443AL3Model
    {
        #region Private Data Members
        /// <summary>
        /// Reader access point resolved under the name Ntagi2cProvider. Every card command goes
        /// through its ExecuteNtagi2cCommand, and a Status of 0 is read as success.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Selectable cascade tag codes. The code treats 92/93 as level one, 94/95 as level two and
        /// 97/98 as level three when it stores or picks UID parts.
        /// </summary>
        private ObservableCollection<string> m_cascadeTagCollection;
        private string m_cascadeTag0;
        private string m_cascadeTag1;
        private string m_cascadeTag2;
        private ObservableCollection<string> m_bitsCollection;
        private string m_noOfBits;
        private ObservableCollection<string> m_sendDataCollection;
        private string m_sendData;
        /// <summary>
        /// A fixed pool of rows rather than a growing list. A row in State Unknown counts as free
        /// and can be claimed by Request, ActivateIdle or SetUIDInList.
        /// </summary>
        private ObservableCollection<ISOData> m_ISODataContainer;
        private ISOData m_SelectedISODataItem;
        private bool? m_RX_CRC;
        private bool? m_TX_CRC;
        private bool? m_UseIncompleteBytes;
        /// <summary>
        /// ATQA from the last successful Request. Anticollision finds the row to update by
        /// comparing against it, so while it is null it matches no row.
        /// </summary>
        private byte[] m_ATQA;
        /// <summary>
        /// Four-byte UID parts for cascade levels one to three. They are filled by Anticollision,
        /// by Select from the selected row, or by ActivateIdle, and Select joins them again after
        /// the reader answers.
        /// </summary>
        private byte[] m_UID_CL0;
        private byte[] m_UID_CL1;
        private byte[] m_UID_CL2;
        /// <summary>
        /// UID of the current card in list form, with a leading 0x88 cascade tag removed. Halt
        /// finds its row with this value, and UpdateUidDetails publishes it according to its
        /// length.
        /// </summary>
        private byte[] m_UID;
        /// <summary>
        /// SAK from the last successful Select. Its bit 0x04 decides whether the matched row
        /// becomes Active.
        /// </summary>
        private byte m_SAK;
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
        #endregion

        #region Constructor
        public ISO14443AL3Model(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ISO14443A Layer 3", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Resolved once here, so the named provider registration must exist before this model
            // is built.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
            m_cascadeTagCollection = new ObservableCollection<string>()
            {
                "92","93","94","95","97","98"
            };
            // The defaults pick 93 for level one, 95 for level two and 97 for level three from the
            // list above.
            m_cascadeTag0 = m_cascadeTagCollection[1];
            m_cascadeTag1 = m_cascadeTagCollection[3];
            m_cascadeTag2 = m_cascadeTagCollection[4];
            m_bitsCollection = new ObservableCollection<string>()
            {
                "1","2","3","4","5","6","7"
            };
            // Defaults to 1; this value only matters when incomplete-byte mode is on.
            m_noOfBits = m_bitsCollection.First();
            string sendData = "";
            string pattern = "";
            // Builds two 256-byte payloads as hex text of 512 characters each, one all 00 bytes
            // and one all FF bytes. They are offered for Exchange next to a single 00 byte.
            for (int i = 0; i < 256; i++)
            {
                sendData += "00";
                pattern += "FF";
            }
            m_sendDataCollection = new ObservableCollection<string>()
            {
                "00",sendData,pattern
            };
            // Exchange starts with the single 00 byte as its payload.
            m_sendData = m_sendDataCollection.First();
            m_ISODataContainer = new ObservableCollection<ISOData>();
            // Pre-fills fifteen empty rows in State Unknown. Nothing here adds rows later, so list
            // updates can only claim rows that are still free.
            for (int i = 0; i < 15; i++)
            {
                m_ISODataContainer.Add(new ISOData());
            }
            // Both CRC flags start on and incomplete-byte mode starts off, so Exchange sends whole
            // bytes with CRC by default.
            m_RX_CRC = true;
            m_TX_CRC = true;
            m_UseIncompleteBytes = false;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Claims the first free row, marks it Halt and gives it a copy of the UID, so later
        /// lookups by UID can find it. If every row is taken, nothing is recorded. A null UID still
        /// turns a free row to Halt, with no UID.
        /// </summary>
        internal void SetUIDInList(byte[] uid)
        {
            ISOData iso_data_listitem = m_ISODataContainer.Where(iso_data_item => iso_data_item.State.Equals(Status.Unknown)).FirstOrDefault();
            if (iso_data_listitem != null)
            {
                iso_data_listitem.State = Status.Halt;
                if (uid != null)
                {
                    iso_data_listitem.UID = uid.Clone() as byte[];
                }
            }
        }
        /// <summary>
        /// Resets the row whose UID equals the given one back to an empty Unknown slot. EqualBytes
        /// never matches null, so a null argument touches no row and an empty row is never matched.
        /// </summary>
        internal void RemoveUIDFromList(byte[] uid)
        {
            ISOData iso_data_listitem = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, uid)).FirstOrDefault();
            if (iso_data_listitem != null)
            {
                iso_data_listitem.ATQA = null;
                iso_data_listitem.SAK = null;
                iso_data_listitem.State = Status.Unknown;
                iso_data_listitem.UID = null;
            }
        }
        #endregion

        #region Public Data Members

        #region Public Data Memebrs - Collections
        /// <summary>
        /// These properties call Notify with their own name so bound controls refresh. The setters
        /// do no checking, so text outside the offered lists reaches the hex parsing later exactly
        /// as typed.
        /// </summary>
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

        /// <summary>
        /// Cascade tag strings are parsed as hex when a command runs and only their first byte is
        /// used, so 93 becomes 0x93.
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

        /// <summary>
        /// Read only by Exchange when UseIncompleteBytes is true. It is parsed as hex, so 7 gives
        /// 0x07.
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

        /// <summary>
        /// Exchange payload as hex text. It can be one of SendDataCollection or any hex string
        /// entered.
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

        /// <summary>
        /// The row the user picked. Select builds the cascade-level parts from it and ActivateCard
        /// sends its UID. CanExecuteActivateCardCommand can also set it.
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

        /// <summary>
        /// Nullable to suit three-state check boxes. Exchange sends null the same as false.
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
        /// Created on first read and kept, so every binding gets the same command instance.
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

        /// <summary>
        /// Uses its own predicate, which checks the selected row and can change the selection; see
        /// CanExecuteActivateCardCommand.
        /// </summary>
        public ICommand ActivateCardCommand
        {
            get
            {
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
        /// Writes nine settings in a fixed order, and Deserialize reads them back in exactly this
        /// order. Any added or moved value must change in both places. List rows, the cascade tag
        /// and bit lists and all UID state are not saved.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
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
                formatter.Serialize(stream, UseIncompleteBytes);
            }
            catch (Exception)
            {
                // Rethrows as is, so the caller sees the original exception.
                throw;
            }
        }

        /// <summary>
        /// Each read must match the type written at the same position, or the cast throws and the
        /// exception passes to the caller. Going through the property setters raises a change
        /// notification for every restored value. The saved SendDataCollection replaces the default
        /// list built in the constructor.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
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

        /// <summary>
        /// Nothing runs here; card actions happen only through the commands.
        /// </summary>
        public override void Execute()
        {
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Gates every command except ActivateCard on whether the provider can run commands now.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }
        /// <summary>
        /// Compares arrays byte by byte, and null on either side counts as no match, so two nulls
        /// are unequal. Lookups by UID or ATQA therefore never pick an empty row. Example: {04,A1}
        /// and {04,A1} are equal, while {04} and {04,A1} fail on length.
        /// </summary>
        Func<byte[], byte[], bool> EqualBytes = (b1, b2) =>
        {
            if (b1 == null || b2 == null) return false;
            else if (b1.Length != b2.Length) return false;
            else
            {
                for (int i = 0; i < b1.Length; i++)
                {
                    if (b1[i] != b2[i]) return false;
                }

                return true;
            }
        };
        /// <summary>
        /// Resets the RF field through the MICORE model, then wipes every record of cards seen so
        /// far.
        /// </summary>
        private void ExecuteRFResetCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    IMICOREModel micoreModel = m_container.Resolve<IMICOREModel>();
                    // If the MICORE reset cannot run, none of the clearing below happens and the
                    // list keeps its rows.
                    if (micoreModel.Cmd_RfResetCommand.CanExecute(null))
                    {
                        micoreModel.Cmd_RfResetCommand.Execute(null);

                        //clear desfire product name in header
                        m_eventAggregator.GetEvent<ClearDESProductNameEvent>().Publish(new object());

                        // Clears rows here and in the layer 4 model, then the shared UID fields,
                        // before RfResetEvent tells listeners the reset is done.
                        ClearISODataContainer();

                        // Fetched from the container by name each time rather than held in a
                        // field.
                        ISO14443AL4Model al4model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                        al4model.CurrentL3UID = null;
                        al4model.ClearISODataContainer();

                        CommObjectsISO.Instance.m_uidFourByte = null;
                        CommObjectsISO.Instance.m_uidSevenByte = null;
                        CommObjectsISO.Instance.m_uidTenByte = null;

                        m_eventAggregator.GetEvent<RfResetEvent>().Publish(new object());
                    }
                }));
        }
        /// <summary>
        /// Sends a Request and records the answering card's ATQA in a row. On success and on
        /// failure alike, it leaves the shared UID record undefined and publishes RequestAEvent.
        /// </summary>
        private void ExecuteRequestACommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.Ntagi2cData receivedData = m_provider.ExecuteNtagi2cCommand("Request");
                if (receivedData != null && receivedData.Status == 0)
                {
                    // Kept for Anticollision, which uses it to find the row this Request filled.
                    m_ATQA = (byte[])receivedData.ArgumentMap["ATQA"][0];

                    // Active cards are shown as halted, because a new Request starts a fresh
                    // selection.
                    var ISODataContainerInActive = m_ISODataContainer.Where(iso_data_item => iso_data_item.State.Equals(Status.Active));
                    foreach (var iso_data_listitem in ISODataContainerInActive)
                    {
                        iso_data_listitem.State = Status.Halt;
                    }

                    // Reuses a row that already holds the same ATQA, or else takes the first free
                    // row. A second card with the same ATQA therefore lands on the first card's
                    // row. With no free row, the ATQA is not recorded.
                    ISOData iso_data_listitem_2 = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.ATQA, (byte[])receivedData.ArgumentMap["ATQA"][0])).FirstOrDefault();
                    if (iso_data_listitem_2 != null)
                    {
                        iso_data_listitem_2.ATQA = (byte[])(receivedData.ArgumentMap["ATQA"][0] as byte[]).Clone();
                    }
                    else
                    {
                        ISOData iso_data_listitem_3 = m_ISODataContainer.Where(item => item.State.Equals(Status.Unknown)).FirstOrDefault();
                        if (iso_data_listitem_3 != null)
                        {
                            // The claimed row keeps State Unknown, so SetUIDInList or ActivateIdle
                            // can still treat it as free.
                            iso_data_listitem_3.ATQA = (byte[])(receivedData.ArgumentMap["ATQA"][0] as byte[]).Clone();
                        }
                    }
                    CommObjectsISO.Instance.uid_size = UID_SIZE.undefined;
                    CommObjectsISO.Instance.m_uidFourByte = null;
                    CommObjectsISO.Instance.m_uidSevenByte = null;
                    CommObjectsISO.Instance.m_uidTenByte = null;
                }
                else
                {
                    CommObjectsISO.Instance.uid_size = UID_SIZE.undefined;
                    CommObjectsISO.Instance.m_uidFourByte = null;
                    CommObjectsISO.Instance.m_uidSevenByte = null;
                    CommObjectsISO.Instance.m_uidTenByte = null;
                }

                m_eventAggregator.GetEvent<RequestAEvent>().Publish(new object());
            }));
        }

        /// <summary>
        /// The three anticollision commands differ only in which cascade tag setting they pass, and
        /// the three select commands below work the same way.
        /// </summary>
        private void ExecuteAnticollisionCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Anticollision(CascadeTag0.StringToByteArray(MaskType.Hex));
            }));
        }
        private void ExecuteAnticollisionCommand1(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Anticollision(CascadeTag1.StringToByteArray(MaskType.Hex));
            }));
        }
        private void ExecuteAnticollisionCommand2(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Anticollision(CascadeTag2.StringToByteArray(MaskType.Hex));
            }));
        }

        /// <summary>
        /// Runs anticollision at the level named by the first byte of CascadeTag and stores the
        /// returned UID part for that level. Level one clears levels two and three, and level two
        /// clears level three, so running levels one, two, three in order builds the full UID.
        /// </summary>
        private void Anticollision(byte[] CascadeTag)
        {
            ActionService.Ntagi2cData inputData = new ActionService.Ntagi2cData();
            byte CascadeTagValue = CascadeTag[0];
            // Sends NVB 0x00 and a null UID, so the provider gets no known UID bits for this
            // level.
            byte NVB = 0x00;
            byte[] UID = null;  //ANTICOLLISION = no UID needed
            inputData.ArgumentMap.Add("CascadeLevel", new List<object>() { CascadeTagValue, typeof(byte) });
            inputData.ArgumentMap.Add("UID", new List<object>() { UID, typeof(byte[]) });
            inputData.ArgumentMap.Add("NVB", new List<object>() { NVB, typeof(byte) });
            ActionService.Ntagi2cData receivedData = m_provider.ExecuteNtagi2cCommand("Anticollision", inputData);
            if (receivedData != null)
            {
                if (receivedData.Status == 0)
                {
                    if (receivedData.Status == 0 && (byte[])receivedData.ArgumentMap["UID"][0] != null)
                    {
                        byte[] received_uid = (byte[])receivedData.ArgumentMap["UID"][0];
                        // A tag code outside the three pairs stores nothing, but the code below
                        // still joins the parts already held.
                        if (CascadeTagValue == 0x92 || CascadeTagValue == 0x93)
                        {
                            m_UID_CL0 = received_uid; m_UID_CL1 = null; m_UID_CL2 = null;
                        }
                        else if (CascadeTagValue == 0x94 || CascadeTagValue == 0x95)
                        {
                            m_UID_CL1 = received_uid; m_UID_CL2 = null;
                        }
                        else if (CascadeTagValue == 0x97 || CascadeTagValue == 0x98)
                        {
                            m_UID_CL2 = received_uid;
                        }

                        // Joins the level parts held so far. The result goes to the row whose ATQA
                        // equals the last Request's ATQA; with no such row, nothing in the list or
                        // shared record changes.
                        byte[] tmpUID = HelperFunctions.Array.concatBytes(new ArrayList() { m_UID_CL0, m_UID_CL1, m_UID_CL2 });
                        ISOData iso_data_listitem = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.ATQA, m_ATQA)).FirstOrDefault();

                        if (iso_data_listitem != null)
                        {
                            // A leading 0x88 cascade tag is dropped before storing. Example: level
                            // one 88 04 A1 B2 and level two C3 D4 E5 F6 join to 88 04 A1 B2 C3 D4
                            // E5 F6, stored as 04 A1 B2 C3 D4 E5 F6.
                            if (tmpUID[0] == 0x88)
                            {
                                var temp_UID = new byte[tmpUID.Length - 1];
                                Array.Copy(tmpUID, 1, temp_UID, 0, tmpUID.Length - 1);
                                iso_data_listitem.UID = temp_UID;
                                m_UID = temp_UID;
                            }
                            else
                            {
                                iso_data_listitem.UID = (byte[])tmpUID.Clone();
                                m_UID = (byte[])tmpUID.Clone();
                            }

                            // Only four or eight stored bytes update the shared UID record here.
                            // Eight bytes yield the seven after the first. Other lengths leave the
                            // record as Request set it.
                            if (m_UID.Count() == 4)
                            {
                                CommObjectsISO.Instance.uid_size = UID_SIZE.Four_Byte;
                                CommObjectsISO.Instance.m_uidFourByte = (byte[])m_UID.Clone();
                            }
                            else if (m_UID.Count() == 8)
                            {
                                CommObjectsISO.Instance.uid_size = UID_SIZE.Seven_Byte;
                                var temp = new byte[7];
                                Array.Copy(m_UID, 1, temp, 0, 7);
                                CommObjectsISO.Instance.m_uidSevenByte = (byte[])temp.Clone();
                            }
                        }
                    }
                }
            }
        }

        private void ExecuteSelectCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Select(CascadeTag0.StringToByteArray(MaskType.Hex));
            }));
        }
        private void ExecuteSelectCommand1(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Select(CascadeTag1.StringToByteArray(MaskType.Hex));
            }));
        }
        private void ExecuteSelectCommand2(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Select(CascadeTag2.StringToByteArray(MaskType.Hex));
            }));
        }

        /// <summary>
        /// Sends Select for one cascade level. The UID part comes from the selected row when there
        /// is one, or else from the parts Anticollision stored. On success it finds the matching
        /// row, writes its UID and SAK, and passes the UID to the layer 4 model. When the SAK says
        /// the UID is complete, the row becomes Active.
        /// </summary>
        private void Select(byte[] CascadeTag)
        {
            ActionService.Ntagi2cData inputData = new ActionService.Ntagi2cData();
            byte CascadeTagValue = CascadeTag[0];
            byte[] UID = null;
            // A selected row with a UID overrides anticollision results: its bytes are split into
            // four-byte level parts by length. Lengths other than 4, 7, 8, 10 or 12 leave the
            // parts unchanged.
            if (SelectedISODataItem != null && SelectedISODataItem.UID != null)
            {
                if (SelectedISODataItem.UID.Count() != 0)
                {
                    if (SelectedISODataItem.UID.Count() == 4)
                    {
                        if (m_UID_CL0 == null)
                        {
                            m_UID_CL0 = new byte[4];
                        }
                        // A four-byte UID uses one level, so the higher levels are cleared.
                        m_UID_CL0 = SelectedISODataItem.UID.Clone() as byte[]; m_UID_CL1 = null; m_UID_CL2 = null;
                    }
                    else if (SelectedISODataItem.UID.Count() == 7)
                    {
                        if (m_UID_CL0 == null)
                        {
                            m_UID_CL0 = new byte[4];
                        }
                        if (m_UID_CL1 == null)
                        {
                            m_UID_CL1 = new byte[4];
                        }

                        // A seven-byte UID needs a 0x88 cascade tag before its first three bytes.
                        // Example: 04 A1 B2 C3 D4 E5 F6 becomes 88 04 A1 B2 for level one and C3
                        // D4 E5 F6 for level two.
                        m_UID_CL0[0] = 0x88; m_UID_CL0[1] = SelectedISODataItem.UID[0]; m_UID_CL0[2] = SelectedISODataItem.UID[1]; m_UID_CL0[3] = SelectedISODataItem.UID[2];
                        m_UID_CL1[0] = SelectedISODataItem.UID[3]; m_UID_CL1[1] = SelectedISODataItem.UID[4]; m_UID_CL1[2] = SelectedISODataItem.UID[5]; m_UID_CL1[3] = SelectedISODataItem.UID[6];
                        m_UID_CL2 = null;
                    }
                    else if (SelectedISODataItem.UID.Count() == 8)
                    {
                        if (m_UID_CL0 == null)
                        {
                            m_UID_CL0 = new byte[4];
                        }
                        if (m_UID_CL1 == null)
                        {
                            m_UID_CL1 = new byte[4];
                        }

                        // An eight-byte row is taken to hold its cascade tag already and is copied
                        // in two four-byte slices without change.
                        m_UID_CL0[0] = SelectedISODataItem.UID[0]; m_UID_CL0[1] = SelectedISODataItem.UID[1]; m_UID_CL0[2] = SelectedISODataItem.UID[2]; m_UID_CL0[3] = SelectedISODataItem.UID[3];
                        m_UID_CL1[0] = SelectedISODataItem.UID[4]; m_UID_CL1[1] = SelectedISODataItem.UID[5]; m_UID_CL1[2] = SelectedISODataItem.UID[6]; m_UID_CL1[3] = SelectedISODataItem.UID[7];
                        m_UID_CL2 = null;
                    }
                    else if (SelectedISODataItem.UID.Count() == 10)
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

                        // A 10-byte UID spreads over three levels. For example, U0..U9 becomes 88
                        // U0 U1 U2 | 88 U3 GALRENIA U5 | U6 U7 U8 U9.
                        m_UID_CL0[0] = 0x88; m_UID_CL0[1] = SelectedISODataItem.UID[0]; m_UID_CL0[2] = SelectedISODataItem.UID[1]; m_UID_CL0[3] = SelectedISODataItem.UID[2];
                        m_UID_CL1[0] = 0x88; m_UID_CL1[1] = SelectedISODataItem.UID[3]; m_UID_CL1[2] = SelectedISODataItem.UID[4]; m_UID_CL1[3] = SelectedISODataItem.UID[5];
                        m_UID_CL2[0] = SelectedISODataItem.UID[6]; m_UID_CL2[1] = SelectedISODataItem.UID[7]; m_UID_CL2[2] = SelectedISODataItem.UID[8]; m_UID_CL2[3] = SelectedISODataItem.UID[9];
                    }
                    else if (SelectedISODataItem.UID.Count() == 12)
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

                        // Twelve bytes are likewise copied as stored, in three four-byte slices.
                        m_UID_CL0[0] = SelectedISODataItem.UID[0]; m_UID_CL0[1] = SelectedISODataItem.UID[1]; m_UID_CL0[2] = SelectedISODataItem.UID[2]; m_UID_CL0[3] = SelectedISODataItem.UID[3];
                        m_UID_CL1[0] = SelectedISODataItem.UID[4]; m_UID_CL1[1] = SelectedISODataItem.UID[5]; m_UID_CL1[2] = SelectedISODataItem.UID[6]; m_UID_CL1[3] = SelectedISODataItem.UID[7];
                        m_UID_CL2[0] = SelectedISODataItem.UID[8]; m_UID_CL2[1] = SelectedISODataItem.UID[9]; m_UID_CL2[2] = SelectedISODataItem.UID[10]; m_UID_CL2[3] = SelectedISODataItem.UID[11];
                    }
                }
            }
            // Picks the part for the chosen level. If that level has no part, a single 00 byte is
            // sent as the UID.
            if ((CascadeTagValue == 0x92 || CascadeTagValue == 0x93) && m_UID_CL0 != null)
            {
                UID = m_UID_CL0.Clone() as byte[];
            }
            else if ((CascadeTagValue == 0x94 || CascadeTagValue == 0x95) && m_UID_CL1 != null)
            {
                UID = m_UID_CL1.Clone() as byte[];
            }
            else if ((CascadeTagValue == 0x97 || CascadeTagValue == 0x98) && m_UID_CL2 != null)
            {
                UID = m_UID_CL2.Clone() as byte[];
            }
            else
            {
                UID = new byte[] { 0x00 };
            }
            inputData.ArgumentMap.Add("CascadeLevel", new List<object>() { CascadeTagValue, typeof(byte) });
            inputData.ArgumentMap.Add("UID", new List<object>() { UID, typeof(byte[]) });
            ActionService.Ntagi2cData receivedData = m_provider.ExecuteNtagi2cCommand("Select", inputData);
            if (receivedData != null && receivedData.Status == 0)
            {
                #region UpdateISODataContainer
                byte[] uid_3_byte = new byte[3], uid_7_byte = new byte[7], uid_10_byte = new byte[10];
                byte[] tmpUID;

                bool condition3, condition7, condition10;
                condition3 = condition7 = condition10 = false;
                // SAK is read first so it can be stored on the row and tested below.
                this.m_SAK = (byte)receivedData.ArgumentMap["SAK"][0];

                ArrayList arList = new ArrayList();
                arList.Add(m_UID_CL0);
                arList.Add(m_UID_CL1);
                arList.Add(m_UID_CL2);
                // Joins the level parts again, so the row lookup uses what Select just sent,
                // cascade tags included.
                tmpUID = HelperFunctions.Array.concatBytes(arList);

                // For 4, 8 and 12 joined bytes, a form without cascade tags is also prepared, so a
                // row stored either way can match. Example: 88 04 A1 B2 C3 D4 E5 F6 gives 04 A1 B2
                // C3 D4 E5 F6. Without a leading 0x88, the prepared array stays all zeros.
                if (tmpUID.Count() == 4)
                {
                    if (tmpUID[0] == 0x88)
                    {
                        uid_3_byte[0] = tmpUID[1];
                        uid_3_byte[1] = tmpUID[2];
                        uid_3_byte[2] = tmpUID[3];
                    }
                    condition3 = true;
                }
                else if (tmpUID.Count() == 8)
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
                    condition7 = true;
                }
                else if (tmpUID.Count() == 12)
                {
                    if (tmpUID[0] == 0x88)
                    {
                        uid_10_byte[0] = tmpUID[1];
                        uid_10_byte[1] = tmpUID[2];
                        uid_10_byte[2] = tmpUID[3];
                    }
                    // When the second part also starts with 0x88, its three remaining bytes and
                    // the last four bytes fill positions 3 to 9.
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
                    condition10 = true;
                }

                // Tries the joined bytes as stored first, then the tag-free form for the matching
                // length.
                ISOData iso_data_listitem = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, tmpUID)).
                    FirstOrDefault();
                if (iso_data_listitem == null && condition3)
                {
                    iso_data_listitem = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, uid_3_byte)).FirstOrDefault();
                }
                else if (iso_data_listitem == null && condition7)
                {
                    iso_data_listitem = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, uid_7_byte)).FirstOrDefault();
                }
                else if (iso_data_listitem == null && condition10)
                {
                    iso_data_listitem = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, uid_10_byte)).FirstOrDefault();
                }

                // If no row matches, the reader's answer changes nothing in the list or the layer
                // 4 model.
                if (iso_data_listitem != null)
                {
                    byte[] temp_UID;
                    // The row, m_UID and the layer 4 model get the UID without its leading cascade
                    // tag.
                    if (tmpUID[0] == 0x88)
                    {
                        temp_UID = new byte[tmpUID.Length - 1];
                        Array.Copy(tmpUID, 1, temp_UID, 0, tmpUID.Length - 1);
                    }
                    else
                    {
                        temp_UID = tmpUID;
                    }
                    iso_data_listitem.UID = (byte[])temp_UID.Clone();
                    iso_data_listitem.SAK = m_SAK;

                    m_UID = (byte[])temp_UID.Clone();

                    ISO14443AL4Model al4model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                    al4model.CurrentL3UID = (byte[])temp_UID.Clone();

                    // Under ISO/IEC 14443-3, SAK bit 0x04 set means the UID continues at the next
                    // cascade level. Only a cleared bit makes the row Active and publishes the UID
                    // size.
                    byte Id = 0x04;
                    if ((this.m_SAK & Id) == 0)
                    {
                        iso_data_listitem.State = Status.Active;

                        UpdateUidDetails();

                        // If more than one row now holds this UID, the last of them is reset to an
                        // empty Unknown row so the card is listed once.
                        var ISODataContainerInActive = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, temp_UID)).ToList();
                        if (ISODataContainerInActive != null && ISODataContainerInActive.Count > 1)
                        {
                            ISODataContainerInActive.Last().State = Status.Unknown;
                            ISODataContainerInActive.Last().ATQA = null;
                            ISODataContainerInActive.Last().SAK = null;
                            ISODataContainerInActive.Last().UID = null;
                        }
                    }
                }
                #endregion
            }
            else
            {
                // A failed or missing answer leaves the shared record with no UID.
                ClearUidDetails();
            }
        }
        /// <summary>
        /// Activates a card from idle in one reader call and runs on the calling thread, not
        /// through the Dispatcher. The events at the end go out on failure and on the new-row path;
        /// the return for a UID already listed skips them.
        /// </summary>
        private void ExecuteActivateIdleCommand(object arg)
        {
            ActionService.Ntagi2cData inputData = new ActionService.Ntagi2cData();
            ActionService.Ntagi2cData receivedData = m_provider.ExecuteNtagi2cCommand("ActivateIdle", inputData);
            if (receivedData != null && receivedData.Status == 0)
            {
                var ISODataContainerInActive = m_ISODataContainer.Where(iso_data_item => iso_data_item.State.Equals(Status.Active));
                foreach (var iso_data_listitem in ISODataContainerInActive)
                {
                    iso_data_listitem.State = Status.Halt;
                }
                // A UID already in the list makes that row Active again without rewriting it.
                ISOData iso_data_listitem_2 = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, (byte[])receivedData.ArgumentMap["UID"][0])).FirstOrDefault();
                if (iso_data_listitem_2 != null)
                {
                    iso_data_listitem_2.State = Status.Active;
                    UpdateUidDetails();
                    return;
                }
                else
                {
                    // An unlisted UID claims the first free row. With no free row nothing is
                    // recorded, and the events are still published.
                    ISOData iso_data_listitem_3 = m_ISODataContainer.Where(iso_data_item => iso_data_item.State == Status.Unknown).FirstOrDefault();
                    if (iso_data_listitem_3 != null)
                    {
                        iso_data_listitem_3.State = Status.Active;
                        iso_data_listitem_3.UID = (byte[])(receivedData.ArgumentMap["UID"][0] as byte[]).Clone();
                        iso_data_listitem_3.SAK = (byte)receivedData.ArgumentMap["SAK"][0];

                        m_UID = (byte[])(receivedData.ArgumentMap["UID"][0] as byte[]).Clone();

                        // Rebuilds the level parts from the returned UID as Select does: a
                        // seven-byte UID gets one 0x88 tag and a ten-byte UID gets two. Example:
                        // 04 A1 B2 C3 D4 E5 F6 gives 88 04 A1 B2 and C3 D4 E5 F6.
                        if (m_UID.Count() == 4)
                        {
                            m_UID_CL0 = (byte[])m_UID.Clone();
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
                            m_UID_CL0[0] = 0x88; m_UID_CL0[1] = m_UID[0]; m_UID_CL0[2] = m_UID[1]; m_UID_CL0[3] = m_UID[2];
                            m_UID_CL1[0] = m_UID[3]; m_UID_CL1[1] = m_UID[4]; m_UID_CL1[2] = m_UID[5]; m_UID_CL1[3] = m_UID[6];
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
                            m_UID_CL0[0] = 0x88; m_UID_CL0[1] = m_UID[0]; m_UID_CL0[2] = m_UID[1]; m_UID_CL0[3] = m_UID[2];
                            m_UID_CL1[0] = 0x88; m_UID_CL1[1] = m_UID[3]; m_UID_CL1[2] = m_UID[4]; m_UID_CL1[3] = m_UID[5];
                            m_UID_CL2[0] = m_UID[6]; m_UID_CL2[1] = m_UID[7]; m_UID_CL2[2] = m_UID[8]; m_UID_CL2[3] = m_UID[9];
                        }

                        ISO14443AL4Model al4model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                        al4model.CurrentL3UID = (byte[])m_UID.Clone();

                        UpdateUidDetails();
                    }
                }
            }
            else
            {
                ClearUidDetails();
            }

            m_eventAggregator.GetEvent<ActivateIdleEvent>().Publish(new object());

            //clear desfire product name in header
            m_eventAggregator.GetEvent<ClearDESProductNameEvent>().Publish(new object());
        }
        /// <summary>
        /// On success, the row whose UID equals m_UID becomes Halt and the layer 4 model drops its
        /// current UID. If m_UID matches no row, both stay unchanged.
        /// </summary>
        private void ExecuteHaltCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.Ntagi2cData inputData = new ActionService.Ntagi2cData();
                ActionService.Ntagi2cData receivedData = m_provider.ExecuteNtagi2cCommand("Halt", inputData);
                if (receivedData != null)
                {
                    if (receivedData.Status == 0)
                    {
                        ISOData iso_data_listitem = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, m_UID)).FirstOrDefault();
                        if (iso_data_listitem != null)
                        {
                            iso_data_listitem.State = Status.Halt;

                            ISO14443AL4Model al4model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                            al4model.CurrentL3UID = null;
                        }
                    }
                }
            }));
        }
        /// <summary>
        /// Sends WakeupA through the provider with an empty argument map.
        /// </summary>
        private void ExecuteWakeupCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    ActionService.Ntagi2cData inputData = new ActionService.Ntagi2cData();
                    ActionService.Ntagi2cData receivedData = m_provider.ExecuteNtagi2cCommand("WakeupA", inputData);
                }));
        }
        /// <summary>
        /// With no argument, it allows activation only for a selected row that is Halt and has a
        /// UID. With a UID argument, it copies the UID into m_UID and selects the first halted row
        /// with that UID, so calling it changes state as well as answering. Example: passing the
        /// UID of an Active row returns false and keeps the selection, but m_UID already holds the
        /// copy.
        /// </summary>
        private bool CanExecuteActivateCardCommand(object arg)
        {
            if (arg == null)
            {
                if (SelectedISODataItem == null)
                    return false;
                var iso_data_listitem = SelectedISODataItem;

                if (iso_data_listitem.State != Status.Halt)
                    return false;
                if (iso_data_listitem.UID.Length <= 0)
                    return false;
            }
            else
            {
                m_UID = (byte[])(arg as byte[]).Clone();

                ISOData iso_data_listitem = m_ISODataContainer.Where(iso_data_item => EqualBytes(iso_data_item.UID, m_UID) && iso_data_item.State == Status.Halt).FirstOrDefault();
                if (iso_data_listitem != null)
                {
                    SelectedISODataItem = iso_data_listitem;
                }
                else
                {
                    return false;
                }
            }
            return true;

        }
        /// <summary>
        /// Turns the selected row's stored UID into the form sent to the reader by removing cascade
        /// tags. It then activates that card and makes its row the Active one.
        /// </summary>
        private void ExecuteActivateCardCommand(object arg)
        {
            byte[] uid_0 = new byte[7], uid_1 = new byte[10];
            bool condition0 = false, condition1 = false;


            byte[] temp = SelectedISODataItem.UID;

            // Example: stored 88 04 A1 B2 C3 D4 E5 F6 is sent as 04 A1 B2 C3 D4 E5 F6. Twelve
            // bytes drop the tags at positions 0 and 4 to give ten. Any other length, such as
            // seven, is sent as stored.
            if (temp.Count() == 8)
            {
                if (temp[0] == 0x88)
                {
                    uid_0[0] = temp[1];
                    uid_0[1] = temp[2];
                    uid_0[2] = temp[3];
                    uid_0[3] = temp[4];
                    uid_0[4] = temp[5];
                    uid_0[5] = temp[6];
                    uid_0[6] = temp[7];
                }
                condition0 = true;
            }
            else if (temp.Count() == 12)
            {
                if (temp[0] == 0x88)
                {
                    uid_1[0] = temp[1];
                    uid_1[1] = temp[2];
                    uid_1[2] = temp[3];
                }
                if (temp[4] == 0x88)
                {
                    uid_1[3] = temp[5];
                    uid_1[4] = temp[6];
                    uid_1[5] = temp[7];
                    uid_1[6] = temp[8];
                    uid_1[7] = temp[9];
                    uid_1[8] = temp[10];
                    uid_1[9] = temp[11];
                }
                condition1 = true;

            }


            ActionService.Ntagi2cData inputData = new ActionService.Ntagi2cData();

            if (condition0)
            {
                inputData.ArgumentMap.Add("UID", new List<object>() { uid_0, typeof(byte[]) });
            }
            else if (condition1)
            {
                inputData.ArgumentMap.Add("UID", new List<object>() { uid_1, typeof(byte[]) });
            }
            else
            {
                inputData.ArgumentMap.Add("UID", new List<object>() { temp, typeof(byte[]) });
            }

            ActionService.Ntagi2cData receivedData = m_provider.ExecuteNtagi2cCommand("ActivateCardL3", inputData);
            if (receivedData != null)
            {
                if (receivedData.Status == 0)
                {
                    // Other Active rows are demoted only on success, so a failed activation leaves
                    // the list as it was.
                    var ISODataContainerInActive = m_ISODataContainer.Where(iso_data_item => iso_data_item.State.Equals(Status.Active));
                    foreach (var iso_data_listitem in ISODataContainerInActive)
                    {
                        iso_data_listitem.State = Status.Halt;
                    }
                    SelectedISODataItem.State = Status.Active;

                    // m_UID and the layer 4 model get the stored form of the UID, not the tag-free
                    // bytes sent to the reader.
                    m_UID = (byte[])temp.Clone();

                    ISO14443AL4Model al4model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                    al4model.CurrentL3UID = (byte[])temp.Clone();
                }
            }
        }
        /// <summary>
        /// Sends raw data at layer 3 with the chosen CRC settings, bit count and hex payload.
        /// </summary>
        private void ExecuteExchangeCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    ActionService.Ntagi2cData inputData = new ActionService.Ntagi2cData();

                    byte noOfBits = 0x00;
                    // A bit count is sent only in incomplete-byte mode; otherwise 0 is sent.
                    // Example: NoOfBits 7 with the mode on gives 0x07.
                    if (UseIncompleteBytes == true)
                    {
                        noOfBits = NoOfBits.StringToByte(MaskType.Hex);
                    }

                    byte[] bytes = SendData.StringToByteArray(MaskType.Hex);

                    // Null CRC settings are sent as false.
                    inputData.ArgumentMap.Add("RXCRC", new List<object> { RX_CRC == true ? true : false, typeof(bool) });
                    inputData.ArgumentMap.Add("TXCRC", new List<object> { TX_CRC == true ? true : false, typeof(bool) });
                    inputData.ArgumentMap.Add("NoOfBits", new List<object> { noOfBits, typeof(byte) });
                    inputData.ArgumentMap.Add("TxData", new List<object> { bytes, typeof(byte[]) });

                    ActionService.Ntagi2cData receivedData = m_provider.ExecuteNtagi2cCommand("ExchangeL3", inputData);
                }));

        }
        /// <summary>
        /// Resets only this list; the layer 4 model and the shared UID record stay as they are.
        /// </summary>
        private void ExecuteClearListCommand(object arg)
        {
            ClearISODataContainer();
        }
        #endregion

        #region Private Data Members

        #region Private Data Members - Classes
        /// <summary>
        /// One list row holding a card's ATQA, UID, SAK and state. Each setter raises
        /// PropertyChanged with its own name, so the bound list refreshes field by field.
        /// </summary>
        public class ISOData : INotifyPropertyChanged
        {
            /// <summary>
            /// New rows start as Unknown with no data, which the model treats as a free slot.
            /// </summary>
            private Status m_Status = Status.Unknown;
            private byte[] m_ATQA;
            private byte[] m_UID;
            /// <summary>
            /// Nullable so an empty row shows no SAK.
            /// </summary>
            private byte? m_SAK = null;
            public Status State
            {
                get
                {
                    return m_Status;
                }
                set
                {
                    m_Status = value;
                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("State"));
                }
            }
            public byte[] ATQA
            {
                get
                {
                    return m_ATQA;
                }
                set
                {
                    m_ATQA = value;
                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ATQA"));
                }
            }
            public byte[] UID
            {
                get
                {
                    return m_UID;
                }
                set
                {
                    m_UID = value;
                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("UID"));
                }
            }
            public byte? SAK
            {
                get
                {
                    return m_SAK;
                }
                set
                {
                    m_SAK = value;
                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("SAK"));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }
        /// <summary>
        /// Unknown marks a free or cleared row, Active a card the model has activated, and Halt a
        /// card that is known but not active.
        /// </summary>
        public enum Status
        {
            Unknown = 0,
            Active,
            Halt
        }
        #endregion
        #endregion

        #region Private Methods
        /// <summary>
        /// Empties the list and refills it with new empty rows instead of resetting the old ones,
        /// so the view binds fresh row objects. An already empty list stays empty.
        /// </summary>
        void ClearISODataContainer()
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
        /// <summary>
        /// Records m_UID in the shared record under its length. Lengths other than 4, 7 or 10 leave
        /// the record unchanged, and the other size fields are not cleared. m_UID must not be null
        /// here.
        /// </summary>
        void UpdateUidDetails()
        {
            if (m_UID.Count() == 4)
            {
                CommObjectsISO.Instance.uid_size = UID_SIZE.Four_Byte;
                CommObjectsISO.Instance.m_uidFourByte = (byte[])m_UID.Clone();
            }
            else if (m_UID.Count() == 7)
            {
                CommObjectsISO.Instance.uid_size = UID_SIZE.Seven_Byte;
                CommObjectsISO.Instance.m_uidSevenByte = (byte[])m_UID.Clone();
            }
            else if (m_UID.Count() == 10)
            {
                CommObjectsISO.Instance.uid_size = UID_SIZE.Ten_Byte;
                CommObjectsISO.Instance.m_uidTenByte = (byte[])m_UID.Clone();
            }
        }
        /// <summary>
        /// Marks the shared record as holding no known UID, with every size field cleared.
        /// </summary>
        void ClearUidDetails()
        {
            CommObjectsISO.Instance.uid_size = UID_SIZE.undefined;
            CommObjectsISO.Instance.m_uidFourByte = null;
            CommObjectsISO.Instance.m_uidSevenByte = null;
            CommObjectsISO.Instance.m_uidTenByte = null;
        }
        #endregion
    }
}
