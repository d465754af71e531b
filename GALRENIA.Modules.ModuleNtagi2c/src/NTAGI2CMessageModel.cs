/*
 * Backs a WPF view that reads and writes NDEF data on tags of the NTAG20X, NTAG21X and NTAGI2C
 * product types, through an IProvider resolved from Unity. Tag pages are mirrored into a grid of
 * CardData rows. The product-type command rebuilds that grid and switches panel visibilities. The
 * read, write, initialise, read-only and lock commands then send "Read", "Write" and "Get Version"
 * requests keyed by page number. Three bool? flags choose the branch in each handler, and
 * m_MemorySize, taken from the Get Version response, chooses the size-specific page addresses. A
 * failed tag call generally ends in Clear, which resets the shared UID state in CommObjectsISO.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using NdefLibrary.Ndef;
using GALRENIA.History;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Resources;
using System.Windows.Forms;
using System.Xml;
using HexStringConverter = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter;
using MessageBox = System.Windows.MessageBox;
using File = System.IO.File;
using Path = System.IO.Path;
using Strings = GALRENIA.Resources.Strings;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Holds the grid rows, the parsed record list and the product flags as bindable properties,
    /// and each setter raises Notify with its own name so the view refreshes. Commands are created
    /// on first access and then reused. All of them except the product-type command are gated by
    /// CanExecuteCommand, so they are enabled only while the provider allows tag commands.
    /// </summary>
    public class NTAGI2CMessageModel : BaseModel, INTAGI2CMessageModel
    {
        #region private members

        /// <summary>
        /// Resolved once in the constructor and used for every tag exchange. Each call passes a
        /// command name and an Ntagi2cData whose ArgumentMap holds each named argument as a list of
        /// the value followed by its type.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept so that the constructor can resolve the provider by name from the same container
        /// handed to the base class.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// One CardData per tag page, indexed by page number: row i shows page i as hex text, light
        /// grey after a read and transparent after a reset. Handlers index this collection
        /// directly, so its length must cover every page they touch: 42 rows for 20x and 256
        /// otherwise.
        /// </summary>
        private ObservableCollection<CardData> m_NdefData;
        /// <summary>
        /// Bound to the grid selection. The constructor and both bind methods reset it to a
        /// one-element list that holds row 00.
        /// </summary>
        private IList m_SelectedNdefData;
        /// <summary>
        /// Shared by both browse commands and persisted by Serialize. ReadValueFromFile loads
        /// whatever path it holds at the time of the call.
        /// </summary>
        private string m_NdefFilePath;
        private string m_NdefUri;
        /// <summary>
        /// Only the value true triggers the lock TLV step in the write command, so null and false
        /// behave the same there. Serialize, however, needs a non-null value.
        /// </summary>
        private bool? m_LockTlv;
        
        /// <summary>
        /// Backing fields for lazily created commands. Each stays null until its property is first
        /// read, and the same RelayCommand instance is returned on every later read.
        /// </summary>
        private RelayCommand m_Cmd_NDEFReadCommand;
        private RelayCommand m_Cmd_NDEFWriteCommand;
        private RelayCommand m_Cmd_NDEFBrowseLocation;
        private RelayCommand m_Cmd_NDEFBrowseXMLLocation;
        private RelayCommand m_Cmd_NDEFSetReadonly;
        private RelayCommand m_Cmd_NDEFSetInitialised;
        private RelayCommand m_Cmd_NDEFLockConfig;
        /// <summary>
        /// Filled by ParseNdefMessage and cleared at the start of most commands, so records from an
        /// earlier read are not shown next to newer page data.
        /// </summary>
        private ObservableCollection<NdefMessageTemplate> m_MsgPayload;
        /// <summary>
        /// Each handler tests these flags with == true, so false and null both count as not
        /// selected. The tests are independent, so if two flags are true, two branches run one
        /// after the other.
        /// </summary>
        private bool? m_TwentyXSelected = false;
        private bool? m_TwentyOneXSelected = false;
        private bool? m_I2CSelected = false;
        /// <summary>
        /// Set to a starting value by the product-type command, then by GetUserMem and
        /// SetMemorySize from the tag's Get Version byte. The read-only, lock and initialise
        /// commands switch on it to pick page addresses.
        /// </summary>
        public MemorySize m_MemorySize;
        public UseCase m_UseCase;
        /// <summary>
        /// Backing field for the product-type command, which has no CanExecute gate.
        /// </summary>
        private RelayCommand m_ChangeRadioButtonProductTypeSelection;
        /// <summary>
        /// Serialize writes only the path, the flag and the grid, so this field and the other
        /// visibility fields are not restored from a stream. They take their values from the
        /// constructor and the product-type command.
        /// </summary>
        [NonSerialized] private Visibility m_LockConfigurationVis;
        private Visibility m_LockConfigToolTipVis;
        /// <summary>
        /// Visible only for I2C. The product-type command sets the other panels the opposite way
        /// for that type.
        /// </summary>
        private Visibility m_NDEFMsgGroupBoxVis;
        /// <summary>
        /// The file path box, browse button, write button and write tooltip are shown together for
        /// 20x and 21x and hidden together for I2C.
        /// </summary>
        private Visibility m_NDEFFilePathTxtVis;
        private Visibility m_NDEFBrowseBtnVis;
        private Visibility m_NDEFWriteMsgBtnVis;
        private Visibility m_NDEFWriteMsgToolTipVis;
        #endregion


        #region Constructor
        /// <summary>
        /// Starts with 256 blank rows and the MS5 and UC6 defaults until a product type is chosen.
        /// All product-specific panels start collapsed.
        /// </summary>
        public NTAGI2CMessageModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("NTAG NDEF Message R/W", container)
        {
            // The container is stored first because the next statement resolves the provider
            // through this field.
            m_container = container;
            // The provider is resolved by name, so a registration under "Ntagi2cProvider" must
            // exist.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");

            m_NdefData = new ObservableCollection<CardData>();
            for (int i = 0; i < 256; i++)
            {
                // Each row label is the page number as two upper-case hex digits (i = 10 gives
                // "0A"), and each value starts as eight zero digits, one page of four bytes.
                var pageNo = string.Format("{0:X2}", i);
                m_NdefData.Add(new CardData(pageNo, "00000000", Brushes.Transparent));
            }

            // Keeps one row selected so that bound selection is never empty.
            m_SelectedNdefData = new List<CardData> {m_NdefData.First()};
            m_MemorySize = MemorySize.MS5;
            m_UseCase = UseCase.UC6;
            m_LockTlv = false;
            // The default file sits in the application data folder, which is also where both
            // browse dialogs open when the stored file does not exist.
            m_NdefFilePath = Strings.APP_DATA_PATH + "\\RFIDDiscover.NDEF.xml";

            m_MsgPayload = new ObservableCollection<NdefMessageTemplate>();
            // Assigning through the properties raises Notify for each one, so a view bound during
            // construction sees every product panel collapsed until a type is chosen.
            NDEFMsgGroupBoxVis = Visibility.Collapsed;
            LockConfigurationVis = Visibility.Collapsed;
            LockConfigToolTipVis = Visibility.Collapsed;
            NDEFFilePathTxtVis = Visibility.Collapsed;
            NDEFBrowseBtnVis = Visibility.Collapsed;
            NDEFWriteMsgBtnVis = Visibility.Collapsed;
            NDEFWriteMsgToolTipVis = Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// Execute does nothing in this model. All tag I/O is started by the commands below.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// The write order here (path, LockTlv, grid) must match the read order in Deserialize.
        /// LockTlv.Value throws if LockTlv is null.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, IFormatter formatter)
        {
            // Any exception, including the InvalidOperationException from LockTlv.Value when it is
            // null, propagates to the caller unchanged. Values written before the failure remain
            // in the stream.
            try
            {
                formatter.Serialize(stream, NdefFilePath);
                formatter.Serialize(stream, LockTlv.Value);
                // The whole grid collection is written, so the saved row count is that of the
                // product layout at save time: 42 rows for 20x, 256 otherwise.
                formatter.Serialize(stream, NdefData);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Reads back in the same order that Serialize wrote. Assigning through the properties
        /// raises change notifications.
        /// </summary>
        public override void Deserialize(System.IO.Stream stream, IFormatter formatter)
        {
            // The casts must match the written types in order. A stream written differently throws
            // InvalidCastException here, and any properties assigned before the failure keep their
            // new values.
            try
            {
                NdefFilePath = (string)formatter.Deserialize(stream);
                // The value was written as a plain bool. Unboxing it as bool? succeeds, so a
                // restored LockTlv is never null.
                LockTlv = (bool?) formatter.Deserialize(stream);
                // Only the grid collection is replaced; the selection list and the row colours are
                // taken as they come from the stream.
                NdefData = (ObservableCollection<CardData>) formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Public Properties

        /// <summary>
        /// Selects the 20x branch in every handler. The setter only stores and notifies; it does
        /// not clear the other two flags.
        /// </summary>
        public bool? TwentyXSelected
        {
            get { return m_TwentyXSelected; }
            set
            {
                m_TwentyXSelected = value;
                Notify("TwentyXSelected");
            }
        }

        /// <summary>
        /// Selects the 21x branch. In most handlers this flag shares a branch with I2CSelected. The
        /// lock command is the exception: it has a branch for 21x alone.
        /// </summary>
        public bool? TwentyOneXSelected
        {
            get { return m_TwentyOneXSelected; }
            set
            {
                m_TwentyOneXSelected = value;
                Notify("TwentyOneXSelected");
            }
        }

        /// <summary>
        /// Selects the I2C branch. It is the only type for which the product-type command shows the
        /// parsed-record panel and hides the file and lock controls.
        /// </summary>
        public bool? I2CSelected
        {
            get { return m_I2CSelected; }
            set
            {
                m_I2CSelected = value;
                Notify("I2CSelected");
            }
        }

        /// <summary>
        /// Read by the write command and persisted by Serialize and Deserialize. The setter
        /// notifies even when the value is unchanged.
        /// </summary>
        public bool? LockTlv
        {
            get
            {
                return m_LockTlv;
            }
            set
            {
                m_LockTlv = value;
                Notify("LockTlv");
            }
        }

        /// <summary>
        /// The setter replaces the whole collection. Handlers reach rows through m_NdefData, so
        /// they always work on the instance set last.
        /// </summary>
        public ObservableCollection<CardData> NdefData
        {
            get { return m_NdefData; }
            set
            {
                m_NdefData = value;
                Notify("NdefData");
            }
        }

       /// <summary>
       /// Non-empty after construction and after each product change, since both seed it with row
       /// 00.
       /// </summary>
       public IList SelectedNdefData
        {
            get { return m_SelectedNdefData; }
            set
            {
                m_SelectedNdefData = value;
                Notify("SelectedNdefData");
            }
        }

        /// <summary>
        /// Any string is accepted, including the path of a missing file. ReadValueFromFile turns a
        /// load failure into IsValid = false, and the browse commands fall back to the application
        /// data folder.
        /// </summary>
        public string NdefFilePath
       {
            get { return m_NdefFilePath; }
            set
            {
                m_NdefFilePath = value;
                Notify("NdefFilePath");
            }
        }

        /// <summary>
        /// The text Write NDEF encodes, handed over by the view's Write NDEF click.
        /// </summary>
        public string NdefUri
        {
            get { return m_NdefUri; }
            set
            {
                m_NdefUri = value;
                Notify("NdefUri");
            }
        }

        
        /// <summary>
        /// Handlers call Clear and Add on the existing instance, and ObservableCollection reports
        /// those changes to the view itself. This setter is needed only when the whole collection
        /// is swapped.
        /// </summary>
        public ObservableCollection<NdefMessageTemplate> MsgPayload
       {
            get { return m_MsgPayload; }
            set
            {
                m_MsgPayload = value;
                Notify("MsgPayload");
            }
        }

        #endregion

        #region Command Button

        /// <summary>
        /// This command has no CanExecute delegate, so it stays enabled even while the provider
        /// refuses tag commands.
        /// </summary>
        public ICommand ChangeRadioButtonProductTypeSelection
        {
            get
            {
                return m_ChangeRadioButtonProductTypeSelection ??
                       (m_ChangeRadioButtonProductTypeSelection =
                        new RelayCommand(ExecuteProductTypeChangeCommand));
            }
        }

        /// <summary>
        /// This command and every tag command below share CanExecuteCommand, so they are all
        /// enabled or disabled together.
        /// </summary>
        public ICommand Cmd_NDEFReadCommand
        {
            get
            {
                return m_Cmd_NDEFReadCommand ??
                       (m_Cmd_NDEFReadCommand =
                        new RelayCommand(ExecuteCmd_NDEFReadCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// The write handler encodes NdefUri directly. It does not use NdefFilePath or the
        /// validation helpers.
        /// </summary>
        public ICommand Cmd_NDEFWriteCommand
       {
            get
            {
                return m_Cmd_NDEFWriteCommand ??
                       (m_Cmd_NDEFWriteCommand =
                        new RelayCommand(ExecuteCmd_NDEFWriteCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Opens the .vcf file picker; the XML picker belongs to the next command. Both store their
        /// result in NdefFilePath.
        /// </summary>
        public ICommand Cmd_NDEFBrowseLocation
        {
            get
            {
                return m_Cmd_NDEFBrowseLocation ??
                       (m_Cmd_NDEFBrowseLocation =
                        new RelayCommand(ExecuteCmd_NDEFBrowseCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Opens the .xml file picker. Like the other browse command, it resets the grid colours
        /// and the parsed list before the dialog appears.
        /// </summary>
        public ICommand Cmd_NDEFBrowseXMLLocation
        {
            get
            {
                return m_Cmd_NDEFBrowseXMLLocation ??
                       (m_Cmd_NDEFBrowseXMLLocation =
                        new RelayCommand(ExecuteCmd_NDEFBrowseXMLCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Its handler runs synchronously and shows a confirmation dialog. The read, write,
        /// initialise and product-change handlers instead queue their work on the dispatcher.
        /// </summary>
        public ICommand Cmd_NDEFSetReadonly
        {
            get
            {
                return m_Cmd_NDEFSetReadonly ??
                       (m_Cmd_NDEFSetReadonly =
                        new RelayCommand(ExecuteCmd_NDEFSetReadonly, CanExecuteCommand));
            }
        }
        /// <summary>
        /// The handler is queued on the dispatcher and asks no confirmation before overwriting the
        /// tag's user pages.
        /// </summary>
        public ICommand Cmd_NDEFSetInitialised
        {
            get
            {
                return m_Cmd_NDEFSetInitialised ??
                       (m_Cmd_NDEFSetInitialised =
                        new RelayCommand(ExecuteCmd_NDEFSetInitialised, CanExecuteCommand));
            }
        }
        /// <summary>
        /// The handler has branches for 20x and 21x only, so with only I2CSelected true the command
        /// does nothing.
        /// </summary>
        public ICommand Cmd_NDEFLockConfig
        {
            get
            {
                return m_Cmd_NDEFLockConfig ??
                       (m_Cmd_NDEFLockConfig =
                        new RelayCommand(ExecuteCmd_NDEFLockConfig, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Visible for 20x and 21x and collapsed for I2C, following the product-type command.
        /// </summary>
        public Visibility LockConfigurationVis
        {
            get { return m_LockConfigurationVis; }
            set
            {
                m_LockConfigurationVis = value;
                Notify("LockConfigurationVis");
            }
        }

        public Visibility LockConfigToolTipVis
        {
            get { return m_LockConfigToolTipVis; }
            set
            {
                m_LockConfigToolTipVis = value;
                Notify("LockConfigToolTipVis");
            }
        }

        /// <summary>
        /// The NdefMessageTemplate list bound to MsgPayload sits in this group box, so parsed
        /// records are only visible for I2C.
        /// </summary>
        public Visibility NDEFMsgGroupBoxVis
        {
            get { return m_NDEFMsgGroupBoxVis; }
            set
            {
                m_NDEFMsgGroupBoxVis = value;
                Notify("NDEFMsgGroupBoxVis");
            }
        }

        /// <summary>
        /// Paired with NDEFBrowseBtnVis, so the path box and its browse button are shown or hidden
        /// together.
        /// </summary>
        public Visibility NDEFFilePathTxtVis
        {
            get { return m_NDEFFilePathTxtVis; }
            set
            {
                m_NDEFFilePathTxtVis = value;
                Notify("NDEFFilePathTxtVis");
            }
        }

        public Visibility NDEFBrowseBtnVis
        {
            get { return m_NDEFBrowseBtnVis; }
            set
            {
                m_NDEFBrowseBtnVis = value;
                Notify("NDEFBrowseBtnVis");
            }
        }

        public Visibility NDEFWriteMsgBtnVis
        {
            get { return m_NDEFWriteMsgBtnVis; }
            set
            {
                m_NDEFWriteMsgBtnVis = value;
                Notify("NDEFWriteMsgBtnVis");
            }
        }
        
        public Visibility NDEFWriteMsgToolTipVis
        {
            get { return m_NDEFWriteMsgToolTipVis; }
            set
            {
                m_NDEFWriteMsgToolTipVis = value;
                Notify("NDEFWriteMsgToolTipVis");
            }
        }

        #endregion

        #region Protected Methods
        #region Command Handlers

        /// <summary>
        /// Every tag command is gated by the provider's readiness. The command has no state of its
        /// own.
        /// </summary>
        private bool CanExecuteCommand(Object arg)
        {
            // The argument is ignored; the result depends only on the provider's current state.
            return (m_provider.CanExecuteNtagi2cCommand() );
        }
        /// <summary>
        /// Runs later on the UI dispatcher. The argument must be "NTAG20X", "NTAG21X" or "NTAGI2C";
        /// any other string changes nothing.
        /// </summary>
        private void ExecuteProductTypeChangeCommand(Object arg)
        {
            // BeginInvoke queues the change and returns at once, so code that runs right after the
            // command still sees the old grid, size and panels.
            Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart) delegate()
                                                                                       {
                                                                                           // A null argument matches no case and changes
                                                                                           // nothing. A non-string argument throws
                                                                                           // InvalidCastException inside the queued delegate,
                                                                                           // not in the caller.
                                                                                           switch ((string) arg)
                                                                                           {
                                                                                               case "NTAG20X":
                                                                                                   {
                                                                                                       // BindProductPage20x uses an inclusive bound, so 41
                                                                                                       // gives 42 rows, pages 00h to 29h.
                                                                                                       byte pages = 41;
                                                                                                       BindProductPage20x(pages);
                                                                                                       // This is a provisional size. Reads and writes query
                                                                                                       // the tag again through GetUserMem or SetMemorySize.
                                                                                                       m_MemorySize =
                                                                                                           MemorySize.
                                                                                                               MS0;
                                                                                                       NDEFMsgGroupBoxVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Collapsed;
                                                                                                       LockConfigurationVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Visible;
                                                                                                       LockConfigToolTipVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Visible;
                                                                                                       NDEFFilePathTxtVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Visible;
                                                                                                       NDEFBrowseBtnVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Visible;
                                                                                                       NDEFWriteMsgBtnVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Visible;
                                                                                                       NDEFWriteMsgToolTipVis
                                                                                                           =
                                                                                                           Visibility
                                                                                                               .Visible;
                                                                                                       break;

                                                                                                   }
                                                                                               case "NTAG21X":
                                                                                                   {
                                                                                                       // 256 rows cover pages 00h to FFh, the highest page
                                                                                                       // a byte page number can address.
                                                                                                       int pages = 256;
                                                                                                       BindProductPage(
                                                                                                           pages);
                                                                                                       m_MemorySize =
                                                                                                           MemorySize.
                                                                                                               MS3;
                                                                                                       NDEFMsgGroupBoxVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Collapsed;
                                                                                                       LockConfigurationVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Visible;
                                                                                                       LockConfigToolTipVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Visible;
                                                                                                       NDEFFilePathTxtVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Visible;
                                                                                                       NDEFBrowseBtnVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Visible;
                                                                                                       NDEFWriteMsgBtnVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Visible;
                                                                                                       NDEFWriteMsgToolTipVis
                                                                                                           =
                                                                                                           Visibility
                                                                                                               .Visible;
                                                                                                       break;
                                                                                                   }
                                                                                               case "NTAGI2C":
                                                                                                   {
                                                                                                       int pages = 256;
                                                                                                       BindProductPage(
                                                                                                           pages);
                                                                                                       m_MemorySize =
                                                                                                           MemorySize.
                                                                                                               MS5;
                                                                                                       // For I2C the panel set is the reverse of the other
                                                                                                       // two types: the parsed-record group is shown and
                                                                                                       // the file and lock controls are hidden.
                                                                                                       NDEFMsgGroupBoxVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Visible;
                                                                                                       LockConfigurationVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Collapsed;
                                                                                                       LockConfigToolTipVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Collapsed;
                                                                                                       NDEFFilePathTxtVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Collapsed;
                                                                                                       NDEFBrowseBtnVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Collapsed;
                                                                                                       NDEFWriteMsgBtnVis
                                                                                                           =
                                                                                                           Visibility.
                                                                                                               Collapsed;
                                                                                                       NDEFWriteMsgToolTipVis
                                                                                                           =
                                                                                                           Visibility
                                                                                                               .Collapsed;
                                                                                                       break;
                                                                                                   }
                                                                                           }
                                                                                       });
        }
        /// <summary>
        /// The bound is inclusive, unlike BindProductPage: pages 0 through pages. Setting NdefData
        /// replaces the collection and notifies first, so the Add calls fill the new one.
        /// </summary>
        private void BindProductPage20x(byte pages)
        {
            NdefData = new ObservableCollection<CardData>();
            for (int i = 0; i <= pages; i++)
            {
                var pageNo = string.Format("{0:X2}", i);
                m_NdefData.Add(new CardData(pageNo, "00000000", Brushes.Transparent));
            }
            // The selection field is set directly, so no change notification is raised for it.
            m_SelectedNdefData = new List<CardData> { m_NdefData.First() };
        }
        /// <summary>
        /// The bound is exclusive: 256 gives pages 00h to FFh. Other code indexes up to row 255, so
        /// the 21x and I2C layouts need all 256 rows.
        /// </summary>
        private void BindProductPage(int pages)
        {
            NdefData = new ObservableCollection<CardData>();
            for (int i = 0; i < pages; i++)
            {
                var pageNo = string.Format("{0:X2}", i);
                m_NdefData.Add(new CardData(pageNo, "00000000", Brushes.Transparent));
            }
            // As in the constructor, the selection is reset to row 00 of the new grid.
            m_SelectedNdefData = new List<CardData> { m_NdefData.First() };
        }

        private void ExecuteRead_NTAG20XPages()
        {
            // Reading starts at page 3, so the buffer handed to ParseNdefMessage begins with the
            // page 3 bytes, followed by the later pages.
            byte startPage = 0x03;
            // 27h (39) is the last start page. Its chunk covers pages 39 to 42, of which only page
            // 39 maps onto a row.
            byte endpage = 0x27;

            List<byte> msgBytes = new List<byte>();
            while (startPage <= endpage)
            {

                var data = new Ntagi2cData();
                var pgNo = startPage;
                // Each Read gets a fresh Ntagi2cData, so the PageNo argument of one request is
                // never carried into the next.
                data.ArgumentMap.Add("PageNo", new List<object> { pgNo, typeof(byte) });
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("Read", data);
                if (result.Status == 0)
                {
                    // One Read returns four consecutive pages, 16 bytes in all. The indexing below
                    // assumes at least 16 bytes came back. The buffer is cloned so that later
                    // edits do not touch the provider's array.
                    byte[] local = (byte[]) (((byte[]) result.ArgumentMap["Data"][0]).Clone());

                    for (int i = 0; i < local.Length; i++) msgBytes.Add(local[i]);

                    // pgNo is at most 39 here, which is inside the 42-row 20x grid.
                    CardData pageCardData = m_NdefData[pgNo];
                    CardData pageCardData1 = new CardData();
                    CardData pageCardData2 = new CardData();
                    CardData pageCardData3 = new CardData();
                    // Only pages up to 39 are mapped onto grid rows. Pages past 39 in this chunk
                    // get detached CardData objects, so their values never reach the grid.
                    if (pgNo + 1 <= 39) pageCardData1 = m_NdefData[pgNo + 1];
                    if (pgNo + 2 <= 39) pageCardData2 = m_NdefData[pgNo + 2];
                    if (pgNo + 3 <= 39) pageCardData3 = m_NdefData[pgNo + 3];

                    byte[] page = new byte[] { local[0], local[1], local[2], local[3] };
                    byte[] page1 = new byte[] { local[4], local[5], local[6], local[7] };
                    byte[] page2 = new byte[] { local[8], local[9], local[10], local[11] };
                    byte[] page3 = new byte[] { local[12], local[13], local[14], local[15] };
                    if (pageCardData != null)
                    {
                        pageCardData.Data = HexStringConverter.ByteArrayToString2(page, MaskType.MASK_WO_SPACE);
                        // Rows that were read turn light grey, so the grid shows how far the read
                        // got. DataGridBackgroundColorTransparent clears this at the start of the
                        // next command.
                        pageCardData.Color = Brushes.LightGray;
                        // A byte of FEh marks the end of the NDEF data. The loop stops at the
                        // first page containing one, so the remaining pages of this chunk are left
                        // uncoloured. All 16 bytes have already been added to msgBytes.
                        if (page.Contains((byte)0xFE)) break;
                    }

                    if (pageCardData1 != null)
                    {
                        pageCardData1.Data = HexStringConverter.ByteArrayToString2(page1, MaskType.MASK_WO_SPACE);
                        pageCardData1.Color = Brushes.LightGray;
                        // Contains matches FEh anywhere in the page, including inside a payload,
                        // so such a data byte also ends the read. ParseNdefMessage then gets only
                        // the chunks read up to that point.
                        if (page1.Contains((byte)0xFE)) break;
                    }

                    if (pageCardData2 != null)
                    {
                        pageCardData2.Data = HexStringConverter.ByteArrayToString2(page2, MaskType.MASK_WO_SPACE);
                        pageCardData2.Color = Brushes.LightGray;
                        if (page2.Contains((byte)0xFE)) break;
                    }

                    if (pageCardData3 != null)
                    {
                        pageCardData3.Data = HexStringConverter.ByteArrayToString2(page3, MaskType.MASK_WO_SPACE);
                        pageCardData3.Color = Brushes.LightGray;
                        if (page3.Contains((byte)0xFE)) break;
                    }
                }
                else
                {
                    // A failed Read resets the UID and stops the loop. Any chunks read before it
                    // are still parsed below.
                    Clear();
                    break;
                }

                // Four pages are read per step. For the 20x range 03h to 27h this reads 03h, 07h,
                // ... 27h and then stops.
                startPage = (byte)(startPage + 4);
            }

            // If the first Read failed, nothing is parsed, and MsgPayload stays empty from the
            // clear made at the start of the command.
            if (msgBytes.Count > 0)
            {
                ParseNdefMessage(msgBytes.ToArray());
            }
        }
        private void ExecuteRead_NTAGPages()
        {
            byte startPage, endpage;

            // GetUserMem sends Get Version first, which also refreshes m_MemorySize before any
            // page is read.
            int UserMemory = GetUserMem();
            // Zero means an unknown version byte or a failed Get Version. The read then does
            // nothing, and the grid keeps the colours that were just reset.
            if (UserMemory == 0) return;

            startPage = 0x03;
            // The end page is derived from the user memory size, four bytes per page, offset by
            // the three pages before page 3. For example, 888 bytes gives 888/4 + 3 = 225, so
            // pages 3 to 225 are read.
            endpage = (byte) (UserMemory/4 + 3);
            List<byte> msgBytes = new List<byte>();
            // For 48 bytes endpage is 15, so Reads start at pages 3, 7, 11 and 15, and the last
            // chunk covers pages 15 to 18. For every size GetUserMem returns, endpage stays below
            // FCh, so adding 4 never wraps past FFh.
            while (startPage <= endpage)
            {
                var data = new Ntagi2cData();
                byte pg = (byte) startPage;
                data.ArgumentMap.Add("PageNo", new List<object> { pg, typeof(byte) });
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("Read", data);
                if (result.Status == 0)
                {
                    byte[] local =
                        (byte[]) (((byte[]) result.ArgumentMap["Data"][0]).Clone());

                    for (int i = 0; i < local.Length; i++)
                    {
                        msgBytes.Add(local[i]);
                    }
                    // Indexing up to pg + 3 requires a grid of at least endpage + 4 rows.
                    // BindProductPage builds 256 rows for the 21x and I2C types.
                    CardData pageCardData = m_NdefData[pg];
                    // For 888 bytes the last Read starts at page 223, so rows up to 226 are
                    // indexed, well inside the 256-row grid.
                    CardData pageCardData1 = m_NdefData[pg + 1];
                    CardData pageCardData2 = m_NdefData[pg + 2];
                    CardData pageCardData3 = m_NdefData[pg + 3];

                    byte[] page = new byte[] {local[0], local[1], local[2], local[3]};
                    byte[] page1 = new byte[] {local[4], local[5], local[6], local[7]};
                    byte[] page2 = new byte[] {local[8], local[9], local[10], local[11]};
                    byte[] page3 = new byte[] {local[12], local[13], local[14], local[15]};
                    if (pageCardData != null)
                    {
                        pageCardData.Data = HexStringConverter.ByteArrayToString2(page, MaskType.MASK_WO_SPACE);
                        pageCardData.Color = Brushes.LightGray;
                        if (page.Contains((byte)0xFE)) break;
                    }

                    if (pageCardData1 != null)
                    {
                        pageCardData1.Data = HexStringConverter.ByteArrayToString2(page1, MaskType.MASK_WO_SPACE);
                        pageCardData1.Color = Brushes.LightGray;
                        if (page1.Contains((byte)0xFE)) break;
                    }

                    if (pageCardData2 != null)
                    {
                        pageCardData2.Data = HexStringConverter.ByteArrayToString2(page2, MaskType.MASK_WO_SPACE);
                        pageCardData2.Color = Brushes.LightGray;
                        if (page2.Contains((byte)0xFE)) break;
                    }

                    if (pageCardData3 != null)
                    {
                        pageCardData3.Data = HexStringConverter.ByteArrayToString2(page3, MaskType.MASK_WO_SPACE);
                        pageCardData3.Color = Brushes.LightGray;
                        if (page3.Contains((byte)0xFE)) break;
                    }
                }
                else
                {
                    Clear();
                    break;
                }
                // The step is added in byte arithmetic. With the end pages produced above, the
                // loop ends before the sum would exceed FFh.
                startPage = (byte)(startPage + 4);
            }

            if (msgBytes.Count > 0)
            {
                ParseNdefMessage(msgBytes.ToArray());
            }
        }
        /// <summary>
        /// The read runs later on the UI dispatcher, so the command returns before any tag I/O.
        /// Colours and the parsed list are reset before the new read.
        /// </summary>
        private void ExecuteCmd_NDEFReadCommand(Object arg)
        {
            Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart) delegate()
                                                                                       {
                                                                                           DataGridBackgroundColorTransparent();
                                                                                           // The parsed list is emptied before reading, so a
                                                                                           // failed read leaves no old records on screen.
                                                                                           ClearNdefMessage();

                                                                                           // These checks are independent ifs. If more than one
                                                                                           // flag is true, more than one read runs.
                                                                                           if (TwentyXSelected == true)
                                                                                           {
                                                                                               // The 20x reader uses a fixed page range and never
                                                                                               // sends Get Version, so m_MemorySize stays at the
                                                                                               // value set by the product change.
                                                                                               ExecuteRead_NTAG20XPages();
                                                                                           }
                                                                                           if (TwentyOneXSelected == true)
                                                                                           {
                                                                                               // 21x and I2C use the same page reader, which takes
                                                                                               // its end page from Get Version rather than from the
                                                                                               // product flag.
                                                                                               ExecuteRead_NTAGPages();
                                                                                           }
                                                                                           if (I2CSelected == true)
                                                                                           {
                                                                                               ExecuteRead_NTAGPages();
                                                                                           }
                                                                                       });

        }
        /// <summary>
        /// Only records of type "U" with a payload are listed. Every other record is skipped. The
        /// shown text is the protocol prefix for UriId followed by the payload read as ASCII.
        /// </summary>
        private void ParseNdefMessage(byte[] msgBytes)
        {
            // The buffer passed in starts at page 3, so ParseType2Ndef receives the capability
            // container bytes first, followed by the TLVs.
            var ndefMsg = new ParseType2Ndef(msgBytes);
            MsgPayload.Clear();

            // The foreach casts every record to NdefURIMessage.
            foreach (NdefURIMessage record in ndefMsg.Msg)
            {
                if (record.Payload != null)
                {
                    // TypeString must equal "U" exactly; Equals on strings is case-sensitive.
                    if (record.TypeString.Equals("U"))
                    {
                        // The header fields are copied one to one. Only PayloadString is built.
                        // Encoding.ASCII turns each byte above 7Fh into '?', so non-ASCII URI text
                        // is shown altered.
                        var msgdata = new NdefMessageTemplate
                                          {
                                              MB = record.MB,
                                              ME = record.ME,
                                              CF = record.CF,
                                              SR = record.SR,
                                              IL = record.IL,
                                              TNF = record.TNF,
                                              TypeLength = record.TypeLength,
                                              PayloadLength = record.PayloadLength,
                                              IdLength = record.IdLength,                                              
                                              TypeString = record.TypeString,
                                              IdString = record.IdString,
                                              PayloadString = NdefURIMessage.GetUriProtocolString(record.UriId) + Encoding.ASCII.GetString(record.Payload)
                                          };
                       MsgPayload.Add(msgdata);
                    }
                }
            }
       }
        /// <summary>
        /// Encodes NdefUri as a URI record in an NDEF message TLV (03, length, message, FE) and
        /// writes it from page 4, after the capability container, in 4-byte pages, zero-padding the
        /// last page. For example, a 10-byte TLV fills pages 4, 5 and 6, and page 6 ends in two
        /// zero bytes. Writing stops at the first failed page.
        /// </summary>
        private void ExecuteCmd_NDEFWriteCommand(Object arg)
        {
            // The record is built from NdefUri at the moment the queued delegate runs, not at the
            // moment the button was pressed.
            Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal,(ThreadStart) delegate()
                                                                                     {
                                                                                         DataGridBackgroundColorTransparent();
                                                                                         byte[] msgBytes = null;

                                                                                         // A null or empty NdefUri is passed to the library
                                                                                         // as it is; this method adds no check of its own.
                                                                                         var rec = new NdefUriRecord
                                                                                                       {
                                                                                                           Uri = NdefUri
                                                                                                       };

                                                                                         var msg =
                                                                                             new NdefMessage {rec};
                                                                                         NdefMessage msg1 = msg;

                                                                                         msgBytes = msg1.ToByteArray();
                                                                                         // A length past FEh takes the three-byte form FF, high, low.
                                                                                         msgBytes = (msgBytes.Length < 0xFF
                                                                                                         ? new byte[] {0x03, (byte) msgBytes.Length}
                                                                                                         : new byte[] {0x03, 0xFF, (byte) (msgBytes.Length >> 8), (byte) msgBytes.Length})
                                                                                             .Concat(msgBytes).Concat(new byte[] {0xFE}).ToArray();
                                                                                         // msgLen counts the whole TLV. For example, a
                                                                                         // 20-byte message becomes 03h 14h, then the 20
                                                                                         // bytes, then FEh, so msgLen is 23.
                                                                                         var msgLen = msgBytes.Length;

                                                                                         // Only true triggers the call. Its result replaces
                                                                                         // msgBytes before the page loop starts.
                                                                                         if (LockTlv == true)
                                                                                         {
                                                                                             msgBytes =
                                                                                                 ParseType2Ndef.
                                                                                                     RemoveLockControlTLV
                                                                                                     (msgBytes);
                                                                                         }
                                                                                         // Pages start at 4, after the capability container in
                                                                                         // page 3.
                                                                                         byte pageNr = 0x04;
                                                                                         // One 4-byte buffer is reused for every page. Each
                                                                                         // pass overwrites all four bytes, so nothing from
                                                                                         // the previous page carries over.
                                                                                         var data = new byte[4];

                                                                                         // The loop count comes from msgLen, taken before the
                                                                                         // optional TLV removal.
                                                                                         for (int i = 0; i < msgLen; i = i + 4)
                                                                                         {
                                                                                             // With msgLen 23 the loop runs for i = 0, 4, ..., 20
                                                                                             // and writes six pages, 4 to 9. On the last pass it
                                                                                             // copies bytes 20 to 22 and pads data[3] with 00h.
                                                                                             if (i < msgLen)
                                                                                                 data[0] = msgBytes[i];
                                                                                             else
                                                                                                 data[0] = 0x00;

                                                                                             if (i + 1 < msgLen)
                                                                                                 data[1] = msgBytes[i + 1];
                                                                                             else
                                                                                                 data[1] = 0x00;

                                                                                             if (i + 2 < msgLen)
                                                                                                 data[2] = msgBytes[i + 2];
                                                                                             else
                                                                                                 data[2] = 0x00;

                                                                                             if (i + 3 < msgLen)
                                                                                                 data[3] = msgBytes[i + 3];
                                                                                             else
                                                                                                 data[3] = 0x00;

                                                                                             // A failed page stops the loop. Pages before it stay
                                                                                             // written, and pages after it keep their old
                                                                                             // content.
                                                                                             if (WriteDataToPage(pageNr, data) == false)
                                                                                                 break;
                                                                                             ++pageNr;

                                                                                         }
                                                                                         // The parsed list is cleared after writing, so
                                                                                         // records from an earlier read are not taken as
                                                                                         // describing the new content.
                                                                                         ClearNdefMessage();
                                                                                     });
        }
        /// <summary>
        /// This checks the Capability Container at the start of the file data and asks the user
        /// about each doubtful byte. It returns the first four bytes, zero-padded when the data is
        /// shorter. A "Yes" to a size correction overwrites data[2] in the caller's own array. If
        /// no product type is selected, IsValid is left at its default.
        /// </summary>
        private ValidationDataProvider ValidateCapabilityContainer(byte[] data)
        {
            var retValue = new ValidationDataProvider {data = new byte[4]};

           if (TwentyXSelected == true)
            {
                retValue.data = new byte[4];
                MessageBoxResult dlgResult = MessageBoxResult.None;
                string msg = "";
                string title = "Message write";

                // Only more than four bytes counts as having a Capability Container. A file of
                // exactly four bytes goes to the else branch, is treated as having none, and after
                // a Yes its bytes are still copied into the result.
                if (data.Length > 4)
               {
                   // Each prompt answered No ends validation at once with IsValid = false. A Yes
                   // moves on to the next check.
                   if (data[0] != 0xE1)
                   {
                       msg = "Capability Container Byte00 is not E1h in the NDEF message file, and is not a valid NFC forum data!" +
                              "\n\nDo you want to continue?";
                       dlgResult = MessageBox.Show(msg, title, System.Windows.MessageBoxButton.YesNo,
                                                   System.Windows.MessageBoxImage.Question);
                       if (dlgResult == MessageBoxResult.No)
                       {
                           retValue.IsValid = false;
                           return retValue;
                       }
                   }
                   // Here a Yes changes only data[2], and a No keeps the file's byte and still
                   // continues, unlike the other prompts, where No stops.
                   if (data[2] != 0x12) // NTAG20x 0x12
                   {
                       msg = "The memory size " + HexStringConverter.ByteToString2(data[2], MaskType.MASK_WO_SPACE) +
                              " in Capability Container Byte02 seems to be wrong in the NDEF message file!" +
                              "\n\nDo you want the application to correct it to 0x12 for NTAG203?";
                       dlgResult = MessageBox.Show(msg, title, System.Windows.MessageBoxButton.YesNo,
                                                   System.Windows.MessageBoxImage.Exclamation);
                       if (dlgResult == MessageBoxResult.Yes)
                           data[2] = 0x12;
                   }
                   // Any non-zero byte 3 asks for confirmation. According to the prompt text, this
                   // value cannot be changed once it is on the tag.
                   if (data[3] != 0x00)
                   {
                       msg =
                           "Capability Container Byte03 in the NDEF message file is " +
                           HexStringConverter.ByteToString2(data[3], MaskType.MASK_WO_SPACE) +
                           "h. If this value will be written to tag then it cannot be changed further." +
                           "\n\nDo you want to continue?";
                       dlgResult = MessageBox.Show(msg, title, System.Windows.MessageBoxButton.YesNo,
                                                   System.Windows.MessageBoxImage.Question);
                       if (dlgResult == MessageBoxResult.No)
                       {
                           retValue.IsValid = false;
                           return retValue;
                       }


                   }
                   // 148 is the 144 bytes of user memory plus the 4 Capability Container bytes.
                   if (data.Length > 148) // 144 + 4
                   {
                       msg =
                           "The message size in the NDEF message file is greater than user memory of 144 Bytes." +
                           "\nIf you continue complete data will not be written." +
                           "\n\nDo you want to continue?";
                       dlgResult = MessageBox.Show(msg, title, System.Windows.MessageBoxButton.YesNo,
                                                   System.Windows.MessageBoxImage.Question);
                       if (dlgResult == MessageBoxResult.No)
                       {
                           retValue.IsValid = false;
                           return retValue;
                       }
                   }
               }
               else
                {
                    msg =
                        "Capability Container Bytes not present in the NDEF message file!" +
                        "\nIf data is written it might corrupt the tag." +
                        "\n\nDo you want to continue?";
                    dlgResult = MessageBox.Show(msg, title, System.Windows.MessageBoxButton.YesNo,
                                                System.Windows.MessageBoxImage.Question);
                    if (dlgResult == MessageBoxResult.No)
                    {
                        retValue.IsValid = false;
                        return retValue;
                    }
                }

                // The copy runs after any correction, so a Yes to the size prompt shows in
                // retValue.data[2] as well as in the caller's array.
                int numofData = data.Length;
                if (numofData >= 1)
                    retValue.data[0] = data[0];
                else
                    retValue.data[0] = 0;
                if (numofData >= 2)
                    retValue.data[1] = data[1];
                else
                    retValue.data[1] = 0;

                if (numofData >= 3)
                    retValue.data[2] = data[2];
                else
                    retValue.data[2] = 0;

                if (numofData >= 4)
                    retValue.data[3] = data[3];
                else
                    retValue.data[3] = 0;

                retValue.IsValid = true;
                return retValue;
            }
            // 21x and I2C share this branch. The expected size byte comes from the tag rather than
            // from a constant, so the tag must answer Get Version.
            if (TwentyOneXSelected == true || I2CSelected == true)
            {
                retValue.data = new byte[4];
                MessageBoxResult dlgResult = MessageBoxResult.None;
                string msg = "";
                string title = "Message write";

                if (data.Length > 4)
                {
                    // GetUserMem must run before the undefined check, because it is what sets
                    // m_MemorySize. A failed Get Version also calls Clear.
                    int userMem = GetUserMem();
                    // This is the same size-by-8 rule used when initialising. For 888 bytes the
                    // expected byte 2 is 888/8 = 111 = 6Fh.
                    var userMemSizeByte = (byte)(userMem / 8);

                    // Stops without asking when the tag's version byte was not recognised.
                    // GetUserMem above sets this.
                    if (m_MemorySize == MemorySize.undefined)
                    {
                        retValue.IsValid = false;
                        return retValue;
                    }

                    if (data[0] != 0xE1)
                    {
                        msg = "Capability Container Byte00 is not E1h in the NDEF message file, and is not a valid NFC forum data!" +
                               "\n\nDo you want to continue?";
                        dlgResult = MessageBox.Show(msg, title, System.Windows.MessageBoxButton.YesNo,
                                                    System.Windows.MessageBoxImage.Question);
                        if (dlgResult == MessageBoxResult.No)
                        {
                            retValue.IsValid = false;
                            return retValue;
                        }
                    }
                    // For an MS4 tag the expected byte is 1904/8 = 238 = EEh. The table in the
                    // prompt lists only MS0 to MS3.
                    if (data[2] != userMemSizeByte)
                    {
                        // The enum value m_MemorySize is appended by its name, for example "MS2".
                        msg = "The memory size " + HexStringConverter.ByteToString2(data[2], MaskType.MASK_WO_SPACE) +
                               " in Capability Container Byte02 seems to be wrong in the NDEF message file!\n" +
                               "Do you want the application to correct it to current configuration " + m_MemorySize + "?\n\n" +
                               "MS0 - 06h" + "\n" + "MS1 - 10h" + "\n" + "MS2 - 3Fh" + "\n" + "MS3 - 6Fh\n";
                        dlgResult = MessageBox.Show(msg, title, System.Windows.MessageBoxButton.YesNo,
                                                    System.Windows.MessageBoxImage.Exclamation);
                        if (dlgResult == MessageBoxResult.Yes)
                            data[2] = userMemSizeByte;
                    }
                    if (data[3] != 0x00)
                    {
                        msg =
                            "Capability Container Byte03 in the NDEF message file is " +
                            HexStringConverter.ByteToString2(data[3], MaskType.MASK_WO_SPACE) +
                            "h. If this value will be written to tag then it cannot be changed further." +
                            "\n\nDo you want to continue?";
                        dlgResult = MessageBox.Show(msg, title, System.Windows.MessageBoxButton.YesNo,
                                                    System.Windows.MessageBoxImage.Question);
                        if (dlgResult == MessageBoxResult.No)
                        {
                            retValue.IsValid = false;
                            return retValue;
                        }
                    }
                    // The file holds the 4 Capability Container bytes in front of the user data,
                    // so up to userMem + 4 bytes still fit.
                    if (data.Length > userMem + 4) // user memory + 4
                    {
                        // The limit is userMem + 4, for example 892 bytes for an 888-byte tag. A
                        // longer file only triggers this prompt; nothing is cut off here.
                        msg = "The message size in the NDEF message file is greater than user memory of " + userMem + " bytes." +
                               "\nIf you continue complete data will not be written." +
                               "\n\nDo you want to continue?";
                        dlgResult = MessageBox.Show(msg, title, System.Windows.MessageBoxButton.YesNo,
                                                    System.Windows.MessageBoxImage.Question);
                        if (dlgResult == MessageBoxResult.No)
                        {
                            retValue.IsValid = false;
                            return retValue;
                        }
                    }
                }
                else
                {
                    msg =
                        "Capability Container Bytes not present in the NDEF message file!" +
                        "\nIf data is written it might corrupt the tag." +
                        "\n\nDo you want to continue?";
                    dlgResult = MessageBox.Show(msg, title, System.Windows.MessageBoxButton.YesNo,
                                                System.Windows.MessageBoxImage.Question);
                    if (dlgResult == MessageBoxResult.No)
                    {
                        retValue.IsValid = false;
                        return retValue;
                    }
                }

                // retValue.data is already zero-filled, so short input leaves the missing bytes at
                // 00h without an else branch.
                int numofData = data.Length;
                if (numofData >= 1)
                    retValue.data[0] = data[0];
                if (numofData >= 2)
                    retValue.data[1] = data[1];

                if (numofData >= 3)
                    retValue.data[2] = data[2];

                if (numofData >= 4)
                    retValue.data[3] = data[3];

                retValue.IsValid = true;
                return retValue;
            }
            return retValue;
        }

        /// <summary>
        /// Loads the path in m_NdefFilePath and takes the inner text of the first "ndefmessage"
        /// element as hex. An empty element, non-hex text, a missing element or any exception all
        /// give IsValid = false.
        /// </summary>
        private ValidationDataProvider ReadValueFromFile()
        {
            // IsValid is set on every path before returning, and data is assigned only when
            // parsing succeeds.
            var retValue = new ValidationDataProvider();
            try
            {
                var loadVCard = new XmlDocument();
                // With no resolver set, external references in the file are not fetched while
                // loading.
                loadVCard.XmlResolver = null;
                // Load takes the string as a file path or URI. Any I/O or XML error goes to the
                // catch below.
                loadVCard.Load(m_NdefFilePath);

                XmlNodeList lst = loadVCard.GetElementsByTagName("ndefmessage");
                XmlNode node = null;
                // Only the first matching element in document order is used, and further
                // ndefmessage elements are ignored. The tag name must match exactly, since XML
                // names are case-sensitive.
                if (lst != null) if (lst.Count > 0) node = lst[0];

                if (node != null)
                {
                    string data = node.InnerText;
                    if (data.Length == 0)
                    {
                        retValue.IsValid = false;
                        return retValue;
                    }
                    // Whitespace is stripped first so that hex spread over several lines still
                    // passes the whole-string regex below.
                    data = data.Replace("\n", string.Empty);
                    data = data.Replace("\r", string.Empty);
                    data = data.Replace("\t", string.Empty);
                    data = data.Replace(" ", string.Empty);

                    // The pattern has to match the entire string, so a single non-hex character
                    // rejects the file.
                    if (!Regex.IsMatch(data, "\\A\\b[0-9a-fA-F]+\\b\\Z"))
                    {
                        retValue.IsValid = false;
                        return retValue;
                    }
                    // Conversion happens only after the pattern check, so StringToByteArray
                    // receives nothing but hex digits.
                    retValue.data = HexStringConverter.StringToByteArray(data, MaskType.MASK_WO_SPACE);
                    retValue.IsValid = true;
                }
                else
                {
                    retValue.IsValid = false;
                }
                return retValue;
            }
            catch (Exception)
            {
                // Any exception, from loading or from converting, results in IsValid = false and
                // is not rethrown.
                retValue.IsValid = false;
                return retValue;
            }
        }

        private void ExecuteCmd_NDEFBrowseXMLCommand(object arg)
        {
            // Resets the grid colours and the parsed list before picking a file. Only the stored
            // path changes, and only when the user confirms.
            DataGridBackgroundColorTransparent();
            ClearNdefMessage();

            var xmlBrowser = new OpenFileDialog
            {
                DefaultExt = ".xml"
            };

            // Opens in the folder of the current file if it exists, otherwise in the application
            // data folder.
            if (File.Exists(m_NdefFilePath))
                xmlBrowser.InitialDirectory = Path.GetDirectoryName(m_NdefFilePath);
            else
                xmlBrowser.InitialDirectory = Strings.APP_DATA_PATH;

            xmlBrowser.Filter = "XML Files (*.xml)|*.xml";
            DialogResult result = xmlBrowser.ShowDialog();

            // Process open file dialog box results 
            if (result == DialogResult.OK)
            {
                NdefFilePath = xmlBrowser.FileName;
            }
        }
        /// <summary>
        /// Works like the XML browse command but with a .vcf filter. Both write the same
        /// NdefFilePath, so the file picked last in either dialog is the one stored and serialized.
        /// </summary>
        private void ExecuteCmd_NDEFBrowseCommand(object arg)
        {
            DataGridBackgroundColorTransparent();
            ClearNdefMessage();

            var vCardBrowser = new OpenFileDialog
            {
                DefaultExt = ".vcf"
            };

            // The start folder follows the current path only if that file exists, for example a
            // path restored by Deserialize.
            if (File.Exists(m_NdefFilePath))
                vCardBrowser.InitialDirectory = Path.GetDirectoryName(m_NdefFilePath);
            else
                vCardBrowser.InitialDirectory = Strings.APP_DATA_PATH;

            vCardBrowser.Filter = "VCF Files (*.vcf)|*.vcf";
            DialogResult result = vCardBrowser.ShowDialog();

            // Process open file dialog box results 
            if (result == DialogResult.OK)
            {
                NdefFilePath = vCardBrowser.FileName;
            }
        }
        /// <summary>
        /// Asks for confirmation, then writes page 3 first, then page 2, then the product-specific
        /// pages. Each step returns on a failed write, so an early failure leaves the later pages
        /// unchanged.
        /// </summary>
        private void ExecuteCmd_NDEFSetReadonly(Object arg)
        {
            // If both flags are true, this branch and the next both run, each with its own
            // confirmation.
            if (TwentyXSelected == true)
            {
                MessageBoxResult res = MessageBox.Show("Are you sure you want to continue?",
                                                       "Set to read-only",
                                                       System.Windows.MessageBoxButton.YesNo,
                                                       System.Windows.MessageBoxImage.Question);
                if (res == MessageBoxResult.Yes)
                {
                    DataGridBackgroundColorTransparent();
                    ClearNdefMessage();
                    byte page = 0x03;
                    var data = new byte[4];

                    var ntagD = new Ntagi2cData();
                    ntagD.ArgumentMap.Add("PageNo", new List<object> {page, typeof (byte)});
                    // The Read response starts with the requested page, so localData[0] to
                    // localData[3] are the bytes of page 3 itself.
                    Ntagi2cData rdAck = m_provider.ExecuteNtagi2cCommand("Read", ntagD);
                    if (rdAck.Status == 0)
                    {
                        // A null data entry or a failed status returns before anything is written,
                        // so the tag stays untouched when page 3 cannot be read.
                        if (rdAck.ArgumentMap["Data"][0] != null)
                        {
                            //Page-3
                            byte[] localData = (byte[])
                                               (((byte[]) rdAck.ArgumentMap["Data"][0]).Clone());

                            data[0] = localData[0];
                            data[1] = localData[1];
                            data[2] = localData[2];
                            // OR-ing 0Fh sets the low nibble of Capability Container byte 3. The
                            // high nibble and bytes 0 to 2 are kept from what was just read, which
                            // is why the page is read before it is written.
                            data[3] = (byte)(localData[3] | 0x0F);
                        }
                        else return;
                    }
                    else return;

                    if (WriteDataToPage(page, data) == false)
                        return;

                    //PAge-2
                    page = 0x02;
                    data[0] = 0x00;
                    data[1] = 0x00;
                    // Bytes 2 and 3 of page 2 are set to FFh, and bytes 0 and 1 are written as
                    // zero.
                    data[2] = 0xFF;
                    data[3] = 0xFF;
 
                    if (WriteDataToPage(page, data) == false)
                        return;


                    //Page-40
                    page = 0x28;
                    // Page 28h is row 40 in the 42-row 20x grid, so WriteDataToPage can show it.
                    data[0] = 0xFF;
                    data[1] = 0x11;
                    data[2] = 0x00;
                    data[3] = 0x00;

                    if (WriteDataToPage(page, data) == false)
                        return;
                }
            }

            // 21x and I2C share this branch, although the lock command has no branch for I2C.
            if (TwentyOneXSelected == true || I2CSelected == true)
            {
                MessageBoxResult res = MessageBox.Show("Are you sure you want to continue?",
                                                       "Set to read-only",
                                                       System.Windows.MessageBoxButton.YesNo,
                                                       System.Windows.MessageBoxImage.Question);
                if (res == MessageBoxResult.Yes)
                {
                    DataGridBackgroundColorTransparent();
                    ClearNdefMessage();

                    byte page = 0x03;
                    var data = new byte[4];

                    var ntagD = new Ntagi2cData();
                    ntagD.ArgumentMap.Add("PageNo", new List<object> { page, typeof(byte) });
                    Ntagi2cData rdAck = m_provider.ExecuteNtagi2cCommand("Read", ntagD);
                    if (rdAck.Status == 0 && rdAck.ArgumentMap["Data"][0] != null)
                    {
                        //Page-3
                        byte[] localData = (byte[])
                                           (((byte[]) rdAck.ArgumentMap["Data"][0]).Clone());

                        data[0] = localData[0];
                        data[1] = localData[1];
                        data[2] = localData[2];
                        // This is the same read-modify-write of page 3: only the low nibble of
                        // byte 3 is forced to Fh. If the read fails, page 3 is left untouched, but
                        // the steps below still run.
                        data[3] = (byte)(localData[3] | 0x0F);

                        if (WriteDataToPage(page, data) == false)
                            return;
                    }

                    //Page-2
                    page = 0x02;
                    data[0] = 0x00;
                    data[1] = 0x00;
                    data[2] = 0xFF;
                    data[3] = 0xFF;

                    if (WriteDataToPage(page, data) == false)
                        return;

                    // SetMemorySize recognises only four version bytes. For any other value it
                    // returns false, and the size-specific pages below are skipped entirely.
                    if (SetMemorySize())
                    {
                        switch (m_MemorySize)
                        {
                            // Only MS1 to MS3 have an extra page here. MS0 skips directly to the
                            // configuration page below.
                            case MemorySize.MS1:
                                {
                                    //Page-36
                                    page = 0x24;
                                    // These four bytes overwrite the whole page as given. The
                                    // configuration page below is read first instead.
                                    data[0] = 0xFF;
                                    data[1] = 0x03;
                                    data[2] = 0x1F;
                                    data[3] = 0xBD;

                                    if (WriteDataToPage(page, data) == false)
                                        return;

                                    break;
                                }
                            case MemorySize.MS2:
                                {
                                    //Page-130
                                    page = 0x82;
                                    data[0] = 0xFF;
                                    data[1] = 0x00;
                                    data[2] = 0x0F;
                                    data[3] = 0xBD;

                                    if (WriteDataToPage(page, data) == false)
                                        return;

                                    break;
                                }
                            case MemorySize.MS3:
                                {
                                    //Page-226
                                    page = 0xE2;
                                    data[0] = 0xFF;
                                    data[1] = 0x3F;
                                    data[2] = 0x7F;
                                    data[3] = 0xBD;

                                    if (WriteDataToPage(page, data) == false)
                                        return;

                                    break;
                                }
                        }

                        // The page that receives the 40h bit depends on the memory size: 11h, 26h,
                        // 84h or E4h. Any other size ends the command here.
                        switch (m_MemorySize)
                        {
                            case MemorySize.MS0:
                                page = 0x11;
                                break;
                            case MemorySize.MS1:
                                page = 0x26;
                                break;
                            case MemorySize.MS2:
                                page = 0x84;
                                break;
                            case MemorySize.MS3:
                                page = 0xE4;
                                break;
                            default: return;
                        }

                        ntagD = new Ntagi2cData();
                        ntagD.ArgumentMap.Add("PageNo", new List<object> { page, typeof(byte) });
                        rdAck = m_provider.ExecuteNtagi2cCommand("Read", ntagD);
                        if (rdAck.Status == 0)
                        {
                            if (rdAck.ArgumentMap["Data"][0] != null)
                            {
                                byte[] localData = (byte[])
                                                   (((byte[]) rdAck.ArgumentMap["Data"][0]).Clone());
                                // Only the first four bytes of the 16-byte response belong to the
                                // configuration page; the rest are ignored.
                                byte[] strData = new byte[] {localData[0], localData[1], localData[2], localData[3]};
                                // Only bit 40h of byte 0 is set; the other three bytes are written
                                // back as read. If the read fails, nothing is written.
                                strData[0] = (byte) (strData[0] | 0x40);
                                if (WriteDataToPage(page, strData) == false)
                                    return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs later on the UI dispatcher. It writes a Capability Container to page 3, then an
        /// empty NDEF layout, then zero-fills the rest of the user pages. Any failed write ends the
        /// whole sequence.
        /// </summary>
        private void ExecuteCmd_NDEFSetInitialised(Object arg)
        {
            // Queued on the dispatcher like read and write, so the command returns before anything
            // is written.
            Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal,(ThreadStart) delegate()
                                                                                     {
                                                                                         byte pageNr;
                                                                                         if (TwentyXSelected == true)
                                                                                         {
                                                                                             DataGridBackgroundColorTransparent();
                                                                                             ClearNdefMessage();

                                                                                             // The header occupies pages 3, 4 and 5. The 20x
                                                                                             // layout needs no Get Version because its size byte
                                                                                             // is fixed.
                                                                                             pageNr = 0x03;
                                                                                             var data = new byte[4];

                                                                                             // The 20x Capability Container uses the fixed size
                                                                                             // byte 12h, matching the check in
                                                                                             // ValidateCapabilityContainer.
                                                                                             data[0] = 0xE1;
                                                                                             data[1] = 0x10;
                                                                                             data[2] = 0x12;
                                                                                             data[3] = 0x00;
                                                                                             // A failure on any header page returns before the
                                                                                             // fill, so pages after the failed one keep their old
                                                                                             // data.
                                                                                             if (WriteDataToPage(pageNr, data) == false)
                                                                                                 return;

                                                                                             pageNr++;

                                                                                             // Pages 4 and 5 hold a Lock Control TLV, tag 01h
                                                                                             // length 3, with the three value bytes A0h, 10h and
                                                                                             // 44h. It is followed by 03h 00h, an empty NDEF TLV,
                                                                                             // and the FEh terminator.
                                                                                             data[0] = 0x01;
                                                                                             data[1] = 0x03;
                                                                                             data[2] = 0xA0;
                                                                                             data[3] = 0x10;
                                                                                             if (WriteDataToPage(pageNr, data) == false)
                                                                                                 return;

                                                                                             pageNr++;

                                                                                             data[0] = 0x44;
                                                                                             data[1] = 0x03;
                                                                                             data[2] = 0x00;
                                                                                             data[3] = 0xFE;
                                                                                             if (WriteDataToPage(pageNr, data) == false)
                                                                                                 return;

                                                                                             // Zero-fills pages 6 to 39 after the three header
                                                                                             // pages.
                                                                                             var maxPage = (byte)39;
                                                                                             data[0] = 0x00;
                                                                                             data[1] = 0x00;
                                                                                             data[2] = 0x00;
                                                                                             data[3] = 0x00;

                                                                                             // The loop zero-fills pages 6 to 39, 34 writes, and
                                                                                             // any failure stops the remaining ones.
                                                                                             pageNr++;
                                                                                             while (pageNr <= maxPage)
                                                                                             {
                                                                                                 if (WriteDataToPage(pageNr, data) == false)
                                                                                                     return;
                                                                                                 ++pageNr;
                                                                                             }
                                                                                         }
                                                                                         if (TwentyOneXSelected == true || I2CSelected == true)
                                                                                         {
                                                                                             DataGridBackgroundColorTransparent();
                                                                                             ClearNdefMessage();

                                                                                             pageNr = 0x03;
                                                                                             // pageData is all zeros and never modified, so it
                                                                                             // serves as the fill page for the whole branch.
                                                                                             var pageData = new byte[] {0x00, 0x00, 0x00, 0x00};
                                                                                             var data = new byte[4];

                                                                                             // Sends Get Version, which sets the m_MemorySize
                                                                                             // value that the switch below reads.
                                                                                             int userMem = GetUserMem();
                                                                                             // Nothing is written when the version is unknown or
                                                                                             // the Get Version command failed.
                                                                                             if (userMem == 0) return;

                                                                                             data[0] = 0xE1;
                                                                                             data[1] = 0x10;
                                                                                             // Capability Container byte 2 holds the user memory
                                                                                             // size divided by 8. For example, 48 gives 06h, 128
                                                                                             // gives 10h, 504 gives 3Fh and 888 gives 6Fh, which
                                                                                             // matches the table shown to the user in
                                                                                             // ValidateCapabilityContainer.
                                                                                             data[2] = (byte)(userMem/8);
                                                                                             data[3] = 0x00;
                                                                                             if (WriteDataToPage(pageNr, data) == false)
                                                                                                 return;

                                                                                             pageNr++;

                                                                                             switch (m_MemorySize)
                                                                                             {
                                                                                                 // The undefined case cannot reach this point,
                                                                                                 // because userMem would have been 0 and returned
                                                                                                 // above. Tag 03h with length 00h followed by FEh is
                                                                                                 // an empty NDEF message and its terminator.
                                                                                                 case MemorySize.MS0:
                                                                                                 case MemorySize.undefined:
                                                                                                     {
                                                                                                         data[0] = 0x03;
                                                                                                         data[1] = 0x00;
                                                                                                         data[2] = 0xFE;
                                                                                                         data[3] = 0x00;
                                                                                                         if (WriteDataToPage(pageNr, data) == false)
                                                                                                             return;

                                                                                                         pageNr++;

                                                                                                         // Page 5 is zeroed here, so MS0, which has no Lock
                                                                                                         // Control TLV, still writes pages 3 to 5 before the
                                                                                                         // fill loop.
                                                                                                         if (WriteDataToPage(pageNr, pageData) == false)
                                                                                                             return;
                                                                                                         break;
                                                                                                     }

                                                                                                 case MemorySize.MS1:
                                                                                                     {
                                                                                                         // A Lock Control TLV (tag 01h, length 3) precedes
                                                                                                         // the empty NDEF TLV. Its value bytes differ per
                                                                                                         // memory size.
                                                                                                         data[0] = 0x01;
                                                                                                         data[1] = 0x03;
                                                                                                         data[2] = 0x90;
                                                                                                         data[3] = 0x0A;
                                                                                                         if (WriteDataToPage(pageNr, data) == false)
                                                                                                             return;

                                                                                                         pageNr++;

                                                                                                         // Byte 14h is the third value byte of the Lock
                                                                                                         // Control TLV begun on page 4, making it 90h, 0Ah,
                                                                                                         // 14h. The rest of the page is the empty NDEF TLV
                                                                                                         // and FEh.
                                                                                                         data[0] = 0x14;
                                                                                                         data[1] = 0x03;
                                                                                                         data[2] = 0x00;
                                                                                                         data[3] = 0xFE;
                                                                                                         if (WriteDataToPage(pageNr, data) == false)
                                                                                                             return;
                                                                                                         break;
                                                                                                     }
                                                                                                 case MemorySize.MS2:
                                                                                                     {
                                                                                                         data[0] = 0x01;
                                                                                                         data[1] = 0x03;
                                                                                                         data[2] = 0x88;
                                                                                                         data[3] = 0x08;
                                                                                                         if (WriteDataToPage(pageNr, data) == false)
                                                                                                             return;

                                                                                                         pageNr++;

                                                                                                         // 46h completes the TLV started on page 4, so its
                                                                                                         // values are 88h, 08h, 46h here. In the MS3 case
                                                                                                         // below they are E8h, 0Eh, 46h.
                                                                                                         data[0] = 0x46;
                                                                                                         data[1] = 0x03;
                                                                                                         data[2] = 0x00;
                                                                                                         data[3] = 0xFE;
                                                                                                         if (WriteDataToPage(pageNr, data) == false)
                                                                                                             return;
                                                                                                         break;
                                                                                                     }
                                                                                                 case MemorySize.MS3:
                                                                                                     {
                                                                                                         data[0] = 0x01;
                                                                                                         data[1] = 0x03;
                                                                                                         data[2] = 0xE8;
                                                                                                         data[3] = 0x0E;
                                                                                                         if (WriteDataToPage(pageNr, data) == false)
                                                                                                             return;

                                                                                                         pageNr++;

                                                                                                         data[0] = 0x46;
                                                                                                         data[1] = 0x03;
                                                                                                         data[2] = 0x00;
                                                                                                         data[3] = 0xFE;
                                                                                                         if (WriteDataToPage(pageNr, data) == false)
                                                                                                             return;
                                                                                                         break;
                                                                                                     }
                                                                                             }

                                                                                             // The last user page follows the same rule as the
                                                                                             // read loop, byte cast included, so the byte page
                                                                                             // counter reaches it. Zero-filling starts at page 6
                                                                                             // because pages 3 to 5 were already written above.
                                                                                             var maxPage = (byte)(userMem/4 + 3);
                                                                                             // For MS0 maxPage is 48/4 + 3 = 15, so pages 6 to 15
                                                                                             // are zeroed; for MS3 it is 225. With these values
                                                                                             // the byte counter stops one past maxPage without
                                                                                             // wrapping.
                                                                                             pageNr = 0x06;
                                                                                             while (pageNr <= maxPage)
                                                                                             {
                                                                                                 if (WriteDataToPage(pageNr, pageData) == false)
                                                                                                     return;
                                                                                                 ++pageNr;
                                                                                             }
                                                                                         }
                                                                                     });
        }

        /// <summary>
        /// Clears only the parsed-record list. Grid rows keep their data and colours.
        /// </summary>
        private void ClearNdefMessage()
        {
            MsgPayload.Clear();
        }

        /// <summary>
        /// Writes one 4-byte page and mirrors it into the grid row with the same number. Any
        /// failure, including an exception from a short array or a row index outside the grid,
        /// resets the shared UID and returns false. Callers stop their sequence on false.
        /// </summary>
        private bool WriteDataToPage(byte PageNr, byte[] data)
        {
            try
            {
                var ntagD = new Ntagi2cData();
                ntagD.ArgumentMap.Add("PageNo", new List<object> { PageNr, typeof(byte) });
                ntagD.ArgumentMap.Add("Data", new List<object> { data, typeof(byte[]) });
                Ntagi2cData wrtAck = m_provider.ExecuteNtagi2cCommand("Write", ntagD);

                // Any non-zero status counts as failure, and the grid row is left as it was.
                if (wrtAck.Status != 0 )
                {
                    Clear();
                    return false;
                }
                // Requires the grid to have a row for PageNr. If it does not, the indexer throws,
                // and the write is reported as failed even though the tag already accepted it.
                CardData pageCardData = m_NdefData[PageNr];
                // The row takes the written bytes as text, but its colour is not changed.
                byte[] wrtPage = new byte[] { data[0], data[1], data[2], data[3] };
                if (pageCardData != null)
                {
                    pageCardData.Data = HexStringConverter.ByteArrayToString2(wrtPage,
                                                                              MaskType.MASK_WO_SPACE);
                    
                }
                return true;
            }
            catch (Exception)
            {
                Clear();
                return false;
            }
        }
        /// <summary>
        /// This reads byte 6 of the Get Version response, maps it to a user memory size in bytes
        /// and sets m_MemorySize as a side effect. It returns 0 for an unknown byte or a failed
        /// command, and every caller treats 0 as a reason to stop.
        /// </summary>
        private int GetUserMem()
        {
            // Get Version takes no arguments, so the request map is left empty.
            var ntagD = new Ntagi2cData();
            Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("Get Version", ntagD);

            if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
            {
                var myarray = (byte[]) result.ArgumentMap["Data"][0];
                // The cases compare against strings in "0x.." form, so they depend on ByteToString
                // producing exactly that format.
                var memory = HexStringConverter.ByteToString(myarray[6],
                                                              MaskType.MASK_WO_SPACE);

                int userMem = 0;
                switch (memory)
                {
                    // Version byte to user memory: 0Bh gives 48 bytes, 0Eh 128, 11h 504, 13h 888
                    // and 15h 1904. Callers divide this value by 4 for the last page and by 8 for
                    // the Capability Container size byte.
                    case "0x0B":
                        {
                            userMem = 48;
                            m_MemorySize = MemorySize.MS0;
                            break;
                        }
                    case "0x0E":
                        {
                            userMem = 128;
                            m_MemorySize = MemorySize.MS1;
                            break;
                        }
                    case "0x11":
                        {
                            userMem = 504;
                            m_MemorySize = MemorySize.MS2;
                            break;
                        }
                    case "0x13":
                        {
                            userMem = 888;
                            m_MemorySize = MemorySize.MS3;
                            break;
                        }
                    case "0x15":
                        {
                            userMem = 1904;
                            m_MemorySize = MemorySize.MS4;
                            break;
                        }
                    default:
                        m_MemorySize = MemorySize.undefined;
                        break;
                }
                // An unknown byte returns 0 without calling Clear, unlike a failed command.
                return userMem;
            }
            // On a failed Get Version, the shared UID state is reset as well.
            m_MemorySize = MemorySize.undefined;
            Clear();
            return 0;
        }
        /// <summary>
        /// This works like GetUserMem but only sets m_MemorySize. It has no case for 15h, so that
        /// version returns false here even though GetUserMem accepts it.
        /// </summary>
        private bool SetMemorySize()
        {
            // Same request as GetUserMem. The response must hold at least seven bytes, since byte
            // 6 is indexed.
            var ntagD = new Ntagi2cData();
            Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("Get Version", ntagD);

            if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
            {
                var myarray = (byte[]) result.ArgumentMap["Data"][0];
                var memory = HexStringConverter.ByteToString(myarray[6],
                                                              MaskType.MASK_WO_SPACE);
                bool retValue = true;
                switch (memory)
                {
                    case "0x0B":
                        {
                            m_MemorySize = MemorySize.MS0;
                            break;
                        }
                    case "0x0E":
                        {
                            m_MemorySize = MemorySize.MS1;
                            break;
                        }
                    case "0x11":
                        {
                            m_MemorySize = MemorySize.MS2;
                            break;
                        }
                    case "0x13":
                        {
                            m_MemorySize = MemorySize.MS3;
                            break;
                        }
                    default:
                        retValue = false;
                        m_MemorySize = MemorySize.undefined;
                        break;
                }
                return retValue;
            }
            // A failed command leaves m_MemorySize at its previous value, unlike GetUserMem, which
            // sets it to undefined.
            Clear();
            return false;
        }
        /// <summary>
        /// The 20x type writes pages 2 and 28h. The 21x type writes page 2, then a size-specific
        /// page, then sets bit 40h on the configuration page. I2C has no branch here.
        /// </summary>
        private void ExecuteCmd_NDEFLockConfig(object arg)
        {
            // When both flags are true, the 20x and 21x prompts both appear. With only I2CSelected
            // true, this command does nothing.
            if (TwentyXSelected == true)
            {
                MessageBoxResult res = MessageBox.Show("Are you sure you want to continue?",
                                                       "Lock config",
                                                       System.Windows.MessageBoxButton.YesNo,
                                                       System.Windows.MessageBoxImage.Question);
                if (res == MessageBoxResult.Yes)
                {
                    DataGridBackgroundColorTransparent();
                    ClearNdefMessage();
                    byte page = 0x02;
                    // Page 2 is written with 07h in byte 2 and zeros elsewhere.
                    byte[] data = new byte[] {0x00, 0x00, 0x07, 0x00};

                    if (WriteDataToPage(page, data) == false)
                        return;

                    //PAge-40
                    page = 0x28;
                    // Page 28h gets 11h 01h 00h 00h and is overwritten outright, without being
                    // read first.
                    data[0] = 0x11;
                    data[1] = 0x01;
                    data[2] = 0x00;
                    data[3] = 0x00;

                    if (WriteDataToPage(page, data) == false)
                        return;
                }
            }
            if (TwentyOneXSelected == true)
            {
                MessageBoxResult res = MessageBox.Show("Are you sure you want to continue?",
                                                 "Lock config",
                                                 System.Windows.MessageBoxButton.YesNo,
                                                 System.Windows.MessageBoxImage.Question);
                if (res == MessageBoxResult.Yes)
                {
                    DataGridBackgroundColorTransparent();
                    ClearNdefMessage();
                    byte page = 0x02;
                    byte[] data = new byte[] { 0x00, 0x00, 0x07, 0x00 };

                    if (WriteDataToPage(page, data) == false)
                        return;

                    // Page 2 is already written when SetMemorySize runs, so with an unrecognised
                    // version that is the only page changed.
                    if (SetMemorySize())
                    {
                        switch (m_MemorySize)
                        {
                            case MemorySize.MS1:
                                {
                                    //Page-36
                                    page = 0x24;
                                    // Bytes 2 and 3 match what set read-only writes for the same
                                    // size, while bytes 0 and 1 are 00h here.
                                    data[0] = 0x00;
                                    data[1] = 0x00;
                                    data[2] = 0x1F;
                                    data[3] = 0xBD;

                                    if (WriteDataToPage(page, data) == false)
                                        return;

                                    break;
                                }
                            case MemorySize.MS2:
                                {
                                    //Page-130
                                    page = 0x82;
                                    data[0] = 0x00;
                                    data[1] = 0x00;
                                    data[2] = 0x0F;
                                    data[3] = 0xBD;

                                    if (WriteDataToPage(page, data) == false)
                                        return;

                                    break;
                                }
                            case MemorySize.MS3:
                                {
                                    //Page-226
                                    page = 0xE2;
                                    data[0] = 0x00;
                                    data[1] = 0x00;
                                    data[2] = 0x7F;
                                    data[3] = 0xBD;

                                    if (WriteDataToPage(page, data) == false)
                                        return;

                                    break;
                                }
                        }

                        switch (m_MemorySize)
                        {
                            case MemorySize.MS0:
                                page = 0x11;
                                break;
                            case MemorySize.MS1:
                                page = 0x26;
                                break;
                            case MemorySize.MS2:
                                page = 0x84;
                                break;
                            case MemorySize.MS3:
                                page = 0xE4;
                                break;
                            default: page = 0x00;
                                break;
                        }

                        var ntagD = new Ntagi2cData();
                        ntagD.ArgumentMap.Add("PageNo", new List<object> { page, typeof(byte) });
                        Ntagi2cData rdAck = m_provider.ExecuteNtagi2cCommand("Read", ntagD);
                        // A failed Read status skips the write. A null data entry returns. In both
                        // cases the configuration page is not written.
                        if (rdAck.Status == 0)
                        {
                            if (rdAck.ArgumentMap["Data"][0] != null)
                            {
                                byte[] localData = (byte[])
                                                   (((byte[])rdAck.ArgumentMap["Data"][0]).Clone());
                                byte[] wrData = new byte[] { localData[0], localData[1], localData[2], localData[3] };
                                // This is the same read-modify-write as in set read-only: bit 40h
                                // of byte 0 is set and the rest is preserved. When SetMemorySize
                                // recognised no size, page stays 00h.
                                wrData[0] = (byte)(wrData[0] | 0x40);
                                if (WriteDataToPage(page, wrData) == false)
                                    return;
                            }
                            else return;
                        }
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Private Methods
        /// <summary>
        /// Resets the data grid background color
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            // Only the first 29 rows are reset for 20x. For 21x and I2C, all 256 rows are reset,
            // which needs a 256-row grid.
            if (TwentyXSelected == true)
            {
                for (int i = 0; i < 29; i++)
                {
                    m_NdefData[i].Color = System.Windows.Media.Brushes.Transparent;
                }
            }
            if (TwentyOneXSelected == true || I2CSelected == true)
            {
                for (int i = 0; i < 256; i++)
                {
                    m_NdefData[i].Color = System.Windows.Media.Brushes.Transparent;
                }
            }
        }
        /// <summary>
        /// This changes process-wide state in CommObjectsISO, not only this model.
        /// </summary>
        private void SetUIDasNull()
        {
            // uid_size is set back to Four_Byte and all three UID buffers are set to null, so no
            // stored UID of any length remains.
            CommObjectsISO.Instance.uid_size = UID_SIZE.Four_Byte;
            CommObjectsISO.Instance.m_uidFourByte = null;
            CommObjectsISO.Instance.m_uidSevenByte = null;
            CommObjectsISO.Instance.m_uidTenByte = null;
        }
        /// <summary>
        /// Resets the shared UID to an empty four-byte state. This runs after every failed tag
        /// command so that a later command starts from no selected tag.
        /// </summary>
        private void Clear()
        {
            SetUIDasNull();
        }
        #endregion



        }
}
