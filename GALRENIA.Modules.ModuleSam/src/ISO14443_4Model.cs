/*
 * Drives ISO 14443-4 card commands through a SAM provider and holds the parameter values and
 * per-CID card table that a WPF view binds to. Each bindable value is a field whose property
 * setter raises a change notification. Each command handler queues its work on the Dispatcher,
 * builds a SamData argument map keyed by name, and calls the resolved provider by command name.
 * RATS_PPS, Deselect and FreeCid then rewrite rows of the card table from the result. Serialize
 * and Deserialize persist the user-chosen parameters in one fixed order that both methods must
 * share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using Microsoft.Practices.Unity;
using GALRENIA.History;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Collections.ObjectModel;
using GALRENIA.Resources;
using GALRENIA.Modules.ProfileManager.Core;
using Microsoft.Win32;
using System.IO.Ports;
using System.Runtime.Serialization;
using System.IO;
using ActionService;
using static BraviNor.Hal.SamAV2;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Binds ISO 14443-4 parameters and a 15-row card table to a view and sends the matching
    /// commands to a SAM. Row i of ActualPiccList always stands for CID i, so handlers index the
    /// table directly by CID.
    /// </summary>
    public class ISO14443_4Model : BaseModel, IISO14443_4Model
    {
        /// <summary>
        /// Resolved once in the constructor under the name "SAMProvider"; it runs every command and
        /// also answers every CanExecute check.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Resolves the provider before anything else, then fills each selection list and selects
        /// its first entry, so no selection starts empty.
        /// </summary>
        public ISO14443_4Model(IUnityContainer container)
            : base(@"ISO14443A-4", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>(@"SAMProvider");

            // Keys run "0x00" to "0x0E" (15 entries) for byte values 0 to 14; for example i = 10
            // gives the key "0x0A" and the value 10.
            m_CIDList = new Dictionary<string, byte>();
            for (byte i = 0; i <= 14; i++)
            {
                m_CIDList.Add(string.Format("0x{0:X2}", i), i);
            }
            m_SelectedCID = m_CIDList.First();

            // Maps each displayed rate label to its byte code 0 to 3; that code, not the label, is
            // what the commands send.
            m_DSIList = new Dictionary<string, byte>{ { "106", 0 },
                                               { "212", 1 },
                                               { "424", 2 },
                                               { "848", 3 } };
            m_SelectedDSI = m_DSIList.First();
            // DRI is picked from the same dictionary as DSI, so both offer the same four rates and
            // codes.
            m_SelectedDRI = m_DSIList.First();

            // FWI, FSCI and exchange data are free hex strings with one starting entry; they are
            // parsed to bytes only when a command runs.
            m_FWIList = new ObservableCollection<string>() { "0x00" };
            m_SelectedFWI = m_FWIList.First();

            m_FSCIList = new ObservableCollection<string>() { "0x00" };
            m_SelectedFSCI = m_FSCIList.First();

            m_ExchangeDataList = new ObservableCollection<string>() { "0x00000000000000000000000000000000" };
            m_SelectedExchangeData = m_ExchangeDataList.First();

            // Starts with one blank row per CID 0x00 to 0x0E, in CID order, so a CID can be used
            // directly as the row index.
            m_ActualPiccList = new ObservableCollection<ActualPiccListItem>();

            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x00", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x01", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x02", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x03", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x04", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x05", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x06", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x07", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x08", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x09", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x0A", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x0B", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x0C", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x0D", DRI = "", DSI = "", ATS = "" });
            m_ActualPiccList.Add(new ActualPiccListItem() { CID = "0x0E", DRI = "", DSI = "", ATS = "" });

            // Selects the row for CID 0; FreeCid later uses this index as the CID it frees.
            SelectedIdxActualPiccList = 0;
        }

        #region properties

        /// <summary>
        /// Nullable to suit a three-state check box; Deselect turns null into false.
        /// </summary>
        private bool? m_ForceFreeing = false;
        public bool? ForceFreeing
        {
            get { return m_ForceFreeing; }
            set
            {
                m_ForceFreeing = value;
                Notify(@"ForceFreeing");
            }
        }

        /// <summary>
        /// Display key to CID byte; the SelectedCID pair supplies the byte value sent to the SAM.
        /// </summary>
        private Dictionary<string, byte> m_CIDList;
        public Dictionary<string, byte> CIDList
        {
            get { return m_CIDList; }
            set
            {
                m_CIDList = value;
                Notify(@"CIDList");
            }
        }

        /// <summary>
        /// Holds a whole key/value pair, so Deserialize can restore it without looking the key up
        /// in CIDList.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedCID;
        public KeyValuePair<string, byte> SelectedCID
        {
            get { return m_SelectedCID; }
            set
            {
                m_SelectedCID = value;
                Notify(@"SelectedCID");
            }
        }

        private Dictionary<string, byte> m_DSIList;
        public Dictionary<string, byte> DSIList
        {
            get { return m_DSIList; }
            set
            {
                m_DSIList = value;
                Notify(@"DSIList");
            }
        }

        private KeyValuePair<string, byte> m_SelectedDSI;
        public KeyValuePair<string, byte> SelectedDSI
        {
            get { return m_SelectedDSI; }
            set
            {
                m_SelectedDSI = value;
                Notify(@"SelectedDSI");
            }
        }

        /// <summary>
        /// Uses the same code range as SelectedDSI; RATS_PPS and Init send its value as "Dri".
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedDRI;
        public KeyValuePair<string, byte> SelectedDRI
        {
            get { return m_SelectedDRI; }
            set
            {
                m_SelectedDRI = value;
                Notify(@"SelectedDRI");
            }
        }


        /// <summary>
        /// Text entries for the frame waiting time value; Init parses the selected one as a single
        /// hex byte.
        /// </summary>
        private ObservableCollection<string> m_FWIList;
        public ObservableCollection<string> FWIList
        {
            get { return m_FWIList; }
            set
            {
                m_FWIList = value;
                Notify(@"FWIList");
            }
        }

        private string m_SelectedFWI;
        public string SelectedFWI
        {
            get { return m_SelectedFWI; }
            set
            {
                m_SelectedFWI = value;
                Notify(@"SelectedFWI");
            }
        }

        /// <summary>
        /// Text entries for the frame size value; Init parses the selected one as a single hex byte
        /// and sends it as "Fsci".
        /// </summary>
        private ObservableCollection<string> m_FSCIList;
        public ObservableCollection<string> FSCIList
        {
            get { return m_FSCIList; }
            set
            {
                m_FSCIList = value;
                Notify(@"FSCIList");
            }
        }

        private string m_SelectedFSCI;
        public string SelectedFSCI
        {
            get { return m_SelectedFSCI; }
            set
            {
                m_SelectedFSCI = value;
                Notify(@"SelectedFSCI");
            }
        }

        /// <summary>
        /// Hex strings of application data; Exchange parses the selected one into a byte array of
        /// any length.
        /// </summary>
        private ObservableCollection<string> m_ExchangeDataList;
        public ObservableCollection<string> ExchangeDataList
        {
            get { return m_ExchangeDataList; }
            set
            {
                m_ExchangeDataList = value;
                Notify(@"ExchangeDataList");
            }
        }

        private string m_SelectedExchangeData;
        public string SelectedExchangeData
        {
            get { return m_SelectedExchangeData; }
            set
            {
                m_SelectedExchangeData = value;
                Notify(@"SelectedExchangeData");
            }
        }

        /// <summary>
        /// One table row; every field is display text, with DRI, DSI and ATS left empty while the
        /// CID is free.
        /// </summary>
        public class ActualPiccListItem
        {
            public string CID { get; set; }
            public string DRI { get; set; }
            public string DSI { get; set; }
            public string ATS { get; set; }

            public ActualPiccListItem() { }
        }

        /// <summary>
        /// Its rows are replaced by index rather than added or removed, so the table always keeps
        /// its 15 rows.
        /// </summary>
        private ObservableCollection<ActualPiccListItem> m_ActualPiccList;
        public ObservableCollection<ActualPiccListItem> ActualPiccList
        {
            get { return m_ActualPiccList; }
            set
            {
                m_ActualPiccList = value;
                Notify(@"ActualPiccList");
            }
        }

        /// <summary>
        /// Besides driving the view's selection, this index is read as the CID number by FreeCid
        /// and set to the newly activated CID by RATS_PPS.
        /// </summary>
        private int m_SelectedIdxActualPiccList;
        public int SelectedIdxActualPiccList
        {
            get { return m_SelectedIdxActualPiccList; }
            set
            {
                m_SelectedIdxActualPiccList = value;
                Notify(@"SelectedIdxActualPiccList");
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// Each command is created on first access and cached; all of them share the one
        /// CanExecuteCommand check.
        /// </summary>
        private RelayCommand m_BtnClearListCommand;
        public ICommand BtnClearListCommand
        {
            get
            {
                return m_BtnClearListCommand ?? (m_BtnClearListCommand = new RelayCommand(ExecuteBtnClearListCommand, CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_X_ISO14443_4_PresenceCheckCommand;
        public ICommand Cmd_X_ISO14443_4_PresenceCheckCommand
        {
            get
            {
                return m_Cmd_X_ISO14443_4_PresenceCheckCommand ?? (m_Cmd_X_ISO14443_4_PresenceCheckCommand = new RelayCommand(ExecuteCmd_X_ISO14443_4_PresenceCheckCommand, CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_X_ISO14443_4_RATS_PPSCommand;
        public ICommand Cmd_X_ISO14443_4_RATS_PPSCommand
        {
            get
            {
                return m_Cmd_X_ISO14443_4_RATS_PPSCommand ?? (m_Cmd_X_ISO14443_4_RATS_PPSCommand = new RelayCommand(ExecuteCmd_X_ISO14443_4_RATS_PPSCommand, CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_X_ISO14443_4_DeselectCommand;
        public ICommand Cmd_X_ISO14443_4_DeselectCommand
        {
            get
            {
                return m_Cmd_X_ISO14443_4_DeselectCommand ?? (m_Cmd_X_ISO14443_4_DeselectCommand = new RelayCommand(ExecuteCmd_X_ISO14443_4_DeselectCommand, CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_X_ISO14443_4_FreeCidCommand;
        public ICommand Cmd_X_ISO14443_4_FreeCidCommand
        {
            get
            {
                return m_Cmd_X_ISO14443_4_FreeCidCommand ?? (m_Cmd_X_ISO14443_4_FreeCidCommand = new RelayCommand(ExecuteCmd_X_ISO14443_4_FreeCidCommand, CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_X_ISO14443_4_InitCommand;
        public ICommand Cmd_X_ISO14443_4_InitCommand
        {
            get
            {
                return m_Cmd_X_ISO14443_4_InitCommand ?? (m_Cmd_X_ISO14443_4_InitCommand = new RelayCommand(ExecuteCmd_X_ISO14443_4_InitCommand, CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_X_ISO14443_4_ExchangeCommand;
        public ICommand Cmd_X_ISO14443_4_ExchangeCommand
        {
            get
            {
                return m_Cmd_X_ISO14443_4_ExchangeCommand ?? (m_Cmd_X_ISO14443_4_ExchangeCommand = new RelayCommand(ExecuteCmd_X_ISO14443_4_ExchangeCommand, CanExecuteCommand));
            }
        }
        #endregion

        /// <summary>
        /// Has no body; all work in this model starts from its commands.
        /// </summary>
        public override void Execute()
        {
        }

        #region serialize

        /// <summary>
        /// Writes the ten user-chosen values in a fixed order that Deserialize reads back one to
        /// one. CIDList, DSIList and the card table are not written, so a restore keeps the
        /// built-in lists and leaves the table as it is.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, ForceFreeing);
                formatter.Serialize(stream, SelectedCID);
                formatter.Serialize(stream, SelectedDSI);
                formatter.Serialize(stream, SelectedDRI);

                // The whole FWI, FSCI and exchange lists are saved, not just their selected
                // entries, so entries a user added come back on load.
                formatter.Serialize(stream, FWIList);
                formatter.Serialize(stream, SelectedFWI);
                formatter.Serialize(stream, FSCIList);
                formatter.Serialize(stream, SelectedFSCI);
                formatter.Serialize(stream, ExchangeDataList);
                formatter.Serialize(stream, SelectedExchangeData);
            }
            catch (Exception)
            {
                // A bare throw passes the exception to the caller with its stack trace kept.
                throw;
            }
        }

        /// <summary>
        /// Reads the values in exactly the order Serialize wrote them; if that order changes or a
        /// value is added on one side only, the casts below fail or values land in the wrong
        /// properties.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Goes through the property setters, not the fields, so the view gets change
                // notifications for each restored value.
                ForceFreeing = (bool?)formatter.Deserialize(stream);
                SelectedCID = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedDSI = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedDRI = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                FWIList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedFWI = (string)formatter.Deserialize(stream);
                FSCIList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedFSCI = (string)formatter.Deserialize(stream);
                ExchangeDataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedExchangeData = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Each command is enabled or disabled only by the provider's answer for SAM AV1/AV2
        /// commands; the argument is not read.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// Resets the table locally without sending anything to the SAM.
        /// </summary>
        private void ExecuteBtnClearListCommand(object arg)
        {
            // BeginInvoke only queues the delegate and returns at once; the table is changed
            // later, on the Dispatcher's thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate()
            {
                // Rebuilds rows 0 to 14 with empty data, the same blank state the constructor set
                // up.
                for (int i = 0; i <= 14; i++)
                {
                    ActualPiccListItem item = new ActualPiccListItem();
                    item.CID = HexStringConverter.ByteToString((byte)i, MaskType.NoMask);
                    item.DRI = "";
                    item.DSI = "";
                    item.ATS = "";

                    ActualPiccList[i] = item;
                }
            }));
        }

        /// <summary>
        /// Sends a presence check with no arguments; its result is not read.
        /// </summary>
        private void ExecuteCmd_X_ISO14443_4_PresenceCheckCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate()
            {
                // Prepare arguments
                SamData arguments = new SamData();

                // Execute command and get results.
                m_provider.ExecuteSamCommand(@"X_ISO14443_4_PresenceCheck", arguments);
            }));
        }

        /// <summary>
        /// Activates a card with the chosen CID and rates and records what came back in the card
        /// table.
        /// </summary>
        private void ExecuteCmd_X_ISO14443_4_RATS_PPSCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate()
            {
                // The byte codes, not the display labels, are sent; for example choosing "424" for
                // DSI sends 2.
                byte Cid = SelectedCID.Value;
                byte Dsi = SelectedDSI.Value;
                byte Dri = SelectedDRI.Value;
        
                // Prepare arguments
                SamData arguments = new SamData();
                // Each argument entry is a list of the value and its type, the same shape every
                // command here builds.
                arguments.ArgumentMap.Add("Cid", new List<object> { Cid, typeof(byte) });
                arguments.ArgumentMap.Add("Dsi", new List<object> { Dsi, typeof(byte) });
                arguments.ArgumentMap.Add("Dri", new List<object> { Dri, typeof(byte) });

                // Execute command and get results.
                SamData results = m_provider.ExecuteSamCommand(@"X_ISO14443_4_RATS_PPS", arguments);

                // The table changes only when a result comes back with status OK; otherwise it
                // stays as it was.
                if (results != null)
                {
                    // Check status
                    if (results.Status == (byte)ActionService.Status.OK)
                    {
                        // The row is filled from the CID, rates and ATS the SAM returns, not from
                        // the values that were sent.
                        byte cid = (byte)results.ArgumentMap["Cid"][0];
                        byte dri = (byte)results.ArgumentMap["Dri"][0];
                        byte dsi = (byte)results.ArgumentMap["Dsi"][0];
                        byte[] ats = (byte[])results.ArgumentMap["Ats"][0];

                        ActualPiccListItem item = new ActualPiccListItem();
                        item.CID = HexStringConverter.ByteToString(cid, MaskType.NoMask);
                        item.DRI = HexStringConverter.ByteToString(dri, MaskType.NoMask);
                        item.DSI = HexStringConverter.ByteToString(dsi, MaskType.NoMask);
                        item.ATS = HexStringConverter.ByteArrayToString(ats, MaskType.NoMask);

                        // The returned CID is used directly as the row index, so it must be 0 to
                        // 14 to match a row; the view then selects that row.
                        ActualPiccList[cid] = item;
                        SelectedIdxActualPiccList = cid;
                    }
                }
            }));
        }

        /// <summary>
        /// Deselects with the ForceFreeing option and clears the whole table when the SAM reports
        /// OK.
        /// </summary>
        private void ExecuteCmd_X_ISO14443_4_DeselectCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate()
            {
                Deselect_FreeCid data = new Deselect_FreeCid();
                // A null check box state is sent as false.
                data.forceFreeing = ForceFreeing.GetValueOrDefault();

                // Prepare arguments
                SamData arguments = new SamData();
                // The option is packed in a Deselect_FreeCid value under the "FreeCid" key.
                arguments.ArgumentMap.Add("FreeCid", new List<object> { data, typeof(Deselect_FreeCid) });

                // Execute command and get results.
                SamData results = m_provider.ExecuteSamCommand(@"X_ISO14443_4_Deselect", arguments);

                if (results != null)
                {
                    // Check status
                    if (results.Status == (byte)ActionService.Status.OK)
                    {
                        // On OK every row is blanked, not just the row for the selected CID.
                        for (int i = 0; i <= 14; i++)
                        {
                            ActualPiccListItem item = new ActualPiccListItem();
                            item.CID = HexStringConverter.ByteToString((byte)i, MaskType.NoMask);
                            item.DRI = "";
                            item.DSI = "";
                            item.ATS = "";

                            ActualPiccList[i] = item;
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Frees the CID of the selected table row and blanks that row when the SAM reports OK.
        /// </summary>
        private void ExecuteCmd_X_ISO14443_4_FreeCidCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate()
            {
                byte[] freeCid = new byte[1];
                // The row index is the CID because rows are in CID order; in an unchecked context
                // an index of -1 becomes 255 here.
                freeCid[0] = (byte)SelectedIdxActualPiccList;
                
                // Prepare arguments
                SamData arguments = new SamData();
                // The CID is sent as a one-byte array under "CID", unlike the single "Cid" byte
                // RATS_PPS and Init send.
                arguments.ArgumentMap.Add("CID", new List<object> { freeCid, typeof(byte[]) });

                // Execute command and get results.
                SamData results = m_provider.ExecuteSamCommand(@"X_ISO14443_4_FreeCid", arguments);

                if (results != null)
                {
                    // Check status
                    if (results.Status == (byte)ActionService.Status.OK)
                    {
                        // Only CIDs 0 to 14 have a row, so a value such as 255 from an index of -1
                        // leaves the table as it is.
                        if (freeCid[0] < 15)
                        {
                            ActualPiccListItem item = new ActualPiccListItem();
                            item.CID = HexStringConverter.ByteToString(freeCid[0], MaskType.NoMask);
                            item.DRI = "";
                            item.DSI = "";
                            item.ATS = "";

                            ActualPiccList[freeCid[0]] = item;
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Sends CID, rates, FWI and FSCI straight to the SAM; its result is not read and the card
        /// table is not changed.
        /// </summary>
        private void ExecuteCmd_X_ISO14443_4_InitCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate()
            {
                byte cid = SelectedCID.Value;
                byte dri = SelectedDRI.Value;
                byte dsi = SelectedDSI.Value;
                // The selected strings are parsed as hex bytes; for example "0x00" gives 0.
                byte fwi = HexStringConverter.StringToByte(SelectedFWI, MaskType.NoMask);
                byte isftc = HexStringConverter.StringToByte(SelectedFSCI, MaskType.NoMask);

                // Prepare arguments
                SamData arguments = new SamData();
                arguments.ArgumentMap.Add("Cid", new List<object> { cid, typeof(byte) });
                arguments.ArgumentMap.Add("Dri", new List<object> { dri, typeof(byte) });
                arguments.ArgumentMap.Add("Dsi", new List<object> { dsi, typeof(byte) });
                arguments.ArgumentMap.Add("Fwi", new List<object> { fwi, typeof(byte) });
                // The FSCI byte is sent under the "Fsci" key.
                arguments.ArgumentMap.Add("Fsci", new List<object> { isftc, typeof(byte) });

                // Execute command and get results.
                m_provider.ExecuteSamCommand(@"X_ISO14443_4_Init", arguments);
            }));
        }

        /// <summary>
        /// Sends the selected hex data to the card, in one frame when it fits in 255 bytes and
        /// otherwise split into chained frames.
        /// </summary>
        private void ExecuteCmd_X_ISO14443_4_ExchangeCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate()
            {
                // All buffering and chaining flags start off; only TX chaining is switched on, and
                // only for the frames before the last.
                Buffering_Option opt = new Buffering_Option();
                opt.setBufferCont = false;
                opt.setBufferFirst = false;
                opt.setBufferLast = false;
                opt.setRXChaining = false;
                opt.setTXChaining = false;

                // Largest payload sent in one call (255 bytes); it sets both the single-frame
                // limit and the chunk size.
                int BUFFER_SIZE_IN = 0xff;
                byte[] data = HexStringConverter.StringToByteArray(SelectedExchangeData, MaskType.NoMask);
                int packetSize = data.Length;

                // Data of up to 255 bytes, including exactly 255, goes in one call with chaining
                // off, and the handler ends there.
                if (packetSize <= BUFFER_SIZE_IN)
                {
                    // Prepare arguments
                    SamData arguments = new SamData();
                    arguments.ArgumentMap.Add("Option", new List<object> { opt, typeof(Buffering_Option) });
                    arguments.ArgumentMap.Add("AppDataIn", new List<object> { data, typeof(byte[]) });

                    // Execute command.
                    m_provider.ExecuteSamCommand(@"X_ISO14443_4_Exchange", arguments);

                    return;
                }

                // endPosition is the index of the last byte the next full chunk would cover, and
                // endPositionBuf keeps the end of the last chunk already sent.
                bool isPacketSending = true;
                int beginPosition = 0;
                int endPosition = BUFFER_SIZE_IN - 1;
                int endPositionBuf = endPosition;

                int sendingPacketNumber = 0;
                SamData results = new SamData();

                // Reused for every full chunk; each chunk overwrites all 255 bytes before it is
                // sent.
                byte[] packetData = new byte[BUFFER_SIZE_IN];
                // A working copy of the data, the same length as the parsed input.
                byte[] newPacket = new byte[packetSize];

                for (int i = 0; i < data.Length; i++)
                {
                    newPacket[i] = data[i];
                }

                while (isPacketSending)
                {
                    // A full chunk is sent only while bytes remain after it; for 600 bytes, chunks
                    // 0 to 254 and 255 to 509 go out here, and when endPosition reaches 764 the
                    // other branch sends the last 90.
                    if (endPosition < newPacket.Length - 1)
                    {
                        for (int j = 0; j < BUFFER_SIZE_IN; j++)
                        {
                            packetData[j] = newPacket[beginPosition];
                            beginPosition++;
                        }

                        // TX chaining tells the SAM that more frames follow this one.
                        opt.setTXChaining = true;

                        results = ISO14443_4_ExchangeCommand_Chaining(opt, packetData);

                        // A missing result, or any status other than OK or GetByteResponse, clears
                        // the flag, so the loop ends after this pass and the bytes not yet sent,
                        // the last frame included, are never sent.
                        if (results == null || (results.Status != (byte)ActionService.Status.OK && results.Status != (byte)ActionService.Status.GetByteResponse))
                        {
                            isPacketSending = false;
                        }

                        // Keeps the end of the chunk just sent before moving the window on by 255
                        // bytes.
                        endPositionBuf = endPosition;
                        endPosition += BUFFER_SIZE_IN;
                        sendingPacketNumber++;
                    }
                    else
                    {
                        // The remainder starts just past the last full chunk; for 510 bytes,
                        // endPositionBuf is 254, so bytes 255 to 509 (255 bytes) make up the last
                        // frame.
                        int unProcessedDataLength = newPacket.Length - (endPositionBuf + 1);
                        int j = endPositionBuf + 1;

                        byte[] lastPacket = new byte[unProcessedDataLength];

                        for (int i = 0; i < unProcessedDataLength; i++)
                        {
                            lastPacket[i] = newPacket[j];
                            j++;
                        }

                        // The last frame goes with chaining off and always ends the loop; its
                        // result is not checked.
                        opt.setTXChaining = false;
                        isPacketSending = false;

                        results = ISO14443_4_ExchangeCommand_Chaining(opt, lastPacket);
                    }
                }
            }));
        }

        /// <summary>
        /// Sends one frame with the given options and data and returns the provider's result, which
        /// may be null, unchanged; the Exchange handler uses it for both chained and last frames.
        /// </summary>
        private SamData ISO14443_4_ExchangeCommand_Chaining(Buffering_Option Option, byte[] packet)
        {
            SamData args = new SamData();
            args.ArgumentMap.Add("Option", new List<object> { Option, typeof(Buffering_Option) });
            args.ArgumentMap.Add("AppDataIn", new List<object> { packet, typeof(byte[]) });

            SamData results = m_provider.ExecuteSamCommand(@"X_ISO14443_4_Exchange", args);
            return results;
        }

        #endregion
    }
}
