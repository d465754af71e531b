/*
 * Drives an ISO 15693 inventory page. A one-shot scan on the UI dispatcher lists each tag that
 * answers, quiets it so that the next Inventory call reports another, and fills an observable row
 * collection that the grid binds to. The rows chosen in the grid are moved between Ready, Selected
 * and Quiet by sending SetSerialNo and then Select, ResetToReady or StayQuiet through the resolved
 * ICode provider. A successful Select or ResetToReady replaces that tag family's pages in the
 * module view's document pane. The inventory read commands fill each chosen row's memory columns
 * from the response, counted in blocks or in four-block pages. Repeat mode hands a prepared
 * argument map to a card detector mediator, which runs on a BackgroundWorker until Stop, a page
 * change or a profile close cancels it.
 */
using ActionService;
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
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;
using AvalonDock;
using System.Windows.Media;
using Fasterflect;
using System.Threading;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// View model for the ISO 15693 inventory page: it lists tags found in the field, moves the
    /// chosen rows between Ready, Selected and Quiet, reads their memory and opens the memory and
    /// security pages for each tag type.
    /// </summary>
    public class ICodeInventoryModel : BaseModel, IICodeInventoryModel
    {
        #region Variables

        /// <summary>
        /// Rows shown in the grid. Inventory() clears this list and adds one row per new UID, and
        /// RF reset and RF auto-reset clear it too. ObservableCollection raises its own change
        /// notices on Clear and Add, so the grid follows these edits without going through the
        /// property setter.
        /// </summary>
        ObservableCollection<ICodeInventoryData> m_ICodeInventoryData;
        /// <summary>
        /// The grid's current selection. Select, ResetToReady, StayQuiet and the read commands read
        /// it, and each casts every item to ICodeInventoryData. It stays null until the view sets
        /// it or Inventory() picks the first row.
        /// </summary>
        IList m_ICodeInventorySelectedRowData;
        /// <summary>
        /// Hex text of the first block to read, or of the first page when page read is on. "0"
        /// starts at the beginning, and ClearAll sets it back to "0".
        /// </summary>
        string m_invFirstBlock = "0";
        /// <summary>
        /// Hex text of how many blocks, or pages in page mode, to read. It is parsed with the 00 to
        /// FF mask, so it can never exceed 255 after conversion.
        /// </summary>
        string m_invNoOfBlock = "1";
        /// <summary>
        /// Read by the inventory command to choose between a background repeat run and a single
        /// scan. It is the only value written by Serialize.
        /// </summary>
        bool m_repeatInventory;
        bool m_fastInvRead;
        bool m_invPageRead;
        /// <summary>
        /// AFI as hex text. Every argument map built in this class turns it into one byte with
        /// MaskType.None, and ClearAll resets it to "00".
        /// </summary>
        string m_afiVal = "00";
        bool m_chkAFI;
        bool m_chkOptionFlag;
        /// <summary>
        /// Extended mode switches the read command to the extended variants.
        /// ExecuteExtended_ModeSettings also reads it to decide which option boxes are ticked.
        /// </summary>
        bool m_chkExtnMode;
        /// <summary>
        /// This box and the four after it matter only in extended read mode, where each one adds
        /// its own bit to the option byte built in ExecuteCmd_InventoryRead.
        /// </summary>
        bool m_chkEAS;
        bool m_chkUID;
        bool m_chkSkipData;
        bool m_chkQuiet;
        bool m_chkPersQuiet;
        bool m_checkExtMode;
        byte m_mData;
        /// <summary>
        /// The Stop and Inventory button states. A repeat start turns Inventory off and Stop on,
        /// and Stop turns them back.
        /// </summary>
        bool m_stopInvButton;
        /// <summary>
        /// Starts true, so Inventory is the button offered when the page first opens.
        /// </summary>
        bool m_invButton  = true;
        bool m_rfAutoReset;
        /// <summary>
        /// Used only by ApplyProtocol. It is created in the constructor before the first
        /// ApplyProtocol call.
        /// </summary>
        private readonly ITypeBDao m_typebService;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Runs the mediator's Detect in repeat mode. The constructor turns cancellation support
        /// on, and Stop and CloseProfile rely on that to ask it to end.
        /// </summary>
        private readonly BackgroundWorker m_worker;
        /// <summary>
        /// Receives the argument map built at each repeat start. Its detectedCards list is cleared
        /// before each worker run.
        /// </summary>
        private CardDetectorMediator m_cardDetectorMediator;
        /// <summary>
        /// Every tag command in this class goes through this provider. Its CanExecuteICodeCommand
        /// also decides whether most commands are enabled.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Inventory flag byte. It is valid only after CompileDataForFlags has run, so every map
        /// that carries "iFlags" calls that method first.
        /// </summary>
        byte iFlags;

        /// <summary>
        /// Column indexes for the memory grid, 0 to 79, filled once in the constructor.
        /// </summary>
        List<int> iHeaderCount = new List<int>();
       
        #endregion Variables

        #region Constructor

        /// <summary>
        /// Wires the page to the event aggregator, the reader protocol service and the named ICode
        /// provider, and prepares the repeat-mode worker and its mediator.
        /// </summary>
        public ICodeInventoryModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Inventory", container)
        {
            // This is queued on the dispatcher, so it runs after the constructor ends. ChkExtnMode
            // is still false then, so the normal-mode checkboxes are what get set.
            ExecuteExtended_ModeSettings(new object());
            // ApplyProtocol on the next line calls this service, so it must be assigned before
            // that call.
            m_typebService = new ActionService.ActionService();
            // The reader is switched to ISO 15693 at construction. Inventory() switches it again
            // before each scan, since other pages may have changed it.
            ApplyProtocol(CardType.TYPE_ISO15693);
            m_container = container;
            m_eventAggregator = eventAggregator;
            // The final true keeps a strong reference to the handler, so the RF reset event
            // reaches this model for as long as the aggregator lives.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_worker = new BackgroundWorker();
            // The mediator is given this model and the container stored just above, so the
            // container assignment must come first. Its Detect method is what the worker runs.
            m_cardDetectorMediator = new CardDetectorMediator(this, m_container);
            m_worker.WorkerSupportsCancellation = true;           
            // The provider is resolved by its registered name. The relay commands query it through
            // CanExecuteCommand each time their enablement is asked.
            m_provider = m_container.Resolve<IProvider>("ICodeProvider");

            // ClearAll, Inventory() and CheckUIDExists all work on this one collection instance
            // unless the property setter replaces it.
            m_ICodeInventoryData = new ObservableCollection<ICodeInventoryData>();
            // The strong reference keeps this handler alive with the aggregator, like the RF reset
            // subscription above.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(CloseProfile, ThreadOption.UIThread, true);
            
            // Choosing another page stops a running repeat inventory in the same way closing the
            // profile does.
            m_eventAggregator.GetEvent<PageSelectedEvent>().Subscribe(CloseProfile, ThreadOption.UIThread, true);

            // The 80 header columns must match the 80 placeholder entries that UserMemory gives
            // each new row.
            for (int i = 0; i < 80; i++)
            {
                iHeaderCount.Add(i);
            }

            // Assigns the same list back through the property, which is what the view binds to for
            // its columns.
            HeaderColumnList = iHeaderCount;
        }

        #endregion Constructor
        
        /// <summary>
        /// The setter replaces the list without a change notice, so a view that has already bound
        /// keeps the list it read first.
        /// </summary>
        public List<int> HeaderColumnList
        {
            get { return iHeaderCount; }
            set { iHeaderCount = value; }
        }

        /// <summary>
        /// Stops a running repeat inventory when the profile closes or another page is chosen. It
        /// does nothing unless the Stop command may execute.
        /// </summary>
        void CloseProfile(object arg)
        {
            // The Stop command's CanExecute is the provider check, so the worker is left alone
            // when the provider reports that ICODE commands cannot run.
            if (Cmd_StopICodeInventory.CanExecute(null))
            {
                // The constructor turns cancellation support on for this worker, so this branch is
                // the one taken.
                if (m_worker.WorkerSupportsCancellation == true)
                {
                    // CancelAsync is only requested once. A repeated request while one is pending
                    // adds nothing.
                    if (!m_worker.CancellationPending)
                    {
                        m_worker.CancelAsync();
                    }
                    GC.Collect();
                    // Invoking an empty delegate at Background priority makes the UI thread first
                    // run the work already queued at higher priority.
                    System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                }
            }
        }
 
        #region Properties

        /// <summary>
        /// Each call builds a new list of 80 one-byte placeholder strings. Every row therefore gets
        /// its own list to replace, and no list is shared between rows.
        /// </summary>
        public List<string> UserMemory
        {
            get
            {
                // One zero byte is formatted once per column, so every placeholder entry carries
                // the same text.
                byte[] tempArr = new byte[] { 0 };
                List<string> getList = new List<string>();
                for (int index = 0; index < 80; index++)
                {
                    getList.Add(HexStringConverter.ByteArrayToString2(tempArr, MaskType.None));
                }
                return getList;
            }
        }

        /// <summary>
        /// Replacing the whole collection notifies the binding. Clear and Add on the existing
        /// collection notify by themselves.
        /// </summary>
        public ObservableCollection<ICodeInventoryData> ICodeInventoryContainer
        {
            get { return m_ICodeInventoryData; }
            set { m_ICodeInventoryData = value; Notify("ICodeInventoryContainer"); }
        }

        /// <summary>
        /// Set by the view's selection binding. The setter notifies, so a selection set from code
        /// is shown too. Inventory() writes the field directly instead, which raises no change
        /// notice.
        /// </summary>
        public IList ICodeInventorySelectedRowData
        {
            get { return m_ICodeInventorySelectedRowData; }
            set { m_ICodeInventorySelectedRowData = value; Notify("ICodeInventorySelectedRowData"); }
        }

        /// <summary>
        /// The inventory command reads this to choose between a background run and a single scan.
        /// ExecuteCmd_InventoryRead sends nothing while it is set, and Serialize saves it.
        /// </summary>
        public bool RepeatInventory
        {
            get { return m_repeatInventory; }
            set { m_repeatInventory = value; Notify("RepeatInventory"); }
        }

        /// <summary>
        /// When set, each inventory run first executes the RF reset command of the IMICOREModel and
        /// empties the row list.
        /// </summary>
        public bool RFAutoReset
        {
            get { return m_rfAutoReset; }
            set { m_rfAutoReset = value; Notify("RFAutoReset"); }
        }

        public string InvFirstBlock
        {
            get { return m_invFirstBlock; }
            set { m_invFirstBlock = value; Notify("InvFirstBlock"); }
        }

        public string InvNoOfBlock
        {
            get { return m_invNoOfBlock; }
            set { m_invNoOfBlock = value; Notify("InvNoOfBlock"); }
        }

        /// <summary>
        /// In normal mode this and InvPageRead together pick one of four read commands. In extended
        /// mode this flag alone picks between two.
        /// </summary>
        public bool FastInvRead
        {
            get { return m_fastInvRead; }
            set { m_fastInvRead = value; Notify("FastInvRead"); }
        }

        /// <summary>
        /// Switches the read to four-block pages. The count is multiplied by four, and the block
        /// limit of the first chosen row's family applies.
        /// </summary>
        public bool InvPageRead
        {
            get { return m_invPageRead; }
            set { m_invPageRead = value; Notify("InvPageRead"); }
        }

        /// <summary>
        /// Adds 0x10 to iFlags when CompileDataForFlags runs. It is turned on when extended mode is
        /// off and off when extended mode is on.
        /// </summary>
        public bool ChkAFI
        {
            get { return m_chkAFI; }
            set { m_chkAFI = value; Notify("ChkAFI"); }
        }

        /// <summary>
        /// Adds 0x40 to iFlags. ExecuteExtended_ModeSettings clears it in both modes.
        /// </summary>
        public bool ChkOptionFlag
        {
            get { return m_chkOptionFlag; }
            set { m_chkOptionFlag = value; Notify("ChkOptionFlag"); }
        }

        public bool ChkExtnMode
        {
            get { return m_chkExtnMode; }
            set { m_chkExtnMode = value; Notify("ChkExtnMode"); }
        }

        public bool ChkEAS
        {
            get { return m_chkEAS; }
            set { m_chkEAS = value; Notify("ChkEAS"); }
        }
      
        public bool ChkUID
        {
            get { return m_chkUID; }
            set { m_chkUID = value; Notify("ChkUID"); }
        }

        public bool ChkSkipData
        {
            get { return m_chkSkipData; }
            set { m_chkSkipData = value; Notify("ChkSkipData"); }
        }

        public bool ChkQuiet
        {
            get { return m_chkQuiet; }
            set { m_chkQuiet = value; Notify("ChkQuiet"); }
        }

        public bool ChkPersQuiet
        {
            get { return m_chkPersQuiet; }
            set { m_chkPersQuiet = value; Notify("ChkPersQuiet"); }
        }

        /// <summary>
        /// Always the opposite of ChkExtnMode once ExecuteExtended_ModeSettings has run: true in
        /// normal mode and false in extended mode.
        /// </summary>
        public bool CheckExtMode
        {
            get { return m_checkExtMode; }
            set { m_checkExtMode = value; Notify("CheckExtMode"); }
        }

        /// <summary>
        /// Parsed with MaskType.None wherever it is used. ClearAll resets it to "00".
        /// </summary>
        public string AFIVal
        {
            get { return m_afiVal; }
            set { m_afiVal = value; Notify("AFIVal"); }
        }

        public byte MData
        {
            get { return m_mData; }
            set { m_mData = value; Notify("AFIVal"); }
        }

        /// <summary>
        /// Turned on by a repeat start and off by Stop. ExecuteCmd_Repeat can also change it.
        /// </summary>
        public bool StopInvButton
        {
            get { return m_stopInvButton; }
            set { m_stopInvButton = value; Notify("StopInvButton"); }
        }

        /// <summary>
        /// Turned off only while a repeat run is active, and turned back on by Stop or after a
        /// single scan is queued.
        /// </summary>
        public bool InvButton
        {
            get { return m_invButton; }
            set { m_invButton = value; Notify("InvButton"); }
        }
        #endregion Properties

        #region BaseClass Override's

        /// <summary>
        /// Only RepeatInventory is persisted. Deserialize must read the same single value in the
        /// same order.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Writes a single boolean. Deserialize casts the next object back to bool, so any
                // value added here needs a matching read in the same position.
                formatter.Serialize(stream, RepeatInventory);
            }
            catch (Exception)
            {
                // Rethrown unchanged with its stack, so the caller sees the formatter's own
                // exception.
                throw;
            }
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // The cast throws if the stream holds anything other than a boolean at this point,
                // and the rethrow passes that on.
                RepeatInventory = (bool)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Nothing runs here. The page's work is driven by its commands.
        /// </summary>
        public override void Execute()
        {
        }

        #endregion BaseClass Override's

        #region RelayCommand

        /// <summary>
        /// Every command except the settings and repeat toggles is enabled only when the provider
        /// reports that ICODE commands can run.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return this.m_provider.CanExecuteICodeCommand();
        }
    
            //Command - ICODE Inventory.
        ICommand m_Cmd_ICodeInventory;
        /// <summary>
        /// Each command is created on its first read and then reused, so the bindings and
        /// CloseProfile all see the same instance.
        /// </summary>
        public ICommand Cmd_ICodeInventory
        {
            get
            {
                if (m_Cmd_ICodeInventory == null)
                    m_Cmd_ICodeInventory = new RelayCommand(ExecuteCmd_InventoryCommand, CanExecuteCommand);
                return m_Cmd_ICodeInventory;
            }
        }

        /// <summary>
        /// Starts an inventory. With RepeatInventory it starts background detection; otherwise it
        /// does one scan on the UI thread.
        /// </summary>
        private void ExecuteCmd_InventoryCommand(object arg)
        {
            try
            {
                // An RF reset clears the tags from the field state, so the list is emptied too:
                // rows left behind would show stale states.
                if (RFAutoReset)
                {
                    // The RF reset runs through that model's own command, with the same argument
                    // this command received.
                    IMICOREModel mi = m_container.Resolve<IMICOREModel>();
                    mi.Cmd_RfResetCommand.Execute(arg);
                    ICodeInventoryContainer.Clear();
                }

                if (RepeatInventory)
                {
                    // Detect is attached to the worker's DoWork here, at each repeat start, not in
                    // the constructor.
                    m_worker.DoWork += m_cardDetectorMediator.Detect;
                    ICodeData sendData = new ICodeData();
                    // The AFI text becomes one byte. Every argument map entry has the same form: a
                    // list holding the value first and its Type second.
                    byte curAFIVal = HexStringConverter.StringToByte(AFIVal, MaskType.None);
                    // The flags must be compiled before they are copied into the argument map, or
                    // the mediator would get the previous checkbox settings.
                    CompileDataForFlags();
                    sendData.ArgumentMap.Add("AFIVal", new List<object> { curAFIVal, typeof(byte) });
                    sendData.ArgumentMap.Add("iFlags", new List<object> { iFlags, typeof(byte) });
                    // The mediator keeps this map, and a new map replaces it at every start.
                    m_cardDetectorMediator.sendData = sendData;
                    // Called after the map is in place, so the worker starts with the current AFI
                    // and flags.
                    ExecuteCmd_InventoryRepeatCommand(new object());
                    // While repeating, only Stop is offered. Stop turns the buttons back.
                    InvButton = false;
                    StopInvButton = true;
                }
                else
                {
                    // Inventory() only queues the scan on the dispatcher and returns, so the line
                    // after it runs before any tag has been found.
                    Inventory();
                    InvButton = true;
                }
            }
            catch (Exception ex)
            {
                // Only errors raised before work is queued reach this catch. The queued work in
                // Inventory() has its own catch.
                MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex), MessageBoxButton.OK, MessageBoxImage.Error);
                SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " + ex.Message);
            }
        }

        ICommand m_Cmd_StopICodeInventory;
        /// <summary>
        /// Besides enabling the Stop button, this command's CanExecute decides whether CloseProfile
        /// cancels a run.
        /// </summary>
        public ICommand Cmd_StopICodeInventory
        {
            get
            {
                if (m_Cmd_StopICodeInventory == null)
                    m_Cmd_StopICodeInventory = new RelayCommand(ExecuteCmd_StopInventoryCommand, CanExecuteCommand);
                return m_Cmd_StopICodeInventory;
            }
        }

        /// <summary>
        /// Starts one worker run unless one is already active. The mediator's detected list is
        /// reset first.
        /// </summary>
        private void ExecuteCmd_InventoryRepeatCommand(object arg)
        {
            // RunWorkerAsync throws if the worker is still running, so a second start while busy
            // is ignored.
            if (!m_worker.IsBusy)
            {
                // Clearing the mediator's detected list before each run lets tags seen in a
                // previous run be reported again.
                m_cardDetectorMediator.detectedCards.Clear();
                // BackgroundWorker runs the attached Detect handler on a thread-pool thread, so
                // Detect must not touch UI objects directly.
                m_worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Requests cancellation of repeat detection and switches the buttons back to allow a new
        /// inventory.
        /// </summary>
        private void ExecuteCmd_StopInventoryCommand(object arg)
        {
            // Always true here, because the constructor sets cancellation support on the readonly
            // worker.
            if (m_worker.WorkerSupportsCancellation == true)
            {
                if (!m_worker.CancellationPending)
                {
                    // CancelAsync only sets CancellationPending. The detection handler has to
                    // check that flag for the run to end.
                    m_worker.CancelAsync();
                }
                GC.Collect();
                // The buttons switch back at once, which can be before the worker has actually
                // stopped.
                InvButton = true;
                StopInvButton = false;
            }
            else
                InvButton = false;
        }

        ICommand m_Cmd_Select;
        /// <summary>
        /// Selects the chosen rows on the tag and opens that family's memory and security pages.
        /// </summary>
        public ICommand Cmd_Select
        {
            get
            {
                if (m_Cmd_Select == null)
                    m_Cmd_Select = new RelayCommand(ExecuteCmd_SelectCommand, CanExecuteCommand);
                return m_Cmd_Select;
            }
        }


        /// <summary>
        /// Selects each chosen row on the tag. It sends SetSerialNo and then Select, and on success
        /// opens that tag type's pages.
        /// </summary>
        private void ExecuteCmd_SelectCommand(object arg)
        {
            // The work is queued on the dispatcher because it changes row states and the document
            // pane, which belong to the UI thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                try
                {
                    ICodeData sendData = new ICodeData();
                    // With an empty list nothing is sent, nothing changes and no event is
                    // published.
                    if (ICodeInventoryContainer.Count>0)
                    {
                        // A row is quieted when its UID differs from a selected row and it is
                        // Selected or Ready. With a single selected row, every other Selected or
                        // Ready row becomes Quiet, which follows the tag leaving the Selected
                        // state.
                        foreach (var item in ICodeInventoryContainer)
                        {
                            // This runs before any command is sent. For example, with rows A, B
                            // and C where A and B are chosen, A differs from B and B differs from
                            // A, so all three are quieted if they were Selected or Ready. The
                            // command loop below then sets the chosen rows again.
                            foreach (var item2 in m_ICodeInventorySelectedRowData)
                            {
                                if (item.UID != (((ICodeInventoryData)item2).UID))
                                {
                                    if (item.State == State.Selected || item.State == State.Ready)
                                    {
                                        item.State = State.Quiet;
                                    }
                                }
                            }
                        }

                        // Rows are addressed one at a time. The same sendData is reused for every
                        // row, with only its UID entry replaced.
                        foreach (ICodeInventoryData item in m_ICodeInventorySelectedRowData)
                        {
                            // The UID text is reversed into the byte order the reader takes.
                            // Inventory() reverses the received bytes the same way for display, so
                            // the two directions match.
                            byte[] by = HexStringConverter.StringToByteArray(item.UID, MaskType.None);
                            Array.Reverse(by);
                            // The indexer is used here instead of Add, so the second row
                            // overwrites the UID key rather than throwing on a duplicate key.
                            sendData.ArgumentMap["UID"] = new List<object> { by, typeof(byte[]) };
                            // Passes the row's UID to the provider before Select is sent.
                            ICodeData response = m_provider.ExecuteICodeCommand("SetSerialNo", sendData);

                            // SetSerialNo's result is overwritten. Only the Select status decides
                            // whether the row changes and the pages open.
                            response = m_provider.ExecuteICodeCommand("Select", sendData);
                            // A zero status is success. Any other status skips this row's pages
                            // and leaves its state as the pre-pass set it.
                            if (0 == response.Status)
                            {
                                //1:get the instance of the ModuleICodeView
                                ModuleICodeView MLIV = m_container.Resolve<ModuleICodeView>();
                                //2:using IICodeCommand class get all the document content present in _documentPane
                                List<IICodeCommand> currentDocuments = MLIV._documentPane.Items.OfType<IICodeCommand>().ToList();
                                // Holds the open page found by the most recent lookup in the
                                // chosen case. It is reused for each page kind.
                                IICodeCommand currentICodeObj = null;
                                // LabelType comes from StaticViewModel.GetCardFamilyLabel at
                                // inventory time. A label not listed here falls to default, and
                                // the row keeps its state.
                                switch (item.LabelType)
                                {
                                    // SLI and SLIX labels share the SLI(X) memory page and the
                                    // SLIX security page.
                                    case "ICODE SLI":
                                    case "ICODE SLIX":
                                        {
                                            //3:get the FirstOrDefault related object present inside _documentPane with respect to ICodeSLIX_Memory.              
                                            var tempobj = new ICodeSLIXMemory(m_container);
                                            // A fresh page object is built only so that its
                                            // CommandName can be matched against the pages already
                                            // open.
                                            if (currentDocuments != null)
                                            {
                                                // Pages are matched by CommandName, ignoring case.
                                                // An open page of the same kind is removed first, so
                                                // only one copy stays open.
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, tempobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            //conditional check for FirstOrDefault related object.
                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove FirstOrDefault related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            // The map keys are compared with ==, so the trailing
                                            // space and exact case must match the keys the view
                                            // registers, or no page opens.
                                            var getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLI(X) Memory ").Select(sc => sc.Value).FirstOrDefault();
                                            // When the view's map has no entry for this key, no
                                            // memory page is added, but the row still becomes
                                            // Selected.
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                // The page is built through its constructor that
                                                // takes the container. T2 is used as the data
                                                // context when set; otherwise T2_MPF is used.
                                                var result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIXMemoryModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIXMemoryModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIXMemoryModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                // The page's UID and status text come from the
                                                // provider's SelectedUid and SelStatus after Select,
                                                // not from the row. The cast to the page's model
                                                // throws if the data context is of another type, and
                                                // the catch below reports it.
                                                MLIV._documentPane.Items.Add(result);
                                                // The memory page becomes the active tab. The
                                                // security page below is added without being
                                                // selected.
                                                MLIV._documentPane.SelectedItem = result;
                                            }

                                            // The security page goes through the same lookup,
                                            // removal and construction steps as the memory page.
                                            var SlixSecobj = new ICodeSLIXSecuritySettings(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, SlixSecobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove invalid related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            // This key has no trailing space, unlike the memory
                                            // key above, and must still match the view's key
                                            // exactly.
                                            getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLIX Security Settings").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                var result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIXSecuritySettingsModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIXSecuritySettingsModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIXSecuritySettingsModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                // Added without being selected, so the memory page
                                                // added just before it stays the active tab.
                                                MLIV._documentPane.Items.Add(result);
                                            }

                                            // The row is marked Selected only once the pages are
                                            // handled. An exception above leaves it unchanged and
                                            // shows a message.
                                            item.State = State.Selected;

                                            break;

                                        }
                                    // SLIX2 has its own page classes and map keys but follows the
                                    // same steps as SLI and SLIX.
                                    case "ICODE SLIX2":
                                        {
                                            //3:get the FirstOrDefault related object present inside _documentPane with respect to ICodeSLIX2_Memory.
                                            var tempobj = new ICodeSLIX2Memory(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, tempobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            //conditional check for FirstOrDefault related object.
                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove FirstOrDefault related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            // Exact key, including its trailing space.
                                            var getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLIX2 Memory ").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                DocumentContent result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIX2MemoryModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIX2MemoryModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIX2MemoryModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                                MLIV._documentPane.SelectedItem = result;
                                            }

                                            var SlixSecobj = new ICodeSLIX2SecuritySettings(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, SlixSecobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove invalid related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            // Security key for SLIX2. It has no trailing space.
                                            getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLIX2 Security Settings").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                DocumentContent result;
                                                m_provider.EnableButtonFlag = true;
                                                result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIX2SecuritySettingsModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIX2SecuritySettingsModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIX2SecuritySettingsModel)result.DataContext).SelStatustxtcolor =  Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                            }

                                            item.State = State.Selected;

                                            break;
                                        }
                                    // DNA opens an Authenticate page and a DNA memory page in that
                                    // order. Only the memory page is made active.
                                    case "ICODE DNA":
                                        {
                                            var authobj = new ICodeDNAAuthenticate(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, authobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove invalid related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            // The Authenticate key ends in a space, and ==
                                            // compares it exactly.
                                            var getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE Authenticate ").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                DocumentContent result;
                                                m_provider.EnableButtonFlag = true;
                                                result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeDNAAuthenticateModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeDNAAuthenticateModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeDNAAuthenticateModel)result.DataContext).SelStatustxtcolor =  Brushes.Black;
                                                // Added without selection. The DNA memory page below
                                                // becomes the active tab.
                                                MLIV._documentPane.Items.Add(result);
                                            }


                                            //3 : Add Memory Block to Document pane
                                            var tempobjMem = new ICodeDNAMemory(m_container);
                                            // The lookup for the memory page is done against the
                                            // document list taken before the Authenticate page was
                                            // added.
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, tempobjMem.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            //conditional check for FirstOrDefault related object.
                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove FirstOrDefault related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            // Same lookup as the other cases, stored in a
                                            // separately named variable.
                                            var InstancegetInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE DNA Memory ").Select(sc => sc.Value).FirstOrDefault();
                                            if (InstancegetInstance != null)
                                            {
                                                DocumentContent result;
                                                m_provider.EnableButtonFlag = true;
                                                result = Fasterflect.ExtensionApi.Construct(InstancegetInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (InstancegetInstance.T2 == null)
                                                    result.DataContext = InstancegetInstance.T2_MPF;
                                                else
                                                    result.DataContext = InstancegetInstance.T2;
                                                ((ICodeDNAMemoryModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeDNAMemoryModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeDNAMemoryModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                                // Selected last, so the memory page is the tab shown
                                                // after a DNA Select.
                                                MLIV._documentPane.SelectedItem = result;
                                            }
                                            item.State = State.Selected;

                                            break;
                                        }
                                    // NTAG 5 opens no pages here. The NTAG5 events published after
                                    // the loop let that module respond.
                                    case "NTAG 5":
                                        {
                                            item.State = State.Selected;
                                            break;
                                        }
                                    // SLI-S and SLIX-S share the S memory and S security pages.
                                    case "ICODE SLI-S":
                                    case "ICODE SLIX-S":
                                        {
                                            //3:get the FirstOrDefault related object present inside _documentPane with respect to ICodeSLIX_S_Memory.              
                                            var tempobj = new ICodeSLIX_S_Memory(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, tempobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            //conditional check for FirstOrDefault related object.
                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove FirstOrDefault related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            // Memory key for the S family, ending in a space.
                                            var getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLI(X)-S Memory ").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                var result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIX_S_MemoryModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIX_S_MemoryModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIX_S_MemoryModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                                MLIV._documentPane.SelectedItem = result;
                                            }

                                            var Slix_S_Secobj = new ICodeSLIX_S_SecuritySettings(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, Slix_S_Secobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove invalid related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            // Security key for the S family, with no trailing
                                            // space.
                                            getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLI(X)-S Security Settings").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                var result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIX_S_SecuritySettingsModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIX_S_SecuritySettingsModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIX_S_SecuritySettingsModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                            }

                                            item.State = State.Selected;

                                            break;

                                        }
                                    // SLI-L and SLIX-L share the L memory and L security pages.
                                    case "ICODE SLI-L":
                                    case "ICODE SLIX-L":
                                        {
                                            //3:get the FirstOrDefault related object present inside _documentPane with respect to ICODE SLI-L/SLIX-L.              
                                            var tempobj = new ICodeSLIX_L_Memory(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, tempobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            //conditional check for FirstOrDefault related object.
                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove FirstOrDefault related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            // This key uses a lowercase "memory" and no trailing
                                            // space. == is case-sensitive, so it must match the
                                            // view's key exactly.
                                            var getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLI(X)-L memory").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                var result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIX_L_MemoryModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIX_L_MemoryModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIX_L_MemoryModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                                MLIV._documentPane.SelectedItem = result;
                                            }

                                            var Slix_L_Secobj = new ICodeSLIX_L_SecuritySettings(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, Slix_L_Secobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove invalid related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            // Security key for the L family.
                                            getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLI(X)-L Security Settings").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                var result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIX_L_SecuritySettingsModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIX_L_SecuritySettingsModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIX_L_SecuritySettingsModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                            }

                                            item.State = State.Selected;

                                            break;

                                        }

                                    // Any other label, including an unknown or empty one, sends
                                    // Select but changes no row and opens no page.
                                    default:
                                        break;
                                }
                            }
                        }
                        // These events are published once after all rows, whether or not any
                        // Select succeeded.
                        m_eventAggregator.GetEvent<SelectEvent>().Publish(new object());
                        //W.R.T to NTAG5 Product
                        m_eventAggregator.GetEvent<NTAG5SelectEvent>().Publish(new object());
                    }
                }
                catch (Exception ex)
                {
                    // The catch covers the whole queued block. A failure on one row ends the loop,
                    // so later rows are not sent and the events are not published.
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex), MessageBoxButton.OK, MessageBoxImage.Error);
                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " + ex.Message);
                }

            }));
        }

        ICommand m_Cmd_ResetToReady;
        /// <summary>
        /// Moves the chosen rows back to Ready and opens the same pages as Select.
        /// </summary>
        public ICommand Cmd_ResetToReady
        {
            get
            {
                if (m_Cmd_ResetToReady == null)
                    m_Cmd_ResetToReady = new RelayCommand(ExecuteCmd_ResetToReady, CanExecuteCommand);
                return m_Cmd_ResetToReady;
            }
        }

        /// <summary>
        /// Does the same as Select but sends ResetToReady, and on success marks the row Ready
        /// instead of Selected.
        /// </summary>
        private void ExecuteCmd_ResetToReady(object arg)
        {
            // Queued like Select, so that row and pane changes run on the UI thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                try
                {
                    ICodeData sendData = new ICodeData();
                    if (ICodeInventoryContainer.Count > 0)
                    {
                        // Same quieting pre-pass as Select, done before any command is sent.
                        // Chosen rows may be quieted here and then set to Ready below.
                        foreach (var item in ICodeInventoryContainer)
                        {
                            foreach (var item2 in m_ICodeInventorySelectedRowData)
                            {
                                if (item.UID != (((ICodeInventoryData)item2).UID))
                                {
                                    if (item.State == State.Selected || item.State == State.Ready)
                                    {
                                        item.State = State.Quiet;
                                    }
                                }
                            }
                        }

                        // sendData is shared across rows, with the UID entry replaced for each.
                        foreach (ICodeInventoryData item in m_ICodeInventorySelectedRowData)
                        {
                            byte[] by = HexStringConverter.StringToByteArray(item.UID, MaskType.None);
                            Array.Reverse(by);
                            sendData.ArgumentMap["UID"] = new List<object> { by, typeof(byte[]) };
                            // The SetSerialNo result is overwritten on the next line.
                            ICodeData response = m_provider.ExecuteICodeCommand("SetSerialNo", sendData);

                            // Only a zero status opens the pages and updates the row.
                            response = m_provider.ExecuteICodeCommand("ResetToReady", sendData);
                            if (0 == response.Status)
                            {
                                //1:get the instance of the ModuleICodeView
                                ModuleICodeView MLIV = m_container.Resolve<ModuleICodeView>();
                                //2:using IICodeCommand class get all the document content present in _documentPane
                                List<IICodeCommand> currentDocuments = MLIV._documentPane.Items.OfType<IICodeCommand>().ToList();
                                IICodeCommand currentICodeObj = null;
                                // The labels and pages match the Select cases. Only the final row
                                // state differs.
                                switch (item.LabelType)
                                {
                                    case "ICODE SLI":
                                    case "ICODE SLIX":
                                        {
                                            //3:get the FirstOrDefault related object present inside _documentPane with respect to ICodeSLIX_Memory.
                                            var tempobj = new ICodeSLIXMemory(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, tempobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            //conditional check for FirstOrDefault related object.
                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove FirstOrDefault related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            var getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLI(X) Memory ").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                var result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIXMemoryModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIXMemoryModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIXMemoryModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                                MLIV._documentPane.SelectedItem = result;
                                            }

                                            var SlixSecobj = new ICodeSLIXSecuritySettings(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, SlixSecobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove invalid related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLIX Security Settings").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                var result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIXSecuritySettingsModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIXSecuritySettingsModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIXSecuritySettingsModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                            }

                                            // A successful ResetToReady leaves the row Ready, not
                                            // Selected.
                                            item.State = State.Ready;

                                            break;

                                        }
                                    case "ICODE SLIX2":
                                        {
                                            //3:get the FirstOrDefault related object present inside _documentPane with respect to ICodeSLIX2_Memory.
                                            var tempobj = new ICodeSLIX2Memory(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, tempobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            //conditional check for FirstOrDefault related object.
                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove FirstOrDefault related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            var getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLIX2 Memory ").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                DocumentContent result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIX2MemoryModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIX2MemoryModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIX2MemoryModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                                MLIV._documentPane.SelectedItem = result;
                                            }

                                            var SlixSecobj = new ICodeSLIX2SecuritySettings(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, SlixSecobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove invalid related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLIX2 Security Settings").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                DocumentContent result;
                                                m_provider.EnableButtonFlag = true;
                                                result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIX2SecuritySettingsModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIX2SecuritySettingsModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIX2SecuritySettingsModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                            }

                                            // Same Ready outcome for SLIX2.
                                            item.State = State.Ready;

                                            break;
                                        }
                                    case "ICODE DNA":
                                        {
                                            var authobj = new ICodeDNAAuthenticate(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, authobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove invalid related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            var getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE Authenticate ").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                DocumentContent result;
                                                m_provider.EnableButtonFlag = true;
                                                result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeDNAAuthenticateModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeDNAAuthenticateModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeDNAAuthenticateModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                            }


                                            //3 : Add Memory Block to Document pane
                                            var tempobjMem = new ICodeDNAMemory(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, tempobjMem.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            //conditional check for FirstOrDefault related object.
                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove FirstOrDefault related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            var InstancegetInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE DNA Memory ").Select(sc => sc.Value).FirstOrDefault();
                                            if (InstancegetInstance != null)
                                            {
                                                DocumentContent result;
                                                m_provider.EnableButtonFlag = true;
                                                result = Fasterflect.ExtensionApi.Construct(InstancegetInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (InstancegetInstance.T2 == null)
                                                    result.DataContext = InstancegetInstance.T2_MPF;
                                                else
                                                    result.DataContext = InstancegetInstance.T2;
                                                ((ICodeDNAMemoryModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeDNAMemoryModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeDNAMemoryModel)result.DataContext).SelStatustxtcolor =  Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                                MLIV._documentPane.SelectedItem = result;
                                            }

                                            // DNA rows become Ready after both of their pages are
                                            // handled.
                                            item.State = State.Ready;

                                            break;
                                        }
                                    // NTAG 5 rows are marked Ready without opening any page.
                                    case "NTAG 5":
                                        {
                                            item.State = State.Ready;
                                            break;
                                        }
                                    case "ICODE SLI-S":
                                    case "ICODE SLIX-S":
                                        {
                                            //3:get the FirstOrDefault related object present inside _documentPane with respect to ICodeSLIX_S_Memory.              
                                            var tempobj = new ICodeSLIX_S_Memory(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, tempobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            //conditional check for FirstOrDefault related object.
                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove FirstOrDefault related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            var getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLI(X)-S Memory ").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                var result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIX_S_MemoryModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIX_S_MemoryModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIX_S_MemoryModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                                MLIV._documentPane.SelectedItem = result;
                                            }

                                            var Slix_S_Secobj = new ICodeSLIX_S_SecuritySettings(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, Slix_S_Secobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove invalid related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLI(X)-S Security Settings").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                var result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIX_S_SecuritySettingsModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIX_S_SecuritySettingsModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIX_S_SecuritySettingsModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                            }

                                            // S family rows become Ready.
                                            item.State = State.Ready;

                                            break;

                                        }
                                    case "ICODE SLI-L":
                                    case "ICODE SLIX-L":
                                        {
                                            //3:get the FirstOrDefault related object present inside _documentPane with respect to ICODE SLI-L/SLIX-L.              
                                            var tempobj = new ICodeSLIX_L_Memory(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, tempobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            //conditional check for FirstOrDefault related object.
                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove FirstOrDefault related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            var getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLI(X)-L memory").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                var result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIX_L_MemoryModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIX_L_MemoryModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIX_L_MemoryModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                                MLIV._documentPane.SelectedItem = result;
                                            }

                                            var Slix_L_Secobj = new ICodeSLIX_L_SecuritySettings(m_container);
                                            if (currentDocuments != null)
                                            {
                                                currentICodeObj = currentDocuments.Where(document => string.Equals(document.CommandName, Slix_L_Secobj.CommandName.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                            }

                                            if (currentICodeObj is DocumentContent)
                                            {
                                                //4:use _documentPane Remove function to remove invalid related object
                                                MLIV._documentPane.Items.Remove(currentICodeObj);
                                            }
                                            getInstance = MLIV.m_ICodeCommandsMap.Where(sc => sc.Key == "ICODE SLI(X)-L Security Settings").Select(sc => sc.Value).FirstOrDefault();
                                            if (getInstance != null)
                                            {
                                                m_provider.EnableButtonFlag = true;
                                                var result = Fasterflect.ExtensionApi.Construct(getInstance.T1, new Type[] { typeof(IUnityContainer) }, new object[] { m_container }) as DocumentContent;
                                                if (getInstance.T2 == null)
                                                    result.DataContext = getInstance.T2_MPF;
                                                else
                                                    result.DataContext = getInstance.T2;
                                                ((ICodeSLIX_L_SecuritySettingsModel)result.DataContext).SelUIDtxt = m_provider.SelectedUid;
                                                ((ICodeSLIX_L_SecuritySettingsModel)result.DataContext).SelStatustxt = m_provider.SelStatus;
                                                ((ICodeSLIX_L_SecuritySettingsModel)result.DataContext).SelStatustxtcolor = Brushes.Black;
                                                MLIV._documentPane.Items.Add(result);
                                            }

                                            // L family rows become Ready.
                                            item.State = State.Ready;

                                            break;

                                        }
                                    // Any other label leaves the row unchanged.
                                    default:
                                        break;
                                }
                            }
                        }
                        // Ready events go out once after the loop, like the Select events.
                        m_eventAggregator.GetEvent<ReadyEvent>().Publish(new object());
                        //W.R.T to NTAG5 Product
                        m_eventAggregator.GetEvent<NTAG5ReadyEvent>().Publish(new object());
                    }
                }
                catch (Exception ex)
                {
                    // An exception anywhere in the queued block skips the remaining rows and the
                    // Ready events.
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex), MessageBoxButton.OK, MessageBoxImage.Error);
                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " + ex.Message);
                }

            }));
        }

        /// <summary>
        /// This Enum provide information of ICode Inventory State.
        /// </summary>
        public enum State
        {

            /// <summary>
            /// Row states shown in the list. Select, ResetToReady, StayQuiet and the persistent
            /// variant move rows between them.
            /// </summary>
            Quiet,
            /// <summary>
            /// By declaration order Quiet is 0, Selected 1, PersistentQuiet 2 and Ready 3. A State
            /// left at its default is therefore Quiet.
            /// </summary>
            Selected,
            PersistentQuiet,
            Ready
        }

        ICommand m_Cmd_StayQuiet;
        /// <summary>
        /// Quiets the chosen rows that are Selected or Ready.
        /// </summary>
        public ICommand Cmd_StayQuiet
        {
            get
            {
                if (m_Cmd_StayQuiet == null)
                    m_Cmd_StayQuiet = new RelayCommand(ExecuteCmd_StayQuiet, CanExecuteCommand);
                return m_Cmd_StayQuiet;
            }
        }

        /// <summary>
        /// Sends StayQuiet for each chosen row in Selected or Ready state. A row becomes Quiet only
        /// on a non-null response with status zero.
        /// </summary>
        private void ExecuteCmd_StayQuiet(object arg)
        {
            // Queued on the dispatcher, so the selection is read when the delegate runs, not when
            // the command fires.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                try
                {
                    ICodeData sendData = new ICodeData();
                    // Rows already in Quiet or PersistentQuiet are skipped, and no command is sent
                    // for them.
                    foreach (ICodeInventoryData item in m_ICodeInventorySelectedRowData)
                    {
                        if (item.State == State.Selected || item.State == State.Ready)
                        {
                            // The same empty map is sent for every row. No UID is placed in it
                            // here.
                            ICodeData response = m_provider.ExecuteICodeCommand("StayQuiet", sendData);
                            // A null response leaves the row unchanged instead of throwing.
                            if (response != null && 0 == response.Status)
                            {
                                item.State = State.Quiet;
                            }
                        }
                    }
                    // Both StayQuiet events are published even when no row changed.
                    m_eventAggregator.GetEvent<StayQuiet>().Publish(new object());
                    //W.R.T to NTAG5 Product
                    m_eventAggregator.GetEvent<NTAG5StayQuiet>().Publish(new object());
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex), MessageBoxButton.OK, MessageBoxImage.Error);
                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " + ex.Message);
                }

            }));
        }
  
        ICommand m_Cmd_StayQuietPersistent;
        /// <summary>
        /// Moves Selected rows to PersistentQuiet.
        /// </summary>
        public ICommand Cmd_StayQuietPersistent
        {
            get
            {
                if (m_Cmd_StayQuietPersistent == null)
                    m_Cmd_StayQuietPersistent = new RelayCommand(ExecuteCmd_StayQuietPersistent, CanExecuteCommand);
                return m_Cmd_StayQuietPersistent;
            }
        }

        /// <summary>
        /// Only a Selected row can be moved to PersistentQuiet here. Ready and Quiet rows are
        /// skipped.
        /// </summary>
        private void ExecuteCmd_StayQuietPersistent(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                try
                {
                    ICodeData sendData = new ICodeData();
                    // Unlike StayQuiet, this command publishes no events after its loop.
                    foreach (ICodeInventoryData item in m_ICodeInventorySelectedRowData)
                    {
                        if (item.State == State.Selected)
                        {
                            // Also sends an empty map for each row.
                            ICodeData response = m_provider.ExecuteICodeCommand("StayQuietPersistent", sendData);
                            if (response != null && 0 == response.Status)
                            {
                                // Only a non-null response with a zero status changes the row.
                                item.State = State.PersistentQuiet;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex), MessageBoxButton.OK, MessageBoxImage.Error);
                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " + ex.Message);
                }

            }));
        }
     
        ICommand m_Cmd_InventoryRead;
        /// <summary>
        /// Reads the chosen rows' memory into their grid columns.
        /// </summary>
        public ICommand Cmd_InventoryRead
        {
            get
            {
                if (m_Cmd_InventoryRead == null)
                    m_Cmd_InventoryRead = new RelayCommand(ExecuteCmd_InventoryRead, CanExecuteCommand);
                return m_Cmd_InventoryRead;
            }
        }

        /// <summary>
        /// Reads memory through the inventory read commands. The argument map is built first; the
        /// command runs later on the dispatcher.
        /// </summary>
        private void ExecuteCmd_InventoryRead(object arg)
        {
            // A new map is built on every call, so the Add calls below cannot meet a duplicate
            // key.
            ICodeData sendData = new ICodeData();
            // First block and block count are parsed as hex in the 00 to FF range, so "10" means
            // block 16.
            byte invFirstBlock = HexStringConverter.StringToByte(InvFirstBlock, MaskType.HEX_00_FF);
            // The count is also one byte, so at most 255 blocks or pages can be requested.
            byte invNoOfBlock = HexStringConverter.StringToByte(InvNoOfBlock, MaskType.HEX_00_FF);
            // The boolean read options are passed to the provider together with the block range.
            sendData.ArgumentMap.Add("FastInvRead", new List<object> { FastInvRead, typeof(bool) });
            sendData.ArgumentMap.Add("InvPageRead", new List<object> { InvPageRead, typeof(bool) });
            sendData.ArgumentMap.Add("InvFirstBlock", new List<object> { invFirstBlock, typeof(byte) });
            sendData.ArgumentMap.Add("InvNoOfBlock", new List<object> { invNoOfBlock, typeof(byte) });
            byte curAFIVal = HexStringConverter.StringToByte(AFIVal, MaskType.None);
            // Compiled right before iFlags is copied, so the map carries the current AFI and
            // option boxes.
            CompileDataForFlags();
            sendData.ArgumentMap.Add("AFIVal", new List<object> { curAFIVal, typeof(byte) });
            //To set The flag inventory
            sendData.ArgumentMap.Add("iFlags", new List<object> { iFlags, typeof(byte) });
            //To Set the UID instead of calling the select command.
            foreach (ICodeInventoryData item in m_ICodeInventorySelectedRowData)
            {
                // With several chosen rows each one replaces the UID entry, so the last row's UID
                // is the one sent.
                byte[] by = HexStringConverter.StringToByteArray(item.UID, MaskType.None);
                Array.Reverse(by);
                sendData.ArgumentMap["UID"] = new List<object> { by, typeof(byte[]) };
            }
            // In repeat mode the arguments are built but no read is sent.
            if (RepeatInventory)
            {
                // Returns before anything is queued, so nothing is sent to the reader.
                return;
            }
            // The delegate captures the map and block values built above. The checkboxes inside it
            // are read when it runs.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                try
                {
                    // Stays null in the extended branch unless a command returns a value. Only the
                    // normal branch reads it afterwards.
                    ICodeData response = null;
                    //EXECUTE READ COMMAND.....     
                    if (!ChkExtnMode)
                    {
                        // Config 4 is set to 1 only around the read and set back to 0 afterwards,
                        // so later commands are sent without it.
                        ALLayer_SetConfig_Command(4, 1);
                        // FastInvRead and InvPageRead together pick one of four commands. The page
                        // variants count pages, not blocks.
                        if (FastInvRead && InvPageRead)
                        {
                            response = m_provider.ExecuteICodeCommand("ICode_FastInventoryPageRead", sendData);
                        }
                        else if (FastInvRead)
                        {
                            response = m_provider.ExecuteICodeCommand("ICode_FastInventoryRead", sendData);
                        }
                        else if (InvPageRead)
                        {
                            response = m_provider.ExecuteICodeCommand("ICode_InventoryPageRead", sendData);
                        }
                        else
                        {
                            // With neither flag set, the plain block read is sent.
                            response = m_provider.ExecuteICodeCommand("ICode_InventoryRead", sendData);
                        }
                        // Runs before the status is checked, so the setting is reset whether or
                        // not the read succeeded.
                        ALLayer_SetConfig_Command(4, 0);
                        // Only a zero status fills the rows. Other statuses leave the grid
                        // unchanged and show no message.
                        if (response.Status == 0)
                        {
                            // In block mode this stays the number of blocks asked for.
                            int conSendinvNoOfBlock = Convert.ToInt32(invNoOfBlock);
                            int inventoryBlockCount = 0;
                            if (InvPageRead)
                            {
                                // A page holds four blocks. For example, two pages are 8 blocks.
                                conSendinvNoOfBlock = 4 * (Convert.ToInt32(invNoOfBlock));//(4 * 4 = 16)
                                //check the card block count
                                if (((ICodeInventoryData)m_ICodeInventorySelectedRowData[0]).m_LabelType.Contains("SLIX-L") || ((ICodeInventoryData)m_ICodeInventorySelectedRowData[0]).m_LabelType.Contains("SLI-L"))
                                {
                                    // SLI-L and SLIX-L allow 8 blocks. Only the first chosen row's
                                    // label sets the limit.
                                    inventoryBlockCount = 8;
                                }
                                // Labels outside the L and S families leave the limit at 0. Page
                                // read for them is then refused unless zero pages starting at page
                                // 0 are asked for.
                                if (((ICodeInventoryData)m_ICodeInventorySelectedRowData[0]).m_LabelType.Contains("SLI-S") || ((ICodeInventoryData)m_ICodeInventorySelectedRowData[0]).m_LabelType.Contains("SLIX-S"))
                                {
                                    // SLI-S and SLIX-S allow 40 blocks, which is 10 pages.
                                    inventoryBlockCount = 40;
                                }
                                // Both the count and the end block must fit. For example, on
                                // SLIX-L with first page 1 and one page, 4 + 4 = 8 passes, while
                                // first page 2 gives 12 and is refused.
                                if (conSendinvNoOfBlock <= inventoryBlockCount && ((invFirstBlock * 4) + conSendinvNoOfBlock) <= inventoryBlockCount)
                                {
                                    // Cloned, so parsing never works on the response's own array.
                                    byte[] data = (byte[])((((byte[])response.ArgumentMap["mData"][0])).Clone());

                                    List<string> getList = new List<string>();

                                    // Empty strings pad the list so that each block's text lands
                                    // at its own block number in the grid.
                                    if (invFirstBlock != 0)
                                    {
                                        // For example, first page 2 adds 8 empty entries, so the
                                        // first returned block lands at index 8.
                                        for (int index = 0; index < (invFirstBlock) * 4; index++)
                                        {
                                            var tempVar = "";
                                            getList.Add(tempVar);
                                        }
                                    }
                                    if ((conSendinvNoOfBlock >= 0) )
                                    {
                                        // At least one full 17-byte page is needed to unpack any
                                        // data.
                                        if (data.Count() >= 17)
                                        {
                                            // Each group of 17 bytes is treated as one page of
                                            // four blocks.
                                            int PageSize = 17;
                                            // The response is cut into 17-byte pages. The first
                                            // byte of each page is skipped, and the remaining 16
                                            // give four 4-byte blocks. For example, 34 bytes make
                                            // two pages and 8 block strings.
                                            var Pages = data.Select((Value, Index) => new { Value, Index }).GroupBy(p => p.Index / PageSize).Select(g => g.Select(p => p.Value).ToArray());
                                            // A page yields four 4-byte blocks, read at offsets 0,
                                            // 4, 8 and 12 after its first byte is dropped.
                                            foreach (byte[] page in Pages)
                                            {
                                                for (int index = 0; index < 4; index++)
                                                {
                                                    int subIndex = index * 4;
                                                    byte[] infObtValue = page.Skip(1).ToArray();
                                                    byte[] getData = new byte[] { infObtValue[subIndex + 0], infObtValue[subIndex + 1], infObtValue[subIndex + 2], infObtValue[subIndex + 3] };
                                                    getList.Add(HexStringConverter.ByteArrayToString2(getData, MaskType.None));
                                                }
                                            }
                                        
                                            // All chosen rows get the same list, so later edits to
                                            // one row's list show in the others.
                                            foreach (ICodeInventoryData item in m_ICodeInventorySelectedRowData)
                                            {
                                                // Every chosen row gets the same list instance.
                                                item.UserMemory = getList;
                                            }
                                        }
                                        else
                                        {
                                            // Fewer than 17 bytes came back. The warning names the
                                            // first chosen row's label, and the grid is left
                                            // unchanged.
                                            MessageBox.Show("Number of blocks returned from command is fewer. Please check if the blocks are locked: " + ((ICodeInventoryData)m_ICodeInventorySelectedRowData[0]).m_LabelType.ToString(), "Inventory", MessageBoxButton.OK, MessageBoxImage.Warning);

                                        }
                                    }
                                }
                                else
                                {
                                    // Refused before any data is read. The message names the first
                                    // chosen row's label.
                                    MessageBox.Show("Exceeds maximum readable blocks for card type: " + ((ICodeInventoryData)m_ICodeInventorySelectedRowData[0]).m_LabelType.ToString(), "Inventory", MessageBoxButton.OK, MessageBoxImage.Warning);
                                }
                            }
                            else
                            {
                                // Block mode clones the response data the same way as page mode.
                                byte[] data = (byte[])((((byte[])response.ArgumentMap["mData"][0])).Clone());

                                List<string> getList = new List<string>();
                                if (invFirstBlock != 0)
                                {
                                    // In block mode the padding is one empty entry per block
                                    // before the first, not four.
                                    for (int index = 0; index < invFirstBlock; index++)
                                    {
                                        var tempVar = "";
                                        getList.Add(tempVar);
                                    }
                                }
                                if ((conSendinvNoOfBlock >= 0) )
                                {
                                    // For example, first block 3 and count 2 give three empty
                                    // entries, then the blocks from bytes 0 to 3 and 4 to 7, five
                                    // entries in all.
                                    for (int index = 0; index < conSendinvNoOfBlock; index++)
                                    {
                                        int subIndex = index * 4;
                                        // The loop stops once the response has no more blocks. The
                                        // message reports how many blocks were read.
                                        if (subIndex < data.Count())
                                        {
                                            // Four consecutive bytes make one block's text. No
                                            // page header byte is skipped in block mode.
                                            byte[] getData = new byte[] { data[subIndex + 0], data[subIndex + 1], data[subIndex + 2], data[subIndex + 3] };
                                            getList.Add(HexStringConverter.ByteArrayToString2(getData, MaskType.None));
                                        }
                                        else
                                        {
                                            // index equals the number of blocks already read. For
                                            // example, 16 bytes returned for a larger count
                                            // reports 4.
                                            MessageBox.Show("Max readable blocks for card type " +((ICodeInventoryData)m_ICodeInventorySelectedRowData[0]).m_LabelType.ToString() +": "+ index , "Inventory", MessageBoxButton.OK, MessageBoxImage.Warning);
                                            break;
                                        }
                                    }
                                    // Assigned after the warning too, so the blocks that were read
                                    // still appear.
                                    foreach (ICodeInventoryData item in m_ICodeInventorySelectedRowData)
                                    {
                                        item.UserMemory = getList;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //Extended Read inventory.
                        byte optionFlag = 0;
                        // Extended mode option bits are EAS 0x01, UID 0x02, skip data 0x10, quiet
                        // 0x20 and persistent quiet 0x40. All five together give 0x73.
                        if (ChkEAS)
                        {
                            // Each box ORs in its own bit, so the order of these checks does not
                            // matter.
                            optionFlag = Convert.ToByte(0x01 | optionFlag);
                        }
                        if (ChkUID)
                        {
                            optionFlag = Convert.ToByte(0x02 | optionFlag);
                        }
                        if (ChkSkipData)
                        {
                            optionFlag = Convert.ToByte(0x10 | optionFlag);
                        }
                        if (ChkQuiet)
                        {
                            optionFlag = Convert.ToByte(0x20 | optionFlag);
                        }
                        if (ChkPersQuiet)
                        {
                            optionFlag = Convert.ToByte(0x40 | optionFlag);
                        }
                        // Added to the same map that already carries the flags, AFI, block range
                        // and UID.
                        sendData.ArgumentMap.Add("extOption", new List<object> { optionFlag, typeof(byte) });
                        // Extended mode has no page read. Only FastInvRead picks the command, and
                        // the response is not shown in the grid.
                        if (FastInvRead)
                        {
                            // The extended response is kept only in the local variable.
                            response = m_provider.ExecuteICodeCommand("ICode_FastInventoryReadExtended", sendData);
                        }
                        else
                        {
                            response = m_provider.ExecuteICodeCommand("ICode_InventoryReadExtended", sendData);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // An error in either mode ends the read here, with a message and a log entry.
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex), MessageBoxButton.OK, MessageBoxImage.Error);
                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " + ex.Message);
                }  
                }));
        }
    
        ICommand m_Cmd_InventoryFastRead;
        /// <summary>
        /// Sends a plain inventory read with no prepared arguments.
        /// </summary>
        public ICommand Cmd_InventoryFastRead
        {
            get
            {
                if (m_Cmd_InventoryFastRead == null)
                    m_Cmd_InventoryFastRead = new RelayCommand(ExecuteCmd_InventoryFastRead, CanExecuteCommand);
                return m_Cmd_InventoryFastRead;
            }
        }

        /// <summary>
        /// Sends ICode_InventoryRead with an empty map: no flags, AFI, UID or block range. The
        /// response is not used.
        /// </summary>
        private void ExecuteCmd_InventoryFastRead(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                ICodeData sendData = new ICodeData();
                ICodeData response = m_provider.ExecuteICodeCommand("ICode_InventoryRead", sendData);
            }));
        }

      
        ICommand m_Extended_ModeSettings;
        /// <summary>
        /// This command and Cmd_Repeat are created without a CanExecute, so they stay enabled
        /// whatever the provider reports.
        /// </summary>
        public ICommand Extended_ModeSettings
        {
            get
            {
                if (m_Extended_ModeSettings == null)
                    m_Extended_ModeSettings = new RelayCommand(ExecuteExtended_ModeSettings);
                return m_Extended_ModeSettings;
            }
        }

        /// <summary>
        /// Turning extended mode on ticks all option boxes and clears AFI and the option flag.
        /// Turning it off does the reverse and ticks AFI.
        /// </summary>
        private void ExecuteExtended_ModeSettings(object arg)
        {
            // The checkbox values are read when the queued delegate runs, not at the moment the
            // command fires.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                if (ChkExtnMode)
                {
                    // Extended mode ticks all five option boxes, so a read started right after
                    // sends option byte 0x73.
                    ChkEAS = true; ChkUID = true; ChkSkipData = true; ChkQuiet = true; ChkPersQuiet = true; ChkAFI = false; ChkOptionFlag = false; CheckExtMode = false;
                }
                else
                {
                    ChkEAS = false; ChkUID = false; ChkSkipData = false; ChkQuiet = false; ChkPersQuiet = false; ChkAFI = true; ChkOptionFlag = false; CheckExtMode = true;
                }

            }));
        }

      
        ICommand m_Cmd_Repeat;
        /// <summary>
        /// Toggles the Stop button to follow RepeatInventory in one case only.
        /// </summary>
        public ICommand Cmd_Repeat
        {
            get
            {
                if (m_Cmd_Repeat == null)
                    m_Cmd_Repeat = new RelayCommand(ExecuteCmd_Repeat);
                return m_Cmd_Repeat;
            }
        }

        private void ExecuteCmd_Repeat(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // Acts only on a worker without cancellation support. In that case it copies
                // RepeatInventory into StopInvButton.
                if (m_worker.WorkerSupportsCancellation != true)
                {
                    if (RepeatInventory)
                    {
                        StopInvButton = true;
                    }
                    else
                    {
                        StopInvButton = false;
                    }
                }

            }));
        }
        #endregion RelayCommand
  
    
    /// <summary>
    /// Scans the field one tag at a time until the reader reports no more tags or a command fails.
    /// Each found tag is quieted so the next inventory reports another.
    /// </summary>
    private void Inventory()
        {
            // The flags are compiled before the dispatcher call, so they reflect the checkboxes at
            // the moment of the request.
            CompileDataForFlags();
            // The scan runs on the dispatcher, so each reader call happens on the UI thread while
            // the list fills.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                try
                {
                    // Sets the protocol again before each scan, because another page may have
                    // switched the reader.
                    ApplyProtocol(CardType.TYPE_ISO15693);
                    // One map is reused for every Inventory call in the loop.
                    ICodeData sendData = new ICodeData();
                    // Each scan starts from an empty list. CheckUIDExists therefore only removes
                    // repeats within this scan.
                    ICodeInventoryContainer.Clear();
                    // Kept across loop passes, so a pass that returns an empty UID compares the
                    // previous UID.
                    string uid = "";
                    string labType = "";
                    bool isContinue = true;
                    // Row number given to the next new row, starting at 1.
                    int listCount = 1;
                //To set The flag inventory
                sendData.ArgumentMap.Add("iFlags", new List<object> { iFlags, typeof(byte) });


                // AFI is parsed once per scan, inside the queued delegate.
                byte curAFIVal = HexStringConverter.StringToByte(AFIVal, MaskType.None);
                    sendData.ArgumentMap.Add("AFIVal", new List<object> { curAFIVal, typeof(byte) });

                    // The loop ends when More is not 1 after a new tag, or when the reader returns
                    // a non-zero status.
                    while (isContinue)
                    {
                        // Each pass asks the reader for one more tag, using the flags and AFI set
                        // above.
                        ICodeData response = m_provider.ExecuteICodeCommand("Inventory", sendData);

                        // A non-zero status ends the scan, including the usual status when no tag
                        // answers.
                        if (response.Status != 0)
                        {
                            break;
                        }

                        // The cast selects the IDictionary indexer that returns the list holding
                        // the UID.
                        if (((System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<object>>)response.ArgumentMap)["UID"][0] != null)
                        {
                            // Cloned so that reversing does not change the response's own array.
                            byte[] UIDLength = (byte[])((((byte[])response.ArgumentMap["UID"][0])).Clone());
                            // Reversed into the order shown in the grid. Select reverses it back
                            // before sending.
                            Array.Reverse(UIDLength);
                            // An empty UID keeps the previous value of uid, so that row is taken
                            // as a repeat.
                            if (UIDLength.Length > 0)
                            {
                                uid = HexStringConverter.ByteArrayToString2(UIDLength, MaskType.None);
                            }
                            // A UID already in the list is skipped. isContinue is unchanged, so
                            // the loop asks again.
                            if (!CheckUIDExists(uid))
                            {
                                // The label is derived from the UID text. Select and ResetToReady
                                // later switch on this label.
                                labType = StaticViewModel.GetCardFamilyLabel(uid);
                                // The scan continues only while More is 1. The last new tag ends
                                // the loop after it is quieted.
                                if (Convert.ToInt16(response.ArgumentMap["More"][0]) != 1)
                                {
                                    isContinue = false;

                                }

                                // A tag is listed only if StayQuiet succeeds. This keeps the list
                                // matching the tags the reader has silenced.
                                response = m_provider.ExecuteICodeCommand("StayQuiet");
                                // StayQuiet is sent without a map. A failed StayQuiet drops the
                                // tag from the list, but the loop still goes on.
                                if (response.Status == 0)
                                {
                                    // New rows start Quiet, because StayQuiet has just succeeded,
                                    // and each one gets its own 80-entry placeholder list.
                                    ICodeInventoryContainer.Add(new ICodeInventoryData(listCount, labType, uid, State.Quiet, false, UserMemory));
                                }
                                
                            }
                        }
                        // listCount also counts repeats and failed StayQuiet calls, so row numbers
                        // can skip values.
                        listCount++;
                    }
                    // With no rows found, the previous selection list is left as it was.
                    if (ICodeInventoryContainer.Count > 0)
                    {
                        // The first row becomes the selection so that Select and Read have a
                        // target. The field is set directly and raises no change notice.
                        m_ICodeInventorySelectedRowData = new List<ICodeInventoryData>() { ICodeInventoryContainer.First() };

                    }
                }
                catch (Exception ex)
                {
                    // A failure ends the scan. Rows already added stay in the grid.
                    MessageBox.Show("Exception Message : " + ex.Message, StaticViewModel.GetExecutingMethodName(ex), MessageBoxButton.OK, MessageBoxImage.Error);
                    SingletonLogger.Instance.Error("Exception Message: " + StaticViewModel.GetExecutingMethodName(ex) + ": " + ex.Message);
                }

            }));
        }

        /// <summary>
        /// Plain comparison of UID text. Case and format must match those built in Inventory().
        /// </summary>
        private bool CheckUIDExists(string sUID)
        {
            // String == compares ordinally and is case-sensitive, so the UID text must be built
            // the same way each time.
            foreach (ICodeInventoryData getUIDList in ICodeInventoryContainer)
            {
                if (getUIDList.UID == sUID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This function applies the protocol settings for the given card type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public CardTypeBData ApplyProtocol(CardType type)
        {
            // Replaced by the service's result before it is returned.
            CardTypeBData cardTypeData = new CardTypeBData();
            CardTypeBData sendData = new CardTypeBData();
            // Exactly one key goes into the map, named after the chosen type. Any other type sends
            // "NONE".
            if (type == CardType.TYPE_A)
            {
                sendData.ArgumentMap.Add("TYPE_A", new List<object> { true, typeof(bool) });
            }
            else if (type == CardType.TYPE_ISO15693)
            {
                sendData.ArgumentMap.Add("TYPE_ISO15693", new List<object> { true, typeof(bool) });
            }
            else if (type == CardType.TYPE_EPCUID)
            {
                sendData.ArgumentMap.Add("TYPE_EPCUID", new List<object> { true, typeof(bool) });
            }
            else
            {
                sendData.ArgumentMap.Add("NONE", new List<object> { true, typeof(bool) });
            }
            // The service's result is returned unchanged to the caller.
            cardTypeData = m_typebService.ApplyPrtocolSettings(sendData);
            return cardTypeData;
        }

        /// <summary>
        /// Base flags are 0x26. AFI adds 0x10 and the option flag adds 0x40. For example, both set
        /// give 0x76.
        /// </summary>
        private void CompileDataForFlags()
        {
            //(0x06 - 0x26); // Normal Inventory Mode => Sub Carrier Flag = Single Sub carrier, Data Rate = high, Inventory Flag should be set if AFI Flag is 1, Option Flag should be set if in Inventory command the ChkOptionFlag is true
                iFlags = (byte)(0x26);
                // Under ISO 15693, 0x26 asks for the high data rate, sets the inventory flag and
                // requests one slot. With the inventory flag set, 0x10 is the AFI flag and 0x40
                // the option flag.
                if (ChkAFI)
                {
                    iFlags = Convert.ToByte(0x10 | iFlags);
                }
                if (ChkOptionFlag)
                {
                    // For example, the option box alone gives 0x26 | 0x40 = 0x66.
                    iFlags = Convert.ToByte(0x40 | iFlags);
                }
         }
        /// <summary>
        /// Restores the field defaults after an RF reset. These values match the field
        /// initializers.
        /// </summary>
        private void ClearAll(object arg)
        {
            // Only the rows are cleared. The selection list still holds the old row objects until
            // the view or Inventory() replaces it.
            ICodeInventoryContainer.Clear();
            InvFirstBlock = "0";
            InvNoOfBlock = "1";
            // Read and flag checkboxes are not reset here.
            AFIVal = "00";

        }
        //In this command ConfigId always set to 4, ConfigVal 1 to envelop the command into a read command.
        private void ALLayer_SetConfig_Command(UInt16 ConfigId, UInt16 ConfigVal)
        {
            // A new map on each call, so the two Add calls never meet a duplicate key.
            ICodeData sendData = new ICodeData();

            // Both values are sent typed as ushort, matching the parameter types.
            sendData.ArgumentMap.Add("ConfigId", new List<object> { ConfigId, typeof(ushort) });
            // The response is not inspected, so callers get no sign of the outcome.
            sendData.ArgumentMap.Add("ConfigVal", new List<object> { ConfigVal, typeof(ushort) });
            //EXECUTE IC READ COMMAND.....  
            ICodeData response = m_provider.ExecuteICodeCommand("AL_SetConfig", sendData);
        }

        /// <summary>
        /// Reads a reader configuration value by id. ConfigVal is read back from the response and
        /// cast to int.
        /// </summary>
        private int GetConfig_Command(int ConfigId, int ConfigVal)
        {
            // Filled from the response's "ConfigVal" entry.
            int getConfigVal;
            ICodeData sendData = new ICodeData();

            // The id is sent typed as int here, whereas ALLayer_SetConfig_Command sends ushort.
            sendData.ArgumentMap.Add("ConfigId", new List<object> { ConfigId, typeof(int) });
            //EXECUTE IC READ COMMAND.....  
            ICodeData response = m_provider.ExecuteICodeCommand("GetConfig", sendData);

            // The unboxing cast requires the stored value to be exactly an int, or it throws.
            getConfigVal = (int)response.ArgumentMap["ConfigVal"][0];

            return getConfigVal;
        }
    }
}
