/*
 * Shows the 256 pages of an NTAG I2C-style tag as a grid for a WPF view and turns user commands
 * into named requests ("Read", "Write", "Fast Read", "Get Version", "Sector Select") on a provider
 * resolved from the Unity container. Each request fills an Ntagi2cData whose ArgumentMap holds a
 * value and its type per argument. On success the returned "Data" bytes are split into 4-byte
 * pages and written into CardData rows, which are shaded light gray after the whole grid is reset
 * to transparent. Get Version sets m_MemorySize, which later picks the page numbers used by the
 * public configuration read and write methods. Aggregator events reset this state on the UI
 * thread.
 */
#region using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;
using GALRENIA.Modules.ProfileManager;

#endregion

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Fields split into serialized and [NonSerialized] ones, but Serialize writes only the start
    /// address, the end address and the grid, so those three are all that survive a save and load.
    /// </summary>
    public class NTAGI2CModel : BaseModel, INTAGI2CModel
    {
        /// <summary>
        /// The provider resolved by the name "Ntagi2cProvider". Every card command and every
        /// CanExecute check goes through it, so all commands are enabled or disabled together.
        /// </summary>
        [NonSerialized]
        private IProvider m_provider;
        private IUnityContainer m_container;
        private IEventAggregator m_eventAggregator;
        /// <summary>
        /// Grid rows. Row index equals page number and Block is that number as two uppercase hex
        /// digits, because several methods index this collection directly by page number. Rows must
        /// stay in order 00 to FF.
        /// </summary>
        private ObservableCollection<CardData> m_NtagI2cData;
        [NonSerialized]
        private IList m_SelectedNtagI2cData;
        private string m_VersionInfo;
        /// <summary>
        /// Memory size class. It stays MS5 until Get Version decodes the storage size byte, and it
        /// chooses the configuration pages that the EditUserConfig and AccessPwdConfig methods read
        /// and write.
        /// </summary>
        [NonSerialized]
        public MemorySize m_MemorySize;
        [NonSerialized]
        public UseCase m_UseCase;
        [NonSerialized]
        private string m_ShareVersionInfo;
        /// <summary>
        /// List bound as start address choices. The StartAddrList setter replaces it with the
        /// `start` collection, so after the first address change both names refer to the same list.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<string> m_StartAddrList;
        [NonSerialized]
        private string m_SelectedStartAddr;
        private ObservableCollection<string> m_EndAddrList;
        [NonSerialized]
        private string m_SelectedEndAddr;
        /// <summary>
        /// Backing lists of "00" to "FF" for start and end addresses. The address setters append
        /// any value not already present, so these lists can grow past 256 entries.
        /// </summary>
        private ObservableCollection<string> start;
        private ObservableCollection<string> end;
        private ObservableCollection<string> m_SectorList;
        [NonSerialized]
        private string m_SelectedSector;
        [NonSerialized]
        private string m_valSelectedSector;
        /// <summary>
        /// Backing field of DataMask. It is read by ExecuteCmd_EV1LockBytes when parsing the grid
        /// text of page 02.
        /// </summary>
        MaskType ri;
        [NonSerialized]
        public LockByteStaticDataProvider lockBpage_static_data;
        [NonSerialized]
        public LockByteDynamicDataProvider lockBpage_dynamic_data;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGReadCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGWriteCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAG_GetVersion;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGFastReadCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_EditUserConfiguration;
        [NonSerialized]
        private RelayCommand m_Cmd_EditUserSession;
        [NonSerialized]
        private RelayCommand m_Cmd_EV1LockBytes;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGSectorSelect; 
        /// <summary>
        /// Nullable flag that starts false. It is only stored and notified here.
        /// </summary>
        private Nullable<Boolean> m_CompatibilityWrite = false;

        #region PresentationModel

        /// <summary>
        /// Base gets the display name "NTAGI2C Product". The provider is resolved by name before
        /// subscribing, because the handlers and commands assume it exists. The third Subscribe
        /// argument, true, keeps strong references, so the aggregator keeps this model alive.
        /// </summary>
        public NTAGI2CModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("NTAGI2C Product", container)
        {
            this.m_container = container;
            this.m_eventAggregator = eventAggregator;
            this.m_provider = this.m_container.Resolve<IProvider>("Ntagi2cProvider");
            // Close profile, RF reset, RequestA and field off all run ClearAll. The idle event
            // uses ClearULEV1Data instead, which leaves the shared UID state alone.
            this.m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(this.ClearAll, ThreadOption.UIThread, true);//Close profile event
            this.m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(this.ClearULEV1Data, ThreadOption.UIThread, true);//go idle event
            this.m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(this.ClearAll, ThreadOption.UIThread, true);//Rf reset  event
            this.m_eventAggregator.GetEvent<RequestAEvent>().Subscribe(this.ClearAll, ThreadOption.UIThread, true);//RequestA event
            this.m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(this.ClearAll, ThreadOption.UIThread, true);//Field off event    

            // 256 rows, Block "00" to "FF", each holding eight hex zeros, which is four zero bytes
            // per page.
            this.m_NtagI2cData = new ObservableCollection<CardData>();
            for (int rowIter = 0; rowIter <= 0xff; rowIter++)
            {
                string i = string.Format("{0:X2}", rowIter);
                this.m_NtagI2cData.Add(new CardData(i, "00000000", Brushes.Transparent, false));
            }

            // Row 00 is selected at start, so a Read with no user selection reads from page 00.
            this.m_SelectedNtagI2cData = new System.Collections.Generic.List<CardData>();

            this.m_SelectedNtagI2cData.Add(this.m_NtagI2cData.First<CardData>());

            m_MemorySize = MemorySize.MS5;
            m_UseCase = UseCase.UC6;


            // The same hex sequence fills both address lists, and copies of them become the bound
            // lists.
            this.start = new ObservableCollection<string>();
            this.end = new ObservableCollection<string>();
            for (int iter = 0; iter <= 0xff; iter++)
            {
                string str = string.Format("{0:X2}", iter);
                start.Add(str);
                end.Add(str);
            }
            this.m_StartAddrList = new ObservableCollection<string>(start);
            this.m_SelectedStartAddr = this.m_StartAddrList.First<string>();
            this.m_EndAddrList = new ObservableCollection<string>(end);
            // The end address starts at the last entry, "FF", so a first Fast Read covers pages 00
            // to FF.
            this.m_SelectedEndAddr = this.m_EndAddrList.Last<string>();
            // Four sector choices. SelectedSector stays null until Clear or an event sets it to
            // "00".
            this.m_SectorList = new ObservableCollection<string>()
            {
                "00","01","02","03"
            };
            // Hex is assigned once here and never changed in this class.
            this.DataMask = MaskType.hex;
            // Created once and reused for every opening of the lock bytes dialog, so values
            // persist between openings.
            this.lockBpage_static_data = new LockByteStaticDataProvider();
            this.lockBpage_dynamic_data = new LockByteDynamicDataProvider();
        }

        public ObservableCollection<CardData> NtagI2cData
        {
            get
            {
                return this.m_NtagI2cData;
            }

            set
            {
                this.m_NtagI2cData = value;
                this.Notify("NtagI2cData");
            }
        }

        /// <summary>
        /// Grid selection. Assigning it also sets the address pair from the selection.
        /// </summary>
        public IList SelectedNtagI2cData
        {
            get
            {
                return this.m_SelectedNtagI2cData;
            }

            set
            {
                this.m_SelectedNtagI2cData = value;
                // One row selected sets start and end to its Block. Several selected take the
                // first and last items in the order the list holds them. For example, rows 04, 05
                // and 06 give start "04" and end "06". An empty list leaves both addresses
                // unchanged.
                if (this.m_SelectedNtagI2cData.Count == 1)
                {
                    var first = (CardData)this.m_SelectedNtagI2cData[0];
                    SelectedStartAddr = first.Block;
                    SelectedEndAddr = first.Block;
                }
                else if (this.m_SelectedNtagI2cData.Count > 1)
                {
                    var first = (CardData)this.m_SelectedNtagI2cData[0];
                    var last = (CardData)this.m_SelectedNtagI2cData[m_SelectedNtagI2cData.Count - 1];

                    SelectedStartAddr = first.Block;
                    SelectedEndAddr = last.Block;
                }
                this.Notify("SelectedNtagI2cData");
            }
        }
        public ObservableCollection<string> StartAddrList
        {
            get
            {
                return this.m_StartAddrList;
            }

            set
            {
                this.m_StartAddrList = value;
                this.Notify("StartAddrList");
            }
        }

        /// <summary>
        /// Start address chosen in the view or set by the grid selection and by the reset handlers.
        /// </summary>
        public string SelectedStartAddr
        {
            get
            {
                return this.m_SelectedStartAddr;
            }

            set
            {
                this.m_SelectedStartAddr = value;

                // String.Equals is ordinal and case-sensitive. A value such as "1a" does not match
                // "1A" and is appended to the end of `start`. A matching value just reassigns the
                // list, which raises StartAddrList.
                string newStartAddr = SelectedStartAddr;
                bool match = false;
                for (int i = 0; i < start.Count; i++)
                {
                    if (String.Equals(newStartAddr, start[i]))
                    {
                        StartAddrList = start;
                        match = true;
                        break;
                    }
                }

                // A value missing from `start` is added once, so the bound list always contains
                // the selected value.
                if (!match)
                {
                    start.Add(newStartAddr);
                    StartAddrList = start;
                }

                this.Notify("SelectedStartAddr");
            }
        }
        public ObservableCollection<string> EndAddrList
        {
            get
            {
                return this.m_EndAddrList;
            }

            set
            {
                this.m_EndAddrList = value;
                this.Notify("EndAddrList");
            }
        }

        /// <summary>
        /// End address. It works the same as SelectedStartAddr but against the `end` list.
        /// </summary>
        public string SelectedEndAddr
        {
            get
            {
                return this.m_SelectedEndAddr;
            }

            set
            {
                this.m_SelectedEndAddr = value;

                string newEndAddr = SelectedEndAddr;
                bool match = false;
                // Case-sensitive match as for the start address. An unmatched value is appended at
                // the end of `end`, and it becomes what EndAddrList.Last returns in the reset
                // handlers.
                for (int i = 0; i < end.Count; i++)
                {
                    if (String.Equals(newEndAddr, end[i]))
                    {
                        EndAddrList = end;
                        match = true;
                        break;
                    }
                }

                if (!match)
                {
                    end.Add(newEndAddr);
                    EndAddrList = end;
                }

                this.Notify("SelectedEndAddr");
            }
        }
        /// <summary>
        /// Fixed list of "00" to "03". It has no setter, so the bound choices never change.
        /// </summary>
        public ObservableCollection<string> SectorList
        {
            get
            {
                return this.m_SectorList;
            }
        }

        /// <summary>
        /// Sector chosen by the user. ExecuteCmd_NTAGSectorSelect parses it as one hex byte.
        /// </summary>
        public string SelectedSector
        {
            get
            {
                return this.m_SelectedSector;
            }

            set
            {
                this.m_SelectedSector = value;
                this.Notify("SelectedSector");
            }
        }

        /// <summary>
        /// Sector last confirmed by Sector Select. It is "-" after a failed select and "00" after
        /// Clear.
        /// </summary>
        public string valSelectedSector
        {
            get
            {
                return this.m_valSelectedSector;
            }

            set
            {
                this.m_valSelectedSector = value;
                this.Notify("valSelectedSector");
            }
        }

        /// <summary>
        /// Commands are created on first access and cached. All of them share CanExecuteCommand, so
        /// the provider decides whether any can run.
        /// </summary>
        public ICommand Cmd_NTAGReadCommand
        {
            get
            {
                return this.m_Cmd_NTAGReadCommand ?? (this.m_Cmd_NTAGReadCommand = new RelayCommand(new Action<object>(this.ExecuteCmd_NTAGReadCommand), new Predicate<object>(this.CanExecuteCommand)));
            }
        }

        public ICommand Cmd_NTAGWriteCommand
        {
            get
            {
                return this.m_Cmd_NTAGWriteCommand ?? (this.m_Cmd_NTAGWriteCommand = new RelayCommand(new Action<object>(this.ExecuteCmd_NTAGWriteCommand), new Predicate<object>(this.CanExecuteCommand)));
            }
        }
        /// <summary>
        /// Multi-line report built by Get Version. Clear sets it to null.
        /// </summary>
        public string VersionInfo
        {
            get
            {
                return this.m_VersionInfo;
            }

            set
            {
                this.m_VersionInfo = value;
                this.Notify("VersionInfo");
            }
        }
        /// <summary>
        /// Raw Get Version bytes as hex text. Clear sets it to an empty string.
        /// </summary>
        public string ShareVersionInfo
        {
            get
            {
                return this.m_ShareVersionInfo;
            }

            set
            {
                this.m_ShareVersionInfo = value;
                this.Notify("ShareVersionInfo");
            }
        }

        public ICommand Cmd_NTAG_GetVersion
        {
            get
            {
                return m_Cmd_NTAG_GetVersion ?? (this.m_Cmd_NTAG_GetVersion = new RelayCommand(new Action<object>(this.ExecuteCmd_NTAG_GetVersion), new Predicate<object>(this.CanExecuteCommand)));
            }
        }

        public ICommand Cmd_NTAGSectorSelect
        {
            get
            {
                return this.m_Cmd_NTAGSectorSelect ?? (this.m_Cmd_NTAGSectorSelect = new RelayCommand(new Action<object>(this.ExecuteCmd_NTAGSectorSelect), new Predicate<object>(this.CanExecuteCommand)));
            }
        }
        public ICommand Cmd_NTAGFastReadCommand
        {
            get
            {
                return this.m_Cmd_NTAGFastReadCommand ?? (this.m_Cmd_NTAGFastReadCommand = new RelayCommand(new Action<object>(this.ExecuteCmd_NTAGFastReadCommand), new Predicate<object>(this.CanExecuteCommand)));
            }
        }
        public ICommand Cmd_EditUserConfiguration
        {
            get
            {
                return this.m_Cmd_EditUserConfiguration ?? (this.m_Cmd_EditUserConfiguration = new RelayCommand(new Action<object>(this.ExecuteCmd_EditUserConfiguration), new Predicate<object>(this.CanExecuteCommand)));
            }
        }
        /// <summary>
        /// The property name says Read Session Register, but the backing field is
        /// m_Cmd_EditUserSession. It opens the ReadSessionRegister dialog.
        /// </summary>
        public ICommand Cmd_ReadSessionRegister
        {
            get
            {
                return this.m_Cmd_EditUserSession ?? (this.m_Cmd_EditUserSession = new RelayCommand(new Action<object>(this.ExecuteCmd_ReadSessionRegister), new Predicate<object>(this.CanExecuteCommand)));
            }
        }
        /// <summary>
        /// Opens the lock bytes dialog, backed by m_Cmd_EV1LockBytes.
        /// </summary>
        public ICommand Cmd_NTAGLockBytes
        {
            get
            {
                return this.m_Cmd_EV1LockBytes ?? (this.m_Cmd_EV1LockBytes = new RelayCommand(new Action<object>(this.ExecuteCmd_EV1LockBytes), new Predicate<object>(this.CanExecuteCommand)));
            }
        }
        /// <summary>
        /// Plain property with no change notification, so bindings do not see later assignments.
        /// </summary>
        public MaskType DataMask
        {
            get => ri;
            set => ri = value; 
        }
        /// <summary>
        /// Nullable so a three-state control can bind to it. A null value is stored as given.
        /// </summary>
        public Nullable<Boolean> CompatibilityWrite
        {
            get
            {
                return m_CompatibilityWrite;
            }
            set
            {
                m_CompatibilityWrite = value;
                this.Notify("CompatibilityWrite");
            }
        }

        public override void Execute()
        {
            /* This function is called if module is need to be executed.*/
        }


        /// <summary>
        /// Writes the two address strings, then the whole grid collection, through the caller's
        /// formatter. CardData must be serializable by that formatter for the third call to
        /// succeed.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // The start, end and grid values are written in the order Deserialize reads
                // them, so keep both methods in step.
                formatter.Serialize(stream, SelectedStartAddr);
                formatter.Serialize(stream, SelectedEndAddr);
                formatter.Serialize(stream, NtagI2cData);
            }
            catch (Exception)
            {
                // Rethrows with the original stack, so a formatter failure reaches the caller
                // unchanged.
                throw;
            }
        }


        /// <summary>
        /// Reads back in the same three-step order as Serialize.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Goes through the setters, so a restored address missing from the lists is
                // appended and the view is notified. The grid selection is not restored.
                SelectedStartAddr = (string)formatter.Deserialize(stream);
                SelectedEndAddr = (string)formatter.Deserialize(stream);
                // Replaces the grid collection instance and raises NtagI2cData, so the view
                // rebinds to the loaded rows.
                NtagI2cData = (ObservableCollection<CardData>)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Delegates to the provider and ignores the command parameter.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return this.m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// This function is called to check parameter and Send command to NFC-API  for reading the Ntagi2c 
        /// </summary>
        private void ExecuteCmd_NTAGReadCommand(object arg)
        {
            // The work is queued on the Dispatcher at Normal priority, so the command returns
            // before any Read is sent. Grid updates then run on that Dispatcher's thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                // Clears earlier shading first, so only pages filled by this command end up gray.
                this.DataGridBackgroundColorTransparent();

                // One Read per selected row. Each Read returns 16 bytes that fill the selected
                // page and the three pages after it.
                foreach (CardData item in this.SelectedNtagI2cData)
                {
                    ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
                    // Block text such as "1A" gives page 0x1A, which becomes the "PageNo"
                    // argument.
                    byte var = (byte)HexStringConverter.StringToByte(item.Block, MaskType.hex);
                    ntagi2cData.ArgumentMap.Add("PageNo", new List<object>() { var, typeof(byte) }); // Fill the Arguments with command parameters

                    ActionService.Ntagi2cData ret_Read = this.m_provider.ExecuteNtagi2cCommand("Read", ntagi2cData); // Call Command to get response and status of command

                    if (ret_Read.Status == (Int32)ExecuteStatus.EXEC_PASSED)
                    {
                        // Cloned so the grid text comes from a private copy of the provider
                        // buffer.
                        byte[] readdata = (byte[])((byte[])ret_Read.ArgumentMap["Data"][0]).Clone();
                        // Finds the row whose Block matches the selected item, ignoring case. This
                        // is a lookup by text, not by the selected CardData object.
                        var CurrentCard = this.m_NtagI2cData.Where<CardData>((item_to_update) => { return item_to_update.Block.Equals(item.Block, StringComparison.InvariantCultureIgnoreCase); }).FirstOrDefault();
                        CardData n_1;
                        CardData n_2;
                        CardData n_3;
                        // Pages after FF wrap to 00. For FF the next three are 00, 01 and 02. For
                        // FE they are FF, 00 and 01, since var+1 is 255. For FD they are FE, FF
                        // and 00. Any lower page uses var+1 to var+3.
                        if (CurrentCard.Block == "FF")
                        {
                            n_1 = this.m_NtagI2cData[0];
                            n_2 = this.m_NtagI2cData[1];
                            n_3 = this.m_NtagI2cData[2];
                        }
                        else if (CurrentCard.Block == "FE")
                        {
                            n_1 = this.m_NtagI2cData[var + 1];
                            n_2 = this.m_NtagI2cData[0];
                            n_3 = this.m_NtagI2cData[1];
                        }
                        else if (CurrentCard.Block == "FD")
                        {
                            n_1 = this.m_NtagI2cData[var + 1];
                            n_2 = this.m_NtagI2cData[var + 2];
                            n_3 = this.m_NtagI2cData[0];
                        }
                        else
                        {
                            n_1 = this.m_NtagI2cData[var + 1];
                            n_2 = this.m_NtagI2cData[var + 2];
                            n_3 = this.m_NtagI2cData[var + 3];
                        }
                        // Splits the 16-byte reply into four 4-byte pages in page order. The reply
                        // must hold at least 16 bytes.
                        byte[] tmp_0 = new byte[] { readdata[0], readdata[1], readdata[2], readdata[3] };
                        byte[] tmp_1 = new byte[] { readdata[4], readdata[5], readdata[6], readdata[7] };
                        byte[] tmp_2 = new byte[] { readdata[8], readdata[9], readdata[10], readdata[11]};
                        byte[] tmp_3 = new byte[] { readdata[12], readdata[13], readdata[14], readdata[15]};
                        if (CurrentCard != null)
                        {
                            CurrentCard.Data = HexStringConverter.ByteArrayToString2(tmp_0, MaskType.hex);
                            CurrentCard.Color = Brushes.LightGray;
                        }

                        if (n_1 != null)
                        {
                            n_1.Data = HexStringConverter.ByteArrayToString2(tmp_1, MaskType.hex);
                            n_1.Color = Brushes.LightGray;
                        }


                        if (n_2 != null)
                        {
                            n_2.Data = HexStringConverter.ByteArrayToString2(tmp_2, MaskType.hex);
                            n_2.Color = Brushes.LightGray;
                        }

                        if (n_3 != null)
                        {
                            n_3.Data = HexStringConverter.ByteArrayToString2(tmp_3, MaskType.hex);
                            n_3.Color = Brushes.LightGray;
                        }
                    }
                    else
                    {
                        // A failed Read resets UID, version and sector state but keeps the grid.
                        // The loop goes on with the remaining selected rows.
                        Clear();
                    }
                }
            }));
        }

        /// <summary>
        /// This function is called to check parameter and Send command to NFC-API  for writeing the Ntagi2c 
        /// </summary>              
        private void ExecuteCmd_NTAGWriteCommand(object arg)
        {
            // Queued on the Dispatcher like Read. Each selected row's current hex text is written
            // to its page.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                this.DataGridBackgroundColorTransparent();
                foreach (CardData item in this.SelectedNtagI2cData)
                {
                    ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
                    byte var = (byte)HexStringConverter.StringToByte(item.Block, MaskType.hex);
                    // Parses the row's Data text as edited in the grid. Writes send 4-byte pages,
                    // so the text should hold four bytes.
                    byte[] data = (byte[])HexStringConverter.StringToByteArray(item.Data, MaskType.hex);

                    // Page 2 needs confirmation in a Yes/No warning box. Only page 2 reaches this
                    // branch, so the first message is the one shown.
                    if (var == 2 )
                    {
                        string msg;
                        if (var == 2)
                        {
                            msg = "Do you really want to write to Page" + var + "\n" + "containing static lock bits?";
                        }
                        else
                        {
                            msg = "Do you really want to write to Page" + var + "\n" + "containing dynamic lock bits)?";
                        }
                        string title = "Lock Bits Warning";
                        MessageBoxButton button = MessageBoxButton.YesNo;
                        MessageBoxImage image = MessageBoxImage.Warning;
                        MessageBoxResult result_1 = MessageBox.Show(msg, title, button, image);
                        // Only Yes sends the Write. No skips this row and the loop continues with
                        // the next.
                        if (result_1 == MessageBoxResult.Yes)
                        {
                            {
                                ntagi2cData.ArgumentMap.Add("PageNo", new List<object>() { var, typeof(byte) });
                                ntagi2cData.ArgumentMap.Add("Data", new List<object>() { data, typeof(byte[]) });

                                ActionService.Ntagi2cData ret_write = this.m_provider.ExecuteNtagi2cCommand("Write", ntagi2cData); // Call Command to get response and status of command

                                // The grid is not refreshed after a Write. It still shows the text
                                // that was sent, and a failed Write only runs Clear.
                                if (ret_write.Status != (Int32)ExecuteStatus.EXEC_PASSED)
                                {
                                    Clear();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Every page other than 2 is written without a prompt.
                        ntagi2cData.ArgumentMap.Add("PageNo", new List<object>() { var, typeof(byte) });
                        ntagi2cData.ArgumentMap.Add("Data", new List<object>() { data, typeof(byte[]) });
                        ActionService.Ntagi2cData ret_write = this.m_provider.ExecuteNtagi2cCommand("Write", ntagi2cData); // Call Command to get response and status of command

                        if (ret_write.Status != (Int32)ExecuteStatus.EXEC_PASSED)
                        {
                            Clear();
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// This function is called to check parameter and Send command to NFC-API  for selection of sectors
        /// </summary>
        private void ExecuteCmd_NTAGSectorSelect(object arg)
        {
            // Runs right away on the calling thread, not through the Dispatcher, unlike Read,
            // Write and Fast Read.
            byte sektor_sel;
            sektor_sel = (byte)HexStringConverter.StringToByte(this.SelectedSector, MaskType.hex);

            ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
            ntagi2cData.ArgumentMap.Add("Sector", new List<object>() { sektor_sel, typeof(byte) });

            // The sector is sent as one byte, for example "02" gives 0x02.
            ActionService.Ntagi2cData ret_SectorSel = this.m_provider.ExecuteNtagi2cCommand("Sector Select", ntagi2cData); // Call Command to get response and status of command

            // On failure Clear sets valSelectedSector to "00", and the next line then overwrites
            // it with "-". On success the selected sector becomes the confirmed one.
            if (ret_SectorSel.Status != (Int32)ExecuteStatus.EXEC_PASSED)
            {
                Clear();
                this.valSelectedSector = "-";
            }
            else
            {
                this.valSelectedSector = this.m_SelectedSector;
            }
        }

        /// <summary>
        /// This function is called to check parameter and Send command to NFC-API  for getting version of the Ntagi2c
        /// And the version will present on textblock.
        /// </summary>
        private void ExecuteCmd_NTAG_GetVersion(object arg)
        {

            // Synchronous. It resets grid shading even though no page is read here.
            this.DataGridBackgroundColorTransparent();
            ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
            ActionService.Ntagi2cData ret_GetVersion = this.m_provider.ExecuteNtagi2cCommand("Get Version", ntagi2cData); // Call Command to get response and status of command

            // Requires a passed status and non-null data. The decoding below reads data[0] to
            // data[7], so the reply needs at least eight bytes.
            if (ret_GetVersion.Status == (Int32)ExecuteStatus.EXEC_PASSED && (byte[])ret_GetVersion.ArgumentMap["Data"][0] != null)
            {

                byte[] data = (byte[])ret_GetVersion.ArgumentMap["Data"][0];
                StringBuilder result = new StringBuilder();
                result.AppendFormat("Product Version Information" + "\n\n");
                // Each line pairs a padded label with the byte as hex text. The case labels below
                // expect ByteToString to give a "0x"-prefixed uppercase form such as "0x04".
                result.AppendFormat("  Fixed Value                  {0}" + "\n", HexStringConverter.ByteToString(data[0],MaskType.hex));
                string header_Byte = HexStringConverter.ByteToString(data[1], MaskType.hex);
                // The vendor switch has no default, so an unlisted vendor byte is printed bare,
                // without the trailing colon that the other fields add.
                switch (header_Byte)
                {
                    case "0x04":
                        header_Byte = "0x04: NXP Semiconductors";
                        break;
                }

                result.AppendFormat("  Vendor ID                    {0}" + "\n", header_Byte);

                header_Byte = HexStringConverter.ByteToString(data[2], MaskType.hex);
                switch (header_Byte)
                {
                    case "0x03":
                        header_Byte = "0x03: MIFARE Ultralight";
                        break;
                    case "0x04":
                        header_Byte = "0x04: NTAG";
                        break;
                }
                result.AppendFormat("  Product Type                 {0}" + "\n", header_Byte);

                // Subtype byte mapped to the texts in the cases. An unlisted value prints as its
                // hex followed by ":".
                header_Byte = HexStringConverter.ByteToString(data[3], MaskType.hex);
                switch (header_Byte)
                {
                    case "0x01":
                        header_Byte = "0x01: 17 pF";
                        break;
                    case "0x02":
                        header_Byte = "0x02: 50 pF";
                        break;
                    case "0x03":
                        header_Byte = "0x03: 17 pF, MUG UID";
                        break;
                    case "0x04":
                        header_Byte = "0x04: 50 pF, FDP";
                        break;
                    case "0x05":
                        header_Byte = "0x05: 50 pF, Field Detect, I²C";
                        break;
                    default:
                        header_Byte = header_Byte + ":";
                        break;
                }
                result.AppendFormat("  Product subtype              {0}" + "\n", header_Byte);

                // Major version byte 0 to 2 gets a decimal label. Other values print as hex with
                // ":".
                header_Byte = HexStringConverter.ByteToString(data[4], MaskType.hex);
                switch (header_Byte)
                {
                    case "0x00":
                        header_Byte = "0x00: 0";
                        break;
                    case "0x01":
                        header_Byte = "0x01: 1";
                        break;
                    case "0x02":
                        header_Byte = "0x02: 2";
                        break;
                    default:
                        header_Byte = header_Byte + ":";
                        break;
                }
                result.AppendFormat("  Major product version        {0}" + "\n", header_Byte);

                header_Byte = HexStringConverter.ByteToString(data[5], MaskType.hex);
                switch (header_Byte)
                {
                    case "0x00":
                        header_Byte = "0x00: V0";
                        break;
                    case "0x01":
                        header_Byte = "0x01: V1";
                        break;
                    case "0x02":
                        header_Byte = "0x02: V2";
                        break;
                    default:
                        header_Byte = header_Byte + ":";
                        break;
                }
                result.AppendFormat("  Minor product version        {0}" + "\n", header_Byte);

                // The storage size byte also sets m_MemorySize. For example, 0x15 gives MS5, and
                // 0x0E gives MS1. An unlisted byte gives undefined, which makes the configuration
                // methods fall back to page 0x00.
                header_Byte = HexStringConverter.ByteToString(data[6], MaskType.hex);
                string memory_size = "";
                switch (header_Byte)
                {
                    case "0x0B":
                        memory_size = "0x0B: 48 Bytes of user memory";
                        m_MemorySize = MemorySize.MS0;
                        break;
                    case "0x0E":
                        memory_size = "0x0E: 128 Bytes of user memory";
                        m_MemorySize = MemorySize.MS1;
                        break;
                    // 0x11 depends on data[5], the minor version. 0x01 there gives the 272-byte
                    // text and MS3. Any other value gives the 504-byte text and MS2.
                    case "0x11":
                        memory_size = "0x11: 504 Bytes of user memory";
                        m_MemorySize = MemorySize.MS2;
                        if (data[5] == 0x01)
                        {
                            memory_size = "0x11: 272 Bytes of user memory";
                            m_MemorySize = MemorySize.MS3;
                        }
                        break;
                    case "0x13":
                        memory_size = "0x13: 888 Bytes of user memory";
                        m_MemorySize = MemorySize.MS4;
                        break;
                    case "0x15":
                        memory_size = "0x15: 1904 Bytes of user memory";
                        m_MemorySize = MemorySize.MS5;
                        break;
                    default:
                        memory_size = header_Byte + ": Unknown memory size";
                        m_MemorySize = MemorySize.undefined;
                        break;

                }
                result.AppendFormat("  Storage size                 {0}" + "\n", memory_size);

                // Byte 7 is printed as hex with a fixed protocol text, whatever its value.
                result.AppendFormat("  Communication protocol type  {0}" + "\n", HexStringConverter.ByteToString(data[7], MaskType.hex) + ": Support ISO/IEC 14443-3 Type A");

                this.VersionInfo = result.ToString();


                // All returned bytes, not only the eight decoded above, go into ShareVersionInfo
                // as hex text.
                String temp = HexStringConverter.ByteArrayToString2(data, MaskType.hex);
                this.ShareVersionInfo = temp;
            }
            else
            {
                // Failure or null data empties both version strings through Clear. m_MemorySize
                // keeps its last value.
                Clear();
            }
        }

        /// <summary>
        /// This function is called to check parameter and Send command to NFC-API  for performing Fast read in Ntagi2c card
        /// </summary>
        private void ExecuteCmd_NTAGFastReadCommand(object arg)
        {
            // Queued on the Dispatcher. One Fast Read covers the range from SelectedStartAddr to
            // SelectedEndAddr.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();
                byte StartByte = 0;
                byte EndByte = 0;

                StartByte = HexStringConverter.StringToByte(this.SelectedStartAddr, MaskType.hex);
                EndByte = HexStringConverter.StringToByte(this.SelectedEndAddr, MaskType.hex);

                // Start holds the page count, not an address. For start "10" and end "13" it is
                // 0x13 - 0x10 + 1 = 4, so 16 bytes are expected. An end before the start gives a
                // count of 0 or less.
                int Start = EndByte - StartByte + 1;

                ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
                ntagi2cData.ArgumentMap.Add("StartAddr", new List<object>() { StartByte, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("EndAddr", new List<object>() { EndByte, typeof(byte) });

                ActionService.Ntagi2cData ret_fr = this.m_provider.ExecuteNtagi2cCommand("Fast Read", ntagi2cData); // Call Command to get response and status of command

                if (ret_fr.Status == (Int32)ExecuteStatus.EXEC_PASSED && (byte[])ret_fr.ArgumentMap["Data"][0] != null)
                {
                    byte[] data = (byte[])((byte[])ret_fr.ArgumentMap["Data"][0]).Clone();
                    // Rows change only when the reply length is exactly four bytes per page. A
                    // passed reply of any other length leaves the grid untouched and runs no
                    // Clear.
                    if (Start >= 0 && data.Length == (Start * 4))
                    {
                        for (int i = 0; i < Start; i++)
                        {
                            int iRecBufferStart = i * 4;
                            // The row is found by index StartByte + i, which never exceeds
                            // EndByte, at most 255, so it stays inside the 256-row grid.
                            CardData cardDataNo = this.m_NtagI2cData[StartByte + i];
                            byte[] tmp = new byte[] { data[iRecBufferStart], data[iRecBufferStart + 1], data[iRecBufferStart + 2], data[iRecBufferStart + 3] };
                            cardDataNo.Data = HexStringConverter.ByteArrayToString2(tmp, MaskType.hex);
                            cardDataNo.Color = Brushes.LightGray;
                        }
                    }
                }
                else
                {
                    // Reached when the status fails or the data is null. A length mismatch does
                    // not reach it.
                    Clear();
                }
            }));
        }

        /// <summary>
        /// Show Edit Configuration Dialog Box
        /// </summary>
        private void ExecuteCmd_EditUserConfiguration(object arg)
        {
            // The dialog gets the container and is owned by the main window, so it opens centered
            // over and in front of that window.
            NTAGI2C_EditUserConfiguration dialog = new NTAGI2C_EditUserConfiguration(this.m_container);
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowEditUserConfiguration();
        }

        /// <summary>
        /// Opens the ReadSessionRegister dialog with the same container and owner setup as the
        /// configuration dialog.
        /// </summary>
        private void ExecuteCmd_ReadSessionRegister(object arg)
        {
            ReadSessionRegister dialog = new ReadSessionRegister(this.m_container);
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowReadSessionRegister();
        }

        /// <summary>
        /// This function will read Session and Config register.
        /// </summary>
        public ActionService.Ntagi2cData Session_NTAG_Read(object arg)
        {
            // Page 0xF8 is read for MS4 and MS5, and page 0x00 for every other size, including
            // undefined. Get Version should run first so m_MemorySize matches the tag.
            byte var = 0;
            if (m_MemorySize == MemorySize.MS4 || m_MemorySize == MemorySize.MS5)
            {
                var = 0xF8;
            }

            ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
            ntagi2cData.ArgumentMap.Add("PageNo", new List<object>() { var, typeof(byte) }); // Fill the Arguments with command parameters
            ActionService.Ntagi2cData Ntagi2cData = this.m_provider.ExecuteNtagi2cCommand("Read", ntagi2cData);
            // On success the first eight reply bytes are copied into two 4-byte locals. The grid
            // is not touched and a failure does not run Clear. The caller gets the raw provider
            // result.
            if (Ntagi2cData.Status == (Int32)ExecuteStatus.EXEC_PASSED)
            {
                byte[] data = (byte[])((byte[])Ntagi2cData.ArgumentMap["Data"][0]).Clone();
                byte[] NC_REG = new byte[] { data[0], data[1], data[2], data[3] };
                byte[] LD_THRESHOLD = new byte[] { data[4], data[5], data[6], data[7] };
            }
            return Ntagi2cData;
        }

        /// <summary>
        /// Public entry to Get Version, so the configuration dialog can refresh m_MemorySize and
        /// the version texts.
        /// </summary>
        public void EditUserConfig_NTAG_GetVersion(object arg)
        {
            this.ExecuteCmd_NTAG_GetVersion(arg);
        }


        /// <summary>
        /// Reads the user configuration block. Page 0xE8 is used for MS4 and MS5, and 0x00
        /// otherwise. The four returned pages fill rows var to var+3 with no wrap, since the
        /// highest start, E8, plus 3 stays below FF.
        /// </summary>
        public ActionService.Ntagi2cData EditUserConfig_NTAG_Read(object arg)
        {
            this.DataGridBackgroundColorTransparent();

            byte var;
            switch (m_MemorySize)
            {
                case MemorySize.MS4:
                case MemorySize.MS5:
                    var = 0xE8;
                    break;
                default:
                    var = 0x00;
                    break;
            }

            ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
            ntagi2cData.ArgumentMap.Add("PageNo", new List<object>() { var, typeof(byte) }); // Fill the Arguments with command parameters

            ActionService.Ntagi2cData ret_Read = this.m_provider.ExecuteNtagi2cCommand("Read", ntagi2cData); // Call Command to get response and status of command

            if (ret_Read.Status == (Int32)ExecuteStatus.EXEC_PASSED)
            {
                byte[] readdata = (byte[])((byte[])ret_Read.ArgumentMap["Data"][0]).Clone();
                // Rows are taken by index, because var is a page number and the grid index equals
                // the page.
                var CurrentCard = this.m_NtagI2cData[var];
                CardData n_1 = m_NtagI2cData[var + 1];
                CardData n_2 = m_NtagI2cData[var + 2];
                CardData n_3 = m_NtagI2cData[var + 3];
                byte[] tmp_0 = new byte[] { readdata[0], readdata[1], readdata[2], readdata[3] };
                byte[] tmp_1 = new byte[] { readdata[4], readdata[5], readdata[6], readdata[7] };
                byte[] tmp_2 = new byte[] { readdata[8], readdata[9], readdata[10], readdata[11] };
                byte[] tmp_3 = new byte[] { readdata[12], readdata[13], readdata[14], readdata[15] };
                if (CurrentCard != null)
                {
                    CurrentCard.Data = HexStringConverter.ByteArrayToString2(tmp_0, MaskType.hex);
                    CurrentCard.Color = Brushes.LightGray;
                }

                if (n_1 != null)
                {
                    n_1.Data = HexStringConverter.ByteArrayToString2(tmp_1, MaskType.hex);
                    n_1.Color = Brushes.LightGray;
                }


                if (n_2 != null)
                {
                    n_2.Data = HexStringConverter.ByteArrayToString2(tmp_2, MaskType.hex);
                    n_2.Color = Brushes.LightGray;
                }

                if (n_3 != null)
                {
                    n_3.Data = HexStringConverter.ByteArrayToString2(tmp_3, MaskType.hex);
                    n_3.Color = Brushes.LightGray;
                }
            }
            else
            {
                // Failure runs Clear. The result is still returned, so the caller can check the
                // status.
                Clear();
            }
            return ret_Read;
        }

        /// <summary>
        /// Same pattern as EditUserConfig_NTAG_Read but starting at page 0xE3 for MS4 and MS5, so
        /// rows E3 to E6 are filled.
        /// </summary>
        public ActionService.Ntagi2cData AccessPwdConfig_NTAG_Read(object arg)
        {
            this.DataGridBackgroundColorTransparent();

            byte var;
            switch (m_MemorySize)
            {
                case MemorySize.MS4:
                case MemorySize.MS5:
                    var = 0xE3;
                    break;
                default:
                    var = 0x00;
                    break;
            }

            ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
            ntagi2cData.ArgumentMap.Add("PageNo", new List<object>() { var, typeof(byte) }); // Fill the Arguments with command parameters

            ActionService.Ntagi2cData ret_Read = this.m_provider.ExecuteNtagi2cCommand("Read", ntagi2cData); // Call Command to get response and status of command

            if (ret_Read.Status == (Int32)ExecuteStatus.EXEC_PASSED)
            {
                byte[] readdata = (byte[])((byte[])ret_Read.ArgumentMap["Data"][0]).Clone();
                var CurrentCard = this.m_NtagI2cData[var];
                CardData n_1 = m_NtagI2cData[var + 1];
                CardData n_2 = m_NtagI2cData[var + 2];
                CardData n_3 = m_NtagI2cData[var + 3];
                byte[] tmp_0 = new byte[] { readdata[0], readdata[1], readdata[2], readdata[3] };
                byte[] tmp_1 = new byte[] { readdata[4], readdata[5], readdata[6], readdata[7] };
                byte[] tmp_2 = new byte[] { readdata[8], readdata[9], readdata[10], readdata[11] };
                byte[] tmp_3 = new byte[] { readdata[12], readdata[13], readdata[14], readdata[15] };
                if (CurrentCard != null)
                {
                    CurrentCard.Data = HexStringConverter.ByteArrayToString2(tmp_0, MaskType.hex);
                    CurrentCard.Color = Brushes.LightGray;
                }

                if (n_1 != null)
                {
                    n_1.Data = HexStringConverter.ByteArrayToString2(tmp_1, MaskType.hex);
                    n_1.Color = Brushes.LightGray;
                }


                if (n_2 != null)
                {
                    n_2.Data = HexStringConverter.ByteArrayToString2(tmp_2, MaskType.hex);
                    n_2.Color = Brushes.LightGray;
                }

                if (n_3 != null)
                {
                    n_3.Data = HexStringConverter.ByteArrayToString2(tmp_3, MaskType.hex);
                    n_3.Color = Brushes.LightGray;
                }
            }
            else
            {
                Clear();
            }
            return ret_Read;
        }

        /// <summary>
        /// Writes eight bytes to two consecutive pages. The first page depends on memory size: for
        /// example MS2 writes 0x83 and 0x84, and MS4 or MS5 write 0xE8 and 0xE9. An undefined size
        /// uses 0x00.
        /// </summary>
        public ActionService.Ntagi2cData EditUserConfig_NTAG_Write(object arg, byte[] data)
        {
            byte var;
            switch (m_MemorySize)
            {
                case MemorySize.MS0:
                    var = 0x10;
                    break;
                case MemorySize.MS1:
                    var = 0x25;
                    break;
                case MemorySize.MS2:
                    var = 0x83;
                    break;
                case MemorySize.MS3:
                    var = 0xE3;
                    break;
                case MemorySize.MS4:
                case MemorySize.MS5:
                    var = 0xE8;
                    break;
                default:
                    var = 0x00;
                    break;
            }
            
                ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
                ActionService.Ntagi2cData ret_write = null;
                // One Ntagi2cData is reused for both writes. Its keys are removed after each call
                // so the next pass can add them again. Only the second write's result is returned.
                for (int i = 0; i < 2; i++)
                {
                    byte[] data1 = new byte[4];
                    // Page i takes data[i*4] to data[i*4+3], so data needs at least eight bytes.
                    Array.Copy(data, i * 4, data1, 0, 4);
                    ntagi2cData.ArgumentMap.Add("PageNo", new List<object>() { var, typeof(byte) });
                    ntagi2cData.ArgumentMap.Add("Data", new List<object>() { data1, typeof(byte[]) });

                    ret_write = this.m_provider.ExecuteNtagi2cCommand("Write", ntagi2cData); // Call Command to get response and status of command
                    ntagi2cData.ArgumentMap.Remove("PageNo");
                    ntagi2cData.ArgumentMap.Remove("Data");
                    var++;
                }
                // var is now two past the first page, so var-2 and var-1 are the two written rows.
                // Their text is set from data whatever the write statuses were, and their shading
                // is left as it was.
                CardData n_2 = m_NtagI2cData[var - 2];
                CardData n_3 = m_NtagI2cData[var - 1];
                byte[] tmp_2 = new byte[] { data[0], data[1], data[2], data[3] };
                byte[] tmp_3 = new byte[] { data[4], data[5], data[6], data[7] };

                if (n_2 != null)
                {
                    n_2.Data = HexStringConverter.ByteArrayToString2(tmp_2, MaskType.hex);
                    n_3.Data = HexStringConverter.ByteArrayToString2(tmp_3, MaskType.hex);
                }
            return ret_write;

        }

        /// <summary>
        /// Writes up to four pages downward from 0xE6 for MS4 and MS5. Page E6 gets data[12..15],
        /// E5 gets data[8..11], E4 gets data[4..7] and E3 gets data[0..3].
        /// </summary>
        public ActionService.Ntagi2cData AccessPwdConfig_NTAG_Write(object arg, byte[] data, UserConfigWrite uw)
        {
            byte var;
            switch (m_MemorySize)
            {
                case MemorySize.MS4:
                case MemorySize.MS5:
                    var = 0xE6;
                    break;
                default:
                    var = 0x00;
                    break;
            }

            ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
            ActionService.Ntagi2cData ret_write = null;
            for (int i = 3; i >= 0; i--)
            {
                // Skipped pages still decrement var, so the page-to-slice mapping stays fixed.
                // NO_PACK_PWD skips E6 and E5, NO_PWD skips E5, and NO_PACK skips E6. Any other
                // value writes all four pages.
                if (uw == UserConfigWrite.NO_PACK_PWD && (i == 2 || i == 3))
                {
                    var--;
                    continue;
                }
                else if (uw == UserConfigWrite.NO_PWD && i == 2)
                {
                    var--;
                    continue;
                }
                else if (uw == UserConfigWrite.NO_PACK && i == 3)
                {
                    var--;
                    continue;
                }
                byte[] data1 = new byte[4];
                // The slice for i = 3 ends at byte 15, so data needs 16 bytes unless that slice is
                // skipped.
                Array.Copy(data, i * 4, data1, 0, 4);
                ntagi2cData.ArgumentMap.Add("PageNo", new List<object>() { var, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("Data", new List<object>() { data1, typeof(byte[]) });

                ret_write = this.m_provider.ExecuteNtagi2cCommand("Write", ntagi2cData); // Call Command to get response and status of command
                ntagi2cData.ArgumentMap.Remove("PageNo");
                ntagi2cData.ArgumentMap.Remove("Data");
                var--;


            }
            // After four decrements from E6, var is E2, so rows E3 and E4 get data[0..3] and
            // data[4..7]. That matches the two lowest pages written.
            CardData n_2 = m_NtagI2cData[var + 1];
            CardData n_3 = m_NtagI2cData[var + 2];
            byte[] tmp_2 = new byte[] { data[0], data[1], data[2], data[3] };
            byte[] tmp_3 = new byte[] { data[4], data[5], data[6], data[7] };

            if (n_2 != null)
            {
                n_2.Data = HexStringConverter.ByteArrayToString2(tmp_2, MaskType.hex);
                n_3.Data = HexStringConverter.ByteArrayToString2(tmp_3, MaskType.hex);
            }

            // Result of the last write sent, which is page E3. It is null only if every page was
            // skipped.
            return ret_write;

        }

        /// <summary>
        /// Reads four pages starting at the lock byte page chosen by the caller: 02, E2 or E0, with
        /// 00 for any other value. It fills those four rows in the grid.
        /// </summary>
        public ActionService.Ntagi2cData Ev1LockBytes_NTAG_Read(object arg, LockBytesPage LKByte)
        {
            this.DataGridBackgroundColorTransparent();

            byte var;
            switch (LKByte)
            {
                case LockBytesPage.PageX02:
                    var = 0x02;
                    break;
                case LockBytesPage.PageXE2:
                    var = 0xE2;
                    break;
                case LockBytesPage.PageXE0:
                    var = 0xE0;
                    break;
                default:
                    var = 0x00;
                    break;
            }

            ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
            ntagi2cData.ArgumentMap.Add("PageNo", new List<object>() { var, typeof(byte) }); // Fill the Arguments with command parameters
            ActionService.Ntagi2cData ret_Read = this.m_provider.ExecuteNtagi2cCommand("Read", ntagi2cData); // Call Command to get response and status of command

            if (ret_Read.Status == (Int32)ExecuteStatus.EXEC_PASSED)
            {
                byte[] readdata = (byte[])((byte[])ret_Read.ArgumentMap["Data"][0]).Clone();
                // The start page plus 3 stays within the grid for each listed page. For example,
                // E0 fills rows E0 to E3.
                var CurrentCard = this.m_NtagI2cData[var];
                CardData n_1 = m_NtagI2cData[var + 1];
                CardData n_2 = m_NtagI2cData[var + 2];
                CardData n_3 = m_NtagI2cData[var + 3];
                byte[] tmp_0 = new byte[] { readdata[0], readdata[1], readdata[2], readdata[3] };
                byte[] tmp_1 = new byte[] { readdata[4], readdata[5], readdata[6], readdata[7] };
                byte[] tmp_2 = new byte[] { readdata[8], readdata[9], readdata[10], readdata[11] };
                byte[] tmp_3 = new byte[] { readdata[12], readdata[13], readdata[14], readdata[15] };
                if (CurrentCard != null)
                {
                    CurrentCard.Data = HexStringConverter.ByteArrayToString2(tmp_0, MaskType.hex);
                    CurrentCard.Color = Brushes.LightGray;
                }

                if (n_1 != null)
                {
                    n_1.Data = HexStringConverter.ByteArrayToString2(tmp_1, MaskType.hex);
                    n_1.Color = Brushes.LightGray;
                }


                if (n_2 != null)
                {
                    n_2.Data = HexStringConverter.ByteArrayToString2(tmp_2, MaskType.hex);
                    n_2.Color = Brushes.LightGray;
                }

                if (n_3 != null)
                {
                    n_3.Data = HexStringConverter.ByteArrayToString2(tmp_3, MaskType.hex);
                    n_3.Color = Brushes.LightGray;
                }
            }
            else
            {
                Clear();
            }
            return ret_Read;
        }

        /// <summary>
        /// This function is called to check parameter and to show EV1LockBytes command window.
        /// </summary>
        private void ExecuteCmd_EV1LockBytes(object arg)
        {
            // Opens the lock bytes dialog preloaded from the grid text of page 02, not from a
            // fresh read. A stale or unread grid therefore shows stale bits.
            byte[] pagedata_Static_LockBytes;
            // Parsed with DataMask, which is hex. The row text must hold at least four bytes,
            // because bytes 2 and 3 are copied next.
            pagedata_Static_LockBytes = (byte[])HexStringConverter.StringToByteArray(this.m_NtagI2cData[2].Data, this.DataMask);
            lockBpage_static_data.val[0] = pagedata_Static_LockBytes[2];
            lockBpage_static_data.val[1] = pagedata_Static_LockBytes[3];

            // Both lock byte holders are passed by reference, along with WindowName.NTAG21xPage,
            // so the dialog sees and changes the same objects this model keeps.
            NTAGI2C_EV1LockBytes dialog = new NTAGI2C_EV1LockBytes(this.m_container, lockBpage_static_data, lockBpage_dynamic_data, WindowName.NTAG21xPage);
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowEV1LockBytes();
        }

        /// <summary>
        /// Writes page 02 as {0x00, 0x00, lockBits[0], lockBits[1]}. For example, lockBits {0xF0,
        /// 0x0F} sends 00 00 F0 0F. The first two bytes of the page are always sent as zero.
        /// </summary>
        public ActionService.Ntagi2cData LockBytes_WritePage02(object arg, byte[] lockBits)
        {
            byte var = 0x02;

            byte[] data = new byte[4] { 0x00, 0x00, lockBits[0], lockBits[1] };

            ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
            ntagi2cData.ArgumentMap.Add("PageNo", new List<object>() { var, typeof(byte) }); // Fill the Arguments with command parameters
            ntagi2cData.ArgumentMap.Add("Data", new List<object>() { data, typeof(byte[]) }); // Fill the Arguments with command parameters

            ActionService.Ntagi2cData ret_Lbits = this.m_provider.ExecuteNtagi2cCommand("Write", ntagi2cData); // Call Command to get response and status of command

            // Only a passed write updates row 02's text. The shading is left unchanged.
            if (ret_Lbits.Status == (Int32)ExecuteStatus.EXEC_PASSED)
            {
                CardData CurrentCard = this.m_NtagI2cData[var];
                byte[] tmp = new byte[] { data[0], data[1], data[2], data[3] };

                if (CurrentCard != null)
                {
                    CurrentCard.Data = HexStringConverter.ByteArrayToString2(tmp, MaskType.hex);
                }
            }

            return ret_Lbits;
        }

        /// <summary>
        /// Writes page E2 as {lockBits[0], 0x00, lockBits[1], 0x00}, so the lock bits go to bytes 0
        /// and 2 and zeros go to bytes 1 and 3.
        /// </summary>
        public ActionService.Ntagi2cData LockBytes_WritePage_E2_1K(object arg, byte[] lockBits)
        {
            byte var = 0xE2;

            byte[] data = new byte[4] { lockBits[0], 0x00, lockBits[1], 0x00 };

            ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
            ntagi2cData.ArgumentMap.Add("PageNo", new List<object>() { var, typeof(byte) }); // Fill the Arguments with command parameters
            ntagi2cData.ArgumentMap.Add("Data", new List<object>() { data, typeof(byte[]) }); // Fill the Arguments with command parameters

            ActionService.Ntagi2cData ret_Lbits = this.m_provider.ExecuteNtagi2cCommand("Write", ntagi2cData); // Call Command to get response and status of command

            if (ret_Lbits.Status == (Int32)ExecuteStatus.EXEC_PASSED)
            {
                CardData CurrentCard = this.m_NtagI2cData[var];
                byte[] tmp = new byte[] { data[0], data[1], data[2], data[3] };

                if (CurrentCard != null)
                {
                    CurrentCard.Data = HexStringConverter.ByteArrayToString2(tmp, MaskType.hex);
                }
            }

            return ret_Lbits;
        }

        /// <summary>
        /// Writes three lock bytes and a trailing zero to the page the caller names. On success the
        /// row at that page index gets the same four bytes.
        /// </summary>
        public ActionService.Ntagi2cData LockBytes_WritePage_2K(object arg, byte[] lockBits, byte PageNr)
        {
            byte[] data = new byte[4] { lockBits[0], lockBits[1], lockBits[2], 0x00 };

            ActionService.Ntagi2cData ntagi2cData = new ActionService.Ntagi2cData();
            ntagi2cData.ArgumentMap.Add("PageNo", new List<object>() { PageNr, typeof(byte) }); // Fill the Arguments with command parameters
            ntagi2cData.ArgumentMap.Add("Data", new List<object>() { data, typeof(byte[]) }); // Fill the Arguments with command parameters

            ActionService.Ntagi2cData ret_Lbits = this.m_provider.ExecuteNtagi2cCommand("Write", ntagi2cData); // Call Command to get response and status of command

            if (ret_Lbits.Status == (Int32)ExecuteStatus.EXEC_PASSED)
            {
                CardData CurrentCard = this.m_NtagI2cData[PageNr];
                byte[] tmp = new byte[] { data[0], data[1], data[2], data[3] };

                if (CurrentCard != null)
                {
                    CurrentCard.Data = HexStringConverter.ByteArrayToString2(tmp, MaskType.hex);
                }
            }

            return ret_Lbits;
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Sets every row back to transparent. Commands call it first so that gray marks only this
        /// command's pages.
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            for (int i = 0; i < m_NtagI2cData.Count; i++)
            {
                m_NtagI2cData[i].Color = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Shades the row of the given start address. The parameter shadows the field of the same
        /// name, so the argument is what gets parsed.
        /// </summary>
        private void StartPageIndication(string m_SelectedStartAddr)
        {
            byte start_no = 0;
            start_no = (byte)HexStringConverter.StringToByte(m_SelectedStartAddr, MaskType.hex);
            m_NtagI2cData[start_no].Color = Brushes.LightGray;
        }

        /// <summary>
        /// Resets the shared CommObjectsISO singleton to four-byte UID size and nulls all three UID
        /// buffers. This changes state outside this model.
        /// </summary>
        private void SetUIDasNull()
        {
            CommObjectsISO.Instance.uid_size = UID_SIZE.Four_Byte;
            CommObjectsISO.Instance.m_uidFourByte = null;
            CommObjectsISO.Instance.m_uidSevenByte = null;
            CommObjectsISO.Instance.m_uidTenByte = null;
        }

        /// <summary>
        /// Runs after any failed command. It resets UID state, both version texts and both sector
        /// values to "00", but leaves the grid and the addresses alone.
        /// </summary>
        private void Clear()
        {
            SetUIDasNull();
            this.ShareVersionInfo = "";
            this.VersionInfo = null;
            this.SelectedSector = this.m_SectorList.First<string>();
            this.valSelectedSector = this.m_SectorList.First<string>();
        }
        /// <summary>
        /// Rebuilds the 256 default rows inside the same collection instance, so bindings get
        /// collection change notices rather than a property change. Nothing happens when the grid
        /// is null or empty.
        /// </summary>
        private void ClearNTagI2cGrid()
        {
            if (m_NtagI2cData != null && m_NtagI2cData.Count > 0)
            {
                m_NtagI2cData.Clear();
                for (int rowIter = 0; rowIter <= 0xff; rowIter++)
                {
                    string i = string.Format("{0:X2}", rowIter);
                    this.m_NtagI2cData.Add(new CardData(i, "00000000", Brushes.Transparent, false));
                }
            }
        }

        /// <summary>
        /// Idle reset. It clears version and sector state like Clear but keeps the shared UID, then
        /// resets the addresses and the grid. EndAddrList.Last is "FF" unless the setter has
        /// appended an unmatched value.
        /// </summary>
        private void ClearULEV1Data(object arg)
        {
            this.ShareVersionInfo = "";
            this.VersionInfo = null;
            this.SelectedSector = this.m_SectorList.First<string>();
            this.valSelectedSector = this.m_SectorList.First<string>();
            this.SelectedStartAddr = this.StartAddrList.First<string>();
            this.SelectedEndAddr = this.EndAddrList.Last<string>();
            ClearNTagI2cGrid();
        }

        /// <summary>
        /// Full reset for profile close, RF reset, RequestA and field off. It runs Clear, which
        /// includes the UID reset, then resets the addresses and rebuilds the grid.
        /// </summary>
        private void ClearAll(object arg)
        {
            Clear();
            this.SelectedStartAddr = this.StartAddrList.First<string>();
            this.SelectedEndAddr = this.EndAddrList.Last<string>();
            ClearNTagI2cGrid();
        }
        #endregion
    }
}
