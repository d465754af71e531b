/*
 * Backs a WPF view of a 40-block ICODE SLIX-S tag memory map by keeping one grid row per block and
 * a set of bindable input and display properties. Each bound command queues its work on the
 * model's dispatcher, builds an ICodeData argument map, and calls the provider's
 * ExecuteICodeCommand by name. It then writes the reply back into grid rows or display strings.
 * The read, write, lock and security-status commands share state: the row collection, the selected
 * start address and the block count, which the grid selection setter keeps in step. An RF reset
 * event runs ClearAll to rebuild the same defaults the constructor creates, while ApplyProtocol
 * forwards a card-type flag to a separate ActionService.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using System.Linq;
using System.Windows.Media;
using System.Collections;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GALRENIA.Resources;
using GALRENIA.Log;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Events;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd;
using ActionService;


namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// View model for the SLIX-S memory page, registered with the base class under the display name
    /// passed to the base constructor.
    /// </summary>
    public class ICodeSLIX_S_MemoryModel : BaseModel, IICodeSLIX_S_MemoryModel
    {
        /// <summary>
        /// Resolved from the container under the name "ICodeProvider"; every command is sent
        /// through its ExecuteICodeCommand, and its CanExecuteICodeCommand decides whether any
        /// command is enabled.
        /// </summary>
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;
        readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Created directly in the constructor rather than resolved from the container, and read
        /// only by ApplyProtocol.
        /// </summary>
        private readonly ITypeBDao m_typebService;

        /// <summary>
        /// Backing fields for the Cmd_ properties; each is created on the first read of its
        /// property and reused afterwards.
        /// </summary>
        RelayCommand m_SLIX_S_ReadBlockCommand, m_SLIX_S_WriteBlockCommand, m_SLIX_S_LockBlockCommand, m_SLIX_S_WriteAFICommand,
            m_SLIX_S_LockAFICommand, m_SLIX_S_WriteDSFIDCommand, m_SLIX_S_LockDSFIDCommand, m_SLIX_S_SetEASCommand
            , m_SLIX_S_ReSetEASCommand, m_SLIX_S_LockEASCommand, m_SLIX_S_WriteEASIDCommand, m_SLIX_S_EASAlarmCommand,
            m_SLIX_S_GetSystemInformationCommand, m_SLIX_S_GetMultiBlockSecurityStatusCommand;

        /// <summary>
        /// Scratch list of the 40 two-digit hex block labels, copied into StartAddrList; ClearAll
        /// replaces it with a fresh list.
        /// </summary>
        ObservableCollection<string> start;
        /// <summary>
        /// Grid rows, one per block, where row index i carries the label for block i in hex. The
        /// multi-block commands index this collection by block number and rely on that match.
        /// </summary>
        ObservableCollection<SLIX_S_CardData> m_SLIX_S_Data;
        ObservableCollection<string> m_StartAddrList;
        /// <summary>
        /// Block count used by read and write, kept in step with the grid selection by the
        /// SelectedSLIX_S_Data setter.
        /// </summary>
        byte m_NoofBlocks = 0x01;
        /// <summary>
        /// Separate block count read only by the security-status command; ClearAll puts it back to
        /// 1.
        /// </summary>
        byte m_GetMutiBlockSecuritySettings_BlockNo = 0x01;
        /// <summary>
        /// Once set through their properties, the EAS ID and mask hold exactly four hex digits.
        /// </summary>
        string m_SelectedStartAddr, m_EASID, m_EASID_Alarm, m_EASMaskLength, m_EASMask;
        bool m_EASchk;
        SolidColorBrush m_EASAlarmColor;

        string m_GSI_DSFID, m_GSI_AFI, m_GSI_MemorySize, m_GSI_BlockSize;
        /// <summary>
        /// Holds the grid's current selection as a plain IList whose items are cast to
        /// SLIX_S_CardData.
        /// </summary>
        IList m_SelectedSLIX_S_Data;
        string m_AFI, m_DSFID;
        string m_selUIDtxt, m_selStatustxt; SolidColorBrush m_selStatustxtcolor;
        /// <summary>
        /// Wires up the provider and the reset subscription, then builds the same defaults ClearAll
        /// builds. Subscribing with ThreadOption.UIThread makes ClearAll run on the UI thread, and
        /// the final true keeps a strong reference to this subscriber.
        /// </summary>
        public ICodeSLIX_S_MemoryModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE SLI(X)-S Memory ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>("ICodeProvider");
            IEventAggregator m_eventAggregator1 = m_eventAggregator;
            m_eventAggregator1.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            start = new ObservableCollection<string>();
            m_typebService = new ActionService.ActionService();
            m_SLIX_S_Data = new ObservableCollection<SLIX_S_CardData>();
            // Labels use "{0:X2}", so i = 10 gives "0A" and i = 39 gives "27"; the commands later
            // parse these same labels back into block numbers with StringToByte.
            for (int i = 0; i <= 39; i++) {
                string str = string.Format("{0:X2}", i);
                string str2 = "Unknown";

                m_SLIX_S_Data.Add(new SLIX_S_CardData(str, "00000000", str2, Brushes.Transparent, false));
                start.Add(str);
            }
            // The first row starts selected and "00" is the start address; this assigns the fields
            // directly, so the selection setter's side effects do not run here.
            m_SelectedSLIX_S_Data = new List<SLIX_S_CardData>() { m_SLIX_S_Data.First() };
            m_StartAddrList = new ObservableCollection<string>(start);
            m_SelectedStartAddr = m_StartAddrList.First();

            // The unselected status text is set only when the provider reports no selected UID;
            // otherwise these three properties stay null until ClearAll runs.
            if (m_provider.SelectedUid == "") {
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = "";
            }

            // Assigning through the properties pads the EAS ID and mask to "0000", while the mask
            // length stays "00" because its setter does no formatting.
            SLIX_S_EASID = "00"; SLIX_S_EASMask = "00"; SLIX_S_EASMaskLength = "00"; SLIX_S_EASchk = false; SLIX_S_AFI = "00"; SLIX_S_DSFID = "00";
        }

        #region Properties

        /// <summary>
        /// Replacing the collection raises a change notification so the grid rebinds; ClearAll
        /// relies on this.
        /// </summary>
        public ObservableCollection<SLIX_S_CardData> ICodeSLIX_S_Data
        {
            get { return m_SLIX_S_Data; }
            set { m_SLIX_S_Data = value; Notify("ICodeSLIX_S_Data"); }
        }

        /// <summary>
        /// Feeds the start address and block count that the block commands read. An empty selection
        /// changes neither, but the notification is raised in every case.
        /// </summary>
        public IList SelectedSLIX_S_Data
        {
            get { return m_SelectedSLIX_S_Data; }
            set
            {
                m_SelectedSLIX_S_Data = value;
                if (m_SelectedSLIX_S_Data.Count == 1) {
                    SLIX_S_CardData busobj = (SLIX_S_CardData)m_SelectedSLIX_S_Data[0];
                    SelectedStartAddr = busobj.Block;
                    SLIX_S_NoOfBlocks = 1;
                } else if (m_SelectedSLIX_S_Data.Count > 1) {
                    // A multi-row selection sets the block count to the number of selected rows,
                    // so selecting 5 rows gives 5 blocks. A single row instead moves
                    // the start address to that row and sets the count to 1.
                    SLIX_S_NoOfBlocks = (byte)(m_SelectedSLIX_S_Data.Count);
                }
                Notify("SelectedSLIX_S_Data");
            }
        }

        public ObservableCollection<string> StartAddrList
        {
            get { return m_StartAddrList; }
            set { m_StartAddrList = value; Notify("StartAddrList"); }
        }

        public string SLIX_S_EASID
        {
            get { return m_EASID; }
            set
            {
                m_EASID = value;
                // Convert.ToInt32 parses the text as hex and throws on non-hex characters or an
                // empty string. A valid value is stored zero-padded to four hex
                // digits, so "12" becomes "0012".
                int EASIDToint = Convert.ToInt32(m_EASID, 16);
                m_EASID = EASIDToint.ToString("X4");
                Notify("SLIX_S_EASID");
            }
        }

        public string SLIX_S_EASID_Alarm
        {
            get { return m_EASID_Alarm; }
            set { m_EASID_Alarm = value; Notify("SLIX_S_EASID_Alarm"); }
        }
        public string SLIX_S_EASMaskLength
        {
            get { return m_EASMaskLength; }
            set { m_EASMaskLength = value; Notify("SLIX_S_EASMaskLength"); }
        }

        public SolidColorBrush SLIX_S_EASAlarmColor
        {
            get { return m_EASAlarmColor; }
            set { m_EASAlarmColor = value; Notify("SLIX_S_EASAlarmColor"); }
        }
        public bool SLIX_S_EASchk
        {
            get { return m_EASchk; }
            set { m_EASchk = value; Notify("SLIX_S_EASchk"); }
        }
        public string SLIX_S_EASMask
        {
            get { return m_EASMask; }
            set
            {
                m_EASMask = value;
                // Same rule as the EAS ID: hex parse with four-digit zero padding, so "5" is
                // stored as "0005". Anything non-hex throws out of the setter.
                int MaskToint = Convert.ToInt32(m_EASMask, 16);
                m_EASMask = MaskToint.ToString("X4");
                Notify("SLIX_S_EASMask");
            }
        }

        public string SLIX_S_GSI_DSFID
        {
            get { return m_GSI_DSFID; }
            set { m_GSI_DSFID = value; Notify("SLIX_S_GSI_DSFID"); }
        }

        public string SLIX_S_GSI_AFI
        {
            get { return m_GSI_AFI; }
            set { m_GSI_AFI = value; Notify("SLIX_S_GSI_AFI"); }
        }

        public string SLIX_S_GSI_MemorySize
        {
            get { return m_GSI_MemorySize; }
            set { m_GSI_MemorySize = value; Notify("SLIX_S_GSI_MemorySize"); }
        }

        public string SLIX_S_GSI_BlockSize
        {
            get { return m_GSI_BlockSize; }
            set { m_GSI_BlockSize = value; Notify("SLIX_S_GSI_BlockSize"); }
        }

        public string SelectedStartAddr
        {
            get { return m_SelectedStartAddr; }
            set { m_SelectedStartAddr = value; Notify("SelectedStartAddr"); }
        }

        /// <summary>
        /// Stored as a byte, so the selection setter casts the row count down to this range.
        /// </summary>
        public byte SLIX_S_NoOfBlocks
        {
            get { return m_NoofBlocks; }
            set { m_NoofBlocks = value; Notify("SLIX_S_NoOfBlocks"); }
        }

        public byte SLIX_S_GetMutiBlockSecuritySettings_BlockNo
        {
            get { return m_GetMutiBlockSecuritySettings_BlockNo; }
            // The change notification uses this property's name, so bindings to this property are
            // told when it changes.
            set { m_GetMutiBlockSecuritySettings_BlockNo = value; Notify("SLIX_S_GetMutiBlockSecuritySettings_BlockNo"); }
        }

        public string SLIX_S_AFI
        {
            get { return m_AFI; }
            set { m_AFI = value; Notify("SLIX_S_AFI"); }
        }
        public string SLIX_S_DSFID
        {
            get { return m_DSFID; }
            set { m_DSFID = value; Notify("SLIX_S_DSFID"); }
        }

        public string SelUIDtxt
        {
            get { return m_selUIDtxt; }
            set { m_selUIDtxt = value; Notify("SelUIDtxt"); }
        }
        public string SelStatustxt
        {
            get { return m_selStatustxt; }
            set { m_selStatustxt = value; Notify("SelStatustxt"); }
        }
        public SolidColorBrush SelStatustxtcolor
        {
            get { return m_selStatustxtcolor; }
            set { m_selStatustxtcolor = value; Notify("SelStatustxtcolor"); }
        }

        #endregion

        #region commands

        /// <summary>
        /// Each Cmd_ property pairs one Execute method with the shared CanExecuteCommand gate.
        /// </summary>
        public ICommand Cmd_SLIX_S_ReadBlockCommand
        {
            get { return m_SLIX_S_ReadBlockCommand ?? (m_SLIX_S_ReadBlockCommand = new RelayCommand(ExecuteSLIX_S_ReadBlockCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_SLIX_S_WriteBlockCommand
        {
            get { return m_SLIX_S_WriteBlockCommand ?? (m_SLIX_S_WriteBlockCommand = new RelayCommand(ExecuteSLIX_S_WriteBlockCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_SLIX_S_LockBlockCommand
        {
            get { return m_SLIX_S_LockBlockCommand ?? (m_SLIX_S_LockBlockCommand = new RelayCommand(ExecuteSLIX_S_LockBlockCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_SLIX_S_WriteAFICommand
        {
            get { return m_SLIX_S_WriteAFICommand ?? (m_SLIX_S_WriteAFICommand = new RelayCommand(ExecuteSLIX_S_WriteAFICommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX_S_LockAFICommand
        {
            get { return m_SLIX_S_LockAFICommand ?? (m_SLIX_S_LockAFICommand = new RelayCommand(ExecuteSLIX_S_LockAFICommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX_S_WriteDSFIDCommand
        {
            get { return m_SLIX_S_WriteDSFIDCommand ?? (m_SLIX_S_WriteDSFIDCommand = new RelayCommand(ExecuteSLIX_S_WriteDSFIDCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_SLIX_S_LockDSFIDCommand
        {
            get { return m_SLIX_S_LockDSFIDCommand ?? (m_SLIX_S_LockDSFIDCommand = new RelayCommand(ExecuteSLIX_S_LockDSFIDCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_SLIX_S_SetEASCommand
        {
            get { return m_SLIX_S_SetEASCommand ?? (m_SLIX_S_SetEASCommand = new RelayCommand(ExecuteSLIX_S_SetEASCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_SLIX_S_ReSetEASCommand
        {
            get { return m_SLIX_S_ReSetEASCommand ?? (m_SLIX_S_ReSetEASCommand = new RelayCommand(ExecuteSLIX_S_ReSetEASCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_SLIX_S_LockEASCommand
        {
            get { return m_SLIX_S_LockEASCommand ?? (m_SLIX_S_LockEASCommand = new RelayCommand(ExecuteSLIX_S_LockEASCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_SLIX_S_WriteEASIDCommand
        {
            get { return m_SLIX_S_WriteEASIDCommand ?? (m_SLIX_S_WriteEASIDCommand = new RelayCommand(ExecuteSLIX_S_WriteEASIDCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_SLIX_S_EASAlarmCommand
        {
            get { return m_SLIX_S_EASAlarmCommand ?? (m_SLIX_S_EASAlarmCommand = new RelayCommand(ExecuteSLIX_S_EASAlarmCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_SLIX_S_GetSystemInformationCommand
        {
            get { return m_SLIX_S_GetSystemInformationCommand ?? (m_SLIX_S_GetSystemInformationCommand = new RelayCommand(ExecuteSLIX_S_GetSystemInformationCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_SLIX_S_GetMultiBlockSecurityStatusCommand
        {
            get { return m_SLIX_S_GetMultiBlockSecurityStatusCommand ?? (m_SLIX_S_GetMultiBlockSecurityStatusCommand = new RelayCommand(ExecuteSLIX_S_GetMultiBlockSecurityStatusCommand, CanExecuteCommand)); }
        }

        #endregion


        /// <summary>
        /// Resets the highlight on indexes 0 to 39, so the collection must hold at least 40 rows.
        /// Commands call it first so that only the rows touched by the current command end up light
        /// grey.
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            for (int i = 0; i <= 39; i++) {
                m_SLIX_S_Data[i].Color = Brushes.Transparent; ;
            }
        }

        /// <summary>
        /// Every command shares this gate, so the provider enables or disables all of them
        /// together.
        /// </summary>
        bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteICodeCommand();
        }

        /// <summary>
        /// Queues the read on the dispatcher at Normal priority and returns immediately, so the
        /// grid updates after the command handler has returned. One SLIX_S_ReadBlock call is made
        /// per block.
        /// </summary>
        private void ExecuteSLIX_S_ReadBlockCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try {

                    #region code
                    DataGridBackgroundColorTransparent();

                    ICodeData argumentMap = new ICodeData();

                    byte option = (byte)0x00;
                    // The start block is the selected label parsed back from hex, so "0A" gives
                    // block 10.
                    byte StartBlock = (byte)HexStringConverter.StringToByte(SelectedStartAddr, MaskType.MaskWidth0);
                    byte NoOfBlocks = SLIX_S_NoOfBlocks;

                    argumentMap.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
                    argumentMap.ArgumentMap.Add("FirstBlock", new List<object> { StartBlock, typeof(byte) });

                    // A count of 0 matches neither branch, so nothing is read and only the
                    // highlighting is cleared.
                    if (NoOfBlocks == 1) {
                        ICodeData dataMap = m_provider.ExecuteICodeCommand("SLIX_S_ReadBlock", argumentMap);
                        // A non-zero status or a null Data entry leaves the row's text unchanged
                        // and its colour transparent.
                        if (dataMap.Status == 0 && dataMap.ArgumentMap["Data"][0] != null) {
                            byte[] blockData = (byte[])(dataMap.ArgumentMap["Data"][0] as byte[]).Clone();
                            // The single-block path finds its row by label with a case-insensitive
                            // compare, rather than by index as the multi-block path does.
                            var item_to_update = m_SLIX_S_Data.Where(item_to_update1 => item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            // Only the first four reply bytes are shown. A shorter reply throws,
                            // and the catch below reports the error.
                            byte[] returnblockData = new byte[4] { blockData[0], blockData[1], blockData[2], blockData[3] };
                            if (item_to_update != null) {
                                item_to_update.Data = HexStringConverter.ByteArrayToString2(returnblockData, MaskType.MaskWidth0);
                                item_to_update.Color = Brushes.LightGray;
                            }
                        }
                    } else if (NoOfBlocks > 1) {
                        // NoofBlocks is added to the map, yet each loop pass still asks for a
                        // single block at FirstBlock.
                        argumentMap.ArgumentMap.Add("NoofBlocks", new List<object> { NoOfBlocks, typeof(byte) });
                        // The whole range is checked before anything is read. Start 36 with 4
                        // blocks gives 40, so blocks 36 to 39 are read; start 37 with 4 gives 41,
                        // so nothing is read and the message is shown.
                        if (StartBlock + NoOfBlocks <= 40) {
                            ICodeData dataMap = null;
                            for (int i = 0; i < NoOfBlocks; i++) {
                                byte temp1 = Convert.ToByte(StartBlock + i);
                                // The same argument map is reused across passes and only
                                // FirstBlock is overwritten, so the option and count entries carry
                                // over to each call.
                                argumentMap.ArgumentMap["FirstBlock"][0] = temp1;
                                dataMap = m_provider.ExecuteICodeCommand("SLIX_S_ReadBlock", argumentMap);

                                if (dataMap.Status == 0 && dataMap.ArgumentMap["Data"][0] != null) {

                                    byte[] blockData = (byte[])(dataMap.ArgumentMap["Data"][0] as byte[]).Clone();
                                    int temp = 0;
                                    // The row is picked by index rather than by label, which
                                    // depends on row i holding block i.
                                    var item_to_update = m_SLIX_S_Data[StartBlock + i];
                                    byte[] returnblockData = new byte[4] { blockData[0], blockData[temp + 1], blockData[temp + 2], blockData[temp + 3] };
                                    item_to_update.Data = HexStringConverter.ByteArrayToString2(returnblockData, MaskType.MaskWidth0);
                                    item_to_update.Color = Brushes.LightGray;
                                }
                            }
                        } else {
                            MessageBox.Show("Accessible blocks for SLIX-S Card type: Block 1 to 40", "ICodeCommand SLIX-S MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                    }

                    #endregion

                } catch (Exception) {
                    MessageBox.Show("SLIX-S: Error in Read operation. Contact application team.", "ICodeCommand SLIX-S", MessageBoxButton.OK, MessageBoxImage.Hand);
                }

            }));
        }

        /// <summary>
        /// Sends one SLIX_S_WriteBlock per block, taking each block's bytes from that row's Data
        /// text, so edits made in the grid are what gets written.
        /// </summary>
        private void ExecuteSLIX_S_WriteBlockCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try {

                    DataGridBackgroundColorTransparent();

                    #region code

                    byte StartBlock = (byte)HexStringConverter.StringToByte(SelectedStartAddr, MaskType.MaskWidth0);
                    // Held as a ushort here, so the NoofBlocks entry is typed ushort, unlike the
                    // byte entry the read command sends.
                    ushort NoOfBlocks = SLIX_S_NoOfBlocks;
                    byte[] Blkdata = null;

                    for (int i = 0; i < NoOfBlocks; i++) {
                        // Unlike the read, the limit is checked per block, so earlier blocks are
                        // already written when the message appears. Start 38 with 4 blocks writes
                        // 38 and 39, then shows the message and stops.
                        if (i + StartBlock < 40) {
                            var item_update = m_SLIX_S_Data[StartBlock + i];
                            byte Blockno = (byte)(i + StartBlock);
                            Blkdata = HexStringConverter.StringToByteArray(item_update.Data, MaskType.MaskWidth0);
                            ICodeData argumentMap = new ICodeData();

                            // Each block gets a new map holding its data, its block number under
                            // "PageNo", and the total block count.
                            argumentMap.ArgumentMap.Add("Data", new List<object> { Blkdata, typeof(byte[]) });
                            argumentMap.ArgumentMap.Add("PageNo", new List<object> { Blockno, typeof(byte) });
                            argumentMap.ArgumentMap.Add("NoofBlocks", new List<object> { NoOfBlocks, typeof(ushort) });
                            ICodeData dataMap = m_provider.ExecuteICodeCommand("SLIX_S_WriteBlock", argumentMap);

                            // Only successful writes turn grey; a failed write leaves its row
                            // transparent and shows no message.
                            if (dataMap.Status == 0) {
                                item_update.Color = Brushes.LightGray;
                            }
                        } else {
                            MessageBox.Show("Max blocks which can be written for SLIX-S Card type is :40 ", "ICodeCommand SLIX-S MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                        }
                    }

                    #endregion

                } catch (Exception) {
                    MessageBox.Show("SLIX-L: Error in WriteBlock operation. Contact application team.", "ICodeCommand SLIX-S", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }));
        }

        /// <summary>
        /// Locks only the block at the selected start address, whatever the block count. It neither
        /// clears the highlighting nor catches exceptions, so a parse or provider exception is not
        /// turned into a message box here.
        /// </summary>
        private void ExecuteSLIX_S_LockBlockCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                #region code

                ICodeData argumentMap = new ICodeData();

                byte option = 0; //Option byte would be 00 for Normal mode/Option bit is presentt.
                byte BlockNo = (byte)HexStringConverter.StringToByte(SelectedStartAddr, MaskType.MaskWidth0);

                argumentMap.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
                argumentMap.ArgumentMap.Add("BlockNo", new List<object> { BlockNo, typeof(byte) });

                ICodeData dataMap = m_provider.ExecuteICodeCommand("SLIX_S_LockBlock", argumentMap);
                // The row is found by label, as in the single-block read.
                var item_to_update = m_SLIX_S_Data.Where(item_to_update1 => item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                // Success changes only LockStatus; the row colour is left as it was.
                if (dataMap.Status == 0) {
                    item_to_update.LockStatus = "Locked";
                }

                #endregion
            }));
        }

        /// <summary>
        /// Parses the AFI text as hex into one byte and sends it with option 0. The returned map is
        /// stored but never examined, so the view does not change whatever the outcome.
        /// </summary>
        private void ExecuteSLIX_S_WriteAFICommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                #region code

                ICodeData argumentMap = new ICodeData();

                byte option = 0x00; //Option byte

                byte AFI = (byte)HexStringConverter.StringToByte(SLIX_S_AFI, MaskType.MaskWidth0);

                argumentMap.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
                argumentMap.ArgumentMap.Add("AFI", new List<object> { AFI, typeof(byte) });

                ICodeData dataMap = m_provider.ExecuteICodeCommand("SLIX_WriteAFI", argumentMap);
                #endregion
            }));
        }

        /// <summary>
        /// Sends only the option byte; the provider's reply is discarded.
        /// </summary>
        private void ExecuteSLIX_S_LockAFICommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                #region code

                ICodeData argumentMap = new ICodeData();

                byte option = 0x00; //Option byte would be 0 for Normal mode

                argumentMap.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });

                m_provider.ExecuteICodeCommand("SLIX_S_LockAFI", argumentMap);

                #endregion
            }));
        }

        /// <summary>
        /// Parses the DSFID text as hex into one byte and sends it with option 0; the reply is not
        /// examined and no property is updated.
        /// </summary>
        private void ExecuteSLIX_S_WriteDSFIDCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                #region code

                ICodeData argumentMap = new ICodeData();

                byte option = 0x00; //Option byte

                byte DSFID = (byte)HexStringConverter.StringToByte(SLIX_S_DSFID, MaskType.MaskWidth0);

                argumentMap.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
                argumentMap.ArgumentMap.Add("DSFID", new List<object> { DSFID, typeof(byte) });

                ICodeData dataMap = m_provider.ExecuteICodeCommand("SLIX_S_WriteDSFID", argumentMap);

                #endregion

            }));
        }

        /// <summary>
        /// Sends only the option byte, and the provider's reply is discarded.
        /// </summary>
        private void ExecuteSLIX_S_LockDSFIDCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                #region code

                ICodeData argumentMap = new ICodeData();

                byte option = 0x00;

                argumentMap.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });

                m_provider.ExecuteICodeCommand("SLIX_S_LockDSFID", argumentMap);

                #endregion

            }));
        }

        /// <summary>
        /// Uses the provider overload that takes no argument map and ignores the result; ReSetEAS
        /// and LockEAS below follow the same pattern.
        /// </summary>
        private void ExecuteSLIX_S_SetEASCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                #region code
                m_provider.ExecuteICodeCommand("SLIX_S_SetEAS");
                #endregion

            }));
        }

        private void ExecuteSLIX_S_ReSetEASCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                #region code

                m_provider.ExecuteICodeCommand("SLIX_S_ReSetEAS");
                #endregion

            }));
        }

        private void ExecuteSLIX_S_LockEASCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                #region code
                m_provider.ExecuteICodeCommand("SLIX_S_LockEAS");
                #endregion
            }));
        }

        /// <summary>
        /// Unlike the other EAS commands, this one catches exceptions and reports them in a message
        /// box, for example a malformed EAS ID.
        /// </summary>
        private void ExecuteSLIX_S_WriteEASIDCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try {
                    #region code

                    byte[] EASIdData = null;

                    ICodeData argumentMap = new ICodeData();

                    // The EAS ID text is already four hex digits from the property setter, and
                    // those digits are turned into bytes, so "0012" is sent as
                    // the two bytes 0x00 0x12.
                    EASIdData = HexStringConverter.StringToByteArray(SLIX_S_EASID, MaskType.MaskWidth0);

                    argumentMap.ArgumentMap.Add("EASID", new List<object> { EASIdData, typeof(byte[]) });

                    m_provider.ExecuteICodeCommand("SLIX_S_WriteEASID", argumentMap);

                    #endregion


                } catch (Exception) {
                    MessageBox.Show("SLIX-S: Error in Write EASID operation.", "ICodeCommand SLIX-S", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }));
        }

        /// <summary>
        /// Sends the mask length, the mask bytes and the checkbox option, then shows the outcome
        /// only through SLIX_S_EASAlarmColor and SLIX_S_EASID_Alarm. There is no try/catch here.
        /// </summary>
        private void ExecuteSLIX_S_EASAlarmCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                #region code

                ICodeData argumentMap1 = new ICodeData();

                byte[] EASIdData = null;
                Boolean Option;
                byte MaskLength = 0x00;

                // The mask length comes from free text, while the mask is always four hex digits
                // from its setter, so "0005" goes out as 0x00 0x05 whatever the length says.
                MaskLength = HexStringConverter.StringToByte(SLIX_S_EASMaskLength, MaskType.MaskWidth0);
                EASIdData = HexStringConverter.StringToByteArray(SLIX_S_EASMask, MaskType.MaskWidth0);
                Option = SLIX_S_EASchk;
                argumentMap1.ArgumentMap.Add("EASMaskLength", new List<object> { MaskLength, typeof(byte) });
                argumentMap1.ArgumentMap.Add("EASMask", new List<object> { EASIdData, typeof(byte[]) });
                argumentMap1.ArgumentMap.Add("EASOption", new List<object> { Option, typeof(Boolean) });

                ICodeData dataMap = m_provider.ExecuteICodeCommand("SLIX_S_EASAlarm", argumentMap1);

                // A success with an empty reply map leaves the alarm colour and the last EAS ID
                // unchanged. Alarm data turns the indicator red; a failed status or no data turns it
                // green, with the ID cleared.
                if (dataMap.ArgumentMap.Count() > 0 || dataMap.Status != 0) {
                    if (dataMap.Status == 0 && dataMap.ArgumentMap["Data"][0] != null) {
                        byte[] blockData = (byte[])(dataMap.ArgumentMap["Data"][0] as byte[]).Clone();
                        SLIX_S_EASAlarmColor = Brushes.Red;
                        // A reply of any length other than two bytes still turns the indicator red
                        // but keeps the previous alarm ID text.
                        if (blockData.Count() == 2) {
                            SLIX_S_EASID_Alarm = HexStringConverter.ByteArrayToString2(blockData, MaskType.MaskWidth0);
                        }
                    } else {
                        SLIX_S_EASAlarmColor = Brushes.Green;
                        SLIX_S_EASID_Alarm = "";
                    }
                }

                #endregion

            }));
        }

        /// <summary>
        /// Fills the four system-information display strings from one reply. The grid rows only
        /// have their highlighting cleared.
        /// </summary>
        private void ExecuteSLIX_S_GetSystemInformationCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try {
                    #region code

                    DataGridBackgroundColorTransparent();

                    ICodeData argumentMap = new ICodeData();

                    ICodeData dataMap = m_provider.ExecuteICodeCommand("SLIX_S_GetSystemInformation", argumentMap);

                    if (dataMap.Status == 0 && dataMap.ArgumentMap["Data"][0] != null) {
                        byte[] blockData = (byte[])(dataMap.ArgumentMap["Data"][0] as byte[]).Clone();
                        if (blockData != null) {
                            // The fixed offsets assume the system information reply always carries
                            // the DSFID, AFI, memory size and block size at bytes 9 to 12. A
                            // shorter reply throws IndexOutOfRange, and the catch below reports
                            // it.
                            byte AFI = blockData[10];
                            SLIX_S_GSI_AFI = HexStringConverter.ByteToString(AFI, MaskType.MaskWidth0);

                            byte DSFID = blockData[9];
                            SLIX_S_GSI_DSFID = HexStringConverter.ByteToString(DSFID, MaskType.MaskWidth0);

                            // Memory size and block size are shown as the reply byte plus one,
                            // cast back to byte. A byte of 0x27 is formatted as 0x28, and 0xFF
                            // wraps to 0x00.
                            byte MemorySize = (byte)(blockData[11] + 0x01);
                            SLIX_S_GSI_MemorySize = HexStringConverter.ByteToString(MemorySize,MaskType.MaskWidth0);

                            byte BlockSize = (byte)(blockData[12] + 1);
                            SLIX_S_GSI_BlockSize = HexStringConverter.ByteToString((byte)(BlockSize), MaskType.MaskWidth0);
                        }
                    }

                    #endregion

                } catch (Exception) {
                    MessageBox.Show("Error in Get System Information Command:", "ICodeCommand SLIX_S MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }));
        }

        /// <summary>
        /// Takes its count from SLIX_S_GetMutiBlockSecuritySettings_BlockNo, not from the
        /// selection-driven count. A single provider call covers the whole range.
        /// </summary>
        private void ExecuteSLIX_S_GetMultiBlockSecurityStatusCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try {

                    #region code

                    DataGridBackgroundColorTransparent();
                    ICodeData argumentMap = new ICodeData();

                    byte StartBlock = (byte)HexStringConverter.StringToByte(SelectedStartAddr, MaskType.MaskWidth0);
                    byte NoOfBlocks = SLIX_S_GetMutiBlockSecuritySettings_BlockNo;

                    argumentMap.ArgumentMap.Add("FirstBlock", new List<object> { StartBlock, typeof(byte) });
                    argumentMap.ArgumentMap.Add("NoofBlocks", new List<object> { NoOfBlocks, typeof(byte) });

                    // A count of 1 updates only the row at the selected start address; a count of
                    // 0 matches neither branch and does nothing.
                    if ((NoOfBlocks == 0x01) || (NoOfBlocks.ToString() == string.Empty)) {
                        ICodeData dataMap = m_provider.ExecuteICodeCommand("SLIX_S_GetMultipleBlockProtStatus", argumentMap);

                        if (dataMap.ArgumentMap.Count() > 0 && dataMap.Status == 0 && dataMap.ArgumentMap["Data"][0] != null) {
                            byte[] blockData = (byte[])(dataMap.ArgumentMap["Data"][0] as byte[]).Clone();
                            var item_to_update = m_SLIX_S_Data.Where(item_to_update1 => item_to_update1.Block.Equals(SelectedStartAddr, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            // Only the first reply byte is read: zero gives "Un-Locked" and any
                            // other value gives "Locked".
                            if (blockData[0] == 0x00) {
                                item_to_update.LockStatus = "Un-Locked";
                            } else {
                                item_to_update.LockStatus = "Locked";
                            }
                            item_to_update.Color = Brushes.LightGray;
                        }

                    } else if (NoOfBlocks > 0x01) {
                        // Same range rule as the read: start 38 with 2 blocks gives 40 and is
                        // allowed.
                        if (StartBlock + NoOfBlocks <= 40) {
                            ICodeData dataMap = m_provider.ExecuteICodeCommand("SLIX_S_GetMultipleBlockProtStatus", argumentMap);

                            if (dataMap.ArgumentMap.Count() > 0 && dataMap.Status == 0 && dataMap.ArgumentMap["Data"][0] != null) {
                                byte[] blockData = (byte[])(dataMap.ArgumentMap["Data"][0] as byte[]).Clone();

                                // Reply byte i maps to row StartBlock + i. The i <
                                // blockData.Count() guard skips entries past the reply's end, so a
                                // short reply leaves later rows untouched.
                                for (int i = 0; i <= NoOfBlocks; i++) {
                                    if (i < blockData.Count()) {
                                        var item_to_update = m_SLIX_S_Data[(int)(StartBlock) + i];
                                        if (blockData[i] == 0x00) {
                                            item_to_update.LockStatus = "Un-Locked";
                                        } else {
                                            item_to_update.LockStatus = "Locked";
                                        }
                                        item_to_update.Color = Brushes.LightGray;
                                    }
                                }
                            }
                        } else {
                            MessageBox.Show("Accessible blocks for SLIX_S Card type: Block 1 to 40", "ICodeCommand SLIX-S MemorySize", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                    }
                    #endregion

                } catch (Exception) {
                    MessageBox.Show("SLIX-S: Error in GetMultiBlockSecurityStatus operation.", "ICodeCommand SLIX-S", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }));
        }

        /// <summary>
        /// Handler for RfResetEvent that restores every input and display property and rebuilds the
        /// grid; the event argument is not used.
        /// </summary>
        private void ClearAll(object arg)
        {

            // Text shows when Card is unseleted
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;

            // Clears the colours on the old collection before it is replaced below.
            DataGridBackgroundColorTransparent();
            SLIX_S_AFI = "00";
            SLIX_S_DSFID = "00";
            // Going through the setter turns this into "0000", as in the constructor; the mask
            // below is padded the same way.
            SLIX_S_EASID = "00";
            SLIX_S_EASID_Alarm = "";
            SLIX_S_EASAlarmColor = Brushes.Transparent;
            SLIX_S_EASMask = "00";
            SLIX_S_EASMaskLength = "00";
            SLIX_S_EASchk = false;
            SLIX_S_GetMutiBlockSecuritySettings_BlockNo = 0x01;
            // The system-information fields go back to null rather than to a text default.
            SLIX_S_GSI_AFI = null;
            SLIX_S_GSI_BlockSize = null;
            SLIX_S_GSI_DSFID = null;
            SLIX_S_GSI_MemorySize = null;
            SLIX_S_NoOfBlocks = 0x01;

            start = new ObservableCollection<string>();

            // Rebuilt through the property so the view is notified. This must come before the
            // selection below, which reads First() from the new collection.
            ICodeSLIX_S_Data = new ObservableCollection<SLIX_S_CardData>();
            for (int i = 0; i <= 39; i++) {
                string str = string.Format("{0:X2}", i);
                string str2 = "Unknown";

                ICodeSLIX_S_Data.Add(new SLIX_S_CardData(str, "00000000", str2, Brushes.Transparent, false));
                start.Add(str);
            }

            // Because this goes through the setter, its single-row case sets the start address to
            // "00" and the count to 1, repeating the count reset above.
            SelectedSLIX_S_Data = new List<SLIX_S_CardData>() { ICodeSLIX_S_Data.First() };
            // The start-address list and its selection are replaced after the grid, so the combo
            // box shows "00" again.
            StartAddrList = new ObservableCollection<string>(start);
            SelectedStartAddr = StartAddrList.First();
        }

        /// <summary>
        /// Maps the card type to a single flag entry: TypeA, ISO15693 and EPCUID each have their
        /// own key, and any other value uses "NONE". It then returns whatever the service returns,
        /// replacing the empty CardTypeBData first assigned to ret.
        /// </summary>
        public CardTypeBData ApplyProtocol(CardType type)
        {
            CardTypeBData ret = new CardTypeBData();
            CardTypeBData typeBData = new CardTypeBData();
            if (type == CardType.TypeA) {
                typeBData.ArgumentMap.Add("TYPE_A", new List<object> { true, typeof(bool) });
            } else if (type == CardType.ISO15693) {
                typeBData.ArgumentMap.Add("TYPE_ISO15693", new List<object> { true, typeof(bool) });
            } else if (type == CardType.EPCUID) {
                typeBData.ArgumentMap.Add("TYPE_EPCUID", new List<object> { true, typeof(bool) });
            } else {
                typeBData.ArgumentMap.Add("NONE", new List<object> { true, typeof(bool) });
            }
            ret = this.m_typebService.ApplyPrtocolSettings(typeBData);
            return ret;
        }

        /// <summary>
        /// Execute, Serialize and Deserialize are empty overrides, so this model performs no action
        /// of its own here and writes or reads nothing from the stream.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }
    }
}
