/*
 * Builds SAM commands for MIFARE Plus virtual card support, virtual card selection and the two
 * proximity check steps from the values the user picks, and sends each by name through the
 * "SAMProvider" provider. Each command packs its inputs into a SamData argument map keyed by
 * parameter name. Each entry is a two-item list: the value, then its type. Each command is queued
 * on the Dispatcher, so values are read when it runs. The MAC returned by virtual card selection
 * or proximity check part 1 is added to MACList and selected, and part 2 sends the selected MAC.
 * Part 1 or a selection therefore normally comes before part 2. All four commands are enabled by
 * the same provider check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using static BraviNor.Hal.SamAV2;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// View model for the SAM side of MIFARE Plus virtual cards and proximity check, without X
    /// mode: the SAM checks the virtual card support answer, gives the MAC for selecting a
    /// virtual card, and the MACs of both parts of the proximity check (VPC1, VPC2).
    /// </summary>
    public class DataProcessingVC_MFPModel : BaseModel, IDataProcessingVC_MFPModel
    {
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Nullable checkbox state. The code only tests "== true", so null and false both leave PCD
        /// capabilities out.
        /// </summary>
        private bool? m_UsePcdCaps = false;
        /// <summary>
        /// When not true, DivInput() yields null, so selection and part 1 send no diversification
        /// input.
        /// </summary>
        private bool? m_DiversifyAuthentication = false;
        /// <summary>
        /// Each input has a list of entered hex strings and a Selected value. Only the Selected
        /// value is parsed and sent.
        /// </summary>
        private ObservableCollection<string> m_PcdCapsList;
        private string m_SelectedPcdCaps;
        private ObservableCollection<string> m_DataList;
        private string m_SelectedData;
        /// <summary>
        /// Display label to byte value, for key numbers 0x00 to 0x7F (128 entries).
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        /// <summary>
        /// Display label to byte value, for every key version 0x00 to 0xFF (256 entries).
        /// </summary>
        private Dictionary<string, byte> m_KeyVersions;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private ObservableCollection<string> m_RndQList;
        private string m_SelectedRndQ;
        private ObservableCollection<string> m_DivInputList;
        private string m_SelectedDivInput;
        private ObservableCollection<string> m_PpseList;
        private string m_SelectedPpse;
        private ObservableCollection<string> m_RndRCList;
        private string m_SelectedRndRc;
        /// <summary>
        /// Filled by ShowMac, one entry per successful selection or part 1. The shown code never
        /// clears it.
        /// </summary>
        private ObservableCollection<string> m_MACList;
        private string m_SelectedMAC;
        /// <summary>
        /// The four commands are created lazily on first read of their properties and then reused.
        /// </summary>
        private RelayCommand m_Cmd_SAM_VirtualCardSupportMfpCommand;
        private RelayCommand m_Cmd_SAM_SelectVirtualCardMfp;
        private RelayCommand m_VPC1_MFPCommand;
        private RelayCommand m_VPC2_MFPCommand;

        public DataProcessingVC_MFPModel(IUnityContainer container)
            : base("VirtualCard, ProximityCheck", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            // Each mask is passed to HexStringConverter with its field when the value is parsed.
            // The diversification input alone uses FixedLength.
            PcdCapsMask = MaskType.Hexa;
            DataMask = MaskType.Hexa;
            RndQMask = MaskType.Hexa;
            DivInputMask = MaskType.FixedLength;
            PpseMask = MaskType.Hexa;
            RndRCMask = MaskType.Hexa;
            MACMask = MaskType.Hexa;

            // Every list but MACList starts with one default hex string, which is also selected.
            m_PcdCapsList = new ObservableCollection<string> { "0x000000" };
            m_SelectedPcdCaps = m_PcdCapsList.First();
            m_DataList = new ObservableCollection<string> { "0x00" };
            m_SelectedData = m_DataList.First();
            m_RndQList = new ObservableCollection<string> { "0x000000000000000000000000" };
            m_SelectedRndQ = m_RndQList.First();
            m_DivInputList = new ObservableCollection<string> { "0x00000000000000000000000000000000000000000000000000000000000000" };
            m_SelectedDivInput = m_DivInputList.First();
            m_PpseList = new ObservableCollection<string> { "0x00" };
            m_SelectedPpse = m_PpseList.First();
            m_RndRCList = new ObservableCollection<string> { "0x00000000000000000000000000000000" };
            m_SelectedRndRc = m_RndRCList.First();
            // MACList starts empty, so SelectedMAC stays null until a MAC arrives or the user
            // enters one.
            m_MACList = new ObservableCollection<string>();

            m_KeyNumbers = new Dictionary<string, byte>();
            // A byte counter is fine here because it stops at 127.
            for (byte i = 0; i <= 127; i++)
            {
                // Labels are two-digit uppercase hex, for example i = 10 gives "0x0A".
                m_KeyNumbers.Add(string.Format("0x{0:X2}", i), i);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            m_KeyVersions = new Dictionary<string, byte>();
            // The counter is int because a byte counter tested against 255 would wrap from 255 to
            // 0 and never end; the value is cast to byte for storage.
            for (int i = 0; i <= 255; i++)
            {
                m_KeyVersions.Add(string.Format("0x{0:X2}", i), (byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersions.First();
        }

        #region Properties

        public bool? UsePcdCaps
        {
            get { return m_UsePcdCaps; }
            set { m_UsePcdCaps = value; Notify("UsePcdCaps"); }
        }

        public bool? DiversifyAuthentication
        {
            get { return m_DiversifyAuthentication; }
            set { m_DiversifyAuthentication = value; Notify("DiversifyAuthentication"); }
        }

        public ObservableCollection<string> PcdCapsList
        {
            get { return m_PcdCapsList; }
            set { m_PcdCapsList = value; Notify("PcdCapsList"); }
        }

        public string SelectedPcdCaps
        {
            get { return m_SelectedPcdCaps; }
            set { m_SelectedPcdCaps = value; Notify("SelectedPcdCaps"); }
        }

        public ObservableCollection<string> DataList
        {
            get { return m_DataList; }
            set { m_DataList = value; Notify("DataList"); }
        }

        public string SelectedData
        {
            get { return m_SelectedData; }
            set { m_SelectedData = value; Notify("SelectedData"); }
        }

        /// <summary>
        /// Read-only: the key range is fixed at construction.
        /// </summary>
        public Dictionary<string, byte> KeyNumbers
        {
            get { return m_KeyNumbers; }
        }

        /// <summary>
        /// Only the Value byte of the selected pair is sent; the string Key is just the label.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set { m_SelectedKeyNumber = value; Notify("SelectedKeyNumber"); }
        }

        public Dictionary<string, byte> KeyVersions
        {
            get { return m_KeyVersions; }
        }

        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set { m_SelectedKeyVersion = value; Notify("SelectedKeyVersion"); }
        }

        public ObservableCollection<string> RndQList
        {
            get { return m_RndQList; }
            set { m_RndQList = value; Notify("RndQList"); }
        }

        public string SelectedRndQ
        {
            get { return m_SelectedRndQ; }
            set { m_SelectedRndQ = value; Notify("SelectedRndQ"); }
        }

        public ObservableCollection<string> DivInputList
        {
            get { return m_DivInputList; }
            set { m_DivInputList = value; Notify("DivInputList"); }
        }

        public string SelectedDivInput
        {
            get { return m_SelectedDivInput; }
            set { m_SelectedDivInput = value; Notify("SelectedDivInput"); }
        }

        public ObservableCollection<string> PpseList
        {
            get { return m_PpseList; }
            set { m_PpseList = value; Notify("PpseList"); }
        }

        public string SelectedPpse
        {
            get { return m_SelectedPpse; }
            set { m_SelectedPpse = value; Notify("SelectedPpse"); }
        }

        public ObservableCollection<string> RndRCList
        {
            get { return m_RndRCList; }
            set { m_RndRCList = value; Notify("RndRCList"); }
        }

        public string SelectedRndRc
        {
            get { return m_SelectedRndRc; }
            set { m_SelectedRndRc = value; Notify("SelectedRndRc"); }
        }

        public ObservableCollection<string> MACList
        {
            get { return m_MACList; }
            set { m_MACList = value; Notify("MACList"); }
        }

        /// <summary>
        /// Also set by ShowMac. Whatever is selected here is what part 2 sends.
        /// </summary>
        public string SelectedMAC
        {
            get { return m_SelectedMAC; }
            set { m_SelectedMAC = value; Notify("SelectedMAC"); }
        }

        /// <summary>
        /// Plain auto-properties with no change notification, set once in the constructor.
        /// </summary>
        public MaskType PcdCapsMask { get; set; }
        public MaskType DataMask { get; set; }
        public MaskType RndQMask { get; set; }
        public MaskType DivInputMask { get; set; }
        public MaskType PpseMask { get; set; }
        public MaskType RndRCMask { get; set; }
        public MaskType MACMask { get; set; }

        #endregion

        #region Commands

        public ICommand Cmd_SAM_VirtualCardSupportMfpCommand
        {
            get
            {
                return m_Cmd_SAM_VirtualCardSupportMfpCommand
                    ?? (m_Cmd_SAM_VirtualCardSupportMfpCommand = new RelayCommand(ExecuteVirtualCardSupport, CanExecuteCommand));
            }
        }

        public ICommand Cmd_SAM_SelectVirtualCardMfp
        {
            get
            {
                return m_Cmd_SAM_SelectVirtualCardMfp
                    ?? (m_Cmd_SAM_SelectVirtualCardMfp = new RelayCommand(ExecuteSelectVirtualCard, CanExecuteCommand));
            }
        }

        public ICommand VPC1_MFPCommand
        {
            get
            {
                return m_VPC1_MFPCommand
                    ?? (m_VPC1_MFPCommand = new RelayCommand(ExecuteProximityCheckPart1, CanExecuteCommand));
            }
        }

        public ICommand VPC2_MFPCommand
        {
            get
            {
                return m_VPC2_MFPCommand
                    ?? (m_VPC2_MFPCommand = new RelayCommand(ExecuteProximityCheckPart2, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Shared by all four commands, so they are enabled and disabled together.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// Parses SelectedDivInput only when DiversifyAuthentication is true. Otherwise returns
        /// null, so the "DivInput" entry is still added but with a null value.
        /// </summary>
        private byte[] DivInput()
        {
            return DiversifyAuthentication == true ? HexStringConverter.StringToByteArray(SelectedDivInput, DivInputMask) : null;
        }

        /// <summary>
        /// A MAC the SAM returns is added to the MAC list and selected, so part 2 sends it on.
        /// </summary>
        private void ShowMac(SamData result)
        {
            // Status 0 counts as success. For a null result or any other status, nothing is added
            // and the previous SelectedMAC stays.
            if (result != null && result.Status == 0)
            {
                // The MAC is the first item of the result's "Mac" entry. It is converted back to a
                // hex string so it can be edited and sent like typed input.
                MACList.Add(HexStringConverter.ByteArrayToString((byte[])result.ArgumentMap["Mac"][0]));
                // Selecting the new entry makes it part 2's input without further user action.
                SelectedMAC = MACList.Last();
            }
        }

        private void ExecuteVirtualCardSupport(object arg)
        {
            // BeginInvoke returns at once. The lambda runs later on the dispatcher's thread, so it
            // uses the Selected values current at that time, and any parse exception is raised
            // there rather than to the command's caller.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Stays null unless UsePcdCaps is true. It is still added below with its type, so
                // the "PcdCapabilities" key is always present.
                byte[] pcdCapabilities = null;
                if (UsePcdCaps == true)
                {
                    pcdCapabilities = HexStringConverter.StringToByteArray(SelectedPcdCaps, PcdCapsMask);
                }

                SamData data = new SamData();
                // A default-constructed Buffering_Option is sent. The type is listed after each
                // value so that a null value still carries its type.
                data.ArgumentMap.Add("Option", new List<object>() { new Buffering_Option(), typeof(Buffering_Option) });
                data.ArgumentMap.Add("Data", new List<object>() { HexStringConverter.StringToByteArray(SelectedData, DataMask), typeof(byte[]) });
                data.ArgumentMap.Add("PcdCapabilities", new List<object>() { pcdCapabilities, typeof(byte[]) });
                m_provider.ExecuteSamCommand("SAM_VirtualCardSupportMfp", data);
            }));
        }

        private void ExecuteSelectVirtualCard(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                SamData data = new SamData();
                // Selection and part 1 read the same key number and version selections.
                data.ArgumentMap.Add("KeyNo", new List<object>() { SelectedKeyNumber.Value, typeof(byte) });
                data.ArgumentMap.Add("KeyVersion", new List<object>() { SelectedKeyVersion.Value, typeof(byte) });
                data.ArgumentMap.Add("DivInput", new List<object>() { DivInput(), typeof(byte[]) });
                data.ArgumentMap.Add("RndQ", new List<object>() { HexStringConverter.StringToByteArray(SelectedRndQ, RndQMask), typeof(byte[]) });
                // The returned SamData goes to ShowMac, so a successful selection adds its MAC to
                // MACList.
                ShowMac(m_provider.ExecuteSamCommand("SAM_SelectVirtualCardMfp", data));
            }));
        }

        private void ExecuteProximityCheckPart1(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                SamData data = new SamData();
                data.ArgumentMap.Add("KeyNo", new List<object>() { SelectedKeyNumber.Value, typeof(byte) });
                data.ArgumentMap.Add("KeyVersion", new List<object>() { SelectedKeyVersion.Value, typeof(byte) });
                // Ppse is parsed to a single byte with StringToByte, unlike the other inputs,
                // which are byte arrays.
                data.ArgumentMap.Add("Ppse", new List<object>() { HexStringConverter.StringToByte(SelectedPpse, PpseMask), typeof(byte) });
                data.ArgumentMap.Add("DivInput", new List<object>() { DivInput(), typeof(byte[]) });
                data.ArgumentMap.Add("RndRC", new List<object>() { HexStringConverter.StringToByteArray(SelectedRndRc, RndRCMask), typeof(byte[]) });
                // Like selection, a successful part 1 adds its MAC and makes it the one part 2
                // will send.
                ShowMac(m_provider.ExecuteSamCommand("SAM_ProximityCheckMfp_Part1", data));
            }));
        }

        private void ExecuteProximityCheckPart2(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                SamData data = new SamData();
                // Sends only the selected MAC. Because MACList starts empty, a MAC must come from
                // part 1 or a selection, or be entered, before this has a value to parse.
                data.ArgumentMap.Add("Mac", new List<object>() { HexStringConverter.StringToByteArray(SelectedMAC, MACMask), typeof(byte[]) });
                // The result of part 2 is not read here.
                m_provider.ExecuteSamCommand("SAM_ProximityCheckMfp_Part2", data);
            }));
        }

        #endregion

        #region BaseModel

        /// <summary>
        /// Execute, Serialize and Deserialize are empty, so none of these inputs are saved or
        /// restored.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion
    }
}
