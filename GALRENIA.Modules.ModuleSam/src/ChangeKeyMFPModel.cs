/*
 * Holds the settings for the SAM ChangeKeyMFP exchange and sends them as two separate commands
 * through the provider resolved from the Unity container. The constructor fills the pick lists
 * (block numbers, key numbers, key versions, default hex inputs) and selects the first entry of
 * each. The bound properties then carry the user's choices and call Notify on change. Part 1 packs
 * block, key number, key version and an optional diversification input into a SamData argument
 * map, and Part 2 sends the response data. Serialize and Deserialize write and read the selections
 * in one fixed order, so both must change together.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Resources;
using IO = System.IO;

namespace GALRENIA.Modules.ModuleSam
{
	public class ChangeKeyMFPModel : BaseModel, IChangeKeyMFPModel
	{
		/// <summary>
		/// Both the can-execute check and both SAM calls go through this provider, which is
		/// resolved by the name "SAMProvider".
		/// </summary>
		private readonly IProvider m_provider;
		private readonly IUnityContainer m_container;

		// --- ChangeKeyMFP-Command Part 1 -------------------
		private Dictionary<string, byte> m_KeyNumbers;
		/// <summary>
		/// Holds a whole dictionary entry, so the display text and the byte travel together, also
		/// through serialization; Part 1 sends only its Value.
		/// </summary>
		private System.Collections.Generic.KeyValuePair<string, byte> m_SelectedKeyNumber;
		private Dictionary<string, byte> m_KeyVersions;
		private System.Collections.Generic.KeyValuePair<string, byte> m_SelectedKeyVersion;
		private List<string> m_MifareBlockList;
		private string m_SelectedMifareBlock;
		/// <summary>
		/// Null and false act alike here: Part 1 attaches the diversification input only when this
		/// is exactly true.
		/// </summary>
		private Nullable<bool> m_DiversifyAuthentication=false;
		private ObservableCollection<string> m_DivInpList;
		private string m_SelectedDivInp;
		private RelayCommand m_ChangeKeyPart1Command;
		// --- ChangeKeyMFP-Command Part 2 -------------------
		private Nullable<bool> m_RespWithMAC = false;
		private ObservableCollection<string> m_DataList;
		private string m_SelectedData;
		private RelayCommand m_ChangeKeyPart2Command;
		// ---------------------------------------------------

		/// <summary>
		/// Initialisiert die ChangeKeyMFP-Command MIFARE-Anwendungsmodel-Klasse.
		/// </summary>
		/// <param name="container">Der Instanz/Container</param>
		public ChangeKeyMFPModel(IUnityContainer container) : base(enSamCommands.ChangeKeyMFP.ToString(), container)
		{
			this.m_container = container;
			this.m_provider = m_container.Resolve<IProvider>("SAMProvider");

			// Order of the list: one-byte block numbers first, then two-byte ones, then the five
			// fixed codes below.
			m_MifareBlockList = new List<string>();

			// 1 cmd byte "0x%02 for block 0 .. 255 and "0x%04X" for them greater 255 (0x4000 = 16384)
			for(int i = 0 ; i <= 0xFF ; ++i) m_MifareBlockList.Add(string.Format("0x{0:X2}",(byte)i));	// Add a block number 
			// Adds 0x50 (80) two-byte numbers starting at 0x4000, so the last one is "0x404F"
			// (0x4000 + 79).
			for(int i = 0 ; i <  0x50 ; ++i) m_MifareBlockList.Add(string.Format("0x{0:X4}",(ushort)(i + 0x4000)));	// Add a block number
			// 2 cmd byte valie block
			m_MifareBlockList.Add("0x9000");	// Data Block (VirtualCard Architecture) 
			// Value Block
			m_MifareBlockList.Add("0x9001");   // A1
			m_MifareBlockList.Add("0x9002");   // A2
			m_MifareBlockList.Add("0x9003");   // B1
			m_MifareBlockList.Add("0x9004");   // B2
			// The list holds 256 + 80 + 5 = 341 entries, and the first, "0x00", is the default
			// selection.
			m_SelectedMifareBlock = m_MifareBlockList.First();

			this.DivInputMask = MaskType.Hex;
			// The only preset diversification input; its text is read with DivInputMask when Part
			// 1 runs.
			this.m_DivInpList = new ObservableCollection<string>(new []{"0x00000000000000000000000000000000000000000000000000000000000000"});	// zero bytes hex style
			this.m_SelectedDivInp = m_DivInpList.First();

			this.m_DataList = new ObservableCollection<string>(new[] {"0x00"});					// Default-Response Data
			this.DataMask = MaskType.Hex;
			this.m_SelectedData = m_DataList.First();

			this.m_KeyNumbers = new Dictionary<string,byte>();
			// Lists 128 key numbers, 0x00 to 0x7F; a byte counter works here because the bound
			// 0x80 lies below the byte maximum.
			for(byte i = 0 ; i < 0x80 ; ++i)	m_KeyNumbers.Add(string.Format("0x{0:X2}",i), i);
			m_SelectedKeyNumber = m_KeyNumbers.First();

			this.m_KeyVersions = new Dictionary<string,byte>();
			// The counter is an int because a byte counter can never exceed 0xFF, so a byte loop
			// with <= 0xFF would never end; all 256 versions are listed.
			for(int i = 0 ; i <= 0xFF ; ++i)	m_KeyVersions.Add(string.Format("0x{0:X2}",(byte)i), (byte)i);
			m_SelectedKeyVersion = m_KeyVersions.First();
		}

		public Nullable<bool> DiversifyAuthentication
		{
			get { return m_DiversifyAuthentication; }
			// Notify reports the change by property name so bound controls refresh; the other
			// setters follow the same pattern.
			set { m_DiversifyAuthentication = value; Notify("DiversifyAuthentication");}
		}

		public Nullable<bool> RespWithMAC
		{
			get { return m_RespWithMAC; }
			set { m_RespWithMAC = value; Notify("RespWithMAC");}
		}

		public Dictionary<string, byte> KeyNumbers
		{
			get 
			{ 
				return m_KeyNumbers; 
			}
		}

		public KeyValuePair<string, byte> SelectedKeyNumber
		{
			get { return m_SelectedKeyNumber; }
			set 
			{ 
				m_SelectedKeyNumber = value;
				Notify("SelectedKeyNumber");
			}
		}

		public Dictionary<string, byte> KeyVersions
		{
			get 
			{ 
				return m_KeyVersions; 
			}
		}

		public KeyValuePair<string, byte> SelectedKeyVersion
		{
			get { return m_SelectedKeyVersion; }
			set 
			{ 
				m_SelectedKeyVersion = value; 
				Notify("SelectedKeyVersion");
			}
		}

		public List<string> BlockList
		{
			get
			{
				return m_MifareBlockList;
			}
			set
			{
				// Replaces the whole list; SelectedMifareBlock keeps its text and is not checked
				// against the new list.
				this.m_MifareBlockList = value;
				Notify("BlockList");
			}
		}

		public string SelectedMifareBlock
		{
			get
			{
				return m_SelectedMifareBlock;
			}
			set
			{
				this.m_SelectedMifareBlock = value;
				Notify("SelectedMifareBlock");
			}
		}

		public ObservableCollection<string> DivInpList
		{
			get
			{
				return m_DivInpList;
			}
			set
			{
				this.m_DivInpList = value;
				Notify("DivInpList");
			}
		}

		public string SelectedDivInp
		{
			get
			{
				return m_SelectedDivInp;
			}
			set
			{
				this.m_SelectedDivInp = value;
				Notify("SelectedDivInp");
			}
		}

		public ObservableCollection<string> DataList
		{
			get
			{
				return m_DataList;
			}
			set
			{
				this.m_DataList = value;
				Notify("DataList");
			}
		}

		public string SelectedData
		{
			get
			{
				return m_SelectedData;
			}
			set
			{
				this.m_SelectedData = value;
				Notify("SelectedData");
			}
		}

		/// <summary>
		/// Tells HexStringConverter how to read SelectedDivInp in Part 1; saved and restored with
		/// the model.
		/// </summary>
		public MaskType DivInputMask
		{
			get;
			set;
		}

		/// <summary>
		/// Tells HexStringConverter how to read SelectedData in Part 2; saved and restored with the
		/// model.
		/// </summary>
		public MaskType DataMask
		{
			get;
			set;
		}

		public ICommand ChangeKeyPart1Command
		{
			get
			{
				// Created on first access and reused after that, so every binding gets the same
				// instance; it is enabled as the provider's CanExecuteSamAV1AV2Command reports.
				return this.m_ChangeKeyPart1Command ?? (this.m_ChangeKeyPart1Command = new RelayCommand(this.ExecuteCmd_SAM_ChangeKeyMfpCommand, this.CanExecuteCommand));
			}
		}

		public ICommand ChangeKeyPart2Command
		{
			get
			{
				// Shares CanExecuteCommand with Part 1, so both buttons are enabled or disabled
				// together.
				return this.m_ChangeKeyPart2Command ?? (this.m_ChangeKeyPart2Command = new RelayCommand(this.ExecuteCmd_SAM_ChangeKeyMfpResponseCommand, this.CanExecuteCommand));
			}
		}

		/// <summary>
		/// Führe die ChangeKeyMFP-Command-Anwendung aus.
		/// </summary>
		public override void Execute()
		{

		}

		/// <summary>
		/// Serialisiert ein ChangeKeyMFP-Command-Modell, welches Werden im Stream gespreichert wird.
		/// </summary>
		/// <param name="stream">Der Zielstrom für die Serialisierung</param>
		/// <param name="formatter">Der Formatierer, welcher in IFormatter implementiert wurde.</param>
		public override void Serialize(IO::Stream stream, IFormatter formatter)
		{
			// Writes eleven values in sequence, and Deserialize reads them back by position with
			// casts. Adding, removing or reordering a value here needs the same change there, or a
			// read gets the wrong type and the cast throws. BlockList itself is not stored; the
			// constructor rebuilds it.
			try
			{
				// --- Serialize ChangeKeyMFP-Command Part 1 -------
				formatter.Serialize(stream, SelectedKeyNumber);
				formatter.Serialize(stream, SelectedKeyVersion);
				// Optionen
				formatter.Serialize(stream, DiversifyAuthentication);
				formatter.Serialize(stream, RespWithMAC);
				// BlockList
				formatter.Serialize(stream, SelectedMifareBlock);
				// Div(ersify)InpList
				formatter.Serialize(stream, DivInpList);
				formatter.Serialize(stream, SelectedDivInp);
				formatter.Serialize(stream, DivInputMask);
				// --- Serialize ChangeKeyMFP-Command Part 2 ------	
				// Default-Response
				formatter.Serialize(stream, this.DataList);					// Speichern des Data-ComboBox-Inhalt
				formatter.Serialize(stream, this.SelectedData);				// Speichern des Datas
				formatter.Serialize(stream, this.DataMask);					// Speichern des Datamask
				// ------------------------------------------------
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Deserialisiert den ChangeKeyMFP-Command-Abschnitt von einem Strom in das Modell.
		/// </summary>
		/// <param name="stream">Der Stream aus dem deserialisiert wird.</param>
		/// <param name="formatter">Der/das Formatierer/Methode</param>
		public override void Deserialize(IO::Stream stream, IFormatter formatter)
		{
			try
			{
				// Assigning through the properties calls Notify for each restored value, so bound
				// controls show the loaded state.
				SelectedKeyNumber = (KeyValuePair<string,byte>)formatter.Deserialize(stream);
				SelectedKeyVersion = (KeyValuePair<string,byte>)formatter.Deserialize(stream);
				// Optionen
				DiversifyAuthentication = (Nullable<bool>)formatter.Deserialize(stream);
				RespWithMAC = (Nullable<bool>)formatter.Deserialize(stream);

				SelectedMifareBlock = (string)formatter.Deserialize(stream);
				// The saved lists replace the current ones before their selections are restored.
				DivInpList = (ObservableCollection<string>)formatter.Deserialize(stream);
				SelectedDivInp = (string)formatter.Deserialize(stream);
				DivInputMask = (MaskType)formatter.Deserialize(stream);

				DataList = (ObservableCollection<string>)formatter.Deserialize(stream);
				SelectedData = (string)formatter.Deserialize(stream);
				DataMask = (MaskType)formatter.Deserialize(stream);
			}
			catch (Exception)
			{
				throw;
			}
		}


		/// <summary>
		/// Determines whether this instance [can execute command] the specified argument.
		/// </summary>
		/// <param name="arg">The argument.</param>
		/// <returns><c>true</c> if this instance [can execute command] the specified argument; otherwise, <c>false</c>.</returns>
		private bool CanExecuteCommand(object arg)
		{
			// Asked by both commands; the result comes from the provider, not from any setting of
			// this model.
			return this.m_provider.CanExecuteSamAV1AV2Command();
		}

		/// <summary>
		/// Ausführung der ChangeKeyMFP-Command-Operation
		/// </summary>
		/// <param name="arg">The Parameter.</param>
		private void ExecuteCmd_SAM_ChangeKeyMfpCommand(object arg)
		{
			// Queues the work on the model's dispatcher and returns at once, so the selections are
			// read when the queued delegate runs, not when the command fires.
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
				{
					ChangeKeyMfp_Cmd Cmd = default(ChangeKeyMfp_Cmd);
					Cmd = ChangeKeyMfp_Cmd.Part1;
					// On a bool? the test == true is false for null, so only an explicit true
					// picks Part1_CMACRespOfNewKey.
					if(RespWithMAC == true) Cmd = ChangeKeyMfp_Cmd.Part1_CMACRespOfNewKey;

					// The selected text, such as "0x4001", is converted with the hex mask into the
					// 16-bit block number; entries above 0xFF need the ushort.
					ushort BlockNr = HexStringConverter.StringToUShort(SelectedMifareBlock, MaskType.Hex);
					byte KeyNumber = SelectedKeyNumber.Value;
					byte KeyVersion = SelectedKeyVersion.Value;
					// Stays null unless diversification is on, and is then still placed in the
					// argument map under "DivInput".
					byte[] DivInput = null;
					if(DiversifyAuthentication == true)
						DivInput = HexStringConverter.StringToByteArray(SelectedDivInp, DivInputMask);
					
					// Each argument maps a name to a two-item list holding the value and its type,
					// which the provider receives together with the command name.
					SamData data = new SamData
						{
							ArgumentMap =
							{
								{ "Cmd", new List<object> { Cmd, typeof (ChangeKeyMfp_Cmd) } },
								{ "BlockNr", new List<object> { BlockNr, typeof(ushort) } },
								{ "KeyNumber", new List<object> { KeyNumber, typeof(byte) } },
								{ "KeyVersion", new List<object> { KeyVersion, typeof(byte) } },
								{ "DivInput", new List<object> { DivInput, typeof(byte[]) } },
							}
						};

					SamData list = this.m_provider.ExecuteSamCommand("SAM_ChangeKeyMfpCommand", data);
					if (list != null)
					{
						var Status = list.Status;
					}
				}));
		}

		/// <summary>
		/// Ausführung der ChangeKeyMFP-Response-Operation
		/// </summary>
		/// <param name="arg">The Parameter.</param>
		private void ExecuteCmd_SAM_ChangeKeyMfpResponseCommand(object arg)
		{
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
				{
					// The default "0x00" is converted with DataMask into the byte array that is
					// sent as DataIn.
					byte[] Data = HexStringConverter.StringToByteArray(SelectedData, DataMask);

					SamData data = new SamData
						{
							ArgumentMap =
							{
								{ "DataIn", new List<object> {Data, typeof (byte[])} },
							}
						};

					// Runs on the dispatcher like Part 1; the provider's return value is not read
					// here.
					this.m_provider.ExecuteSamCommand("SAM_ChangeKeyMfpResponse", data);
				}));
		}
	}
}
