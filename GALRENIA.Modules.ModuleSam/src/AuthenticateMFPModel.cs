/*
 * Collects the user's choices for a two-step SAM authentication and sends them to the provider
 * resolved from the container under "SAMProvider". ExecutePart1 sends the KDF choice, the
 * first-or-following flag, the key number and version, optional diversification input and RndB. On
 * status 1 it adds the returned pRndARndB bytes as hex to RndABList and selects that entry.
 * ExecutePart2 sends the selected RndAB text as RndA. Both steps are queued on the Dispatcher, so
 * they read the bound properties when the queued work runs, not when the command is invoked.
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
    /// View model for the SAM side of a MIFARE Plus authentication: part 1 takes the card's
    /// encrypted RndB and gives the answer for the card (RndAB), part 2 takes the card's reply.
    /// The three KDF flags act as one radio group.
    /// </summary>
    public class AuthenticateMFPModel : BaseModel, IAuthenticateMFPModel
    {
        /// <summary>
        /// Every SAM call and every CanExecute check goes through this provider, so all commands
        /// depend on the provider's state.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Defaults: no diversification, and NO_KDF is the selected member of the three-way KDF
        /// group.
        /// </summary>
        private bool? m_DiversifyAuth = false;
        private bool? m_NO_KDF = true;
        private bool? m_SL2_KDF = false;
        private bool? m_SL3_KDF = false;
        private ObservableCollection<string> m_DivInputList;
        private string m_SelectedDivInput;
        private ObservableCollection<string> m_RndBList;
        private string m_SelectedRndB;
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private Dictionary<string, byte> m_KeyVersions;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private ObservableCollection<string> m_RndABList;
        private string m_SelectedRndAB;
        private RelayCommand m_Cmd_SAM_AuthenticateMfpPart1FirstCommand;
        private RelayCommand m_Cmd_SAM_AuthenticateMfpPart1FollowingCommand;
        private RelayCommand m_Cmd_SAM_AuthenticateMfpPart2Command;
        private RelayCommand m_ChangeRadioButtonSelectionCommand;

        public AuthenticateMFPModel(IUnityContainer container)
            : base("AuthenticateMFP", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            DivInputMask = MaskType.FixedLength;
            RndBMask = MaskType.Hexa;
            RndABMask = MaskType.Hexa;

            // Each input list starts with one entry that is selected, so the Selected* strings are
            // not null when a command first runs. RndABList starts empty, so SelectedRndAB stays
            // null until part 1 succeeds or the user types a value.
            m_DivInputList = new ObservableCollection<string> { "0x00000000000000000000000000000000000000000000000000000000000000" };
            m_SelectedDivInput = m_DivInputList.First();
            m_RndBList = new ObservableCollection<string> { "0x00000000000000000000000000000000" };
            m_SelectedRndB = m_RndBList.First();
            m_RndABList = new ObservableCollection<string>();

            m_KeyNumbers = new Dictionary<string, byte>();
            // A byte counter works here because it reaches 128 and the loop stops. This gives 128
            // entries keyed "0x00" to "0x7F".
            for (byte i = 0; i <= 127; i++)
            {
                m_KeyNumbers.Add(string.Format("0x{0:X2}", i), i);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            m_KeyVersions = new Dictionary<string, byte>();
            // The counter is an int because a byte could never exceed 255 and the loop would not
            // end. This gives 256 entries, and the cast to byte loses nothing.
            for (int i = 0; i <= 255; i++)
            {
                m_KeyVersions.Add(string.Format("0x{0:X2}", i), (byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersions.First();
        }

        #region Properties

        /// <summary>
        /// The bool? properties are read with "== true" elsewhere, so null counts the same as
        /// false.
        /// </summary>
        public bool? DiversifyAuth
        {
            get { return m_DiversifyAuth; }
            set { m_DiversifyAuth = value; Notify("DiversifyAuth"); }
        }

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

        /// <summary>
        /// These masks are passed to HexStringConverter when the matching text is turned into
        /// bytes. They raise no change notification.
        /// </summary>
        public MaskType DivInputMask { get; set; }
        public MaskType RndBMask { get; set; }
        public MaskType RndABMask { get; set; }

        #endregion

        #region Commands

        public ICommand Cmd_SAM_AuthenticateMfpPart1FirstCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards. Whether it can run is decided by the provider.
                return m_Cmd_SAM_AuthenticateMfpPart1FirstCommand
                    ?? (m_Cmd_SAM_AuthenticateMfpPart1FirstCommand = new RelayCommand(arg => ExecutePart1(true), CanExecuteCommand));
            }
        }

        public ICommand Cmd_SAM_AuthenticateMfpPart1FollowingCommand
        {
            get
            {
                return m_Cmd_SAM_AuthenticateMfpPart1FollowingCommand
                    ?? (m_Cmd_SAM_AuthenticateMfpPart1FollowingCommand = new RelayCommand(arg => ExecutePart1(false), CanExecuteCommand));
            }
        }

        public ICommand Cmd_SAM_AuthenticateMfpPart2Command
        {
            get
            {
                return m_Cmd_SAM_AuthenticateMfpPart2Command
                    ?? (m_Cmd_SAM_AuthenticateMfpPart2Command = new RelayCommand(ExecutePart2, CanExecuteCommand));
            }
        }

        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand
                    ?? (m_ChangeRadioButtonSelectionCommand = new RelayCommand(ExecuteRadioButtonCommand));
            }
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// "first" selects between the first and following variants of part 1 through the option's
        /// authenticateFirst flag.
        /// </summary>
        private void ExecutePart1(bool first)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                AuthenticateMFP_Option option = new AuthenticateMFP_Option();
                option.authenticateFirst = first;
                // SL3 is checked before SL2, and anything else falls back to NO_KDF. For example,
                // if both SL2_KDF and SL3_KDF were true, SL3_KDF would be sent.
                option.kdf = SL3_KDF == true ? AuthenticateMFP_Option.KDF.SL3_KDF
                           : SL2_KDF == true ? AuthenticateMFP_Option.KDF.SL2_KDF
                           : AuthenticateMFP_Option.KDF.NO_KDF;

                // When diversification is off, divInput stays null but is still added under
                // "DivInput" with its type.
                byte[] divInput = null;
                if (DiversifyAuth == true)
                {
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInput, DivInputMask);
                }

                SamData data = new SamData();
                // Each argument map entry is a two-element list: the value, then its type.
                data.ArgumentMap.Add("Option", new List<object>() { option, typeof(AuthenticateMFP_Option) });
                data.ArgumentMap.Add("KeyNumber", new List<object>() { SelectedKeyNumber.Value, typeof(byte) });
                data.ArgumentMap.Add("KeyVersion", new List<object>() { SelectedKeyVersion.Value, typeof(byte) });
                data.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(byte[]) });
                data.ArgumentMap.Add("RndB", new List<object>() { HexStringConverter.StringToByteArray(SelectedRndB, RndBMask), typeof(byte[]) });

                // Part 1 answers chaining (Status 1): the SAM waits for part 2.
                SamData result = m_provider.ExecuteSamCommand("SAM_AuthenticateMfpPart1", data);
                // If the result is null or has any other status, nothing is added and the current
                // RndAB selection is kept.
                if (result != null && result.Status == 1)
                {
                    // Each new answer is appended rather than replacing the old ones, so earlier
                    // answers stay in the list and the newest is selected.
                    RndABList.Add(HexStringConverter.ByteArrayToString((byte[])result.ArgumentMap["pRndARndB"][0]));
                    SelectedRndAB = RndABList.Last();
                }
            }));
        }

        /// <summary>
        /// Part 2 takes the card's reply to part 1, entered in the RndAB field.
        /// </summary>
        private void ExecutePart2(object arg)
        {
            // The provider's result is not examined here, so this model gives no feedback on the
            // outcome of part 2.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                SamData data = new SamData();
                data.ArgumentMap.Add("RndA", new List<object>() { HexStringConverter.StringToByteArray(SelectedRndAB, RndABMask), typeof(byte[]) });
                m_provider.ExecuteSamCommand("SAM_AuthenticateMfpPart2", data);
            }));
        }

        /// <summary>
        /// Sets all three flags from one string. For example, "SL2_KDF" gives NO_KDF false, SL2_KDF
        /// true and SL3_KDF false. Any other string, including null, selects NO_KDF.
        /// </summary>
        private void ExecuteRadioButtonCommand(object arg)
        {
            NO_KDF = (string)arg != "SL2_KDF" && (string)arg != "SL3_KDF";
            SL2_KDF = (string)arg == "SL2_KDF";
            SL3_KDF = (string)arg == "SL3_KDF";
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
