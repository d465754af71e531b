/*
 * Holds the selections and option flags for a set of MFP commands sent through an IProvider
 * resolved from the Unity container, and exposes them as notifying properties and RelayCommands
 * for binding. The constructor fills the pick lists (block numbers, key numbers and versions,
 * command templates) and the default hex entries. Each handler turns the current selections into a
 * SamData argument map and passes it to the provider by command name. Handlers queue their work on
 * the dispatcher, so selections are read when the queued delegate runs, not when the command
 * fires. Serialize and Deserialize persist a fixed subset of the selections in one shared order,
 * and combined write splits long command lines into 16-byte chunks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public class MFP_DataAccessModel : BaseModel, IMFP_DataAccessModel
    {
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        public MFP_DataAccessModel(IUnityContainer container) : base("X-Data Processing MFP", container)
		{
		    m_container = container;
            // The provider is looked up by the registration name "SAMProvider", so construction
            // depends on that named IProvider being registered in the container.
            m_provider = container.Resolve<IProvider>("SAMProvider");

            // initialize data
            // mifare block list
            m_MifareBlockList = new List<string>();
            // The block list holds 256 one-byte labels 0x00..0xFF, then 80 labels 0x4000..0x404F,
            // then the five below, 341 entries in all. The handlers parse the chosen label back
            // into a 16-bit block number with a hexadecimal mask.
            for (int i = 0; i <= 0xFF; i++) m_MifareBlockList.Add(string.Format("0x{0:X2}", (byte)i));
            for (int i = 0; i <= 0x4F; i++) m_MifareBlockList.Add(string.Format("0x{0:X4}", (ushort)(0x4000 + i)));
            m_MifareBlockList.Add("0x9000");
            m_MifareBlockList.Add("0x9001");
            m_MifareBlockList.Add("0x9002");
            m_MifareBlockList.Add("0x9003");
            m_MifareBlockList.Add("0x9004");

            // Starts on the first label, "0x00".
            m_SelectedMifareBlock = m_MifareBlockList.First();

            // diversification input
            m_DivInputList = new ObservableCollection<string>
            {
                "0x00000000000000000000000000000000"
            };

            // The div-input list starts with one entry of 32 hex digits (16 bytes) and the CAPS
            // list below with one of 12 hex digits (6 bytes). Each is parsed with its mask only
            // when the matching checkbox is on.
            m_SelectedDivInput = m_DivInputList.First();
            DivInputMask = MaskType.Hexadecimal;

            //caps
            m_CAPSList = new ObservableCollection<string>
            {
                "0x000000000000"
            };

            m_SelectedCAPS = m_CAPSList.First();
            CAPSMask = MaskType.Hexadecimal;

            // mifare easy change:
            // mifare data
            m_MifareData = new ObservableCollection<MifareData>()
            {
                new MifareData()
            };

            // The selection is seeded with the single default row, so the write-perso handler has
            // one row to pack before the user selects anything.
            m_SelectedMifareData = new List<MifareData>();
            m_SelectedMifareData.Add(m_MifareData.First());

            // mifare commands
            // templates
            m_CmdTemplateList = new Dictionary<string, byte[]>();
            // Each label maps to a byte array whose first byte is the command code, followed by
            // the fields the label describes. For example, the Read entries are 4 bytes: the code,
            // BNr[2] and Ext[1].
            m_CmdTemplateList.Add("Read(BNr[2],Ext[1]) [CmdLen: 4 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0x30, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read MACed(BNr[2],Ext[1]) [CmdLen: 4 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0x31, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read Plain(BNr[2],Ext[1]) [CmdLen: 4 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0x32, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read Plain MACed(BNr[2],Ext[1]) [CmdLen: 4 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0x33, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read UnMACed(BNr[2],Ext[1]) [CmdLen: 4 bytes]", new byte[] { 0x34, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read UnMACed, Resp MACed(BNr[2],Ext[1]) [CmdLen: 4 bytes]", new byte[] { 0x35, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read Plain UnMACed(BNr[2],Ext[1]) [CmdLen: 4 bytes]", new byte[] { 0x36, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Read Plain UnMACed, Resp MACed(BNr[2],Ext[1]) [CmdLen: 4 bytes]", new byte[] { 0x37, 0x00, 0x00, 0x00 });
            m_CmdTemplateList.Add("Write(BNr[2],E(Ke,Data)[16/32/48]) [CmdLen: 19/35/51 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xA0, 0x00, 0x00, 0x00, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Write MACed(BNr[2],E(Ke,Data)[16/32/48]) [CmdLen: 19/35/51 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xA1, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Write Plain(BNr[2],E(Ke,Data)[16/32/48]) [CmdLen: 19/35/51 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xA2, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Write Plain MACed(BNr[2],E(Ke,Data)[16/32/48]) [CmdLen: 19/35/51 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xA3, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Increment(SourceBNr[2],E(Ke,Data)[16]) [CmdLen: 19 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB0, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Increment MACed(SourceBNr[2],E(Ke,Data)[16]) [CmdLen: 19 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB1, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Decrement(SourceBNr[2],E(Ke,Data)[16]) [CmdLen: 19 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB2, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Decrement MACed(SourceBNr[2],E(Ke,Data)[16]) [CmdLen: 19 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB3, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("Transfer(DestBNr[2]) [CmdLen: 3 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB4, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 });
            m_CmdTemplateList.Add("Transfer MACed(DestBNr[2]) [CmdLen: 3 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB5, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 });
            m_CmdTemplateList.Add("IncrementTransfer(SourceBNr[2],DestBNr[2],E(Ke,Data)[16]) [CmdLen: 21 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB6, 0x00, 0x00, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("IncrementTransfer MACed(SourceBNr[2],DestBNr[2],E(Ke,Data)[16]) [CmdLen: 21 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB7, 0x00, 0x00, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("DecrementTransfer(SourceBNr[2],DestBNr[2],E(Ke,Data)[16]) [CmdLen: 21 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB8, 0x00, 0x00, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            m_CmdTemplateList.Add("DecrementTransfer MACed(SourceBNr[2],DestBNr[2],E(Ke,Data)[16]) [CmdLen: 21 bytes + 8 bytes MAC appended by SAM]", new byte[] { 0xB9, 0x00, 0x00, 0x00, 0x00, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF });
            // Assigned to the field, not the property, so the setter that copies a template into
            // CommandStringList does not run during construction.
            m_SelectedCmdTemplate = m_CmdTemplateList.First();

            // Editable Command Line
            m_CommandStringList = new ObservableCollection<string>(m_DivInputList);
            // The command-string list is built as a copy of DivInputList's entries, so both lists
            // start with the same string but are separate collections afterwards.
            m_SelectedCommandString = m_CommandStringList.First();
            CommandStringMask = MaskType.Hexadecimal;

            // KeyNumbers
            m_KeyNumbers = new Dictionary<string, byte>();
            // There are 128 key numbers, 0x00..0x7F, keyed by their hex label. The handlers use
            // only the selected pair's Value byte.
            for (int i = 0; i <= 0x7F; i++)
            {
                m_KeyNumbers.Add(string.Format("0x{0:X2}", i), (byte)i);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            // KeyVersions
            m_KeyVersions = new Dictionary<string, byte>();
            // Key versions cover all 256 byte values, 0x00..0xFF, again keyed by label.
            for (int i = 0; i <= 0xFF; i++)
            {
                m_KeyVersions.Add(string.Format("0x{0:X2}", i), (byte)i);
            }
            // Both key selections default to the first entry, whose Value is 0.
            m_SelectedKeyVersion = m_KeyVersions.First();
        }

        #region public properties

        // Keys
        private Dictionary<string, byte> m_KeyNumbers;
        /// <summary>
        /// These are read-only lists to pick from; the chosen pair lives in SelectedKeyNumber.
        /// </summary>
        public Dictionary<string, byte> KeyNumbers { get { return m_KeyNumbers; } }

        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set { m_SelectedKeyNumber = value; Notify("SelectedKeyNumber"); }
        }

        private Dictionary<string, byte> m_KeyVersions;
        public Dictionary<string, byte> KeyVersions { get { return m_KeyVersions; } }

        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set { m_SelectedKeyVersion = value; Notify("SelectedKeyVersion"); }
        }

        private List<string> m_MifareBlockList;
        public List<string> BlockList 
        { 
            get { return m_MifareBlockList; }
            set { m_MifareBlockList = value; Notify("MifareBlockList"); }
        }

        private string m_SelectedMifareBlock;
        /// <summary>
        /// This label is parsed into the BlockNr argument by the authenticate and change-key
        /// handlers.
        /// </summary>
        public string SelectedMifareBlock
        {
            get { return m_SelectedMifareBlock; }
            set { m_SelectedMifareBlock = value; Notify("SelectedMifareBlock"); }
        }

        private ObservableCollection<string> m_DivInputList;
        public ObservableCollection<string> DivInputList
        {
            get { return m_DivInputList; }
            set { m_DivInputList = value; Notify("DivInputList"); }
        }

        private string m_SelectedDivInput;
        /// <summary>
        /// Parsed with DivInputMask into the DivInput argument only while DiversifyAuthentication
        /// is true; otherwise that argument is null.
        /// </summary>
        public string SelectedDivInput
        {
            get { return m_SelectedDivInput; }
            set { m_SelectedDivInput = value; Notify("SelectedDivInput"); }
        }

        private ObservableCollection<string> m_CAPSList;
        public ObservableCollection<string> CAPSList
        {
            get { return m_CAPSList; }
            set { m_CAPSList = value; Notify("CAPSList"); }
        }

        private string m_SelectedCAPS;
        /// <summary>
        /// Read only by the authenticate handler, and only while UseCAPS is true.
        /// </summary>
        public string SelectedCAPS
        {
            get { return m_SelectedCAPS; }
            set { m_SelectedCAPS = value; Notify("SelectedCAPS");}
        }

        private Dictionary<string, byte[]> m_CmdTemplateList;
        public Dictionary<string, byte[]> CmdTemplateList
        {
            get { return m_CmdTemplateList; }
            set { m_CmdTemplateList = value; Notify("CmdTemplateList"); }
        }

        private KeyValuePair<string, byte[]> m_SelectedCmdTemplate;
        public KeyValuePair<string, byte[]> SelectedCmdTemplate
        {
            get
            {
                return m_SelectedCmdTemplate;
            }

            set
            {
                // The pair is stored first because the conversion below reads it back through the
                // getter. Its bytes are then rendered with CommandStringMask and inserted at index
                // 0 unless an equal string is already listed. That string is then selected, so
                // picking a template fills the editable command line that combined read and write
                // parse.
                m_SelectedCmdTemplate = value;
                string template = HexStringConverter.ByteArrayToString(
                                                this.SelectedCmdTemplate.Value, CommandStringMask);
                if (!CommandStringList.Contains(template)) CommandStringList.Insert(0, template);
                SelectedCommandString = template;
                Notify("SelectedCmdTemplate");
            }
        }

        private ObservableCollection<string> m_CommandStringList;
        public ObservableCollection<string> CommandStringList
        {
            get { return m_CommandStringList; }
            set { m_CommandStringList = value; Notify("CommandStringList"); }
        }

        private string m_SelectedCommandString;
        /// <summary>
        /// The combined read and write handlers parse this string with CommandStringMask into the
        /// bytes they send.
        /// </summary>
        public string SelectedCommandString
        {
            get { return m_SelectedCommandString; }
            set { m_SelectedCommandString = value; Notify("SelectedCommandString"); }
        }

        /// <summary>
        /// These are auto-properties without change notification; each is persisted next to the
        /// list it formats.
        /// </summary>
        public MaskType CAPSMask { get; set; }
        public MaskType DivInputMask { get; set; }
        public MaskType CommandStringMask { get; set; }

        /// <summary>
        /// NO_KDF, SL2_KDF and SL3_KDF form one radio group that ExecuteRadioButtonCommand keeps
        /// mutually exclusive. WithMAC, DiversifyAuthentication and UseCAPS are independent flags.
        /// Handlers test each with == true, so null behaves like false.
        /// </summary>
        private bool? m_NO_KDF = true, m_SL2_KDF = false, m_SL3_KDF = false, m_WithMAC = false, m_DiversifyAuthentication = false, m_UseCAPS = false;
        /// <summary>
        /// The authenticate handler never reads this flag; it sends KDF.None whenever neither
        /// SL2_KDF nor SL3_KDF is true.
        /// </summary>
        public bool? NO_KDF
        {
            get { return m_NO_KDF; }
            set { m_NO_KDF = value; Notify("NO_KDF"); }
        }

        public bool? SL2_KDF
        {
            get { return m_SL2_KDF; }
            set { m_SL2_KDF = value; Notify("SL2_KDF"); }
        }

        public bool? SL3_KDF
        {
            get { return m_SL3_KDF; }
            set { m_SL3_KDF = value; Notify("SL3_KDF"); }
        }

        public bool? DiversifyAuthentication
        {
            get { return m_DiversifyAuthentication; }
            set { m_DiversifyAuthentication = value; Notify("DiversifyAuthentication"); }
        }
        
        public bool? UseCAPS
        {
            get { return m_UseCAPS; }
            set { m_UseCAPS = value; Notify("UseCAPS"); }
        }

        /// <summary>
        /// Chooses the change-key command byte: 0xA1 when true, 0xA0 otherwise.
        /// </summary>
        public bool? WithMAC
        {
            get { return m_WithMAC; }
            set { m_WithMAC = value; Notify("WithMAC"); }
        }

        // simple mifare use-case
        private ObservableCollection<MifareData> m_MifareData;
        /// <summary>
        /// Each row's Block and Data hex strings become one record in the write-perso packet.
        /// </summary>
        public ObservableCollection<MifareData> MifareData
        {
            get { return m_MifareData; }
            set { m_MifareData = value; Notify("MifareData"); }
        }

        private IList m_SelectedMifareData;
        /// <summary>
        /// Typed as IList so a multi-selection can be bound. Items that are not MifareData are
        /// dropped by OfType in the write-perso handler.
        /// </summary>
        public IList SelectedMifareData
        {
            get { return m_SelectedMifareData; }
            set { m_SelectedMifareData = value; Notify("SelectedMifareData"); }
        }

        #endregion

        #region private Commands

        // Authenticate: 0x70, first: 0x0B No Auth: 0x0A
        private RelayCommand m_FirstAuthCommand;
        public ICommand FirstAuthCommand
        {
            get
            {
                // Each command is created on first read and reused afterwards. All SAM commands
                // share CanExecuteCommand, so they are enabled only while the provider reports it
                // can run SAM AV1/AV2 commands.
                return m_FirstAuthCommand ??
                       (m_FirstAuthCommand = 
                        new RelayCommand(param => ExecuteFirstAuthCommand(param), 
                                         param => CanExecuteCommand(param)));
            }
        }
        private RelayCommand m_FollowingAuthCommand;
        public ICommand FollowingAuthCommand
        {
            get
            {
                return m_FollowingAuthCommand ??
                    (m_FollowingAuthCommand =
                     new RelayCommand(param => ExecuteFollowingAuthCommand(param),
                                      param => CanExecuteCommand(param)));
            }
        }

        private RelayCommand m_Cmd_MfpWritePersoCommand;
        public ICommand Cmd_MfpWritePersoCommand
        {
            get
            {
                return m_Cmd_MfpWritePersoCommand ??
                       (m_Cmd_MfpWritePersoCommand =
                        new RelayCommand(param => ExecuteCmd_MfpWritePersoCommand(param),
                                         param => CanExecuteCommand(param)));
            }
        }

        private RelayCommand m_Cmd_MfpChangeKeyCommand;
        public ICommand Cmd_MfpChangeKeyCommand
        {
            get
            {
                return m_Cmd_MfpChangeKeyCommand ??
                    (m_Cmd_MfpChangeKeyCommand =
                     new RelayCommand(param => ExecuteCmd_MfpChangeKeyCommand(param),
                                      param => CanExecuteCommand(param)));
            }
        }

        private RelayCommand m_Cmd_MfpCombinedReadCommand;
        public ICommand Cmd_MfpCombinedReadCommand
        {
            get
            {
                return m_Cmd_MfpCombinedReadCommand ??
                    (m_Cmd_MfpCombinedReadCommand =
                     new RelayCommand(param => ExecuteCmd_MfpCombinedReadCommand(param),
                                      param => CanExecuteCommand(param)));
            }
        }

        private RelayCommand m_Cmd_MfpCombinedWriteCommand;
        public ICommand Cmd_MfpCombinedWriteCommand
        {
            get
            {
                return m_Cmd_MfpCombinedWriteCommand ??
                    (m_Cmd_MfpCombinedWriteCommand =
                     new RelayCommand(param => ExecuteCmd_MfpCombinedWriteCommand(param),
                                      param => CanExecuteCommand(param)));
            }
        }

        private RelayCommand m_ChangeRadioButtonSelectionCommand;
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                // Built without a can-execute delegate, so unlike the SAM commands it is not tied
                // to the provider's state.
                return m_ChangeRadioButtonSelectionCommand ??
                    (m_ChangeRadioButtonSelectionCommand =
                    new RelayCommand(param => ExecuteRadioButtonCommand(param)));
            }
        }
        
        #endregion

        /// <summary>
        /// The body is empty; all SAM traffic goes through the command handlers below.
        /// </summary>
        public override void Execute()
        {
        }

        #region implemented abstract members of BaseModel

        /// <summary>
        /// Writes 19 values in a fixed sequence, and Deserialize reads them back in exactly this
        /// sequence with matching casts. Adding, removing or reordering one here needs the same
        /// change there, or the reads land in the wrong casts. Templates, key and block pick lists,
        /// and SelectedMifareData are not persisted. The catch rethrows unchanged.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
		{
			try
			{
                formatter.Serialize(stream, SelectedKeyNumber); 
                formatter.Serialize(stream, SelectedKeyVersion); 
                formatter.Serialize(stream, NO_KDF);
                formatter.Serialize(stream, SL2_KDF);
                formatter.Serialize(stream, SL3_KDF);
                formatter.Serialize(stream, WithMAC);
                formatter.Serialize(stream, DiversifyAuthentication);
                formatter.Serialize(stream, UseCAPS);
                formatter.Serialize(stream, SelectedMifareBlock);
                formatter.Serialize(stream, CAPSList);
                formatter.Serialize(stream, SelectedCAPS);
                formatter.Serialize(stream, CAPSMask);
                formatter.Serialize(stream, DivInputList);
                formatter.Serialize(stream, SelectedDivInput);
                formatter.Serialize(stream, DivInputMask);
                formatter.Serialize(stream, MifareData);
                formatter.Serialize(stream, CommandStringList);
                formatter.Serialize(stream, SelectedCommandString);
                formatter.Serialize(stream, CommandStringMask);
			}
			catch (Exception)
			{
				throw;
			}
		}
		
		/// <summary>
		/// Assigns through the property setters, so each restored value raises its notification,
		/// except the three masks, which are auto-properties. If a read or cast fails, the
		/// exception propagates after the earlier properties have already been overwritten.
		/// </summary>
		public override void Deserialize(Stream stream, IFormatter formatter)
		{
			try
			{
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                NO_KDF = (bool?)formatter.Deserialize(stream);
                SL2_KDF = (bool?)formatter.Deserialize(stream);
                SL3_KDF = (bool?)formatter.Deserialize(stream);
                WithMAC = (bool?)formatter.Deserialize(stream);
                DiversifyAuthentication = (bool?)formatter.Deserialize(stream);
                UseCAPS = (bool?)formatter.Deserialize(stream);
                SelectedMifareBlock = (string)formatter.Deserialize(stream);
                CAPSList= (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedCAPS = (string)formatter.Deserialize(stream);
                CAPSMask = (MaskType)formatter.Deserialize(stream);
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);
                DivInputMask = (MaskType)formatter.Deserialize(stream);
                MifareData = (ObservableCollection<MifareData>)formatter.Deserialize(stream);
                CommandStringList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedCommandString = (string)formatter.Deserialize(stream);
                CommandStringMask = (MaskType)formatter.Deserialize(stream);
			}

			catch (Exception)
			{
				throw;
			}
		}

        #endregion

        #region implemented command functions
        /// <summary>
        /// The argument is ignored; availability depends only on the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /*  Execute MFPAuth: execute the mifare access authentication 
         *  SAM cmd: 0x70
         *  SAM answer: status byte, 
         *              if status OK: output data
         */
        private void ExecuteFirstAuthCommand(object arg)
        {
            // First and following authentication differ only in the authenticateFirst flag passed
            // to the shared builder.
            ExecuteCmd_MFPAuthenticateCommand(true);
        }
        private void ExecuteFollowingAuthCommand(object arg)
        {
            ExecuteCmd_MFPAuthenticateCommand(false);
        }
        private void ExecuteCmd_MFPAuthenticateCommand(bool IsFirst)
        {
            // BeginInvoke only queues the delegate, so the command returns at once. The selections
            // below are read later on the dispatcher thread, when the delegate runs.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                AuthenticateMFP_Option options = new AuthenticateMFP_Option();
                options.authenticateFirst = IsFirst;
                // KDF starts as None; SL2 and then SL3 overwrite it in turn. If both flags were
                // true, SL3 would win.
                options.kdf = AuthenticateMFP_Option.KDF.None;
                if (SL2_KDF == true && SL2_KDF != null)
                    options.kdf = AuthenticateMFP_Option.KDF.SL2;
                if (SL3_KDF == true && SL3_KDF != null)
                    options.kdf = AuthenticateMFP_Option.KDF.SL3;
                options.mifareEnciphered = false;

                byte keyNo = SelectedKeyNumber.Value;
                byte keyVersion = SelectedKeyVersion.Value;
                ushort blockNr = HexStringConverter.StringToUShort(SelectedMifareBlock, MaskType.Hexadecimal);
                // PcdCapsIn and DivInput stay null unless their flag is on, and the null is still
                // added to the argument map.
                byte[] pcdCaps = null;
                if (UseCAPS == true && UseCAPS != null)
                    pcdCaps = HexStringConverter.StringToByteArray(SelectedCAPS, CAPSMask);
                byte[] divInput = null;
                if (DiversifyAuthentication == true && DiversifyAuthentication != null)
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInput, DivInputMask);

                SamData model = new SamData();
                // Each argument is stored under its parameter name as a two-element list of the
                // value and its Type, so the type is available even when the value is null.
                model.ArgumentMap.Add("Option", new List<object>() { options, typeof(AuthenticateMFP_Option) });
                model.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(System.Byte) });
                model.ArgumentMap.Add("KeyVersion", new List<object>() { keyVersion, typeof(System.Byte) });
                model.ArgumentMap.Add("BlockNr", new List<object>() { blockNr, typeof(System.UInt16) });
                model.ArgumentMap.Add("PcdCapsIn", new List<object>() { pcdCaps, typeof(System.Byte[]) });
                model.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(System.Byte[]) });

                // The command is chosen by its name string, and the provider's response is not
                // used here.
                m_provider.ExecuteSamCommand("MFPAuthenticate", model);
            }));
        }

        /*  Execute ChangeKey: change a key in block and write key version 
         *  SAM cmd: 0xC1
         *  SAM answer: status byte, 
         *              if status OK: output data
         */
        private void ExecuteCmd_MfpChangeKeyCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                byte cmd;
                if (WithMAC == true && WithMAC != null)
                    cmd = 0xA1;
                else
                    cmd = 0xA0;
                // These are the same block, key and diversification inputs as authentication, but
                // without options or CAPS.
                ushort blockNr = HexStringConverter.StringToUShort(SelectedMifareBlock, MaskType.Hexadecimal);
                byte keyNo = SelectedKeyNumber.Value;
                byte keyVersion = SelectedKeyVersion.Value;
                byte[] divInput = null;
                if (DiversifyAuthentication == true && DiversifyAuthentication != null)
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInput, DivInputMask);

                SamData model = new SamData();
                model.ArgumentMap.Add("Cmd", new List<object>() { cmd, typeof(System.Byte) });
                model.ArgumentMap.Add("BlockNr", new List<object>() { blockNr, typeof(System.UInt16) });
                model.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(System.Byte) });
                model.ArgumentMap.Add("KeyVersion", new List<object>() { keyVersion, typeof(System.Byte) });
                model.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(System.Byte[]) });

                // This is the same dispatch pattern as authentication, under the name
                // "MFPChangeKey".
                m_provider.ExecuteSamCommand("MFPChangeKey", model);
            }));
        }
        
        /*  Execute MfpWritePersoData: execute the mifare write & personalize commands
         *  SAM cmd: 0xD0
         *  SAM answer: status byte, 
         *              if status OK: output data
         */
        private void ExecuteCmd_MfpWritePersoCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // generate data packet
                //packet struct
                /*  2bytes        N bytes        2bytes        N bytes
                 *  0000          0000000000     0000          0000000000 ...
                 *  block nr      data           block nr      data
                 */
                int count = 0;
                // Records are packed in the order the selected rows appear in SelectedMifareData.
                // With no rows selected, an empty packet is sent.
                List<MifareData> data = SelectedMifareData.OfType<MifareData>().ToList();
                // Each record takes 18 bytes: a 2-byte block number followed by 16 data bytes. For
                // example, three selected rows give a 54-byte packet.
                byte[] packet = new byte[data.Count*18];
                foreach (MifareData message in data)
                {
                    byte[] blockNr = HexStringConverter.StringToByteArray(message.Block, MaskType.Hexadecimal);
                    // The parsed block bytes are reversed so the number goes low byte first. For
                    // example, "0x4001" parses to 40 01 and is stored as 01 40.
                    byte[] tmp = new byte[blockNr.Length];
                    for (int i = 0; i < blockNr.Length; i++)
                    {
                        tmp[i] = blockNr[blockNr.Length-1-i];
                    }
                    byte[] mfData = HexStringConverter.StringToByteArray(message.Data, MaskType.Hexadecimal);
                    // Record n starts at n*18 and its data at n*18+2. Blocks parsing to fewer than
                    // 2 bytes, or data shorter than 16, leave the remaining bytes of that record
                    // zero.
                    tmp.CopyTo(packet, count*18);
                    mfData.CopyTo(packet, 2 + count * 18);
                    count++;
                }

                SamData model = new SamData();
                model.ArgumentMap.Add("Data", new List<object>() { packet, typeof(System.Byte[]) });            //full Data

                // The whole packet goes to the provider in one call.
                m_provider.ExecuteSamCommand("MFPWritePerso", model);
            }));
        }
        
        /*  Execute MfpCombinedRead: execute the mifare read command with arbitrary data package
         *  SAM cmd: 0xB0
         *  SAM answer: status byte, 
         *              if status OK: output data
         */
        private void ExecuteCmd_MfpCombinedReadCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // All buffering and chaining flags are off, so the command line is passed as a
                // single plain command.
                Buffering_Option option = new Buffering_Option();
                option.setBufferCont = false;
                option.setBufferFirst = false;
                option.setBufferLast = false;
                option.setRXChaining = false;
                option.setTXChaining = false;

                // The edited command-line string is parsed with its mask; this is the text a
                // template selection fills in.
                byte[] packet = HexStringConverter.StringToByteArray(SelectedCommandString, CommandStringMask);
                
                SamData model = new SamData();
                model.ArgumentMap.Add("Option", new List<object>() { option, typeof(Buffering_Option) });
                model.ArgumentMap.Add("PlainCommand", new List<object>() { packet, typeof(System.Byte[]) });            //full Data

                m_provider.ExecuteSamCommand("MFPCombinedRead", model);
            }));
        }

        /*  Execute MfpCombinedWrite: execute the mifare write command with arbitrary data package
         *  SAM cmd: 0xBC
         *  SAM answer: status byte, 
         *              if status OK: output data
         */
        private void ExecuteCmd_MfpCombinedWriteCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                Buffering_Option option = new Buffering_Option();
                option.setBufferCont = false;
                option.setBufferFirst = false;
                option.setBufferLast = false;
                option.setRXChaining = false;
                option.setTXChaining = false;
                // A command line of 3 or more bytes starts with the command byte and a 2-byte
                // field. That field is read as little-endian Int16 and used as a running counter,
                // which goes up by one for each chunk sent.
                byte[] packetIn = HexStringConverter.StringToByteArray(SelectedCommandString, CommandStringMask);
                // i0 is the header length (command byte plus 2-byte counter), and i1 is the
                // payload size per chunk.
                int i0 = 3;
                int i1 = 16;
                byte[] buffertoSAM = new byte[i0];
                byte[] bufferPacket = new byte[i1];

                byte[] tmp = new byte[2];
                short count = 0;

                // Lines shorter than the header have no counter field and are sent once,
                // unchanged.
                if (packetIn.Length < i0)
                {
                    CombinedWrite(option, packetIn);
                    return;
                }

                for (int j = 0; j < i0; j++)
                {
                    buffertoSAM[j] = packetIn[j];
                }
                tmp[0] = buffertoSAM[1];
                tmp[1] = buffertoSAM[2];
                // The counter field's starting value is taken from the line itself. For example, a
                // header A0 05 00 gives count 5, so later chunks carry 05 00, 06 00, and so on.
                count = BitConverter.ToInt16(tmp, 0);

                int iFullDataLength = packetIn.Length;
                // A line of up to 19 bytes (header plus 16) fits in one call and is sent as is.
                if (iFullDataLength <= i1 + i0)
                {
                    CombinedWrite(option, packetIn);
                    return;
                }

                bool continueLoop = true;
                int packetCounter = 0;
                // endByte is the payload index of the last byte of the current 16-byte window,
                // starting at 15; startByte trails it by one window.
                int startByte = i1 - 1;
                int endByte = startByte;
                int counter = 0;
                SamData samData = new SamData();
                byte[] packet = new byte[buffertoSAM.Length + bufferPacket.Length];
                // This holds the payload, meaning every byte after the 3-byte header.
                byte[] fullDatatoPacket = new byte[packetIn.Length - i0];
                //data to buffer array:
                for (int i = i0; i < packetIn.Length; i++)
                {
                    fullDatatoPacket[i - i0] = packetIn[i];
                }

                while (continueLoop)
                {
                    // A full 16-byte chunk is sent only while at least one payload byte lies
                    // beyond the current window. The final piece therefore holds 1 to 16 bytes.
                    // For example, a 20-byte payload goes as 16 then 4, and a 32-byte payload as
                    // 16 then 16.
                    if (endByte < fullDatatoPacket.Length - 1)
                    {
                        for (int i = 0; i < i1; i++)
                        {
                            bufferPacket[i] = fullDatatoPacket[packetCounter];
                            packetCounter++;
                        }

                        // The header is rewritten with the current count, low byte first, before
                        // each chunk.
                        tmp = BitConverter.GetBytes(count);
                        buffertoSAM[1] = tmp[0];
                        buffertoSAM[2] = tmp[1];

                        for (int i = 0; i < buffertoSAM.Length; i++)
                        {
                            packet[i] = buffertoSAM[i];
                        }
                        for (int i = buffertoSAM.Length; i < buffertoSAM.Length + bufferPacket.Length; i++)
                        {
                            packet[i] = bufferPacket[i - buffertoSAM.Length];
                        }

                        // A null response or a Status not equal to 0 ends the loop once the
                        // bookkeeping below runs. No further chunks and no final piece are sent.
                        samData = CombinedWrite(option, packet);
                        if (samData == null || !samData.Status.Equals(0))
                        {
                            continueLoop = false;
                        }
                        // The window advances by 16 and the counter by one for the next chunk.
                        startByte = endByte;
                        endByte = endByte + i1;
                        counter++;
                        count++;
                    }
                    else
                    {
                        // The remainder starts right after the last full window, at payloadLength
                        // - (startByte + 1) bytes. For example, with a 20-byte payload, startByte
                        // is 15, so 4 bytes from index 16 are sent.
                        int numberofrestethits = fullDatatoPacket.Length - (startByte + 1);
                        int startrestData = startByte + 1;
                        byte[] restData = new byte[numberofrestethits];
                        byte[] lastPacket = new byte[buffertoSAM.Length + restData.Length];
                        for (int i = 0; i < numberofrestethits; i++)
                        {
                            restData[i] = fullDatatoPacket[startrestData];
                            startrestData++;

                        }

                        tmp = BitConverter.GetBytes(count);
                        buffertoSAM[1] = tmp[0];
                        buffertoSAM[2] = tmp[1];

                        for (int i = 0; i < buffertoSAM.Length; i++)
                        {
                            lastPacket[i] = buffertoSAM[i];
                        }
                        for (int i = buffertoSAM.Length; i < buffertoSAM.Length + restData.Length; i++)
                        {
                            lastPacket[i] = restData[i - buffertoSAM.Length];
                        }
                        // Clearing the flag makes this the last pass; the loop ends after this
                        // call whatever the response.
                        continueLoop = false;


                        samData = CombinedWrite(option, lastPacket);
                    }
                }
            }));
        }
        #endregion


        #region helper functions
        /// <summary>
        /// Sets the radio group from the button's name string. Any other string, or null, falls to
        /// the default and selects NO_KDF. The backing fields are written directly, so Notify is
        /// not called from here, and the change happens later on the dispatcher thread.
        /// </summary>
        private void ExecuteRadioButtonCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                switch ((string)arg)
                {
                    case "NO_KDF":
                        m_NO_KDF = true; 
                        m_SL2_KDF = false;
                        m_SL3_KDF = false;
                        break;
                    case "SL2_KDF":
                        m_NO_KDF = false;
                        m_SL2_KDF = true;
                        m_SL3_KDF = false;
                        break;
                    case "SL3_KDF":
                        m_NO_KDF = false;
                        m_SL2_KDF = false;
                        m_SL3_KDF = true;
                        break;
                    default:
                        m_NO_KDF = true;
                        m_SL2_KDF = false;
                        m_SL3_KDF = false;
                        break;
                }
            }));
        }

        //send one combined write packet to the SAM
        private SamData CombinedWrite(Buffering_Option Option, byte[] packet)
        {
            // Sends one packet under "MFPCombinedWrite" with the given buffering option. It
            // returns the provider's response unchanged, which the chunk loop checks for null and
            // Status.
            SamData arg = new SamData();
            arg.ArgumentMap.Add("Option", new List<object>() { Option, typeof(Buffering_Option) });
            arg.ArgumentMap.Add("Data", new List<object>() { packet, typeof(System.Byte[]) });            //full Data
            SamData responseData = m_provider.ExecuteSamCommand("MFPCombinedWrite", arg);

            return responseData;
        }

        #endregion
    }
}
