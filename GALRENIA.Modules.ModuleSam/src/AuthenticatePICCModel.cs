/*
 * Drives two SAM challenge-response exchanges, native and ISO, plus an application select. The two
 * exchanges share one part-1 method and one part-2 method, each called with a command name.
 * ExecutePart1 builds an AuthenticatePICC_AuthMode from four flags, adds key number and version,
 * optional diversification input and the RndB bytes under a given challenge name, and on status 0
 * adds the RecData bytes as hex to RndABList and selects it. ExecutePart2 sends the selected RndAB
 * text as InpData to the matching part-2 command. Every SAM call goes through the provider
 * resolved as "SAMProvider" and is queued on the Dispatcher, so property values are read when the
 * queued work runs.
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
    /// View model for the SAM side of a DESFire authentication (native or ISO): part 1 takes the
    /// card's challenge and gives the answer for the card (RndAB), part 2 takes the card's reply,
    /// entered in the same field. The key is selected by key entry or by DESFire key number, and
    /// diversified in one or two rounds; each pair acts as a radio group.
    /// </summary>
    public class AuthenticatePICCModel : BaseModel, IAuthenticatePICCModel
    {
        /// <summary>
        /// All SAM calls and the CanExecute check for every SAM command go through this provider.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Defaults: no diversification, key selection by key entry, and two diversification
        /// rounds. CMACDiv is an independent toggle with no radio partner.
        /// </summary>
        private bool? m_DiversifyAuth = false;
        private bool? m_SelectionByKeyEntryNumber = true;
        private bool? m_SelectionByDESKeyNumber = false;
        private bool? m_DivTwo = true;
        private bool? m_DivOne = false;
        private bool? m_CMACDiv = false;
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private Dictionary<string, byte> m_KeyVersions;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private ObservableCollection<string> m_DivInputList;
        private string m_SelectedDivInput;
        private ObservableCollection<string> m_RndBList;
        private string m_SelectedRndB;
        private ObservableCollection<string> m_RndABList;
        private string m_SelectedRndAB;
        private ObservableCollection<string> m_ApplicationIDList;
        private string m_SelectedApplicationID;
        private RelayCommand m_Cmd_SAM_AuthenticatePICC_Part1Command;
        private RelayCommand m_Cmd_SAM_AuthenticatePICC_Part2Command;
        private RelayCommand m_Cmd_SAM_SelectApplicationCommand;
        private RelayCommand m_Cmd_SAM_IsoAuthenticatePICC_Part1Command;
        private RelayCommand m_Cmd_SAM_IsoAuthenticatePICC_Part2Command;
        private RelayCommand m_ChangeRadioButtonSelectionCommand;
        private RelayCommand m_ChangeRadioButtonSelectionCommand1;

        public AuthenticatePICCModel(IUnityContainer container)
            : base("AuthenticatePICC", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            DivInputMask = MaskType.FixedLength;
            RndMask = MaskType.Hexa;
            RndBMask = MaskType.Hexa;
            RndABMask = MaskType.Hexa;
            AppIdMask = MaskType.Hexa;

            // Each input list starts with one selected entry, so the selected strings are not null
            // on first use. RndABList starts empty, so SelectedRndAB is null until part 1 succeeds
            // or the user types a value.
            m_DivInputList = new ObservableCollection<string> { "0x00000000000000000000000000000000000000000000000000000000000000" };
            m_SelectedDivInput = m_DivInputList.First();
            m_RndBList = new ObservableCollection<string> { "0x00000000000000000000000000000000" };
            m_SelectedRndB = m_RndBList.First();
            m_RndABList = new ObservableCollection<string>();
            m_ApplicationIDList = new ObservableCollection<string> { "0x000000" };
            m_SelectedApplicationID = m_ApplicationIDList.First();

            m_KeyNumbers = new Dictionary<string, byte>();
            // The byte counter stops when it reaches 128, giving 128 keys from "0x00" to "0x7F".
            for (byte i = 0; i <= 127; i++)
            {
                m_KeyNumbers.Add(string.Format("0x{0:X2}", i), i);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            m_KeyVersions = new Dictionary<string, byte>();
            // The counter is an int because a byte counter can never exceed 255 and the loop would
            // not end. This gives 256 entries.
            for (int i = 0; i <= 255; i++)
            {
                m_KeyVersions.Add(string.Format("0x{0:X2}", i), (byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersions.First();
        }

        #region Properties

        /// <summary>
        /// These bool? flags are read with "== true", so null means off.
        /// </summary>
        public bool? DiversifyAuth
        {
            get { return m_DiversifyAuth; }
            set { m_DiversifyAuth = value; Notify("DiversifyAuth"); }
        }

        public bool? SelectionByKeyEntryNumber
        {
            get { return m_SelectionByKeyEntryNumber; }
            set { m_SelectionByKeyEntryNumber = value; Notify("SelectionByKeyEntryNumber"); }
        }

        public bool? SelectionByDESKeyNumber
        {
            get { return m_SelectionByDESKeyNumber; }
            set { m_SelectionByDESKeyNumber = value; Notify("SelectionByDESKeyNumber"); }
        }

        public bool? DivTwo
        {
            get { return m_DivTwo; }
            set { m_DivTwo = value; Notify("DivTwo"); }
        }

        public bool? DivOne
        {
            get { return m_DivOne; }
            set { m_DivOne = value; Notify("DivOne"); }
        }

        public bool? CMACDiv
        {
            get { return m_CMACDiv; }
            set { m_CMACDiv = value; Notify("CMACDiv"); }
        }

        public Dictionary<string, byte> KeyNumbers
        {
            get { return m_KeyNumbers; }
        }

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

        public ObservableCollection<string> RndBList
        {
            get { return m_RndBList; }
            set { m_RndBList = value; Notify("RndBList"); }
        }

        public string SelectedRndB
        {
            get { return m_SelectedRndB; }
            set { m_SelectedRndB = value; Notify("SelectedRndB"); }
        }

        public ObservableCollection<string> RndABList
        {
            get { return m_RndABList; }
            set { m_RndABList = value; Notify("RndABList"); }
        }

        public string SelectedRndAB
        {
            get { return m_SelectedRndAB; }
            set { m_SelectedRndAB = value; Notify("SelectedRndAB"); }
        }

        public ObservableCollection<string> ApplicationIDList
        {
            get { return m_ApplicationIDList; }
            set { m_ApplicationIDList = value; Notify("ApplicationIDList"); }
        }

        public string SelectedApplicationID
        {
            get { return m_SelectedApplicationID; }
            set { m_SelectedApplicationID = value; Notify("SelectedApplicationID"); }
        }

        /// <summary>
        /// The masks tell HexStringConverter how to parse each text field. RndMask is set in the
        /// constructor but not read in this class.
        /// </summary>
        public MaskType DivInputMask { get; set; }
        public MaskType RndMask { get; set; }
        public MaskType RndBMask { get; set; }
        public MaskType RndABMask { get; set; }
        public MaskType AppIdMask { get; set; }

        #endregion

        #region Commands

        public ICommand Cmd_SAM_AuthenticatePICC_Part1Command
        {
            get
            {
                // The native and ISO commands differ only in the command names and the argument
                // name given to the RndB bytes: "EncRndB" for native, "RndCardNo" for ISO.
                return m_Cmd_SAM_AuthenticatePICC_Part1Command
                    ?? (m_Cmd_SAM_AuthenticatePICC_Part1Command = new RelayCommand(arg => ExecutePart1("SAM_AuthenticatePICC_Part1", "EncRndB"), CanExecuteCommand));
            }
        }

        public ICommand Cmd_SAM_AuthenticatePICC_Part2Command
        {
            get
            {
                // Part 2 reuses the RndAB field for both variants, so the card's reply must be
                // entered there, replacing the part-1 answer.
                return m_Cmd_SAM_AuthenticatePICC_Part2Command
                    ?? (m_Cmd_SAM_AuthenticatePICC_Part2Command = new RelayCommand(arg => ExecutePart2("SAM_AuthenticatePICC_Part2"), CanExecuteCommand));
            }
        }

        public ICommand Cmd_SAM_IsoAuthenticatePICC_Part1Command
        {
            get
            {
                return m_Cmd_SAM_IsoAuthenticatePICC_Part1Command
                    ?? (m_Cmd_SAM_IsoAuthenticatePICC_Part1Command = new RelayCommand(arg => ExecutePart1("SAM_IsoAuthenticatePICC_Part1", "RndCardNo"), CanExecuteCommand));
            }
        }

        public ICommand Cmd_SAM_IsoAuthenticatePICC_Part2Command
        {
            get
            {
                return m_Cmd_SAM_IsoAuthenticatePICC_Part2Command
                    ?? (m_Cmd_SAM_IsoAuthenticatePICC_Part2Command = new RelayCommand(arg => ExecutePart2("SAM_IsoAuthenticatePICC_Part2"), CanExecuteCommand));
            }
        }

        public ICommand Cmd_SAM_SelectApplicationCommand
        {
            get
            {
                // The application select is independent of the authentication flags and reads only
                // the application ID field.
                return m_Cmd_SAM_SelectApplicationCommand
                    ?? (m_Cmd_SAM_SelectApplicationCommand = new RelayCommand(ExecuteSelectApplication, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Key selection: "SelectionByDESKeyNumber" or, for anything else, by key entry.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand
                    ?? (m_ChangeRadioButtonSelectionCommand = new RelayCommand(arg =>
                        {
                            // For example, "SelectionByDESKeyNumber" gives DES selection true and
                            // key entry false. Any other string, including null, selects key
                            // entry. A non-string argument would fail the cast.
                            SelectionByDESKeyNumber = (string)arg == "SelectionByDESKeyNumber";
                            SelectionByKeyEntryNumber = SelectionByDESKeyNumber != true;
                        }));
            }
        }

        /// <summary>
        /// Diversification rounds: "DivOne" or, for anything else, two rounds.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommand1
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand1
                    ?? (m_ChangeRadioButtonSelectionCommand1 = new RelayCommand(arg =>
                        {
                            // "DivOne" selects one round. Anything else sets DivOne false and
                            // DivTwo true.
                            DivOne = (string)arg == "DivOne";
                            DivTwo = DivOne != true;
                        }));
            }
        }

        /// <summary>
        /// Every SAM command uses this check, so all of them are enabled or disabled together.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// commandName picks the SAM command, and challengeName is the key under which the RndB
        /// bytes are sent.
        /// </summary>
        private void ExecutePart1(string commandName, string challengeName)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                AuthenticatePICC_AuthMode authMode = new AuthenticatePICC_AuthMode();
                authMode.useDiversification = DiversifyAuth == true;
                authMode.selectionByDesfireKeyNo = SelectionByDESKeyNumber == true;
                // Only DivOne is passed on; DivTwo is never read and only mirrors the opposite of
                // DivOne. The round count matters only when useDiversification is set.
                authMode.useOneDiversificationEncRound = DivOne == true;
                // CMACDiv maps to useNewDiversification and is not tied to either radio group.
                authMode.useNewDiversification = CMACDiv == true;

                byte[] divInput = null;
                // Diversification input is parsed only when DiversifyAuth is true, matching
                // useDiversification. Otherwise null is sent under "DivInp".
                if (DiversifyAuth == true)
                {
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInput, DivInputMask);
                }

                SamData data = new SamData();
                // Each argument entry is a two-element list: the value, then its type.
                data.ArgumentMap.Add("AuthMode", new List<object>() { authMode, typeof(AuthenticatePICC_AuthMode) });
                data.ArgumentMap.Add("KeyNo", new List<object>() { SelectedKeyNumber.Value, typeof(byte) });
                data.ArgumentMap.Add("KeyVer", new List<object>() { SelectedKeyVersion.Value, typeof(byte) });
                data.ArgumentMap.Add("DivInp", new List<object>() { divInput, typeof(byte[]) });
                data.ArgumentMap.Add(challengeName, new List<object>() { HexStringConverter.StringToByteArray(SelectedRndB, RndBMask), typeof(byte[]) });

                SamData result = m_provider.ExecuteSamCommand(commandName, data);
                // Part 1 here expects status 0. A null result or any other status leaves RndABList
                // and the selection unchanged.
                if (result != null && result.Status == 0)
                {
                    // Answers are appended, so earlier ones remain selectable, and the newest one
                    // becomes the selection.
                    RndABList.Add(HexStringConverter.ByteArrayToString((byte[])result.ArgumentMap["RecData"][0]));
                    SelectedRndAB = RndABList.Last();
                }
            }));
        }

        /// <summary>
        /// The result is discarded, so success or failure is not reflected in this model.
        /// </summary>
        private void ExecutePart2(string commandName)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                SamData data = new SamData();
                data.ArgumentMap.Add("InpData", new List<object>() { HexStringConverter.StringToByteArray(SelectedRndAB, RndABMask), typeof(byte[]) });
                m_provider.ExecuteSamCommand(commandName, data);
            }));
        }

        /// <summary>
        /// The application ID text is parsed with AppIdMask and sent as "DF_AID". The result is not
        /// examined.
        /// </summary>
        private void ExecuteSelectApplication(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                SamData data = new SamData();
                data.ArgumentMap.Add("DF_AID", new List<object>() { HexStringConverter.StringToByteArray(SelectedApplicationID, AppIdMask), typeof(byte[]) });
                m_provider.ExecuteSamCommand("SAM_SelectApplication", data);
            }));
        }

        #endregion

        #region BaseModel

        /// <summary>
        /// Execute does nothing, and Serialize and Deserialize neither write nor read any of this
        /// model's selections.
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
